// The tutorial root of the Logo scene (Logo.mTutorialScene) and of the Main scene
// (AllSceneManager.TutorialScene): TutorialManager with the own player, the two zombie templates
// and their 19 spawn points, the catalogue's swap guns and explosive grenade, the knife, the
// dialogue panel, the arrows, the sticks and buttons (laid out as the match's), the camera and
// walls around the area; and, in the Main scene, the settings panel's button that starts it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine.Unity.Examples;

public static class TutorialRoot
{
    const int WallLayer = 8;

    /// <summary>Zombie spawn points by key: 0 right (phase 1), 1-5 and 14-18 below (phase 3),
    /// 6-11 below (phase 4), 12 left (phase 2), 13 above (phase 5).</summary>
    static readonly Vector2[] ZombiePos =
    {
        new Vector2(6, 0), new Vector2(-2, -7), new Vector2(-1, -7), new Vector2(0, -7), new Vector2(1, -7), new Vector2(2, -7),
        new Vector2(-2.5f, -6), new Vector2(-1.5f, -6), new Vector2(-0.5f, -6), new Vector2(0.5f, -6), new Vector2(1.5f, -6), new Vector2(2.5f, -6),
        new Vector2(-8, 0), new Vector2(0, 4), new Vector2(-2, -9), new Vector2(-1, -9), new Vector2(0, -9), new Vector2(1, -9), new Vector2(2, -9)
    };

    public static void Build(GameObject root, Logo logo, GameObject settingPanel)
    {
        TutorialManager tm = Scenes.Add<TutorialManager>(root, "TutorialManager");
        tm.gameObject.AddComponent<AudioSource>();
        tm.mTutoScene = root;
        tm.mLogo = logo != null ? logo : Off<Logo>(tm.gameObject, "mLogo");
        Scenes.Obj("Tutorial_Camera", root, typeof(Tutorial_Camera), typeof(Camera));
        Scenes.Obj("EquipSystem", root, typeof(EquipSystemExample));

        GameObject map = Scenes.Obj("Map", root);
        Wall(map, new Vector2(0, 15), new Vector2(30, 1));
        Wall(map, new Vector2(0, -15), new Vector2(30, 1));
        Wall(map, new Vector2(15, 0), new Vector2(1, 30));
        Wall(map, new Vector2(-15, 0), new Vector2(1, 30));
        tm.mZombiePosParent = ZombiePos.Select((pos, i) => { GameObject p = Scenes.Obj(i.ToString(), map); p.transform.position = pos; return p.transform; }).ToArray();
        tm.mPlayerList = Scenes.Obj("PlayerList", root).transform;
        GameObject pool = Scenes.Obj("BulletPool", root);

        GameObject ui = Scenes.Obj("UI", root);
        tm.mTuto_Panel = Scenes.Obj("mTuto_Panel", ui, typeof(Tutorial_Panel), typeof(Image), typeof(Button)).GetComponent<Tutorial_Panel>();
        tm.mTuto_Panel.mButton = tm.mTuto_Panel.GetComponent<Button>();
        tm.mTuto_Panel.mText = Scenes.Add<Text>(tm.mTuto_Panel.gameObject, "mText");
        tm.mTuto_Panel.AWP_Obj = Off<Image>(tm.mTuto_Panel.gameObject, "AWP_Obj").gameObject;
        tm.mTuto_Panel.BENELLI_Obj = Off<Image>(tm.mTuto_Panel.gameObject, "BENELLI_Obj").gameObject;
        tm.mTuto_Panel.M249_Obj = Off<Image>(tm.mTuto_Panel.gameObject, "M249_Obj").gameObject;
        tm.mTuto_Panel.gameObject.SetActive(false);
        foreach (string arrow in new[] { "Reload_Arrow", "Grenade_Arrow", "Melee_Arrow", "Zoom_Arrow", "Up", "Down", "Left", "Right" })
            typeof(TutorialManager).GetField(arrow).SetValue(tm, Off<Image>(ui, arrow).gameObject);
        tm.mZoomImage = Off<Image>(ui, "mZoomImage").gameObject;
        tm.mVirtual_ReloadBtn = VirtualControls.Button<VirtualButton_TextCoolBehaviour>(ui, "mVirtual_ReloadBtn", 830, 100);
        tm.mVirtual_GrenadeBtn = VirtualControls.Button<VirtualButton_TextBehaviour>(ui, "mVirtual_GrenadeBtn", 850, 320);
        tm.mVirtual_MeleeBtn = VirtualControls.Button<VirtualButton_CoolBehaviour>(ui, "mVirtual_MeleeBtn", 1160, 430);
        tm.mVirtual_ZoomBtn = VirtualControls.Button<VirtualButtonBehaviour>(ui, "mVirtual_ZoomBtn", 960, 470);
        tm.mVirtual_ZoomFireBtn = VirtualControls.Button<VirtualButtonBehaviour>(ui, "mVirtual_ZoomFireBtn", 1080, 200);
        tm.mVirtual_ZoomFireBtn.SetAvailable(false);

        Tutorial_Melee knife = Scenes.Obj("NormalKnife", null, typeof(Tutorial_Melee)).GetComponent<Tutorial_Melee>();
        Engine.MakeAsset(knife.gameObject);
        knife.mDamage = 50f;
        knife.mDelay = 0.5f;
        knife.mRange = 1.2f;
        knife.mHideHitbox = 0.2f;

        tm.mOwnPlayer = Character("Player", tm.mPlayerList.gameObject, true, 100f, knife);
        tm.mOwnPlayer.m_bullet_pool = pool.transform;
        tm.mOwnPlayer.ZoomTarget = tm.mZoomImage.transform;
        tm.mOwnPlayer.m_joystick = VirtualControls.Joystick<Tutorial_Joystick>(ui, "m_joystick", 200, 200, 270, 97);
        tm.mOwnPlayer.m_cross = VirtualControls.Joystick<Tutorial_Joystick>(ui, "m_cross", 1080, 200, 270, 97);
        tm.mOwnPlayer.m_grenade_joystck = VirtualControls.Joystick<Tutorial_Joystick>(ui, "m_grenade_joystck", 1080, 200, 270, 97);
        tm.mOwnPlayer.m_grenade_joystck.gameObject.SetActive(false);
        tm.mZombie_D = Character("mZombie_D", null, false, 100f, knife);
        tm.mZombie_B = Character("mZombie_B", null, false, 200f, knife);
        foreach (TutorialPlayerManager zombie in new[] { tm.mZombie_D, tm.mZombie_B })
        {
            Engine.MakeAsset(zombie.gameObject);
            // Zombies take no input and have no player animations: they point at the player's.
            zombie.m_joystick = tm.mOwnPlayer.m_joystick;
            zombie.m_cross = tm.mOwnPlayer.m_cross;
            zombie.m_grenade_joystck = tm.mOwnPlayer.m_grenade_joystck;
            zombie.anim_top = tm.mOwnPlayer.anim_top;
            zombie.anim_bottom = tm.mOwnPlayer.anim_bottom;
        }

        if (settingPanel != null)
        {
            Scenes.Add<Button>(settingPanel, "Btn_Tutorial").onClick.AddListener(() => AllSceneManager.instance.StartTutorial());
        }
    }

    /// <summary>The player or a zombie template: anims, hitbox (layer 12 for the player, 9 for a
    /// zombie, which the guns, blast and knife hit), the catalogue's guns and explosive grenade.</summary>
    static TutorialPlayerManager Character(string name, GameObject parent, bool isOwn, float hp, Tutorial_Melee knife)
    {
        TutorialPlayerManager c = Scenes.Obj(name, parent, typeof(TutorialPlayerManager), typeof(CharacterController2D), typeof(AudioSource)).GetComponent<TutorialPlayerManager>();
        c.isOwn = isOwn;
        c.HP = hp;
        c.mAudio = c.GetComponent<AudioSource>();
        if (isOwn)
        {
            c.anim_top = Skeleton<PlayerAnimationChanger>(c, "anim_top", "CHA_breathe");
            c.anim_bottom = Skeleton<PlayerAnimationChanger>(c, "anim_bottom", "CHA_breathe(B)");
            // No match player is behind the tutorial's animations.
            c.anim_top.UserInfo = c.anim_bottom.UserInfo = Off<PlayerManager>(c.gameObject, "UserInfo");
            // The third child is where the zoomed aim starts from.
            c.m_bullet_pos = Scenes.Obj("m_bullet_pos", c.gameObject).transform;
            c.m_bullet_pos.localPosition = new Vector3(0, 0.6f, 0);
        }
        else
        {
            c.anim_zombie = Skeleton<ZombieAnimationChanger>(c, "anim_zombie", "zombie_Breath");
        }
        c.mColliderHitbox = Scenes.Add<BoxCollider2D>(c.gameObject, "mColliderHitbox");
        c.mColliderHitbox.size = new Vector2(1.4f, 1.4f);
        c.mColliderHitbox.gameObject.layer = isOwn ? 12 : 9;
        c.mHitBox = c.mColliderHitbox.gameObject;
        c.mHitVoiceSound = new AudioClip[1];
        c.mWalkSound = new AudioClip[1];
        c.mGrenadeSound = new AudioClip[3];
        c.bomb = Off<Bomb>(c.gameObject, "bomb");

        GunManager guns = GunManager.getInstance();
        c.SCAR = guns.GetGun("88CFCF2B-EBC9-4511-9066-15D34AA0B15D");
        c.AWP = guns.GetGun("1F144B68-1CBA-42B7-B2DD-E0A8CF504343");
        c.DG = c.AWP.mSubGun;
        c.BENELLI = guns.GetGun("50E657FE-4150-4713-B890-85ED870D5D77");
        c.M249 = guns.GetGun("D94C9679-F133-42FE-9075-B12BA35FBF9A");
        c.NormalGrenade = GrenadeManager.getInstance().GetGrenade("CCC569F7-E37B-477B-8AF8-D1E27E013683");
        c.NormalKnife = knife;
        return c;
    }

    /// <summary>An animation changer on a skeleton that starts with the given looping animation.</summary>
    static T Skeleton<T>(TutorialPlayerManager c, string name, string animation) where T : Component
    {
        GameObject go = Scenes.Obj(name, c.gameObject, typeof(T), typeof(SkeletonAnimation));
        go.GetComponent<SkeletonAnimation>().loop = true;
        go.GetComponent<SkeletonAnimation>().AnimationName = animation;
        return go.GetComponent<T>();
    }

    static void Wall(GameObject map, Vector2 position, Vector2 size)
    {
        BoxCollider2D wall = Scenes.Add<BoxCollider2D>(map, "Wall");
        wall.size = size;
        wall.transform.position = position;
        wall.gameObject.layer = WallLayer;
    }

    /// <summary>A component on an inactive child: a reference kept without running anything.</summary>
    static T Off<T>(GameObject parent, string name) where T : Component
    {
        T c = Scenes.Add<T>(parent, name);
        c.gameObject.SetActive(false);
        return c;
    }
}
