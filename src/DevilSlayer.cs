/*
 * Groups string constants for game-service IDs, five achievement IDs and one leaderboard ID, each
 * a compile-time const that other code references by name.
 */
using UnityEngine;

public static class DevilSlayer {
	/// <summary>
	/// Const value
	/// </summary>
	public const string achievement_5 = "YOUR_ACHIEVEMENT_5_ID";
	public const string leaderboard_1 = "YOUR_LEADERBOARD_1_ID";
	public const string achievement_1 = "YOUR_ACHIEVEMENT_1_ID";
	public const string achievement_2 = "YOUR_ACHIEVEMENT_2_ID";
	public const string achievement_3 = "YOUR_ACHIEVEMENT_3_ID";
	public const string achievement_4 = "YOUR_ACHIEVEMENT_4_ID";
}
