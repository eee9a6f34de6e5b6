/*
 * Drives one player avatar in a networked shooter. For the local player it reads the move, aim and
 * grenade joysticks and the on-screen buttons, moves the character, fires, throws, plants or
 * defuses, and reports changes to the server. For a remote player it replays the state that
 * arrives as JSON. Start loads equipment from saved settings, picks PlayerControlCheck or
 * SocketControlCheck through InitControl, and binds the UI buttons for the own player. Outgoing
 * state is batched: callers OR bits into mEmitFlag with SetEmitFlag, and EmitData turns the set
 * bits into one "PlayerTransform" message and clears them. Incoming damage goes through AddHP,
 * which on death starts the revive or observer sequence chosen by isMode.
 */
using Newtonsoft.Json.Linq;
using Spine.Unity;
using Spine.Unity.Examples;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    public AudioListener mAudioListener;

    public AudioSource mAudio;

    /// <summary>
    /// AddHP picks one clip at random on every damaging hit, so this array needs at least one
    /// entry.
    /// </summary>
    public AudioClip[] mHitVoiceSound;

    /// <summary>
    /// CharacterMove picks a random clip from this array for each footstep, so it needs at least
    /// one entry while the player moves.
    /// </summary>
    public AudioClip[] mWalkSound;

    /// <summary>
    /// Index 0 loops while planting and index 1 while defusing; both are played through mAudio and
    /// stopped with StopFXSound.
    /// </summary>
    public AudioClip[] mBombSound;

    /// <summary>
    /// GrenadeSoundType plays index 0 for NORMAL, 1 for SMOKE and 2 for FLASH grenades.
    /// </summary>
    public AudioClip[] mGrenadeSound;

    public AudioClip mReloadSound;

    /// <summary>
    /// Revive sets this to 100, and AddHP clamps it to 0 on death; the remote "hp" handler and
    /// EmitToJoinUser also read and write it.
    /// </summary>
    public float HP;
    /// <summary>
    /// Used as this player's key into LobbyManager.instance.userdata and mPlayerManagerDic when it
    /// is the attacker in ShootAction, BombAction and DamageAction.
    /// </summary>
    public string m_SocketID;

    public Bullet m_bullet;
    /// <summary>
    /// Thrown grenades are reparented here so they stop following the thrower once they leave the
    /// hand.
    /// </summary>
    public Transform m_bullet_pool;
    /// <summary>
    /// Muzzle point: fire() shoots from its world position, and ReceiveShootBehaviour starts remote
    /// bullet lines from it.
    /// </summary>
    public Transform m_bullet_pos;

    public VirtualJoystickBehaviour m_joystick; // 조이스틱 (이동)

    public VirtualJoystickBehaviour m_cross; // 조준조이스틱

    public VirtualJoystickBehaviour m_grenade_joystck; // 수류탄 조준조이스틱

    private bool m_isGrenadeThrow = false; // 수류탄 던지기 상황 체크

    private bool m_isGrenadeDelayCheck = false; // 수류탄 딜레이 체크

    /// <summary>
    /// The gun actually in hand. When the main gun is an SR and a sub gun exists, the sub gun is
    /// held until ZoomOn switches to the main gun.
    /// </summary>
    public BaseGun2 mEquipGun; // 장 착 총

    public BaseGun2 mMainGun; // 주 무 기 총

    public BaseGun2 mSubGun; // 부 무 기 총


    public GameObject mTeam;

    /// <summary>
    /// Step in degrees used to round sent angles. With 10, angle 37 becomes (37 + 5) / 10 * 10 = 40
    /// in integer math; with the default 1, 1 / 2 is 0, so angles pass through unchanged.
    /// </summary>
    public int m_AngleDirCount = 1;

    /// <summary>
    /// Movement direction in whole degrees, measured clockwise from up to match Vector2FromAngle.
    /// </summary>
    private int m_MoveAngle; // 이동 방향

    private int m_PrevMoveAngle; // 이전 이동 방향

    /// <summary>
    /// Exact facing in degrees that drives the body rotation and the shot direction;
    /// m_EmitSightAngle holds the rounded value that is sent.
    /// </summary>
    private float m_LocalSightAngle; // 타겟방향

    private int m_EmitSightAngle; // 타겟방향

    private int m_PrevEmitSightAngle; // 이전 타겟방향

    private Transform m_PlayerTransform; // Player Transform

    private CharacterController2D m_Controller; // 플레이어 캐릭터 컨트롤러 (갱신 y값 받아서 바운드 설정하기 위함.)

    /// <summary>
    /// Last position set by CharacterMove, RevivePlayer or a received "x"/"y"; EmitData sends this
    /// value and not transform.position.
    /// </summary>
    private Vector2 m_CurrentPosition; // 현재 플레이어 위치

    private Vector2 m_MoveVec; // 이동 방향

    private Vector2 m_DirectionVec; // 바라보는 방향

    private Vector2 m_GrenadeVec; // 수류탄 방향

    /// <summary>
    /// Speeds set by PlayerControlCheck are 0, 1, 1.5 or 3; 3 and above selects running animation
    /// and loud footsteps.
    /// </summary>
    public float m_CurrentMoveSpeed; // 현재 이동속도

    public float m_PrevMoveSpeed; // 이전 이동속도

    public float m_Delay = 0.5f; // 이동 딜레이

    /// <summary>
    /// False for the 0.02 s of a remote shot in ShootBulletLine, during which SocketControlCheck
    /// does not apply a new sight rotation.
    /// </summary>
    public bool m_Fire; // 발사 체크

    public bool m_Reload; // 재장전 체크

    public MeshRenderer player_image;

    public MeshRenderer player_image_bottm;

    public SpriteRenderer player_shadow;

    public Aim_Line mAimLine;

    public PlayerAnimationChanger anim_top;
    public PlayerAnimationChanger anim_bottom;
    public BoxCollider2D mColliderHitbox;

    /// <summary>
    /// Per-step handler chosen by InitControl and invoked from FixedUpdate while the player is
    /// alive.
    /// </summary>
    private Action ControlAction;
    public bool isOwn = false;
    /// <summary>
    /// Distance moved since the last position emit; at 5 units a position update is queued.
    /// </summary>
    private float mMoveDistance = 0f;
    /// <summary>
    /// Counts movement-angle changes; every fifth change also queues a position update.
    /// </summary>
    private int mAngleCount = 0;
    public bool isDead = false;

    /// <summary>
    /// Bit set of pending state fields; it is reset to EMIT_NONE after each send in EmitData.
    /// </summary>
    private PLAYEREMITFLAG mEmitFlag;
    /// <summary>
    /// Reused JSON buffers: EmitData fills mEmitJson, while ShootAction and BombAction fill the
    /// shoot and damage objects and the hit arrays until the next EmitData clears them.
    /// </summary>
    private Newtonsoft.Json.Linq.JObject mEmitJson;
    private Newtonsoft.Json.Linq.JObject mShootJson;
    private Newtonsoft.Json.Linq.JObject mDamageJson;
    private Newtonsoft.Json.Linq.JArray mShootJsonArrayX;
    private Newtonsoft.Json.Linq.JArray mShootJsonArrayY;
    private Newtonsoft.Json.Linq.JArray mShootJsonTarget;

    /// <summary>
    /// 0 means no team; team 1 is reported as "redteam"/"red_team" and team 2 as
    /// "blueteam"/"blue_team".
    /// </summary>
    public int isMyTeamNum = 0;

    /// <summary>
    /// Mode 0 respawns the dead player after a delay and uses the team death scores; mode 1 sends
    /// the dead player to observer mode and uses the bomb mission scores.
    /// </summary>
    public int isMode = 0;

    public int MyKillScore = 0;

    public int MyDeathScore = 0;

    public int MyTotalDamage = 0;

    public int MyWinScore = 0;

    public int MyPoint = 0;

    /// <summary>
    /// The ShootBulletLine coroutine started for the last remote shot; it is stopped before a new
    /// one starts so the visuals never overlap.
    /// </summary>
    private IEnumerator EnemyShoot;    
    
    /// <summary>
    /// Time since the last footstep sound; it grows only while moving.
    /// </summary>
    private float mWalkElapsedtime = 0f;

    public int Score = 0; // 스코어

    private string m_CurrentGun;
    private string m_CurrentGrenade;
    private string m_CurrentMelee;
    public string m_CurrentSkin;

    public GameObject DropItems; // 버려질 아이템들

    public Material HitEffect;

    public float Armor = 0;

    public bool isZoom = false;
    public Transform ZoomTarget;
    public Bomb bomb;
    public bool isBomb = false;
    public bool isPlant = false;
    public bool isAttack = false;
    public bool isGrenade = false;
    public bool isReload = false;
    /// <summary>
    /// Seconds the plant has been held; planting completes at 5.
    /// </summary>
    private float bombTime = 0f;
    public bool isDefuse = false;
    /// <summary>
    /// Seconds the defuse has been held; defusing completes at 5.
    /// </summary>
    private float defuseTime = 0f;

    public EquipsVisualsComponentExample equipSystem;
    public EquipsVisualsComponentExample equipSystem_bottom;

    /// <summary>
    /// The bomb instance made by PlantedBomb; EMIT_BOMB sends its position when it exists.
    /// </summary>
    private Bomb BombObj;
    public Transform BombParent;
    public Transform m_effect_parent;
    public Gun_Fire_Effect m_effect;    

    /// <summary>
    /// Grenades left this life; refilled from mBaseGrenade.mUsableCount by InitData and
    /// RevivePlayer.
    /// </summary>
    public int isUsableGrenadeCount; // 사용할 수 있는 남아있는 수류탄 개수

    private PlayerArmor playerArmor;

    public CustomFontText mHpText;
    private BaseGrenade2 mEquipGrenade;
    public BaseGrenade2 mBaseGrenade;
    public BaseMelee mEquipMelee;

    /// <summary>
    /// Window for chaining kills: it counts down while mKillFlag is set, and at 0 FixedUpdate ends
    /// the streak.
    /// </summary>
    private float mKillTimer = 0f;
    public GameObject mHitBox;
    private int mKillCount = 0;
    private bool mKillFlag = false;

    /// <summary>
    /// Loaded from saved settings in Start. With 0 a shot fires when the aim stick reports
    /// GetJoystickDragisExit; any other value fires every step the aim stick is touched.
    /// </summary>
    private int isAimStyle = 0;
    /// <summary>
    /// Seconds since the host last pushed the round time; FixedUpdate sends at 1 s and resets it.
    /// </summary>
    float timer;
    void Awake()
    {
        mWalkElapsedtime = 0f;
        timer = 0f;
    }

    /// <summary>
    /// Selects the per-step handler: joystick input for the own player, or replay of received state
    /// otherwise. FixedUpdate invokes the result, so this has to run before the first physics step;
    /// Start calls it.
    /// </summary>
    public void InitControl(bool isOwn)
    {
        if (isOwn)
        {
            ControlAction = PlayerControlCheck;
        }
        else
        {
            ControlAction = SocketControlCheck;
        }
    }
    [HideInInspector]
    public bool isShow = false;
    /// <summary>
    /// Builds the player's equipment and starting state. The order matters: guns must exist before
    /// ChangeGunFirePos and ZoomAvailable, and mBaseGrenade before InitData reads its usable count.
    /// Only the own player then sends its full state and binds buttons.
    /// </summary>
    void Start()
    {
        isShow = false;

        isAimStyle = SaveDataManager.getInstance().GetAimStyle();

        Score = 0;

        this.m_MoveAngle = 0;
        this.m_PrevMoveAngle = 0;
        this.m_LocalSightAngle = 0f;
        this.m_EmitSightAngle = 0;
        this.m_PrevEmitSightAngle = 0;

        m_PlayerTransform = GetComponent<Transform>();
        m_Controller = GetComponent<CharacterController2D>();

        // Seeds the reported position so the first position emit carries the spawn point.
        m_CurrentPosition = (Vector2)transform.position;
        playerArmor = GetComponent<PlayerArmor>();

        m_MoveVec = Vector2.zero;
        m_DirectionVec = Vector2.zero;
        m_GrenadeVec = Vector2.zero;

        m_Fire = true;
        m_Reload = false;
        isReload = false;
                
        m_CurrentMoveSpeed = 0f;
        m_PrevMoveSpeed = 0f;

        InitControl(isOwn);
        mAngleCount = 0;

        mEmitJson = new Newtonsoft.Json.Linq.JObject();
        mShootJson = new Newtonsoft.Json.Linq.JObject();
        mDamageJson = new Newtonsoft.Json.Linq.JObject();
        mShootJsonArrayX = new Newtonsoft.Json.Linq.JArray();
        mShootJsonArrayY = new Newtonsoft.Json.Linq.JArray();
        mShootJsonTarget = new Newtonsoft.Json.Linq.JArray();
        mEmitFlag = PLAYEREMITFLAG.EMIT_NONE;

        // Starting above the 5-unit threshold makes the very first movement step queue a position
        // update.
        mMoveDistance = 100f;
        // GUN
        m_CurrentGun = SaveDataManager.getInstance().GetWeaponEquipment();
        // Instantiates a copy of the gun template as a child, so each player owns its own ammo
        // counts.
        mMainGun = Instantiate(GetCurrentBaseGun(m_CurrentGun), transform);       

        mMainGun.isOwnGun(isOwn);
        if(mMainGun.mSubGun != null)
        {
            // The sub gun is looked up by uuid and instantiated as a separate child alongside the
            // main gun.
            mSubGun = Instantiate(GetCurrentBaseGun(mMainGun.mSubGun.uuid), transform);
            mSubGun.isOwnGun(isOwn);
        }
        // A player whose main gun is an SR holds the sub gun by default; ZoomOn swaps to the SR
        // only while zoomed.
        if (mMainGun.mGunType == GUNTYPE.SR)
        {
            if (mSubGun != null)
            {
                mEquipGun = mSubGun;
            }
            else
            {
                mEquipGun = mMainGun;
            }
        }
        else
        {
            mEquipGun = mMainGun;
        }

        // Moves the muzzle flash anchor to the held gun's effect position, so it must follow the
        // choice of mEquipGun.
        ChangeGunFirePos();

        // GRENADE
        m_CurrentGrenade = SaveDataManager.getInstance().GetGrenadeEquipment();
        mBaseGrenade = Instantiate(GetCurrentBaseGrenade(m_CurrentGrenade), transform);
        // mBaseGrenade stays as the template, and mEquipGrenade is the copy that gets armed,
        // thrown or destroyed; a new copy is made from the template for each throw.
        mEquipGrenade = Instantiate(mBaseGrenade, transform);
        mEquipGrenade.isOwnGrenade(isOwn);

        // MELEE
        m_CurrentMelee = SaveDataManager.getInstance().GetMeleeEquipment();
        mEquipMelee = Instantiate(GetCurrentBaseMelee(m_CurrentMelee), transform);
        mEquipMelee.isOwnMelee(isOwn);

        // SKIN
        m_CurrentSkin = SaveDataManager.getInstance().GetSkinEquipment();

        if (isOwn)
        {
            // The sight cone length follows the held gun's range, and only the local player drives
            // it.
            SightMeshGen.instance.MaxSightLength = mEquipGun.mMaxSightLength;            

            // The own player's hitbox goes on layer 12; remote players are placed on 15 or 9 when
            // their team arrives.
            mColliderHitbox.gameObject.layer = 12;

            // Queues every state field so the single EmitData below announces the complete player,
            // including the separate Change* equipment messages.
            SetEmitFlag(PLAYEREMITFLAG.EMIT_MOVEANGLE);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_POS);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_SIGHTANGLE);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_SPEED);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_TEAM);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_SCORE);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_GUN);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_ARMOR);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_MELEE);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_GRENADE);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_SKIN);
            
            
                        
            EmitData();
        }


        if (isOwn)
        {
            // Binds the on-screen buttons to this player's handlers. Plant and defuse map both
            // release and slide-off to the same up handler, so leaving the button also cancels.
            TorusGameManager.instance.mVirtual_GrenadeBtn.SetButtonEnterAction(OnGrenadeBtnAction);
            TorusGameManager.instance.mVirtual_MeleeBtn.SetButtonInAction(OnMeleeBtnAction);
            TorusGameManager.instance.mVirtual_ZoomFireBtn.SetButtonInAction(OnZoomFireBtnAction);


            TorusGameManager.instance.mVirtual_BombPlantBtn.SetButtonEnterAction(OnBombPlantBtn_Down);
            TorusGameManager.instance.mVirtual_BombPlantBtn.SetButtonUpAction(OnBombPlantBtn_Up);
            TorusGameManager.instance.mVirtual_BombPlantBtn.SetButtonExitAction(OnBombPlantBtn_Up);

            TorusGameManager.instance.mVirtual_BombDefuseBtn.SetButtonEnterAction(OnBombDefuseBtn_Down);
            TorusGameManager.instance.mVirtual_BombDefuseBtn.SetButtonUpAction(OnBombDefuseBtn_Up);
            TorusGameManager.instance.mVirtual_BombDefuseBtn.SetButtonExitAction(OnBombDefuseBtn_Up);

            // Touching the grenade stick re-arms aiming; releasing it sets m_isGrenadeThrow so the
            // next PlayerControlCheck step performs the throw.
            m_grenade_joystck.SetStickEnterAction(() => { m_isGrenadeThrow = false; });

            m_grenade_joystck.SetStickUpAction(() => { m_isGrenadeThrow = true; SwitchingGrenadeToCross_Joystick(); });
        }
        
        // InitData resets per-round flags and needs mMainGun and mBaseGrenade from above.
        InitData();
        EndGameResetData();

        anim_top.UserInfo = this;
        anim_bottom.UserInfo = this;

        // Starts with a 3-second window without a hitbox; see ExecuteAfterHitbox.
        StartCoroutine(ExecuteAfterHitbox());

        if (SaveDataManager.getInstance().GetNicknameMark() == 1 && isOwn == true)
        {
            TorusGameManager.instance.mNickMark.AddUser(this);
        }

        // When the room reports that joining is allowed mid-game, the player may start as an
        // observer; see FirstJoinRoomObserverMode.
        if(TorusNetworkManager.instance.IsIntrudeble == 1)
        {
            FirstJoinRoomObserverMode();
        }
    }

    /// <summary>
    /// Applies only in mode 1 to the own player when someone else is already in the room. It marks
    /// the player dead, switches the UI to observing and sends "revive" = true so the others also
    /// treat this player as dead for the round.
    /// </summary>
    public void FirstJoinRoomObserverMode()
    {
        if (isMode != 1)
        {
            return;
        }

        if(TorusGameManager.instance.mPlayerManagerDic.Count > 1 && isOwn)
        {
            isDead = true;
            UICtroller.instance.ObserverModeOn();
            TorusGameManager.instance.Observe();
            SetEmitFlag(PLAYEREMITFLAG.EMIT_REVIVE);
            EmitData();
        }
    }
    /// <summary>
    /// Clears per-round action flags, bomb timers and the kill streak, and refills grenades.
    /// Without a grenade template the count falls back to 1. For the own player it also rebuilds
    /// the sight mesh and shows the HP as a whole number.
    /// </summary>
    public void InitData()
    {
        isGrenade = false;
        isAttack = false;
        isDead = false;
        isZoom = false;
        isPlant = false;

        mKillFlag = false;
        mKillTimer = 2.5f;
        mKillCount = 0;

        resetbomb();

        if (mBaseGrenade != null)
        {
            isUsableGrenadeCount = mBaseGrenade.mUsableCount;
        }
        else
        {
            isUsableGrenadeCount = 1;
        }

        // Enables the zoom button only for an SR main gun.
        ZoomAvailable();
        
        if (isOwn)
        {
            SightMeshGen.instance.SetSightMesh(this);            
            mHpText.SetText(((int)HP).ToString());
        }
    }

    /// <summary>
    /// Clears the match statistics used for gold in Calculator; MyPoint and Score are not touched
    /// here.
    /// </summary>
    public void EndGameResetData()
    {
        MyKillScore = 0;
        MyDeathScore = 0;
        MyTotalDamage = 0;
        MyWinScore = 0;
    }

    /// <summary>
    /// Fire button shown while zoomed (ZoomOn enables it). It does nothing for a remote player,
    /// while a grenade is held or while dead.
    /// </summary>
    void OnZoomFireBtnAction()
    {
        if (!isOwn)
        {
            return;
        }

        if (isGrenade)
        {
            return;
        }

        if (!isDead)
        {
            fire();
        }
    }

    /// <summary>
    /// Starts a melee swing when the player is idle: no swing, grenade, plant or defuse in
    /// progress, alive, and the melee weapon is not busy. Any reload is cancelled first, and the
    /// other clients are told through a "MeleeAttack" message.
    /// </summary>
    void OnMeleeBtnAction()
    {
        if (!isOwn)
        {
            return;
        }

        if (isAttack)
        {
            return;
        }

        if (isDead)
        {
            return;
        }

        if (isGrenade)
        {
            return;
        }

        if (isBomb)
        {
            return;
        }

        if (isDefuse)
        {
            return;
        }

        if (isOwn)
        {
            if (mEquipMelee.isBusy)
            {
                return;
            }
            mEquipGun.ReloadStop();
            StartCoroutine(MeleeAttackOnOff());
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("id", TorusNetworkManager.instance.mMySocketID);
            // JObject.ToString gives indented text. Removing "\r\n  " and turning "\r\n}" into "}"
            // makes it one line: "{\r\n  \"id\": \"a1\"\r\n}" becomes "{\"id\": \"a1\"}". Every
            // emitter in this class repeats this step.
            string data = json.ToString().Replace("\r\n  ", string.Empty);
            data = data.Replace("\r\n}", "}");

            TorusNetworkManager.instance.EmitJson("MeleeAttack", data);
        }
    }

    /// <summary>
    /// Entry point for a remote player's swing; it runs the same timing without touching the local
    /// cooldown button.
    /// </summary>
    public void MeleeAttackAnimStart()
    {
        StartCoroutine(EnemyMeleeAttackOnOff());
    }

    /// <summary>
    /// Holds isAttack for 0.2 + 0.24 s, which blocks other actions and running animations. After
    /// the 0.2 s wind-up the weapon's attack starts unless it is already busy, and the melee
    /// button's cooldown starts only when the swing ends.
    /// </summary>
    IEnumerator MeleeAttackOnOff()
    {
        isAttack = true;
        SetRandomMeleeMotion();

        yield return new WaitForSeconds(0.2f);
        if (!mEquipMelee.isBusy)
        {
            mEquipMelee.StartAttack();         
        }

        yield return new WaitForSeconds(0.24f);
        TorusGameManager.instance.mVirtual_MeleeBtn.SetCoolDown(mEquipMelee.mDelay);

        isAttack = false;
    }

    /// <summary>
    /// Same timing as MeleeAttackOnOff but without the cooldown button, because the swing belongs
    /// to another client.
    /// </summary>
    IEnumerator EnemyMeleeAttackOnOff()
    {
        isAttack = true;
        SetRandomMeleeMotion();

        yield return new WaitForSeconds(0.2f);
        if (!mEquipMelee.isBusy)
        {
            mEquipMelee.StartAttack();
        }

        yield return new WaitForSeconds(0.24f);

        isAttack = false;
    }

    void SetRandomMeleeMotion()
    {
        // The integer overload of Random.Range excludes its upper bound, so motion is 0, 1 or 2
        // and one of the three branches always runs.
        int motion = UnityEngine.Random.Range(0, 3);

        if (motion == 0)
        {
            anim_top.SetMeleeAttack1();
            anim_bottom.SetBreathe_Bottom();
        }
        else if (motion == 1)
        {
            anim_top.SetMeleeAttack2();
            anim_bottom.SetBreathe_Bottom();
        }
        else if (motion == 2)
        {
            anim_top.SetMeleeAttack3();
            anim_bottom.SetBreathe_Bottom();
        }
    }

    /// <summary>
    /// Toggles grenade aiming. A press while idle swaps the aim stick for the grenade stick, makes
    /// an inactive grenade copy and sends "ReadyGrenade" with ready true. A press while already
    /// holding one restores the aim stick, destroys the copy and sends ready false. Presses are
    /// ignored with no grenades left, while dead, swinging, reloading, planting, defusing, or
    /// during the 1 s after a throw.
    /// </summary>
    void OnGrenadeBtnAction()
    {
        if (isUsableGrenadeCount <= 0)
        {
            return;
        }
        if (isDead)
        {
            return;
        }
        if (isAttack)
        {
            return;
        }
        if (mEquipGun.isReloading())
        {
            return;
        }
        if (isBomb)
        {
            return;
        }

        if (isDefuse)
        {
            return;
        }

        // Set when a throw starts and cleared by GrenadeDelay one second later.
        if (m_isGrenadeDelayCheck)
        {
            return;
        }

        if (isOwn)
        {
            if (isGrenade == true)
            {
                SwitchingGrenadeToCross_Joystick();
                mEquipGun.ReloadStop();

                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json.Add("id", TorusNetworkManager.instance.mMySocketID);
                json.Add("x", m_DirectionVec.x);
                json.Add("y", m_DirectionVec.y);
                json.Add("ready", false);
                json.Add("throw", false);
                string data = json.ToString().Replace("\r\n  ", string.Empty);
                data = data.Replace("\r\n}", "}");

                TorusNetworkManager.instance.EmitJson("ReadyGrenade", data);
                if (mEquipGrenade != null)
                {
                    Destroy(mEquipGrenade.gameObject);
                }
                isGrenade = false;
            }
            else
            {
                SwitchingCrossToGrenade_Joystick();
                mEquipGun.ReloadStop();
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json.Add("id", TorusNetworkManager.instance.mMySocketID);
                json.Add("x", m_DirectionVec.x);
                json.Add("y", m_DirectionVec.y);
                json.Add("ready", true);
                json.Add("throw", false);
                string data = json.ToString().Replace("\r\n  ", string.Empty);
                data = data.Replace("\r\n}", "}");

                TorusNetworkManager.instance.EmitJson("ReadyGrenade", data);

                // Created at the player's position and kept inactive until the grenade stick is
                // touched; PlayerControlCheck then shows it and plays the pin sound.
                mEquipGrenade = Instantiate(mBaseGrenade, transform.position, Quaternion.Euler(Vector3.zero), transform);
                mEquipGrenade.gameObject.SetActive(false);
                mEquipGrenade.isOwnGrenade(isOwn);

                isGrenade = true;
                anim_top.SetThrow_Start(mEquipGun.mGunType);
            }
        }

    }

    /// <summary>
    /// Starts planting when no bomb exists yet under the Bombs container. Setting isBomb makes
    /// Update call PlantBombSite each frame; the server is told with "PlantingBomb" status true,
    /// and the progress bar, loop sound and kneel animation start.
    /// </summary>
    void OnBombPlantBtn_Down()
    {
        if(isDead)
        {
            return;
        }
        if (isAttack)
        {
            return;
        }
        if (mEquipGun.isReloading())
        {
            return;
        }

        if (isGrenade)
        {
            return;
        }
        if (isPlant)
        {
            return;
        }

        if(isOwn)
        {
            if(TorusGameManager.instance.Bombs.transform.childCount <= 0)
            {
                isBomb = true;
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json.Add("id", TorusNetworkManager.instance.mMySocketID);
                json.Add("posX", transform.position.x);
                json.Add("posY", transform.position.y);
                json.Add("status", isBomb);
                string data = json.ToString().Replace("\r\n  ", string.Empty);
                data = data.Replace("\r\n}", "}");

                Debug.Log(data);

                TorusNetworkManager.instance.EmitJson("PlantingBomb", data);
                TorusGameManager.instance.Progress.SetActive(true);
                SoundManager.instance.PlayFXSound(mAudio, mBombSound[0]);
                anim_top.SetPlantBomb(mEquipGun.mGunType);
                anim_bottom.SetPlantBomb_Bottom();
            }
        }
    }

    /// <summary>
    /// Cancels planting with the same guards as the press. bombTime is reset, so a new press starts
    /// again from 0 s, and "PlantingBomb" status false is sent. While isPlant is set the guard
    /// returns early, so the completed plant is not reported as a cancel.
    /// </summary>
    void OnBombPlantBtn_Up()
    {
        if (isDead)
        {
            return;
        }
        if (isAttack)
        {
            return;
        }
        if (mEquipGun.isReloading())
        {
            return;
        }

        if (isGrenade)
        {
            return;
        }
        if (isPlant)
        {
            return;
        }

        if (isOwn)
        {
            {
                isBomb = false;
                bombTime = 0f;
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json.Add("id", TorusNetworkManager.instance.mMySocketID);
                json.Add("posX", transform.position.x);
                json.Add("posY", transform.position.y);
                json.Add("status", isBomb);
                string data = json.ToString().Replace("\r\n  ", string.Empty);
                data = data.Replace("\r\n}", "}");

                Debug.Log(data);

                TorusNetworkManager.instance.EmitJson("PlantingBomb", data);
                TorusGameManager.instance.Progress.SetActive(false);
                SoundManager.instance.StopFXSound(mAudio);
                anim_top.SetPlantBomb_End(mEquipGun.mGunType);
                anim_bottom.SetPlantBomb_End_Botton();
            }
        }
    }

    /// <summary>
    /// Starts defusing. Setting isDefuse makes Update call DefuseBombSite each frame;
    /// "DefusingBomb" status true is sent and the progress bar and loop sound start.
    /// </summary>
    void OnBombDefuseBtn_Down()
    {
        if (isAttack)
        {
            return;
        }
        if (isDead)
        {
            return;
        }
        if (isGrenade)
        {
            return;
        }
        if (mEquipGun.isReloading())
        {
            return;
        }

        if (isOwn)
        {
            isDefuse = true;
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("id", TorusNetworkManager.instance.mMySocketID);
            json.Add("posX", transform.position.x);
            json.Add("posY", transform.position.y);
            json.Add("status", isDefuse);
            string data = json.ToString().Replace("\r\n  ", string.Empty);
            data = data.Replace("\r\n}", "}");

            Debug.Log(data);

            TorusNetworkManager.instance.EmitJson("DefusingBomb", data);
            TorusGameManager.instance.Progress.SetActive(true);
            SoundManager.instance.PlayFXSound(mAudio, mBombSound[1]);
            anim_top.SetPlantBomb(mEquipGun.mGunType);
            anim_bottom.SetPlantBomb_Bottom();
        }
    }

    /// <summary>
    /// Cancels defusing with no state guards, so it also runs when called through deathtobomb after
    /// death; defuseTime restarts at 0.
    /// </summary>
    void OnBombDefuseBtn_Up()
    {
        if (isOwn)
        {
            isDefuse = false;
            defuseTime = 0f;
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("id", TorusNetworkManager.instance.mMySocketID);
            json.Add("posX", transform.position.x);
            json.Add("posY", transform.position.y);
            json.Add("status", isDefuse);
            string data = json.ToString().Replace("\r\n  ", string.Empty);
            data = data.Replace("\r\n}", "}");

            Debug.Log(data);

            TorusNetworkManager.instance.EmitJson("DefusingBomb", data);
            TorusGameManager.instance.Progress.SetActive(false);
            SoundManager.instance.StopFXSound(mAudio);
            anim_top.SetPlantBomb_End(mEquipGun.mGunType);
            anim_bottom.SetPlantBomb_End_Botton();
        }
    }

    /// <summary>
    /// Clears the plant and defuse state locally without sending anything. PlayerControlCheck calls
    /// it whenever a stick is used, so moving or aiming interrupts a plant or defuse in progress.
    /// </summary>
    public void resetbomb()
    {
        isBomb = false;
        bombTime = 0f;
        isDefuse = false;
        defuseTime = 0f;
        TorusGameManager.instance.Progress.SetActive(false);
    }

    /// <summary>
    /// Death-time cleanup: clears both timers, triggers the up action of the plant and defuse
    /// buttons, and disables both.
    /// </summary>
    public void deathtobomb()
    {
        isBomb = false;
        bombTime = 0f;
        isDefuse = false;
        defuseTime = 0f;
        TorusGameManager.instance.mVirtual_BombPlantBtn.Call_Action_Up();
        TorusGameManager.instance.mVirtual_BombPlantBtn.SetAvailable(false);
        TorusGameManager.instance.mVirtual_BombDefuseBtn.Call_Action_Up();
        TorusGameManager.instance.mVirtual_BombDefuseBtn.SetAvailable(false);
        TorusGameManager.instance.Progress.SetActive(false);
    }

    /// <summary>
    /// Advances the plant or defuse timers for the own living player once per rendered frame;
    /// nothing runs while the result screen is active.
    /// </summary>
    void Update()
    {
        if(isOwn == false)
        {
            return;
        }

        if(AllSceneManager.instance.isGameResulting)
        {
            return;
        }

        if(isDead)
        {
            return;
        }

        if(isBomb == true)
        {
            PlantBombSite();
        }

        if(isDefuse == true)
        {
            DefuseBombSite();
        }
    }

    /// <summary>
    /// Advances the plant timer. Once isPlant is true (set by PlantedBomb), the first branch ends
    /// the kneel state and sends "PlantingBomb" status false. Otherwise time accumulates, and from
    /// 5 s on "PlantedBomb" is sent with the player's position. For example, at 60 frames per
    /// second the threshold is reached after about 300 frames.
    /// </summary>
    void PlantBombSite()
    {
        if (isPlant == true)
        {
            isBomb = false;
            bombTime = 0f;
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("id", TorusNetworkManager.instance.mMySocketID);
            json.Add("posX", transform.position.x);
            json.Add("posY", transform.position.y);
            json.Add("status", isBomb);
            string data = json.ToString().Replace("\r\n  ", string.Empty);
            data = data.Replace("\r\n}", "}");

            Debug.Log(data);

            TorusNetworkManager.instance.EmitJson("PlantingBomb", data);
            TorusGameManager.instance.Progress.SetActive(false);
            SoundManager.instance.StopFXSound(mAudio);
            anim_top.SetPlantBomb_End(mEquipGun.mGunType);
            anim_bottom.SetPlantBomb_End_Botton();
        }
        else
        {
            bombTime += Time.deltaTime;
            TorusGameManager.instance.UpdateProgressbar(5f, bombTime);

            if (bombTime >= 5f)
            {
                if (isPlant)
                {
                    return;
                }
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json.Add("id", TorusNetworkManager.instance.mMySocketID);
                json.Add("posX", transform.position.x);
                json.Add("posY", transform.position.y);
                json.Add("status", isBomb);
                string data = json.ToString().Replace("\r\n  ", string.Empty);
                data = data.Replace("\r\n}", "}");

                Debug.Log(data);

                TorusNetworkManager.instance.EmitJson("PlantedBomb", data);
                TorusGameManager.instance.UpdateProgressbar(5f, 5f);
                TorusGameManager.instance.Progress.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Advances the defuse timer. At 5 s it sends "DefusedBomb" and clears isDefuse, so Update
    /// stops calling this and the message goes out once per completed defuse.
    /// </summary>
    void DefuseBombSite()
    {

        defuseTime += Time.deltaTime;
        TorusGameManager.instance.UpdateProgressbar(5f, defuseTime);

        if (defuseTime >= 5f)
        {
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("id", TorusNetworkManager.instance.mMySocketID);
            json.Add("posX", transform.position.x);
            json.Add("posY", transform.position.y);
            json.Add("status", isBomb);
            string data = json.ToString().Replace("\r\n  ", string.Empty);
            data = data.Replace("\r\n}", "}");

            Debug.Log(data);

            TorusNetworkManager.instance.EmitJson("DefusedBomb", data);
            TorusGameManager.instance.UpdateProgressbar(5f, 5f);
            TorusGameManager.instance.Progress.SetActive(false);
            isDefuse = false;
        }
    }

    /// <summary>
    /// Own player's per-physics-step input handler, called through ControlAction. Zoomed, the move
    /// stick only turns the view. Otherwise the move stick sets direction and speed, the aim stick
    /// overrides facing, and the grenade stick aims and throws. Changes are queued as emit flags
    /// and flushed by one EmitData at the end of the step.
    /// </summary>
    void PlayerControlCheck()
    {       
        if(isZoom == true)
        {
            
            if (m_joystick.isJoystickTouch())
            {
                // Direction from child 2 of this object toward the zoom target. Atan2 returns
                // degrees counter-clockwise from +x.
                Vector3 View_vector = ZoomTarget.position - gameObject.transform.GetChild(2).transform.position;
                float View_Angle = Mathf.Atan2(View_vector.y, View_vector.x) * Mathf.Rad2Deg;
                // A target closer than 1 unit leaves the rotation unchanged.
                if (Vector3.Distance(ZoomTarget.position, gameObject.transform.position) >= 1f)
                {
                    m_PlayerTransform.localRotation = Quaternion.AngleAxis(View_Angle - 90f, Vector3.forward);
                }
                // eulerAngles.z lies in 0 to 360, so |z − 360| is 360 − z, the clockwise angle
                // this class uses. For example, z = 90 gives 270.
                m_LocalSightAngle = m_PlayerTransform.eulerAngles.z - 360f;
                m_LocalSightAngle = Mathf.Abs(m_LocalSightAngle);



                // Converts Atan2's counter-clockwise-from-right angle to clockwise-from-up: 90 −
                // angle. A target straight to the right (0°) gives 90, and Vector2FromAngle(90) is
                // (1, 0). The value is then rounded to m_AngleDirCount.
                m_MoveAngle = ((int)View_Angle - 90) * -1;
                m_MoveAngle += m_AngleDirCount / 2;
                m_MoveAngle /= m_AngleDirCount;
                m_MoveAngle *= m_AngleDirCount;

                // Only an actual change is sent, and every fifth change also resends the position
                // to correct the remote copy's drift.
                if (m_PrevMoveAngle != m_MoveAngle)
                {
                    m_PrevMoveAngle = m_MoveAngle;

                    mAngleCount++;

                    if (mAngleCount >= 5)
                    {
                        mAngleCount = 0;
                        SetEmitFlag(PLAYEREMITFLAG.EMIT_POS);
                    }

                    SetEmitFlag(PLAYEREMITFLAG.EMIT_MOVEANGLE);
                }
                resetbomb();
            }
            // Zoomed mode sends its queued changes here, because the branch below is skipped.
            EmitData();
        }
        else
        {
            if (m_joystick.isJoystickTouch())
            {
                // Takes the drag angle, rounds it the same way as the zoom path, and reuses it as
                // the facing unless the aim stick overrides it below.
                m_MoveAngle = (int)m_joystick.GetJoystickDragAngle();
                m_MoveAngle += m_AngleDirCount / 2;
                m_MoveAngle /= m_AngleDirCount;
                m_MoveAngle *= m_AngleDirCount;

                if (m_PrevMoveAngle != m_MoveAngle)
                {
                    m_PrevMoveAngle = m_MoveAngle;

                    mAngleCount++;

                    if (mAngleCount >= 5)
                    {
                        mAngleCount = 0;
                        SetEmitFlag(PLAYEREMITFLAG.EMIT_POS);
                    }

                    SetEmitFlag(PLAYEREMITFLAG.EMIT_MOVEANGLE);
                }

                m_LocalSightAngle = m_MoveAngle;

                m_MoveVec = Vector2FromAngle(m_MoveAngle);
                m_DirectionVec = Vector2FromAngle(m_MoveAngle);

                // Runs at 3 only when m_joystick reports GetJoystickDragisExit, the gun is not
                // reloading and the aim stick is idle; in every other moving case the speed is
                // 1.5.
                if (m_joystick.GetJoystickDragisExit())
                {
                    if (mEquipGun.isReloading() || m_cross.isJoystickTouch())
                    {
                        m_CurrentMoveSpeed = 1.5f;
                    }
                    else
                    {
                        m_CurrentMoveSpeed = 3f;
                    }
                }
                else
                {
                    m_CurrentMoveSpeed = 1.5f;
                }
                resetbomb();
            }
            else
            {
                // With the move stick released the player stands still; the change to 0 is sent by
                // the speed check further down.
                m_CurrentMoveSpeed = 0;
            }

            // Aiming overrides the facing with the aim stick's exact angle, sends a rounded copy
            // when it changes, shows the aim line at the gun's range, and forces walking speed 1
            // while moving.
            if (m_cross.isJoystickTouch())
            {
                m_LocalSightAngle = m_cross.GetJoystickDragAngle();

                m_EmitSightAngle = (int)m_cross.GetJoystickDragAngle();
                m_EmitSightAngle += m_AngleDirCount / 2;
                m_EmitSightAngle /= m_AngleDirCount;
                m_EmitSightAngle *= m_AngleDirCount;

                if (m_PrevEmitSightAngle != m_EmitSightAngle)
                {
                    m_PrevEmitSightAngle = m_EmitSightAngle;
                    SetEmitFlag(PLAYEREMITFLAG.EMIT_SIGHTANGLE);
                }




                m_DirectionVec = Vector2FromAngle(m_LocalSightAngle);

                if (isOwn)
                {
                    mAimLine.SetAngleNDistance(m_cross.GetJoystickDragAngle(), mEquipGun.mShootRange);
                    if (!mAimLine.gameObject.activeSelf)
                    {
                        mAimLine.gameObject.SetActive(true);
                    }
                }


                if (m_joystick.isJoystickTouch())
                {
                    m_CurrentMoveSpeed = 1f;
                    // Picks the sideways leg animation when the move and aim directions differ by
                    // a quarter turn; see ViewAndCrossRadius.
                    if (ViewAndCrossRadius(m_joystick.GetJoystickDragAngle(), m_cross.GetJoystickDragAngle()))
                    {
                        anim_bottom.SetWalking_Side_Bottom();
                    }
                    else
                    {
                        anim_bottom.SetWalking_Bottom();
                    }
                }
                else
                {
                    m_CurrentMoveSpeed = 0;
                    anim_bottom.SetBreathe_Bottom();
                }
                resetbomb();
            }
            else
            {
                if(isOwn)
                {
                    if (mAimLine.gameObject.activeSelf)
                    {
                        mAimLine.gameObject.SetActive(false);
                    }
                }
            }

            // Sends speed only when it differs from the last value set here.
            if (m_PrevMoveSpeed != m_CurrentMoveSpeed)
            {
                m_PrevMoveSpeed = m_CurrentMoveSpeed;
                SetEmitFlag(PLAYEREMITFLAG.EMIT_SPEED);
            }

            // The sight angle runs clockwise while Unity's z rotation runs counter-clockwise, so
            // the angle is negated.
            m_PlayerTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -m_LocalSightAngle));

            // Animation Split Factory
            if (m_joystick.isJoystickTouch())
            {
                // Upper-body animations are skipped while grenade, melee or aiming own the upper
                // body. The leg animation changes only when the aim stick is idle, because the
                // aiming branch above already set it.
                if (m_CurrentMoveSpeed >= 3f)
                {
                    if (isGrenade == false && isAttack == false && m_cross.isJoystickTouch() == false)
                    {
                        anim_top.SetRunning(mEquipGun.mGunType);
                    }

                    if (m_cross.isJoystickTouch() == false)
                    {
                        anim_bottom.SetRunning_Bottom();
                    }
                }
                else if (m_CurrentMoveSpeed >= 1f)
                {
                    if (isAimStyle == 0)
                    {
                        if (isGrenade == false && isAttack == false && m_cross.GetJoystickDragisExit() == false)
                        {
                            anim_top.SetWalking(mEquipGun.mGunType);
                        }

                        if (m_cross.isJoystickTouch() == false)
                        {
                            anim_bottom.SetWalking_Bottom();
                        }
                    }
                    else
                    {
                        if (isGrenade == false && isAttack == false && m_cross.isJoystickTouch() == false)
                        {
                            anim_top.SetWalking(mEquipGun.mGunType);
                        }

                        if (m_cross.isJoystickTouch() == false)
                        {
                            anim_bottom.SetWalking_Bottom();
                        }
                    }
                }

                // With speed 3 and a 0.02 s physics step this is 0.06 units per step, so the
                // 5-unit position resend comes after 84 steps.
                Vector2 move_bound = m_MoveVec * m_CurrentMoveSpeed * Time.deltaTime;

                mMoveDistance += move_bound.magnitude;

                if (mMoveDistance >= 5f)
                {
                    mMoveDistance = 0f;
                    SetEmitFlag(PLAYEREMITFLAG.EMIT_POS);
                }

                CharacterMove(move_bound);
            }
            else
            {
                // Standing still: legs breathe, and the upper body breathes only when no plant,
                // defuse, grenade, melee or reload animation owns it.
                m_CurrentMoveSpeed = 0f;
                anim_bottom.SetBreathe_Bottom();
                if (isAimStyle == 0)
                {
                    if (m_cross.isJoystickTouch())
                    {
                        if (m_cross.GetJoystickDragisExit() == false && isBomb == false && isDefuse == false)
                        {
                            if (isGrenade == false && isAttack == false && isReload == false)
                            {
                                anim_top.SetBreathe(mEquipGun.mGunType);
                            }
                        }
                    }
                    else
                    {
                        if(isBomb == false && isDefuse == false && isGrenade == false && isAttack == false && isReload == false)
                        {
                            anim_top.SetBreathe(mEquipGun.mGunType);
                        }
                    }
                }
                else
                {
                    if (m_cross.isJoystickTouch() == false)
                    {
                        if(isBomb == false && isDefuse == false && isGrenade == false && isAttack == false && isReload == false)
                        {
                            anim_top.SetBreathe(mEquipGun.mGunType);
                        }
                    }
                }
            }

            // Grenade
            if (isGrenade)
            {
                // While the grenade stick is held, facing follows it and the grenade sits at the
                // player. The first touch shows it with the pin sound. Its flight direction stays
                // fixed once the throw is triggered.
                if (mEquipGrenade != null)
                {
                    if (m_grenade_joystck.isJoystickTouch())
                    {
                        m_LocalSightAngle = m_grenade_joystck.GetJoystickDragAngle();

                        m_EmitSightAngle = (int)m_grenade_joystck.GetJoystickDragAngle();
                        m_EmitSightAngle += m_AngleDirCount / 2;
                        m_EmitSightAngle /= m_AngleDirCount;
                        m_EmitSightAngle *= m_AngleDirCount;

                        if (m_PrevEmitSightAngle != m_EmitSightAngle)
                        {
                            m_PrevEmitSightAngle = m_EmitSightAngle;
                            SetEmitFlag(PLAYEREMITFLAG.EMIT_SIGHTANGLE);
                        }

                        m_DirectionVec = Vector2FromAngle(m_LocalSightAngle);
                        resetbomb();

                        m_GrenadeVec = m_DirectionVec;

                        if (mEquipGrenade.gameObject.activeSelf == false)
                        {
                            mEquipGrenade.gameObject.SetActive(true);
                            mEquipGrenade.SetPinSound();
                        }

                        if (m_isGrenadeThrow == false)
                        {
                            mEquipGrenade.mMoveDirection = m_GrenadeVec;
                        }

                        mEquipGrenade.gameObject.transform.position = gameObject.transform.position;
                    }
                    if (m_PrevMoveSpeed != m_CurrentMoveSpeed)
                    {
                        m_PrevMoveSpeed = m_CurrentMoveSpeed;
                        SetEmitFlag(PLAYEREMITFLAG.EMIT_SPEED);
                    }

                    m_PlayerTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -m_LocalSightAngle));

                    // The throw: the grenade is reparented to the pool, and its range is the
                    // stick's release length times 4 (0.5 gives 2 units). The throw is sent with
                    // its fuse delay, one grenade is used up, and GrenadeDelay unlocks the button
                    // after 1 s.
                    if (m_isGrenadeThrow)
                    {
                        m_isGrenadeDelayCheck = true;
                        GrenadeSoundType(mEquipGrenade.mType);
                        mEquipGrenade.StartThrow();
                        SwitchingGrenadeToCross_Joystick();

                        if (mEquipGrenade != null)
                        {
                            if (mEquipGrenade.gameObject.activeSelf == false)
                            {
                                mEquipGrenade.gameObject.SetActive(true);
                                mEquipGrenade.SetPinSound();
                            }

                            mEquipGrenade.gameObject.transform.parent = m_bullet_pool;

                            mEquipGrenade.mShootRange = m_grenade_joystck.GetJoystickExitLengthNormal() * 4f;

                            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                            json.Add("id", TorusNetworkManager.instance.mMySocketID);
                            json.Add("x", mEquipGrenade.mMoveDirection.x);
                            json.Add("y", mEquipGrenade.mMoveDirection.y);
                            json.Add("posX", transform.position.x);
                            json.Add("posY", transform.position.y);
                            json.Add("time", mEquipGrenade.mDelay);
                            json.Add("range", mEquipGrenade.mShootRange);
                            json.Add("ready", true);
                            json.Add("throw", true);
                            string data = json.ToString().Replace("\r\n  ", string.Empty);
                            data = data.Replace("\r\n}", "}");

                            TorusNetworkManager.instance.EmitJson("ThrowGrenade", data);
                            isUsableGrenadeCount--;
                            m_isGrenadeThrow = false;
                        }

                        anim_top.SetThrow_End(mEquipGun.mGunType);
                        anim_bottom.SetThrow_End_Bottom();
                        StartCoroutine(GrenadeDelay());
                    }
                }
                else
                {
                    // Returns before firing and EmitData while the aim stick is still shown, so
                    // this step's queued flags wait for the next step.
                    if (m_cross.gameObject.activeSelf)
                    {
                        return;
                    }


                    // The held grenade is gone while isGrenade is still set: a zero-time
                    // "ThrowGrenade" is sent, one grenade is used up and the aim stick returns.
                    Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                    json.Add("id", TorusNetworkManager.instance.mMySocketID);
                    json.Add("x", mEquipGrenade.mMoveDirection.x);
                    json.Add("y", mEquipGrenade.mMoveDirection.y);
                    json.Add("posX", transform.position.x);
                    json.Add("posY", transform.position.y);
                    json.Add("time", 0f);
                    json.Add("range", mEquipGrenade.mShootRange);
                    json.Add("ready", true);
                    json.Add("throw", true);
                    string data = json.ToString().Replace("\r\n  ", string.Empty);
                    data = data.Replace("\r\n}", "}");

                    TorusNetworkManager.instance.EmitJson("ThrowGrenade", data);
                    anim_top.SetThrow_End(mEquipGun.mGunType);
                    anim_bottom.SetThrow_End_Bottom();
                    StartCoroutine(GrenadeDelay());
                    isUsableGrenadeCount--;
                    SwitchingGrenadeToCross_Joystick();
                }
            }

            
            // Style 0 fires on the aim stick's GetJoystickDragisExit signal; other styles fire
            // every step the stick is touched. fire() itself handles the magazine and reload.
            if (isAimStyle == 0)
            {
                if (m_cross.GetJoystickDragisExit())
                {
                    fire();
                }
            }
            else
            {
                if (m_cross.isJoystickTouch())
                {
                    fire();
                }
            }

            // Flushes everything queued during this step as one message.
            EmitData();
        }
    }

    /// <summary>
    /// Keeps the grenade state and the button lock for 1 s after a throw, so the throw animation
    /// can finish before another grenade or melee is allowed.
    /// </summary>
    IEnumerator GrenadeDelay()
    {
        yield return new WaitForSeconds(1f);
        isGrenade = false;
        m_isGrenadeDelayCheck = false;
    }

    


    /// <summary>
    /// OR-ing means setting the same flag several times before EmitData still sends the field once.
    /// </summary>
    public void SetEmitFlag(PLAYEREMITFLAG flag)
    {
        mEmitFlag |= flag;
    }

    public bool EmitFlagCheck(PLAYEREMITFLAG flag)
    {
        return (mEmitFlag & flag) == 0 ? false : true;
    }

    /// <summary>
    /// Sends a full snapshot addressed to a newly joined user with "joinid", followed by separate
    /// gun, grenade, melee and skin messages. Only the host adds the team scores, swapped so
    /// "redteam" always holds team 1's score: a host on team 2 with MyTeam 3 and OtherTeam 5 sends
    /// redteam 5 and blueteam 3.
    /// </summary>
    public void EmitToJoinUser(string joinid)
    {
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("speed", m_CurrentMoveSpeed);
        json.Add("angle", m_MoveAngle);
        json.Add("sightangle", m_EmitSightAngle);
        json.Add("x", m_CurrentPosition.x);
        json.Add("y", m_CurrentPosition.y);
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("joinid", joinid);
        json.Add("hp", HP);
        json.Add("score", Score);
        json.Add("armor", Armor);
        json.Add("kill", MyKillScore);
        json.Add("death", MyDeathScore);
        if (isMyTeamNum != 0)
        {
            json.Add("team", isMyTeamNum);

            if (TorusNetworkManager.instance.mMyHost)
            {
                if (isMode == 0)
                {
                    if (isMyTeamNum == 1)
                    {
                        json.Add("redteam", TorusGameManager.instance.mTeamDeathScoreMyTeam);
                        json.Add("blueteam", TorusGameManager.instance.mTeamDeathScoreOtherTeam);
                    }
                    else
                    {
                        json.Add("redteam", TorusGameManager.instance.mTeamDeathScoreOtherTeam);
                        json.Add("blueteam", TorusGameManager.instance.mTeamDeathScoreMyTeam);
                    }
                }
                else if (isMode == 1)
                {
                    if (isMyTeamNum == 1)
                    {
                        json.Add("redteam", TorusGameManager.instance.mBombMissionScoreMyTeam);
                        json.Add("blueteam", TorusGameManager.instance.mBombMissionScoreOtherTeam);
                    }
                    else
                    {
                        json.Add("redteam", TorusGameManager.instance.mBombMissionScoreOtherTeam);
                        json.Add("blueteam", TorusGameManager.instance.mBombMissionScoreMyTeam);
                    }
                }
            }
        }
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        Debug.Log(data);
        TorusNetworkManager.instance.EmitJson("PlayerTransformTarget", data);

        if (m_CurrentGun != null)
        {
            Newtonsoft.Json.Linq.JObject gunjson = new Newtonsoft.Json.Linq.JObject();
            gunjson.Add("id", TorusNetworkManager.instance.mMySocketID);
            gunjson.Add("gun", mMainGun.uuid);
            string gundata = gunjson.ToString().Replace("\r\n  ", string.Empty);
            gundata = gundata.Replace("\r\n}", "}");

            TorusNetworkManager.instance.EmitJson("ChangeGun", gundata);
        }

        if (m_CurrentGrenade != null)
        {
            Newtonsoft.Json.Linq.JObject grenadejson = new Newtonsoft.Json.Linq.JObject();
            grenadejson.Add("id", TorusNetworkManager.instance.mMySocketID);
            // Reports mEquipGrenade's uuid, so an armed or thrown copy must still be referenced
            // here.
            grenadejson.Add("grenade", mEquipGrenade.uuid);
            string grenadedata = grenadejson.ToString().Replace("\r\n  ", string.Empty);
            grenadedata = grenadedata.Replace("\r\n}", "}");

            TorusNetworkManager.instance.EmitJson("ChangeGrenade", grenadedata);
        }

        if(m_CurrentMelee != null)
        {
            Newtonsoft.Json.Linq.JObject meleejson = new Newtonsoft.Json.Linq.JObject();
            meleejson.Add("id", TorusNetworkManager.instance.mMySocketID);
            meleejson.Add("melee", mEquipMelee.uuid);
            string meleedata = meleejson.ToString().Replace("\r\n  ", string.Empty);
            meleedata = meleedata.Replace("\r\n}", "}");

            TorusNetworkManager.instance.EmitJson("ChangeMelee", meleedata);
        }

        if(m_CurrentSkin != null)
        {
            Newtonsoft.Json.Linq.JObject skinjson = new Newtonsoft.Json.Linq.JObject();
            skinjson.Add("id", TorusNetworkManager.instance.mMySocketID);
            skinjson.Add("skin", m_CurrentSkin);
            string skindata = skinjson.ToString().Replace("\r\n  ", string.Empty);
            skindata = skindata.Replace("\r\n}", "}");

            TorusNetworkManager.instance.EmitJson("ChangeSkin", skindata);
        }        
        
    }

    /// <summary>
    /// Turns each set flag into a field of mEmitJson. Equipment flags are sent as their own Change*
    /// messages instead. If any flag was set, the object goes out as "PlayerTransform" with this
    /// player's id, then both the object and the flags are cleared. Calls with nothing queued send
    /// nothing.
    /// </summary>
    public void EmitData()
    {
        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_SPEED))
        {
            mEmitJson.Add("speed", m_CurrentMoveSpeed);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_MOVEANGLE))
        {
            mEmitJson.Add("angle", m_MoveAngle);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_SIGHTANGLE))
        {
            mEmitJson.Add("sightangle", m_EmitSightAngle);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_POS))
        {
            mEmitJson.Add("x", m_CurrentPosition.x);
            mEmitJson.Add("y", m_CurrentPosition.y);
        }

        // The hit arrays hold every hit gathered by ShootAction or BombAction since the last send,
        // so one multi-pellet shot goes out as one message. They are embedded as text and cleared
        // afterwards.
        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_SHOOT))
        {
            mEmitJson.Add("hitx", mShootJson["hitx"].ToString());
            mEmitJson.Add("hity", mShootJson["hity"].ToString());

            if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_SHOOT_HIT))
            {
                mEmitJson.Add("hittarget", mShootJson["hittarget"].ToString());

                // Damage and pierce come from the last hit recorded, and mDamageJson is emptied so
                // they are not sent again.
                if (mDamageJson["damage"] != null)
                {
                    mEmitJson.Add("damage", mDamageJson["damage"].Value<string>());
                }
                if (mDamageJson["pierce"] != null)
                {
                    mEmitJson.Add("pierce", mDamageJson["pierce"].Value<string>());
                }

                mDamageJson.RemoveAll();
            }

            mShootJsonTarget.Clear();
            mShootJsonArrayX.Clear();
            mShootJsonArrayY.Clear();
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_HP))
        {
            mEmitJson.Add("hp", HP);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_TEAM))
        {
            mEmitJson.Add("team", isMyTeamNum);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_REVIVE))
        {
            // Carries isDead, so "revive" true means the player died and false means the player is
            // alive again; ReceiveMoveBehaviour reads it the same way.
            mEmitJson.Add("revive", isDead);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_SCORE))
        {
            mEmitJson.Add("score", Score);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_GUN))
        {
            SendMyWeapon(mMainGun.uuid);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_MELEE))
        {
            SendMyMelee(mEquipMelee.uuid);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_GRENADE))
        {
            SendMyGrenade(mEquipGrenade.uuid);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_SKIN))
        {
            SendMySkin(m_CurrentSkin);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_ARMOR))
        {
            mEmitJson.Add("armor", Armor);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_KILL))
        {
            mEmitJson.Add("kill", MyKillScore);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_DEATH))
        {
            mEmitJson.Add("death", MyDeathScore);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_GOLD))
        {
            mEmitJson.Add("gold", MyPoint);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_TIME))
        {
            mEmitJson.Add("time", TorusGameManager.instance.RoundToTimer);
        }

        if (EmitFlagCheck(PLAYEREMITFLAG.EMIT_BOMB))
        {
            if(BombObj != null)
            {
                mEmitJson.Add("bombX", BombObj.transform.position.x);
                mEmitJson.Add("bombY", BombObj.transform.position.y);
            }
        }

        // Any set bit makes the flag value positive, which triggers the send.
        if (mEmitFlag > 0)
        {
            mEmitJson.Add("id", TorusNetworkManager.instance.mMySocketID);

            string data = mEmitJson.ToString().Replace("\r\n  ", string.Empty);
            data = data.Replace("\r\n}", "}");
            // The hit arrays were added as strings of their indented text, so their line breaks
            // appear escaped. These replacements remove them: the string "[\r\n  1.5\r\n]" ends up
            // as "[1.5]" inside the message.
            data = data.Replace("\\r\\n}", "}");
            data = data.Replace("\\r\\n  ", string.Empty);
            data = data.Replace("\\r\\n]", "]");

            TorusNetworkManager.instance.EmitJson("PlayerTransform", data);

            mEmitJson.RemoveAll();
            mEmitFlag = PLAYEREMITFLAG.EMIT_NONE;
        }
    }

    /// <summary>
    /// Applies a "PlayerTransform" message to a remote player field by field, for the keys present.
    /// Speed and angles feed SocketControlCheck's movement, position snaps the transform, "team"
    /// sets layer and lists, "revive" toggles death, and the score keys update shared totals from
    /// the local player's point of view.
    /// </summary>
    public void ReceiveMoveBehaviour(Newtonsoft.Json.Linq.JObject data)
    {
        if (data["speed"] != null)
        {
            m_CurrentMoveSpeed = data["speed"].Value<float>();
            m_PrevMoveSpeed = m_CurrentMoveSpeed;
        }

        if (data["angle"] != null)
        {

            // An angle alone also sets the facing, so a remote player faces where it walks; when
            // "sightangle" is in the same message it is read next and wins.
            m_MoveAngle = data["angle"].Value<int>();
            m_PrevMoveAngle = m_MoveAngle;
            m_EmitSightAngle = m_MoveAngle;
            m_LocalSightAngle = m_EmitSightAngle;
        }

        if (data["sightangle"] != null)
        {
            m_EmitSightAngle = data["sightangle"].Value<int>();
            m_LocalSightAngle = m_EmitSightAngle;
        }

        if (data["x"] != null)
        {
            // "x" and "y" are always sent together, so "y" is read whenever "x" is present.
            m_CurrentPosition.x = data["x"].Value<float>();
            m_CurrentPosition.y = data["y"].Value<float>();
            transform.localPosition = m_CurrentPosition;
        }

        if (data["hp"] != null)
        {
            // Subtracts 100 minus the received value from local HP: with local HP 100 and a
            // received 70, HP becomes 70.
            float diff = 100f - data["hp"].Value<float>();
            HP -= diff;

        }

        if (data["team"] != null)
        {
            if (data["team"].Value<int>() != 0)
            {
                // Players on the local player's team get the ally marker and hitbox layer 15 and
                // join the ally list; others get layer 9 and the enemy list. Team 0 gets layer 9
                // without joining a list. The skin is re-equipped only for a nonzero team, because
                // ChangeClothe picks clothing by team.
                if (data["team"].Value<int>() == TorusGameManager.instance.GetOwnPlayer().isMyTeamNum)
                {
                    isMyTeamNum = data["team"].Value<int>();
                    mTeam.SetActive(true);
                    mColliderHitbox.gameObject.layer = 15;
                    TorusGameManager.instance.SetMyTeamList(this);
                }
                else
                {
                    isMyTeamNum = data["team"].Value<int>();
                    mTeam.SetActive(false);
                    mColliderHitbox.gameObject.layer = 9;
                    TorusGameManager.instance.SetOtherTeamList(this);
                }

                ChangeClothe(m_CurrentSkin);
            }
            else
            {
                isMyTeamNum = data["team"].Value<int>();
                mTeam.SetActive(false);
                mColliderHitbox.gameObject.layer = 9;
            }
            // Re-checks the bomb mission's all-dead state 0.5 s after a team change.
            StartCoroutine(DelayChecker());
        }

        if (data["revive"] != null)
        {
            // False means the sender is alive again: 3 s of protection, full HP and fresh armor.
            // True means the sender died: hitbox off, HP and armor at 0, and in mode 1 an all-dead
            // check.
            if (data["revive"].Value<bool>() == false)
            {
                StartCoroutine(ExecuteAfterHitbox());
                isDead = false;
                HP = 100f;
                playerArmor.ResetArmor();
            }
            else
            {
                mHitBox.SetActive(false);
                isDead = true;
                HP = 0;
                playerArmor.Durability = 0f;
                if (isMode == 1)
                {
                    TorusGameManager.instance.BombMissionAllDieChecker();
                }
            }
        }

        if (data["score"] != null)
        {
            // Only positive scores are applied, so a 0 never overwrites a known score.
            if (data["score"].Value<int>() > 0)
            {
                Score = data["score"].Value<int>();
            }
        }

        if (data["armor"] != null)
        {
            Armor = data["armor"].Value<int>();
        }

        if (data["kill"] != null)
        {
            MyKillScore = data["kill"].Value<int>();
        }

        if (data["death"] != null)
        {
            MyDeathScore = data["death"].Value<int>();
        }

        if (data["gold"] != null)
        {
            MyPoint = data["gold"].Value<int>();
        }

        // Team totals are stored from the local player's view: "redteam" is team 1's score, so it
        // goes to MyTeam when the local player is on team 1 and to OtherTeam otherwise; "blueteam"
        // does the opposite. The mode decides whether the team death or the bomb mission totals
        // change.
        if (data["redteam"] != null)
        {
            if (TorusGameManager.instance.GetOwnPlayer().isMode == 0)
            {
                if (TorusGameManager.instance.GetOwnPlayer().isMyTeamNum == 1)
                {
                    TorusGameManager.instance.mTeamDeathScoreMyTeam = data["redteam"].Value<int>();
                }
                else
                {
                    TorusGameManager.instance.mTeamDeathScoreOtherTeam = data["redteam"].Value<int>();
                }
            }
            else if (TorusGameManager.instance.GetOwnPlayer().isMode == 1)
            {
                if (TorusGameManager.instance.GetOwnPlayer().isMyTeamNum == 1)
                {
                    TorusGameManager.instance.mBombMissionScoreMyTeam = data["redteam"].Value<int>();
                }
                else
                {
                    TorusGameManager.instance.mBombMissionScoreOtherTeam = data["redteam"].Value<int>();
                }
            }
        }

        if (data["blueteam"] != null)
        {
            if (TorusGameManager.instance.GetOwnPlayer().isMode == 0)
            {
                if (TorusGameManager.instance.GetOwnPlayer().isMyTeamNum == 1)
                {
                    TorusGameManager.instance.mTeamDeathScoreOtherTeam = data["blueteam"].Value<int>();
                }
                else
                {
                    TorusGameManager.instance.mTeamDeathScoreMyTeam = data["blueteam"].Value<int>();
                }
            }
            else if (TorusGameManager.instance.GetOwnPlayer().isMode == 1)
            {
                if (TorusGameManager.instance.GetOwnPlayer().isMyTeamNum == 1)
                {
                    TorusGameManager.instance.mBombMissionScoreOtherTeam = data["blueteam"].Value<int>();
                }
                else
                {
                    TorusGameManager.instance.mBombMissionScoreMyTeam = data["blueteam"].Value<int>();
                }
            }
        }

        if (data["time"] != null)
        {
            TorusGameManager.instance.RoundToTimer = data["time"].Value<float>();
        }

        // Creates the bomb from the host's position report only when none exists locally, which
        // covers players who join after the plant.
        if (data["bombX"] != null)
        {
            if (BombObj == null)
            {
                PlantedBomb(new Vector2(data["bombX"].Value<float>(), data["bombY"].Value<float>()), true);
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s so team and death updates arriving together are applied before the all-dead
    /// check runs.
    /// </summary>
    IEnumerator DelayChecker()
    {
        yield return new WaitForSeconds(0.5f);
        if (isMode == 1)
        {
            TorusGameManager.instance.BombMissionAllDieChecker();
        }
    }

    /// <summary>
    /// Replays a remote shot. Messages with negative damage or damage of 1000 or more return before
    /// any bullet line is drawn. Each hit either has target "null" (an absolute world point) or a
    /// player id (a point offset from that player's hitbox center). The shooter turns toward the
    /// hits, the reserve ammo count drops by one, and ShootBulletLine draws one line per hit.
    /// </summary>
    public void ReceiveShootBehaviour(Newtonsoft.Json.Linq.JObject data)
    {
        if (data["damage"] != null)
        {
            if (data["damage"].Value<float>() < 0f)
            {
                return;
            }
        }

        if (data["damage"] != null)
        {
            if (data["damage"].Value<float>() >= 1000f)
            {
                return;
            }
        }

        if (data["hitx"] != null)
        {
            Newtonsoft.Json.Linq.JArray arrayX = Newtonsoft.Json.Linq.JArray.Parse(data["hitx"].ToString());
            Newtonsoft.Json.Linq.JArray arrayY = Newtonsoft.Json.Linq.JArray.Parse(data["hity"].ToString());
            Newtonsoft.Json.Linq.JArray arrayTarget = null;

            if (data["hittarget"] != null)
            {
                arrayTarget = Newtonsoft.Json.Linq.JArray.Parse(data["hittarget"].ToString());
            }

            if (EnemyShoot != null)
            {
                StopCoroutine(EnemyShoot);
            }

            Vector2[] hitPos = new Vector2[arrayX.Count];
            Vector2[] bulletPos = new Vector2[arrayX.Count];
            bool isAngle = false;

            for (int i = 0; i < arrayX.Count; i++)
            {
                Vector2 receivedHit = new Vector2(arrayX[i].Value<float>(), arrayY[i].Value<float>());

                if (arrayTarget != null)
                {
                    // "null" is the text ShootAction records for a miss.
                    if (arrayTarget[i].Value<string>().CompareTo("null") == 0)
                    {
                        Vector2 barrelPos = (Vector2)transform.localPosition;

                        // Vector2.Angle is unsigned (0–180) from up, so it is negated when the hit
                        // lies to the left. A hit straight to the right gives 90, and z = −90
                        // turns the body clockwise to face right.
                        float angle = Vector2.Angle(receivedHit - barrelPos, Vector2.up);

                        if (receivedHit.x < barrelPos.x)
                        {
                            angle = -angle;
                        }

                        transform.rotation = Quaternion.Euler(0f, 0f, -angle);
                        bulletPos[i] = m_bullet_pos.position;
                        hitPos[i] = receivedHit;
                    }
                    else
                    {
                        PlayerManager player = TorusGameManager.instance.GetPlayer(arrayTarget[i].Value<string>());

                        if (player != null)
                        {
                            // The received point is added to the target's hitbox center: center
                            // (2, 3) plus (0.1, −0.2) gives (2.1, 2.8).
                            Vector2 targetHit = (Vector2)player.mColliderHitbox.bounds.center;
                            targetHit.x += receivedHit.x;
                            targetHit.y += receivedHit.y;

                            bulletPos[i] = m_bullet_pos.position;
                            hitPos[i] = targetHit;

                            // Only the first player hit sets the facing, so multiple pellets do
                            // not fight over the rotation.
                            if (isAngle == false)
                            {
                                Vector2 barrelPos = (Vector2)mColliderHitbox.bounds.center;

                                float angle = Vector2.Angle(targetHit - barrelPos, Vector2.up);

                                if (targetHit.x < barrelPos.x)
                                {
                                    angle = -angle;
                                }

                                transform.rotation = Quaternion.Euler(0f, 0f, -angle);
                                isAngle = true;
                            }
                        }
                    }
                }
                else
                {
                    Vector2 barrelPos = (Vector2)transform.localPosition;

                    float angle = Vector2.Angle(receivedHit - barrelPos, Vector2.up);

                    if (receivedHit.x < barrelPos.x)
                    {
                        angle = -angle;
                    }

                    transform.rotation = Quaternion.Euler(0f, 0f, -angle);
                    bulletPos[i] = m_bullet_pos.position;
                    hitPos[i] = receivedHit;
                }
            }

            if (mEquipGun != null)
            {
                mEquipGun.mCurrentTotalMagazineCount -= 1;
            }

            EnemyShoot = ShootBulletLine(bulletPos, hitPos);
            StartCoroutine(EnemyShoot);
        }
    }

    /// <summary>
    /// Applies damage reported by the server for a hit on this player. Negative damage marks a
    /// flash: it only flashes the screen when this object is the local player, and HP is untouched.
    /// Otherwise damage goes through AddHP; on the lethal hit the attacker's Score rises, a kill
    /// log entry is posted, and if the victim is the local player its death count, gold and state
    /// are updated and sent.
    /// </summary>
    public void ReceiveHitDamage(Newtonsoft.Json.Linq.JObject data)
    {
        if (data["hittarget"] != null)
        {
            if (data["damage"] != null)
            {

                float pierce = 0f;
                if(data["pierce"] != null)
                {
                    pierce = data["pierce"].Value<float>();
                }

                if (data["damage"].Value<float>() < 0f)
                {
                    if(gameObject.name.CompareTo(TorusGameManager.instance.GetOwnPlayer().m_SocketID) == 0)
                    {
                        CameraEffectManager.instance.mFlashbang.StartFlash();
                    }
                }
                else if (AddHP(-data["damage"].Value<float>(), pierce) == false)
                {
                    string socket = data["id"].Value<string>();

                    // AddHP returns false only on the hit that kills, so repeated messages for an
                    // already-dead player never credit the attacker twice.
                    TorusGameManager.instance.mPlayerManagerDic[socket].Score += 1;

                    if (LobbyManager.instance.userdata.ContainsKey(socket) && LobbyManager.instance.userdata.ContainsKey(gameObject.name))
                    {
                        KillLogData killLog = new KillLogData();
                        killLog.attacker = LobbyManager.instance.userdata[socket].nickname;
                        killLog.hitter = LobbyManager.instance.userdata[gameObject.name].nickname;

                        // Names in the kill log are cut to their first 6 characters.
                        if (killLog.attacker.Length > 6)
                        {
                            killLog.attacker = killLog.attacker.Substring(0, 6);
                        }

                        if (killLog.hitter.Length > 6)
                        {
                            killLog.hitter = killLog.hitter.Substring(0, 6);
                        }

                        killLog.attacker_team = TorusGameManager.instance.mPlayerManagerDic[socket].isMyTeamNum;
                        killLog.hitter_team = TorusGameManager.instance.mPlayerManagerDic[gameObject.name].isMyTeamNum;


                        // Damage of 1000 or more is logged with the attacker's grenade, anything
                        // less with the attacker's held gun.
                        if (data["damage"].Value<float>() >= 1000f)
                        {
                            killLog.weaponuuid = TorusGameManager.instance.mPlayerManagerDic[socket].mEquipGrenade.uuid;
                            killLog.type = TorusGameManager.instance.mPlayerManagerDic[socket].mEquipGrenade.mWeaponType;
                        }
                        else
                        {
                            killLog.weaponuuid = TorusGameManager.instance.mPlayerManagerDic[socket].mEquipGun.uuid;
                            killLog.type = TorusGameManager.instance.mPlayerManagerDic[socket].mEquipGun.mWeaponType;
                        }
                        KillLogPoolManager.instance.SetSkillInfo(killLog);
                        killLog = null;
                    }


                    if (gameObject.name.CompareTo(TorusNetworkManager.instance.mMySocketID) == 0)
                    {
                        TorusGameManager.instance.SetDeathSound();
                        TorusGameManager.instance.GetOwnPlayer().MyDeathScore += 1;
                        TorusGameManager.instance.GetOwnPlayer().Calculator();
                        TorusGameManager.instance.GetOwnPlayer().SetEmitFlag(PLAYEREMITFLAG.EMIT_DEATH);
                        EmitData();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Melee counterpart of ReceiveHitDamage: negative damage is ignored, armor pierce is 0, and
    /// the kill log names the attacker's melee weapon.
    /// </summary>
    public void ReceiveMeleeDamage(Newtonsoft.Json.Linq.JObject data)
    {
        if (data["meleetarget"] != null)
        {
            if (data["damage"] != null)
            {
                if (data["damage"].Value<float>() < 0f)
                {
                    return;
                }
                else
                {
                    if (AddHP(-data["damage"].Value<float>(), 0f) == false)
                    {
                        string socket = data["id"].Value<string>();

                        TorusGameManager.instance.mPlayerManagerDic[socket].Score += 1;

                        if (LobbyManager.instance.userdata.ContainsKey(socket) && LobbyManager.instance.userdata.ContainsKey(gameObject.name))
                        {
                            KillLogData killLog = new KillLogData();
                            killLog.attacker = LobbyManager.instance.userdata[socket].nickname;
                            killLog.hitter = LobbyManager.instance.userdata[gameObject.name].nickname;

                            if (killLog.attacker.Length > 6)
                            {
                                killLog.attacker = killLog.attacker.Substring(0, 6);
                            }

                            if (killLog.hitter.Length > 6)
                            {
                                killLog.hitter = killLog.hitter.Substring(0, 6);
                            }

                            killLog.attacker_team = TorusGameManager.instance.mPlayerManagerDic[socket].isMyTeamNum;
                            killLog.hitter_team = TorusGameManager.instance.mPlayerManagerDic[gameObject.name].isMyTeamNum;
                            killLog.weaponuuid = TorusGameManager.instance.mPlayerManagerDic[socket].mEquipMelee.uuid;
                            killLog.type = TorusGameManager.instance.mPlayerManagerDic[socket].mEquipMelee.mWeaponType;

                            KillLogPoolManager.instance.SetSkillInfo(killLog);
                            killLog = null;
                        }


                        if (gameObject.name.CompareTo(TorusNetworkManager.instance.mMySocketID) == 0)
                        {
                            TorusGameManager.instance.SetDeathSound();
                            TorusGameManager.instance.GetOwnPlayer().MyDeathScore += 1;
                            TorusGameManager.instance.GetOwnPlayer().Calculator();
                            TorusGameManager.instance.GetOwnPlayer().SetEmitFlag(PLAYEREMITFLAG.EMIT_DEATH);
                            EmitData();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies a hit dealt by the local player straight to the victim's copy, without waiting for
    /// the server. On a kill the attacker gains Score and the log is posted. If the local player is
    /// the attacker it gets the statistics: a self-kill counts as a death (mode 0 scores the
    /// opposite team through SendEmitScore(3)), otherwise a kill, kill streak and damage (mode 0
    /// scores the attacker's team). Non-lethal hits only add to MyTotalDamage, not counting
    /// self-damage. Zero or negative damage does nothing.
    /// </summary>
    public void ReceiveHitDamageOwn(float damage, float pierce, string socket, KillLogData _data)
    {
        if (damage > 0f)
        {
            if (AddHP(-damage, pierce) == false)
            {
                Debug.Log("I'm Kill : ");
                TorusGameManager.instance.mPlayerManagerDic[socket].Score += 1;
                
                KillLogPoolManager.instance.SetSkillInfo(_data);

                if (socket.CompareTo(TorusNetworkManager.instance.mMySocketID) == 0)
                {
                    if(socket.CompareTo(gameObject.name) == 0)
                    {
                        if(isMode == 0)
                        {
                            TorusGameManager.instance.GetOwnPlayer().SendEmitScore(3);
                        }
                        TorusGameManager.instance.GetOwnPlayer().KillSuicideAnim();
                        TorusGameManager.instance.GetOwnPlayer().GrenadeSuicide();
                        TorusGameManager.instance.GetOwnPlayer().MyDeathScore++;
                        TorusGameManager.instance.GetOwnPlayer().Calculator();
                        TorusGameManager.instance.GetOwnPlayer().SetEmitFlag(PLAYEREMITFLAG.EMIT_DEATH);
                        EmitData();
                    }
                    else
                    {
                        if (isMode == 0)
                        {
                            TorusGameManager.instance.GetOwnPlayer().SendEmitScore(TorusGameManager.instance.GetOwnPlayer().isMyTeamNum);
                        }
                        TorusGameManager.instance.GetOwnPlayer().KillRateSound();
                        TorusGameManager.instance.GetOwnPlayer().MyTotalDamage += (int)damage;
                        TorusGameManager.instance.GetOwnPlayer().MyKillScore += 1;
                        TorusGameManager.instance.GetOwnPlayer().Calculator();
                        TorusGameManager.instance.GetOwnPlayer().SetEmitFlag(PLAYEREMITFLAG.EMIT_KILL);
                        EmitData();
                    }
                }

            }
            else
            {
                if (socket.CompareTo(TorusNetworkManager.instance.mMySocketID) == 0)
                {
                    if (socket.CompareTo(gameObject.name) == 0)
                    {
                        return;
                    }

                    TorusGameManager.instance.GetOwnPlayer().MyTotalDamage += (int)damage;
                }
            }
        }
    }

    /// <summary>
    /// Sends "ingame.score" for the own player only: 1 scores red_team, 2 blue_team, and 3 the team
    /// opposite the local player. A local player without a team sends nothing for 3, and other
    /// values send nothing.
    /// </summary>
    public void SendEmitScore(int _scoringTeam)
    {
        if(isOwn == false)
        {
            return;
        }

        if (_scoringTeam == 1)
        {
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("target", "red_team");
            string data = json.ToString().Replace("\r\n  ", string.Empty);
            data = data.Replace("\r\n}", "}");

            TorusNetworkManager.instance.socket.EmitJson("ingame.score", data);
        }
        else if (_scoringTeam == 2)
        {
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("target", "blue_team");
            string data = json.ToString().Replace("\r\n  ", string.Empty);
            data = data.Replace("\r\n}", "}");

            TorusNetworkManager.instance.socket.EmitJson("ingame.score", data);
        }
        else if( _scoringTeam == 3)
        {
            if(TorusGameManager.instance.GetOwnPlayer().isMyTeamNum == 1)
            {
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json.Add("target", "blue_team");
                string data = json.ToString().Replace("\r\n  ", string.Empty);
                data = data.Replace("\r\n}", "}");

                TorusNetworkManager.instance.socket.EmitJson("ingame.score", data);
            }
            else if (TorusGameManager.instance.GetOwnPlayer().isMyTeamNum == 2)
            {
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json.Add("target", "red_team");
                string data = json.ToString().Replace("\r\n  ", string.Empty);
                data = data.Replace("\r\n}", "}");

                TorusNetworkManager.instance.socket.EmitJson("ingame.score", data);
            }
        }
    }

    /// <summary>
    /// Tells the server the round ended by time; only the own player sends it.
    /// </summary>
    public void SendConclude()
    {
        if(isOwn == false)
        {
            return;
        }
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("target", "time_over");
        json.Add("conclude", true);
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        TorusNetworkManager.instance.socket.EmitJson("ingame.score", data);
    }

    /// <summary>
    /// Remote player's per-step handler. It turns the body only when a new sight angle has arrived
    /// and no shot is being drawn; the angle is marked as seen either way, so a change that lands
    /// during a shot is not applied until the next one. It then dead-reckons along the last
    /// received angle and speed and picks animations from the speed.
    /// </summary>
    void SocketControlCheck()
    {
        if (m_PrevEmitSightAngle != m_EmitSightAngle)
        {
            if (m_Fire)
            {
                m_PlayerTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -m_EmitSightAngle));
            }

            m_PrevEmitSightAngle = m_EmitSightAngle;
        }

        m_MoveVec = Vector2FromAngle(m_MoveAngle);

        Vector2 new_pos = m_MoveVec * m_CurrentMoveSpeed * Time.deltaTime;

        // Same thresholds as the own player: 3 and above runs, any other positive speed walks, and
        // 0 breathes unless an action animation owns the upper body.
        if (m_CurrentMoveSpeed >= 3f)
        {
            if (isGrenade == false && isAttack == false)
            {
                anim_top.SetRunning(mEquipGun.mGunType);
            }

            anim_bottom.SetRunning_Bottom();
        }
        else if (m_CurrentMoveSpeed > 0f)
        {
            if (isGrenade == false && isAttack == false)
            {
                anim_top.SetWalking(mEquipGun.mGunType);
            }

            anim_bottom.SetWalking_Bottom();
        }
        else if (m_CurrentMoveSpeed == 0f)
        {
            if(isBomb == false && isDefuse == false && isGrenade == false && isAttack == false)
            {
                anim_top.SetBreathe(mEquipGun.mGunType);
            }
            anim_bottom.SetBreathe_Bottom();
        }

        CharacterMove(new_pos);
    }

    /// <summary>
    /// Runs the control handler while alive and the game is not showing results, and counts down
    /// the kill streak window. A dead player repeats the death pose each step. Separately, the
    /// host's own player pushes the round time every second.
    /// </summary>
    void FixedUpdate()
    {
        if (AllSceneManager.instance.isGameResulting == false)
        {
            if (isDead == false)
            {
                ControlAction.Invoke();

                if (mKillFlag == true)
                {
                    mKillTimer -= Time.deltaTime;
                }

                // The timer only runs while mKillFlag is set; when it runs out the streak ends and
                // the window resets to 2.5 s.
                if (mKillTimer <= 0)
                {
                    mKillFlag = false;
                    mKillTimer = 2.5f;
                    mKillCount = 0;
                }
            }
            else
            {
                anim_top.SetDeath();
                anim_bottom.SetBreathe_Bottom();
            }
        }

        // 방장 오류 방지
        if (TorusNetworkManager.instance.mMyHost && isOwn)
        {
            timer += Time.deltaTime;
            if (timer >= 1f)
            {
                AsyncRoundTime();
                timer = 0f;
            }
        }

    }

    /// <summary>
    /// Clockwise-from-up convention: 0° gives (0, 1), 90° gives (1, 0) and 180° gives (0, −1).
    /// </summary>
    Vector2 Vector2FromAngle(float angle)
    {
        float radian = angle * Mathf.Deg2Rad;

        Vector2 angle_vec = new Vector2(Mathf.Sin(radian), Mathf.Cos(radian));

        return angle_vec.normalized;
    }

    /// <summary>
    /// Moves through the character controller, then reads the resulting position back into
    /// m_CurrentPosition for EmitData and pins the hitbox to the player's origin. Footsteps come
    /// every 0.3 s at full volume when running (speed 3 and above), every 0.4 s at 40% volume for
    /// speeds above 1, and every 0.8 s at 40% volume otherwise.
    /// </summary>
    void CharacterMove(Vector2 _move)
    {
        m_Controller.Move(_move);

        m_CurrentPosition = new Vector2(m_PlayerTransform.localPosition.x, m_PlayerTransform.localPosition.y);

        m_PlayerTransform.localPosition = m_CurrentPosition;

        mColliderHitbox.transform.localPosition = Vector3.zero;

        if(m_CurrentMoveSpeed > 0f)
        {
            mWalkElapsedtime += Time.deltaTime;
        }

        if (m_CurrentMoveSpeed >= 3f)
        {
            if (mWalkElapsedtime >= 0.3f)
            {
                SoundManager.instance.PlayOneShotFXSound(mAudio, mWalkSound[UnityEngine.Random.Range(0, mWalkSound.Length)], SoundManager.instance.GetFXVolume());
                mWalkElapsedtime = 0f;
            }
        }
        else if(m_CurrentMoveSpeed > 1f)
        {
            if (mWalkElapsedtime >= 0.4f)
            {
                SoundManager.instance.PlayOneShotFXSound(mAudio, mWalkSound[UnityEngine.Random.Range(0, mWalkSound.Length)], SoundManager.instance.GetFXVolume() * 0.4f);
                mWalkElapsedtime = 0f;
            }
        }
        else
        {
            if (mWalkElapsedtime >= 0.8f)
            {
                SoundManager.instance.PlayOneShotFXSound(mAudio, mWalkSound[UnityEngine.Random.Range(0, mWalkSound.Length)], SoundManager.instance.GetFXVolume() * 0.4f);
                mWalkElapsedtime = 0f;
            }
        }
    }
    
    /// <summary>
    /// Fires the held gun toward m_LocalSightAngle from the muzzle. The gun calls ShootAction for
    /// each hit, and a successful shot adds a muzzle flash and the recoil animation. A sequential
    /// reload blocks shooting. An empty magazine starts a reload unless one is running or another
    /// action is busy; the reload sound plays only when reserve ammo remains.
    /// </summary>
    void fire()
    {
        if (isDead)
        {
            return;
        }

        if(mEquipGun.isReloading() && mEquipGun.mReloadType == RELOADTYPE.SEQUENTIAL)
        {
            return;
        }

        Vector2 start_pos;
        start_pos = new Vector2(m_bullet_pos.position.x, m_bullet_pos.position.y);

        if (mEquipGun.isMagazineAvailable())
        {
            if (mEquipGun.Shoot(start_pos, m_LocalSightAngle, ShootAction))
            {
                Gun_Fire_Effect fireEffect = Instantiate(m_effect, m_effect_parent);
                fireEffect.delay = 0.03f;
                anim_top.SetAttack(20f, mEquipGun.mGunType);
            }
        }
        else
        {
            if (mEquipGun.isReloading())
            {
                anim_top.SetBreathe(mEquipGun.mGunType);
            }
            else if(isAttack == false && isDead == false && isGrenade == false && mEquipGun.isReloading() == false)
            {
                if(mEquipGun.mCurrentTotalMagazineCount > 0)
                SoundManager.instance.PlayOneShotFXSound(mAudio, mReloadSound);

                mEquipGun.ReloadExtention(delay => { TorusGameManager.instance.mVirtual_ReloadBtn.SetCoolDown(delay); });
                mEquipGun.Reload();
                StartCoroutine(DelayReload());
                anim_top.SetReload(mEquipGun.mGunType);
            }
        }
    }

    /// <summary>
    /// Marks a reload as starting for 0.3 s, which keeps PlayerControlCheck from switching the
    /// upper body back to breathing.
    /// </summary>
    IEnumerator DelayReload()
    {
        isReload = true;
        yield return new WaitForSeconds(0.3f);

        isReload = false;
    }
    
    /// <summary>
    /// Reload button handler, blocked while swinging, dead, holding a grenade or already reloading.
    /// The sound plays only when the reload can change something: reserve ammo left and the
    /// magazine not full.
    /// </summary>
    public void Reloadforced ()
    {
        if (isAttack)
        {
            return;
        }
        if (isDead)
        {
            return;
        }
        if (isGrenade)
        {
            return;
        }
		if (mEquipGun.isReloading())
		{
			return;
		}

        if (mEquipGun.mCurrentTotalMagazineCount > 0 && mEquipGun.mCurrentMagazineCount < mEquipGun.mOneMagazineCapacity)
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, mReloadSound);
        }

        mEquipGun.ReloadExtention(delay => { TorusGameManager.instance.mVirtual_ReloadBtn.SetCoolDown(delay); });
        mEquipGun.Reload();
	}
    
    /// <summary>
    /// Draws a remote shot: muzzle flash, recoil, one shot sound and one bullet line per hit.
    /// m_Fire stays false for 0.02 s, then both body halves return to breathing.
    /// </summary>
    IEnumerator ShootBulletLine(Vector2[] startPos, Vector2[] endPos)
    {

        m_Fire = false;

        Gun_Fire_Effect fireEffect = Instantiate(m_effect, m_effect_parent);
        fireEffect.delay = 0.03f;

        anim_top.SetAttack(20f, mEquipGun.mGunType);
        
        mEquipGun.ShootOtherPlayerSound();

        for(int i = 0; i < startPos.Length; i++)
        {
            mEquipGun.ShootOtherPlayerLine(startPos[i], endPos[i], i);
        }

        yield return new WaitForSeconds(0.02f);

        m_Fire = true;

        anim_top.SetBreathe(mEquipGun.mGunType);
        anim_bottom.SetBreathe_Bottom();
        yield return null;
    }

    /// <summary>
    /// Single-line version of the shot replay above.
    /// </summary>
    IEnumerator ShootBulletLine(Vector2 startPos, Vector2 endPos)
    {

        m_Fire = false;

        Gun_Fire_Effect fireEffect = Instantiate(m_effect, m_effect_parent);
        fireEffect.delay = 0.03f;

        anim_top.SetAttack(20f, mEquipGun.mGunType);

        mEquipGun.ShootOtherPlayerSound();
        
        mEquipGun.ShootOtherPlayerLine(startPos, endPos, 0);

        yield return new WaitForSeconds(0.02f);

        m_Fire = true;

        anim_top.SetBreathe(mEquipGun.mGunType);
        anim_bottom.SetBreathe_Bottom();
        yield return null;
    }

    /// <summary>
    /// Callback from the gun for each hit of a local shot. It appends the point, rounded to 2
    /// decimals (3.14159 becomes 3.14), to the pending hit arrays and queues the shoot flag, with
    /// target "null" for a miss. A hit on a player not on layer 15 records damage and pierce, and
    /// when both players are in the lobby data the damage is also applied at once through
    /// ReceiveHitDamageOwn. Nothing is recorded while results are showing.
    /// </summary>
    public void ShootAction(Vector2 hitpos, string hitsocketID)
    {
        if(AllSceneManager.instance.isGameResulting)
        {
            return;
        }

        mShootJson.RemoveAll();
        // The arrays keep growing until EmitData clears them, so every hit in one step goes out
        // together.
        mShootJsonArrayX.Add(Math.Round(hitpos.x, 2));
        mShootJsonArrayY.Add(Math.Round(hitpos.y, 2));

        mShootJson.Add("hitx", mShootJsonArrayX);
        mShootJson.Add("hity", mShootJsonArrayY);
        SetEmitFlag(PLAYEREMITFLAG.EMIT_SHOOT);

        if (hitsocketID.Length > 0)
        {
            float damage = 0f;
            SetEmitFlag(PLAYEREMITFLAG.EMIT_SHOOT_HIT);
            mShootJsonTarget.Add(hitsocketID);
            mShootJson.Add("hittarget", mShootJsonTarget);

            PlayerManager player = TorusGameManager.instance.GetPlayer(hitsocketID);

            if (player != null)
            {
                if (player.gameObject.layer != 15)
                {
                    mDamageJson.RemoveAll();
                    damage = mEquipGun.mAtk;
                    mDamageJson.Add("damage", damage);
                    mDamageJson.Add("pierce", mEquipGun.mArmorPierce);
                    if (LobbyManager.instance.userdata.ContainsKey(m_SocketID) && LobbyManager.instance.userdata.ContainsKey(hitsocketID))
                    {

                        KillLogData killLog = new KillLogData();
                        killLog.attacker = LobbyManager.instance.userdata[m_SocketID].nickname;
                        killLog.hitter = LobbyManager.instance.userdata[hitsocketID].nickname;

                        if (killLog.attacker.Length > 6)
                        {
                            killLog.attacker = killLog.attacker.Substring(0, 6);
                        }

                        if (killLog.hitter.Length > 6)
                        {
                            killLog.hitter = killLog.hitter.Substring(0, 6);
                        }

                        killLog.attacker_team = TorusGameManager.instance.mPlayerManagerDic[m_SocketID].isMyTeamNum;
                        killLog.hitter_team = TorusGameManager.instance.mPlayerManagerDic[hitsocketID].isMyTeamNum;
                        killLog.weaponuuid = mEquipGun.uuid;
                        killLog.type = mEquipGun.mWeaponType;

                        TorusGameManager.instance.GetPlayer(hitsocketID).ReceiveHitDamageOwn(damage, mEquipGun.mArmorPierce, TorusNetworkManager.instance.mMySocketID, killLog);
                        killLog = null;
                    }
                }
            }
        }
        else
        {
            mShootJsonTarget.Add("null");
            mShootJson.Add("hittarget", mShootJsonTarget);
        }
    }

    /// <summary>
    /// Grenade counterpart of ShootAction. It records the point and target, and for a player not on
    /// layer 15 records the given damage, sends right away with EmitData, and applies the damage
    /// locally with the grenade in the kill log and no armor pierce.
    /// </summary>
    public void BombAction(Vector2 hitpos, string hitsocketID, float distance, float damage)
    {
        if (AllSceneManager.instance.isGameResulting)
        {
            return;
        }

        // Distances under 1 are raised to 1.
        if (distance < 1f)
        {
            distance = 1f;
        }

        mShootJson.RemoveAll();
        mShootJsonArrayX.Add(Math.Round(hitpos.x, 2));
        mShootJsonArrayY.Add(Math.Round(hitpos.y, 2));

        mShootJson.Add("hitx", mShootJsonArrayX);
        mShootJson.Add("hity", mShootJsonArrayY);
        SetEmitFlag(PLAYEREMITFLAG.EMIT_SHOOT);

        if (hitsocketID.Length > 0)
        {
            if (hitsocketID.Length > 0)
            {
                SetEmitFlag(PLAYEREMITFLAG.EMIT_SHOOT_HIT);
                mShootJsonTarget.Add(hitsocketID);
                mShootJson.Add("hittarget", mShootJsonTarget);

                PlayerManager player = TorusGameManager.instance.GetPlayer(hitsocketID);

                if (player != null)
                {
                    if (player.gameObject.layer != 15)
                    {
                        mDamageJson.RemoveAll();
                        mDamageJson.Add("damage", damage);
                        EmitData();
                        if (LobbyManager.instance.userdata.ContainsKey(m_SocketID) && LobbyManager.instance.userdata.ContainsKey(hitsocketID))
                        {

                            KillLogData killLog = new KillLogData();
                            killLog.attacker = LobbyManager.instance.userdata[m_SocketID].nickname;
                            killLog.hitter = LobbyManager.instance.userdata[hitsocketID].nickname;

                            if (killLog.attacker.Length > 6)
                            {
                                killLog.attacker = killLog.attacker.Substring(0, 6);
                            }

                            if (killLog.hitter.Length > 6)
                            {
                                killLog.hitter = killLog.hitter.Substring(0, 6);
                            }

                            killLog.attacker_team = TorusGameManager.instance.mPlayerManagerDic[m_SocketID].isMyTeamNum;
                            killLog.hitter_team = TorusGameManager.instance.mPlayerManagerDic[hitsocketID].isMyTeamNum;
                            killLog.weaponuuid = mEquipGrenade.uuid;
                            killLog.type = mEquipGrenade.mWeaponType;

                            TorusGameManager.instance.GetPlayer(hitsocketID).ReceiveHitDamageOwn(damage, 0, TorusNetworkManager.instance.mMySocketID, killLog);
                            killLog = null;
                        }
                    }
                }
            }
        }
        else
        {
            mShootJsonTarget.Add("null");
            mShootJson.Add("hittarget", mShootJsonTarget);
        }
    }

    /// <summary>
    /// Melee hit: sends the damage and target at once as its own "PlayerTransform" message,
    /// bypassing the emit flags, then applies it locally when both players are in the lobby data.
    /// </summary>
    public void DamageAction(string _socketID, float _damage)
    {
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("damage", _damage);
        json.Add("meleetarget", _socketID);

        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");
        data = data.Replace("\\r\\n}", "}");
        data = data.Replace("\\r\\n  ", string.Empty);
        data = data.Replace("\\r\\n]", "]");

        TorusNetworkManager.instance.EmitJson("PlayerTransform", data);

        if (LobbyManager.instance.userdata.ContainsKey(m_SocketID) && LobbyManager.instance.userdata.ContainsKey(_socketID))
        {
            KillLogData killLog = new KillLogData();
            killLog.attacker = LobbyManager.instance.userdata[m_SocketID].nickname;
            killLog.hitter = LobbyManager.instance.userdata[_socketID].nickname;

            if (killLog.attacker.Length > 6)
            {
                killLog.attacker = killLog.attacker.Substring(0, 6);
            }

            if (killLog.hitter.Length > 6)
            {
                killLog.hitter = killLog.hitter.Substring(0, 6);
            }

            killLog.attacker_team = TorusGameManager.instance.mPlayerManagerDic[m_SocketID].isMyTeamNum;
            killLog.hitter_team = TorusGameManager.instance.mPlayerManagerDic[_socketID].isMyTeamNum;
            killLog.weaponuuid = mEquipMelee.uuid;
            killLog.type = mEquipMelee.mWeaponType;

            TorusGameManager.instance.GetPlayer(_socketID).ReceiveHitDamageOwn(_damage, 0, TorusNetworkManager.instance.mMySocketID, killLog);
            killLog = null;
        }
    }

    /// <summary>
    /// Applies a change to HP after armor. Returns false only on the call that brings HP to 0. It
    /// returns true when the player survives, when HP was already 0, or while results are showing.
    /// Any negative change plays a hit voice. The own player's HUD rounds up, so 12.3 HP shows
    /// "13". On death the own player drops aim, zoom, grenade and bomb UI. Every copy zeroes HP,
    /// plays the death pose, drops the hitbox and starts DeathDelay.
    /// </summary>
    public bool AddHP(float addHP, float pierce)
    {
        if (AllSceneManager.instance.isGameResulting)
        {
            return true;
        }

        if(HP <= 0f)
        {
            return true;
        }

        if (addHP < 0f)
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, mHitVoiceSound[UnityEngine.Random.Range(0, mHitVoiceSound.Length)]);
        }
        HP += playerArmor.Damage(addHP, pierce);

        if (isOwn)
        {
            mHpText.SetText(Mathf.CeilToInt(HP).ToString());
        }

        if (HP <= 0)
        {
            if (isOwn)
            {
                if (mAimLine.gameObject.activeSelf)
                {
                    mAimLine.gameObject.SetActive(false);
                }

                SwitchingGrenadeToCross_Joystick();
                TorusGameManager.instance.PlayerDieToZoomOff();
                mHpText.SetText(0.ToString());
                deathtobomb();
            }
            HP = 0;
            isDead = true;
            anim_top.SetDeath();
            anim_bottom.SetBreathe_Bottom();
            StartCoroutine(DeathDelay());
            isGrenade = false;
            mHitBox.SetActive(false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Puts the body below living players, waits 1.15 s for the death animation and drops the gun.
    /// In mode 0 the own player respawns 5 s later. In mode 1 there is no respawn: the all-dead
    /// check runs and the own player starts observing.
    /// </summary>
    IEnumerator DeathDelay()
    {
        PlayerDeathLayerChanger(true);
        yield return new WaitForSeconds(1.15f);
        DropWeapon();
        if (isMode == 0)
        {
            if (isOwn == true)
            {
                StartCoroutine(ExecuteAfterTime());
            }
        }
        else
        {
            TorusGameManager.instance.BombMissionAllDieChecker();
            if (isOwn == true)
            {
                UICtroller.instance.ObserverModeOn();
                TorusGameManager.instance.Observe();
            }
        }
    }

    IEnumerator ExecuteAfterTime()
    {
        yield return new WaitForSeconds(5f);
        RevivePlayer();
    }

    /// <summary>
    /// Spawn protection: the hitbox is off and both skeletons show the invincibility effect for 3
    /// s. Revives and team joins also start it.
    /// </summary>
    IEnumerator ExecuteAfterHitbox()
    {
        player_image.GetComponent<SkeletonAnimation>().SetInvincibilityOn();
        player_image_bottm.GetComponent<SkeletonAnimation>().SetInvincibilityOn();
        mHitBox.SetActive(false);
        yield return new WaitForSeconds(3f);
        mHitBox.SetActive(true);
        player_image.GetComponent<SkeletonAnimation>().SetInvincibilityOff();
        player_image_bottm.GetComponent<SkeletonAnimation>().SetInvincibilityOff();
    }

    /// <summary>
    /// Restores the player: normal sorting, 3 s of protection, 100 HP, a grenade refill, fresh
    /// armor and a full magazine. Team 1 spawns at mRandomPos[0] and team 2 at [1]. Without a team
    /// any entry can be picked, because the integer Random.Range excludes its upper bound. The own
    /// player then re-equips its saved gun with revive set, keeping the gun's default ammo, and on
    /// the host syncs the round time. Position and revive are queued for the next EmitData.
    /// </summary>
    void RevivePlayer()
    {
        PlayerDeathLayerChanger(false);
        StartCoroutine(ExecuteAfterHitbox());

        HP = 100f;
        isUsableGrenadeCount = mBaseGrenade.mUsableCount;
        mKillCount = 0;
        mHpText.SetText(((int)HP).ToString());
        playerArmor.ResetArmor();
        if (isMyTeamNum != 0)
        {
            if (isMyTeamNum == 1)
            {
                gameObject.transform.position = TorusGameManager.instance.mRandomPos[0].transform.position;
            }
            else if (isMyTeamNum == 2)
            {
                gameObject.transform.position = TorusGameManager.instance.mRandomPos[1].transform.position;
            }
        }
        else
        {
            gameObject.transform.position = TorusGameManager.instance.mRandomPos[UnityEngine.Random.Range(0, TorusGameManager.instance.mRandomPos.Length)].transform.position;
        }

        m_CurrentPosition = new Vector2(m_PlayerTransform.localPosition.x, m_PlayerTransform.localPosition.y);
        isDead = false;
        SetEmitFlag(PLAYEREMITFLAG.EMIT_POS);
        SetEmitFlag(PLAYEREMITFLAG.EMIT_REVIVE);
        TorusGameManager.instance.isOwnPlayerRevive = false;
        m_Reload = false;
        m_Fire = true;
        isReload = false;
        mEquipGun.mCurrentMagazineCount = mEquipGun.mOneMagazineCapacity;

        if (isOwn)
        {
            mColliderHitbox.gameObject.layer = 12;

            PickUpGunfromFloor(GetCurrentBaseGun(SaveDataManager.getInstance().GetWeaponEquipment()), false, null, 0, 0, true);
            AsyncRoundTime();
        }
    }

    /// <summary>
    /// Marks the player dead and deactivates its whole object, which also stops its Update and
    /// FixedUpdate.
    /// </summary>
    public void SetDeath()
    {
        HP = 0;
        isDead = true;       
        gameObject.SetActive(false);
    }

    // 적 유닛 시야에서 벗어난 경우 안보임
    public void Show(bool isShow)
    {
        if (isShow)
        {
            if (player_image.enabled == false)
            {
                player_image.enabled = true;
            }

            if (player_image_bottm.enabled == false)
            {
                player_image_bottm.enabled = true;
            }

            if (player_shadow.enabled == false)
            {
                player_shadow.enabled = true;
            }
        }
        else
        {
            if (player_image.enabled == true)
            {
                player_image.enabled = false;
            }

            if (player_image_bottm.enabled == true)
            {
                player_image_bottm.enabled = false;
            }

            if (player_shadow.enabled == true)
            {
                player_shadow.enabled = false;
            }
        }

        this.isShow = isShow;
    }

    /// <summary>
    /// Replaces a remote player's guns with the named one, re-skins the model for the main gun and
    /// any sub gun, and applies the same SR rule as Start for which gun is held.
    /// </summary>
    public void ChangeEnemyGun(string str_gun)
    {
        BaseGun2 gun = GunManager.getInstance().GetGun(str_gun);

        if(mMainGun != null)
        {
            Destroy(mMainGun.gameObject);
        }
        if(mSubGun != null)
        {
            Destroy(mSubGun.gameObject);
            mSubGun = null;
        }

        mMainGun = Instantiate(gun, transform);
        mMainGun.isOwnGun(isOwn);

        ChangeMyGun(GunManager.getInstance().GetGunScriptable(mMainGun.uuid).skin_path);              

        if(mMainGun.mSubGun != null)
        {          
            mSubGun = Instantiate(gun.mSubGun, transform);
            mSubGun.isOwnGun(isOwn);

            ChangeMyGun(GunManager.getInstance().GetGunScriptable(mSubGun.uuid).skin_path);
        }

        if (mMainGun.mGunType == GUNTYPE.SR)
        {
            if(mSubGun != null)
            {
                mEquipGun = mSubGun;
            }
            else
            {
                mEquipGun = mMainGun;
            }
        }
        else
        {
            mEquipGun = mMainGun;
        }
    }

    /// <summary>
    /// Loads the equip asset under "character_resource/asset/" and applies it to the upper body,
    /// then moves the muzzle effect to the held gun.
    /// </summary>
    public void ChangeMyGun(string _path)
    {
        EquipAssetExample equip = Resources.Load<EquipAssetExample>("character_resource/asset/" + _path);
        EquipSystemExample.instance.Equip(equipSystem, equip);
        ChangeGunFirePos();
    }

    public void ChangeGunFirePos()
    {
        if(mEquipGun != null)
        {
            m_effect_parent.localPosition = mEquipGun.mEffectPos;
        }
    }

    /// <summary>
    /// Equips every asset in the skin's folder on both body halves; team 2 uses the "/1" variants
    /// and all other teams "/0".
    /// </summary>
    public void ChangeClothe(string _name)
    {
        string path = CharacterSkinManager.getInstance().GetCharacterSkinScriptable(_name).skin_path;
      
        EquipAssetExample[] asset;
        if (isMyTeamNum == 2)
        {
            asset = Resources.LoadAll<EquipAssetExample>(path + "/1");
        }
        else
        {
            asset = Resources.LoadAll<EquipAssetExample>(path + "/0");
        }

        if(asset.Length > 0)
        {
            for(int i = 0; i < asset.Length; i++)
            {
                EquipSystemExample.instance.Equip(equipSystem, asset[i]);
                EquipSystemExample.instance.Equip(equipSystem_bottom, asset[i]);
            }
        }
    }

    /// <summary>
    /// Only the template is replaced; the next grenade readied for this player is copied from it.
    /// </summary>
    public void ChangeEnemyGrenade(string str_grenade)
    {
        if(mBaseGrenade != null)
        {
            Destroy(mBaseGrenade.gameObject);
        }

        mBaseGrenade = Instantiate(GetCurrentBaseGrenade(str_grenade), transform);
    }

    /// <summary>
    /// Replaces a remote player's melee weapon and loads its look from
    /// "character_resource/knife_asset/" by the weapon's name.
    /// </summary>
    public void ChangeEnemyMelee(string str_melee)
    {
        if(mEquipMelee != null)
        {
            Destroy(mEquipMelee.gameObject);
        }

        mEquipMelee = Instantiate(GetCurrentBaseMelee(str_melee), transform);
        mEquipMelee.isOwnMelee(isOwn);

        ChangeMelee(mEquipMelee.mName);
    }

    public void ChangeMelee(string _meleename)
    {
        EquipAssetExample equip = Resources.Load<EquipAssetExample>("character_resource/knife_asset/" + _meleename);
        EquipSystemExample.instance.Equip(equipSystem, equip);
    }

    public void ChanageSuppressor(bool isSupp)
    {
        mEquipGun.isSuppressor = isSupp;
    }

    /// <summary>
    /// Remote grenade ready or cancel. Ready copies the template into the hand, shows it at once
    /// and starts the throw pose; cancel destroys the held copy. It does nothing for the own
    /// player.
    /// </summary>
    public void ReadyOtherPlayerGrenade(Vector2 _Move, bool _isReady)
    {
        if (isOwn == false)
        {
            if (_isReady == true)
            {
                mEquipGrenade = Instantiate(mBaseGrenade, transform.position, Quaternion.Euler(Vector3.zero), transform);
                mEquipGrenade.gameObject.SetActive(true);

                isGrenade = true;
                anim_top.SetThrow_Start(mEquipGun.mGunType);
            }
            else
            {
                if (mEquipGrenade != null)
                {
                    Destroy(mEquipGrenade.gameObject);
                }
                isGrenade = false;
            }
        }
    }

    /// <summary>
    /// Replays a remote throw from the sent position and direction, then applies the sent fuse
    /// delay and range after StartThrow has been called.
    /// </summary>
    public void ThrowOtherPlayerGrenade(Vector2 _Pos, Vector2 _Move, bool _isThrow, float _delay, float _range)
    {
        if (isOwn == false && mEquipGrenade != null)
        {
            mEquipGrenade.gameObject.SetActive(true);
            GrenadeSoundType(mEquipGrenade.mType);
            mEquipGrenade.gameObject.transform.parent = m_bullet_pool;
            mEquipGrenade.gameObject.transform.position = new Vector2(_Pos.x, _Pos.y);
            mEquipGrenade.mMoveDirection = _Move;
            mEquipGrenade.StartThrow();

            mEquipGrenade.mDelay = _delay;
            mEquipGrenade.mShootRange = _range;

            anim_top.SetThrow_End(mEquipGun.mGunType);
            anim_bottom.SetThrow_End_Bottom();
            StartCoroutine(GrenadeDelay());
        }
    }

    public BaseGun2 GetCurrentBaseGun(string str_gun)
    {
        return GunManager.getInstance().GetGun(str_gun);
    }

    public BaseGrenade2 GetCurrentBaseGrenade(string str_grenade)
    {
        return GrenadeManager.getInstance().GetGrenade(str_grenade);
    }

    public BaseMelee GetCurrentBaseMelee(string str_melee)
    {
        return MeleeManager.getInstance().GetMelee(str_melee);
    }

    /// <summary>
    /// Leaves a pickup for the current main gun. It is named "socket~gunname", so an earlier drop
    /// with the same name is destroyed first. It gets a faint sprite, a trigger collider and a
    /// DropItem holding the remaining ammo: reserve plus magazine, e.g. 60 + 12 = 72, with negative
    /// totals stored as 0.
    /// </summary>
    void DropWeapon()
    {

        if (GameObject.Find(gameObject.name + "~" + mMainGun.mGunName) != null)
        {
            Destroy(GameObject.Find(gameObject.name + "~" + mMainGun.mGunName).gameObject);
        }
        BaseGun2 droppedGun = Instantiate(mMainGun, gameObject.transform);
        droppedGun.gameObject.layer = 20;
        droppedGun.gameObject.name = gameObject.name + "~" + droppedGun.mGunName;
        droppedGun.gameObject.transform.parent = DropItems.transform;
        droppedGun.gameObject.AddComponent<BoxCollider2D>();
        droppedGun.gameObject.AddComponent<SpriteRenderer>();
        droppedGun.gameObject.AddComponent<DropItem>();
        droppedGun.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("bullet");
        droppedGun.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
        droppedGun.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "effect1";
        droppedGun.gameObject.GetComponent<SpriteRenderer>().sortingOrder = -1;
        droppedGun.gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
        droppedGun.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);

        int main_mag = mMainGun.mCurrentTotalMagazineCount + mMainGun.mCurrentMagazineCount;

        if(main_mag <= 0)
        {
            main_mag = 0;
        }
        droppedGun.gameObject.GetComponent<DropItem>().mMainTotalMagazineCount = main_mag;

        if (mMainGun.mSubGun != null)
        {
            int sub_mag = mSubGun.mCurrentTotalMagazineCount + mSubGun.mCurrentMagazineCount;

            if (sub_mag <= 0)
            {
                sub_mag = 0;
            }
            droppedGun.gameObject.GetComponent<DropItem>().mSubTotalMagazineCount = sub_mag;
        }
    }

    /// <summary>
    /// Own player only: replaces both guns with the given one. On a floor pickup the magazine
    /// starts empty and the reserve comes from the item; with revive the gun keeps the ammo it was
    /// made with. The SR rule, sight length and zoom button are reapplied, and "ChangeGun" is sent,
    /// with the picked item's name under "pick" when isCheck is set.
    /// </summary>
    public void PickUpGunfromFloor(BaseGun2 basegun, bool isCheck, string name, int mainMagazine, int subMagazine, bool revive)
    {
        if (isOwn == false)
        {
            return;
        }

        if(mMainGun != null)
        {
            Destroy(mMainGun.gameObject);
        }
        if(mSubGun != null)
        {
            Destroy(mSubGun.gameObject);
            mSubGun = null;
        }

        mMainGun = Instantiate(basegun, transform);
        mMainGun.isOwnGun(isOwn);

        if (!revive)
        {
            mMainGun.mCurrentMagazineCount = 0;
            mMainGun.mCurrentTotalMagazineCount = mainMagazine;
        }

        ChangeMyGun(GunManager.getInstance().GetGunScriptable(mMainGun.uuid).skin_path);

        if (mMainGun.mSubGun != null)
        {
            mSubGun = Instantiate(GetCurrentBaseGun(mMainGun.mSubGun.uuid), transform);
            mSubGun.isOwnGun(isOwn);

            if (!revive)
            {
                mSubGun.mCurrentMagazineCount = 0;
                mSubGun.mCurrentTotalMagazineCount = subMagazine;
            }

            ChangeMyGun(GunManager.getInstance().GetGunScriptable(mSubGun.uuid).skin_path);
        }

        if (mMainGun.mGunType == GUNTYPE.SR)
        {
            if (mSubGun != null)
            {
                mEquipGun = mSubGun;
            }
            else
            {
                mEquipGun = mMainGun;
            }
        }
        else
        {
            mEquipGun = mMainGun;
        }

        SightMeshGen.instance.MaxSightLength = mEquipGun.mMaxSightLength;
        ZoomAvailable();
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("gun", basegun.uuid);

        if (isCheck == true)
        {
            json.Add("pick", name);
        }

        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        TorusNetworkManager.instance.EmitJson("ChangeGun", data);
    }

    void SendMyWeapon(string name)
    {
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("gun", name);
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        TorusNetworkManager.instance.EmitJson("ChangeGun", data);
    }

    void SendMyMelee(string name)
    {
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("melee", name);
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        TorusNetworkManager.instance.EmitJson("ChangeMelee", data);
    }

    void SendMyGrenade(string name)
    {
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("grenade", name);
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        TorusNetworkManager.instance.EmitJson("ChangeGrenade", data);
    }

    void SendMySkin(string name)
    {
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("skin", name);
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        TorusNetworkManager.instance.EmitJson("ChangeSkin", data);
    }

    /// <summary>
    /// Destroys the scene object with this exact name, if one exists.
    /// </summary>
    public void DestroyPickItem(string name)
    {
        GameObject pickItem = GameObject.Find(name);
        if (pickItem != null && name != null)
        {
            Destroy(pickItem);
        }
    }

    /// <summary>
    /// Only the own player takes armor this way.
    /// </summary>
    public void SetArmor(int value)
    {
        if (!isOwn)
        {
            return;
        }
        Armor = value;
    }

    /// <summary>
    /// Tints the hit material for 0.1 s, then restores white.
    /// </summary>
    IEnumerator PlayerHitEffect()
    {
        HitEffect.SetColor("_TintColor", new Color(1f, 170f / 255f, 170f / 255f));
        yield return new WaitForSeconds(0.1f);
        HitEffect.SetColor("_TintColor", new Color(1f, 1f, 1f));
    }

    /// <summary>
    /// True when the move and aim directions are about a quarter turn apart: the difference falls
    /// in 45–135 or 225–315. Move 0 with aim 100 gives 100, which is true; move 350 with aim 10
    /// gives 340, which is false.
    /// </summary>
    bool ViewAndCrossRadius(float move, float aim)
    {
        float calc = System.Math.Abs(move - aim);
        Debug.Log("angle : " + calc);
        if (calc < 45f)
        {
            return false;
        }
        else if (calc >= 45f && calc < 135f)
        {
            return true;
        }
        else if (calc >= 135f && calc < 225f)
        {
            return false;
        }
        else if (calc >= 225f && calc < 315f)
        {
            return true;
        }
        return false;
    }

    public void ZoomAvailable()
    {
        if (mMainGun.mGunType == GUNTYPE.SR)
        {
            TorusGameManager.instance.mVirtual_ZoomBtn.SetAvailable(true);
        }
        else
        {
            TorusGameManager.instance.mVirtual_ZoomBtn.SetAvailable(false);
        }
    }

    /// <summary>
    /// Own player only. Zooming with an SR main gun holds the SR; leaving zoom goes back to the sub
    /// gun, and each swap is announced with "SwapWeapon". The aim stick, grenade and melee buttons
    /// are hidden while zoomed and the zoom-fire button is shown. Entering zoom also stops the
    /// player, plays the gun's audio as 2D (spatialBlend 0) and sends position and speed.
    /// </summary>
    public void ZoomOn(bool isOn)
    {
        if (isOwn == false)
        {
            return;
        }

        isZoom = isOn;
        TorusGameManager.instance.SetGPSOnOff(!isOn);
        if (isZoom)
        {
            if (mMainGun.mGunType == GUNTYPE.SR)
            {
                mEquipGun = mMainGun;
                SightMeshGen.instance.MaxSightLength = mEquipGun.mMaxSightLength;
                OtherPlayerSwapWeapon(isZoom);
            }
        }
        else
        {
            if (mMainGun.mGunType == GUNTYPE.SR)
            {
                if (mSubGun != null)
                {
                    mEquipGun = mSubGun;
                    SightMeshGen.instance.MaxSightLength = mEquipGun.mMaxSightLength;
                    OtherPlayerSwapWeapon(isZoom);
                }
            }
        }
        m_cross.gameObject.SetActive(!isOn);
        TorusGameManager.instance.mVirtual_GrenadeBtn.SetAvailable(!isOn);
        TorusGameManager.instance.mVirtual_MeleeBtn.SetAvailable(!isOn);
        TorusGameManager.instance.mVirtual_ZoomFireBtn.SetAvailable(isOn);
        TorusGameManager.instance.mVirtual_BombPlantBtn.SetSecondAvailable(!isOn);
        TorusGameManager.instance.mVirtual_BombDefuseBtn.SetSecondAvailable(!isOn);
        if (isOn)
        {
            mEquipGun.mAudio.spatialBlend = 0f;
            anim_top.SetBreathe(mEquipGun.mGunType);
            anim_bottom.SetBreathe_Bottom();
            m_CurrentMoveSpeed = 0;
            m_PrevMoveSpeed = 0;
            SetEmitFlag(PLAYEREMITFLAG.EMIT_POS);
            SetEmitFlag(PLAYEREMITFLAG.EMIT_SPEED);
            EmitData();
            
        }
        else
        {
            mEquipGun.mAudio.spatialBlend = 1f;
        }
    }

    /// <summary>
    /// For the living own player: touching a layer 18 trigger offers planting to team 1 while no
    /// bomb is planted, and touching a layer 19 trigger offers defusing to team 2.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if(isDead)
        {
            return;
        }

        if (isOwn)
        {
            if(collision.gameObject.layer == 18)
            {
                if(isPlant)
                {
                    return;
                }
                if (isMyTeamNum == 1)
                {
                    TorusGameManager.instance.mVirtual_BombPlantBtn.SetAvailable(true);
                }
            }
            if (collision.gameObject.layer == 19)
            {
                if (isMyTeamNum == 2)
                {
                    TorusGameManager.instance.mVirtual_BombDefuseBtn.SetAvailable(true);
                }
            }
        }
    }

    /// <summary>
    /// Leaving the zones withdraws the button and stops the state flag. bombTime and defuseTime are
    /// not reset here, so the timers keep their values.
    /// </summary>
    public void OnTriggerExit2D(Collider2D collision)
    {
        if (isOwn)
        {
            if (collision.gameObject.layer == 18)
            {
                if (isMyTeamNum == 1)
                {
                    TorusGameManager.instance.mVirtual_BombPlantBtn.SetAvailable(false);
                    isBomb = false;
                }
            }
            if (collision.gameObject.layer == 19)
            {
                if (isMyTeamNum == 2)
                {
                    TorusGameManager.instance.mVirtual_BombDefuseBtn.SetAvailable(false);
                    isDefuse = false;
                }
            }
        }
    }

    /// <summary>
    /// Remote plant start or cancel, with the same sound and animation as the own player's
    /// handlers.
    /// </summary>
    public void PlantingBomb(Vector2 pos, bool _status)
    {
        if(_status)
        {

            isBomb = true;
            SoundManager.instance.PlayFXSound(mAudio, mBombSound[0]);
            anim_top.SetPlantBomb(mEquipGun.mGunType);
            anim_bottom.SetPlantBomb_Bottom();
        }
        else
        {
            isBomb = false;
            SoundManager.instance.StopFXSound(mAudio);
            anim_top.SetPlantBomb_End(mEquipGun.mGunType);
            anim_bottom.SetPlantBomb_End_Botton();
        }
    }

    /// <summary>
    /// Spawns the bomb at the reported position only when none exists yet, marks it planted and
    /// turns off the plant button.
    /// </summary>
    public void PlantedBomb(Vector2 pos, bool _status)
    {
        if (TorusGameManager.instance.Bombs.transform.childCount <= 0)
        {
            isPlant = true;
            isBomb = false;
            BombObj = Instantiate(bomb, pos, Quaternion.identity);
            BombObj.transform.SetParent(BombParent);
            TorusGameManager.instance.mVirtual_BombPlantBtn.Call_Action_Up();
            TorusGameManager.instance.mVirtual_BombPlantBtn.SetThirdAvailable(false);
            TorusGameManager.instance.SetPlantSound();
        }
    }

    /// <summary>
    /// Remote defuse start or cancel, mirroring the plant handler.
    /// </summary>
    public void DefusingBomb(Vector2 pos, bool _status)
    {
        if(_status)
        {
            isDefuse = true;
            SoundManager.instance.PlayFXSound(mAudio, mBombSound[1]);
            anim_top.SetPlantBomb(mEquipGun.mGunType);
            anim_bottom.SetPlantBomb_Bottom();
        }
        else
        {
            isDefuse = false;
            SoundManager.instance.StopFXSound(mAudio);
            anim_top.SetPlantBomb_End(mEquipGun.mGunType);
            anim_bottom.SetPlantBomb_End_Botton();
        }
    }

    /// <summary>
    /// Removes every bomb under BombParent, disables the defuse button and plays the defuse sound.
    /// The host reports a point for team 2 (blue).
    /// </summary>
    public void DefusedBomb(Vector2 pos, bool _status)
    {
        isDefuse = false;
        int count = BombParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (BombParent.GetChild(i) != null)
                {
                    Destroy(BombParent.GetChild(i).gameObject);
                }
            }
        }
        TorusGameManager.instance.mVirtual_BombDefuseBtn.SetAvailable(false);
        TorusGameManager.instance.SetDefuseSound();
        if (TorusNetworkManager.instance.mMyHost)
        {
            TorusGameManager.instance.GetOwnPlayer().SendEmitScore(2);
        }
        deathtobomb();
    }

    /// <summary>
    /// Starts a new round. The bomb, bullets and drops are cleared, InitData and RevivePlayer run,
    /// and isGameResulting is cleared last, so Update and FixedUpdate stay idle until the reset is
    /// complete.
    /// </summary>
    public void ResetGame()
    {
        TorusGameManager.instance.mVirtual_BombPlantBtn.SetThirdAvailable(true);
        deathtobomb();
        UICtroller.instance.ObserverModeOff();
        TorusGameManager.instance.RemoveBomb();
        TorusGameManager.instance.RemoveAllBullets();
        TorusGameManager.instance.RemoveAllDropItems();
        InitData();
        SwitchingGrenadeToCross_Joystick();
        TorusGameManager.instance.SetPlantTimerOff();
        TorusGameManager.instance.RoundToTimer = TorusGameManager.BOMBMISSIONTIME;
        RevivePlayer();
        AllSceneManager.instance.isGameResulting = false;
    }

    public void SwitchingCrossToGrenade_Joystick()
    {
        m_cross.gameObject.SetActive(false);
        m_grenade_joystck.gameObject.SetActive(true);
    }

    public void SwitchingGrenadeToCross_Joystick()
    {
        m_cross.gameObject.SetActive(true);
        m_grenade_joystck.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancels a defuse and tells the server with status false. Unlike OnBombDefuseBtn_Up it does
    /// not stop the loop sound.
    /// </summary>
    public void ResetDefuse()
    {
        isDefuse = false;
        defuseTime = 0f;
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("posX", transform.position.x);
        json.Add("posY", transform.position.y);
        json.Add("status", isDefuse);
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        Debug.Log(data);

        TorusNetworkManager.instance.EmitJson("DefusingBomb", data);
        TorusGameManager.instance.Progress.SetActive(false);
        anim_top.SetPlantBomb_End(mEquipGun.mGunType);
        anim_bottom.SetPlantBomb_End_Botton();
    }

    void KillSuicideAnim()
    {
        TorusGameManager.instance.SetSuicideAnim();
    }

    /// <summary>
    /// Kill streak: each kill inside the 2.5 s window raises the count shown by SetPlayKillAnim.
    /// After the fourth the count returns to 0, so kills 1, 2, 3, 4 are followed by 1 again.
    /// </summary>
    void KillRateSound()
    {
        mKillFlag = true;
        if (mKillTimer >= 0)
        {
            mKillTimer = 2.5f;
            mKillCount++;
            TorusGameManager.instance.SetPlayKillAnim(mKillCount);
            if (mKillCount >= 4)
            {
                mKillCount = 0;
            }
        }
        else
        {
            mKillTimer = 2.5f;
            mKillCount = 1;
            TorusGameManager.instance.SetPlayKillAnim(mKillCount);
        }
    }

    /// <summary>
    /// Gold is kills × 5 minus deaths × 3, plus MyWinScore outside mode 0, and never below 0. For
    /// example, 4 kills and 3 deaths give 20 − 9 = 11, while 1 kill and 2 deaths give 0. The result
    /// is stored in MyPoint and sent at once.
    /// </summary>
    public int Calculator()
    {
        int totalGold;
        if (isMode == 0)
        {
            totalGold = MyKillScore * 5 - MyDeathScore * 3;

            if (totalGold <= 0)
            {
                totalGold = 0;
            }

            MyPoint = totalGold;

            SetEmitFlag(PLAYEREMITFLAG.EMIT_GOLD);
            EmitData();

            return MyPoint;
        }
        else
        {
            totalGold = MyKillScore * 5 + MyWinScore - MyDeathScore * 3;

            if (totalGold <= 0)
            {
                totalGold = 0;
            }

            MyPoint = totalGold;

            SetEmitFlag(PLAYEREMITFLAG.EMIT_GOLD);
            EmitData();

            return MyPoint;
        }
    }

    /// <summary>
    /// Other grenade types play no sound.
    /// </summary>
    private void GrenadeSoundType (GRENADETYPE _type)
    {
        if(_type == GRENADETYPE.NORMAL)
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, mGrenadeSound[0]);
        }
        else if(_type == GRENADETYPE.SMOKE)
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, mGrenadeSound[1]);
        }
        else if(_type  == GRENADETYPE.FLASH)
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, mGrenadeSound[2]);
        }
    }

    /// <summary>
    /// Loads each body part's clothing asynchronously from
    /// "character_resource/clothe_asset/&lt;name&gt;/&lt;0 or 1&gt;/&lt;part&gt;", with team 2
    /// using folder 1. Each part is equipped on both body halves as soon as it loads, and three
    /// physics steps pass before the next part, which spreads the work over time.
    /// </summary>
    IEnumerator ChangeClotheAsync(string _name)
    {
        string[] partNames =
        {
            "망토",
            "머리",
            "몸",
            "오른_발",
            "오른_손1",
            "오른_손2",
            "오른_손3",
            "오른_어깨",
            "오른_종아리",
            "오른_팔",
            "오른_허벅지",
            "왼_발",
            "왼_손",
            "왼_어깨",
            "왼_종아리",
            "왼_팔",
            "왼_허벅지",
            "죽음_다리",
            "죽음_머리",
            "죽음_몸",
            "죽음_발",
            "죽음_손",
            "죽음_팔"
        };

        int index = 0;

        List<EquipAssetExample> asset = null;

        if(isMyTeamNum == 2)
        {
            while (index < partNames.Length)
            {
                ResourceRequest request = Resources.LoadAsync(string.Format("character_resource/clothe_asset/{0}/1/{1}", _name, partNames[index]), typeof(EquipAssetExample));

                // 혹시 다 불러오지 못했을 경우 대기
                yield return request;

                if (asset == null)
                {
                    asset = new List<EquipAssetExample>();
                }

                asset.Add((EquipAssetExample)(request.asset));

                EquipSystemExample.instance.Equip(equipSystem, asset[index]);
                EquipSystemExample.instance.Equip(equipSystem_bottom, asset[index]);

                index++;

                // 클로딩 끊김방지
                yield return new WaitForFixedUpdate();
                yield return new WaitForFixedUpdate();
                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            while (index < partNames.Length)
            {
                ResourceRequest request = Resources.LoadAsync(string.Format("character_resource/clothe_asset/{0}/0/{1}", _name, partNames[index]), typeof(EquipAssetExample));

                // 혹시 다 불러오지 못했을 경우 대기
                yield return request;

                if (asset == null)
                {
                    asset = new List<EquipAssetExample>();
                }

                asset.Add((EquipAssetExample)(request.asset));

                EquipSystemExample.instance.Equip(equipSystem, asset[index]);
                EquipSystemExample.instance.Equip(equipSystem_bottom, asset[index]);

                index++;

                // 클로딩 끊김방지
                yield return new WaitForFixedUpdate();
                yield return new WaitForFixedUpdate();
                yield return new WaitForFixedUpdate();
            }
        }
    }

    /// <summary>
    /// Dead bodies sort at −1 (upper) and −2 (lower), behind living players at 1 and 0.
    /// </summary>
    private void PlayerDeathLayerChanger(bool _isdead)
    {
        if(_isdead)
        {
            anim_top.gameObject.GetComponent<SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = -1;
            anim_bottom.gameObject.GetComponent<SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = -2;
        }
        else
        {
            anim_top.gameObject.GetComponent<SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim_bottom.gameObject.GetComponent<SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = 0;
        }
    }

    /// <summary>
    /// "swap" true means the SR main gun is in hand and false means the sub gun; see
    /// ReceiveSwapWeapon.
    /// </summary>
    private void OtherPlayerSwapWeapon(bool isChange)
    {
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("swap", isChange);
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        TorusNetworkManager.instance.EmitJson("SwapWeapon", data);
    }

    /// <summary>
    /// Applies a remote weapon swap: true holds the main gun, false the sub gun, each only if it
    /// exists.
    /// </summary>
    public void ReceiveSwapWeapon(bool isChange)
    {
        if(isChange)
        {
            if(mMainGun != null)
            {
                mEquipGun = mMainGun;
            }
        }
        else
        {
            if(mSubGun != null)
            {
                mEquipGun = mSubGun;
            }
        }
    }
    /// <summary>
    /// The host sends the round time, plus the bomb position once one is planted, so other clients
    /// can correct their timers and late joiners can place the bomb.
    /// </summary>
    public void AsyncRoundTime()
    {
        if(TorusNetworkManager.instance.mMyHost == false)
        {
            return;
        }

        SetEmitFlag(PLAYEREMITFLAG.EMIT_TIME);

        if(isPlant == true)
        {
            SetEmitFlag(PLAYEREMITFLAG.EMIT_BOMB);
        }

        EmitData();
    }

    /// <summary>
    /// Sends a zero-time "ThrowGrenade" from the current grenade's direction and range, ends the
    /// throw pose, uses up one grenade and restores the aim stick.
    /// </summary>
    void GrenadeSuicide()
    {
        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        json.Add("id", TorusNetworkManager.instance.mMySocketID);
        json.Add("x", mEquipGrenade.mMoveDirection.x);
        json.Add("y", mEquipGrenade.mMoveDirection.y);
        json.Add("posX", transform.position.x);
        json.Add("posY", transform.position.y);
        json.Add("time", 0f);
        json.Add("range", mEquipGrenade.mShootRange);
        json.Add("ready", true);
        json.Add("throw", true);
        string data = json.ToString().Replace("\r\n  ", string.Empty);
        data = data.Replace("\r\n}", "}");

        TorusNetworkManager.instance.EmitJson("ThrowGrenade", data);
        anim_top.SetThrow_End(mEquipGun.mGunType);
        anim_bottom.SetThrow_End_Bottom();
        StartCoroutine(GrenadeDelay());
        isUsableGrenadeCount--;
        SwitchingGrenadeToCross_Joystick();
    }
}
