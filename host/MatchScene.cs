// The Main scene's match (AllSceneManager.GameScene), built after the rest of the scene is filled:
// TorusGameManager with its wiring; the map (walls on the wall layer around the area, the two teams'
// spawn points); the player template; the HUD's HP and armor texts, ScoreCtrl, UICtroller,
// KillLogPoolManager and BulletPoolManager; the sight, the zoom image (the camera's zoom point), the
// name tag pools and the teammate arrows. The controls are DynamicUIManager's (VirtualControls); the
// GPS frame, a box the size of the view on its own layer that the rays from the teammates end on,
// moves with the camera.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine.Unity.Examples;

public static class MatchScene
{
    const int WallLayer = 8, HitboxLayer = 9, GPSLayer = 10;

    /// <summary>The view in world units: the UI's 1280 by 720 at 80 pixels a unit.</summary>
    static readonly Vector2 View = new Vector2(16, 9);

    public static void Build(GameObject gameScene, DynamicUIManager ui, CameraManager cameras)
    {
        TorusGameManager tgm = Scenes.Obj("TorusGameManager", gameScene, typeof(TorusGameManager), typeof(AudioSource)).GetComponent<TorusGameManager>();
        tgm.mMapSound = new AudioClip[8];
        tgm.mPlayerList = Scenes.Obj("PlayerList", gameScene).transform;
        // The template is an inactive asset, out of the scene's fill: Start gives it its guns.
        tgm.mPlayerPrefab = Scenes.Obj("Player", null, typeof(PlayerManager), typeof(CharacterController2D), typeof(PlayerArmor), typeof(AudioSource), typeof(BoxCollider2D)).GetComponent<PlayerManager>();
        tgm.mPlayerPrefab.gameObject.SetActive(false);
        Engine.MakeAsset(tgm.mPlayerPrefab.gameObject);

        GameObject map = Scenes.Obj("Map", gameScene);
        Wall(map, 0, 8, 25, 1);
        Wall(map, 0, -8, 25, 1);
        Wall(map, -12, 0, 1, 17);
        Wall(map, 12, 0, 1, 17);
        tgm.mRandomPos = new[] { Scenes.Add<RandomPos>(map, "RandomPos0"), Scenes.Add<RandomPos>(map, "RandomPos1") };
        tgm.mRandomPos[0].transform.position = new Vector3(-4, 0);
        tgm.mRandomPos[1].transform.position = new Vector3(4, 0);

        tgm.mVirtual_ReloadBtn = (VirtualButton_TextCoolBehaviour)ui.mBtn_Reload;
        tgm.mVirtual_GrenadeBtn = (VirtualButton_TextBehaviour)ui.mBtn_Grenade;
        tgm.mVirtual_MeleeBtn = (VirtualButton_CoolBehaviour)ui.mBtn_Melee;
        tgm.mVirtual_ZoomBtn = ui.mBtn_Zoom;
        tgm.mVirtual_ZoomFireBtn = ui.mBtn_ZoomFire;
        tgm.mVirtual_BombPlantBtn = (VirtualButton_BombBehaviour)ui.mBtn_BombPlant;
        tgm.mVirtual_BombDefuseBtn = (VirtualButton_BombBehaviour)ui.mBtn_BombDefuse;
        tgm.mVirtual_Observe = ui.mBtn_Observe;
        tgm.mVirtual_Radio = (VirtualJoystick_RadioBehaviour)ui.mBtn_Radio;
        // Off at first: the zoom fire button works while zoomed, the observe button while watching
        // and the bomb buttons at the bomb sites.
        foreach (VirtualButtonBehaviour off in new[] { ui.mBtn_ZoomFire, ui.mBtn_Observe, ui.mBtn_BombPlant, ui.mBtn_BombDefuse })
            off.SetAvailable(false);

        GameObject hud = Scenes.Obj("HUD", gameScene);
        CustomFontText hp = Scenes.Add<CustomFontText>(hud, "mHpText");
        CustomFontText armor = Scenes.Add<CustomFontText>(hud, "mArmorText");
        tgm.Status = Scenes.Obj("Status", hud, typeof(Text), typeof(AutoHide)).GetComponent<Text>();
        SightMeshGen sight = Scenes.Add<SightMeshGen>(gameScene, "SightMesh");
        sight.mWallMask = 1 << WallLayer;
        Scenes.Add<UICtroller>(gameScene, "UICtroller").SightMesh = sight.gameObject;
        Scenes.Add<EquipSystemExample>(gameScene, "EquipSystem");
        Scenes.Add<BulletPoolManager>(gameScene, "BulletPoolManager").mBulletPrefab = Off<Bullet>(gameScene, "mBulletPrefab");
        Scenes.Add<KillLogPoolManager>(hud, "KillLogPoolManager").mPrefab = Off<KillLogDataSet>(hud, "mPrefab");

        tgm.mZoomImage = Scenes.Obj("mZoomImage", gameScene, typeof(SpriteRenderer), typeof(Zoom));
        tgm.mZoomImage.SetActive(false);
        cameras.m_zoom = tgm.mZoomImage.GetComponent<Zoom>();

        // Name tags: one pool for the own team, one for the others, under the mark the setting shows.
        tgm.mNickMark = Scenes.Add<IngameNickMark>(gameScene, "IngameNickMark");
        tgm.mNickMark.Obj_Mark = Scenes.Obj("Obj_Mark", tgm.mNickMark.gameObject);
        tgm.mNickMark.Targets = Tags(tgm.mNickMark.Obj_Mark, "Target");
        tgm.mNickMark.Targets_Other = Tags(tgm.mNickMark.Obj_Mark, "Target_Other");

        // Arrows to the teammates: icon 0 alive, 1 dead.
        tgm.mGPSObj = Scenes.Obj("mGPSObj", gameScene);
        tgm.mArrowPrefab = Off<GPSArrowAnim>(tgm.mGPSObj, "mArrowPrefab");
        tgm.mArrowPrefab.mRenderer = tgm.mArrowPrefab.gameObject.AddComponent<SpriteRenderer>();
        tgm.mArrowPrefab.mIcons = new Sprite[2];
        tgm.mGPSLayerMask = 1 << GPSLayer;
        BoxCollider2D frame = Scenes.Add<BoxCollider2D>(cameras.gameObject, "GPSFrame");
        frame.size = View;
        frame.gameObject.layer = GPSLayer;

        // The pick-up button is labelled with the gun's name; the announcer has the 1 to 4 kill streaks.
        tgm.GetItem = Scenes.Add<Button>(tgm.gameObject, "GetItem");
        Scenes.Add<Text>(tgm.GetItem.gameObject, "Text");
        tgm.mKillAnim = Scenes.Add<KillAnimation>(tgm.gameObject, "mKillAnim");
        tgm.mKillAnim.mKillSprites = new Sprite[4];
        tgm.mKillAnim.mKillSounds = new AudioClip[4];

        ResultPage.Build(tgm);
        Scenes.Fill(gameScene);
        foreach (GameObject shown in new[] { tgm.mGameResult, tgm.mGameRoundResult.gameObject, tgm.GetItem.gameObject, tgm.Status.gameObject, tgm.Progress, tgm.Setting_UI })
            shown.SetActive(false);
        Player(tgm.mPlayerPrefab, tgm, ui, hp, armor);
        MissionScene.Build(tgm, ui, cameras);
    }

    /// <summary>The player template, TorusGameManager's copies of which are the players: the top and
    /// bottom skeletons (children 0 and 1) with their animation changers and equipment, the muzzle
    /// (child 2: where shots start and a zoomed player aims from), the gun hitbox (layer 9; the code
    /// sets 12 for the own player, 15 for a teammate) that the spawn protection turns off, the body
    /// collider, the team mark, the shadow, the aim line, the armor, the HUD's texts and the sounds.</summary>
    static void Player(PlayerManager p, TorusGameManager tgm, DynamicUIManager ui, CustomFontText hp, CustomFontText armor)
    {
        GameObject go = p.gameObject;
        p.HP = 100f;
        p.player_image = Skeleton(p, "player_image", "CHA_breathe", out p.anim_top, out p.equipSystem);
        p.player_image_bottm = Skeleton(p, "player_image_bottm", "CHA_breathe_b", out p.anim_bottom, out p.equipSystem_bottom);
        p.m_effect_parent = p.m_bullet_pos = Scenes.Obj("m_bullet_pos", go).transform;
        p.m_bullet_pos.localPosition = new Vector3(0, 0.6f, 0);
        p.mColliderHitbox = Scenes.Add<BoxCollider2D>(go, "mColliderHitbox");
        p.mColliderHitbox.size = new Vector2(0.8f, 0.8f);
        p.mColliderHitbox.gameObject.layer = HitboxLayer;
        p.mHitBox = p.mColliderHitbox.gameObject;
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        p.mTeam = Scenes.Obj("mTeam", go, typeof(SpriteRenderer));
        p.player_shadow = Scenes.Add<SpriteRenderer>(go, "player_shadow");

        p.mAimLine = Off<Aim_Line>(go, "mAimLine");
        p.mAimLine.mRenderer = Scenes.Add<SpriteRenderer>(p.mAimLine.gameObject, "mRenderer");
        p.mAimLine.mHitPointCircle = Scenes.Obj("mHitPointCircle", p.mAimLine.gameObject).transform;
        p.mAimLine.GunPosition = p.m_bullet_pos;
        p.mAimLine.mRayhitMask = (1 << WallLayer) | (1 << HitboxLayer);

        p.mAudio = go.GetComponent<AudioSource>();
        p.mHitVoiceSound = Clips(1);
        p.mWalkSound = Clips(1);
        p.mBombSound = Clips(2);
        p.mGrenadeSound = Clips(3);
        p.mReloadSound = Clips(1)[0];
        p.m_effect = Scenes.Obj("m_effect", null, typeof(Gun_Fire_Effect)).GetComponent<Gun_Fire_Effect>();
        Engine.MakeAsset(p.m_effect.gameObject);

        p.m_joystick = ui.mMoveJoystick;
        p.m_cross = ui.mCrosshairJoystick;
        p.m_grenade_joystck = ui.mGrenadeJoystick;
        p.ZoomTarget = tgm.mZoomImage.transform;
        p.BombParent = tgm.Bombs.transform;
        p.DropItems = tgm.DropItems;
        p.m_bullet_pool = tgm.mBulletPool.transform;
        p.mHpText = hp;
        PlayerArmor playerArmor = go.GetComponent<PlayerArmor>();
        playerArmor.mArmorText = armor;
        playerArmor.DamageReduce100 = playerArmor.DamageReduce200 = playerArmor.DamageReduce300 = 1f;
        Scenes.Fill(p.player_image.gameObject, p.player_image_bottm.gameObject);
    }

    static void Wall(GameObject map, float x, float y, float width, float height)
    {
        BoxCollider2D wall = Scenes.Add<BoxCollider2D>(map, "Wall");
        wall.transform.position = new Vector3(x, y);
        wall.size = new Vector2(width, height);
        wall.gameObject.layer = WallLayer;
    }

    /// <summary>A skeleton starting with a looping animation, with its animation changer and equipment.</summary>
    static MeshRenderer Skeleton(PlayerManager p, string name, string animation, out PlayerAnimationChanger changer, out EquipsVisualsComponentExample equip)
    {
        GameObject go = Scenes.Obj(name, p.gameObject, typeof(SkeletonAnimation), typeof(PlayerAnimationChanger), typeof(EquipsVisualsComponentExample));
        go.GetComponent<SkeletonAnimation>().loop = true;
        go.GetComponent<SkeletonAnimation>().AnimationName = animation;
        changer = go.GetComponent<PlayerAnimationChanger>();
        changer.UserInfo = p;
        equip = go.GetComponent<EquipsVisualsComponentExample>();
        return go.GetComponent<MeshRenderer>();
    }

    /// <summary>Name tags (TargetNick with its text), one for each member a room can hold (8).</summary>
    static TargetNick[] Tags(GameObject mark, string name) => Enumerable.Range(0, 8).Select(i =>
    {
        TargetNick tag = Scenes.Add<TargetNick>(mark, name + i);
        tag.mName = Scenes.Add<Text>(tag.gameObject, "mName");
        return tag;
    }).ToArray();

    static AudioClip[] Clips(int count) => Enumerable.Range(0, count).Select(i => new AudioClip { name = "clip" + i }).ToArray();

    /// <summary>A component on an inactive child: a template, or what the code shows when needed.</summary>
    static T Off<T>(GameObject parent, string name) where T : Component
    {
        T c = Scenes.Add<T>(parent, name);
        c.gameObject.SetActive(false);
        return c;
    }
}
