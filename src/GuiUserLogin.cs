using UnityEngine;

/// <summary>
/// Old account login popup; the title only closes it once an account is made.
/// </summary>
public class GuiUserLogin : SingletonUi<GuiUserLogin>
{
	public void Close()
	{
		if (gameObject.activeSelf == true)
		{
			gameObject.SetActive(false);
		}
	}
}
