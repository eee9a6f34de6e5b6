// Matches (jobs 12, 13, 17 and 23): the Main scene as the host builds it against the server stand-in,
// driven by the host's typed commands; the other players are plain socket clients (RoomTests.Peer).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These helpers are internal and static because CombatTests, MatchEndTests and MissionTests import
/// them with using static. Every match they start goes through the lobby's room and Start buttons,
/// as a player would.
/// </summary>
public class MatchTests : GameTest
{
    const string L = "LobbyScene/LobbyManager/", Controls = "GameScene/mParent_Ingame/mDynamicUIs/";
    const string Move = Controls + "LeftBottom/mMoveJoystick/mBack", Zoom = Controls + "RightBottom/mBtn_Zoom/mButton";
    /// <summary>
    /// These are gun uuids. The zoom test equips M24 in saved data and finds the player holding P92
    /// until it zooms.
    /// </summary>
    internal const string M24 = "DB203957-2C90-42B2-8C60-0A1AA32A34EA", P92 = "9DCA9042-B721-4061-8BD9-504C6080838E";

    /// <summary>
    /// A single Commands instance is shared by every test. Its output goes to TextWriter.Null and
    /// is discarded.
    /// </summary>
    internal static readonly Commands Typed = new Commands(TextWriter.Null);

    /// <summary>
    /// The property is read again on each access, so it follows the manager of the current match.
    /// It can be null until the match scene's manager exists, which StartAgain's wait allows for.
    /// </summary>
    internal static TorusGameManager Game => TorusGameManager.instance;

    /// <summary>A room made here (team 1) with the peers joining it (teams 2, 1, 2...), started with its
    /// Start button; the nickname here.</summary>
    internal static string StartMatch(params RoomTests.Peer[] peers) => StartMatch(0, false, peers);

    /// <summary>The same for a mode (1 the bomb mission), this player in team 2 when blue (the peers
    /// then in teams 1, 2, 1...).</summary>
    internal static string StartMatch(int mode, bool blue, params RoomTests.Peer[] peers)
    {
        // The room's title is built from the nickname that RoomTests.Lobby returns.
        string nickname = RoomTests.Lobby();
        StartAgain("match " + nickname, mode, blue, peers);
        return nickname;
    }

    /// <summary>The same from the lobby as it stands, in a new room of that title.</summary>
    internal static void StartAgain(string title, int mode, bool blue, params RoomTests.Peer[] peers)
    {
        RoomTests.CreateRoom(title, "", mode);
        Until(() => Shown(L + "GameRoom"), "the waiting room");
        if (blue)
        {
            // One frame passes between the room showing and the team click. The wait for team 2
            // comes before any peer joins, so the peers fill the teams in the order the summary
            // gives.
            Engine.Step(1f / 60f);
            Typed.Run("click " + L + "GameRoom/Blue_Team0");
            Until(() => LobbyManager.instance.isMyTeam == 2, "team 2");
        }
        foreach (RoomTests.Peer peer in peers)
        {
            // Each peer joins only after the previous one is counted, so the join order, and with
            // it the team order, is fixed. A refused join times out after 20 seconds.
            int members = LobbyManager.instance.userdata.Count + 1;
            peer.Send("room.join", new { link = LobbyManager.instance.isLink });
            Until(() => LobbyManager.instance.userdata.Count == members, "a member");
        }
        Engine.Step(1f / 60f);
        Typed.Run("click " + L + "GameRoom/Start_Game");
        // The wait also covers the own gun, since callers read mEquipGun right after this returns.
        Until(() => Game != null && Game.GetisGameStart() && Game.GetOwnPlayer().mEquipGun != null, "the match");
    }

    /// <summary>The peer's next message of that event whose payload passes the test, while the game runs.</summary>
    internal static JObject Next(RoomTests.Peer peer, string ev, Func<JObject, bool> test = null)
    {
        // peer.Next blocks, so the reading runs on a pool thread while the main thread keeps
        // stepping frames. Messages that fail the test are consumed and lost, so a later call
        // never sees them.
        Task<JObject> next = Task.Run(() =>
        {
            for (; ; )
            {
                JObject j = JObject.Parse(peer.Next(ev));
                if (test == null || test(j)) return j;
            }
        });
        // Result is read only after the task has completed, so it does not block. An exception
        // from the reading surfaces there as an AggregateException.
        Until(() => next.IsCompleted, ev);
        return next.Result;
    }

    internal static void Run(float seconds, params string[] commands)
    {
        // All commands are issued in the same frame, before any time runs. A "press" and a
        // "release" in one call therefore act as a single tap.
        foreach (string command in commands) Typed.Run(command);
        Engine.Run(seconds);
    }

    /// <summary>
    /// The conversion to Vector2 drops z, so positions compare on the plane only.
    /// </summary>
    internal static Vector2 At(Component c) => c.transform.position;

    /// <summary>Sends the peer's position and team, and runs the game until its player stands there.</summary>
    internal static void Place(RoomTests.Peer peer, string id, float x, float y, int team)
    {
        peer.Send("PlayerTransform", new { x, y, team });
        // Unity's Vector2 == allows a tiny tolerance, so the network position is matched without
        // exact float equality.
        Until(() => At(Game.GetPlayer(id)) == new Vector2(x, y), "the other player in place");
    }

    [Fact]
    public void TheHostsStartPutsEachAtItsTeamsSpawnAndMembersEnterAndLeaveTheRunningMatch()
    {
        using var blue = new RoomTests.Peer();
        string blueId = blue.Next("connect");
        StartMatch(blue);
        string me = TorusNetworkManager.instance.mMySocketID;
        JObject players = (JObject)Next(blue, "ingame.start")["players"];
        // The start message maps each socket id to its team: 1 for the host and 2 for the first
        // peer.
        Assert.Equal((1, 2), ((int)players[me], (int)players[blueId]));
        Assert.Equal(At(Game.mRandomPos[0]), At(Game.GetOwnPlayer()));
        // The other client is told this player's spawn, and this one the other's.
        JObject mine = Next(blue, "ReceivePlayerTransform", j => j["x"] != null);
        // The host's spawn is (-4, 0), the same as mRandomPos[0]. The peer is then placed at (4,
        // 0), and mRandomPos[1] is checked against that.
        Assert.Equal((me, -4f, 0f, 1), ((string)mine["id"], (float)mine["x"], (float)mine["y"], (int)mine["team"]));
        Place(blue, blueId, 4f, 0f, 2);
        Assert.Equal(At(Game.mRandomPos[1]), At(Game.GetPlayer(blueId)));

        using var late = new RoomTests.Peer();
        string lateId = late.Next("connect");
        late.Send("room.join", new { link = LobbyManager.instance.isLink });
        // The late player joins the room and enters the running match. The reply lists three
        // players: the host, blue and itself.
        late.Send("ingame.enter", null);
        Assert.Equal(3, ((JObject)Next(late, "ingame.enter")["players"]).Count);
        Until(() => Game.GetPlayer(lateId) != null, "the entering player");
        late.Send("RequestAllPos", null);
        JObject refresh = Next(late, "ReceiveRefresh");
        // A position request is answered with this player's id, the requester's id as joinid, and
        // x = -4 for the spawn.
        Assert.Equal((me, lateId, -4f), ((string)refresh["id"], (string)refresh["joinid"], (float)refresh["x"]));

        // Disposing blue closes its socket. Its player is then removed, and the list drops from
        // three to two.
        blue.Dispose();
        Until(() => Game.GetPlayer(blueId) == null && Find("GameScene/PlayerList").transform.childCount == 2, "the leaving player gone");
    }

    [Fact]
    public void EnteringARunningBombMissionStartsAsAnObserver()
    {
        using var host = new RoomTests.Peer();
        using var other = new RoomTests.Peer();
        // The peer host creates a bomb-mission room (mode 1) and starts it before this client
        // joins, so this client can only enter a running match.
        string key = host.Create("bomb", null, 1, "시장");
        other.Send("room.join", new { link = key });
        other.Next("SendRoomInfo");
        host.Send("ingame.start", new { mode = 1, map = "시장", goal = 3 });
        RoomTests.Lobby();
        Typed.Run("click " + L + "refreshRoom");
        Until(() => Shown(L + "Obj_RoomList/eachRoom/" + key), "the room's row");
        Run(0.1f, "click " + L + "Obj_RoomList/eachRoom/" + key);
        Run(0.1f, "click " + L + "JoinRoom/Confirm");
        Until(() => Shown(L + "GameRoom/IsIntrudeble_Game"), "the join button");
        Engine.Step(1f / 60f);
        Typed.Run("click " + L + "GameRoom/IsIntrudeble_Game");
        // The three players are the host peer, the other peer and this client.
        Until(() => Game != null && Game.GetisGameStart() && Game.mPlayerManagerDic.Count == 3, "the match");
        Engine.Run(0.1f);
        // A dead own player with the move stick hidden is how the observer state shows.
        Assert.Equal((1, 1), (TorusNetworkManager.instance.IsIntrudeble, Game.isMode));
        Assert.True(Game.GetOwnPlayer().isDead);
        Assert.False(Shown(Move));
        Assert.Equal(TorusNetworkManager.instance.mMySocketID, (string)Next(host, "ingame.join")["id"]);
    }

    [Fact]
    public void TheSticksMoveAndTurnTheOwnPlayerAndMoveTheOthers()
    {
        using var peer = new RoomTests.Peer();
        string peerId = peer.Next("connect");
        StartMatch(peer);
        PlayerManager own = Game.GetOwnPlayer();
        Run(1f, "stick " + Move + " 90 1");
        Run(0.1f, "stick " + Move + " up");
        // At speed 3, one second of the stick at 90 moves the player from -4 to -1. The range of
        // -1.1 to -0.9 allows for frame steps.
        Assert.InRange(own.transform.position.x, -1.1f, -0.9f);
        // Movement messages are skipped until one carries speed 3, and its angle must be 90.
        Assert.Equal(90, (int)Next(peer, "ReceivePlayerTransform", j => (float?)j["speed"] == 3f)["angle"]);

        Run(0.2f, "stick " + Controls + "RightBottom/mCrosshairJoystick/mBack 270 0.5");
        Assert.Equal(90f, own.transform.eulerAngles.z, 1);
        Assert.True(own.mAimLine.gameObject.activeInHierarchy);
        Assert.Equal(-11.5f, own.mAimLine.mEndPos.x, 2);
        // This wait checks only that the sight angle of 270 reached the peer.
        Next(peer, "ReceivePlayerTransform", j => (int?)j["sightangle"] == 270);

        peer.Send("PlayerTransform", new { x = 4f, y = 0f, team = 2, speed = 3f, angle = 180 });
        // Speed 3 at angle 180 moves the peer's player down while x stays at 4. A y below -2.9
        // means it has covered about a second of movement.
        Until(() => Game.GetPlayer(peerId).transform.position.x == 4f && Game.GetPlayer(peerId).transform.position.y < -2.9f, "the other player moving down");
    }

    [Fact]
    public void TheZoomButtonZoomsWithTheSniperRifleTheMoveStickMovingTheViewAndSwapsBack()
    {
        using var peer = new RoomTests.Peer();
        SaveDataManager.getInstance().SetWeaponEquipment(M24);
        StartMatch(peer);
        PlayerManager own = Game.GetOwnPlayer();
        // M24 is equipped in saved data, yet the match begins with P92 in hand.
        Assert.Equal(P92, own.mEquipGun.uuid);

        Run(0.1f, "press " + Zoom, "release " + Zoom);
        Assert.True(Game.mZoomImage.activeInHierarchy);
        Assert.True(Find<UnityEngine.UI.Image>(Controls + "RightBottom/mBtn_ZoomFire/mButton").raycastTarget);
        Assert.False(Shown(Controls + "RightBottom/mCrosshairJoystick"));
        Assert.Equal(M24, own.mEquipGun.uuid);
        Assert.True((bool)Next(peer, "SwapWeapon")["swap"]);

        Run(1f, "stick " + Move + " 0 1");
        Run(0.1f, "stick " + Move + " up");
        // One second of the move stick at 0 moves the zoom view up to y of about 5. The camera
        // follows the view while the player stays at its spawn.
        Assert.InRange(At(Game.mZoomImage.transform).y, 4.9f, 5.1f);
        Assert.Equal(At(Game.mZoomImage.transform), At(CameraManager.instance));
        Assert.Equal(At(Game.mRandomPos[0]), At(own));

        Run(0.1f, "press " + Zoom, "release " + Zoom);
        Assert.False(Game.mZoomImage.activeInHierarchy);
        Assert.Equal(P92, own.mEquipGun.uuid);
        // The peer is told of both swaps: true when zooming in, false when zooming back.
        Assert.False((bool)Next(peer, "SwapWeapon")["swap"]);
    }

    [Fact]
    public void NameTagsFollowThePlayersInSightAndArrowsPointAtTeammatesOffTheView()
    {
        using var enemy = new RoomTests.Peer();
        using var mate = new RoomTests.Peer();
        using var near = new RoomTests.Peer();
        string nickname = StartMatch(enemy, mate, near);
        // near joins as team 2 (enemy 2, mate 1, near 2) and switches with room.team, so it is
        // placed below as team 1.
        near.Send("room.team", null);
        enemy.Send("PlayerTransform", new { x = 4f, y = 0f, team = 2 });
        mate.Send("PlayerTransform", new { x = -4f, y = -7f, team = 1 });
        // near is placed only after the teammate list holds mate. This keeps the tag order fixed:
        // Target1 for mate and Target2 for near.
        Until(() => Game.GetMyTeamList().Count == 1, "the teammate");
        near.Send("PlayerTransform", new { x = -4f, y = 1f, team = 1 });
        Until(() => Game.GetMyTeamList().Count == 2 && Game.GetOtherTeamList().Count == 1, "the teams");
        Engine.Run(0.1f);

        string tags = Commands.Show("GameScene/IngameNickMark");
        // Each tag sits 0.35 below its player: the own player at (-4, 0) gives -4,-0.35, and near
        // at (-4, 1) gives -4,0.65.
        foreach (string tag in new[] { "Target0  at -4,-0.35", "\"" + nickname + "\"", "Target1  at -4,-7.35", "\"" + mate.Nickname + "\"",
            "Target2  at -4,0.65", "\"" + near.Nickname + "\"", "Target_Other0  at 4,-0.35", "\"" + enemy.Nickname + "\"" })
            Assert.Contains(tag, tags);
        // Moving to (11, 7) takes the enemy out of the view, so its tag is hidden.
        enemy.Send("PlayerTransform", new { x = 11f, y = 7f });
        Until(() => !Commands.Show("GameScene/IngameNickMark").Contains(enemy.Nickname), "the enemy out of sight");

        // The arrow of the teammate off the view sits on its edge, towards it; the one in view shows none.
        GPSArrowAnim[] arrows = Find("GameScene/mGPSObj").GetComponentsInChildren<GPSArrowAnim>().Where(a => a.gameObject.activeSelf).ToArray();
        Assert.Single(arrows);
        Assert.Equal(new Vector2(-4, -4.5f), At(arrows[0]));
        Assert.Equal(180f, arrows[0].transform.eulerAngles.z, 1);
        near.Dispose();
        Until(() => Game.GetMyTeamList().Count == 1, "the teammate gone");
        Engine.Run(0.1f);
        // After near leaves, the same arrow instance is still alive and active, since mate is
        // still off the view.
        Assert.True(arrows[0] != null && arrows[0].gameObject.activeSelf);
    }
}
