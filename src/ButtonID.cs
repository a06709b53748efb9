using UnityEngine;

/// <summary>
/// On a button that is not available yet: the "coming soon" text that Menu.DisabledButtonClick
/// shows, and the button's anchored position, which the pop-up rises from.
/// </summary>
public class ButtonID : MonoBehaviour
{
    [Multiline]
    public string txt;

    [HideInInspector]
    public Vector2 butPos;

    private void Awake()
    {
        butPos = GetComponent<RectTransform>().anchoredPosition;
    }
}
