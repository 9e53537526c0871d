using UnityEngine;

/// <summary>
/// The currency bar shown over every lobby menu other than the main screen; the same display as
/// GuiLobbyTopBar, found under its own name.
/// </summary>
public class GuiLobbyTopBarAds : GuiLobbyTopBar
{
}
