// Shots, deaths and kills in a deathmatch (jobs 14, 15 and 16): the Main scene as the host builds it
// against the server stand-in; the other player, in the other team, is a plain socket client.
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MatchTests;

public class CombatTests : GameTest
{
    const string Controls = "GameScene/mParent_Ingame/mDynamicUIs/", Aim = Controls + "RightBottom/mCrosshairJoystick/mBack";
    const string Move = Controls + "LeftBottom/mMoveJoystick/mBack", Reload = Controls + "RightBottom/mBtn_Reload/";
    const string TGM = "GameScene/TorusGameManager/", Feed = "GameScene/HUD/KillLogPoolManager/mVisibleParent/mPrefab(Clone)/";

    static string Text(string path) => Find<Text>(path).text;

    /// <summary>A match with the peer in team 2, 4 to the right of this player (near enough that the
    /// gun's spread cannot miss), once the spawn protection is over; the peer's id.</summary>
    static string Versus(RoomTests.Peer blue)
    {
        string blueId = blue.Next("connect");
        StartMatch(blue);
        Place(blue, blueId, 0f, 0f, 2);
        Engine.Run(3f);
        return blueId;
    }

    /// <summary>Walks right for half a second.</summary>
    static void Step()
    {
        Run(0.5f, "stick " + Move + " 90 1");
        Run(0.1f, "stick " + Move + " up");
    }

    [Fact]
    public void AShotHitsTheOtherPlayerOnBothClientsAWallStopsItAndReloadRefillsFromTheReserve()
    {
        using var blue = new RoomTests.Peer();
        string blueId = Versus(blue);
        PlayerManager own = Game.GetOwnPlayer(), other = Game.GetPlayer(blueId);
        BaseGun2 gun = own.mEquipGun;
        int reserve = gun.mCurrentTotalMagazineCount;

        Run(0.02f, "stick " + Aim + " 90 1");
        Run(0.1f, "stick " + Aim + " up");
        JObject shot = Next(blue, "ReceivePlayerTransform", j => j["hittarget"] != null);
        Assert.Equal(blueId, (string)JArray.Parse((string)shot["hittarget"])[0]);
        Assert.Equal(100f - gun.mAtk, other.HP);
        Assert.Equal((int)gun.mAtk, own.MyTotalDamage);
        Assert.Equal(gun.mOneMagazineCapacity - 1, gun.mCurrentMagazineCount);
        Assert.Equal(gun.mCurrentMagazineCount + "/" + reserve, Text(Reload + "mText"));

        // The other's shot at this player: its HP text falls here.
        blue.Send("PlayerTransform", new { hitx = "[0.1]", hity = "[0]", hittarget = "[\"" + own.m_SocketID + "\"]", damage = "30", pierce = "0" });
        Until(() => Text("GameScene/HUD/mHpText/mText") == "70", "the own HP falling");

        // A shot at the wall above reaches the other client as a miss, ending at the wall.
        Run(0.02f, "stick " + Aim + " 0 1");
        Run(0.1f, "stick " + Aim + " up");
        JObject miss = Next(blue, "ReceivePlayerTransform", j => j["hitx"] != null);
        Assert.Null(miss["hittarget"]);
        Assert.Equal(7.5f, (float)JArray.Parse((string)miss["hity"])[0], 2);
        Assert.Equal(100f - gun.mAtk, other.HP);

        Run(0.1f, "press " + Reload + "mButton", "release " + Reload + "mButton");
        Assert.InRange(Find<Image>(Reload + "mCoolDown").fillAmount, 0.01f, 0.99f);
        Engine.Run(gun.mFirstReloadTime);
        Assert.Equal(gun.mOneMagazineCapacity + "/" + (reserve - 2), Text(Reload + "mText"));
    }

    [Fact]
    public void AShotAtAPlayerLeavingInThatFrameStillReachesTheOthers()
    {
        using var blue = new RoomTests.Peer();
        string blueId = Versus(blue);
        // The other leaves (the network manager's LeavePlayer) in the frame this player's shot hits it.
        Typed.Run("stick " + Aim + " 90 1");
        Game.LeavePlayer(blueId);
        Engine.Step(Time.fixedDeltaTime);
        Run(0.1f, "stick " + Aim + " up");
        JObject shot = Next(blue, "ReceivePlayerTransform", j => j["hittarget"] != null);
        Assert.Equal(blueId, (string)JArray.Parse((string)shot["hittarget"])[0]);
        Assert.Null(shot["damage"]);
    }

    [Fact]
    public void DeathDropsTheGunTheOwnPlayerRespawnsAfterFiveSecondsAndThePickUpButtonSwapsTheGun()
    {
        using var blue = new RoomTests.Peer();
        Versus(blue);
        PlayerManager own = Game.GetOwnPlayer();
        Step();
        Vector2 died = At(own);

        blue.Send("PlayerTransform", new { hitx = "[0]", hity = "[0]", hittarget = "[\"" + own.m_SocketID + "\"]", damage = "100", pierce = "0" });
        Until(() => own.isDead, "the death");
        Engine.Run(1.2f);
        string drop = TGM + "DropItems/" + own.m_SocketID + "~M16";
        Assert.Equal(died, At(Find(drop).transform));
        Assert.False(Shown(TGM + "GetItem"));

        Engine.Run(3.7f);
        Assert.True(own.isDead);
        Until(() => !own.isDead, "the respawn");
        Assert.Equal(At(Game.mRandomPos[0]), At(own));
        Assert.Equal("100", Text("GameScene/HUD/mHpText/mText"));

        Step();
        Assert.True(Shown(TGM + "GetItem"));
        Assert.Equal("M16", Text(TGM + "GetItem/Text"));
        int rounds = own.mEquipGun.mCurrentTotalMagazineCount + own.mEquipGun.mCurrentMagazineCount;
        Run(0.1f, "click " + TGM + "GetItem");
        // (The peer's messages are awaited last: the frames run on while they travel.)
        Assert.False((bool)Next(blue, "ReceivePlayerTransform", j => j["revive"] != null)["revive"]);
        Assert.Equal(own.m_SocketID + "~M16", (string)Next(blue, "ReceiveChangeGun", j => j["pick"] != null)["pick"]);
        Assert.False(Shown(drop));
        Assert.Equal("0/" + rounds, Text(Reload + "mText"));
    }

    [Fact]
    public void WithTwoDropsTheButtonNamesAndTakesTheOneUnderfootAndTheOtherRunningOutLeavesItShown()
    {
        using var blue = new RoomTests.Peer();
        string blueId = Versus(blue);
        PlayerManager own = Game.GetOwnPlayer(), other = Game.GetPlayer(blueId);
        string mine = TGM + "DropItems/" + own.m_SocketID + "~M16", theirs = TGM + "DropItems/" + blueId + "~M24";
        void Killed()
        {
            blue.Send("PlayerTransform", new { hitx = "[0]", hity = "[0]", hittarget = "[\"" + own.m_SocketID + "\"]", damage = "100", pierce = "0" });
            Until(() => own.isDead, "the death");
            Until(() => !own.isDead, "the respawn");
        }
        blue.Send("ChangeGun", new { gun = M24 });
        Step();
        Killed();

        // Back on its own drop, this player kills the other: the newer drop leaves the button as it is.
        Step();
        Typed.Run("stick " + Aim + " 90 1");
        Until(() => other.isDead, "the kill");
        Run(1.2f, "stick " + Aim + " up");
        Until(() => Shown(theirs), "the other's drop");
        Engine.Run(0.1f);
        Assert.True(Shown(TGM + "GetItem"));
        Assert.Equal("M16", Text(TGM + "GetItem/Text"));
        Run(0.1f, "click " + TGM + "GetItem");
        Assert.Equal(own.m_SocketID + "~M16", (string)Next(blue, "ReceiveChangeGun", j => j["pick"] != null)["pick"]);
        Assert.False(Shown(mine));
        Assert.True(Shown(theirs));

        // Dead again on that spot, then back on the new drop while the other's runs out.
        Killed();
        Step();
        Assert.True(Shown(TGM + "GetItem"));
        Until(() => !Shown(theirs), "the other's drop running out");
        Assert.True(Shown(TGM + "GetItem"));
    }

    [Fact]
    public void AKillShowsTheFeedLineAndStreakAndTheServersTallyShowsTheScoresWhileTheHostsTimerRuns()
    {
        using var blue = new RoomTests.Peer();
        string blueId = Versus(blue);
        string nickname = LobbyManager.instance.userdata[TorusNetworkManager.instance.mMySocketID].nickname;
        PlayerManager other = Game.GetPlayer(blueId);
        Typed.Run("stick " + Aim + " 90 1");
        Until(() => other.isDead, "the kill");
        Typed.Run("stick " + Aim + " up");

        Assert.Equal((nickname.Substring(0, 6), blue.Nickname.Substring(0, 6)), (Text(Feed + "mTextAttacker"), Text(Feed + "mTextHitter")));
        Assert.Equal(GunManager.getInstance().GetGun(other.mEquipGun.uuid).mKillLogIcon, Find<Image>(Feed + "mImageWeaponType").sprite);
        Assert.Equal(Game.mKillAnim.mKillSprites[0], Find<Image>(TGM + "mKillAnim/mKillImage").sprite);

        // The other's pick-up takes its dropped gun away here too.
        Engine.Run(1.2f);
        string drop = TGM + "DropItems/" + blueId + "~M16";
        Assert.True(Shown(drop));
        float sent = Time.time;
        blue.Send("ChangeGun", new { gun = other.mEquipGun.uuid, pick = blueId + "~M16" });
        Until(() => !Shown(drop), "the drop gone");
        Assert.True(Time.time - sent < 5f, "gone before its time");

        JObject scores = Next(blue, "ReceivePlayerTransform", j => j["redteam"] != null);
        Assert.Equal((1, 0), ((int)scores["redteam"], (int)scores["blueteam"]));
        Until(() => Text(TGM + "mScoreCtrl/RedTeamScore/mText") == "1", "the red score");
        Assert.Equal("0", Text(TGM + "mScoreCtrl/BlueTeamScore/mText"));

        // The host's timer counts down and reaches the other client.
        float time = (float)Next(blue, "ReceivePlayerTransform", j => j["time"] != null)["time"];
        Assert.InRange(time, 880f, 899.9f);
        Assert.StartsWith("14:", Text(TGM + "mScoreCtrl/RoundToTime/mText"));
    }
}
