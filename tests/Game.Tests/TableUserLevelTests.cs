/*
 * Builds a three-row table by hand; each Exp is the first value of its level, and the ratio is
 * progress within the current level.
 */
using System.Linq;
using Xunit;

public class TableUserLevelTests
{
	[Fact]
	public void LevelAndRatioFollowTheExpThresholds()
	{
		TableUserLevel table = new TableUserLevel();
		table.m_list.Add(new TableUserLevel.Param { Level = 1, Exp = 0 });
		table.m_list.Add(new TableUserLevel.Param { Level = 2, Exp = 100 });
		table.m_list.Add(new TableUserLevel.Param { Level = 3, Exp = 250 });

		Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, new[] { 0, 99, 100, 249, 250, 1000 }.Select(table.GetExp2Level));
		Assert.Equal(0f, table.GetRatioExp(100));
		// 175 lies halfway from 100 to 250, giving 0.5; past the last row the ratio is 1.
		Assert.Equal(0.5f, table.GetRatioExp(175));
		Assert.Equal(0.99f, table.GetRatioExp(99), 4);
		Assert.Equal(1f, table.GetRatioExp(1000));
	}
}
