// The end of a match (job 22): the result page, the rewards and the way back to the lobby; the Main
// scene as the host builds it against the server stand-in; the other player is a plain socket client.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MatchTests;

/// <summary>
/// Both tests end a match, one by a kill reaching the room's goal and one by the host's timer. They
/// check the result page, the server-side profile and the return to the lobby.
/// </summary>
public class MatchEndTests : GameTest
{
    const string L = "LobbyScene/LobbyManager/", Result = "GameScene/TorusGameManager/mGameResult", Page = Result + "/";

    static string Text(string path) => Find<Text>(path).text;

    /// <summary>
    /// The profile is fetched again on every access, so a property read inside Until polls the
    /// server's current values.
    /// </summary>
    static Users.Profile Profile => Users.GetProfile(Environment.GetEnvironmentVariable("GAME_USER_ID"));

    /// <summary>The goal of the room this client is in.</summary>
    static void Goal(int goal)
    {
        // The change is made under Rooms.Gate. The room is found by the link the lobby holds, so
        // this works only once this client is in a created room; with no match, Find returns null
        // and the assignment throws.
        lock (Rooms.Gate) Rooms.All.Find(r => r.Key == LobbyManager.instance.isLink).Goal = goal;
    }

    [Fact]
    public void AKillReachingTheGoalWinsTheResultPageListsBothExitReturnsToTheLobbyAndTheNextMatchStartsClean()
    {
        using var blue = new RoomTests.Peer();
        string blueId = blue.Next("connect");
        string nickname = StartMatch(blue);
        // The goal is lowered after the match has started, so the first kill ends it.
        Goal(1);
        Place(blue, blueId, 0f, 0f, 2);
        // The 3 seconds let the spawn protection end before the aim stick fires.
        Engine.Run(3f);
        Typed.Run("stick GameScene/mParent_Ingame/mDynamicUIs/RightBottom/mCrosshairJoystick/mBack 90 1");
        Until(() => Shown(Result), "the result page");
        Typed.Run("stick GameScene/mParent_Ingame/mDynamicUIs/RightBottom/mCrosshairJoystick/mBack up");

        // The winner's row shows one kill and 5 points, and the gold below goes from 10,000 to
        // 10,005.
        Assert.Equal((nickname, "1", "5"), (Text(Page + "RedTeam0/Name"), Text(Page + "RedTeam0/Kill"), Text(Page + "RedTeam0/Point")));
        Assert.Equal(blue.Nickname, Text(Page + "BlueTeam0/Name"));
        // The kill log has no lines left once the result page shows.
        Assert.Equal(0, Find("GameScene/HUD/KillLogPoolManager/mVisibleParent").transform.childCount);
        Until(() => Profile.userWin == 1 && Profile.userCoin == 10005 && Text("ShopManager/mText_Gold") == "10,005", "the rewards");
        Assert.Equal((1, 0, 1), (Profile.userKill, Profile.userDeath, (int)Next(blue, "ingame.result")["winner"]));

        Typed.Run("click " + Page + "Exit");
        Until(() => Shown(L + "Obj_RoomList") && !Shown("GameScene"), "the lobby");
        Engine.Run(0.1f);
        Assert.False(Shown(L + "GameRoom"));
        // The player list is empty after the return, so the next match's count of 2 holds only its
        // own players.
        Assert.Equal(0, Find("GameScene/PlayerList").transform.childCount);
        Until(() => !TorusNetworkManager.instance.mLoadingIndicator.activeSelf, "the lobby's start");
        Assert.Equal("10,005", Text("ShopManager/mText_Gold"));

        // A second match: only its own players, and the other team's goal makes it a loss.
        StartAgain("again", 0, false, blue);
        Engine.Run(2.5f);
        Assert.Equal(2, Find("GameScene/PlayerList").transform.childCount);
        // The host's timer starts at 900 seconds, so any value below that shows it counting down.
        Assert.True(Game.RoundToTimer < 900f, "the host's timer runs");
        Goal(1);
        // With the goal at 1, a single blue point ends the match for the blue team. The red player
        // gets a loss, and the earlier win is kept.
        blue.Send("ingame.score", new { target = "blue_team" });
        Until(() => Shown(Result), "the second result page");
        Until(() => Profile.userLose == 1, "the loss");
        Assert.Equal(1, Profile.userWin);
    }

    [Fact]
    public void TheHostsTimeOverWithEqualScoresIsADrawAndTheResultsTimerReturnsToTheLobby()
    {
        using var blue = new RoomTests.Peer();
        StartMatch(blue);
        Engine.Run(0.5f);
        // With 0 to 0 and the timer set near zero, the time runs out within a few frames. The
        // result is a draw: winner 0, no win or loss, and the coins stay at 10,000.
        Game.RoundToTimer = 0.1f;
        Until(() => Shown(Result), "the result page");
        // Nothing is clicked, so the result page's own timer is what brings this client back to
        // the lobby.
        Until(() => Shown(L + "Obj_RoomList") && !Shown("GameScene"), "the lobby");
        Assert.Equal((0, 0, 10000), (Profile.userWin, Profile.userLose, Profile.userCoin));
        JObject result = Next(blue, "ingame.result");
        Assert.Equal(0, (int)result["winner"]);
    }
}
