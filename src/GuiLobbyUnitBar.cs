/*
 * Floating label over a unit that shows its level, name, enchant and a single grade star. It stays
 * on screen by converting the unit's head position into UI-camera space. SetUnit accepts only
 * UnitCharacter units, fills the text, collects the six star objects the first time and places the
 * bar. Update repeats the placement every frame while the bar is active. OnEnable finds the camera
 * tagged UICamera, which placement needs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiLobbyUnitBar : MonoBehaviour
{
	#region SERIALIZE_PROPERTY
	[SerializeField]
	private UILabel m_lvNameLabel;

	#endregion

	private Unit m_unit;
	private Camera m_uiCamera;
    private Vector3 m_viewPos = Vector3.zero;
    private Vector3 m_pos = Vector3.zero;
    private Vector3 m_spawnPos = Vector3.zero;
    // 별 리스트
    private List<GameObject> m_starList = new List<GameObject>();
	
	public void Clear()
	{
		m_lvNameLabel.text = string.Empty;
        // Stars are hidden only after SetUnit has collected them; before that the list is empty
        // and nothing changes.
        SetStar(0);
	}
	

    private void SetLvName(int level, string name, int enchant)
    {
		// Example: level 12, name N and enchant 3 give "Lv12 N +3"; enchant 0 drops the suffix.
		if (enchant > 0)
			m_lvNameLabel.text = string.Format("Lv{0} {1} +{2}", level, name, enchant);
		else
			m_lvNameLabel.text = string.Format("Lv{0} {1}", level, name);
    }
    
	public void SetUnit(Unit unit)
	{
		UnitCharacter targetUnit = unit as UnitCharacter;
		// Units that are not characters are ignored, and the previously bound unit stays.
		if (targetUnit == null)
			return;
			
		m_unit = unit;
        
		if (m_unit != null)
		{
			// Korean uses the table's Name; any other language uses NameEng.
			if (UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
				SetLvName(targetUnit.GetLevel(), targetUnit.DataCharacter.Name, targetUnit.GetUnitInfo().enchant);
			else
				SetLvName(targetUnit.GetLevel(), targetUnit.DataCharacter.NameEng, targetUnit.GetUnitInfo().enchant);
		}
        
        if(m_starList.Count == 0)
        {
            // Stars are found by the names Star1 to Star6 under StarGroup, only on the first
            // SetUnit call.
            for(int i = 0; i < 6; ++i)
            {
                int starNumber = i+1;
                GameObject star = transform.Find("StarGroup/Star" + starNumber).gameObject;
                
                m_starList.Add(star);
            }
        }
        
        SetStar(targetUnit.DataCharacter.Grade);

        if (m_unit.TmHead != null)
        {
            // The head's world position goes to main-camera viewport space and then to UI-camera
            // world space, with z set to 0 for the UI plane.
            Vector3 unitPos = Camera.main.WorldToViewportPoint(m_unit.TmHead.position);
            unitPos = m_uiCamera.ViewportToWorldPoint(unitPos);
            unitPos.z = 0.0f;

            base.gameObject.transform.position = unitPos;
        }
	}

    private void SetStar(int unitGrade)
    {
        for(int i = 0; i < m_starList.Count; ++i)
        {
            // Only the star at index grade minus one is shown. Example: grade 3 shows Star3 and
            // hides the rest; grade 0 or anything above 6 hides them all.
            if(unitGrade-1 == i)
                m_starList[i].SetActive(true);
            else
                m_starList[i].SetActive(false);
        }
    }

    #region PUBLIC_FUNC
    public void Open()
    {
        base.gameObject.SetActive(true);
    }

    public void Close()
    {
        base.gameObject.SetActive(false);
    }

    public bool IsOpen()
    {
        return base.gameObject.activeSelf;
    }
    #endregion
        

    public void OnEnable()
    {
        // The UI camera is looked up by tag only while it is unset; if no object has the tag, it
        // stays null.
        if (m_uiCamera == null)
        {
            GameObject uiCameraObject = GameObject.FindGameObjectWithTag("UICamera");
            if (uiCameraObject != null)
            {
                m_uiCamera = uiCameraObject.GetComponent<Camera>();
            }
        }

        if (m_unit != null)
        {
            m_spawnPos = m_unit.GetPosition();
        }
        else
        {
            m_spawnPos = Vector3.zero;
        }
    }
    
	void Update()
	{
		// Repeats the placement from SetUnit every frame so the bar follows the moving head.
		if (IsOpen() && m_unit != null && m_unit.TmHead != null)
		{
			Vector3 unitPos = Camera.main.WorldToViewportPoint(m_unit.TmHead.position);
			unitPos = m_uiCamera.ViewportToWorldPoint(unitPos);
			unitPos.z = 0.0f;

			base.gameObject.transform.position = unitPos;
		}
	}
}
