using UnityEngine;

/// <summary>
/// Network-busy overlay: covers the screen while a connect or request waits for its answer.
/// </summary>
public class GuiLoadingNetwork : SingletonUiSystem<GuiLoadingNetwork>
{
	public void Open()
	{
		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
		}
	}

	public void Close()
	{
		if (gameObject.activeSelf == true)
		{
			gameObject.SetActive(false);
		}
	}
}
