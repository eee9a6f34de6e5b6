using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using TorusNetworkLibrary;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The player's session with the servers: the profile requests, the server clock, the loading
/// overlay, the nickname panel and the socket. It lives across scene changes.
/// </summary>
public class TorusNetworkManager : MonoBehaviour
{
    public static TorusNetworkManager instance;

    public GameObject mLoadingIndicator;

    public CreateUser mCreateUser;

    public UserInfo mUserInfo;

    public DateTime mCurrentTime;

    public int BugCount;

    public TorusSocket socket;

    public bool isConnected;

    public string mMySocketID;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            mUserInfo = new UserInfo();
            socket = new TorusSocket();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        socket.DispatchMessages();
    }

    public void ShowLoadingIndicator(bool isShow)
    {
        mLoadingIndicator.SetActive(isShow);
    }

    /// <summary>
    /// Looks up the profile: 0 when it exists (mUserInfo is filled), 1 for a new player.
    /// </summary>
    public void GetUserInfoFunc(string guid, Action<int> result)
    {
        StartCoroutine(UserInfo_Http(() => UnityWebRequest.Get(string.Format("{0}/user/{1}", SaveDataManager.getInstance().BaseUrl2, guid)), result));
    }

    /// <summary>
    /// Registers the nickname: 0 when the server takes it (mUserInfo is filled), 1 when it refuses.
    /// </summary>
    public void SetUserInfoFunc(string guid, string nickname, Action<int> result)
    {
        WWWForm form = new WWWForm();
        form.AddField("nickname", nickname);
        StartCoroutine(UserInfo_Http(() => UnityWebRequest.Post(string.Format("{0}/user/{1}", SaveDataManager.getInstance().BaseUrl2, guid), form), result));
    }

    /// <summary>
    /// A failed request is sent again a second later.
    /// </summary>
    IEnumerator UserInfo_Http(Func<UnityWebRequest> request, Action<int> result)
    {
        using (UnityWebRequest webRequest = request())
        {
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.Log(webRequest.error);
                yield return new WaitForSeconds(1f);
                yield return UserInfo_Http(request, result);
            }
            else
            {
                JObject jobj = JObject.Parse(webRequest.downloadHandler.text);
                if (jobj["result_code"].Value<int>() == 20000)
                {
                    mUserInfo.SetData(jobj["result"].Value<JObject>());
                    result(0);
                }
                else
                {
                    result(1);
                }
            }
        }
    }

    public void SetTimeFromNetwork()
    {
        StartCoroutine(Time_Http());
    }

    IEnumerator Time_Http()
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(string.Format("{0}/time", SaveDataManager.getInstance().BaseUrl2)))
        {
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.Log(webRequest.error);
            }
            else
            {
                string currentTimeStr = JObject.Parse(webRequest.downloadHandler.text)["currentTime"].Value<string>();
                mCurrentTime = DateTime.ParseExact(currentTimeStr, "MM/dd/yyyy HH:mm:ss", null);
            }
        }
    }

    /// <summary>
    /// Opens the socket unless it is open already. Its first message gives this socket's id.
    /// </summary>
    public void ConnectSocket()
    {
        if (socket.IsOpen)
            return;

        socket.On("connect", (id) =>
        {
            mMySocketID = id;
            isConnected = true;
        });
        socket.On("disconnect", (str) =>
        {
            isConnected = false;
        });
        socket.Connect(SaveDataManager.getInstance().BaseUrl2.Replace("http", "ws") + "/socket");
    }

    public void EmitJson(string eventName, string json)
    {
        socket.EmitJson(eventName, json);
    }
}
