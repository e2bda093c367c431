using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the album's ScrollRect, one page per child of its content. NowPage is the page nearest
/// the horizontal scroll position.
/// </summary>
public class MyScrollSnap : MonoBehaviour
{
    public int NowPage
    {
        get
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            int pageCount = scrollRect.content.childCount;
            if (pageCount <= 1)
            {
                return 0;
            }
            return Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (pageCount - 1));
        }
    }

    public void ReturnToFirstPage()
    {
        GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
    }
}
