/*
 * Holds the labels, progress bar and receive button of one quest list entry, all wired in the
 * inspector; Clear blanks every text, sets progress to zero and disables the receive button.
 */
using UnityEngine;

public class GuiLobbyQuest_QuestInfo : MonoBehaviour 
{
    [SerializeField]
    public UILabel m_title;
    [SerializeField]
    public UILabel m_desc;
    [SerializeField]
    public UISlider m_progress;
    [SerializeField]
    public UILabel m_progressValue;

    [SerializeField]
    public UILabel m_rewardType;
    [SerializeField]
    public UILabel m_rewardValue;

    [SerializeField]
    public UIButton m_recv;

    public void Clear() {
        m_title.text = string.Empty;
        m_desc.text = string.Empty;
        m_progress.value = 0.0f;
        m_progressValue.text = string.Empty;
        m_rewardType.text = string.Empty;
        m_rewardValue.text = string.Empty;
        m_recv.isEnabled = false;
    }
}
