/*
 * End-of-stage result screen. Open calls Clear and then SetResult. Clear looks up child objects
 * the first time only, hides the unit and item templates, and hides the stars. SetResult shows
 * either the Success or the Fail panel; on success it rebuilds the unit grid from the player's
 * characters and the item grid from ResultItem. SetStar reveals stars one at a time through a
 * coroutine that uses the tween arrays Clear collected. The remaining setters fill the leader
 * icon, level, name, experience bar and dropped gold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiGameResult : SingletonUi< GuiGameResult >
{
	private GameObject m_successObj = null;
	private GameObject m_failObj = null;

    private GuiGameResult_GridUnit m_gridUnit = null;
    private UIGrid m_grid = null;
    private GuiGameResult_GridItem m_gridItem = null;
    private UIGrid m_uiGridItem = null;
    private TweenScale[] m_tweenScaleList = null;
    private TweenRotation[] m_tweenRotList = null;

    private ItemInfo m_resultItem = null;

    #region Resull Text
    [SerializeField]
    private UITexture m_leaderIcon = null;

    [SerializeField]
	private UILabel m_userLevel = null;

    [SerializeField]
	private UILabel m_userName = null;

    [SerializeField]
	private UISlider m_userExp = null;

    [SerializeField]
    private UILabel m_dropGold = null;
    #endregion

    /// <summary>
    /// Write-only. SetResult reads it during Open, so it must be assigned before Open; a null value
    /// leaves the item grid empty.
    /// </summary>
    public ItemInfo ResultItem
    {
        set { m_resultItem = value; }
    }

    public void Open( bool success = true)
    {
        if ( !gameObject.activeSelf )
        {
            gameObject.SetActive( true );
        }
        
        // Clear must come first because SetResult uses the panels, grids and templates that Clear
        // finds.
        Clear();
        SetResult( success );
    }

    public void Close()
    {
        if ( gameObject.activeSelf )
        {
            gameObject.SetActive(false);
        }
    }

    #region Clear
    public void Clear()
    {
        // Lookups happen only while a field is null, so later openings reuse the cached
        // references.
        if (m_successObj == null)
            m_successObj = gameObject.transform.Find("Success").gameObject;
        if ( m_failObj == null )
			m_failObj = gameObject.transform.Find("Fail").gameObject;

        // Unit
        if (m_gridUnit == null)
        {
            m_gridUnit = transform.Find("Success/UnitGroup/GridUnit").GetComponent< GuiGameResult_GridUnit >();
        }
        // The template sits outside the grid and is hidden. Only its clones, activated in
        // SetResult, appear as entries.
        m_gridUnit.gameObject.SetActive(false);

        if ( m_grid == null )
        {
            m_grid = transform.Find("Success/UnitGroup/Grid").GetComponent< UIGrid >();
        }

        // Item
        if (m_gridItem == null)
        {
            m_gridItem = transform.Find("Success/ItemGroup/GridItem").GetComponent< GuiGameResult_GridItem >();
        }
        m_gridItem.gameObject.SetActive(false);

        if (m_uiGridItem == null)
        {
            m_uiGridItem = transform.Find("Success/ItemGroup/Grid").GetComponent<UIGrid>();
        }

        // Star
        if ( m_tweenScaleList == null )
        {
            // Without includeInactive, Unity returns only components on active objects. The star
            // tweens are therefore collected on the first Clear, before the loop below hides them,
            // and the cached arrays are reused afterward.
            m_tweenScaleList = transform.Find("Success/StarGroup").GetComponentsInChildren<TweenScale>();
        }

        if (m_tweenRotList == null)
        {
            m_tweenRotList = transform.Find("Success/StarGroup").GetComponentsInChildren<TweenRotation>();
        }
        foreach( TweenScale child in m_tweenScaleList)
        {
            child.gameObject.SetActive( false );
        }
    }
    #endregion

    #region SetResult
    public void SetResult(bool success)
    {
        if (success)
        {
            m_successObj.SetActive( true );
            m_failObj.SetActive( false );

            if (m_grid != null)
            {
                // DestroyImmediate removes the previous clones right away rather than at the end
                // of the frame, so the grid does not still hold them while the new entries are
                // added.
                List<Transform> childList = m_grid.GetChildList();
                for (int i = 0; i < childList.Count; i++)
                {
                    GameObject.DestroyImmediate(childList[i].gameObject);
                }

                List<UnitCharacter> myUnitList = UnitManager.Instance().GetMyCharacaterList();
                // One cell per character in the player's list. For example, three characters
                // produce three clones.
                for (int i = 0; i < myUnitList.Count; i++)
                {
                    UnitCharacter unit =  myUnitList[i];
                    GameObject newItem = GameObject.Instantiate(m_gridUnit.gameObject) as GameObject;
                    if (newItem != null)
                    {
                        GuiGameResult_GridUnit gridUnit = newItem.GetComponent<GuiGameResult_GridUnit>();
                        if (gridUnit != null)
                        {
                            gridUnit.Clear();
                            gridUnit.SetUnitInfo(unit.GetUnitInfo());
                        }
                        m_grid.AddChild(newItem.transform);
                        newItem.SetActive(true);
                        // Scale is reset after reparenting, as in the other grids.
                        newItem.transform.localScale = Vector3.one;
                    }
                }
            }
            
            SetItemInfo(m_resultItem);
		}
		else
		{
            m_successObj.SetActive( false );
            m_failObj.SetActive( true );
		}

        if ( m_grid == null )
        {
            return;
        }
	}

    /// <summary>
    /// The coroutine runs on this object, so the panel must be active, which Open ensures. Clear
    /// must also have filled the tween arrays.
    /// </summary>
    public void SetStar(int starCount)
    {
        StartCoroutine(ResultStar(starCount));
    }

    IEnumerator ResultStar(int starCount)
    {
        for (int i = 0; i < starCount; i++)
        {
            // Counts above the number of stars are skipped per array but still wait. For example,
            // starCount 5 with 3 stars animates three stars and then waits two more half-seconds.
            if (i < m_tweenScaleList.Length)
            {
                TweenScale scale = m_tweenScaleList[i];
                scale.gameObject.SetActive(true);
                scale.ResetToBeginning();
                scale.enabled = true;
            }
            if (i < m_tweenRotList.Length)
            {
                TweenRotation rot = m_tweenRotList[i];
                // Each tween is reset before being enabled so it replays from its start on every
                // reveal.
                rot.ResetToBeginning();
                rot.enabled = true;
            }
            // WaitForSeconds uses scaled time, so the reveal stops while Time.timeScale is 0.
            yield return new WaitForSeconds(0.5f);
        }

        yield return null;
    }

    public void SetLeaderUnit(PlayerInfo unitInfo)
    {
        TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(unitInfo.unitID);

        // A unit missing from the character table clears the icon instead of keeping the previous
        // texture.
        if (param == null)
        {
            m_leaderIcon.mainTexture = null;
            return;
        }

        Texture texture = AssetBundleManager.Instance().Load(param.IconPath + param.Icon, typeof(Texture)) as Texture;
        m_leaderIcon.mainTexture = texture;
    }

    public void SetUserInfo(int level, string name, float expRate)
    {
        // For example, level 7 is shown as "Lv7".
        m_userLevel.text = string.Format("Lv{0}",level);
        m_userName.text = name;
        m_userExp.value = expRate;
    }

    public void SetItemInfo(ItemInfo itemInfo)
    {
        if (m_uiGridItem != null)
        {
            List<Transform> childList = m_uiGridItem.GetChildList();
            for (int i = 0; i < childList.Count; i++)
            {
                GameObject.DestroyImmediate(childList[i].gameObject);
            }

            // At most one item cell is created. A null item leaves the grid empty after the old
            // cells are cleared.
            if (itemInfo != null)
            {
                {
                    GameObject newItem = GameObject.Instantiate(m_gridItem.gameObject) as GameObject;
                    if (newItem != null)
                    {
                        GuiGameResult_GridItem gridItem = newItem.GetComponent<GuiGameResult_GridItem>();
                        if (gridItem != null)
                        {
                            gridItem.Clear();
                            gridItem.SetItemInfo(itemInfo);
                        }
                        m_uiGridItem.AddChild(newItem.transform);
                        newItem.SetActive(true);
                        newItem.transform.localScale = Vector3.one;
                    }
                }
            }
        }
    }

    public void SetDropGold(int gold)
    {
        m_dropGold.text = gold.ToString();
    }

    #endregion

    #region OnClick Event

    public void OnClick_RePlay()
    {
        // Sets the restart flag on StageManager before switching to the Lobby stage. Unlike
        // OnClick_Quit, it does not call Close first.
        StageManager.Instance().IsGameReStart = true;

        StageManager.Instance().ChangeStage( eStage.Lobby, false );
    }

    public void OnClick_Quit()
    {
        Close();

        StageManager.Instance().ChangeStage(eStage.Lobby, false);
    }

    #endregion
}
