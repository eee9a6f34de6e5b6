/*
 * Runs the in-match side of a networked shooter: it builds one PlayerManager per socket ID in the
 * room, sends each socket event to the matching player, and drives the round timer, scoreboard,
 * end-of-round checks and HUD. Init wires the buttons and clears last match's state; GameStart
 * (after any JoinStartedGame calls) spawns players, registers handlers in SocketInit and sets
 * isGameStart. From then on FixedUpdate refreshes scores, runs the host's countdown, and updates
 * ammo text and teammate GPS arrows. Only the host emits round results, but every client sets
 * AllSceneManager.isGameResulting so checks stop. GameEnd and SocketListenerOff tear the match
 * down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using UnityEngine.Events;
using Spine.Unity;
using static Spine.AnimationState;



public class TorusGameManager : MonoBehaviour {
    /// <summary>
    /// Round length in seconds for isMode 0. GameStart copies it into RoundToTimer, so 900 gives a
    /// 15:00 countdown.
    /// </summary>
    public static float DEATHMATCHTIME = 900f;
    /// <summary>
    /// Round length in seconds for isMode 1. GameEnd also resets RoundToTimer to the same 90.
    /// </summary>
    public static float BOMBMISSIONTIME = 90f;

    private AudioSource mAudio;
    /// <summary>
    /// Indices used in this class: 0 or 1 (picked at random) at a mode 0 start, 2 or 3 at a mode 1
    /// start for team 1 or 2, and 4 to 7 for plant, defuse, mission fail and mission success.
    /// </summary>
    public AudioClip[] mMapSound;
    // 1 팀전 미션전 대기실
    // 2 데스매치 대기실
    // 3 미션전 A팀 진입
    // 4 미션전 B팀 진입
    // 5 폭탄설치완료
    // 6 폭탄해체완료
    // 7 미션실패
    // 8 미션성공

    public Transform[] mRandomPosParent;

    /// <summary>
    /// Team spawn points: element 0 is used for team 1 and element 1 for team 2 when the own player
    /// is created.
    /// </summary>
    public RandomPos[] mRandomPos;

    /// <summary>
    /// Set in Awake to the most recent instance. Other code and ShowRoindResult reach the manager
    /// through it.
    /// </summary>
    public static TorusGameManager instance;

    public PlayerManager mPlayerPrefab;

    /// <summary>
    /// Every spawned player keyed by socket ID. All socket handlers look players up here and ignore
    /// IDs that are not present.
    /// </summary>
    public Dictionary<string, PlayerManager> mPlayerManagerDic;

    private bool isGameStart;

    private bool isJoinStartedGame;

    private PlayerManager mOwnPlayer;

    public ScoreCtrl mScoreCtrl;

    /// <summary>
    /// Team of the local client: 0 means no team, 1 and 2 are the two teams. It is copied onto the
    /// own player when that player is spawned.
    /// </summary>
    public int isMyTeamNum = 0;

    /// <summary>
    /// Game mode: 0 uses DEATHMATCHTIME and the team-death scoreboard, and 1 uses BOMBMISSIONTIME,
    /// the bomb checks and the radio button.
    /// </summary>
    public int isMode = 0;

    public int isGoal = 0;

    public Transform mPlayerList;

    public bool isOwnPlayerRevive = false;

    public GameObject mGameResult;

    public Text mGameRoundResult;

    public Button GetItem;

    public Text Status;
    public GameObject DropItems;

    public GameObject mZoomImage;

    public GameObject Bombs;

    public GameObject mBulletPool;

    public GameObject Progress;

    public Image Gauge;

    public int mTeamDeathScoreMyTeam;

    public int mTeamDeathScoreOtherTeam;

    public int mBombMissionScoreMyTeam;

    public int mBombMissionScoreOtherTeam;

    /// <summary>
    /// Teammates registered through SetMyTeamList. It stays index-aligned with mGPSRayList and
    /// mGPSArrowList, so index i in all three lists refers to the same teammate.
    /// </summary>
    private List<PlayerManager> MyTeamList;
    private List<PlayerManager> OtherTeamList;

    /// <summary>
    /// Rebuilt on every PlayersChecker or BombMissionAllDieChecker call. The own player always
    /// lands in MyTeamChecker because its team number matches itself.
    /// </summary>
    public List<PlayerManager> MyTeamChecker;
    public List<PlayerManager> OtherTeamChecker;

    public Button mBtn_Setting;

    public GameObject Setting_UI;

    public bool isWaitingForPlayers;

    /// <summary>
    /// Seconds left in the round. In this class only the host decrements it. The display truncates
    /// it, so 89.7 shows as 89.
    /// </summary>
    public float RoundToTimer;
    /// <summary>
    /// True once a bomb is planted. While it is set, mode 1 never times out, even after
    /// RoundToTimer goes negative.
    /// </summary>
    private bool RoundisPlant;
    /// <summary>
    /// Latch that keeps BombMissionTimeOut to a single emit per round. SetPlantTimerOff clears it.
    /// </summary>
    private bool RoundTimeOver = false;

    public KillAnimation mKillAnim;

    public string[] TeamDeathMatchMapAssetPath;
    public string[] BombMissionMapAssetPath;

    public Text KillScore;

    public Text DeathScore;

    public VirtualButton_TextCoolBehaviour mVirtual_ReloadBtn;
    public VirtualButton_TextBehaviour mVirtual_GrenadeBtn;
    public VirtualButton_CoolBehaviour mVirtual_MeleeBtn;
    public VirtualButtonBehaviour mVirtual_ZoomBtn;
    public VirtualButtonBehaviour mVirtual_ZoomFireBtn;
    public VirtualButton_BombBehaviour mVirtual_BombPlantBtn;
    public VirtualButton_BombBehaviour mVirtual_BombDefuseBtn;
    public VirtualButtonBehaviour mVirtual_Observe;

    public VirtualJoystick_RadioBehaviour mVirtual_Radio;

    /// <summary>
    /// One single-slot hit buffer per teammate, reused each physics step by RaycastNonAlloc so no
    /// new arrays are allocated.
    /// </summary>
    private List<RaycastHit2D[]> mGPSRayList;
    private List<GPSArrowAnim> mGPSArrowList;
    public IngameNickMark mNickMark;
    public LayerMask mGPSLayerMask;
    private Vector2 GPS_temporigin;
    private Vector2 GPS_dir;
    private Vector2 GPS_myPos;
    public GPSArrowAnim mArrowPrefab;
    public GameObject mGPSObj;

    /// <summary>
    /// Flags the global scene manager as being in a game each time this object is enabled. It is
    /// skipped if that manager does not exist yet.
    /// </summary>
    private void OnEnable()
    {
        if (AllSceneManager.instance != null)
        {
            AllSceneManager.instance.isGameStatus = true;

        }
    }

    public bool GetisGameStart()
    {
        return isGameStart;
    }

    public void SetisGameStart(bool _isStart)
    {
        isGameStart = _isStart;
    }

    /// <summary>
    /// Registers the singleton and caches the AudioSource that all the map sounds play through.
    /// </summary>
    void Awake() {
        instance = this;
        mAudio = gameObject.GetComponent<AudioSource>();
    }

    public void SetGameIsReady()
    {
        GameStart();
    }

    public PlayerManager GetOwnPlayer() {
        return mOwnPlayer;
    }

    // Use this for initialization
    void Start () {

        isJoinStartedGame = false;
        isGameStart = false;
        RoundisPlant = false;
        RoundTimeOver = false;

        mPlayerManagerDic = new Dictionary<string, PlayerManager>();

        TorusNetworkManager.instance.ConnectSocket();

        MyTeamList = new List<PlayerManager>();
        OtherTeamList = new List<PlayerManager>();
        
        mGPSRayList = new List<RaycastHit2D[]>();
        mGPSArrowList = new List<GPSArrowAnim>();
    }
    /// <summary>
    /// Prepares a fresh match. It zeroes the scores and flags, removes any planted bomb, and binds
    /// the virtual buttons to this manager's handlers.
    /// </summary>
    public void Init()
    {
        mTeamDeathScoreMyTeam = 0;
        mTeamDeathScoreOtherTeam = 0;
        mBombMissionScoreMyTeam = 0;
        mBombMissionScoreOtherTeam = 0;
        isOwnPlayerRevive = false;
        isJoinStartedGame = false;
        isGameStart = false;
        // The last match's plant is undone, as PlayerManager.ResetGame undoes it between rounds.
        mVirtual_BombPlantBtn.SetThirdAvailable(true);
        RemoveBomb();
        SetPlantTimerOff();
        // A new dictionary replaces the old one, so players from a previous match are no longer
        // looked up. It does not destroy their GameObjects.
        mPlayerManagerDic = new Dictionary<string, PlayerManager>();
        mVirtual_ReloadBtn.SetButtonEnterAction(Reload);
        mVirtual_Observe.SetButtonUpAction(Observe);

        mVirtual_ZoomBtn.SetButtonEnterAction(ZoomMode);
        

        // Listeners are cleared first so that calling Init again does not stack a second click
        // handler.
        mBtn_Setting.onClick.RemoveAllListeners();
        mBtn_Setting.onClick.AddListener(() => {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            SettingOnOff();
        });

        mVirtual_Radio.SetStickUpAction(SendRadio);

        // 닉네임마크 활성화세팅
        mNickMark.SetNickNameMark(SaveDataManager.getInstance().GetNicknameMark());

    }

    /// <summary>
    /// Handles release of the radio stick. It only fires when the stick was pushed at least 0.6 of
    /// its normalized range, so short flicks send nothing.
    /// </summary>
    private void SendRadio()
    {
        if (mVirtual_Radio.GetJoystickExitLengthNormal() >= 0.6f)
        {
            // Stick result 0 or 1 selects the voice line. The same number is played locally and
            // sent as "num", and receivers play it through PlaySound in the ReceiveQuickVoice
            // handler.
            if(mVirtual_Radio.GetStickResult() == 0)
            {
                mVirtual_Radio.PlaySound(0);
                JObject packet = new JObject();
                packet.Add("id", TorusNetworkManager.instance.mMySocketID);

                packet.Add("num", 0);

                // Strips the indentation from JObject's indented output. For example, {\r\n  "id":
                // "a",\r\n  "num": 0\r\n} becomes {"id": "a","num": 0}.
                string packetStr = packet.ToString().Replace("\r\n  ", string.Empty);
                packetStr = packetStr.Replace("\r\n}", "}");
                Debug.Log(packetStr);
                TorusNetworkManager.instance.EmitJson("QuickVoice", packetStr);
            }
            else if (mVirtual_Radio.GetStickResult() == 1)
            {
                mVirtual_Radio.PlaySound(1);
                JObject packet = new JObject();
                packet.Add("id", TorusNetworkManager.instance.mMySocketID);

                packet.Add("num", 1);

                string packetStr = packet.ToString().Replace("\r\n  ", string.Empty);
                packetStr = packetStr.Replace("\r\n}", "}");
                Debug.Log(packetStr);
                TorusNetworkManager.instance.EmitJson("QuickVoice", packetStr);
            }
        }
    }

    /// <summary>
    /// Toggles the settings panel between shown and hidden.
    /// </summary>
    public void SettingOnOff()
    {
        if (Setting_UI.activeSelf)
        {
            Setting_UI.SetActive(false);
        }
        else
        {
            Setting_UI.SetActive(true);
        }
    }

    /// <summary>
    /// Removes a departed player. Unknown IDs are ignored.
    /// </summary>
    public void LeavePlayer(string id)
    {
        if (mPlayerManagerDic.ContainsKey(id))
        {
            PlayerManager player = mPlayerManagerDic[id];
            if (player != null)
            {

                // Both removals are attempted, but each one checks team membership first, so only
                // the list that holds the player changes.
                RemoveMyTeamList(player);
                RemoveOtherTeamList(player);

                // The player is marked dead while it is still in the dictionary. That way
                // BombMissionAllDieChecker counts the leaver as dead and can end the round when
                // the last member of a team leaves.
                player.isDead = true;

                if (player.isMode == 1)
                {
                    BombMissionAllDieChecker();
                }

                // The dictionary entry is removed even if the stored player was already null.
                Destroy(player.gameObject);
            }
            mPlayerManagerDic.Remove(id);
        }
    }

    /// <summary>
    /// Returns the player for a socket ID, or null if none is registered.
    /// </summary>
    public PlayerManager GetPlayer(string id)
    {
        if (mPlayerManagerDic.ContainsKey(id))
        {
            return mPlayerManagerDic[id];
        }
        return null;
    }

    /// <summary>
    /// Spawns one player for someone joining a game already in progress. It follows the same steps
    /// as GameStart's loop, but it starts the player off-screen at (-5000, -5000).
    /// </summary>
    public void JoinStartedGame(string key)
    {
        PlayerManager tempPlayer = Instantiate(mPlayerPrefab, new Vector3(-5000f, -5000f, 0), Quaternion.Euler(Vector3.zero));
        tempPlayer.name = key;
        tempPlayer.m_SocketID = key;
        tempPlayer.transform.parent = mPlayerList;

        // The player whose key equals this client's socket ID becomes the own player. It gets the
        // camera, the sight mesh and the local team and mode.
        if (key.CompareTo(TorusNetworkManager.instance.mMySocketID) == 0)
        {
            CameraManager.instance.SetTarget(tempPlayer);
            tempPlayer.isOwn = true;
            tempPlayer.tag = "OwnPlayer";
            tempPlayer.isMyTeamNum = isMyTeamNum;
            tempPlayer.isMode = isMode;
            mOwnPlayer = tempPlayer;
            SightMeshGen.instance.SetSightMesh(mOwnPlayer);
            // The top image gets order 2 and the bottom image gets order 1, so the top image
            // always draws over the bottom one.
            tempPlayer.player_image.sortingOrder = 2;
            tempPlayer.player_image_bottm.sortingOrder = 1;

            // Team 0 places no spawn, so that player stays at the off-screen start position.
            if (isMyTeamNum == 0)
            {
                //팀없음.
            }
            else if (isMyTeamNum == 1)
            {
                tempPlayer.transform.position = mRandomPos[0].transform.position;
            }
            else if (isMyTeamNum == 2)
            {
                tempPlayer.transform.position = mRandomPos[1].transform.position;
            }

            tempPlayer.mTeam.SetActive(true);
        }
        else
        {
            // Other players are parked off-screen with their team marker hidden, so they stay out
            // of view until movement packets reposition them.
            tempPlayer.tag = "OtherPlayer";
            tempPlayer.transform.position = new Vector3(-5000f, -5000f);
            tempPlayer.mTeam.SetActive(false);
            tempPlayer.isMode = isMode;
        }

        tempPlayer.gameObject.SetActive(true);
        // Dictionary.Add throws if the key is already present, so each ID must be joined at most
        // once.
        mPlayerManagerDic.Add(key, tempPlayer);
    }

    /// <summary>
    /// Starts the match once. Any later call returns early until GameEnd clears isGameStart.
    /// </summary>
    public void GameStart()
    {
        if (isGameStart)
            return;
       

        // Modes other than 0 and 1 leave RoundToTimer at whatever value it already had.
        if (isMode == 0)
        {
            RoundToTimer = DEATHMATCHTIME;
        }
        else if (isMode == 1)
        {
            RoundToTimer = BOMBMISSIONTIME;
        }

        if(BulletPoolManager.instance != null)
        {
            BulletPoolManager.instance.ReleaseBulletPool();
        }
      
        // Creates players only for room IDs that have no entry yet, so players already made by
        // JoinStartedGame are skipped.
        foreach (string key in TorusNetworkManager.instance.mRoomSocketIDs)
        {
            if (mPlayerManagerDic.ContainsKey(key) == false)
            {
                // New players spawn at the origin. The own player is then moved to its team spawn,
                // and other players are moved off-screen.
                PlayerManager tempPlayer = Instantiate(mPlayerPrefab, Vector3.zero, Quaternion.Euler(Vector3.zero));
                tempPlayer.name = key;
                tempPlayer.m_SocketID = key;
                tempPlayer.transform.parent = mPlayerList;

                if (key.CompareTo(TorusNetworkManager.instance.mMySocketID) == 0)
                {
                    CameraManager.instance.SetTarget(tempPlayer);
                    tempPlayer.isOwn = true;
                    tempPlayer.tag = "OwnPlayer";
                    tempPlayer.isMyTeamNum = isMyTeamNum;
                    tempPlayer.isMode = isMode;
                    mOwnPlayer = tempPlayer;
                    SightMeshGen.instance.SetSightMesh(mOwnPlayer);
                    tempPlayer.player_image.sortingOrder = 2;
                    tempPlayer.player_image_bottm.sortingOrder = 1;


                    if (isMyTeamNum == 0)
                    {
                        //팀없음.
                    }
                    else if (isMyTeamNum == 1)
                    {
                        tempPlayer.transform.position = mRandomPos[0].transform.position;
                    }
                    else if (isMyTeamNum == 2)
                    {
                        tempPlayer.transform.position = mRandomPos[1].transform.position;
                    }
                    tempPlayer.mTeam.SetActive(true);
                }
                else
                {
                    tempPlayer.tag = "OtherPlayer";
                    tempPlayer.transform.position = new Vector3(-5000f, -5000f);
                    tempPlayer.mTeam.SetActive(false);
                    tempPlayer.isMode = isMode;
                }

                tempPlayer.gameObject.SetActive(true);
                mPlayerManagerDic.Add(key, tempPlayer);
            }

        }
        isJoinStartedGame = true;

        // Handlers are registered before RequestAllPos is sent. This way, replies that peers send
        // back through EmitToJoinUser can reach the ReceiveRefresh handler, which applies only
        // those whose joinid is this client.
        SocketInit();
        TorusNetworkManager.instance.EmitJson("RequestAllPos", string.Empty);
        // This is set only after the players exist, because FixedUpdate uses it to decide when it
        // may read the own player.
        isGameStart = true;

        // 게임시작시 체력대기숫자 오브젝트 활성화

        DynamicUIManager.instance.Init_Ingame();

        GameStartAudio();
        // This needs the own player, so this client's socket ID must have been in mRoomSocketIDs
        // or joined earlier. Otherwise GetOwnPlayer returns null here.
        ModeUISelect();
    }

    /// <summary>
    /// The radio stick is hidden for mode 0 and shown for any other mode of the own player.
    /// </summary>
    public void ModeUISelect()
    {
        if(GetOwnPlayer().isMode == 0)
        {
            mVirtual_Radio.gameObject.SetActive(false);
        }
        else
        {
            mVirtual_Radio.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Tears down the match UI and per-match state, then tells the network manager the game has
    /// ended.
    /// </summary>
    public void GameEnd()
    {
        mGameResult.SetActive(false);

        Setting_UI.SetActive(false);

        mGameRoundResult.gameObject.SetActive(false);
        RoundToTimer = 90f;
        PlayerDieToZoomOff();
        SetGPSOnOff(true);
        isGameStart = false;
        MyTeamList.Clear();
        OtherTeamList.Clear();
        mGPSRayList.Clear();
        // The arrow objects are destroyed before the list is cleared, because clearing the list
        // would drop the only references to them.
        for (int i = 0; i < mGPSArrowList.Count; i++)
        {
            Destroy(mGPSArrowList[i].gameObject);
        }
        mGPSArrowList.Clear();
        mScoreCtrl.SetReleaseScore();
        TorusNetworkManager.instance.BugCount = 0;
        TorusNetworkManager.instance.EndGame();

    }

    /// <summary>
    /// Subscribes to every in-match socket event. Each handler parses the JSON, finds the sender in
    /// mPlayerManagerDic, and forwards the fields to that PlayerManager. Events from unknown IDs
    /// are dropped.
    /// </summary>
    public void SocketInit()
    {
        TorusNetworkManager.instance.socket.On("ReceivePlayerTransform", (string str) =>
        {
            JObject jsonObj = JObject.Parse(str);
            string id = jsonObj["id"].ToString();

            if (mPlayerManagerDic.ContainsKey(id))
            {
                // Movement and shooting both come from the same transform broadcast, so the shot
                // is applied right after the move.
                mPlayerManagerDic[id].ReceiveMoveBehaviour(jsonObj);
                mPlayerManagerDic[id].ReceiveShootBehaviour(jsonObj);    // 무브브로드캐스팅에 샷을 호출한다.
            }

            if (jsonObj["hittarget"] != null)
            {
                // The hittarget array can name several victims in one packet. Entries that are the
                // literal string "null" are skipped, and each other known ID receives the damage.
                JArray jsonArray = JArray.Parse(jsonObj["hittarget"].ToString());
                for (int i = 0; i < jsonArray.Count; i++)        // 벌컨으로 다수 둘러싸고 쏴버릴시에는 2명이 죽을가능성이 있기때문에
                {
                    if (jsonArray[i].Value<string>().CompareTo("null") != 0)
                    {
                        id = jsonArray[i].Value<string>();
                        if (mPlayerManagerDic.ContainsKey(id))
                        {
                            mPlayerManagerDic[id].ReceiveHitDamage(jsonObj);
                        }
                    }
                }
            }

            // A single melee victim ID. It is applied only when that ID is a known player.
            if(jsonObj["meleetarget"] != null)
            {
                id = jsonObj["meleetarget"].Value<string>();
                if (mPlayerManagerDic.ContainsKey(id))
                {
                    mPlayerManagerDic[id].ReceiveMeleeDamage(jsonObj);
                }
            }

        });
        
        TorusNetworkManager.instance.socket.On("ReceiveRefresh", (string str) =>
        {
            JObject jsonObj = JObject.Parse(str);
            // Refresh packets are addressed by joinid, so only the client whose socket ID matches
            // applies the position.
            if(TorusNetworkManager.instance.mMySocketID.CompareTo(jsonObj["joinid"].Value<string>()) == 0)
            {
                string id = jsonObj["id"].ToString();

                if (mPlayerManagerDic.ContainsKey(id))
                {
                    mPlayerManagerDic[id].ReceiveMoveBehaviour(jsonObj);
                }
            }

        });

        // Another client asked for positions, so the own player answers that requester directly.
        // This requires mOwnPlayer to exist.
        TorusNetworkManager.instance.socket.On("ReceiveRequestAllPos", (string str) =>
        {
            JObject jsonObj = JObject.Parse(str);
            string id = jsonObj["id"].ToString();
            mOwnPlayer.EmitToJoinUser(id);
        });

        TorusNetworkManager.instance.socket.On("ReceiveChangeGun", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].ToString();


            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    // Each field is optional. Gun, suppressor and picked-item changes are applied
                    // only for the keys present in the packet.
                    if (jsonObj["gun"] != null)
                        player.ChangeEnemyGun(jsonObj["gun"].Value<string>());
                    if (jsonObj["suppressor"] != null)
                        player.ChanageSuppressor(jsonObj["suppressor"].Value<bool>());
                    if (jsonObj["pick"] != null)
                        player.DestroyPickItem(jsonObj["pick"].Value<string>());
                }
            }
        });

        TorusNetworkManager.instance.socket.On("ReceiveChangeGrenade", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].ToString();
            string grenadeclasstype = jsonObj["grenade"].ToString();

            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.ChangeEnemyGrenade(grenadeclasstype);
                }
            }
        });

        TorusNetworkManager.instance.socket.On("ReceiveChangeMelee", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].ToString();
            string meleeclasstype = jsonObj["melee"].ToString();

            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.ChangeEnemyMelee(meleeclasstype);
                }
            }
        });

        TorusNetworkManager.instance.socket.On("ReceiveChangeSkin", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            // Unlike the other handlers, this one stores the skin name without checking the player
            // for null.
            string id = jsonObj["id"].Value<string>();
            string skinName = jsonObj["skin"].Value<string>();

            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                player.m_CurrentSkin = skinName;
            }
        });


        TorusNetworkManager.instance.socket.On("ReceiveReadyGrenade", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].Value<string>();
            float x = jsonObj["x"].Value<float>();
            float y = jsonObj["y"].Value<float>();
            bool ready = jsonObj["ready"].Value<bool>();
            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.ReadyOtherPlayerGrenade(new Vector2(x, y), ready);
                }
            }
        });

        TorusNetworkManager.instance.socket.On("ReceiveThrowGrenade", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].Value<string>();
            float x = jsonObj["x"].Value<float>();
            float y = jsonObj["y"].Value<float>();
            bool isThrow = jsonObj["throw"].Value<bool>();
            // posX/posY and x/y are passed as two separate vectors, together with the throw flag,
            // time and range, to replay the other player's throw.
            float posx = jsonObj["posX"].Value<float>();
            float posy = jsonObj["posY"].Value<float>();
            float time = jsonObj["time"].Value<float>();
            float range = jsonObj["range"].Value<float>();

            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.ThrowOtherPlayerGrenade(new Vector2(posx, posy),new Vector2(x, y), isThrow, time, range);
                }
            }
        });

        // The four bomb events forward the packet's position and status flag to the acting
        // player's planting, planted, defusing or defused handler.
        TorusNetworkManager.instance.socket.On("ReceivePlantingBomb", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].Value<string>();
            float x = jsonObj["posX"].Value<float>();
            float y = jsonObj["posY"].Value<float>();
            bool isPlantingBomb = jsonObj["status"].Value<bool>();
            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.PlantingBomb(new Vector2(x, y), isPlantingBomb);
                }
            }
        });

        TorusNetworkManager.instance.socket.On("ReceivePlantedBomb", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].Value<string>();
            float x = jsonObj["posX"].Value<float>();
            float y = jsonObj["posY"].Value<float>();
            bool isPlantedBomb = jsonObj["status"].Value<bool>();
            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.PlantedBomb(new Vector2(x, y), isPlantedBomb);
                }
            }
        });


        TorusNetworkManager.instance.socket.On("ReceiveDefusingBomb", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].Value<string>();
            float x = jsonObj["posX"].Value<float>();
            float y = jsonObj["posY"].Value<float>();
            bool isDefusingBomb = jsonObj["status"].Value<bool>();
            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.DefusingBomb(new Vector2(x, y), isDefusingBomb);
                }
            }
        });

        TorusNetworkManager.instance.socket.On("ReceiveDefusedBomb", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].Value<string>();
            float x = jsonObj["posX"].Value<float>();
            float y = jsonObj["posY"].Value<float>();
            bool isDefusedBomb = jsonObj["status"].Value<bool>();
            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.DefusedBomb(new Vector2(x, y), isDefusedBomb);
                }
            }
        });




        // Brings a player back into play by reactivating its GameObject and clearing isDead.
        TorusNetworkManager.instance.socket.On("ReceiveRestartGame", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].ToString();


            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.gameObject.SetActive(true);
                    player.isDead = false;
                }
            }
        });

        TorusNetworkManager.instance.socket.On("ReceiveMeleeAttack", (string str) =>
        {

            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].ToString();
            // 자신이 아닌 다른 적의 근접공격처리
            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.MeleeAttackAnimStart();
                }
            }
        });

        TorusNetworkManager.instance.socket.On("ReceiveQuickVoice", (string str) =>
        {
            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].ToString();
            int voice = jsonObj["num"].Value<int>();

            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                // A voice line plays only when the sender is on the same team as the own player.
                if(player != null && player.isMyTeamNum == GetOwnPlayer().isMyTeamNum)
                {
                    mVirtual_Radio.PlaySound(voice);
                }
            }
        });

        TorusNetworkManager.instance.socket.On("SwapWeapon", (string str) =>
        {
            JObject jsonObj = JObject.Parse(str);

            string id = jsonObj["id"].ToString();
            bool swap = jsonObj["swap"].Value<bool>();


            if (mPlayerManagerDic.ContainsKey(id))
            {
                PlayerManager player = mPlayerManagerDic[id];
                if (player != null)
                {
                    player.ReceiveSwapWeapon(swap);
                }
            }
        });


    }

    /// <summary>
    /// Unsubscribes every event that SocketInit registers, using the same 17 names.
    /// </summary>
    public void SocketListenerOff()
    {
        TorusNetworkManager.instance.socket.Off("ReceivePlayerTransform");
        TorusNetworkManager.instance.socket.Off("ReceiveRefresh");
        TorusNetworkManager.instance.socket.Off("ReceiveRequestAllPos");
        TorusNetworkManager.instance.socket.Off("ReceiveChangeGun");
        TorusNetworkManager.instance.socket.Off("ReceiveChangeGrenade");
        TorusNetworkManager.instance.socket.Off("ReceiveChangeMelee");
        TorusNetworkManager.instance.socket.Off("ReceiveChangeSkin");
        TorusNetworkManager.instance.socket.Off("ReceiveReadyGrenade");
        TorusNetworkManager.instance.socket.Off("ReceiveThrowGrenade");
        TorusNetworkManager.instance.socket.Off("ReceiveRestartGame");
        TorusNetworkManager.instance.socket.Off("ReceivePlantingBomb");
        TorusNetworkManager.instance.socket.Off("ReceivePlantedBomb");
        TorusNetworkManager.instance.socket.Off("ReceiveDefusingBomb");
        TorusNetworkManager.instance.socket.Off("ReceiveDefusedBomb");
        TorusNetworkManager.instance.socket.Off("ReceiveMeleeAttack");
        TorusNetworkManager.instance.socket.Off("ReceiveQuickVoice");
        TorusNetworkManager.instance.socket.Off("SwapWeapon");

    }

    /// <summary>
    /// Runs every physics step once the match has started and the own player exists.
    /// </summary>
    void FixedUpdate()
    {
        if (isGameStart && GetOwnPlayer() != null)
        {
            // The scoreboard is refreshed from the own player's mode on every step.
            if(GetOwnPlayer().isMode == 0)
            DeathMatchScore();
            else
            BombMissionScore();

            if (!AllSceneManager.instance.isGameResulting)
            {
                // Only the host counts down, and the countdown pauses while the loading screen is
                // showing.
                if (TorusNetworkManager.instance.mMyHost)
                {
                    if (!LoadingManager.instance.GetShowLoadingState())
                    {
                        RoundToTimer -= Time.deltaTime;
                    }
                }
                // A negative timer ends a mode 0 round. A mode 1 round ends only if no bomb is
                // planted. While the timer is negative the displayed time is no longer updated.
                if (RoundToTimer < 0f)
                {
                    if (isMode == 0)
                    {
                        DeathMatchTimeOut();
                    }
                    else if (isMode == 1 && !RoundisPlant)
                    {
                        BombMissionTimeOut();
                    }
                }
                else
                {
                    mScoreCtrl.SetTime((int)RoundToTimer);
                }
            }
            // Shows the current magazine against the total, for example "12/90". The grenade line
            // below shows usable grenades against the base grenade's usable count in the same way.
            mVirtual_ReloadBtn.SetText(string.Format("{0}/{1}", mOwnPlayer.mEquipGun.mCurrentMagazineCount, mOwnPlayer.mEquipGun.mCurrentTotalMagazineCount));
            mVirtual_GrenadeBtn.SetText(string.Format("{0}/{1}", mOwnPlayer.isUsableGrenadeCount, mOwnPlayer.mBaseGrenade.mUsableCount));

            RayToOwnPlayerForGPS();
        }
    }





    /// <summary>
    /// Marks the bomb as planted and turns the timer text red, which suppresses the mode 1 timeout.
    /// </summary>
    public void SetPlantTimerOn()
    {
        RoundisPlant = true;
        mScoreCtrl.SetTimeChangeColor(new Color(255f / 255f, 0f / 255f, 0f / 255f));
    }

    /// <summary>
    /// Clears both the plant flag and the timeout latch, and turns the timer text white, so the
    /// next round's timeout can fire again.
    /// </summary>
    public void SetPlantTimerOff()
    {
        RoundisPlant = false;
        RoundTimeOver = false;
        mScoreCtrl.SetTimeChangeColor(new Color(255f / 255f, 255f / 255f, 255f / 255f));
    }

    public int MyTeamScore()
    {
        return mTeamDeathScoreMyTeam;
    }

    public int OtherTeamScore()
    {
        return mTeamDeathScoreOtherTeam;
    }

    /// <summary>
    /// Red shows team 1's score and blue shows team 2's, whichever team the local player is on.
    /// Team 0 leaves the board untouched.
    /// </summary>
    public void DeathMatchScore()
    {
        if (AllSceneManager.instance.isGameResulting)
            return;
      
        if (mOwnPlayer.isMyTeamNum == 1)
        {
            mScoreCtrl.SetRedTeamScore(MyTeamScore());
            mScoreCtrl.SetBlueTeamScore(OtherTeamScore());
        }
        else if (mOwnPlayer.isMyTeamNum == 2)
        {
            mScoreCtrl.SetRedTeamScore(OtherTeamScore());
            mScoreCtrl.SetBlueTeamScore(MyTeamScore());
        }
    }

    /// <summary>
    /// Same red/blue mapping as DeathMatchScore, but it uses the bomb mission counters.
    /// </summary>
    public void BombMissionScore()
    {
        if (AllSceneManager.instance.isGameResulting)
            return;


        if (mOwnPlayer.isMyTeamNum == 1)
        {
            mScoreCtrl.SetRedTeamScore(BombMissionMyTeamScore());
            mScoreCtrl.SetBlueTeamScore(BombMissionOtherTeamScore());
        }
        else if (mOwnPlayer.isMyTeamNum == 2)
        {
            mScoreCtrl.SetRedTeamScore(BombMissionOtherTeamScore());
            mScoreCtrl.SetBlueTeamScore(BombMissionMyTeamScore());
        }


    }


    /// <summary>
    /// Splits all known players into own-team and other-team lists by comparing their team number
    /// with the own player's.
    /// </summary>
    public void PlayersChecker()
    {
        MyTeamChecker = new List<PlayerManager>();
        OtherTeamChecker = new List<PlayerManager>();

        foreach (string key in mPlayerManagerDic.Keys)
        {
            if (mPlayerManagerDic[key].isMyTeamNum == mOwnPlayer.isMyTeamNum)
            {
                MyTeamChecker.Add(mPlayerManagerDic[key]);
            }
            else
            {
                OtherTeamChecker.Add(mPlayerManagerDic[key]);
            }

        }
    }

    /// <summary>
    /// Ends a bomb mission round when a team has no living players. The result depends only on
    /// which teams are wiped and whether Bombs still has children, not on the local team. If team 2
    /// is wiped while team 1 lives, 1 is sent. If team 1 is wiped while team 2 lives, 2 is sent
    /// only when Bombs is empty. If both are wiped, 2 is sent with no bomb and 1 with a bomb.
    /// </summary>
    public void BombMissionAllDieChecker()
    {

        if (AllSceneManager.instance.isGameResulting)
            return;

        MyTeamChecker = new List<PlayerManager>();
        OtherTeamChecker = new List<PlayerManager>();

        foreach (string key in mPlayerManagerDic.Keys)
        {
            if (mPlayerManagerDic[key].isMyTeamNum == mOwnPlayer.isMyTeamNum)
            {
                MyTeamChecker.Add(mPlayerManagerDic[key]);
            }
            else
            {
                OtherTeamChecker.Add(mPlayerManagerDic[key]);
            }

        }

        // isTeamAliveCheck treats an empty list as wiped, so a side with no players at all also
        // triggers these branches.
        if (!isTeamAliveCheck(MyTeamChecker))
        {
            // A 팀이 다 죽었으면
            if (AllSceneManager.instance.isGameResulting)
                return;

            if (mOwnPlayer.isMyTeamNum == 1)
            {
                // 현재 진행중인 방이 A팀의 방이라면
                if (!isTeamAliveCheck(OtherTeamChecker))
                {
                    // 방장이 아닌 사람이 게임끝시 B팀도 전멸시킨다.
                    // 폭탄의 갯수를 체크해서 파괴됬는지 안됬는지 체크한다.
                    if (Bombs.transform.childCount <= 0)
                    {
                        // Only the host sends the score, but every client sets isGameResulting so
                        // the check and the timers stop on all of them.
                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(2);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }
                    else
                    {
                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(1);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }
                }
                else
                {
                    // B팀이 more alive일때:
                    //폭탄 설치 됬으면 B팀승
                    // 설치가 안됬으면 A팀승
                    if (Bombs.transform.childCount <= 0)
                    {
                        // 폭탄이 전부 파괴됨
                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(2);
                        }
                        AllSceneManager.instance.isGameResulting = true;


                    }
                }
            }
            else
            {
                // 현재 진행중인 방이 B팀의 방이라면 
                if (!isTeamAliveCheck(OtherTeamChecker))
                {
                    // B팀 다 죽었고 A팀이 more alive 일때 :
                    // B팀때와 동일한 로직으로 비교.
                    if (Bombs.transform.childCount <= 0)
                    {

                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(2);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }else
                    {
                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(1);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }
                }
                else
                {
                    if (TorusNetworkManager.instance.mMyHost)
                    {
                        mOwnPlayer.SendEmitScore(1);
                    }
                    AllSceneManager.instance.isGameResulting = true;
                }
            }
        }

        // The second block returns early if the first block already decided the round. This means
        // a double wipe is scored only once.
        if (!isTeamAliveCheck(OtherTeamChecker))
        {
            // Other팀이 다 죽었으면
            if (AllSceneManager.instance.isGameResulting)
                return;

            if (mOwnPlayer.isMyTeamNum == 1)
            {
                // 현재 진행중인 방이 A팀의 방이라면
                if (!isTeamAliveCheck(MyTeamChecker))
                {
                    // 방장이 아닌 사람이 게임끝시 B팀도 전멸시킨다.
                    // 폭탄의 갯수를 체크해서 파괴됬는지 안됬는지 체크한다.
                    if (Bombs.transform.childCount <= 0)
                    {
                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(2);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }
                    else
                    {
                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(1);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }
                }
                else
                {
                    if (TorusNetworkManager.instance.mMyHost)
                    {
                        mOwnPlayer.SendEmitScore(1);
                    }
                    AllSceneManager.instance.isGameResulting = true;
                }
            }
            else
            {
                // 현재 진행중인 방이 B팀의 방이라면 
                if (!isTeamAliveCheck(MyTeamChecker))
                {
                    // B팀 다 죽었고 A팀이 more alive 일때 :
                    // B팀때와 동일한 로직으로 비교.
                    if (Bombs.transform.childCount <= 0)
                    {

                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(2);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }
                    else
                    {
                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(1);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }
                }
                else
                {
                    if (Bombs.transform.childCount <= 0)
                    {
                        // 폭탄이 전부 파괴됨
                        if (TorusNetworkManager.instance.mMyHost)
                        {
                            mOwnPlayer.SendEmitScore(2);
                        }
                        AllSceneManager.instance.isGameResulting = true;
                    }

                }
            }
        }
    }

    /// <summary>
    /// The host concludes the match. This runs on every physics step while the timer is negative,
    /// until isGameResulting becomes true.
    /// </summary>
    private void DeathMatchTimeOut()
    {
        if (AllSceneManager.instance.isGameResulting)
            return;

        if (TorusNetworkManager.instance.mMyHost)
        {
            mOwnPlayer.SendConclude();
        }

        
    }

    /// <summary>
    /// On timeout with no bomb planted, the host sends 2. The RoundTimeOver latch stops repeats on
    /// later physics steps.
    /// </summary>
    private void BombMissionTimeOut()
    {
        if (AllSceneManager.instance.isGameResulting)
            return;

        if (RoundTimeOver)
            return;

        if (!RoundisPlant)
        {
            // 폭탄설치가 안되었으면  >> TimeOut 상대팀 승리
            if (TorusNetworkManager.instance.mMyHost)
            {
                mOwnPlayer.SendEmitScore(2);
            }
            
        }
        RoundTimeOver = true;
    }

    /// <summary>
    /// Returns true if at least one member is alive, and false for an empty list or when every
    /// member is dead.
    /// </summary>
    private bool isTeamAliveCheck(List<PlayerManager> team)
    {
        // 한팀이라도 1명 이상이 살아있을때만
        // true를 리턴하여 게임이 후에 진행되게 한다.

        if (team.Count <= 0)
            return false;


        for (int i = 0; i < team.Count; i++)
        {
            if (!team[i].isDead)
            {
                return true;
            }
        }
        return false;

    }

    public int BombMissionMyTeamScore()
    {
        return mBombMissionScoreMyTeam;

    }

    public int BombMissionOtherTeamScore()
    {
        return mBombMissionScoreOtherTeam;
    }

    IEnumerator ExecuteAfterTime()
    {
        yield return new WaitForSeconds(5f);
        mOwnPlayer.gameObject.SetActive(true);

    }

    /// <summary>
    /// Bound to the reload button in Init. It forces a reload on the own player.
    /// </summary>
    public void Reload()
    {
        mOwnPlayer.Reloadforced();
    }

    /// <summary>
    /// Adds a teammate once and, in the same step, a matching one-slot hit buffer and a new arrow
    /// cloned under the prefab's parent. This keeps all three lists the same length. The own player
    /// must already exist.
    /// </summary>
    public void SetMyTeamList(PlayerManager _player)
    {
        if (mOwnPlayer.isMyTeamNum == _player.isMyTeamNum &&  MyTeamList != null && !MyTeamList.Contains(_player))
        {
            MyTeamList.Add(_player);

            mGPSRayList.Add(new RaycastHit2D[1]);
            mGPSArrowList.Add(Instantiate(mArrowPrefab, mArrowPrefab.transform.parent));
            
            mNickMark.AddUser(_player);
        }
    }

    public void RemoveMyTeamList(PlayerManager _player)
    {
        if (mOwnPlayer.isMyTeamNum == _player.isMyTeamNum && MyTeamList != null && MyTeamList.Contains(_player))
        {
            // The index is read before removal so that the matching hit buffer and arrow at the
            // same position can be removed too.
            int index = MyTeamList.IndexOf(_player);
            MyTeamList.Remove(_player);

            mGPSRayList.RemoveAt(index);
            Destroy(mGPSArrowList[index].gameObject);
            mGPSArrowList.RemoveAt(index);
            mNickMark.RemoveUser(_player);
        }
    }

    public List<PlayerManager> GetMyTeamList()
    {
        return MyTeamList;
    }

    /// <summary>
    /// Adds a player to OtherTeamList only if its team differs from the own player's, and registers
    /// it with the nickname marks.
    /// </summary>
    public void SetOtherTeamList(PlayerManager _player) {
        if (mOwnPlayer.isMyTeamNum!=_player.isMyTeamNum && OtherTeamList != null && !OtherTeamList.Contains(_player))
        {
            OtherTeamList.Add(_player);
            mNickMark.AddOtherUser(_player);
        }
    }

    public void RemoveOtherTeamList(PlayerManager _player)
    {
        if (mOwnPlayer.isMyTeamNum != _player.isMyTeamNum && OtherTeamList != null && OtherTeamList.Contains(_player))
        {
            OtherTeamList.Remove(_player);
            mNickMark.RemoveOtherUser(_player);
        }
    }

    public List<PlayerManager> GetOtherTeamList()
    {
        return OtherTeamList;
    }

    /// <summary>
    /// Moves the camera and sight mesh to the first living teammate that is not already the target.
    /// For example, with teammates [A dead, B, C] and the camera on B, it switches to C. It then
    /// shows every player.
    /// </summary>
    public void Observe()
    {
        if (MyTeamList.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < MyTeamList.Count; i++)
        {
            if (!MyTeamList[i].isDead)
            {
                if (CameraManager.instance.GetTarget() != MyTeamList[i])
                {
                    CameraManager.instance.SetTarget(MyTeamList[i]);
                    SightMeshGen.instance.SetSightMesh(MyTeamList[i]);
                    break;
                }
            }
        }

        foreach (string key in mPlayerManagerDic.Keys)
        {
            mPlayerManagerDic[key].Show(true);
        }

    }



   


    /// <summary>
    /// Refreshes the scoreboard from this manager's isMode and isMyTeamNum. It skips the
    /// isGameResulting guard, so it can still update the board after the result is decided. Mode 0
    /// with team 0 does nothing.
    /// </summary>
    public void CheckGameResult()
    {
        if (isMode == 0 && isMyTeamNum == 0)
        {
            // 개인전 or 
            
        }
        else if(isMode == 0 && isMyTeamNum != 0)
        {
            if (mOwnPlayer.isMyTeamNum == 1)
            {
                mScoreCtrl.SetRedTeamScore(MyTeamScore());
                mScoreCtrl.SetBlueTeamScore(OtherTeamScore());
            }
            else if (mOwnPlayer.isMyTeamNum == 2)
            {
                mScoreCtrl.SetRedTeamScore(OtherTeamScore());
                mScoreCtrl.SetBlueTeamScore(MyTeamScore());
            }
        }
        else if (isMode == 1)
        {
            if (mOwnPlayer.isMyTeamNum == 1)
            {
                mScoreCtrl.SetRedTeamScore(BombMissionMyTeamScore());
                mScoreCtrl.SetBlueTeamScore(BombMissionOtherTeamScore());
            }
            else if (mOwnPlayer.isMyTeamNum == 2)
            {
                mScoreCtrl.SetRedTeamScore(BombMissionOtherTeamScore());
                mScoreCtrl.SetBlueTeamScore(BombMissionMyTeamScore());
            }
        }
    }



    /// <summary>
    /// Adds the own player's points, kills and deaths plus one win to the grant data, sends the
    /// data, shows the result screen and marks the game as resulting.
    /// </summary>
    public void PlayWin()
    {
        TorusNetworkManager.instance.mGrantData.AddGold(mOwnPlayer.MyPoint);
        TorusNetworkManager.instance.mGrantData.AddKill(mOwnPlayer.MyKillScore);
        TorusNetworkManager.instance.mGrantData.AddDeath(mOwnPlayer.MyDeathScore);

        TorusNetworkManager.instance.mGrantData.AddWin(1);

        TorusNetworkManager.instance.SendBicreditData();
        TorusNetworkManager.instance.SendGrantData(null);
        mGameResult.SetActive(true);
        AllSceneManager.instance.isGameResulting = true;
    }

    /// <summary>
    /// Same as PlayWin, but it records one loss instead of a win.
    /// </summary>
    public void PlayLose()
    {
        TorusNetworkManager.instance.mGrantData.AddGold(mOwnPlayer.MyPoint);
        TorusNetworkManager.instance.mGrantData.AddKill(mOwnPlayer.MyKillScore);
        TorusNetworkManager.instance.mGrantData.AddDeath(mOwnPlayer.MyDeathScore);
        TorusNetworkManager.instance.mGrantData.AddLose(1);

        TorusNetworkManager.instance.SendBicreditData();
        TorusNetworkManager.instance.SendGrantData(null);
        mGameResult.SetActive(true);
        AllSceneManager.instance.isGameResulting = true;
    }

    /// <summary>
    /// Records points, kills and deaths without adding a win or a loss.
    /// </summary>
    public void PlayDraw()
    {
        TorusNetworkManager.instance.mGrantData.AddGold(mOwnPlayer.MyPoint);
        TorusNetworkManager.instance.mGrantData.AddKill(mOwnPlayer.MyKillScore);
        TorusNetworkManager.instance.mGrantData.AddDeath(mOwnPlayer.MyDeathScore);

        TorusNetworkManager.instance.SendBicreditData();
        TorusNetworkManager.instance.SendGrantData(null);

        mGameResult.SetActive(true);  // 무승부 표시.
        AllSceneManager.instance.isGameResulting = true;
    }

    /// <summary>
    /// Shows the status text and sets AutoHide to hide it after a 5 second delay.
    /// </summary>
    public void KillStatusOn(string content)
    {
        Status.gameObject.SetActive(true);

        Status.GetComponent<AutoHide>().isHide= true;
        Status.GetComponent<AutoHide>().delay = 5f;
        Status.text = content;
    }

    public void KillStatusOff()
    {
        Status.GetComponent<AutoHide>().isHide = false;
        Status.GetComponent<AutoHide>().delay = 5f;
        Status.gameObject.SetActive(false);
    }

    /// <summary>
    /// childCount is read once. Destroy is deferred to the end of the frame, so the children keep
    /// their indices during the loop and GetChild(i) reaches each one.
    /// </summary>
    public void RemoveAllDropItems()
    {
        int childCount = DropItems.transform.childCount;
        if(childCount > 0)
        {
            for(int i = 0; i< childCount; i++)
            {
                Destroy(DropItems.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Destroyed bombs still count as children until the end of the frame. A
    /// Bombs.transform.childCount check in the same frame can therefore still see them.
    /// </summary>
    public void RemoveBomb()
    {
        int childCount = Bombs.transform.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(Bombs.transform.GetChild(i).gameObject);
            }
        }
    }


    public void RemoveAllBullets()
    {
        int childCount = mBulletPool.transform.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(mBulletPool.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Toggles the zoom overlay and the player's zoom state together, centring the overlay on the
    /// player. It does nothing while the own player is dead.
    /// </summary>
    void ZoomMode()
    {
        if (GetOwnPlayer().isDead)
            return;

        if (!mZoomImage.activeSelf)
        {
            mZoomImage.SetActive(true);
            GetOwnPlayer().ZoomOn(true);
            mZoomImage.transform.position = GetOwnPlayer().transform.position;

        }
        else
        {
            mZoomImage.SetActive(false);
            GetOwnPlayer().ZoomOn(false);
            mZoomImage.transform.position = GetOwnPlayer().transform.position;

        }

    }

    /// <summary>
    /// Closes the zoom overlay only if it is open, so calling it when zoom is already off does
    /// nothing.
    /// </summary>
    public void PlayerDieToZoomOff() {
        if (mZoomImage.activeSelf)
        {
            mZoomImage.SetActive(false);
            GetOwnPlayer().ZoomOn(false);
            mZoomImage.transform.position = GetOwnPlayer().transform.position;
        }
    }

    /// <summary>
    /// Fill is the ratio of value to max. For example, 1.5 of 3 gives 0.5.
    /// </summary>
    public void UpdateProgressbar(float max, float value)
    {
        Gauge.fillAmount = value / max;
    }

    /// <summary>
    /// The kill, suicide and death sound wrappers do nothing when no KillAnimation is assigned.
    /// </summary>
    public void SetPlayKillAnim(int _killCount)
    {
        if (mKillAnim != null)
        {
            mKillAnim.SetPlayKillAnim(_killCount);
        }
    }

    public void SetSuicideAnim()
    {
        if (mKillAnim != null)
        {

            mKillAnim.SetSuicideAnim();
        }
    }

    public void SetDeathSound()
    {
        if (mKillAnim != null)
        {
            mKillAnim.SetDeathSound();
        }
    }

   


    IEnumerator DelayClotheSkin(PlayerManager _player, string _name)
    {
        yield return new WaitForSeconds(0.1f);
        _player.ChangeClothe(_name);
    }

    /// <summary>
    /// Mode 0 picks clip 0 or 1, because the int Random.Range excludes its upper bound of 2. Mode 1
    /// plays clip 2 for team 1 or clip 3 for team 2.
    /// </summary>
    private void GameStartAudio()
    {
        if(isMode == 0)
        {
            SoundManager.instance.PlayOneShotFX2DSound(mAudio, mMapSound[UnityEngine.Random.Range(0, 2)]);
        }else if(isMode == 1)
        {
            if(isMyTeamNum == 1)
            {
                SoundManager.instance.PlayOneShotFX2DSound(mAudio, mMapSound[2]);

            }else if(isMyTeamNum == 2)
            {
                SoundManager.instance.PlayOneShotFX2DSound(mAudio, mMapSound[3]);
            }
        }
    }

    /// <summary>
    /// Changes the GPS object's active state only when it differs from the requested one.
    /// </summary>
    public void SetGPSOnOff(bool b)
    {
        if (b)
        {
            if (!mGPSObj.activeSelf)
            {
                mGPSObj.SetActive(true);
            }
        }
        else
        {
            if (mGPSObj.activeSelf)
            {
                mGPSObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// For each teammate, it casts a ray from the teammate toward the own player, over exactly the
    /// distance between them, against mGPSLayerMask. The first hit decides where that teammate's
    /// arrow sits.
    /// </summary>
    public void RayToOwnPlayerForGPS()
    {
        if(isGameStart && MyTeamList != null)
        {

            GPS_myPos = mOwnPlayer.transform.position;
            for (int i = 0; i < MyTeamList.Count; i++)
            {
                GPS_temporigin = MyTeamList[i].transform.position;
                GPS_dir = GPS_myPos - GPS_temporigin;
                // Index i of the teammate is used to pick its hit buffer and arrow, so the three
                // lists must stay aligned.
                var hitCount = Physics2D.RaycastNonAlloc(GPS_temporigin, GPS_dir.normalized, mGPSRayList[i], GPS_dir.magnitude, mGPSLayerMask);

                if(hitCount > 0)
                {
                    GPS_dir = mGPSRayList[i][0].point - GPS_temporigin;
                    // A hit within 0.1 of the teammate means the ray stopped almost at its start,
                    // so that teammate's arrow is hidden.
                    if(GPS_dir.magnitude < 0.1f)
                    {
                        //GPSObj, GPSDeath, GPSArrow 꺼주면됨
                        if(mGPSArrowList[i].gameObject.activeSelf)
                        {
                            mGPSArrowList[i].gameObject.SetActive(false);
                        }
                        continue;
                    }

                    // The arrow sits at the hit point and points from the own player toward the
                    // teammate. For example, with the own player at (0,0), the teammate at (10,0)
                    // and a hit at (6,0), the arrow goes to (6,0) and rotates from up to the
                    // right. Dead teammates get an unrotated death mark.
                    mGPSArrowList[i].transform.position = mGPSRayList[i][0].point;
                    GPS_dir = GPS_temporigin - GPS_myPos;
                    if (MyTeamList[i].isDead)
                    {
                        mGPSArrowList[i].SetDeath();
                        mGPSArrowList[i].transform.localRotation = Quaternion.Euler(Vector3.zero);

                    }
                    else
                    {
                        mGPSArrowList[i].SetAlive();
                        mGPSArrowList[i].transform.localRotation = Quaternion.FromToRotation(Vector2.up, GPS_dir);

                    }
                    // When nothing is hit, this branch is skipped and the arrow keeps its previous
                    // position and visibility.
                    if (!mGPSArrowList[i].gameObject.activeSelf)
                    {
                        mGPSArrowList[i].gameObject.SetActive(true);
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Team 1 or 2 shows the round result with the win_A or win_B sprite on its second child. Any
    /// other value shows nothing.
    /// </summary>
    public void ShowRoindResult(int _team)
    {
        if(_team == 1)
        {
            instance.mGameRoundResult.gameObject.SetActive(true);
            Sprite winSprite = Resources.Load<Sprite>("RemainImg/win_A");

            instance.mGameRoundResult.gameObject.transform.GetChild(1).GetComponent<Image>().sprite = winSprite;
        }
        else if(_team == 2)
        {
            instance.mGameRoundResult.gameObject.SetActive(true);
            Sprite winSprite = Resources.Load<Sprite>("RemainImg/win_B");

            instance.mGameRoundResult.gameObject.transform.GetChild(1).GetComponent<Image>().sprite = winSprite;
        }
    }

    /// <summary>
    /// The four mission sounds play clips 4 to 7 in the order plant, defuse, fail, success.
    /// </summary>
    public void SetPlantSound()
    {
        SoundManager.instance.PlayOneShotFX2DSound(mAudio, mMapSound[4]);
    }
    public void SetDefuseSound()
    {
        SoundManager.instance.PlayOneShotFX2DSound(mAudio, mMapSound[5]);
    }

    public void SetMissionFailSound()
    {
        SoundManager.instance.PlayOneShotFX2DSound(mAudio, mMapSound[6]);
    }
    public void SetMissionSuccessSound()
    {
        SoundManager.instance.PlayOneShotFX2DSound(mAudio, mMapSound[7]);
    }
    
}
