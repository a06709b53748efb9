/*
 * Fades the menu background in when this object is enabled and out when it is disabled, through
 * Globals.menu.
 */
using UnityEngine;

public class MenuGuiSCR : MonoBehaviour
{
    private void OnEnable()
    {
        if (Globals.menu)
        {
            Globals.menu.MenuGuiBGToOpaque();
        }
    }

    private void OnDisable()
    {
        if (Globals.menu)
        {
            Globals.menu.MenuGuiBGToTransparent();
        }
    }
}
