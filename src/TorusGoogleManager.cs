/*
 * Keeps one persistent manager object that sets up Google Play Games and tracks the signed-in
 * user's id and nickname. Awake claims the static instance and keeps it across scene loads, while
 * any later copy flags itself and is destroyed, so Start skips setup for it. SignIn authenticates
 * through Unity's Social API and stores the returned id, which the getters and sign-out methods
 * then read; it relies on Start having activated the platform first.
 */
using UnityEngine;

public class TorusGoogleManager : MonoBehaviour
{
    public static TorusGoogleManager instance;

    public string userGUID;
    public string userNickName;

    private const string pcid = "test15";

    /// <summary>
    /// True only on a duplicate copy; Start and Update check it so a copy waiting for Destroy does
    /// nothing.
    /// </summary>
    bool isNeedDestroy;

    private void Awake()
    {
        Debug.Log("Awake : " + this.GetType().Name);

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            isNeedDestroy = false;
        }
        else
        {
            isNeedDestroy = true;
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if (isNeedDestroy == true)
            return;

        // Empty strings rather than null, so the Length checks in HasUserNickName and the sign-out
        // methods do not throw once Start has run.
        userNickName = string.Empty;
        userGUID = string.Empty;

        // for google ==============================================
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new
           GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();

        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();
        // for google ==============================================
    }

    void Update()
    {
        if (isNeedDestroy == true)
            return;

    }

    public string GetUserGUID()
    {
        return userGUID;
    }

    public string GetUserNickName()
    {
        return userNickName;
    }

    public bool HasUserNickName()
    {
        if (userNickName.Length > 0)
            return true;
        else
            return false;
    }

    // for google ==============================================
    public void SignIn(System.Action<bool> resultAction = null)
    {
        // The callback runs later; both branches pass the same success flag on, and a failed
        // sign-in clears any earlier id.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                userGUID = Social.localUser.id;
                Debug.Log("로그인 성공 : " + userGUID);

                if (resultAction != null)
                    resultAction(success);
            }
            else
            {
                Debug.Log("로그인 실패");
                userGUID = string.Empty;

                if (resultAction != null)
                    resultAction(success);
            }
        });
    }

    public void SignOut()
    {
        // An empty id means no sign-in was recorded, so the platform call is skipped.
        if(userGUID.Length > 0)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            userGUID = string.Empty;
        }
    }

    public void SignOut_Setting()
    {
        // Unlike SignOut, this leaves userGUID set, so GetUserGUID still returns the old id
        // afterwards.
        if (userGUID.Length > 0)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        }
    }
    // for google ==============================================
}
