// Melee, grenades, the bomb mission and quick voice (jobs 18 to 21): the Main scene as the host
// builds it against the server stand-in; the other players are plain socket clients.
using System.Linq;
using Newtonsoft.Json.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MatchTests;

/// <summary>
/// The tests use the shared match helpers, with peers that send hits, plants, scores and voices as
/// raw messages. Bomb-mission tests pass mode 1 to StartMatch.
/// </summary>
public class MissionTests : GameTest
{
    const string Controls = "GameScene/mParent_Ingame/mDynamicUIs/", Right = Controls + "RightBottom/", Move = Controls + "LeftBottom/mMoveJoystick/mBack";
    const string TGM = "GameScene/TorusGameManager/", Timer = TGM + "mScoreCtrl/RoundToTime/mText", Banner = TGM + "mGameRoundResult";
    const string Plant = Right + "mBtn_BombPlant/mButton", Score = TGM + "mScoreCtrl/";
    /// <summary>
    /// A grenade uuid, equipped in saved data by the flash test.
    /// </summary>
    const string Flash = "67A44C2A-01FD-4A94-91C1-A2761558542A";

    static string Me => TorusNetworkManager.instance.mMySocketID;

    /// <summary>
    /// Each planted bomb shows as one child under Bombs, so the count is 0 or 1 in these tests.
    /// </summary>
    static int Bombs => Find(TGM + "Bombs").transform.childCount;

    /// <summary>A hit from a peer: damage to the target (negative for a flash).</summary>
    static object Hit(string target, int damage) => new { hitx = "[0]", hity = "[0]", hittarget = "[\"" + target + "\"]", damage = damage.ToString(), pierce = "0" };

    /// <summary>Readies a grenade with its button and throws it with the grenade stick.</summary>
    static void Throw(float angle, float pull)
    {
        Run(0.1f, "press " + Right + "mBtn_Grenade/mButton", "release " + Right + "mBtn_Grenade/mButton");
        // Readying a grenade hides the crosshair stick until the throw is over.
        Assert.False(Shown(Right + "mCrosshairJoystick"));
        Run(0.1f, "stick " + Right + "mGrenadeJoystick/mBack " + angle + " " + pull);
        Run(0.5f, "stick " + Right + "mGrenadeJoystick/mBack up");
    }

    /// <summary>Walks from team 1's spawn onto the bomb site.</summary>
    static void ToTheSite()
    {
        // At speed 3, 1.33 s at angle 0 covers about 4 units. This takes the player from (-4, 0)
        // to (-4, 4), where the peers plant the bomb.
        Run(1.33f, "stick " + Move + " 0 1");
        Run(0.1f, "stick " + Move + " up");
    }

    [Fact]
    public void TheMeleeButtonCutsAnEnemyInReachOnBothClientsAndTheOthersCutPlaysHere()
    {
        using var blue = new RoomTests.Peer();
        string blueId = blue.Next("connect");
        StartMatch(blue);
        // The peer stands at (-4, 1), one unit from this player's spawn at (-4, 0), so it is
        // within melee reach.
        Place(blue, blueId, -4f, 1f, 2);
        Engine.Run(3f);
        Run(1f, "press " + Right + "mBtn_Melee/mButton", "release " + Right + "mBtn_Melee/mButton");
        // One cut takes 50 of the 100 HP.
        Assert.Equal(50f, Game.GetPlayer(blueId).HP);

        blue.Send("MeleeAttack", null);
        // The other's cut arrives as two messages: the animation trigger, then the damage aimed at
        // this player.
        blue.Send("PlayerTransform", new { damage = 50, meleetarget = Me });
        Until(() => Game.GetOwnPlayer().HP == 50f, "the other's cut");
        Assert.StartsWith("CHA_Melee_Attack", Game.GetPlayer(blueId).anim_top.GetComponent<SkeletonAnimation>().AnimationName);
        Next(blue, "ReceiveMeleeAttack");
        JObject cut = Next(blue, "ReceivePlayerTransform", j => j["meleetarget"] != null);
        // The peer had also been sent this player's cut from earlier in the test, naming blue with
        // 50 damage.
        Assert.Equal((blueId, 50f), ((string)cut["meleetarget"], (float)cut["damage"]));
    }

    [Fact]
    public void AGrenadeFliesAsFarAsThePullAndExplodesAfterItsDelayOnTheEnemiesInReachOnly()
    {
        using var enemy = new RoomTests.Peer();
        using var mate = new RoomTests.Peer();
        using var far = new RoomTests.Peer();
        string enemyId = enemy.Next("connect"), mateId = mate.Next("connect"), farId = far.Next("connect");
        StartMatch(enemy, mate, far);
        Place(enemy, enemyId, 0f, 0f, 2);
        Place(mate, mateId, 0f, 1f, 1);
        // Seen from the thrower at (-4, 0), a throw at 90 with full pull lands 4 units away at (0,
        // 0). The enemy stands on that point, the teammate is 1 away, and far is 4 away.
        Place(far, farId, 4f, 0f, 2);
        Engine.Run(3f);

        Throw(90, 1);
        // The text shows grenades left out of the total, so one throw leaves 0 of 1.
        Assert.Equal("0/1", Find<Text>(Right + "mBtn_Grenade/mText").text);
        Assert.True(Shown(Right + "mCrosshairJoystick"));
        // The enemy is still unhurt right after the throw, because the blast waits for the
        // grenade's delay.
        Assert.Equal(100f, Game.GetPlayer(enemyId).HP);
        Engine.Run(3f);
        // Only the enemy on the landing point dies. The teammate is spared although it is close,
        // and the far enemy is out of reach.
        Assert.Equal((0f, 100f, 100f), (Game.GetPlayer(enemyId).HP, Game.GetPlayer(mateId).HP, Game.GetPlayer(farId).HP));
        Assert.Equal(4f, (float)Next(enemy, "ReceiveThrowGrenade")["range"], 2);
        JObject blast = Next(enemy, "ReceivePlayerTransform", j => j["hittarget"] != null);
        // The blast is sent with 1000 damage, which kills whatever HP the target has.
        Assert.Equal((enemyId, 1000f), ((string)JArray.Parse((string)blast["hittarget"])[0], (float)blast["damage"]));
    }

    [Fact]
    public void AFlashGrenadeBlindsThePlayersItReachesWithoutHurtingThem()
    {
        using var blue = new RoomTests.Peer();
        string blueId = blue.Next("connect");
        SaveDataManager.getInstance().SetGrenadeEquipment(Flash);
        StartMatch(blue);
        Place(blue, blueId, 0f, 0f, 2);
        Engine.Run(3f);
        Throw(90, 1);
        Engine.Run(2f);
        Assert.Equal(100f, Game.GetPlayer(blueId).HP);
        JObject flash = Next(blue, "ReceivePlayerTransform", j => j["hittarget"] != null);
        // The flash reaches blue as damage -1, so its HP stays at 100.
        Assert.Equal((blueId, -1f), ((string)JArray.Parse((string)flash["hittarget"])[0], (float)flash["damage"]));

        SpriteRenderer white = CameraEffectManager.instance.mFlashbang.mFlashbang;
        Assert.Equal(0f, white.color.a);
        blue.Send("PlayerTransform", Hit(Me, -1));
        // The white overlay goes from alpha 0 to full when a -1 hit names this player.
        Until(() => white.color.a >= 1f, "the flash");
        Assert.Equal(100f, Game.GetOwnPlayer().HP);
    }

    [Fact]
    public void TheBombDefusedWinsTheRoundForTeam2OnTheBannerAndTheNextRoundBegins()
    {
        using var red = new RoomTests.Peer();
        red.Next("connect");
        // This player joins team 2 and the red peer is in team 1, so the defusing side is this
        // one.
        StartMatch(1, true, red);
        PlayerManager own = Game.GetOwnPlayer();
        red.Send("PlantedBomb", new { posX = -4f, posY = 4f, status = true });
        Until(() => Bombs == 1, "the bomb");
        Engine.Run(1f);
        Assert.Equal(Color.red, Find<Text>(Timer).color);
        // Once a bomb is planted, the timer turns red and counts in the thirties.
        Assert.StartsWith("00:3", Find<Text>(Timer).text);

        Run(2.67f, "stick " + Move + " 270 1");
        Run(1.33f, "stick " + Move + " 0 1");
        // From team 2's spawn at (4, 0), 2.67 s at angle 270 covers about 8 units to (-4, 0). Then
        // 1.33 s at 0 covers about 4 more to (-4, 4), where the bomb lies.
        Run(0.1f, "stick " + Move + " up");
        Run(2.5f, "press " + Right + "mBtn_BombDefuse/mButton");
        // Half the gauge after 2.5 s means a full defuse takes about 5 s of holding.
        Assert.Equal(0.5f, Find<Image>(TGM + "Progress/Gauge").fillAmount, 1);
        Run(3f);
        Until(() => Shown(Banner), "the round's banner");
        Assert.Equal("win_B", Find<Image>(Banner + "/mWinner").sprite.name);
        Assert.Equal(0, Bombs);

        // The banner stays for about 5 seconds. The next round then puts this player back at team
        // 2's spawn with a white timer and blue's point.
        Engine.Run(5.1f);
        Assert.False(Shown(Banner));
        Assert.Equal(At(Game.mRandomPos[1]), At(own));
        Assert.Equal((Color.white, "1"), (Find<Text>(Timer).color, Find<Text>(TGM + "mScoreCtrl/BlueTeamScore/mText").text));
        // The restart reaches the peer, tagged with this player's id.
        Assert.Equal(Me, (string)Next(red, "ReceiveRestartGame")["id"]);
    }

    [Fact]
    public void APlantedBombAndTheOtherTeamWipedOutWinTheRoundForTeam1WhileTheDeadWatchATeammate()
    {
        using var blue = new RoomTests.Peer();
        using var mate = new RoomTests.Peer();
        string blueId = blue.Next("connect"), mateId = mate.Next("connect");
        StartMatch(1, false, blue, mate);
        Place(blue, blueId, 4f, 0f, 2);
        Place(mate, mateId, -4f, -3f, 1);
        ToTheSite();
        // Holding the plant button for 5.5 s is enough to finish the plant.
        Run(5.5f, "press " + Plant);
        Until(() => Bombs == 1, "the bomb");
        Engine.Step(1f / 60f); // the bomb's Start
        Assert.Equal(Color.red, Find<Text>(Timer).color);

        blue.Send("PlayerTransform", Hit(Me, 100));
        Until(() => Game.GetOwnPlayer().isDead, "the own death");
        Engine.Run(1.5f);
        // Once this player is dead, the camera follows the living teammate and the move stick is
        // hidden.
        Assert.Equal(At(Game.GetPlayer(mateId)), At(CameraManager.instance));
        Assert.False(Shown(Move));
        // The teammate's kill leaves team 2 with no living players, which together with the plant
        // ends the round for team 1.
        mate.Send("PlayerTransform", Hit(blueId, 100));
        Until(() => Shown(Banner), "the round's banner");
        Assert.Equal("win_A", Find<Image>(Banner + "/mWinner").sprite.name);
        Assert.NotNull(Next(blue, "ReceivePlantedBomb"));
    }

    [Fact]
    public void ANewMatchAfterAPlantedRoundStartsUnplantedItsRoundsTimeOutAndThePlantButtonLightsOnTheSite()
    {
        using var blue = new RoomTests.Peer();
        StartMatch(1, false, blue);
        blue.Send("PlantedBomb", new { posX = -4f, posY = 4f, status = true });
        Until(() => Bombs == 1, "the bomb");
        // The goal is set to 1, so the next red point ends the match.
        lock (Rooms.Gate) Rooms.All.Find(r => r.Key == LobbyManager.instance.isLink).Goal = 1;
        blue.Send("ingame.score", new { target = "red_team" });
        Until(() => Shown(TGM + "mGameResult"), "the result page");
        Typed.Run("click " + TGM + "mGameResult/Exit");
        Until(() => Shown("LobbyScene/LobbyManager/Obj_RoomList") && !TorusNetworkManager.instance.mLoadingIndicator.activeSelf, "the lobby");

        StartAgain("again", 1, false, blue);
        Engine.Run(1f);
        // The new match starts with no bomb and a white timer, so nothing from the planted round
        // carries over.
        Assert.Equal((Color.white, 0), (Find<Text>(Timer).color, Bombs));
        Game.RoundToTimer = 0.1f;
        Until(() => Shown(Banner), "the time-out's banner");
        // A round that times out with no bomb planted goes to team 2.
        Assert.Equal("win_B", Find<Image>(Banner + "/mWinner").sprite.name);
        // 5.5 s passes the banner's time, so the next round has begun.
        Engine.Run(5.5f);

        Assert.Equal("mSprite_Disable", Find<Image>(Plant).sprite.name);
        ToTheSite();
        Assert.Equal("mSprite_Idle", Find<Image>(Plant).sprite.name);
        Run(5.5f, "press " + Plant);
        Until(() => Bombs == 1, "the bomb");
        // The plant button's sprite is disabled off the site, lit on it, and disabled again once
        // the bomb is down.
        Assert.Equal("mSprite_Disable", Find<Image>(Plant).sprite.name);
    }

    [Fact]
    public void ARoundGivesOnePointAndScoresCountAgainOnceTheHostRestarts()
    {
        using var blue = new RoomTests.Peer();
        StartMatch(1, false, blue);
        blue.Send("ingame.score", new { target = "red_team" });
        // Two points are sent in the same round, but the red score shows only 1.
        blue.Send("ingame.score", new { target = "red_team" });
        Until(() => Shown(Banner), "the round's banner");
        Next(blue, "ReceiveRestartGame");
        Engine.Run(0.1f);
        Assert.Equal("1", Find<Text>(Score + "RedTeamScore/mText").text);
        blue.Send("ingame.score", new { target = "blue_team" });
        // After the restart, a point counts again, now for blue, and red keeps its 1.
        Until(() => Find<Text>(Score + "BlueTeamScore/mText").text == "1", "the next round's point");
        Assert.Equal("1", Find<Text>(Score + "RedTeamScore/mText").text);
    }

    [Fact]
    public void TheRadioPlaysItsClipOnTeammatesOnly()
    {
        using var blue = new RoomTests.Peer();
        using var mate = new RoomTests.Peer();
        string blueId = blue.Next("connect");
        StartMatch(1, false, blue, mate);
        // Only the teams are sent, with no positions, so the voice check depends on team alone.
        blue.Send("PlayerTransform", new { team = 2 });
        mate.Send("PlayerTransform", new { team = 1 });
        string radio = Controls + "LeftBottom/mBtn_Radio/";
        AudioSource voice = Find<AudioSource>(radio + "mAuido");
        // A half pull plays no clip. A full pull at 0 plays clip radio0 and sends number 0.
        Run(0.1f, "stick " + radio + "mBack 0 0.5", "stick " + radio + "mBack up");
        Assert.Empty(voice.OneShots);
        Run(0.1f, "stick " + radio + "mBack 0 1", "stick " + radio + "mBack up");
        Assert.Equal("radio0", voice.OneShots.Single().name);

        Assert.Equal(0, (int)Next(mate, "ReceiveQuickVoice", j => (string)j["id"] == Me)["num"]);

        Engine.Run(5f);
        // The enemy's voice reaches the teammate, but no clip plays here, so the own clip stays
        // the only one.
        blue.Send("QuickVoice", new { num = 1 });
        Next(mate, "ReceiveQuickVoice", j => (string)j["id"] == blueId);
        Engine.Run(0.1f);
        Assert.Single(voice.OneShots);
        mate.Send("QuickVoice", new { num = 0 });
        // A teammate's voice adds a second clip.
        Until(() => voice.OneShots.Count == 2, "the teammate's voice");
    }
}
