/*
 * Runs the lobby screen: it loads the player's account and shop data in a fixed order, then wires
 * the lobby controls and pages through the room list. Start calls FirstStart, which runs
 * Initializer as a state machine. Each step's network callback sets mInitState and re-enters
 * Initializer, until LobbyStart connects the socket and registers all button and toggle handlers.
 * SetUI chooses which lobby panel is visible, and GotoUI or GotoRoomList swaps the top button
 * group for the back button. Room-list paging keeps its offset in CURSOR and its page size in
 * LIMIT, and sends both with the socket event "room.list". When the component is enabled again
 * after LobbyStart has run, OnEnable repeats the whole initialization once a maintenance check
 * allows it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
/// <summary>
/// 로비 매니저 (Lobby Manager)
/// - 방리스트, Tap (Button) 관리하는 스크립트
/// </summary>
public class LobbyManager : MonoBehaviour
{
    #region 변수
    /// <summary>
    /// Assigned to this object in Awake, so if several LobbyManager objects wake, the last one to
    /// wake replaces the earlier ones.
    /// </summary>
    public static LobbyManager instance;
    /// <summary>
    /// 로비이미지, 장착, 상점에서 썼다가 다시 돌아오지 않는 현제 Room 정보 저장
    /// </summary>
    public Room GameRoom;

    public int isMyTeam;
    public int isMode;
    public string isMap;
    public int isPlaying;
    public string isLink;
    public int isGoal;
    //로비 이미지
    public GameObject Obj_RoomList;
    /// <summary>
    /// Only SetUI and CloseAllUI switch these panels. Obj_RoomList also carries the ScrollRect
    /// whose position controls whether the Prev and Next buttons are shown.
    /// </summary>
    public GameObject Obj_Quick;
    public GameObject Obj_Create;
    public GameObject Obj_Equip;
    public GameObject Obj_Shop;
    public GameObject Obj_Friend;
    public GameObject Obj_Guild;
    public GameObject Obj_Ranking;
    public GameObject Obj_Setting;

    /// <summary>
    /// Shown by GotoRoomList when the room list is the main view, and hidden by GotoUI whenever a
    /// full-screen panel (equipment, settings and the like) is open.
    /// </summary>
    public GameObject GroupButton;
    /// <summary>
    /// 뒤로 가기 버튼 (Go to Main)
    /// </summary>
    public Button GotoMain;

    /// <summary>
    /// UpdateRoomList hands it the whole roomDataList to lay out the room rows.
    /// </summary>
    public GenerateRoom eachRoom;
    public Friends friendsList;
    public Button refreshRoom;
    public Button quickmatchRoom;
    public Button createRoom;
    /// <summary>
    /// Equipment and settingRoom open their panels through SetUI. friendRoom, guildRoom and
    /// rankingRoom only show a popup and then switch themselves off again.
    /// </summary>
    public Toggle Equipment;
    public Toggle friendRoom;
    public Toggle guildRoom;
    public Toggle rankingRoom;
    public Toggle settingRoom;
    /// <summary>
    /// 유저 데이터 리스트
    /// </summary>
    public Dictionary<string, Userdata> userdata;

    //방리스트
    public RoomData roomData;
    /// <summary>
    /// UpdateRoomList does nothing while this is null.
    /// </summary>
    public List<RoomData> roomDataList;

    /// <summary>
    /// 방리스트에서 끝까지 스크롤을 내렸을 때 true
    /// </summary>
    public bool isNext;

    /// <summary>
    /// Index of the first room asked for in a paged "room.list" request. Next adds LIMIT, Prev
    /// subtracts LIMIT and stops at 0, and refresh resets it to 0. Example: 0, Next gives 20, Next
    /// gives 40, Prev gives 20.
    /// </summary>
    private int CURSOR;
    /// <summary>
    /// Number of rooms per page. Awake sets it to 20 and nothing else in this class changes it.
    /// </summary>
    private int LIMIT;
    /// <summary>
    /// Both buttons have two separate states. Interactable, set by SetNext or SetPrev, records
    /// whether that page exists. Active is the visibility that ScrollRectRefresh toggles as the
    /// list scrolls.
    /// </summary>
    public Button Prev;
    public Button Next;

    #region 에디터 대응
    /// <summary>
    /// LobbyStart binds this button to play the click sound and open DynamicUIManager.
    /// </summary>
    public Button mSetting_UICustom;
    /// <summary>
    /// When the equipment panel opens, SetUI(3) moves Obj_Equip under this transform.
    /// </summary>
    public Transform mEquipNShopParent;
    /// <summary>
    /// FirstStart starts this web view once. Re-initializing from OnEnable does not start it again.
    /// </summary>
    public WebViewScript mNoticeWebview;
    #endregion
    #endregion

    /// <summary>
    /// Awake runs before OnEnable and Start on this object, so the paging values and the user
    /// dictionary exist before any initialization or socket traffic.
    /// </summary>
    private void Awake()
    {
        CURSOR              = 0;
        LIMIT               = 20;
        isNext              = false;
        instance            = this;
        userdata            = new Dictionary<string, Userdata>();
    }

    /// <summary>
    /// On the first enable isLobbyStart is still false, so only the time sync and the game-status
    /// reset run, and Start does the loading. On later enables (isLobbyStart true) the whole chain
    /// reruns from state 0.
    /// </summary>
    private void OnEnable()
    {
        TorusNetworkManager.instance.SetTimeFromNetwork();
        AllSceneManager.instance.isGameStatus = false;
        if (isLobbyStart)
        {
            // Reset to 0 every time the lobby is re-entered after LobbyStart has run.
            TorusNetworkManager.instance.BugCount = 0;
            TorusNetworkManager.instance.ShowLoadingIndicator(true);

            // Only callback value 0 continues. Any other value leaves the lobby without reloading
            // here.
            MaintainanceManager.instance.OnMaintainancePopup((n) =>
            {
                if (n == 0)
                {
                    // Returning to state 0 makes the reload fetch the user info again before
                    // anything else.
                    mInitState = 0;
                    Initializer();
                    // This request is sent as soon as Initializer starts, without waiting for the
                    // asynchronous chain to reach LobbyStart.
                    TorusNetworkManager.instance.socket.Emit("room.list");
                }
            });
        }
    }

    /// <summary>
    /// Removes the Torus.DownloadAssetBundle component from this object, starts the notice web view
    /// and begins Initializer at state 0. mDownloadBundle keeps the reference it got before
    /// Destroy.
    /// </summary>
    void FirstStart()
    {
        TorusNetworkManager.instance.ShowLoadingIndicator(true);
        mTestState  = 0;
        mInitState  = 0;
        mDownloadBundle = GetComponent<Torus.DownloadAssetBundle>();
        Destroy(mDownloadBundle);
        mNoticeWebview.StartWebView();
        Initializer();   
    }

    /// <summary>
    /// Three-step chain in mTestState: 0 fetches the manifest, 1 downloads the bundles, 2 calls
    /// Initializer. A manifest result of 0 moves to state 1. Result 1 only logs an error, and the
    /// function still calls itself again with the state unchanged.
    /// </summary>
    void TestDownloadProgress()
    {
        if (mTestState == 0)
        {
            Debug.Log("어셋다운받는중...기다려");
            mDownloadBundle.StartAssetBundleManifest((code) =>
            {
                if (code == 0)
                {
                    mTestState = 1;
                }
                else if (code == 1)
                {
                    Debug.LogError("어셋다운이 실패했어?");
                }

                // Runs for every manifest result code. Success goes on to the download step; any
                // other code repeats the manifest request.
                TestDownloadProgress();
            });
        }
        else if (mTestState == 1)
        {
            // Only code 0 moves on to state 2 and calls itself again. With code 1 an error is
            // logged and the chain does not call itself again.
            mDownloadBundle.StartAssetBundleDownload((code) =>
            {
                if (code == 0)
                {
                    mTestState = 2;
                    TestDownloadProgress();

                }
                else if (code == 1)
                {
                    Debug.LogError("어셋다운이 실패했어?");
                }

            });
        }
        else if (mTestState == 2)
        {
            Debug.Log("어셋다운이 완료되었어");
            Initializer();
        }
    }

    /// <summary>
    /// Step counter for TestDownloadProgress: 0 manifest, 1 download, 2 done.
    /// </summary>
    int mTestState;

    /// <summary>
    /// Start runs after Awake and the first OnEnable, so the first full load starts here rather
    /// than in OnEnable.
    /// </summary>
    void Start()
    {
        FirstStart();
        SoundManager.instance.PlayBGMSound();
    }

    /// <summary>
    /// Current step of Initializer: 0 user lookup, 1 first-supply upload and nickname dialog, 2
    /// nickname save, 3 purchased items, 4 item catalog, 5 finish.
    /// </summary>
    int mInitState;
    Torus.DownloadAssetBundle mDownloadBundle;

    /// <summary>
    /// Each branch starts one asynchronous call. Its callback either sets the next state and
    /// re-enters, or re-enters with the same state, which retries that step. Example for a new
    /// account: 0 returns 1, so state 1; the upload succeeds and the dialog is confirmed, so state
    /// 2; the save succeeds, so 3, then 4, then 5 and LobbyStart. An existing account goes from 0
    /// straight to 3.
    /// </summary>
    void Initializer()
    {
        if (mInitState == 0)
        {
            TorusNetworkManager.instance.ShowLoadingIndicator(true);

            // Result 0 skips the account-creation states 1 and 2. Result 1 enters them. Any other
            // value ends the chain here.
            TorusNetworkManager.instance.GetUserInfoFunc(TorusGoogleManager.instance.GetUserGUID(), (n) =>
            {
                if (n == 0)
                {
                    mInitState = 3;
                    Initializer();

                }
                else if (n == 1)
                {
                    mInitState = 1;
                    Initializer();
                }
            });
  
        }
        else if (mInitState == 1)
        {
            // A v of 0 opens the nickname dialog. The handler is registered before the dialog is
            // shown so that confirming it (n == 1) turns the loading indicator back on and moves
            // to state 2.
            StartCoroutine(FirstUserDataUpload(0, (v) =>
            {
                if (v == 0)
                {
                    TorusNetworkManager.instance.mCreateUser.SetAction((n) => { if (n == 1) { TorusNetworkManager.instance.ShowLoadingIndicator(true); mInitState = 2; Initializer(); } });

                    // The indicator is hidden so the player can use the nickname dialog.
                    TorusNetworkManager.instance.ShowLoadingIndicator(false);

                    // The dialog is activated only if it is not already active.
                    if (!TorusNetworkManager.instance.mCreateUser.gameObject.activeSelf)
                    {
                        TorusNetworkManager.instance.mCreateUser.gameObject.SetActive(true);
                    }
                }
                else if(v == 1)
                {
                    Initializer();
                }
            }));
        }
        else if (mInitState == 2)
        {
            // Sends the text currently typed in the dialog. Result 0 moves on to state 3. Result 1
            // reopens the dialog and leaves the state at 2.
            TorusNetworkManager.instance.SetUserInfoFunc(TorusGoogleManager.instance.GetUserGUID(), TorusNetworkManager.instance.mCreateUser.NickName.text, (v) =>
            {

                if (v == 0)
                {
                    mInitState = 3;
                    Initializer();
                }
                else if (v == 1)
                {
                    TorusNetworkManager.instance.mCreateUser.gameObject.SetActive(true);
                }
            });
        }
        else if (mInitState == 3)
        {
            /// 구매를 했는지 안했는지 확인
            ShopManager.instance.GetPurchasedItemsFromNetwork((result) => {
                // Result 0 moves on to the catalog step. Result 1 re-enters with state 3
                // unchanged, which repeats the purchase query. Other values stop the chain.
                if (result == 0)
                {
                    mInitState = 4;
                    Initializer();
                }
                else if (result == 1)
                {
                    Initializer();
                }
            });
        }
        else if(mInitState == 4)
        {
            /// 무기 JSON 데이터 받아옴
            StartCoroutine(GetWeaponData_Http(0, 
                (n) => {
                    // GetWeaponData_Http calls back with 0 only after a successful download and
                    // parse. Only that value moves to state 5.
                    if (n == 0)
                    {
                        mInitState = 5;
                        Initializer();
                    }
                }));
        }
        else if(mInitState == 5)
        {
            // The last step hides the indicator before LobbyStart wires the lobby.
            TorusNetworkManager.instance.ShowLoadingIndicator(false);
            LobbyStart();
        }
    }

    IEnumerator FirstUserDataUpload(int checkcount, System.Action<int> result)
    {
        // Retries are counted by checkcount, so attempts use 0 to 4 and the call with 5 shows the
        // popup. The popup's action restarts at 0 with its own handler, which repeats state 1's
        // handler, because the original result callback is not passed on.
        if (checkcount >= 5)
        {
            PopUpManager.instance.CreatePopUp("유저 데이터 등록에 실패했습니다. \r\n재시도 합니다.", true, () => {


                StartCoroutine(FirstUserDataUpload(0, (v) =>
                {
                    if (v == 0)
                    {
                        TorusNetworkManager.instance.mCreateUser.SetAction((n) => { if (n == 1) { TorusNetworkManager.instance.ShowLoadingIndicator(true); mInitState = 2; Initializer(); } });

                        TorusNetworkManager.instance.ShowLoadingIndicator(false);

                        if (!TorusNetworkManager.instance.mCreateUser.gameObject.activeSelf)
                        {
                            TorusNetworkManager.instance.mCreateUser.gameObject.SetActive(true);
                        }
                    }
                    else if (v == 1)
                    {
                        Initializer();
                    }
                }));
            });
        }
        else
        {
            // POSTs one fixed form field. The account is identified by the GUID placed in the URL
            // path under BaseUrl2.
            WWWForm form = new WWWForm();
            form.AddField("a", "a");

            string url = string.Format("{0}/user/{1}/item/firstsupply", SaveDataManager.getInstance().BaseUrl2, TorusGoogleManager.instance.GetUserGUID());

            // The using block disposes the request only after the nested retry below has finished,
            // because that retry runs inside the block.
            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    // Yielding the nested coroutine runs the retry inside this coroutine, so the
                    // caller waits for the whole retry sequence. On failure result is never called
                    // before the retries run out.
                    yield return FirstUserDataUpload(checkcount + 1, result);
                }
                else
                {
                    Debug.Log("Form upload complete!");

                    // Success is the only path that calls result, always with 0.
                    result(0);
                }
            }
        }
    }

    IEnumerator GetWeaponData_Http(int checkcount, System.Action<int> result)
    {
        // Same retry scheme as FirstUserDataUpload: five attempts, then a popup. The popup's
        // action restarts with a handler that moves Initializer to state 5.
        if (checkcount >= 5)
        {
            PopUpManager.instance.CreatePopUp("무기정보를 받아오는데 실패했습니다.\r\n재시도 합니다.", true, () => {
                StartCoroutine(GetWeaponData_Http(0,
                    (n) => {
                        if (n == 0)
                        {
                            mInitState = 5;
                            Initializer();
                        }
                    }));
            });
        }
        else
        {
            //shop/item
            string url = string.Format("{0}/shop/item", SaveDataManager.getInstance().BaseUrl2);

            // GETs the whole shop item catalog from BaseUrl2/shop/item.
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    // Nested retry with the count plus one. The caller's result is passed on, so a
                    // later success still reaches it.
                    yield return GetWeaponData_Http(checkcount + 1, result);
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);


                    string resultText = www.downloadHandler.text;

                    // Expects a top-level object with a "result" array. Text that is not valid
                    // JSON makes JObject.Parse throw, which ends the coroutine without calling
                    // result.
                    JObject jobject = JObject.Parse(resultText);
                    JArray jarray = jobject["result"].Value<JArray>();

                    // Waits for ParseGunData, including its two fixed-update waits, before
                    // reporting success.
                    yield return ParseGunData(jarray);

                    // A null callback is allowed and is simply skipped.
                    if (result != null)
                        result(0);
                }
            }
        }
    }

    /// <summary>
    /// item_type selects the manager: 0 melee, 1 gun, 2 grenade, 3 character skin, and other values
    /// are ignored. Each entry looks up the existing scriptable asset by item_id and overwrites its
    /// fields in place. The four price arrays are repacked into one compact JSON string, for
    /// example
    /// {"price":[...],"original_price":[...],"diamond_price":[...],"original_diamond_price":[...]}.
    /// </summary>
    IEnumerator ParseGunData(JArray jarray)
    {
        for (int i = 0; i < jarray.Count; i++)
        {
            if (jarray[i]["item_type"].Value<int>() == 0)//melee
            {
                ScriptableMeleeData newitem = MeleeManager.getInstance().GetMeleeScriptable(jarray[i]["item_id"].Value<string>());

                newitem.uuid = jarray[i]["item_id"].Value<string>();
                newitem.category = jarray[i]["item_category"].Value<string>();
                newitem.type = jarray[i]["item_type"].Value<int>();
                newitem.meleename = jarray[i]["item_name"].Value<string>();

                // The same four price keys are copied in the same order for every item type. The
                // first JArray created here is replaced by the entry's own array.
                JObject priceJObject = new JObject();

                JArray priceArray = new JArray();
                priceArray = jarray[i]["price"].Value<JArray>();
                priceJObject.Add("price", priceArray);
                priceArray = jarray[i]["original_price"].Value<JArray>();
                priceJObject.Add("original_price", priceArray);
                priceArray = jarray[i]["diamond_price"].Value<JArray>();
                priceJObject.Add("diamond_price", priceArray);
                priceArray = jarray[i]["original_diamond_price"].Value<JArray>();
                priceJObject.Add("original_diamond_price", priceArray);
                newitem.price_json = JsonConvert.SerializeObject(priceJObject);

                // json_data holds stats specific to the type. Its keys must match the server
                // exactly, including those with spaces such as "skin path" and "first reload".
                JObject json_data = jarray[i]["json_data"].Value<JObject>();

                newitem.delay = json_data["delay"].Value<float>();
                newitem.hidehitbox = json_data["hidehitbox"].Value<float>();
                newitem.damage = json_data["damage"].Value<float>();
                newitem.range = json_data["range"].Value<float>();
                newitem.skin_path = json_data["skin path"].Value<string>();
            }
            else if (jarray[i]["item_type"].Value<int>() == 1)//gun
            {
                ScriptableGunData newitem = GunManager.getInstance().GetGunScriptable(jarray[i]["item_id"].Value<string>());

                newitem.uuid = jarray[i]["item_id"].Value<string>();
                newitem.category = jarray[i]["item_category"].Value<string>();
                newitem.type = jarray[i]["item_type"].Value<int>();
                newitem.gunname = jarray[i]["item_name"].Value<string>();

                JObject priceJObject = new JObject();

                JArray priceArray = new JArray();
                priceArray = jarray[i]["price"].Value<JArray>();
                priceJObject.Add("price", priceArray);
                priceArray = jarray[i]["original_price"].Value<JArray>();
                priceJObject.Add("original_price", priceArray);
                priceArray = jarray[i]["diamond_price"].Value<JArray>();
                priceJObject.Add("diamond_price", priceArray);
                priceArray = jarray[i]["original_diamond_price"].Value<JArray>();
                priceJObject.Add("original_diamond_price", priceArray);
                newitem.price_json = JsonConvert.SerializeObject(priceJObject);

                JObject json_data = jarray[i]["json_data"].Value<JObject>();

                newitem.atk = json_data["atk"].Value<float>();
                newitem.range = json_data["range"].Value<float>();
                newitem.angle = json_data["angle"].Value<float>();
                newitem.shootdelay = json_data["shootdelay"].Value<float>();
                newitem.pierce = json_data["pierce"].Value<float>();
                newitem.first_reload = json_data["first reload"].Value<float>();
                newitem.reload = json_data["reload"].Value<float>();
                // The four count fields below are read as int, unlike the float stats above.
                newitem.one_shoot_line_count = json_data["one shoot line count"].Value<int>();
                newitem.one_shoot_use_bullet = json_data["one shoot use bullet"].Value<int>();
                newitem.one_magazine_capacity = json_data["one magazine capacity"].Value<int>();
                newitem.total_magazine_count = json_data["total magazine count"].Value<int>();
                newitem.sight_length = json_data["sight length"].Value<float>();
                newitem.skin_path = json_data["skin path"].Value<string>();
            }
            else if (jarray[i]["item_type"].Value<int>() == 2)//grenade
            {
                ScriptableGrenadeData newitem = GrenadeManager.getInstance().GetGrenadeScriptable(jarray[i]["item_id"].Value<string>());

                newitem.uuid = jarray[i]["item_id"].Value<string>();
                newitem.category = jarray[i]["item_category"].Value<string>();
                newitem.type = jarray[i]["item_type"].Value<int>();
                newitem.grenadename = jarray[i]["item_name"].Value<string>();

                JObject priceJObject = new JObject();

                JArray priceArray = new JArray();
                priceArray = jarray[i]["price"].Value<JArray>();
                priceJObject.Add("price", priceArray);
                priceArray = jarray[i]["original_price"].Value<JArray>();
                priceJObject.Add("original_price", priceArray);
                priceArray = jarray[i]["diamond_price"].Value<JArray>();
                priceJObject.Add("diamond_price", priceArray);
                priceArray = jarray[i]["original_diamond_price"].Value<JArray>();
                priceJObject.Add("original_diamond_price", priceArray);
                newitem.price_json = JsonConvert.SerializeObject(priceJObject);

                JObject json_data = jarray[i]["json_data"].Value<JObject>();

                newitem.range = json_data["range"].Value<float>();
                // usablecount is the only int field read for grenades.
                newitem.usablecount = json_data["usablecount"].Value<int>();
                newitem.delay = json_data["delay"].Value<float>();
                newitem.skin_path = json_data["skin path"].Value<string>();
            }
            else if (jarray[i]["item_type"].Value<int>() == 3)//skin
            {
                ScriptableCharacterSkinData newitem = CharacterSkinManager.getInstance().GetCharacterSkinScriptable(jarray[i]["item_id"].Value<string>());

                newitem.uuid = jarray[i]["item_id"].Value<string>();
                newitem.category = jarray[i]["item_category"].Value<string>();
                newitem.type = jarray[i]["item_type"].Value<int>();
                newitem.skinname = jarray[i]["item_name"].Value<string>();

                JObject priceJObject = new JObject();

                JArray priceArray = new JArray();
                priceArray = jarray[i]["price"].Value<JArray>();
                priceJObject.Add("price", priceArray);
                priceArray = jarray[i]["original_price"].Value<JArray>();
                priceJObject.Add("original_price", priceArray);
                priceArray = jarray[i]["diamond_price"].Value<JArray>();
                priceJObject.Add("diamond_price", priceArray);
                priceArray = jarray[i]["original_diamond_price"].Value<JArray>();
                priceJObject.Add("original_diamond_price", priceArray);
                newitem.price_json = JsonConvert.SerializeObject(priceJObject);

                JObject json_data = jarray[i]["json_data"].Value<JObject>();

                // Skins carry only image and skin paths and no combat stats.
                newitem.shopimagepath = json_data["shopimagepath"].Value<string>();
                newitem.invenimagepath = json_data["invenimagepath"].Value<string>();
                newitem.skin_path = json_data["skin path"].Value<string>();
            }
        }

        // Each of the four managers is synchronized once after the loop, even when the catalog had
        // no item of its type.
        GunManager.getInstance().SynchronizationGunData();
        GrenadeManager.getInstance().SynchronizationGrenadeData();
        MeleeManager.getInstance().SynchronizationMeleeData();
        CharacterSkinManager.getInstance().SynchronizationCharacterSkinData();
        
        // Two fixed-update steps pass before the coroutine ends, so the caller's success callback
        // fires only after them.
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// 스크롤하는 동안 처리하는 함수
    /// </summary>
    public void ScrollRectRefresh()
    {
        // A verticalNormalizedPosition of 0 is the bottom and 1 the top, so 0.02 or less means "at
        // the bottom". There each button is shown only if it is interactable, so a page disabled
        // by SetNext or SetPrev stays hidden. Anywhere else both are hidden.
        if (Obj_RoomList.GetComponent<ScrollRect>().verticalNormalizedPosition <= 0.02f)
        {
            // 스크롤 하단 부분에 {다음} 버튼 추가
            if (!Next.gameObject.activeSelf && Next.interactable)
                Next.gameObject.SetActive(true);

            if (!Prev.gameObject.activeSelf && Prev.interactable)
                Prev.gameObject.SetActive(true);
        }
        else
        {
            if (Next.gameObject.activeSelf)
                Next.gameObject.SetActive(false);

            if (Prev.gameObject.activeSelf)
                Prev.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// LobbyStart sets this. OnEnable checks it to decide whether to reload.
    /// </summary>
    [HideInInspector]
    public bool isLobbyStart;
    /// <summary>
    /// Each handler below is cleared with RemoveAllListeners before AddListener, so running
    /// LobbyStart again after each reload from OnEnable does not stack duplicates.
    /// RemoveAllListeners clears only listeners added at runtime, not ones set in the Inspector.
    /// </summary>
    void LobbyStart()
    {
        ///임시로 작성해본 코드 코드 시작 스크롤 했을 때 아래 이미지 보이게
        isLobbyStart = true;
        // Every scroll movement re-checks whether the paging buttons should show.
        Obj_RoomList.GetComponent<ScrollRect>().onValueChanged.RemoveAllListeners();
        Obj_RoomList.GetComponent<ScrollRect>().onValueChanged.AddListener((v) =>
        {
            ScrollRectRefresh();
        });

        mSetting_UICustom.onClick.RemoveAllListeners();
        mSetting_UICustom.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);

            DynamicUIManager.instance.OpenDynamicUI();
        });

        //소켓 시작함
        TorusNetworkManager.instance.ConnectSocket();

        //방리스트 새로고침
        refreshRoom.onClick.RemoveAllListeners();
        refreshRoom.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // Refresh sends "room.list" with no cursor payload and resets CURSOR to 0, so the next
            // Next click asks for offset 20.
            if (TorusNetworkManager.instance.isConnected)
            {
                TorusNetworkManager.instance.socket.Emit("room.list");
                CURSOR = 0;
            }
        }


            );


        //퀵 매치 버튼
        quickmatchRoom.onClick.RemoveAllListeners();
        quickmatchRoom.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // Quick match and create only activate their panel on top of the current view. Nothing
            // else is hidden and the header is not switched.
            if (TorusNetworkManager.instance.isConnected)
            {
                SetUI(1);
            }
        }
       );

        //방만들기 버튼
        createRoom.onClick.RemoveAllListeners();
        createRoom.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            if (TorusNetworkManager.instance.isConnected)
            {
                SetUI(2);
            }
        }
       );

        //메인으로 버튼
        GotoMain.onClick.RemoveAllListeners();
        GotoMain.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            SetUI(0);
        }
       );

        //장비창으로 이동
        Equipment.onValueChanged.RemoveAllListeners();
        Equipment.onValueChanged.AddListener((a) =>
        {
            // Turning the other toggles off fires their handlers too. The settings handler then
            // sees Equipment on and does not fall back to the room list, so SetUI(3) decides the
            // result. Example: with settings open, clicking Equipment hides settings and shows
            // equipment.
            if (Equipment.isOn)
            {
                SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
                friendRoom.isOn = false;
                guildRoom.isOn = false;
                rankingRoom.isOn = false;
                settingRoom.isOn = false;
                SetUI(3);
            }
            else
            {
                // Switching Equipment off returns to the room list only when no other panel toggle
                // is on.
                if (!friendRoom.isOn && !guildRoom.isOn && !rankingRoom.isOn && !settingRoom.isOn)
                {
                    SetUI(0);
                }
            }
        }
       );

        //친구창으로 이동
        friendRoom.onValueChanged.RemoveAllListeners();
        friendRoom.onValueChanged.AddListener((a) =>
        {
            if (friendRoom.isOn)
            {
                SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
                PopUpManager.instance.CreatePopUp("아직 준비중입니다.");
                // The toggle switches itself back off at once. The assignment fires this handler
                // again, which does nothing because isOn is false.
                friendRoom.isOn = false;
            }
        }
       );

        //길드창으로 이동
        guildRoom.onValueChanged.RemoveAllListeners();
        guildRoom.onValueChanged.AddListener((a) =>
        {
            if (guildRoom.isOn)
            {
                SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
                PopUpManager.instance.CreatePopUp("아직 준비중입니다.");
                guildRoom.isOn = false;
            }
        }
       );

        //랭킹창으로 이동   
        rankingRoom.onValueChanged.RemoveAllListeners();
        rankingRoom.onValueChanged.AddListener((a) =>
        {
            if (rankingRoom.isOn)
            {
                SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
                PopUpManager.instance.CreatePopUp("아직 준비중입니다.");
                rankingRoom.isOn = false;
            }
        }
       );

        // 세팅창으로 이동
        settingRoom.onValueChanged.RemoveAllListeners();
        settingRoom.onValueChanged.AddListener((a) =>
        {
            // Mirrors the Equipment handler but opens the settings panel with SetUI(7).
            if (settingRoom.isOn)
           {
                SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
                Equipment.isOn = false;
                friendRoom.isOn = false;
                guildRoom.isOn = false;
                rankingRoom.isOn = false;
                SetUI(7);
            }
            else
            {
                if (!friendRoom.isOn && !guildRoom.isOn && !rankingRoom.isOn && !Equipment.isOn)
                {
                    SetUI(0);
                }
            }
        }
       );

        //방리스트에서 다음 버튼 클릭
        Next.onClick.RemoveAllListeners();
        Next.onClick.AddListener(() => 
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // The cursor moves before the payload is built, so the request asks for the next page.
            // Example: 0 becomes 20, sent as c 20 with l 20.
            CURSOR += LIMIT;

            // emit
            // { "c" : "커서", "l" : "리미트" }
            JObject json = new JObject();
            json.Add("c", GetCursor());
            json.Add("l", GetLimit());

            // JObject.ToString writes indented text. When the newline is \r\n, these two Replace
            // calls turn it into one line: from "{\r\n  \"c\": 20,\r\n  \"l\": 20\r\n}" to {"c":
            // 20,"l": 20}.
            string json_string = json.ToString().Replace("\r\n  ", string.Empty);
            json_string = json_string.Replace("\r\n}", "}");

            TorusNetworkManager.instance.socket.EmitJson("room.list", json_string);

            // The loading indicator is turned on here and is not turned off in this handler.
            TorusNetworkManager.instance.ShowLoadingIndicator(true);
        }
       );

        //방리스트에서 이전 버튼 클릭
        Prev.onClick.RemoveAllListeners();
        Prev.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // Clamped at 0: from cursor 0, Prev gives -20, which becomes 0, so the first page is
            // requested again.
            CURSOR -= LIMIT;
            if (CURSOR < 0)
                CURSOR = 0;

            // emit
            // { "c" : "커서", "l" : "리미트" }
            JObject json = new JObject();
            json.Add("c", GetCursor());
            json.Add("l", GetLimit());

            string json_string = json.ToString().Replace("\r\n  ", string.Empty);
            json_string = json_string.Replace("\r\n}", "}");

            TorusNetworkManager.instance.socket.EmitJson("room.list", json_string);

            TorusNetworkManager.instance.ShowLoadingIndicator(true);
        }
  );
    }

    void Update()
    {
    }


    /// <summary>
    /// 방리스트 업데이트 (소켓에서 데이터 받았을 때 호출)
    /// </summary>
    public void UpdateRoomList()
    {
        // Skips drawing while no room data has been received.
        if(roomDataList == null)
        {
            return;
        }

        /// 방 아래 칸에 하나씩 추가 해주는 처리
        eachRoom.SetRoom(roomDataList);

        // Jumps to the top of the list after redrawing and re-checks the paging buttons for that
        // position.
        Obj_RoomList.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScrollRectRefresh();
    }

    /// <summary>
    /// Read-only access to the paging state for building requests.
    /// </summary>
    public int GetCursor() { return CURSOR; }
    public int GetLimit() { return LIMIT; }

    /// <summary>
    /// 다음 버튼 잠금 (맨 뒤로 도착 시 true, 그 이외에는 false)
    /// </summary>
    /// <param name="_check">다음 버튼을 활성화 시킬것인가?</param>
    public void SetNext(bool _check)
    {
        // Sets interactable as well as visibility, because ScrollRectRefresh reshows a button only
        // when it is interactable. Passing false keeps the button hidden through later scrolling.
        Next.interactable = _check;
        Next.gameObject.SetActive(_check);
    }

    /// <summary>
    /// 이전 버튼 잠금 (맨 뒤로 도착 시 true, 그 이외에는 false)
    /// </summary>
    /// <param name="_check">이전 버튼을 활성화 시킬것인가?</param>
    public void SetPrev(bool _check)
    {
        // Same pairing as SetNext. Passing false keeps Prev hidden while scrolling.
        Prev.interactable = _check;
        Prev.gameObject.SetActive(_check);
    }


    /// <summary>
    /// UI 전부다 닫기
    /// </summary>
    public void CloseAllUI()
    {
        // Leaves the room list active and hides every other panel.
        Obj_RoomList.SetActive(true);
        Obj_Quick   .SetActive(false);
        Obj_Create  .SetActive(false);
        Obj_Equip   .SetActive(false);
        Obj_Friend  .SetActive(false);
        Obj_Guild   .SetActive(false);
        Obj_Ranking .SetActive(false);
        Obj_Setting .SetActive(false);
        Obj_Shop    .SetActive(false);

        // Switching the toggles off fires their handlers. A toggle fires only when its value
        // changes, so when Equipment was on, its handler calls SetUI(0) once more and the
        // recursion stops there.
        Equipment.isOn = false;
        friendRoom.isOn = false;
        guildRoom.isOn = false;
        rankingRoom.isOn = false;
        settingRoom.isOn = false;
    }

    /// <summary>
    /// 창 이동 (로비에서 보여야할 UI 선별
    /// </summary>
    /// <param name="_num"></param>
    void SetUI(int _num)
    {
        /// _num에 따라 각 상태의 UI를 켜주는 기능
        if (_num == 0)
        {
            // Panel codes are 0 room list, 1 quick match, 2 create, 3 equipment, 4 friend, 5
            // guild, 6 ranking, 7 settings. For codes 3 to 7, asking for the panel that is already
            // open goes back to the room list. Otherwise only the target panel is shown and the
            // header switches to the back button.
            CloseAllUI();

            GotoRoomList();
        }
        else if (_num == 1)
        {
            // SetActive(동작 상태)
            Obj_Quick   .SetActive(true);
        }
        else if (_num == 2)
        {
            // SetActive(동작 상태)
            Obj_Create.SetActive(true);
        }
        else if (_num == 3)
        {
            if (Obj_Equip.activeSelf)
            {
                SetUI(0);
            }
            else
            {
                // Clears the Equipment2 wait-room flag and moves the panel under mEquipNShopParent
                // before showing it.
                Obj_Equip.GetComponent<Equipment2>().isWaitRoom = false;
                Obj_Equip.transform.SetParent(mEquipNShopParent);
                // SetActive(동작 상태)
                Obj_RoomList.SetActive(false);
                Obj_Quick   .SetActive(false);
                Obj_Create  .SetActive(false);
                Obj_Equip   .SetActive(true);
                Obj_Shop    .SetActive(false);
                Obj_Friend  .SetActive(false);
                Obj_Guild   .SetActive(false);
                Obj_Ranking .SetActive(false);
                Obj_Setting .SetActive(false);

                GotoUI();
            }
        }
        else if (_num == 4)
        {
            if (Obj_Friend.activeSelf)
            {
                SetUI(0);
            }
            else
            {
                // SetActive(동작 상태)
                Obj_RoomList.SetActive(false);
                Obj_Quick   .SetActive(false);
                Obj_Create  .SetActive(false);
                Obj_Equip   .SetActive(false);
                Obj_Friend  .SetActive(true);
                Obj_Guild   .SetActive(false);
                Obj_Ranking .SetActive(false);
                Obj_Setting .SetActive(false);
                Obj_Shop    .SetActive(false);

                GotoUI();
            }
        }
        else if (_num == 5)
        {
            if (Obj_Guild.activeSelf)
            {
                SetUI(0);
            }
            else
            {
                // SetActive(동작 상태)
                Obj_RoomList.SetActive(false);
                Obj_Quick.SetActive(false);
                Obj_Create.SetActive(false);
                Obj_Equip.SetActive(false);
                Obj_Friend.SetActive(false);
                Obj_Guild.SetActive(true);
                Obj_Ranking.SetActive(false);
                Obj_Setting.SetActive(false);
                Obj_Shop.SetActive(false);

                GotoUI();
            }
        }
        else if (_num == 6)
        {
            if (Obj_Ranking.activeSelf)
            {
                SetUI(0);
            }
            else
            {
                // SetActive(동작 상태)
                Obj_RoomList.SetActive(false);
                Obj_Quick.SetActive(false);
                Obj_Create.SetActive(false);
                Obj_Equip.SetActive(false);
                Obj_Friend.SetActive(false);
                Obj_Guild.SetActive(false);
                Obj_Ranking.SetActive(true);
                Obj_Setting.SetActive(false);
                Obj_Shop.SetActive(false);

                GotoUI();
            }
        }
        else if (_num == 7)
        {
            if (Obj_Setting.activeSelf)
            {
                SetUI(0);
            }
            else
            {
                // SetActive(동작 상태)
                Obj_RoomList.SetActive(false);
                Obj_Quick.SetActive(false);
                Obj_Create.SetActive(false);
                Obj_Equip.SetActive(false);
                Obj_Friend.SetActive(false);
                Obj_Guild.SetActive(false);
                Obj_Ranking.SetActive(false);
                Obj_Setting.SetActive(true);
                Obj_Shop.SetActive(false);

                GotoUI();
            }
        }
    }

    /// <summary>
    /// Leaves at most one toggle on. The checks run in the order equipment, friend, guild, ranking,
    /// settings, and each block switches off the others, so the first toggle found on wins.
    /// Example: equipment and settings both on leaves only equipment.
    /// </summary>
    void ToggleValueChanged(Toggle _equip, Toggle _friend, Toggle _guild, Toggle _rank, Toggle _setting)
    {
        if (_equip.isOn)
        {
            _friend.isOn = false;
            _guild.isOn = false;
            _rank.isOn = false;
            _setting.isOn = false;
        }
        if (_friend.isOn)
        {
            _equip.isOn = false;
            _guild.isOn = false;
            _rank.isOn = false;
            _setting.isOn = false;
        }
        if (_guild.isOn)
        {
            _friend.isOn = false;
            _equip.isOn = false;
            _rank.isOn = false;
            _setting.isOn = false;
        }
        if (_rank.isOn)
        {
            _friend.isOn = false;
            _guild.isOn = false;
            _setting.isOn = false;
            _equip.isOn = false;
        }
        if (_setting.isOn)
        {
            _friend.isOn = false;
            _guild.isOn = false;
            _rank.isOn = false;
            _equip.isOn = false;
        }
    }

    /// <summary>
    /// 로비 방리스트로 돌아가게 되는거니깐 로비한테 Live2d을 보이도록 처리
    /// </summary>
    void GotoRoomList()
    {
        //상단 UI 숨김
        GroupButton.SetActive(true);
        // The main view shows the lobby button group and hides the back button. GotoUI does the
        // reverse.
        GotoMain.gameObject.SetActive(false);
    }

    void GotoUI()
    {
        //상단 UI 활성화
        GroupButton.SetActive(false);
        // Full-screen panels hide the lobby button group and show the back button that leads to
        // SetUI(0).
        GotoMain.gameObject.SetActive(true);
    }


    /// <summary>
    /// 게임 방 만들기 (서버에서 생성 완료됨을 통보받은 후 실행됨)
    /// </summary>
    /// <param name="room_name">생성된 방 이름</param>
    public void CreateGameRoom(string room_name)
    {
        // Activates the room view if needed and shows the name. JoinGameRoom does the same steps.
        if (!GameRoom.gameObject.activeSelf)
            GameRoom.gameObject.SetActive(true);

        GameRoom.RoomName.text = room_name;
    }

    /// <summary>
    /// 게임 방 입장하기 (서버에서 입장 완료됨을 통보받은 후 실행됨)
    /// </summary>
    /// <param name="room_name">입장한 방 이름</param>
    public void JoinGameRoom(string room_name)
    {
        // Same steps as CreateGameRoom: ensure the room view is active, then set the name.
        if (!GameRoom.gameObject.activeSelf)
            GameRoom.gameObject.SetActive(true);

        GameRoom.RoomName.text = room_name;
    }

    /// <summary>
    /// 게임 방 떠나기
    /// </summary>
    public void LeaveGameRoom()
    {
        // Only hides the room view. The room name text is left as it was.
        if (GameRoom.gameObject.activeSelf)
            GameRoom.gameObject.SetActive(false);
    }
}
