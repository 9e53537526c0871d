using UnityEngine;

/// <summary>
/// Company logo shown by the logo stage; the stage destroys it when it hands over to the title.
/// </summary>
public class GuiCompanyLogo : SingletonUiSystem<GuiCompanyLogo>
{
	public void Open()
	{
		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
		}
	}
}
