/*
 * Drives the lobby quest window. Open shows it, then Reset finds and caches the scroll view, the
 * grid and the hidden entry template, and Refresh clears the grid and scrolls back to the top. Tab
 * clicks record the selected quest type and clear the list again. Reset must run before Refresh
 * can do anything, because Refresh returns early while the grid is still uncached.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class GuiLobbyQuest : SingletonUi<GuiLobbyQuest> 
{
    private UIScrollView m_scrollView;
    private UIGrid m_grid;
    /// <summary>
    /// Template entry that stays inactive under the scroll view; Reset hides it each time so it
    /// never appears as a list row.
    /// </summary>
    private GuiLobbyQuest_QuestInfo m_gridItemQuest;

    private eQuestType m_tabQuestType;

    public void Open() {
        if( gameObject.activeSelf == false ) {
            gameObject.SetActive( true );
        }

        Reset();
        Refresh();
    }

    public void Close() {
        if( gameObject.activeSelf ) {
            gameObject.SetActive( false );
        }
    }

    public void Reset() {
        if( m_scrollView == null ) {
            m_scrollView = transform.Find( "Frame/ViewQuestList/Scroll View" ).GetComponent<UIScrollView>();
        }

        if( m_grid == null ) {
            m_grid = transform.Find( "Frame/ViewQuestList/Scroll View/Grid" ).GetComponent<UIGrid>();   
        }

        if( m_gridItemQuest == null ) {
            m_gridItemQuest = transform.Find( "Frame/ViewQuestList/Scroll View/GridItemQuest" ).GetComponent<GuiLobbyQuest_QuestInfo>();   
        }

        m_gridItemQuest.gameObject.SetActive( false );
    }

    public void Refresh() {
        if( m_grid == null ) {
            return;
        }

        List<Transform> children = m_grid.GetChildList();
        for( int i = 0; i < children.Count; ++i ) {
            // DestroyImmediate removes each row at once rather than at the end of the frame, so
            // the grid is already empty before the scroll position is reset.
            DestroyImmediate( children[i].gameObject );
        }

        m_scrollView.ResetPosition();
    }

    public void OnClick_Tab( GameObject obj ) {
        UIToggle tab = obj.GetComponent<UIToggle>();
        if( tab.name.Equals( "TabDay" ) ) {
            // Only the toggle that turns on acts, so switching tabs clears the list once rather
            // than also for the tab turning off.
            if( tab.value ) {
                m_tabQuestType = eQuestType.QuestType_Day;
                Refresh();
            }
        }
        else if( tab.name.Equals( "TabAchievement" ) ) {
            if( tab.value ) {
                m_tabQuestType = eQuestType.QuestType_Archivement;
                Refresh();
            }
        }
    }
}
