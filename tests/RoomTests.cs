// Rooms (jobs 7 to 11): the lobby as the host builds it against the server stand-in; the other
// player is a plain socket client speaking the server's protocol.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the lobby's room flows end to end. Each test enters the lobby through Lobby, acts through
/// Click and Type on UI paths, and then checks two things: what the screen shows and the server's
/// room list. A second player is a Peer, which opens its own WebSocket, queues every incoming frame
/// from a background loop, and lets a test wait for the next message of a given event. Some tests
/// host through the UI with CreateRoom, while others let the Peer host. Rooms.All is read and
/// changed here only under Rooms.Gate, and rooms a test injects are removed in a finally block.
/// </summary>
public class RoomTests : GameTest
{
    /// <summary>
    /// Prefix for every path given to Click, Type, Text and Rows, so the paths they receive are
    /// relative to the lobby manager.
    /// </summary>
    const string L = "LobbyScene/LobbyManager/";

    /// <summary>A second player on the server stand-in's socket.</summary>
    internal sealed class Peer : IDisposable
    {
        /// <summary>
        /// Owned by this peer alone; Dispose aborts it, which stops the receive loop because the
        /// state no longer stays Open.
        /// </summary>
        readonly ClientWebSocket mSocket = new ClientWebSocket();
        /// <summary>
        /// Filled by the background receive loop and drained by Next; each entry pairs a frame's
        /// event name with its data string, in arrival order.
        /// </summary>
        readonly BlockingCollection<KeyValuePair<string, string>> mReceived = new BlockingCollection<KeyValuePair<string, string>>();
        /// <summary>
        /// Eight random hex digits keep nicknames unique across tests, so UI rows and server
        /// members can be matched to this peer by name.
        /// </summary>
        public readonly string Nickname = "peer" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public Peer()
        {
            // The peer's guid is registered before connecting and is then sent in the socket's
            // query string.
            string guid = "peer-" + Nickname;
            Users.Register(guid, Nickname);
            mSocket.ConnectAsync(new Uri(SaveDataManager.getInstance().BaseUrl2.Replace("http", "ws") + "/socket?guid=" + guid), CancellationToken.None).Wait();
            // The receive loop is started and never awaited; it keeps running while the socket is
            // Open.
            Task.Run(async () =>
            {
                var buffer = new byte[8192];
                var message = new MemoryStream();
                while (mSocket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult r = await mSocket.ReceiveAsync(buffer, CancellationToken.None);
                    // One message can arrive in several chunks of at most 8192 bytes, which are
                    // gathered here and parsed only once EndOfMessage is set.
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage)
                        continue;
                    // The event and data fields are both read as strings; data is itself JSON text
                    // that callers parse again.
                    JObject frame = JObject.Parse(Encoding.UTF8.GetString(message.ToArray()));
                    // Empties the buffer so the next message starts from nothing.
                    message.SetLength(0);
                    mReceived.Add(new KeyValuePair<string, string>((string)frame["event"], (string)frame["data"]));
                }
            });
        }

        /// <summary>
        /// Sends frames in the same shape they arrive in: data is serialized to JSON and nested as
        /// a string, and a null payload becomes an empty string. The call blocks until the send
        /// completes.
        /// </summary>
        public void Send(string ev, object data) => mSocket.SendAsync(Encoding.UTF8.GetBytes(new JObject
            { { "event", ev }, { "data", data == null ? "" : JsonConvert.SerializeObject(data) } }.ToString(Formatting.None)),
            WebSocketMessageType.Text, true, CancellationToken.None).Wait();

        /// <summary>The payload of the next message of that event; messages of other events are skipped.</summary>
        public string Next(string ev)
        {
            // Each take waits up to 5000 ms afresh, so while messages of other events keep
            // arriving the total wait can run longer than five seconds.
            while (mReceived.TryTake(out KeyValuePair<string, string> m, 5000))
                if (m.Key == ev) return m.Value;
            // Reached only when the queue stays empty for a full five seconds.
            throw new TimeoutException("no " + ev);
        }

        /// <summary>Makes a room (mode 0, map 냉동창고, goal 10 unless told) and returns its key.</summary>
        public string Create(string title, string pwd, int mode = 0, string map = "냉동창고")
        {
            // The peer chooses the room key itself, so the test knows it without reading the room
            // list.
            string key = Guid.NewGuid().ToString();
            Send("room.create", new { roomkey = key, mode, map, goal = 10, title, pwd });
            // Waiting for the first room.users confirms the room exists before the key is
            // returned; later room.users messages stay queued for the test.
            Next("room.users");
            return key;
        }

        /// <summary>
        /// Aborts instead of closing, so the connection drops without a close handshake.
        /// </summary>
        public void Dispose() => mSocket.Abort();
    }

    internal static string Lobby()
    {
        // A unique nickname lets the test find its own seat by name.
        string nickname = "me" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Users.Register(Environment.GetEnvironmentVariable("GAME_USER_ID"), nickname);
        SaveDataManager.getInstance().SetFirstRunCheck(1);
        SceneManager.LoadNow(0);
        // Also waits for the network connection, because the room tests talk to the server right
        // away.
        Until(() => LobbyManager.instance != null && LobbyManager.instance.isLobbyStart && TorusNetworkManager.instance.isConnected, "the lobby");
        return nickname;
    }

    /// <summary>Clicks after a frame, so that what opened last has started, and lets a frame run.</summary>
    static void Click(string path)
    {
        // The frame before the click lets a panel opened by the previous click start, and the
        // frame after lets the handler's effects appear. The assertion fails with the path when
        // Pointer.Click reports no hit.
        Engine.Step(1f / 60f);
        Assert.True(Pointer.Click(Find(L + path)), path);
        Engine.Step(1f / 60f);
    }

    static void Type(string path, string text) => Assert.True(Pointer.Type(Find(L + path), text), path);

    static string Text(string path) => Find<Text>(L + path).text;

    /// <summary>
    /// Room rows are named after room keys, so tests compare this list with keys; inactive rows are
    /// left out.
    /// </summary>
    static List<string> Rows() => Find(L + "Obj_RoomList/eachRoom").transform.Cast<Transform>()
        .Where(t => t.gameObject.activeSelf).Select(t => t.name).ToList();

    /// <summary>
    /// Content of the last PopUpFunction under PopUpManager, or null when there is none.
    /// </summary>
    static string Popup() => Find("PopUpManager").GetComponentsInChildren<PopUpFunction>().LastOrDefault()?.mContent.text;

    static Rooms.Room Room(Predicate<Rooms.Room> match)
    {
        // The lock covers only the search; the returned room, or null, is read afterwards without
        // it.
        lock (Rooms.Gate) return Rooms.All.Find(match);
    }

    /// <summary>A finger drags the list up by its view's height.</summary>
    static void ScrollToTheBottom()
    {
        // A drag of 400 units upward from the list's origin, followed by a release at the same
        // point.
        GameObject list = Find(L + "Obj_RoomList");
        Pointer.Down(list, Vector2.zero);
        Pointer.Drag(list, new Vector2(0, 400));
        Pointer.Up(list, new Vector2(0, 400));
    }

    internal static void CreateRoom(string title, string pwd, int mode = 0)
    {
        // With mode 0 these clicks give map 주차장 and goal 20, which the creation test checks.
        Click("createRoom");
        Click(mode == 1 ? "Obj_Create/SelectMission/Button_Bomb" : "Obj_Create/SelectMission/Button_Teamdeath");
        Click(mode == 1 ? "Obj_Create/SelectMap/BombScroll/Map1" : "Obj_Create/SelectMap/TeamDeathScroll/Map2");
        Click(mode == 1 ? "Obj_Create/SelectTarget/GoalRound/Goal0" : "Obj_Create/SelectTarget/GoalTeaDeath/Goal1");
        Type("Obj_Create/InputUI/Title", title);
        Type("Obj_Create/InputUI/Pwd", pwd);
        // Complete is clicked even for a blank title, which the creation test uses to show that
        // nothing happens.
        Click("Obj_Create/InputUI/Complete");
    }

    [Fact]
    public void TheRoomListPagesWithNextAndPrevOnceScrolledToTheBottom()
    {
        // Twenty-one rooms are one more than the 20 rows a page shows, so a second page exists.
        // GUIDs keep the keys from colliding with other runs.
        var added = Enumerable.Range(0, 21).Select(i => new Rooms.Room { Key = "list" + i + Guid.NewGuid(), Title = "list " + i, Pwd = "x", Map = "냉동창고" }).ToList();
        lock (Rooms.Gate) Rooms.All.AddRange(added);
        try
        {
            Lobby();
            Click("refreshRoom");
            Until(() => Rows().Count == 20, "the first page");
            // Next stays hidden until the list is scrolled to its bottom.
            Assert.False(Shown(L + "Obj_RoomList/Next"));

            ScrollToTheBottom();
            Assert.True(Shown(L + "Obj_RoomList/Next"));
            Assert.False(Shown(L + "Obj_RoomList/Prev"));

            string first;
            // With 20 rows per page, the second page opens with the room at index 20 of the server
            // list, whatever the list held before.
            lock (Rooms.Gate) first = Rooms.All[20].Key;
            Click("Obj_RoomList/Next");
            Until(() => Rows().FirstOrDefault() == first, "the second page");
            // The row's Title text must match the server's title for that key.
            Assert.Equal(Text("Obj_RoomList/eachRoom/" + first + "/Title"), Room(r => r.Key == first).Title);
            ScrollToTheBottom();
            Assert.True(Shown(L + "Obj_RoomList/Prev"));

            lock (Rooms.Gate) first = Rooms.All[0].Key;
            Click("Obj_RoomList/Prev");
            // Checking both the first key and the count keeps a half-rebuilt list from passing.
            Until(() => Rows().FirstOrDefault() == first && Rows().Count == 20, "the first page again");
        }
        finally
        {
            // Removes exactly the rooms this test added, even when an assertion fails.
            lock (Rooms.Gate) Rooms.All.RemoveAll(added.Contains);
        }
    }

    [Fact]
    public void CreatingARoomOpensTheWaitingRoomAsHostButABlankTitleDoesNothing()
    {
        string nickname = Lobby();
        // A title of spaces only is refused, so the create form stays open.
        CreateRoom("   ", "");
        Assert.True(Shown(L + "Obj_Create/InputUI"));

        string title = "made " + nickname;
        Type("Obj_Create/InputUI/Title", title);
        Type("Obj_Create/InputUI/Pwd", "pw");
        Click("Obj_Create/InputUI/Complete");
        Until(() => Shown(L + "GameRoom"), "the waiting room");

        Rooms.Room room = Room(r => r.Title == title);
        // Expects the typed password plus mode 0 and the map and goal chosen by CreateRoom, all
        // compared at once.
        Assert.Equal(("pw", 0, "주차장", 20), (room.Pwd, room.Mode, room.Map, room.Goal));
        // The host recorded by the server is the lobby player's own socket.
        Assert.Equal(TorusNetworkManager.instance.mMySocketID, room.Host.Client.Id);
        Assert.Equal(nickname, Text("GameRoom/Red_Team0/mName"));
        Assert.True(Shown(L + "GameRoom/Red_Team0/isHost") && Shown(L + "GameRoom/Start_Game"));
        Assert.Equal("주차장", Find<Scroll>(L + "GameRoom/Obj_Map1/Map").GetCurrentText());
    }

    [Fact]
    public void JoiningNeedsThePasswordThenSeatsBothAndAReadyMemberCannotChangeTeam()
    {
        string nickname = Lobby();
        using var host = new Peer();
        string key = host.Create("locked " + nickname, "secret");
        Click("refreshRoom");
        Until(() => Rows().Contains(key), "the room's row");

        Click("Obj_RoomList/eachRoom/" + key);
        Assert.Equal("locked " + nickname, Text("JoinRoom/Title"));
        Click("JoinRoom/Confirm");
        // Confirming with an empty password leaves the join form open.
        Assert.True(Shown(L + "JoinRoom"));
        Type("JoinRoom/Pwd", "wrong");
        Click("JoinRoom/Confirm");
        Until(() => Popup() == "비밀번호가 틀렸습니다.", "the refusal");
        Assert.False(Shown(L + "GameRoom"));

        // The join form is opened again from the row before the second try.
        Click("Obj_RoomList/eachRoom/" + key);
        Type("JoinRoom/Pwd", "secret");
        Click("JoinRoom/Confirm");
        Until(() => Shown(L + "GameRoom") && Text("GameRoom/Blue_Team0/mName") == nickname, "the waiting room");
        Assert.Equal(host.Nickname, Text("GameRoom/Red_Team0/mName"));
        // The host peer's next room.users gives the joiner team 2, the blue side where the
        // joiner's name appears.
        JObject users = (JObject)JObject.Parse(host.Next("room.users"))["users"];
        Assert.Equal(2, (int)users[TorusNetworkManager.instance.mMySocketID]["team"]);

        Click("GameRoom/Ready_Game");
        Until(() => Shown(L + "GameRoom/Blue_Team0/isReady"), "ready");
        // A ready member clicking a red seat gets a popup, and the server still has that member on
        // team 2.
        Click("GameRoom/Red_Team1");
        Assert.Equal("레디중엔 팀을 변경할 수 없습니다", Popup());
        Assert.Equal(2, Room(r => r.Key == key).Members.Find(m => m.Nickname == nickname).Team);
    }

    [Fact]
    public void QuickMatchJoinsAWaitingRoomOfThatMode()
    {
        string nickname = Lobby();
        using var host = new Peer();
        // The peer hosts a mode 1 room on map 시장 with no password.
        string key = host.Create("bomb " + nickname, null, 1, "시장");
        Click("quickmatchRoom");
        Click("Obj_Quick/Btn_Bomb");
        Until(() => Shown(L + "GameRoom") && Find<Scroll>(L + "GameRoom/Obj_Map2/Map2").GetCurrentText() == "시장", "the bomb room");
        Assert.Equal("bomb " + nickname, Text("GameRoom/RoomName"));
        // isLink holds the key of the room quick match joined.
        Assert.Equal(key, LobbyManager.instance.isLink);
    }

    [Fact]
    public void TheWaitingRoomCarriesChatReadyTheHostsModeAndMapAndLeaving()
    {
        string nickname = Lobby();
        CreateRoom("talk " + nickname, "pw");
        Until(() => Shown(L + "GameRoom"), "the waiting room");
        using var peer = new Peer();
        // The key comes from the server list, because the UI created this room.
        peer.Send("room.join", new { link = Room(r => r.Title == "talk " + nickname).Key, pwd = "pw" });
        // SendRoomInfo is the peer's sign that the join went through.
        peer.Next("SendRoomInfo");
        Until(() => Text("GameRoom/Blue_Team0/mName") == peer.Nickname, "the second member");

        peer.Send("sendtext", new { name = peer.Nickname, content = "hello" });
        Type("GameRoom/m_ChatInputField", "hi there");
        // The peer's next sendtext is the line typed into the chat field.
        Assert.Equal("hi there", (string)JObject.Parse(peer.Next("sendtext"))["content"]);
        // Incoming chat is shown as "nickname : content".
        Until(() => Find(L + "GameRoom/Chat/content_parent").GetComponentsInChildren<Text>().Any(t => t.text == peer.Nickname + " : hello"), "the chat line");

        peer.Send("room.ready", null);
        Until(() => Shown(L + "GameRoom/Blue_Team0/isReady"), "the member ready");

        Click("GameRoom/mode_button2");
        Click("GameRoom/Obj_Map2/map2_button2");
        // The two clicks reach the peer in order: first mode 1 with map 0, then map 1.
        Assert.Equal("{\"mode\":1,\"map\":0}", peer.Next("SendRoomInfo"));
        Assert.Equal("{\"mode\":1,\"map\":1}", peer.Next("SendRoomInfo"));

        peer.Send("room.leave", null);
        // An emptied seat shows an empty name.
        Until(() => Text("GameRoom/Blue_Team0/mName") == "", "the member gone");
        Click("GameRoom/Exit");
        Assert.False(Shown(L + "GameRoom"));
    }

    [Fact]
    public void TheSingleButtonPopupRunsItsActionOnConfirm()
    {
        // Scene 1 is loaded without the lobby; one frame lets PopUpManager start.
        SceneManager.LoadNow(1);
        Engine.Step(1f / 60f);
        int retried = 0;
        // The true argument gives the single-button popup that the Type2 path confirms below; the
        // action must run exactly once.
        PopUpManager.instance.CreatePopUp("재시도 합니다.", true, () => retried++);
        Engine.Step(1f / 60f);
        Assert.True(Pointer.Click(Find("PopUpManager/PopUp(Clone)/Type2/mButtonConfirm_2")));
        Assert.Equal(1, retried);
    }
}
