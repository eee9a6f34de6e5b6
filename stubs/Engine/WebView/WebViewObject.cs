// Stand-in for the unity-webview plug-in's WebViewObject (a native browser view), a plain stand-in:
// it keeps the page address, the visibility, the margins and the back history (LoadURL pushes an
// address, GoBack pops one), and calls the page-loaded callback with the address. It fetches and
// draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    [NonSerialized] Callback onJS, onLoaded;
    [NonSerialized] bool m_Visibility;
    [NonSerialized] int mMarginLeft, mMarginTop, mMarginRight, mMarginBottom;
    readonly List<string> m_History = new List<string>();

    /// <summary>The address of the page shown (null before the first LoadURL).</summary>
    public string Url => m_History.Count > 0 ? m_History[m_History.Count - 1] : null;

    public void Init(
        Callback cb = null,
        Callback ld = null,
        bool enableWKWebView = true)
    {
        onJS = cb;
        onLoaded = ld;
    }

    public void LoadURL(string url)
    {
        if (string.IsNullOrEmpty(url)) return;
        m_History.Add(url);
        onLoaded?.Invoke(url);
    }

    public void SetVisibility(bool v) { m_Visibility = v; }
    public bool GetVisibility() => m_Visibility;

    public void SetMargins(int left, int top, int right, int bottom)
    {
        mMarginLeft = left;
        mMarginTop = top;
        mMarginRight = right;
        mMarginBottom = bottom;
    }

    public bool CanGoBack() => m_History.Count > 1;

    public void GoBack()
    {
        if (!CanGoBack()) return;
        m_History.RemoveAt(m_History.Count - 1);
        onLoaded?.Invoke(Url);
    }
}
