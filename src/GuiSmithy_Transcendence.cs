/*
 * Shows one chosen destination item, switching between the "DestItem" view and the "DestItemEmpty"
 * placeholder. SetDestItemInfo stores the item and calls Refresh. Reset finds both child views on
 * first use, resets the item view and refreshes, and it keeps the stored item.
 */
using UnityEngine;

public class GuiSmithy_Transcendence : MonoBehaviour
{
    ItemInfo m_destItemInfo = null;
    GuiSmithy_ItemPopup_Item m_destItem = null;
    GameObject m_itemEmpty = null;

    public ItemInfo GetDestItemInfo()
    {
        return m_destItemInfo;
    }

    public void SetDestItemInfo( ItemInfo itemInfo )
    {
        m_destItemInfo = itemInfo;

        Refresh();
    }

    public void Reset()
    {
        if( m_destItem == null )
            m_destItem = transform.Find( "DestItem" ).GetComponent<GuiSmithy_ItemPopup_Item>();
        m_destItem.Reset();

        if( m_itemEmpty == null )
            m_itemEmpty = transform.Find( "DestItemEmpty" ).gameObject;
			
		Refresh();
    }

    public void Refresh()
    {
        // With no item, the view is hidden and the placeholder is shown; otherwise the view is
        // filled from the stored item.
        if( m_destItemInfo == null )
        {
            m_destItem.gameObject.SetActive( false );
            m_itemEmpty.SetActive( true );
        }
        else
        {
            m_destItem.gameObject.SetActive( true );
            m_itemEmpty.SetActive( false );
            m_destItem.SetItemInfo( m_destItemInfo );			
        }		
    }

    public void OnClick_Transcendence()
    {
		
    }
}
