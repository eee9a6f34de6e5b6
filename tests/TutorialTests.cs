// The tutorial (job 30): its five phases played by typed input from the lobby's settings panel, as
// the host builds the Main scene, against the server stand-in.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Xunit;

public class TutorialTests : GameTest
{
    const string UI = "TutorialScene/UI/";
    static readonly Commands Typed = new Commands(TextWriter.Null);

    static TutorialManager Tutorial => TutorialManager.instance;

    /// <summary>Taps the dialogue panel the given number of times, each once it shows.</summary>
    static void Tap(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Until(() => Shown(UI + "mTuto_Panel"), "the dialogue panel");
            Typed.Run("click " + UI + "mTuto_Panel");
            Engine.Step(1f / 60f);
        }
    }

    static bool Dead(params string[] keys) => keys.All(k => Tutorial.GetZombie(k).isDead);

    /// <summary>Holds the stick towards the nearest living zombie of keys until all are dead.</summary>
    static void Shoot(string stick, params string[] keys)
    {
        Until(() =>
        {
            TutorialPlayerManager target = keys.Select(Tutorial.GetZombie).Where(z => !z.isDead)
                .OrderBy(z => Vector2.Distance(z.transform.position, Tutorial.mOwnPlayer.transform.position)).FirstOrDefault();
            if (target == null) return true;
            Vector2 d = target.transform.position - Tutorial.mOwnPlayer.transform.position;
            Typed.Run(FormattableString.Invariant($"stick {UI}{stick} {Mathf.Atan2(d.x, d.y) * Mathf.Rad2Deg} 1"));
            Engine.Run(0.1f);
            return false;
        }, "zombies " + string.Join(",", keys) + " dead");
        Typed.Run("stick " + UI + stick + " up");
    }

    [Fact]
    public void TheTutorialFromTheLobbyPlaysItsFivePhasesAndReturnsToTheLobby()
    {
        string user = Environment.GetEnvironmentVariable("GAME_USER_ID");
        Users.Register(user, "tuto" + user.Substring(5, 6));
        Users.GrantDefaults(user);
        SaveDataManager.getInstance().SetFirstRunCheck(1);
        SceneManager.LoadNow(0);
        Until(() => LobbyManager.instance != null && LobbyManager.instance.isLobbyStart, "the lobby");
        Typed.Run("click LobbyScene/LobbyManager/settingRoom");
        Typed.Run("click LobbyScene/LobbyManager/Obj_Setting/Btn_Tutorial");
        Assert.True(Shown("TutorialScene") && !Shown("LobbyScene"));

        // Phase 1: the dialogue, then the rifle against zombie 0 on the right.
        Tap(4);
        Shoot("m_cross/mBack", "0");

        // Phase 2: the sniper rifle. Unzoomed, its pistol does not fire; zoomed, the rifle does.
        Tap(3);
        Until(() => Tutorial.mOwnPlayer.mMainGun.mGunName == "AWP", "the AWP");
        Tap(1);
        Typed.Run("stick " + UI + "m_cross/mBack 270 1");
        Engine.Run(1f);
        Typed.Run("stick " + UI + "m_cross/mBack up");
        Assert.Equal(7, Tutorial.mOwnPlayer.mEquipGun.mCurrentMagazineCount);
        Typed.Run("press " + UI + "mVirtual_ZoomBtn/mButton");
        Typed.Run("release " + UI + "mVirtual_ZoomBtn/mButton");
        Engine.Run(0.1f);
        Assert.Equal("AWP", Tutorial.mOwnPlayer.mEquipGun.mGunName);
        Typed.Run("press " + UI + "mVirtual_ZoomFireBtn/mButton");
        Until(() => Dead("12"), "zombie 12 dead");
        Typed.Run("release " + UI + "mVirtual_ZoomFireBtn/mButton");

        // Phase 3: the shotgun comes empty with two shells; reload, fire both, then the machine gun.
        Tap(3);
        Until(() => Tutorial.mOwnPlayer.mMainGun.mGunName == "BENELLI" && Find<UnityEngine.UI.Text>(UI + "mVirtual_ReloadBtn/mText").text == "0/2", "the shotgun with two shells, none in");
        Tap(1);
        Typed.Run("press " + UI + "mVirtual_ReloadBtn/mButton");
        Until(() => Tutorial.mOwnPlayer.mEquipGun.mCurrentMagazineCount == 2, "two shells in");
        Typed.Run("stick " + UI + "m_cross/mBack 180 1");
        Until(() => Tutorial.GetZombie("14").gameObject.activeSelf, "the second wave");
        Typed.Run("stick " + UI + "m_cross/mBack up");
        Tap(2);
        Until(() => Tutorial.mOwnPlayer.mMainGun.mGunName == "M249", "the machine gun");
        Shoot("m_cross/mBack", "1", "2", "3", "4", "5", "14", "15", "16", "17", "18");

        // Phase 4: a grenade thrown at the zombies gathered around the player.
        Tap(2);
        Until(() => new[] { "6", "7", "8", "9", "10", "11" }.All(k => Vector2.Distance(Tutorial.GetZombie(k).transform.position, Tutorial.mOwnPlayer.transform.position) < 1f), "the zombies at the player");
        Typed.Run("press " + UI + "mVirtual_GrenadeBtn/mButton");
        Engine.Run(0.1f);
        Typed.Run("stick " + UI + "m_grenade_joystck/mBack 180 0.2");
        Engine.Run(0.2f);
        Typed.Run("stick " + UI + "m_grenade_joystck/mBack up");
        Until(() => Dead("6", "7", "8", "9", "10", "11"), "the grenade's zombies dead");

        // Phase 5: walk up to the held zombie 13 and knife it; the last tap returns to the lobby.
        Tap(2);
        Typed.Run("stick " + UI + "m_joystick/mBack 0 1");
        Until(() => Vector2.Distance(Tutorial.GetZombie("13").transform.position, Tutorial.mOwnPlayer.transform.position) < 1.5f, "the player at zombie 13");
        Typed.Run("stick " + UI + "m_joystick/mBack up");
        Typed.Run("press " + UI + "mVirtual_MeleeBtn/mButton");
        Until(() => Dead("13"), "zombie 13 dead");
        Tap(1);
        Assert.True(Shown("LobbyScene") && !Shown("TutorialScene"));
    }

    [Fact]
    public void AZombieWhoseSkeletonStartsWithNoClipWalksAndDies()
    {
        SceneManager.LoadNow(0);
        Find<TutorialManager>("TutorialScene/TutorialManager").mZombie_D.anim_zombie.GetComponent<SkeletonAnimation>().AnimationName = null;
        Tap(4);
        SkeletonAnimation zombie = Tutorial.GetZombie("0").anim_zombie.GetComponent<SkeletonAnimation>();
        Until(() => zombie.AnimationName == "zombie_walking", "zombie 0 walking");
        Shoot("m_cross/mBack", "0");
        Assert.Equal("zombie_dead", zombie.AnimationName);
    }
}
