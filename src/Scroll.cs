using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A paged selector of the waiting room (mode, map, goal). Each child of this object is one page
/// holding a Text with its label; only the current page is shown.
/// </summary>
public class Scroll : MonoBehaviour
{
    int mCurrentPage;

    /// <summary>
    /// Goes back to the first page.
    /// </summary>
    public void InitScroll()
    {
        SetPage(0);
    }

    /// <summary>
    /// Shows page _page (from 0); a page number out of range is clamped to the first or last page.
    /// </summary>
    public void SetPage(int _page)
    {
        if (transform.childCount == 0)
            return;

        mCurrentPage = Mathf.Clamp(_page, 0, transform.childCount - 1);
        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(i == mCurrentPage);
        }
    }

    /// <summary>
    /// Moves _step pages on (back when negative), as the selector's arrow buttons do.
    /// </summary>
    public void MovePage(int _step)
    {
        SetPage(mCurrentPage + _step);
    }

    /// <summary>
    /// The label of the current page, or an empty string when there are no pages.
    /// </summary>
    public string GetCurrentText()
    {
        if (transform.childCount == 0)
            return string.Empty;

        Text label = transform.GetChild(Mathf.Clamp(mCurrentPage, 0, transform.childCount - 1)).GetComponentInChildren<Text>(true);
        return label != null ? label.text : string.Empty;
    }
}
