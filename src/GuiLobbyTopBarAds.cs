using UnityEngine;

/// <summary>
/// The currency bar shown over every lobby menu other than the main screen; the same display as
/// GuiLobbyTopBar, found under its own name. The bar's fields are protected so this view sets them.
/// </summary>
public class GuiLobbyTopBarAds : GuiLobbyTopBar
{
}
