using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hosts the news page in a WebViewObject created on its own GameObject; closing destroys both that
/// GameObject and this overlay's.
/// </summary>
public class WebViewScript : MonoBehaviour
{
    /// <summary>
    /// Set only by StartWebView and cleared to null on every teardown path, so a null value means
    /// no page is showing.
    /// </summary>
    private WebViewObject webViewObject;
    /// <summary>
    /// The four margins are read only when StartWebView runs, so changing them later does not move
    /// a page that is already open.
    /// </summary>
    public int left;
    public int top;
    public int right;
    public int bottom;
    public Button mClose;
    public Button mBack;
    // Use this for initialization
    void Start()
    {
 
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the Escape key closes the overlay just like the close button, removing the
        // web view's GameObject and this one.
        if (webViewObject != null && Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {
            Destroy(webViewObject.gameObject);
            webViewObject = null;
            Destroy(gameObject);
            return;
        }
   
    }

    public void StartWebView() {
        // Calling StartWebView again replaces the existing web view instead of stacking a second
        // one.
        if (webViewObject != null) {
            Destroy(webViewObject.gameObject);
            webViewObject = null;  
        }
        
        string baseUrl = SaveDataManager.getInstance().BaseProviderUrl;
        
        webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
        webViewObject.Init(
            cb: (msg) =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            },
            enableWKWebView: false);
        // The page address is the stored base URL with "/notification" appended.
        webViewObject.LoadURL(string.Format("{0}/notification", baseUrl));
        webViewObject.SetVisibility(true);
        webViewObject.SetMargins(left, top, right, bottom);

        //process click
        
        mClose.onClick.RemoveAllListeners();
        mClose.onClick.AddListener(()  => {
            
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);



            Destroy(webViewObject.gameObject);
            webViewObject = null;
            Destroy(gameObject);
        });

        // Old listeners are cleared first, so repeated StartWebView calls do not pile up duplicate
        // handlers.
        mBack.onClick.RemoveAllListeners();
        mBack.onClick.AddListener(()  => {
            
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // On the first page there is no history, so back does nothing and the overlay stays
            // open.
            if (webViewObject.CanGoBack())
            {
                webViewObject.GoBack();
            }
        });

        this.gameObject.SetActive(true);
        
    }
    
    private static Action<string> aft;
}
