using UnityEngine;

/// <summary>
/// The double-tap tip of the first deep dive. Like the popups, it is shown and hidden by moving it
/// on screen and to x = 10000.
/// </summary>
public class TipsDoubleClick : MonoBehaviour
{
    public static TipsDoubleClick Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    public void Hide()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.right * 10000f;
    }
}
