#region Header
/**
 * 名称：게임 스킬 UI 
 * 설명 : 클래스
 * 
 */
#endregion Header

#region Header
using UnityEngine;
#endregion Header


/// <summary>
/// Holds only two unassigned fields; nothing in this class reads or writes them.
/// </summary>
public class GuiGameSkill_GridSkill : MonoBehaviour
{
	UILabel								m_name;
	UISprite							m_coolTime;
}
