using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Asks the server whether the game is under maintenance. It lives across scene changes, with its
/// own popup for the server's message.
/// </summary>
public class MaintainanceManager : MonoBehaviour
{
    public static MaintainanceManager instance;

    public GameObject mPopup;

    public Text mMessage;

    public Button mClose;

    private Action<int> mCloseAction;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        mClose.onClick.AddListener(() =>
        {
            mPopup.SetActive(false);
            Action<int> action = mCloseAction;
            mCloseAction = null;
            if (action != null)
                action(1);
        });
    }

    /// <summary>
    /// Calls back 0 when the game is open. Under maintenance the server's message is shown, and 1
    /// comes only once the player closes it; a failed request gives 1 after a second.
    /// </summary>
    public void OnMaintainancePopup(Action<int> result)
    {
        StartCoroutine(GetMaintainance(result));
    }

    IEnumerator GetMaintainance(Action<int> result)
    {
        string url = string.Format("{0}/maintenance", SaveDataManager.getInstance().BaseProviderUrl);

        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.Log(webRequest.error);
                yield return new WaitForSeconds(1f);
                result(1);
            }
            else
            {
                JObject content = JObject.Parse(webRequest.downloadHandler.text)["result"].Value<JObject>();
                if (content["maintenance"].Value<int>() == 0)
                {
                    result(0);
                }
                else
                {
                    mMessage.text = content["message"].Value<string>();
                    mCloseAction = result;
                    mPopup.SetActive(true);
                }
            }
        }
    }
}
