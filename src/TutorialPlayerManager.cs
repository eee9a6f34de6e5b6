/*
 * Runs one tutorial character, either the player-controlled one or a zombie, chosen by isOwn.
 * OnEnable calls InitData, which resets state and creates the gun, grenade and knife instances;
 * Start runs after it and hooks the on-screen buttons and the grenade stick for the owner. Each
 * FixedUpdate does nothing while the tutorial or this character is stopped. Otherwise a living
 * owner reads the sticks through PlayerControlCheck and a living zombie walks toward the owner
 * through WalkingZombie, and ammo and grenades are then refilled until the phase flags are all
 * set. Hits travel from ShootAction through TutorialManager.GetZombie into the target's
 * ReceiveHitDamageOwn and AddHP. The Swap*Weapon methods replace the guns, and EndGame destroys
 * every weapon instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Spine.Unity.Examples;

//---------------------------------------------------------
// 인게임중 클리어와 실패에 대한 정의. 플레이어 매니저
//---------------------------------------------------------
public class TutorialPlayerManager : MonoBehaviour
{
    //=========================
    // 소리
    //=========================
    public AudioSource mAudio;
    /// <summary>
    /// One clip is picked at random in AddHP each time damage lands, so the array needs at least
    /// one entry; an empty array makes the index throw.
    /// </summary>
    public AudioClip[] mHitVoiceSound;
    /// <summary>
    /// CharacterMove picks a random step clip from here, so the array needs at least one entry.
    /// </summary>
    public AudioClip[] mWalkSound;
    /// <summary>
    /// GrenadeSoundType uses index 0 for BOMB, 1 for SMOKE and 2 for FLASH, so three entries are
    /// needed before those types are thrown.
    /// </summary>
    public AudioClip[] mGrenadeSound;
    /// <summary>
    /// Played by fire and Reloadforced, but only when there is reserve ammo to load.
    /// </summary>
    public AudioClip mReloadSound;

    /// <summary>
    /// Movement stick. While zoomed, touching it turns the character toward ZoomTarget and does not
    /// move it.
    /// </summary>
    public Tutorial_Joystick m_joystick;
    /// <summary>
    /// Aim stick. Touching it sets the sight angle and fires. It is shown and hidden opposite the
    /// grenade stick.
    /// </summary>
    public Tutorial_Joystick m_cross;
    /// <summary>
    /// Grenade aim stick. Start sets m_isGrenadeThrow from its press and release, and it is visible
    /// only between the grenade button press and the throw.
    /// </summary>
    public Tutorial_Joystick m_grenade_joystck;

    [Header("총 풀링")]
    public BaseGun2 mEquipGun;
    /// <summary>
    /// Zoom and the SR checks look at this gun's type, not at the equipped one.
    /// </summary>
    public BaseGun2 mMainGun;
    /// <summary>
    /// Present only when the main gun names a sub gun. With an SR main gun it is what fires while
    /// not zoomed.
    /// </summary>
    public BaseGun2 mSubGun;
    /// <summary>
    /// Thrown grenades are moved under this transform, and RemoveBomb destroys all of its children.
    /// </summary>
    public Transform m_bullet_pool; // 총알 풀링
    /// <summary>
    /// Its x and y become the start point passed to Shoot.
    /// </summary>
    public Transform m_bullet_pos; // 총알 나오는 곳

    [Header("근접무기 풀링")]
    public Tutorial_Melee mEquipMelee;

    [Header("수류탄 풀링")]
    BaseGrenade2 mEquipGrenade;
    /// <summary>
    /// A copy of NormalGrenade made in InitData. It is the template for every held grenade and the
    /// source of the refill count.
    /// </summary>
    public BaseGrenade2 mBaseGrenade;

    [Header("키 조작 풀링")]
    private int m_MoveAngle;
    private int m_PrevMoveAngle;
    /// <summary>
    /// Facing in degrees, clockwise from up. It is applied as a rotation of -m_LocalSightAngle
    /// about z, and it is the angle passed to Shoot.
    /// </summary>
    private float m_LocalSightAngle;
    private int m_EmitSightAngle;
    private int m_PrevEmitSightAngle;
    private Transform m_PlayerTransform;
    /// <summary>
    /// Performs the collision-aware moves in CharacterMove.
    /// </summary>
    private CharacterController2D m_Controller;
    private Vector2 m_CurrentPosition;
    /// <summary>
    /// Unit walking direction, built from the move angle or, for zombies, from the zombie-to-player
    /// line.
    /// </summary>
    private Vector2 m_MoveVec;
    private Vector2 m_DirectionVec;
    /// <summary>
    /// Grenade direction while aiming. It is copied into the grenade only until the throw is
    /// flagged.
    /// </summary>
    private Vector2 m_GrenadeVec; // 수류탄 방향 정해야한다.
    /// <summary>
    /// The owner uses 0, 1, 1.5 or 3 and a zombie always uses 1. Animations and step sounds branch
    /// on the limits 1 and 3.
    /// </summary>
    public float m_CurrentMoveSpeed;
    public float m_PrevMoveSpeed;
    public bool m_Fire;
    public bool m_Reload;
    /// <summary>
    /// Snapping step for move angles. With the default of 1, half a step is 0 in integer math, so
    /// angles pass through unchanged.
    /// </summary>
    public int m_AngleDirCount = 1;
    public float m_Delay = 0.5F;

    [Header("스파인 애니메이션")]
    public MeshRenderer player_image;
    public MeshRenderer player_image_bottm;
    public SpriteRenderer player_shadow;
    public PlayerAnimationChanger anim_top;
    public PlayerAnimationChanger anim_bottom;

    [Header("클라이언트용 히트박스")]
    public BoxCollider2D mColliderHitbox;

    private float mWalkElapsedtime;
    /// <summary>
    /// With 0, shots are fired only while the aim stick is dragged to its edge. With any other
    /// value, any touch fires.
    /// </summary>
    public int isAimStyle = 1; // 0 뷰티장 1 야생장

    public bool isZoom;
    /// <summary>
    /// The point that zoom aiming turns toward.
    /// </summary>
    public Transform ZoomTarget;

    public Bomb bomb;
    /// <summary>
    /// isBomb and isDefuse are only read here. While either is set, breathe animations, melee and
    /// the grenade button are blocked.
    /// </summary>
    public bool isBomb;
    public bool isPlant;
    /// <summary>
    /// Set for 0.44 seconds by a melee swing. It blocks grenades, reloads and upper-body move
    /// animations.
    /// </summary>
    public bool isAttack;
    /// <summary>
    /// True from the grenade button press until one second after the throw, or until the grenade is
    /// cancelled.
    /// </summary>
    public bool isGrenade; // 수류탄
    public bool isReload;

    float bombTime;
    public bool isDefuse;
    float defuseTime;

    [Header("Player 장비 시스템")]
    public EquipsVisualsComponentExample equipSystem;
    public EquipsVisualsComponentExample equipSystem_bottom;

    [Header("이펙트")]
    public Transform m_effect_parent;
    public Gun_Fire_Effect m_effect;

    /// <summary>
    /// Once mKillFlag is set, FixedUpdate counts this down from 2.5 seconds. At zero it clears the
    /// flag and the kill count.
    /// </summary>
    private float mKillTimer;
    private int mKillCount;
    private bool mKillFlag;

    [Header("내캐릭터 이름")]
    public string mMyName;
    /// <summary>
    /// When AddHP drives it to zero or below, it is clamped to 0 and the character dies.
    /// </summary>
    public float HP;
    /// <summary>
    /// Decides player or zombie behaviour. Most input handlers return at once when it is false.
    /// </summary>
    public bool isOwn;
    public bool isDead;
    /// <summary>
    /// Decreased by one per throw. FixedUpdate refills it from mBaseGrenade while any phase flag is
    /// false.
    /// </summary>
    public int isUsableGrenadeCount;

    /// <summary>
    /// Set when the grenade stick is released. PlayerControlCheck reads it to throw, then clears
    /// it.
    /// </summary>
    private bool m_isGrenadeThrow; // 수류탄을 던졌나
    /// <summary>
    /// Set at the throw and cleared by GrenadeDelay one second later. While set, the grenade button
    /// is ignored.
    /// </summary>
    private bool m_isGrenadeDelayCheck;

    private string m_CurrentGun;
    private string m_CurrentGrenade;
    private string m_CurrentMelee;
    public string m_CurrentSkin;

    [Header("탄착군")]
    public GameObject mHitBox;

    [Header("튜토리얼용")]
    public BaseGun2 SCAR;
    public BaseGun2 BENELLI;
    public BaseGun2 AWP;
    public BaseGun2 M249;
    public BaseGun2 DG;

    public BaseGrenade2 NormalGrenade;
    public Tutorial_Melee NormalKnife;

    [Header("좀비용 애니메이션")]
    public ZombieAnimationChanger anim_zombie;

    /// <summary>
    /// Set by SetStop. FixedUpdate then returns before doing any work for this character.
    /// </summary>
    public bool isStop;

    private void Awake()
    {
        

    }

    /// <summary>
    /// Only the owner registers the grenade, melee and zoom-fire buttons and the grenade stick
    /// callbacks, and becomes the camera target.
    /// </summary>
    void Start()
    {
        
        if (isOwn)
        {
            TutorialManager.instance.mVirtual_GrenadeBtn.SetButtonEnterAction(OnGrenadeBtnAction);
            TutorialManager.instance.mVirtual_MeleeBtn.SetButtonInAction(OnMeleeBtnAction);
            TutorialManager.instance.mVirtual_ZoomFireBtn.SetButtonInAction(OnZoomFireBtnAction);

            // 조이스틱 눌렀을 때, 수류탄 던짐 False
            m_grenade_joystck.SetStickEnterAction(() =>
            {
                // A fresh touch on the grenade stick means aiming again, so no throw is pending.
                m_isGrenadeThrow = false;
            });

            // 뗏을 때 수류탄 던짐
            m_grenade_joystck.SetStickUpAction(() =>
            {
                // Release throws. The throw itself happens in the next PlayerControlCheck, which
                // sees this flag.
                m_isGrenadeThrow = true;
                SwitchingGrenadeToCross_Joystick();
            });

            // 카메라가 따라다니도록
            Tutorial_Camera.instance.SetTarget(this);
        }
    }

    /// <summary>
    /// Unity calls this before Start and again on every re-enable, so state and weapon instances
    /// are rebuilt each time.
    /// </summary>
    private void OnEnable()
    {
        // 사용 했던 데이터 초기화
        InitData();
    }

    /// <summary>
    /// Resets movement, combat and kill state, and creates new gun, grenade and knife instances as
    /// children of this transform. These are the objects EndGame destroys.
    /// </summary>
    public void InitData()
    {
        m_MoveAngle = 0;
        m_PrevMoveAngle = 0;
        m_LocalSightAngle = 0;
        m_EmitSightAngle = 0;
        m_PrevEmitSightAngle = 0;
        m_PlayerTransform = GetComponent<Transform>();
        if (isOwn)
        {
            // Only the owner is moved to the world origin. Zombies keep their placed position.
            m_PlayerTransform.position = Vector3.zero;
        }
        m_Controller = GetComponent<CharacterController2D>();
        m_CurrentPosition = transform.position;
        m_MoveVec = Vector2.zero;
        m_DirectionVec = Vector2.zero;
        m_GrenadeVec = Vector2.zero;
        m_Fire = true;
        m_Reload = false;
        isReload = false;
        m_CurrentMoveSpeed = 0;
        m_PrevMoveSpeed = 0;


        //---------------------------------------------
        // 튜토리얼용 세팅
        //---------------------------------------------
        mMainGun = Instantiate(SCAR, transform);
        // The owner flag is passed to each weapon instance it creates.
        mMainGun.isOwnGun(isOwn);

        if (mMainGun.mSubGun != null)
        {
            mSubGun = Instantiate(mMainGun.mSubGun, transform);
            mSubGun.isOwnGun(isOwn);
        }

        // An SR main gun equips the sub gun when one exists, so ZoomOn can switch to the SR. Any
        // other type equips the main gun.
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

        // Moves the muzzle effect anchor to the equipped gun's mEffectPos.
        ChangeGunFirePos();

        // The first copy becomes the template, and the second is the held grenade.
        mBaseGrenade = Instantiate(NormalGrenade, transform);
        mEquipGrenade = Instantiate(mBaseGrenade, transform);
        mEquipGrenade.isOwnGrenade(isOwn);

        mEquipMelee = Instantiate(NormalKnife, transform);
        mEquipMelee.isOwnMelee(isOwn);

        isGrenade = false;
        isAttack = false;
        isDead = false;
        isZoom = false;
        isPlant = false;
        mKillFlag = false;
        // The length of the kill count window in seconds, also restored each time the timer runs
        // out.
        mKillTimer = 2.5f;
        mKillCount = 0;

        // When there is no template grenade, the count falls back to 1.
        if (mBaseGrenade != null)
        {
            isUsableGrenadeCount = mBaseGrenade.mUsableCount;
        }
        else
        {
            isUsableGrenadeCount = 1;
        }

        // ZoomAvailable returns early for zombies or when TutorialManager.instance is null.
        ZoomAvailable();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Destroys each weapon instance that still exists. A destroyed one compares equal to null,
    /// which the checks allow for.
    /// </summary>
    public void EndGame()
    {
        if (mEquipGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mEquipGun.gameObject);
        }

        if (mBaseGrenade != null)
        {
            Destroy(mBaseGrenade.gameObject);
        }

        if (mEquipGrenade != null) // 기존 보유하던 수류탄을 제거해준다.
        {
            Destroy(mEquipGrenade.gameObject);
        }

        if (mEquipMelee != null) // 기존 보유하던 근접무기를 제거해준다.
        {
            Destroy(mEquipMelee.gameObject);
        }

        if (mMainGun != null)
        {
            Destroy(mMainGun.gameObject);
        }

        if (mSubGun != null)
        {
            Destroy(mSubGun.gameObject);
        }
    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed step, so timers and moves advance by
    /// that step each call.
    /// </summary>
    void FixedUpdate()
    {
        // The tutorial-wide stop is checked before this character's own stop.
        if (TutorialManager.instance.isStop)
        {
            return;
        }
        else
        {
            if (isStop)
            {
                return;
            }
        }
        
        if (!isDead)
        {
            if (isOwn)
            {
                PlayerControlCheck();
            }
            else
            {
                WalkingZombie();
            }

            // Example: with a 0.02 step, a running window drops from 2.5 to 0 after 125 ticks and
            // then resets.
            if (mKillFlag)
            {
                mKillTimer -= Time.deltaTime;
            }

            // 킬 카운트는 시간내에 킬 내에 킬 초과
            if (mKillTimer <= 0)
            {
                mKillFlag = false;
                mKillTimer = 2.5f;
                mKillCount = 0;
            }
        }
        else
        {
            // 플레이어
            if (isOwn)
            {
                // While dead, the death animations are set again on every tick.
                anim_top.SetDeath();
                anim_bottom.SetBreathe_Bottom();
            }
            else  // 좀비
            {
                anim_zombie.SetDeath();
                player_shadow.gameObject.SetActive(false);
            }
        }

        // 튜토리얼 무한 총알.
        if (!TutorialManager.instance.is1PhaseKillZombie)
        {
            // This block repeats for five phase flags, and the first one that is still false does
            // the refill. Example: 30 rounds per magazine times 3 magazines gives 90 reserve
            // rounds once the reserve reaches 0.
            if (mEquipGun.mCurrentTotalMagazineCount <= 0)
            {
                mEquipGun.mCurrentTotalMagazineCount = mEquipGun.mOneMagazineCapacity * mEquipGun.mTotalMagazineCount;
            }

            if (isUsableGrenadeCount <= 0)
            {
                isUsableGrenadeCount = mBaseGrenade.mUsableCount;
            }
        }

        if (!TutorialManager.instance.is2PhaseKillZombie)
        {
            if (mEquipGun.mCurrentTotalMagazineCount <= 0)
            {
                mEquipGun.mCurrentTotalMagazineCount = mEquipGun.mOneMagazineCapacity * mEquipGun.mTotalMagazineCount;
            }

            if (isUsableGrenadeCount <= 0)
            {
                isUsableGrenadeCount = mBaseGrenade.mUsableCount;
            }
        }

        if (!TutorialManager.instance.is3PhaseKillZombie2)
        {
            if (mEquipGun.mCurrentTotalMagazineCount <= 0)
            {
                mEquipGun.mCurrentTotalMagazineCount = mEquipGun.mOneMagazineCapacity * mEquipGun.mTotalMagazineCount;
            }

            if (isUsableGrenadeCount <= 0)
            {
                isUsableGrenadeCount = mBaseGrenade.mUsableCount;
            }
        }

        if (!TutorialManager.instance.is4PhaseKillZombie)
        {
            if (mEquipGun.mCurrentTotalMagazineCount <= 0)
            {
                mEquipGun.mCurrentTotalMagazineCount = mEquipGun.mOneMagazineCapacity * mEquipGun.mTotalMagazineCount;
            }

            if (isUsableGrenadeCount <= 0)
            {
                isUsableGrenadeCount = mBaseGrenade.mUsableCount;
            }
        }

        if (!TutorialManager.instance.is5PhaseKillZombie)
        {
            if (mEquipGun.mCurrentTotalMagazineCount <= 0)
            {
                mEquipGun.mCurrentTotalMagazineCount = mEquipGun.mOneMagazineCapacity * mEquipGun.mTotalMagazineCount;
            }

            if (isUsableGrenadeCount <= 0)
            {
                isUsableGrenadeCount = mBaseGrenade.mUsableCount;
            }
        }        
    }

    /// <summary>
    /// Runs each fixed tick for the living owner. In zoom, only the aim turns. Otherwise it sets
    /// speed and facing from the move and aim sticks, picks upper and lower body animations, moves,
    /// advances the grenade aim or throw, and then fires according to isAimStyle.
    /// </summary>
    void PlayerControlCheck()
    {
        if (isZoom) // 줌 기능
        {
            if (m_joystick.isJoystickTouch())
            {
                // Child index 2 of this transform is the pivot for the aim angle, so the hierarchy
                // order matters here.
                Vector3 difference = ZoomTarget.position - gameObject.transform.GetChild(2).transform.position;
                float angle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
                // Within one unit of the target, the facing is left unchanged.
                if (Vector3.Distance(ZoomTarget.position, gameObject.transform.position) >= 1)
                {
                    m_PlayerTransform.localRotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
                }

                // eulerAngles.z lies in [0,360), so this gives 360 minus z, which is a clockwise
                // angle. Example: z = 30 gives 330.
                m_LocalSightAngle = m_PlayerTransform.eulerAngles.z - 360;
                m_LocalSightAngle = Mathf.Abs(m_LocalSightAngle);

                // Turns the counterclockwise-from-x atan2 angle into clockwise-from-up. Example: a
                // target straight up gives 90, and (90 - 90) * -1 = 0.
                m_MoveAngle = ((int)angle - 90) * -1;
                // Rounds to the nearest step by adding half a step and then integer dividing and
                // multiplying. Example with a step of 45: 100 + 22 = 122, 122 / 45 = 2, 2 * 45 =
                // 90.
                m_MoveAngle = m_MoveAngle + (m_AngleDirCount / 2);
                m_MoveAngle /= m_AngleDirCount;
                m_MoveAngle *= m_AngleDirCount;
            }

        }
        else
        {
            if (m_joystick.isJoystickTouch()) // 조이스틱이 작동하면
            {
                // 이동 조이스틱 각도값 측정해서 이동
                m_MoveAngle = (int)m_joystick.GetJoystickDragAngle();
                m_MoveAngle = m_MoveAngle + (m_AngleDirCount / 2);
                m_MoveAngle /= m_AngleDirCount;
                m_MoveAngle *= m_AngleDirCount;

                m_LocalSightAngle = m_MoveAngle;
                // Movement and facing both start from the move angle. An aim touch below overrides
                // the facing.
                m_MoveVec = Vector2FromAngle(m_MoveAngle);
                m_DirectionVec = Vector2FromAngle(m_MoveAngle);

                // 이동 조이스틱의 거리에 따라 이동 속도 조
                if (m_joystick.GetJoystickDragisExit() == true)  // 이동거리가 꽉 찼을 때만 난다.
                {
                    // 장전 중일 때는 무조건 느리게 걷기
                    if (mEquipGun.isReloading() || m_cross.isJoystickTouch())
                    {
                        m_CurrentMoveSpeed = 1.5F;
                    }
                    else // 정상 달리기
                    {
                        m_CurrentMoveSpeed = 3;
                    }
                }
                else
                {
                    // A partial drag always walks at 1.5.
                    m_CurrentMoveSpeed = 1.5F;
                }
            }
            else  // 이동 거리가 0
            {
                m_CurrentMoveSpeed = 0;
            }

            // 에임 조이스틱
            // 여기서는 총을 쏘기만한다.
            if (m_cross.isJoystickTouch()) // 조이스틱이 작동하면
            {
                // 에임방향 각도 각도값 측정해서 애이
                m_LocalSightAngle = m_cross.GetJoystickDragAngle();
                // Aiming replaces the facing taken from the move stick, so the character can walk
                // one way and face another.
                m_DirectionVec = Vector2FromAngle(m_LocalSightAngle);

                // 쏘는 동안 이동 속도 조절
                if (m_cross.isJoystickTouch() == true)
                {
                    // Moving while aiming is capped at 1. The legs use the side walk when the move
                    // and aim angles differ by a sideways amount.
                    if (m_joystick.isJoystickTouch()) // 전후방 이동일 때
                    {
                        m_CurrentMoveSpeed = 1;

                        // 사선 이동, 횡 이동 하체 조절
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
                        // Aiming while standing still keeps the character in place and plays the
                        // breathing legs.
                        m_CurrentMoveSpeed = 0F;
                        anim_bottom.SetBreathe_Bottom();
                    }
                }
            }

            // 그림 각도 표현
            m_PlayerTransform.localRotation = Quaternion.Euler(0f, 0f, -m_LocalSightAngle);


            // 전방 뛰기 및 걷기
            // 후방 걷기
            // 조이스틱 입력이 있는지 판단
            if (m_joystick.isJoystickTouch())
            {
                // Speed 3 is only reached without aiming. The upper body runs only when no grenade
                // or melee action is playing.
                if (m_CurrentMoveSpeed >= 3)
                {
                    // 공격 중이 아니고, 조준중이 아니다.
                    // 그리고 손은 대기 상태다.

                    if (isGrenade == false && isAttack == false && !m_cross.isJoystickTouch())
                    {
                        anim_top.SetRunning(mEquipGun.mGunType);
                    }

                    if (!m_cross.isJoystickTouch())
                    {
                        anim_bottom.SetRunning_Bottom();
                    }

                }
                else if (m_CurrentMoveSpeed >= 1)
                {
                    // Style 0 stops the upper-body walk only when the aim stick is at its edge.
                    // Other styles stop it on any aim touch.
                    if (isAimStyle == 0)  // 뷰티장
                    {
                        if (isGrenade == false && isAttack == false && !m_cross.GetJoystickDragisExit())
                        {
                            anim_top.SetWalking(mEquipGun.mGunType);
                        }
                        if (!m_cross.isJoystickTouch())
                        {
                            anim_bottom.SetWalking_Bottom();
                        }
                    }
                    else  // 야생장
                    {
                        if (isGrenade == false && isAttack == false && !m_cross.isJoystickTouch())
                        {
                            anim_top.SetWalking(mEquipGun.mGunType);
                        }
                        if (!m_cross.isJoystickTouch())
                        {
                            anim_bottom.SetWalking_Bottom();
                        }
                    }
                }

                // Example: speed 3 with a 0.02 step moves 0.06 units along m_MoveVec this tick.
                Vector2 move = m_MoveVec * m_CurrentMoveSpeed * Time.deltaTime; // 방향 * 속도 * 시간

                // 캐릭터 무브
                CharacterMove(move);
            }
            else
            {
                // Releasing the move stick stops the character. The upper body breathes only when
                // no aim, bomb, defuse, grenade, melee or reload is active.
                m_CurrentMoveSpeed = 0;

                anim_bottom.SetBreathe_Bottom();

                if(isAimStyle == 0)  // 뷰티장
                {
                    // 조이스틱이 작동하고, 사선이면 쏘고
                    // 조이스틱이 작동하면,
                    if (m_cross.isJoystickTouch())
                    {
                        if (!m_cross.GetJoystickDragisExit() && !isBomb && !isDefuse && !isGrenade && !isAttack && !isReload)
                        {
                            anim_top.SetBreathe(mEquipGun.mGunType);
                        }
                    }
                    else
                    {
                        // 일반 가만이 있을 때,
                        if (!isBomb && !isDefuse && !isGrenade && !isAttack && !isReload)
                        {
                            anim_top.SetBreathe(mEquipGun.mGunType);
                        }
                    }
                }
                else  // 야생장
                {
                    // 일반 가만이 있을 때,
                    if (!m_cross.isJoystickTouch() && !isBomb && !isDefuse && !isGrenade && !isAttack && !isReload)
                    {
                        anim_top.SetBreathe(mEquipGun.mGunType);
                    }
                }
            }

            //------------------------------------------------------------
            // 수류탄을 던지려면
            //------------------------------------------------------------
            if (isGrenade == true)
            {
                // Grenade flow: the button arms a hidden grenade, touching the stick shows it and
                // aims it, and releasing throws it.
                if (mEquipGrenade != null)
                {
                    //------------------------------------------------ 
                    // 1. 수류탄을 준비하고 있다.
                    // 블록 오브젝트를 움직여준다.
                    //------------------------------------------------ 
                    if (m_grenade_joystck.isJoystickTouch() == true) // 수류탄이 작동하면
                    {
                        // While aiming the grenade, the grenade stick sets the facing and the
                        // throw direction.
                        m_LocalSightAngle = m_grenade_joystck.GetJoystickDragAngle();
                        m_DirectionVec = Vector2FromAngle(m_LocalSightAngle);
                        m_GrenadeVec = m_DirectionVec;

                        // The grenade becomes visible and plays the pin sound on the first frame
                        // of aiming only.
                        if (!mEquipGrenade.gameObject.activeSelf)
                        {
                            mEquipGrenade.gameObject.SetActive(true);

                            // 수류탄 던지기 전 핀 뽑는 효과음
                            mEquipGrenade.SetPinSound();
                        }

                        // Once a release is flagged, the direction is frozen at its last aimed
                        // value.
                        if (!m_isGrenadeThrow)
                        {
                            mEquipGrenade.mMoveDirection = m_GrenadeVec;
                        }

                        // Until the throw, the grenade stays on the player's position.
                        mEquipGrenade.gameObject.transform.position = gameObject.transform.position;

                    }

                    // 그림 각도 표현
                    m_PlayerTransform.localRotation = Quaternion.Euler(0f, 0f, -m_LocalSightAngle);

                    //------------------------------------------------
                    // 2. 수류탄 방향과 속도을 정했다.
                    // 조이스틱에서 손을 뗄 경우
                    //------------------------------------------------ 
                    if (m_isGrenadeThrow)
                    {
                        // Blocks the grenade button until GrenadeDelay clears it.
                        m_isGrenadeDelayCheck = true;

                        // The sound is chosen by the grenade type. StartThrow then launches the
                        // grenade.
                        GrenadeSoundType(mEquipGrenade.mType);
                        mEquipGrenade.StartThrow(); // 개시                                

                        // 수류탄을 조준하는 버튼을 일반 버튼으로 교체
                        SwitchingGrenadeToCross_Joystick();

                        // 혹시 모르니 한번 판단들어가고
                        if (mEquipGrenade != null)
                        {
                            //------------------------------------------------
                            // Step.3 수류탄을 던졌다.
                            // 블록 오브젝트를 움직여준다.
                            //------------------------------------------------  
                            if (!mEquipGrenade.gameObject.activeSelf)
                            {
                                mEquipGrenade.gameObject.SetActive(true);

                                // 수류탄 던지기 전 핀 뽑는 효과음
                                mEquipGrenade.SetPinSound();
                            }

                            // Reparenting lets the thrown grenade move without following the
                            // player, and lets RemoveBomb find it.
                            mEquipGrenade.transform.parent = m_bullet_pool;
                            // Range is the stick's drag length value times 4. Example: 0.5 gives
                            // 2.
                            mEquipGrenade.mShootRange = m_grenade_joystck.GetJoystickExitLengthNormal() * 4;
                            // The count can go to zero here. FixedUpdate refills it while any
                            // phase flag is false.
                            isUsableGrenadeCount -= 1;

                            // Cleared so the next grenade waits for its own release.
                            m_isGrenadeThrow = false;
                        }

                        anim_top.SetThrow_End(mEquipGun.mGunType);
                        anim_bottom.SetThrow_End_Bottom();

                        // isGrenade is cleared one second later, so the throw animation finishes
                        // first.
                        StartCoroutine(GrenadeDelay());
                    }
                }
                else // 보유중인 수류탄이 없다면
                {
                    // With no grenade instance, this returns while the aim stick is showing. The
                    // empty throw only plays while the grenade stick is up.
                    if (m_cross.gameObject.activeSelf == true)
                    {
                        return;
                    }

                    anim_top.SetThrow_End(mEquipGun.mGunType);
                    anim_bottom.SetThrow_End_Bottom();

                    StartCoroutine(GrenadeDelay());

                    // Even an empty throw uses one grenade.
                    isUsableGrenadeCount -= 1;
                    SwitchingGrenadeToCross_Joystick();

                }
            }

            // 전체 조준용
            if (isAimStyle == 0)
            {                
                // Style 0 fires only at a full aim drag. Other styles fire on any aim touch.
                if (m_cross.GetJoystickDragisExit() == true)  // 이동거리가 꽉 찼을 때만 난다.
                {
                    fire();
                }
            }
            else  // 조준 버튼용(야생장)
            {
                if (m_cross.isJoystickTouch())
                {
                    fire();
                }
            }
                       
        }
    }

    /// <summary>
    /// Ends the grenade action one second after it starts, which unlocks the grenade button and
    /// upper-body animations.
    /// </summary>
    IEnumerator GrenadeDelay()
    {
        yield return new WaitForSeconds(1.0f);
        isGrenade = false;
        m_isGrenadeDelayCheck = false;
    }


    /// <summary>
    /// Moves through the controller, then writes the x and y back through a Vector2, so the local z
    /// becomes 0. It also plays step sounds on a timer that depends on the speed.
    /// </summary>
    void CharacterMove(Vector2 _move)
    {
        m_Controller.Move(_move);
        m_CurrentPosition.x = m_PlayerTransform.localPosition.x;
        m_CurrentPosition.y = m_PlayerTransform.localPosition.y;
        m_PlayerTransform.localPosition = m_CurrentPosition;
        // Keeps the hitbox centred on the character after the move.
        mColliderHitbox.transform.localPosition = Vector3.zero;

        // 무브 포즈 소리 내기
        if (m_CurrentMoveSpeed > 0)
        {
            // Step time builds up only while moving, and resets when a sound plays.
            mWalkElapsedtime += Time.deltaTime;
        }

        // Example: speed 3 plays a step at full volume every 0.3 seconds, 1.5 plays one every 0.4
        // seconds at 40% volume, and 1 plays one every 0.8 seconds at 40% volume.
        if (m_CurrentMoveSpeed >= 3)
        {
            if (mWalkElapsedtime >= 0.3f)
            {
                SoundManager.instance.PlayOneShotFXSound(mAudio, mWalkSound[UnityEngine.Random.Range(0, mWalkSound.Length)], SoundManager.instance.GetFXVolume());
                mWalkElapsedtime = 0;
            }
        }
        else if(m_CurrentMoveSpeed > 1)
        {
            if (mWalkElapsedtime >= 0.4f)
            {
                SoundManager.instance.PlayOneShotFXSound(mAudio, mWalkSound[UnityEngine.Random.Range(0, mWalkSound.Length)], SoundManager.instance.GetFXVolume() * 0.4f);
                mWalkElapsedtime = 0;
            }
        }
        else
        {
            if (mWalkElapsedtime >= 0.8f)
            {
                SoundManager.instance.PlayOneShotFXSound(mAudio, mWalkSound[UnityEngine.Random.Range(0, mWalkSound.Length)], SoundManager.instance.GetFXVolume() * 0.4f);
                mWalkElapsedtime = 0;
            }
        }
    }

    /// <summary>
    /// Shoots from m_bullet_pos along the facing when the magazine has rounds. Otherwise it either
    /// waits out a running reload or starts one. Several guards can block it first: death, a
    /// group-type reload, phase 4 or 5 not yet done, and one specific gun uuid.
    /// </summary>
    void fire()
    {
        if (isDead == true) // 죽으면 총 발사 못함
        {
            return;
        }
        
         // Only a group-type reload blocks shooting. Other reload types continue to the shot
         // below.
         if (mEquipGun.isReloading() == true) // 장전중이면 때문에 못 쏴
         {
             if (mEquipGun.mReloadType == RELOADTYPE.GROUP)
             {
                return;
             }
         }

        // Shooting is allowed only once the phase 4 and phase 5 flags are both set.
        if (!TutorialManager.instance.is4PhaseKillZombie)
        {
            return;
        }

        if (!TutorialManager.instance.is5PhaseKillZombie)
        {
            return;
        }

        // The gun with this uuid never fires through this path.
        if (mEquipGun.uuid.CompareTo("E0EB2F7C-4B2B-475C-89CF-A50E9664888F") == 0)
        {
            return;
        }
        
        
        //----------------------------------------------------------------
        // 클라이언트 캐릭터가 공격을 했어요. 구분해서 해당 무기 App_ 객체를 호출한다.
        //----------------------------------------------------------------
        Vector2 shootpos = new Vector2(m_bullet_pos.position.x, m_bullet_pos.position.y);
       
        // true면 앞에 누구에게 맞줬음.
        // false은 벽 or 땅에 맞췄음
        if (mEquipGun.isMagazineAvailable() == true) // 총알 수가 남아 있으면 발사
        {
            // 벽 or 좀비에 맞으면 true
            if (mEquipGun.Shoot(shootpos,m_LocalSightAngle, ShootAction) == true)
            {
                // Each shot that Shoot reports as a hit spawns a muzzle effect under the anchor
                // placed by ChangeGunFirePos.
                Gun_Fire_Effect fireEffect = Instantiate(m_effect, m_effect_parent);
                fireEffect.delay = 0.03f;

                anim_top.SetAttack(20f, mEquipGun.mGunType);
            }

        }
        else if (mEquipGun.isReloading() == true) // 총알 수가 0이여도 장전중이라면 Not 운동
        {
            // An empty magazine during a reload shows the breathe animation instead of firing.
            anim_top.SetBreathe(mEquipGun.mGunType);
        }
        else if (!isAttack && !isDead && !isGrenade && !mEquipGun.isReloading())
        {
            // 장전 소리 내기
            if (mEquipGun.mCurrentTotalMagazineCount > 0)
            {
                // With no reserve, the reload still starts but stays silent.
                SoundManager.instance.PlayOneShotFXSound(mAudio, mReloadSound);
            }

            // The reload delay reported by the gun is passed on to the reload button's cooldown
            // display.
            mEquipGun.ReloadExtention(delay => TutorialManager.instance.mVirtual_ReloadBtn.SetCoolDown(delay)); // 쿨타임 표시

            mEquipGun.Reload(); // 장전시킴
            // DelayReload holds isReload for 0.3 seconds, which keeps the breathe animation from
            // overriding the reload animation.
            StartCoroutine(DelayReload());

            anim_top.SetReload(mEquipGun.mGunType);
        }
    }

    /// <summary>
    /// Sets isReload at once and clears it 0.3 seconds later.
    /// </summary>
    IEnumerator DelayReload()
    {
        isReload = true;
        yield return new WaitForSeconds(0.3f);
        isReload = false;
    }

    /// <summary>
    /// Angle in degrees, clockwise from up. Example: 0 gives (0,1) and 90 gives (1,0).
    /// </summary>
    Vector2 Vector2FromAngle(float angle)
    {
        float radian = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Sin(radian), Mathf.Cos(radian)).normalized;
    }

    /// <summary>
    /// Returns true when the absolute angle difference falls in [45,135) or [225,315), which is
    /// sideways. Example: move 10 and aim 100 gives 90, so true. A difference of 315 or more, or a
    /// negative one, returns false. Each call also writes a debug log line.
    /// </summary>
    bool ViewAndCrossRadius(float move, float aim)
    {
        float angle = System.Math.Abs(move - aim);
        Debug.Log("angle : " + angle);

        if (angle < 45)  // 전방
        {
            return false;
        }
        else if (angle >= 45 && angle < 135)  // 좌측
        {
            return true;
        }
        else if (angle >= 135 && angle < 225)  // 후방
        {
            return false;
        }
        else if (angle >= 225 && angle < 315)  // 우측
        {
            return true;
        }

        return false;
    }



    /// <summary>
    /// Grenade types other than these three play no sound.
    /// </summary>
    void GrenadeSoundType(GRENADETYPE _type)
    {
        if (_type == GRENADETYPE.BOMB)
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, mGrenadeSound[0]);
        }
        else if (_type == GRENADETYPE.SMOKE)
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, mGrenadeSound[1]);
        }
        else if (_type == GRENADETYPE.FLASH)
        {
            SoundManager.instance.PlayOneShotFXSound(mAudio, mGrenadeSound[2]);
        }
    }

    // 조이스틱 하나의 표시를
    public void SwitchingCrossToGrenade_Joystick()
    {
        // The grenade stick replaces the aim stick, so the two are never shown together.
        m_cross.gameObject.SetActive(false);
        m_grenade_joystck.gameObject.SetActive(true);
    }

    public void SwitchingGrenadeToCross_Joystick()
    {
        // Shows the aim stick again. This is used after a throw, a cancel and an empty throw.
        m_cross.gameObject.SetActive(true);
        m_grenade_joystck.gameObject.SetActive(false);
    }


    // 모에 <--> 야스오의 공격판단
    public void ShootAction(Vector2 hitpos, string zombieID)
    {
        // An empty id means the shot hit something that is not a zombie, so no damage is dealt.
        // The id must not be null.
        if (zombieID.Length > 0)  // 좀비에 맞는다면
        {
            // 모에가 야스오를 공격
            // zombieID는 야스오의 몬스터아이디(게임 시작시 야스오마다 아이디가 다름)
            TutorialPlayerManager _zombie = TutorialManager.instance.GetZombie(zombieID);
            if (_zombie != null)
            {
                // 데몬 상태인 야스오는 제외 시킴
                if (_zombie.gameObject.layer != 15)
                {
                    // Deals the equipped gun's attack and armour pierce. A zombie on layer 15
                    // takes no damage.
                    TutorialManager.instance.GetZombie(zombieID).ReceiveHitDamageOwn(mEquipGun.mAtk, mEquipGun.mArmorPierce);
                }
            }
        }
    }

    /// <summary>
    /// Applies flat damage with zero pierce. GetZombie must find the id, because its result is used
    /// without a check.
    /// </summary>
    public void DamageAction(string zombieID, float _damage)
    {
        TutorialManager.instance.GetZombie(zombieID).ReceiveHitDamageOwn(_damage, 0);
    }

    // 모에가 야스오 폭발 공격(폭심지 안에 없으면 판정되지 않음)
    public void BombAction(Vector2 hitpos, string zombieID, float distance, float damage)
    {
        // Applies the full damage with zero pierce. The position and distance arguments are not
        // used in this method.
        TutorialManager.instance.GetZombie(zombieID).ReceiveHitDamageOwn(damage, 0);
    }


    // 피격
    public void ReceiveHitDamageOwn(float damage, float pierce)  // 피격 데미지
    {
        // Damage of zero or less is ignored. Death is decided by AddHP's return value.
        if (damage > 0)
        {
            // AddHP returns false only on the hit that kills.
            if (!AddHP(-damage, pierce))
            {
                isDead = true;
                Debug.Log("좀비죽음");
            }
        }
    }

    /// <summary>
    /// Adds to HP, so a negative value is damage. Returns false only when this call brings HP to
    /// zero. If HP is already at or below zero, it returns true with no change, so a death runs
    /// only once. Example: HP 100 and -30 gives 70 and true, while HP 20 and -30 clamps to 0, runs
    /// the death steps and returns false.
    /// </summary>
    public bool AddHP(float addHP, float pierce)
    {
        if (HP <= 0)
        {
            return true;
        }

        // 마이너스 일 때 아프다
        if (addHP < 0)
        {
            // Only damage plays a hit voice. Healing is silent.
            SoundManager.instance.PlayOneShotFXSound(mAudio, mHitVoiceSound[UnityEngine.Random.Range(0, mHitVoiceSound.Length)]);
        }

        HP += addHP;  // 받은 총알을 더해준다

        if (HP <= 0)
        {
            HP = 0;
            isDead = true;

            // 플레이어
            if (isOwn)
            {
                anim_top.SetDeath();
                anim_bottom.SetBreathe_Bottom();
            }
            else  // 좀비
            {
                anim_zombie.SetDeath();
                player_shadow.gameObject.SetActive(false);
            }

            // Lowers the sorting order so the body draws behind the living.
            PlayerDeathLayerChanger(true);

            isGrenade = false;
            // Hiding the hitbox stops the body from being hit again.
            mHitBox.SetActive(false);

            return false;
        }
        else
        {
            return true;
        }
    }

    // 레이어를 죽음으로 변경
    void PlayerDeathLayerChanger(bool _isdead)
    {
        // For the owner, death puts the top and bottom skeletons at -1 and -2, and revival puts
        // them back at 1 and 0. A zombie's skeleton always goes to -1.
        if (isOwn)
        {
            if (_isdead)
            {
                anim_top.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = -1;
                anim_bottom.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = -2;
            }
            else
            {
                anim_top.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = 1;
                anim_bottom.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = 0;
            }
        }
        else
        {
            // 스파인으로 해당 오브젝트 레이어변경
            anim_zombie.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = -1;
        }
    }

    // 총기 타입에 따라 줌 가능한 총과 버튼
    public void ZoomAvailable()
    {
        // Enables the zoom button only for an owner whose main gun is an SR.
        if (!isOwn)
        {
            return;
        }

        if (TutorialManager.instance == null)
        {
            return;
        }

        // The main gun's type is checked, because with an SR main gun the sub gun is what is
        // equipped.
        if (mMainGun.mGunType == GUNTYPE.SR)
        {
            TutorialManager.instance.mVirtual_ZoomBtn.SetAvailable(true);
        }
        else
        {
            TutorialManager.instance.mVirtual_ZoomBtn.SetAvailable(false);
        }
    }

    // 신비의 기사용 줌-----------------------------------------------------------
    public void ZoomOn(bool isOn)
    {
        // Entering zoom equips the SR main gun, and leaving it returns to the sub gun when there
        // is one. The effect anchor, the sticks and buttons, and the gun's sound are then set for
        // the new mode.
        if (!isOwn)
        {
            return;
        }

        isZoom = isOn;

        // When the main gun is not an SR, the equipped gun stays the same.
        if (isZoom)
        {
            // 줌버튼 활성화
            if (mMainGun.mGunType == GUNTYPE.SR)
            {
                mEquipGun = mMainGun;
            }
        }
        else
        {
            // 줌버튼 O
            if (mMainGun.mGunType == GUNTYPE.SR)
            {
                if (mSubGun != null)
                {
                    mEquipGun = mSubGun;
                }
            }
        }
        // Must run after the swap so the muzzle effect moves to the new gun.
        ChangeGunFirePos();


        // 조이스틱 불 끄고
        m_cross.gameObject.SetActive(!isOn);

        // 버튼들도 껏다 켜준다.
        TutorialManager.instance.mVirtual_GrenadeBtn.SetAvailable(!isOn);
        // Grenade and melee are unavailable while zoomed, and zoom-fire is available only while
        // zoomed.
        TutorialManager.instance.mVirtual_MeleeBtn.SetAvailable(!isOn);
        TutorialManager.instance.mVirtual_ZoomFireBtn.SetAvailable(isOn);

        if (isOn) // 줌 상태면

        {
            // 즐 상테면 사운드 음장감 제거 
            mEquipGun.mAudio.spatialBlend = 0;

            // A spatialBlend of 0 plays the gun sound as flat 2D while zoomed, and 1 returns it to
            // full 3D. Entering zoom also stops movement and sets the breathe animations.
            anim_top.SetBreathe(mEquipGun.mGunType);
            anim_bottom.SetBreathe_Bottom();
            m_CurrentMoveSpeed = 0;
        }
        else
        {
            // 줌 해제면 사운드 음장감 설정
            mEquipGun.mAudio.spatialBlend = 1;
        }
        
    }

    // 총 변경시 텍스처 변경
    public void ChangeMyGun(string _gunname)
    {
        // Loads the skin asset by name from Resources. Resources.Load returns null when the asset
        // is missing.
        EquipAssetExample equip = Resources.Load<EquipAssetExample>("character_resource/asset/" + _gunname);
        EquipSystemExample.instance.Equip(equipSystem, equip);
    }

    // 무기에 따른 총 발사 포즈
    public void ChangeGunFirePos()
    {
        // With no equipped gun, the anchor stays where it is.
        if (mEquipGun != null)
        {
            m_effect_parent.localPosition = mEquipGun.mEffectPos;
        }
    }

    public void ChangeMyMelee(string _name)
    {
        // Knife skins come from their own folder and go to the lower-body equip system.
        EquipAssetExample equip = Resources.Load<EquipAssetExample>("character_resource/knife_asset/" + _name);
        EquipSystemExample.instance.Equip(equipSystem_bottom, equip);
    }

    // 발사버튼 액션
    void OnZoomFireBtnAction()
    {
        // Zoom-fire is ignored while a grenade is being handled or when dead.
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
    /// Checks owner, melee, death, grenade, bomb and defuse state, then the knife's isBusy
    /// cooldown, before cancelling any reload and starting the swing.
    /// </summary>
    void OnMeleeBtnAction()
    {
        // 오너가 아니면
        if (!isOwn)
        {
            return;
        }

        // 근접공격중일 때
        if (isAttack)
        {
            return;
        }

        // 주거 잇을때
        if (isDead)
        {
            return;
        }

        // 수류탄 중일 때
        if (isGrenade)
        {
            return;
        }

        // 폭탄 설치중
        if (isBomb)
        {
            return;
        }

        // 폭탄 해체중
        if (isDefuse)
        {
            return;
        }


        if (isOwn)
        {
            // 나의 쿨 다운이 종료되지 않은 상테라면
            if (mEquipMelee.isBusy == true)
            {
                // Cancelling the reload only happens once the swing is certain to start.
                return;
            }

            // 근접 공격하면 재장전 취소
            mEquipGun.ReloadStop();

            // 나의 쿨 다운 시간
            StartCoroutine(MeleeAttackOnOff());
        }
    }

    /// <summary>
    /// Timeline: a melee animation starts, after 0.2 seconds the knife attacks if it is not busy,
    /// and after 0.24 more seconds the button cooldown is shown and isAttack clears. That is 0.44
    /// seconds in total.
    /// </summary>
    IEnumerator MeleeAttackOnOff()
    {
        isAttack = true;

        // 근접공격 Anim 중 하나 실행
        SetRandomMeleeMotion();

        yield return new WaitForSeconds(0.2f);

        // 쿨타임 체크
        if (!mEquipMelee.isBusy)
        {
            // 갑 주입하고 에니메이션 켬
            mEquipMelee.StartAttack();
        }
        
        yield return new WaitForSeconds(0.24f);

        // The cooldown display uses the knife's mDelay.
        TutorialManager.instance.mVirtual_MeleeBtn.SetCoolDown(mEquipMelee.mDelay);

        isAttack = false;
    }

    // 근접공격 Anim 중 하나 실행
    void SetRandomMeleeMotion()
    {
        // The int overload of Random.Range excludes its maximum, so the motion is 0, 1 or 2, and
        // the legs breathe in each case.
        if (isOwn)
        {
            // 3종              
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
        else
        {
            // Zombies have a single attack animation.
            anim_zombie.SetAttack();
        }
    }

    // 수류탄 버튼 액션
    public void OnGrenadeBtnAction()
    {
        // Blocked when no grenades are left, when dead, attacking, reloading, planting or
        // defusing, or within one second of the last throw. Otherwise each press toggles between
        // arming a grenade and cancelling it.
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

        if (m_isGrenadeDelayCheck)
        {
            return;
        }

        if (isOwn)
        {
            // A cancel destroys the held grenade without using up the count, and the aim stick
            // comes back.
            if (isGrenade == true)
            {
                // 수류탄을 조준하는 버튼을 일반 버튼으로 교체
                SwitchingGrenadeToCross_Joystick();
                mEquipGun.ReloadStop();

                // 수류탄을 취소중이면 파괴
                if (mEquipGrenade != null)
                {
                    Destroy(mEquipGrenade.gameObject);
                }

                isGrenade = false;
            }
            else
            {
                // [수류탄을 던짐] -> [일반 조준버튼으로 교체]
                SwitchingCrossToGrenade_Joystick();

                // 수류탄 던지면 재장전 취소
                mEquipGun.ReloadStop();

                // 수류탄을 생성
                if (mEquipGrenade != null && mEquipGrenade.transform.parent == transform)
                {
                    // The grenade InitData made is still held unthrown: it goes first.
                    Destroy(mEquipGrenade.gameObject);
                }
                // A new grenade is created from the template at the player's position, as a child
                // and hidden. Touching the grenade stick shows it.
                mEquipGrenade = Instantiate(mBaseGrenade, transform.position, Quaternion.Euler(Vector3.zero), transform);
                mEquipGrenade.gameObject.SetActive(false);
                mEquipGrenade.isOwnGrenade(isOwn);

                isGrenade = true;

                // The throw-start animation plays at arming. The throw-end animation waits for the
                // release.
                anim_top.SetThrow_Start(mEquipGun.mGunType);
            }
        }
    }

    // 강재 재장전-----------------------------------------------------------
    public void Reloadforced()
    {

        // A manual reload is refused during melee, a grenade action or a running reload, or when
        // dead.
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

        if (mEquipGun.isReloading() == true)
        {
            return;
        }

        // 장전 소리 내기
        if (mEquipGun.mCurrentTotalMagazineCount > 0 && mEquipGun.mCurrentMagazineCount < mEquipGun.mOneMagazineCapacity)
        {
            // The sound plays only when there is reserve ammo and the magazine is not full. Reload
            // is still requested in every case.
            SoundManager.instance.PlayOneShotFXSound(mAudio, mReloadSound);
        }

        mEquipGun.ReloadExtention(delay => TutorialManager.instance.mVirtual_ReloadBtn.SetCoolDown(delay));  // 쿨타임 표시
        mEquipGun.Reload();
    }

    public void PlayScenario(int _state)
    {
        if (!isOwn)
        {
            return;
        }

        //  0 : 시작. 이동
        //  1 : 좀비죽이기 1단계. 
        //  2 : 좀비 죽이기 2단계.
        //  3 : 좀비 죽이기 3단계.
        //  4 : 장전하기
        //  5 : 수류탄 던지기

        switch (_state)
        {
            case 0: // 시작. 이동

                break;

            case 1: // 좀비 죽이기
                
                break;

            case 2:                       

                break;
        }
    }


    //---------------------------------------------
    // 좀비 움직이기
    //---------------------------------------------
    void WalkingZombie()
    {
        // The rotation comes from the player-to-zombie vector offset by 90 degrees, which keeps
        // the zombie facing the owner player.
        Vector3 difference = transform.position - TutorialManager.instance.mOwnPlayer.gameObject.transform.position;
        float angle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        m_PlayerTransform.localRotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);

        m_MoveVec = transform.position - TutorialManager.instance.mOwnPlayer.gameObject.transform.position;
        m_MoveVec = m_MoveVec.normalized;
        // The speed is fixed at 1, so only the walking animation branch below is ever taken.
        m_CurrentMoveSpeed = 1;

        if (m_CurrentMoveSpeed >= 3)
        {
            anim_zombie.SetRunning();
        }
        else if (m_CurrentMoveSpeed >= 1)
        {
            anim_zombie.SetWalking();
        }
        else if (m_CurrentMoveSpeed == 0)
        {
            anim_zombie.SetBreathe();
        }

        // Negating the zombie-away-from-player vector moves the zombie toward the player. Example:
        // with a 0.02 step it covers 0.02 units per tick.
        Vector2 move = -m_MoveVec * m_CurrentMoveSpeed * Time.deltaTime; // 방향 * 속도 * 시간
        // 캐릭터 무브
        CharacterMove(move);
    }

    // 총교체
    // 아무무기 
    // 0
    public void SwapARWeapon()
    {
        // Each Swap*Weapon method follows the same steps: destroy both old guns, create the new
        // main gun, and create DG as the sub gun if the main names one. The skin is applied for
        // each, so the sub gun's skin is the last one set. Then the equipped gun is chosen by
        // type, and the anchor and zoom button are updated.
        if (!isOwn)
        {
            return;
        }

        if (mMainGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mMainGun.gameObject);
        }

        if (mSubGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mSubGun.gameObject);
        }

        mMainGun = Instantiate(SCAR, transform);
        mMainGun.isOwnGun(isOwn);
        // The skin path comes from GunManager's data for the gun's uuid.
        ChangeMyGun(GunManager.getInstance().GetGunScriptable(mMainGun.uuid).skin_path);

        if (mMainGun.mSubGun != null)
        {
            // The sub gun always comes from DG, not from the main gun's own mSubGun reference.
            mSubGun = Instantiate(DG, transform);
            mSubGun.isOwnGun(isOwn);
            ChangeMyGun(GunManager.getInstance().GetGunScriptable(mSubGun.uuid).skin_path);
        }

        // 총에 대한 설정값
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

        ChangeGunFirePos();
        ZoomAvailable();
        
    }

    // SR저격
    public void SwapSRWeapon()
    {
        if (!isOwn)
        {
            return;
        }

        if (mMainGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mMainGun.gameObject);
        }

        if (mSubGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mSubGun.gameObject);
        }

        // The AWP main gun makes the zoom button available through ZoomAvailable.
        mMainGun = Instantiate(AWP, transform);
        mMainGun.isOwnGun(isOwn);
        ChangeMyGun(GunManager.getInstance().GetGunScriptable(mMainGun.uuid).skin_path);

        if (mMainGun.mSubGun != null)
        {
            mSubGun = Instantiate(DG, transform);
            mSubGun.isOwnGun(isOwn);
            ChangeMyGun(GunManager.getInstance().GetGunScriptable(mSubGun.uuid).skin_path);
        }

        // 총에 대한 설정값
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

        ChangeGunFirePos();
        ZoomAvailable();

        // 스토리 텍스트
        TutorialManager.instance.Set2Phase_Text(3);
    }

    // SG산탄
    public void SwapSGWeapon()
    {
        if (!isOwn)
        {
            return;
        }

        if (mMainGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mMainGun.gameObject);
        }

        if (mSubGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mSubGun.gameObject);
        }

        // After setting the gun, this also empties the magazine and leaves a reserve of 2.
        mMainGun = Instantiate(BENELLI, transform);
        mMainGun.isOwnGun(isOwn);
        ChangeMyGun(GunManager.getInstance().GetGunScriptable(mMainGun.uuid).skin_path);

        if (mMainGun.mSubGun != null)
        {
            mSubGun = Instantiate(DG, transform);
            mSubGun.isOwnGun(isOwn);
            ChangeMyGun(GunManager.getInstance().GetGunScriptable(mSubGun.uuid).skin_path);
        }

        // 총에 대한 설정값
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

        ChangeGunFirePos();
        ZoomAvailable();

        // 탄창 조절
        mEquipGun.mCurrentMagazineCount = 0;
        // With the magazine at 0 and a reserve of 2, the next fire call starts a reload instead of
        // shooting.
        mEquipGun.mCurrentTotalMagazineCount = 2;

        // 스토리 텍스트
        TutorialManager.instance.Set3Phase_Text2(1);
    }

    // MG기관
    public void SwapMGWeapon()
    {
        if (!isOwn)
        {
            return;
        }

        if (mMainGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mMainGun.gameObject);
        }

        if (mSubGun != null) // 기존 보유하던 총을 제거해준다.
        {
            Destroy(mSubGun.gameObject);
        }

        // After the swap, this shows the third text of phase 3.
        mMainGun = Instantiate(M249, transform);
        mMainGun.isOwnGun(isOwn);
        ChangeMyGun(GunManager.getInstance().GetGunScriptable(mMainGun.uuid).skin_path);

        if (mMainGun.mSubGun != null)
        {
            mSubGun = Instantiate(DG, transform);
            mSubGun.isOwnGun(isOwn);
            ChangeMyGun(GunManager.getInstance().GetGunScriptable(mSubGun.uuid).skin_path);
        }

        // 총에 대한 설정값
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

        ChangeGunFirePos();
        ZoomAvailable();

        // 스토리 텍스트
        TutorialManager.instance.Set3Phase_Text3(2);
    }

    // 좀비 정지
    public void SetStop()
    {
        // FixedUpdate returns early from now on, so the zombie neither moves nor takes part in the
        // refill steps.
        isStop = true;
        m_CurrentMoveSpeed = 0;
        anim_zombie.SetBreathe();
    }

    // 폭탄 제거
    public void RemoveBomb()
    {
        // Unity's Destroy takes effect after the current frame, so the children stay in place
        // while the loop walks through them by index.
        int _count = m_bullet_pool.transform.childCount;

        if (_count > 0)
        {
            for (int i = 0; i < _count; i++)
            {
                Destroy(m_bullet_pool.transform.GetChild(i).gameObject);
            }
        }
    }
}
