/*
 * Base stage component whose subclasses override creation, teardown and packet handling. It also
 * offers shared helpers that pause or resume map animations and start state coroutines. MapMove
 * finds the UV-animation and scroll components under the map's ObjGroup child on first use and
 * enables or disables them together. Destroy drops those cached arrays and stops the effect and
 * damage-number managers.
 */
using UnityEngine;

public class StageBase : MonoBehaviour
{
	[SerializeField] protected GameObject m_stageMap;
	public GameObject StageMap { get { return m_stageMap; } }									
	protected ObjUVAnim[] m_objUVAnimList;
	protected ObjMoveScroll[] m_objMoveScrollList;

	public virtual bool Create()
    {                               
        App.Instance();
        gameObject.SetActive(true);    
        return true;
    }

	public virtual void Destroy()
	{
		m_objUVAnimList = null;
		m_objMoveScrollList = null;

		if(m_stageMap != null)
		{
		}

		EffectManager.Instance().Stop();
		DamageNumberManager.Instance().Stop();
	}

    /// <summary>
    /// The base versions report every packet as unhandled by returning false.
    /// </summary>
    public virtual bool DispatchPacket(NetPacket packet)
    {
        return false;
    }

    public virtual bool DispatchWebPacket(WebPacket pak)
    { 
        int id = pak.GetInt("id");        
        return false;
    }
                
	public void MapMove(bool move)
	{
		if(m_stageMap == null)
		{
			return;
		}

		// The cached arrays stay null while ObjGroup is missing, so the search is repeated on
		// every call until the child is found.
		if(m_objUVAnimList == null)
		{   
			Transform objGroup = m_stageMap.transform.Find("ObjGroup");
			if(objGroup != null)
			{		
				m_objUVAnimList	= objGroup.GetComponentsInChildren<ObjUVAnim>();  
			}
		}

		if(m_objMoveScrollList == null)
		{						
			Transform objGroup = m_stageMap.transform.Find("ObjGroup");
			if(objGroup != null)
			{
				m_objMoveScrollList	= objGroup.GetComponentsInChildren<ObjMoveScroll>();         
			}
		}
		
		if(m_objUVAnimList != null)
		{	
			for(int i = 0; i < m_objUVAnimList.Length; i++)
			{			
				m_objUVAnimList[i].enabled = move;
			}
		}

		if(m_objMoveScrollList != null)
		{	
			for(int i = 0; i < m_objMoveScrollList.Length; i++)
			{			
				m_objMoveScrollList[i].enabled = move;
			}
		}
	}

	/// <summary>
	/// Starts the coroutine named "State" followed by the enum member's name, so the component
	/// needs a method with exactly that name.
	/// </summary>
	protected void ChangeState(StageGame.eGameState state)
    {
        StartCoroutine("State" + state.ToString());        
    }
}
