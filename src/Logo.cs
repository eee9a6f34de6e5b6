using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Firebase;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Torus;

public class Logo : MonoBehaviour
{
    private Animation mAnim;
    
    private AudioSource mAudio;

    public AudioClip mSound;

    private int mState = 0;
    /**
     * 0 == google login
     * 1 == maintainance check
     * 2 == client version check
     * 3 == data version check
     * 4 == data download
     * 5 == data download state2
     * 6 == data next scene loading
     */
    
    private DownloadAssetBundle mDownloadBundle;

    private float[] mProgress;

    private float[] mTotalProgress;
    
    public Text mDownloadDescription;

    public Image mOneFileProgressBar;

    public Image mTotalFileProgressBar;

    public Image mOneFileProgressBarFill;

    public Image mTotalFileProgressBarFill;

    public Text mOneFileProgressBarFillText;

    public Text mTotalFileProgressBarFillText;

    public PopUpFunction mPopup;

    public bool isNotNeedTutorial;

    public Canvas mLogoCanvas;

    public GameObject mTutorialScene;
    void Start()
    {
        //에셋번들 폴더 초기화
        AssetsBundleManager.getInstance().Init();
        //에셋번들 다웅로드 함수 초기화
        mDownloadBundle = GetComponent<DownloadAssetBundle>();
        
        mProgress = new float[1];
        
        mTotalProgress = new float[1];
        
        mAnim = GetComponent<Animation>();
        
        mAudio = GetComponent<AudioSource>();

        isNotNeedTutorial = false;
        
        mAnim.Play("title");
        
        FirebaseInitCheck();

        UnityEngine.Debug.unityLogger.logEnabled = false;
    }
    
    private void FirebaseInitCheck()
    {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available) {
                
            } else {
                UnityEngine.Debug.LogError(String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }

    private void Update()
    {
        if (mState == 4)
        {
            mOneFileProgressBarFill.fillAmount = mProgress[0];
                    
            mOneFileProgressBarFillText.text = string.Format("{0}%", (mProgress[0]*100f).ToString("F0"));
                    
            mTotalFileProgressBarFill.fillAmount = mTotalProgress[0];
                    
            mTotalFileProgressBarFillText.text = string.Format("{0}%", (mTotalProgress[0]*100f).ToString("F0"));
        }
        else if (mState == 5)
        {
            mTotalFileProgressBarFill.fillAmount = mTotalProgress[0];
                    
            mTotalFileProgressBarFillText.text = string.Format("{0}%", (mTotalProgress[0]*100f).ToString("F0"));
        }
    }
    
    #region 파이어베이스 체크

    /// <summary>
    /// 씬 넘어가기
    /// </summary>
    public void NextScene()
    {
        if (mState == 0)
        {
            //구글 로그인
            TorusGoogleManager.instance.SignIn((success) =>
            {
                if (success)
                {
                    Debug.Log("userID : " + TorusGoogleManager.instance.GetUserGUID());
                    mState = 1;
                    NextScene();
                }
                else
                {
                    NextScene();
                }
            });
        }
        else if(mState == 1)
        {
            //점검체크
            MaintainanceManager.instance.OnMaintainancePopup((result) =>
            {
                if (result == 0)
                {
                    mState = 2;
                    NextScene();
                }else
                {
                    NextScene();
                }
            });
        }
        else if (mState == 2)
        {
            //클라이언트 버전 체크
            StartCoroutine(GetClientVersion(0, (result)=>
            {
                if (result == 0 || result == 2)
                {
                    if (result == 2)
                    {
                        //권유 업데이트: 팝업을 띄우고 진행은 계속한다
                        mPopup.SetPopUp("업데이트가 있습니다.", () =>
                        {
                            Btn_GotoMarket();
                        });
                        mPopup.gameObject.SetActive(true);
                    }
                    mState = 3;
                    int realFirstRun = SaveDataManager.getInstance().GetFirstRunCheck();
                    if (realFirstRun == 0)
                    {
                        //DB 값이 0일 경우
                        isNotNeedTutorial = false;
                    }
                    else
                    {
                        //DB 값이 0이 아닐 경우
                        isNotNeedTutorial = true;
                    }

                    if (!isNotNeedTutorial)
                    {
                        mLogoCanvas.enabled = false;
                        mTutorialScene.gameObject.SetActive(true);
                        StartCoroutine(CheckTutorialEnd());
                    }
                    
                    NextScene();
                }
                else if(result == 1)
                {
                    mPopup.SetPopUp("필수업데이트가 있습니다.", () =>
                    {
                        Btn_GotoMarket();
                    });
                    mPopup.gameObject.SetActive(true);
                }
                else
                {
                    NextScene();
                }
            }));
        }
        else if (mState == 3)
        {
            mDownloadBundle.StartAssetBundleManifest((code) =>
            {
                if (code == 0)
                {
                    mState = 4;
                    mOneFileProgressBar.gameObject.SetActive(true);
                    mTotalFileProgressBar.gameObject.SetActive(true);
                    mDownloadDescription.gameObject.SetActive(true);
                    NextScene();
                }
                else if(code == 1)
                {
                    NextScene();
                }
            }, mProgress);
        }
        else if (mState == 4)
        {
            mProgress[0] = 0f;
                    
            mDownloadBundle.StartAssetBundleDownload((code) =>
            {
                mOneFileProgressBarFill.fillAmount = mProgress[0];
                    
                mOneFileProgressBarFillText.text = string.Format("{0}%", (mProgress[0]*100f).ToString("F0"));
                    
                mTotalFileProgressBarFill.fillAmount = mTotalProgress[0];
                    
                mTotalFileProgressBarFillText.text = string.Format("{0}%", (mTotalProgress[0]*100f).ToString("F0"));
                
                if (code == 0)
                {
                    mState = 5;
                    StartCoroutine(State2Change());
                }
                else if (code == 1)
                {
                    NextScene();
                }
            }, mProgress, mTotalProgress);
        }
        else if (mState == 5)
        {
            mState = 6;
            NextScene();
        }
        else if (mState == 6)
        {
            StartCoroutine(LoadYourAsyncScene());
        }
    }

    private IEnumerator State2Change()
    {
        yield return new WaitForSeconds(0.5f);
        mOneFileProgressBar.gameObject.SetActive(false);
        mTotalFileProgressBar.gameObject.SetActive(false);
        mDownloadDescription.text = "데이터를 불러오는 중입니다.";
        NextScene();
    }
    
    private IEnumerator LoadYourAsyncScene()
    {
        while (!isNotNeedTutorial)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    IEnumerator CheckTutorialEnd()
    {
        while (!isNotNeedTutorial)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (!mLogoCanvas.enabled)
        {
            mLogoCanvas.enabled = true;
        }

        yield return null;
    }

    IEnumerator GetClientVersion(int checkcount, Action<int> result )
    {
        if (checkcount >= 5)
        {
            result(3);
        }
        else
        {
            string url = $"{SaveDataManager.getInstance().BaseProviderUrl}/version";
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                yield return webRequest.SendWebRequest();
                if (webRequest.isHttpError || webRequest.isNetworkError)
                {
                    Debug.Log(webRequest.error);
                    yield return GetClientVersion(checkcount + 1, result);
                }
                else
                {
                    Debug.Log(webRequest.downloadHandler.text);
                    var jo = JObject.Parse(webRequest.downloadHandler.text);
                    int resultCode = jo["result_code"].Value<int>();
                    
                    if (resultCode == 20000)
                    {
                        JObject versionStore = jo["result"].Value<JObject>();
                        string minVersion = versionStore["minimum_version"].Value<string>();
                        string currentVersion = versionStore["current_version"].Value<string>();

                        string appVersion = Application.version;
                        Version parsedMinVersion = Version.Parse(minVersion);
                        Version parsedCurrentVersion = Version.Parse(currentVersion);
                        Version parsedAppVersion = Version.Parse(appVersion);

                        if (parsedAppVersion < parsedMinVersion)
                        {
                            //강제 업데이트
                            result(1);
                        }
                        else if (parsedAppVersion < parsedCurrentVersion)
                        {
                            //권유 업데이트
                            result(2);
                        }
                        else
                        {
                            result(0);
                        }
                    }
                    else
                    {
                        result(3);
                    }
                }
            }
        }

        
    }
    #endregion


    public void Btn_GotoMarket()
    {
#if UNITY_ANDROID
        Application.OpenURL("market://details?id=com.example.game");
        System.Diagnostics.Process.GetCurrentProcess().Kill();
#elif UNITY_IOS
        Application.OpenURL("https://itunes.apple.com/kr/app/idYOUR_APP_ID?mt=8");
        System.Diagnostics.Process.GetCurrentProcess().Kill();
#else
#endif
    }
}
