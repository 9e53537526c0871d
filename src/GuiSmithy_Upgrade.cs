/*
 * Holds one destination item for an upgrade panel and shows it through the "Item" view or the
 * "ItemEmpty" placeholder. SetDestItemInfo stores the item and refreshes. Reset finds the views on
 * first use, resets the item view and refreshes, and it leaves the stored item in place.
 * OnClick_Upgrade shows a message box and stops when no item is selected; otherwise it sends a
 * request to the game server.
 */
using UnityEngine;

//장비 승급
public class GuiSmithy_Upgrade : MonoBehaviour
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
            m_destItem = transform.Find( "Item" ).GetComponent<GuiSmithy_ItemPopup_Item>();
        // Reset must run before Refresh, because Refresh uses both cached views.
        m_destItem.Reset();

        if( m_itemEmpty == null )
            m_itemEmpty = transform.Find( "ItemEmpty" ).gameObject;
			
		Refresh();
    }

    public void Refresh()
    {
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

    public void OnClick_Upgrade()
    {
        if( m_destItemInfo == null )
        {
            string str = TableMgr.Instance().GetString( "TEXT_GuiMsgBox_Smithy_NotDestSelectEquiptment" );
            SingletonUiSystem<GuiMsgBox>.Instance.Open( str, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null );

            return;
        }

        // The request carries only the item's slot.
        NetGameServer.Instance().GAME_ITEM_UPGRADE_REQ( m_destItemInfo.m_itemSlot );
    }
}
