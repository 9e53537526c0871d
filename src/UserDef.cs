/*
 * PlayerPrefs key names that UserInfoManager uses to store login details and the auto-start flag.
 */
using UnityEngine;

public class UserDef
{
	public const string loginType			= "LoginType";
	public const string guestID				= "GuestID";
	public const string userID				= "UserID";
	public const string userPW				= "UserPW";
	public const string autoStartDungeon	= "AutoStartDungeon";
}
