using System;
using System.Collections;
using System.Collections.Generic;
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

    /// <summary>
    /// The room this client is in: the key asked for, whether it is the host and ready, the last
    /// mode, map and goal picked, and the socket ids of the members.
    /// </summary>
    public string mMyRoomkey;

    public bool mMyHost;

    public bool isReady;

    public int lobby_mode;

    public int lobby_map;

    public int lobby_target;

    public HashSet<string> mRoomSocketIDs = new HashSet<string>();

    /// <summary>
    /// 1 when the room's match is already running and can be joined.
    /// </summary>
    public int IsIntrudeble;

    /// <summary>
    /// What the player earned in the match, sent by SendBicreditData and SendGrantData.
    /// </summary>
    public GrantData mGrantData = new GrantData();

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
    /// Looks up the profile: 0 when it exists (mUserInfo is filled and the balances shown), 1 for a
    /// new player.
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
                    ShopManager.instance.RefreshGoldNJewel();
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
                mCurrentTime = DateTime.ParseExact(currentTimeStr, "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Opens the socket unless it is open already, naming the signed-in user. Its first message
    /// gives this socket's id.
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
        RoomListeners();
        MatchListeners();
        socket.Connect(SaveDataManager.getInstance().BaseUrl2.Replace("http", "ws") + "/socket?guid=" + TorusGoogleManager.instance.GetUserGUID());
    }

    /// <summary>
    /// The server's room answers (their payloads are written beside the handlers of the server):
    /// a page of the room list, the room this client is in after any change, a refusal, a chat
    /// line and the host's mode and map.
    /// </summary>
    void RoomListeners()
    {
        socket.On("room.list", (str) =>
        {
            JObject jobj = JObject.Parse(str);
            LobbyManager.instance.roomDataList = jobj["list"].ToObject<List<RoomData>>();
            LobbyManager.instance.SetPrev(jobj["prev"].Value<bool>());
            LobbyManager.instance.SetNext(jobj["next"].Value<bool>());
            LobbyManager.instance.UpdateRoomList();
            ShowLoadingIndicator(false);
        });
        socket.On("room.users", SetRoomUsers);
        socket.On("room.error", (str) =>
        {
            ShowLoadingIndicator(false);
            PopUpManager.instance.CreatePopUp(str);
        });
        socket.On("sendtext", (str) =>
        {
            JObject jobj = JObject.Parse(str);
            LobbyManager.instance.GameRoom.AddChat(string.Format("{0} : {1}", jobj["name"], jobj["content"]));
        });
        socket.On("SendRoomInfo", (str) =>
        {
            JObject jobj = JObject.Parse(str);
            LobbyManager.instance.GameRoom.SetRoomInfo(jobj["mode"].Value<int>(), jobj["map"].Value<int>());
        });
    }

    /// <summary>
    /// The room this client is in and its members, sent after every change: a member gone leaves
    /// its slot, a new member or a team change seats everyone again, and ready and host marks are
    /// set in place. The first one opens the waiting room, as its creator when this client is the
    /// host. A list without this client is late news of a room it has left.
    /// </summary>
    void SetRoomUsers(string str)
    {
        JObject jobj = JObject.Parse(str);
        JObject info = jobj["room"].Value<JObject>();
        Dictionary<string, Userdata> users = jobj["users"].ToObject<Dictionary<string, Userdata>>();
        if (!users.ContainsKey(mMySocketID))
            return;

        LobbyManager lobby = LobbyManager.instance;
        Room room = lobby.GameRoom;
        bool reseat = false;
        foreach (string id in new List<string>(lobby.userdata.Keys))
        {
            if (!users.ContainsKey(id))
            {
                room.LeaveUser(id);
                // A member gone from the room is gone from its match too.
                if (TorusGameManager.instance != null)
                    TorusGameManager.instance.LeavePlayer(id);
            }
        }
        foreach (KeyValuePair<string, Userdata> user in users)
        {
            Userdata old;
            reseat |= !lobby.userdata.TryGetValue(user.Key, out old) || old.team != user.Value.team;
            lobby.userdata[user.Key] = user.Value;
            room.SetReady(user.Key, user.Value.isReady);
            room.SetHost(user.Key, user.Value.isHost);
        }
        if (reseat)
            room.RefreshUser();
        mRoomSocketIDs = new HashSet<string>(users.Keys);

        mMyHost = users[mMySocketID].isHost;
        isReady = users[mMySocketID].isReady;
        IsIntrudeble = info["isIntrudeble"].Value<int>();
        lobby.isMyTeam = users[mMySocketID].team;
        lobby.isLink = info["key"].Value<string>();
        lobby.isMode = info["mode"].Value<int>();
        lobby.isMap = info["map"].Value<string>();
        lobby.isGoal = info["goal"].Value<int>();
        lobby.isPlaying = info["isplaying"].Value<int>();

        if (!room.gameObject.activeSelf)
        {
            if (mMyHost)
                lobby.CreateGameRoom(info["title"].Value<string>());
            else
                lobby.JoinGameRoom(info["title"].Value<string>());
        }
        if (lobby.isPlaying == 1)
            room.AlreadyStartGameRoom();
        else
            room.HostChecker(mMyHost);
        room.ChangeReadySprite(isReady);
        ShowLoadingIndicator(false);
    }

    /// <summary>
    /// The server's match answers (their payloads are written beside the handlers of the server):
    /// the room's match starts, this client enters the running match, another player enters it, a
    /// round of the bomb mission ends, the match is over, and this client has left it.
    /// </summary>
    void MatchListeners()
    {
        socket.On("ingame.start", (str) => StartMatch(str, 0));
        socket.On("ingame.enter", (str) => StartMatch(str, 1));
        socket.On("ingame.join", (str) =>
        {
            TorusGameManager.instance.JoinStartedGame(JObject.Parse(str)["id"].Value<string>());
        });
        socket.On("ingame.round", (str) => StartCoroutine(NextRound(JObject.Parse(str)["winner"].Value<int>())));
        socket.On("ingame.result", (str) => MatchResult(JObject.Parse(str)["winner"].Value<int>()));
        socket.On("ingame.end", (str) => ReturnFromMatch());
    }

    /// <summary>
    /// A round of the bomb mission is won by the team winner (1 or 2): its banner shows while the
    /// match stands still, then the next round begins (the own player back at its spawn and alive,
    /// the map cleared) and the others are told (RestartGame).
    /// </summary>
    IEnumerator NextRound(int winner)
    {
        AllSceneManager.instance.isGameResulting = true;
        TorusGameManager.instance.ShowRoindResult(winner);
        yield return new WaitForSeconds(5f);
        TorusGameManager.instance.mGameRoundResult.gameObject.SetActive(false);
        TorusGameManager.instance.GetOwnPlayer().ResetGame();
        JObject jobj = new JObject();
        jobj.Add("id", mMySocketID);
        EmitJson("RestartGame", jobj.ToString(Newtonsoft.Json.Formatting.None));
    }

    /// <summary>
    /// The winning team (0 for a draw): the kill feed is cleared, and this client's team wins, loses
    /// or draws, which sends what it earned and shows the result page.
    /// </summary>
    void MatchResult(int winner)
    {
        KillLogPoolManager.instance.EndGame();
        if (winner == 0)
            TorusGameManager.instance.PlayDraw();
        else if (winner == TorusGameManager.instance.isMyTeamNum)
            TorusGameManager.instance.PlayWin();
        else
            TorusGameManager.instance.PlayLose();
    }

    /// <summary>
    /// Out of the match and its room (EndGame): the players are removed and the lobby shows again.
    /// </summary>
    void ReturnFromMatch()
    {
        foreach (string id in new List<string>(TorusGameManager.instance.mPlayerManagerDic.Keys))
            TorusGameManager.instance.LeavePlayer(id);
        LeaveRoom();
        AllSceneManager.instance.ReturnToLobby();
    }

    /// <summary>
    /// Switches to the game with the match's players, the mode and this client's team, and starts
    /// it once the match manager has started (a frame later). intrude is 1 for a match already
    /// running.
    /// </summary>
    void StartMatch(string str, int intrude)
    {
        JObject jobj = JObject.Parse(str);
        JObject players = jobj["players"].Value<JObject>();
        mRoomSocketIDs = new HashSet<string>();
        foreach (JProperty player in players.Properties())
            mRoomSocketIDs.Add(player.Name);
        IsIntrudeble = intrude;
        ShowLoadingIndicator(false);

        AllSceneManager.instance.isGameResulting = false;
        AllSceneManager.instance.StartToGame();
        TorusGameManager.instance.isMode = jobj["mode"].Value<int>();
        TorusGameManager.instance.isMyTeamNum = players[mMySocketID].Value<int>();
        StartCoroutine(GameIsReady());
    }

    IEnumerator GameIsReady()
    {
        yield return null;
        TorusGameManager.instance.Init();
        TorusGameManager.instance.SetGameIsReady();
    }

    public void EmitJson(string eventName, string json)
    {
        socket.EmitJson(eventName, json);
    }

    /// <summary>
    /// Leaves the room on the server and closes the waiting room at once.
    /// </summary>
    public void LeaveRoom()
    {
        socket.Emit("room.leave");
        LobbyManager.instance.LeaveGameRoom();
        LobbyManager.instance.userdata.Clear();
        mRoomSocketIDs.Clear();
        mMyHost = false;
        isReady = false;
    }

    /// <summary>
    /// Quick match: the server puts this client in a waiting room of the mode (0 team deathmatch,
    /// 1 bomb mission), or makes one when there is none.
    /// </summary>
    public void GetQuickMatchListFunc(int mode)
    {
        JObject jobj = new JObject();
        jobj.Add("mode", mode);
        EmitJson("room.quick", jobj.ToString(Newtonsoft.Json.Formatting.None));
        ShowLoadingIndicator(true);
    }

    /// <summary>
    /// Tells the server this client's match is over; it answers ingame.end once, when this client
    /// has left the room.
    /// </summary>
    public void EndGame()
    {
        socket.Emit("ingame.end");
    }

    /// <summary>
    /// Sends the two currencies earned, gold and cash, and clears them.
    /// </summary>
    public void SendBicreditData()
    {
        WWWForm form = new WWWForm();
        form.AddField("gold", mGrantData._addgold);
        form.AddField("cash", mGrantData._addcash);
        mGrantData._addgold = 0;
        mGrantData._addcash = 0;
        StartCoroutine(Grant_Http("credit", form, null));
    }

    /// <summary>
    /// Sends the rest of what the match earned (experience, kills, deaths, score, win or loss),
    /// clears it, and calls done, if given, once the server has the profile updated.
    /// </summary>
    public void SendGrantData(Action done)
    {
        WWWForm form = new WWWForm();
        form.AddField("exp", mGrantData._addexp);
        form.AddField("kill", mGrantData._addkill);
        form.AddField("death", mGrantData._adddeath);
        form.AddField("score", mGrantData._addscore);
        form.AddField("win", mGrantData._addwin);
        form.AddField("lose", mGrantData._addlose);
        mGrantData = new GrantData();
        StartCoroutine(Grant_Http("grant", form, done));
    }

    IEnumerator Grant_Http(string path, WWWForm form, Action done)
    {
        string url = string.Format("{0}/user/{1}/{2}", SaveDataManager.getInstance().BaseUrl2, TorusGoogleManager.instance.GetUserGUID(), path);
        using (UnityWebRequest webRequest = UnityWebRequest.Post(url, form))
        {
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.Log(webRequest.error);
            }
            else
            {
                mUserInfo.SetData(JObject.Parse(webRequest.downloadHandler.text)["result"].Value<JObject>());
                ShopManager.instance.RefreshGoldNJewel();
                if (done != null)
                    done();
            }
        }
    }
}
