/*
 * Shows or hides the package shop window by toggling its game object, and does nothing when it is
 * already in the requested state.
 */
using UnityEngine;

public class GuiShopPackage : SingletonUi<GuiShopPackage> 
{

    public void Open() {
        if( gameObject.activeSelf == false ) {
            gameObject.SetActive( true );
        }
    }

    public void Close() {
        if( gameObject.activeSelf ) {
            gameObject.SetActive( false );
        }
    }
}
