/// <summary>
/// Mutable public fields holding an id and three counters, each starting at zero.
/// </summary>
public class UserQuest
{
	public int m_id = 0;
	public int m_conditionCurrentValue = 0;
	public int m_missionMax = 0;
	public int m_missionCount = 0;
}
