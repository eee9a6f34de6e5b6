/*
 * Runs a five-phase scripted tutorial as a Unity component. Awake builds the zombie dictionary and
 * binds the reload and zoom buttons. OnEnable then spawns inactive zombies at mZombiePosParent and
 * starts the TutorialScenario coroutine. The coroutine alternates dialogue on mTuto_Panel with
 * combat, polling public flags every 0.1 seconds: panel callbacks set the talk flags, and the
 * Check methods set the kill flags from each zombie's isDead. Zombies are keyed by their spawn
 * index as a string, and each phase activates its own fixed set of keys. The last dialogue leaves
 * the tutorial one of two ways, chosen by the active scene's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; if more than one instance wakes, the one assigned last is the
    /// one others see.
    /// </summary>
    public static TutorialManager instance;

    public GameObject mTutoScene;

    public TutorialPlayerManager mOwnPlayer;
    public TutorialPlayerManager mZombie_D;
    public TutorialPlayerManager mZombie_B;

    private AudioSource mAudio;
    public AudioClip[] mMapSound;
    /// <summary>
    /// Spawn points. GameStart creates one zombie per element and uses the element's index, as a
    /// string, for its dictionary key and object name; index 12 also picks the prefab.
    /// </summary>
    public Transform[] mZombiePosParent;
    /// <summary>
    /// Keyed by spawn index string ("0", "1", ...). Init creates it, GameStart fills it and EndGame
    /// empties it; every phase method looks zombies up here.
    /// </summary>
    public Dictionary<string, TutorialPlayerManager> mZombieManagerDic;

    public VirtualButton_TextCoolBehaviour mVirtual_ReloadBtn;
    public VirtualButton_TextBehaviour mVirtual_GrenadeBtn;
    public VirtualButton_CoolBehaviour mVirtual_MeleeBtn;
    public VirtualButtonBehaviour mVirtual_ZoomBtn;
    public VirtualButtonBehaviour mVirtual_ZoomFireBtn;

    /// <summary>
    /// Toggled by ZoomMode and ZoomOff; its activeSelf is the only record of whether zoom is on.
    /// </summary>
    public GameObject mZoomImage;

    public Transform mPlayerList;

    public Tutorial_Panel mTuto_Panel;

    // 페이즈 넘어가는 조건 변수
    public bool is1PhaseKillZombie;
    public bool is2PhaseKillZombie;
    public bool is3PhaseKillZombie;
    /// <summary>
    /// Tracks the second phase-3 wave (keys 14 to 18), while is3PhaseKillZombie tracks the first
    /// (keys 1 to 5); phase 3 ends only when both are true.
    /// </summary>
    public bool is3PhaseKillZombie2;
    public bool is4PhaseKillZombie;
    public bool is5PhaseKillZombie;

    // 페이즈 넘어가는 조건 변수
    public bool is1PhaseTalk;
    public bool is2PhaseTalk;
    public bool is3PhaseTalk;
    /// <summary>
    /// Talk flags are not reset in ResetData. The scenario sets each one false just before waiting
    /// on it, so a value left true from an earlier run cannot skip a dialogue.
    /// </summary>
    public bool is3PhaseTalk2;
    public bool is3PhaseTalk3;
    public bool is4PhaseTalk;
    public bool is5PhaseTalk;
    public bool is5PhaseTalk2;

    // 튜토리얼 화살표 관련 변수
    public GameObject Reload_Arrow;
    public GameObject Grenade_Arrow;
    public GameObject Melee_Arrow;
    public GameObject Zoom_Arrow;

    public GameObject Up;
    public GameObject Down;
    public GameObject Left;
    public GameObject Right;

    /// <summary>
    /// While true, FixedUpdate stops refreshing the ammo and grenade labels; ResetData clears it.
    /// </summary>
    public bool isStop = false;

    public Logo mLogo;

    /// <summary>
    /// Unity calls Awake before OnEnable on the same object, so Init has created the dictionary
    /// before ResetData reaches GameStart.
    /// </summary>
    void Awake()
    {
        instance = this;
        mAudio = gameObject.GetComponent<AudioSource>();

        Init();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Runs on every enable, so each re-enable spawns any missing zombies and starts the scenario
    /// from phase 1.
    /// </summary>
    protected void OnEnable()
    {
        ResetData();
    }

   void FixedUpdate()
    {
        if (!isStop)
        {
            // Shows current magazine count over total magazine count; for example, values 7 and 30
            // display "7/30". The phase-3 wait reads the same two fields.
            mVirtual_ReloadBtn.SetText(string.Format("{0}/{1}", mOwnPlayer.mEquipGun.mCurrentMagazineCount, mOwnPlayer.mEquipGun.mCurrentTotalMagazineCount));
            // Same format for grenades: isUsableGrenadeCount over the base grenade's mUsableCount.
            mVirtual_GrenadeBtn.SetText(string.Format("{0}/{1}", mOwnPlayer.isUsableGrenadeCount, mOwnPlayer.mBaseGrenade.mUsableCount));
        }
    }

    /// <summary>
    /// Must run before GameStart, which reads mZombieManagerDic; Awake calls it first for that
    /// reason.
    /// </summary>
    public void Init()
    {
        mZombieManagerDic = new Dictionary<string, TutorialPlayerManager>();

        // Only the reload and zoom buttons get actions here; the other buttons are just shown,
        // hidden or disabled by this class.
        mVirtual_ReloadBtn.SetButtonEnterAction(() => { Reload(); });
        mVirtual_ZoomBtn.SetButtonEnterAction(() => { ZoomMode(); });
    }

    /// <summary>
    /// Kill flags start true and are set false by the scenario right before each matching wait
    /// loop.
    /// </summary>
    public void ResetData()
    {
        GameStart();

        isStop = false;

        is1PhaseKillZombie = true;
        is2PhaseKillZombie = true;
        is3PhaseKillZombie = true;
        is3PhaseKillZombie2 = true;
        is4PhaseKillZombie = true;
        is5PhaseKillZombie = true;

        StartCoroutine(TutorialScenario());
    }

    /// <summary>
    /// Releases the shared bullet pool when one exists, then makes sure every spawn point has a
    /// zombie.
    /// </summary>
    public void GameStart()
    {
        if (BulletPoolManager.instance != null)
        {
            BulletPoolManager.instance.ReleaseBulletPool();
        }

        if (mZombiePosParent.Length > 0)
        {
            for (int i = 0; i < mZombiePosParent.Length; i++)
            {
                // Existing keys are skipped, so a repeat call only fills gaps; after EndGame
                // clears the dictionary, every zombie is created anew.
                if (!mZombieManagerDic.ContainsKey(i.ToString()))
                {
                    TutorialPlayerManager zombie;
                    // Index 12 is the only one given the mZombie_B prefab, and phase 2 activates
                    // exactly this key.
                    if (i == 12)
                    {
                        zombie = Instantiate(mZombie_B, mZombiePosParent[i].position, Quaternion.Euler(Vector3.zero));
                    }
                    else
                    {
                        zombie = Instantiate(mZombie_D, mZombiePosParent[i].position, Quaternion.Euler(Vector3.zero));
                    }
                    // Object name and mMyName both match the dictionary key.
                    zombie.name = i.ToString();
                    zombie.mMyName = i.ToString();
                    zombie.transform.parent = mPlayerList;
                    zombie.tag = "OtherPlayer";
                    // Zombies start inactive, and each phase's Attack_Start method activates its
                    // own keys, which keeps later waves out of play until their turn.
                    zombie.gameObject.SetActive(false);
                    mZombieManagerDic.Add(i.ToString(), zombie);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every spawned zombie object and empties the dictionary, so the next GameStart
    /// rebuilds the full set.
    /// </summary>
    public void EndGame()
    {
        if (mZombieManagerDic != null && mZombieManagerDic.Count > 0)
        {
            foreach (string key in mZombieManagerDic.Keys)
            {
                Destroy(mZombieManagerDic[key].gameObject);
            }
        }
        mZombieManagerDic.Clear();
    }

    /// <summary>
    /// Returns null for an id with no spawned zombie, e.g. "25" when only 19 spawn points exist.
    /// </summary>
    public TutorialPlayerManager GetZombie(string id)
    {
        if (mZombieManagerDic.ContainsKey(id))
        {
            return mZombieManagerDic[id];
        }
        return null;
    }

    public void Reload()
    {
        mOwnPlayer.Reloadforced();
    }
    /// <summary>
    /// Toggles zoom, using the overlay's active state as the current mode; both branches move the
    /// overlay to the player's position.
    /// </summary>
    private void ZoomMode()
    {
        if (!mZoomImage.activeSelf)
        {
            mZoomImage.SetActive(true);
            mOwnPlayer.ZoomOn(true);
            mZoomImage.transform.position = mOwnPlayer.transform.position;
        }
        else
        {
            mZoomImage.SetActive(false);
            mOwnPlayer.ZoomOn(false);
            mZoomImage.transform.position = mOwnPlayer.transform.position;
        }
    }

    /// <summary>
    /// Only turns zoom off and does nothing when it is already off; phase 3 calls it so a zoom left
    /// on from phase 2 is closed.
    /// </summary>
    private void ZoomOff()
    {
        if (mZoomImage.activeSelf)
        {
            mZoomImage.SetActive(false);
            mOwnPlayer.ZoomOn(false);
            mZoomImage.transform.position = mOwnPlayer.transform.position;
        }
    }

    /// <summary>
    /// Each phase follows the same steps: show dialogue, wait for its talk flag, activate that
    /// phase's zombies and arrows, then poll the matching Check method every 0.1 seconds until the
    /// kill flag turns true. One-second waits separate the steps.
    /// </summary>
    private IEnumerator TutorialScenario()
    {
        // -------------- 첫번째 페이즈 시작 ------------------
        UISelect(1);
        ScenarioArrowPattern(1);
        Set1Phase_Text(0);

        // Set false before polling; the panel action of the last dialogue state sets it true.
        is1PhaseTalk = false;
        while (!is1PhaseTalk)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // The assault rifle is equipped before the first zombie appears.
        mOwnPlayer.SwapARWeapon();
        ScenarioArrowPlanePattern(1);
        Set1Phase_Attack_Start();

        // Check1Phase_Death_Zombie sets the flag once zombie "0" reports isDead.
        is1PhaseKillZombie = false;
        while (!is1PhaseKillZombie)
        {
            Check1Phase_Death_Zombie();
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1f);
        // -------------- 첫번째 페이즈 끝 ------------------
        // -------------- 두번째 페이즈 시작 ------------------
        Set2Phase_Text(0);

        is2PhaseTalk = false;
        while (!is2PhaseTalk)
        {
            yield return new WaitForSeconds(0.1f);
        }

        ScenarioArrowPlanePattern(2);
        ScenarioArrowPattern(2);
        Set2Phase_Attack_Start();

        is2PhaseKillZombie = false;
        while (!is2PhaseKillZombie)
        {
            Check2Phase_Death_Zombie();
            yield return new WaitForSeconds(0.1f);
        }

        // After the sniper kill, both zoom buttons are made unavailable and all button arrows are
        // hidden.
        ZoomBtnOff();
        ScenarioArrowPattern(1);

        yield return new WaitForSeconds(1f);
        // -------------- 두번째 페이즈 끝 ------------------
        // -------------- 세번째 페이즈 시작 ------------------
        Set3Phase_Text(0);

        is3PhaseTalk = false;
        while (!is3PhaseTalk)
        {
            yield return new WaitForSeconds(0.1f);
        }

        ScenarioArrowPlanePattern(3);
        Set3Phase_Attack_Start();

        // Marked false here but not polled until the combined loop after the second wave, so the
        // first wave (keys 1 to 5) can be killed at any point before then.
        is3PhaseKillZombie = false;

        yield return new WaitForSeconds(1f);

        Set3Phase_Text2(0);

        is3PhaseTalk2 = false;
        while (!is3PhaseTalk2)
        {
            yield return new WaitForSeconds(0.1f);
        }

        ScenarioArrowPattern(3);

        // Waits until both gun counters are zero: "0/15" keeps waiting and only "0/0" continues.
        // The reload arrow stays on for the whole wait.
        while (mOwnPlayer.mEquipGun.mCurrentMagazineCount != 0 || mOwnPlayer.mEquipGun.mCurrentTotalMagazineCount != 0)
        {
            yield return new WaitForSeconds(0.1f);
        }

        ScenarioArrowPattern(1);
        // The second wave (keys 14 to 18) appears only after the ammo has run out, with the arrows
        // cleared.
        Set3Phase_Attack_Start2();

        yield return new WaitForSeconds(1f);

        Set3Phase_Text3(0);

        is3PhaseTalk3 = false;
        while (!is3PhaseTalk3)
        {
            yield return new WaitForSeconds(0.1f);
        }

        is3PhaseKillZombie2 = false;
        // Continues only when both groups are dead; each pass re-evaluates both groups.
        while (!is3PhaseKillZombie2 || !is3PhaseKillZombie)
        {
            Check3Phase_Death_Zombie();
            Check3Phase_Death_Zombie2();
            yield return new WaitForSeconds(0.1f);
        }
        // -------------- 세번째 페이즈 끝 ------------------
        // -------------- 네번째 페이즈 시작 ------------------
        UISelect(4);
        Set4Phase_Attack_Start();

        yield return new WaitForSeconds(1f);

        Set4Phase_Text(0);

        is4PhaseTalk = false;
        while (!is4PhaseTalk)
        {
            yield return new WaitForSeconds(0.1f);
        }
        ScenarioArrowPlanePattern(4);
        ScenarioArrowPattern(4);

        is4PhaseKillZombie = false;
        while (!is4PhaseKillZombie)
        {
            Check4Phase_Death_Zombie();
            yield return new WaitForSeconds(0.1f);
        }

        // -------------- 네번째 페이즈 끝 ------------------
        // -------------- 다섯번째 페이즈 시작 ------------------
        mOwnPlayer.RemoveBomb();

        ScenarioArrowPattern(1);

        if (mOwnPlayer.isGrenade)
        {
            mOwnPlayer.OnGrenadeBtnAction();
        }

        // The melee button replaces the grenade button.
        UISelect(5);

        yield return new WaitForSeconds(1f);

        Set5Phase_Text(0);

        is5PhaseTalk = false;
        while (!is5PhaseTalk)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Zombie 13 is activated before the up arrow and melee arrow are shown.
        Set5Phase_Attack_Start();
        ScenarioArrowPlanePattern(5);
        ScenarioArrowPattern(5);

        is5PhaseKillZombie = false;
        while (!is5PhaseKillZombie)
        {
            Check5Phase_Death_Zombie();
            yield return new WaitForSeconds(0.1f);
        }

        ScenarioArrowPattern(1);

        // Final dialogue; its action decides where the game goes after the tutorial.
        Set5Phase_Text2(0);

        is5PhaseTalk2 = false;
        while (!is5PhaseTalk2)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // -------------- 다섯번째 페이즈 끝 ------------------

        yield return null;
    }

    #region Phase별 패턴 함수
    /// <summary>
    /// The dialogue runs as a chain: state N shows text and gives the panel an action that calls
    /// state N+1. The last state hides the panel and sets is1PhaseTalk, which releases the
    /// scenario's wait. Only state 0 activates the panel.
    /// </summary>
    public void Set1Phase_Text(int _state)
    {
        if (_state == 0)
        {
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.SetText("이번에 새로 들어온 신참이군 반갑다 난 당신의 지휘관 마이클 킴이라고하네");
            mTuto_Panel.SetAction(() => { Set1Phase_Text(1); });
        }
        else if (_state == 1)
        {
            mTuto_Panel.SetText("기동타격대로 입대후 처음부터 이런임무를 맏게되다니 유감이군\r\n자네의 첫임무는 도심한가운데에 등장한 시체떼를 제압하는것일세");
            mTuto_Panel.SetAction(() =>  { Set1Phase_Text(2); });
        }
        else if (_state == 2)
        {
            mTuto_Panel.SetText("목적지에 도달한듯하군\r\n마침 우측에 감염된 시체가 접근하는군");
            mTuto_Panel.SetAction(() => { Set1Phase_Text(3); });
        }
        else if (_state == 3)
        {
            mTuto_Panel.SetText("우측 조이스틱을 조작하여 사살하여보게");
            mTuto_Panel.SetAction(() => { mTuto_Panel.gameObject.SetActive(false); is1PhaseTalk = true; });
        }
    }

    // 적 보여주기
    public void Set1Phase_Attack_Start()
    {
        // Zombie "0" was spawned inactive, and activating it starts phase 1 combat. With an empty
        // dictionary nothing happens.
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("0"))
            {
                mZombieManagerDic["0"].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only ever sets the flag true; the scenario is what sets it false.
    /// </summary>
    public void Check1Phase_Death_Zombie()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("0"))
            {
                if (mZombieManagerDic["0"].isDead)
                {
                    is1PhaseKillZombie = true;
                }
            }
        }


    }

    /// <summary>
    /// States 0 and 1 advance through their panel actions. State 2 keeps state 1's text, shows the
    /// sniper rifle object, and its action swaps weapon and hides the object without calling state
    /// 3. State 3 is the only branch that sets is2PhaseTalk.
    /// </summary>
    public void Set2Phase_Text(int _state)
    {
        if (_state == 0)
        {
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.SetText("아주잘했어 역시 우리 기동타격대는 아무나 올수 없는곳이지");
            mTuto_Panel.SetAction(() => { Set2Phase_Text(1); });
        }
        else if (_state == 1)
        {
            mTuto_Panel.SetText("좌측에 거대한 시체병사가 탐지되었네 저격총을 집총하여 보게나");
            mTuto_Panel.SetAction(() => { Set2Phase_Text(2); });
        }
        else if (_state == 2)
        {
            mTuto_Panel.AWP_Obj.gameObject.SetActive(true);
            mTuto_Panel.SetAction(() => { SwapSRWeapon(); mTuto_Panel.AWP_Obj.gameObject.SetActive(false); });
        }
        else if (_state == 3)
        {
            mTuto_Panel.SetText("좋아 이제 줌 버튼을 사용한후 왼쪽으로 이동하여 시체병사를 겨누어 사살하게나");
            mTuto_Panel.SetAction(() => { mTuto_Panel.gameObject.SetActive(false); is2PhaseTalk = true; });
        }
    }

    public void SwapSRWeapon()
    {
        mOwnPlayer.SwapSRWeapon();
    }

    // 적 보여주기
    public void Set2Phase_Attack_Start()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("12"))
            {
                mZombieManagerDic["12"].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Phase 2 ends when the single mZombie_B zombie, key "12", is dead.
    /// </summary>
    public void Check2Phase_Death_Zombie()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("12"))
            {
                if (mZombieManagerDic["12"].isDead)
                {
                    is2PhaseKillZombie = true;
                }
            }
        }
    }

    /// <summary>
    /// Closes zoom first, since phase 2 may leave the player zoomed in.
    /// </summary>
    public void Set3Phase_Text(int _state)
    {
        if (_state == 0)
        {
            ZoomOff();
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.SetText("훌륭해.");
            mTuto_Panel.SetAction(() => { Set3Phase_Text(1); });
        }
        else if (_state == 1)
        {
            mTuto_Panel.SetText("아래방향에 다수의 시체떼가 탐지되었다.");
            mTuto_Panel.SetAction(() => { is3PhaseTalk = true; mTuto_Panel.gameObject.SetActive(false); });
        }
    }

    /// <summary>
    /// State 0 shows the shotgun object with its text, and its action swaps to the shotgun and
    /// hides the object. Only state 1's action sets is3PhaseTalk2.
    /// </summary>
    public void Set3Phase_Text2(int _state)
    {
        if (_state == 0)
        {
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.BENELLI_Obj.gameObject.SetActive(true);
            mTuto_Panel.SetText("어서 샷건을 집총하여 적들을 격파하게나.");
            mTuto_Panel.SetAction(() => { SwapSGWeapon(); mTuto_Panel.BENELLI_Obj.gameObject.SetActive(false); });
        }
        else if (_state == 1)
        {
            mTuto_Panel.SetText("총알이 없을때에는 장전 버튼을 터치하여 총알을 채워넣게");
            mTuto_Panel.SetAction(() => { is3PhaseTalk2 = true; mTuto_Panel.gameObject.SetActive(false); });
        }
    }

    public void SwapSGWeapon()
    {
        mOwnPlayer.SwapSGWeapon();
    }

    /// <summary>
    /// State 1's action only calls SwapMGWeapon and hides the weapon object. State 2 sets
    /// is3PhaseTalk3 and hides the panel at once, with no text or action.
    /// </summary>
    public void Set3Phase_Text3(int _state)
    {
        if (_state == 0)
        {
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.SetText("이런 끝없이 몰려오는군 이정도 숫자면 기관총이 필요하겠어");
            mTuto_Panel.SetAction(() => { Set3Phase_Text3(1); });
        }
        else if (_state == 1)
        {
            mTuto_Panel.M249_Obj.gameObject.SetActive(true);
            mTuto_Panel.SetText("어서 M249T 를 이용하여 저들을 쓸어버리게");
            mTuto_Panel.SetAction(() => { SwapMGWeapon(); mTuto_Panel.M249_Obj.gameObject.SetActive(false); });
        }
        else if (_state == 2)
        {
            is3PhaseTalk3 = true;
            mTuto_Panel.gameObject.SetActive(false);
        }
    }

    public void SwapMGWeapon()
    {
        mOwnPlayer.SwapMGWeapon();
    }

    // 적 보여주기
    public void Set3Phase_Attack_Start()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("1"))
            {
                mZombieManagerDic["1"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("2"))
            {
                mZombieManagerDic["2"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("3"))
            {
                mZombieManagerDic["3"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("4"))
            {
                mZombieManagerDic["4"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("5"))
            {
                mZombieManagerDic["5"].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns as soon as a present zombie among keys 1 to 5 is alive, setting the flag false; only
    /// when every present one is dead is it set true. Example: with 1 and 2 dead and 3 alive, the
    /// result is false and 4 and 5 are never checked. Missing keys count as dead, and an empty
    /// dictionary leaves the flag unchanged.
    /// </summary>
    public void Check3Phase_Death_Zombie()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("1"))
            {
                if (mZombieManagerDic["1"].isDead == false)
                {
                    is3PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("2"))
            {
                if (mZombieManagerDic["2"].isDead == false)
                {
                    is3PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("3"))
            {
                if (mZombieManagerDic["3"].isDead == false)
                {
                    is3PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("4"))
            {
                if (mZombieManagerDic["4"].isDead == false)
                {
                    is3PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("5"))
            {
                if (mZombieManagerDic["5"].isDead == false)
                {
                    is3PhaseKillZombie = false; return;
                }
            }
            is3PhaseKillZombie = true;
        }
    }

    // 적 보여주기
    public void Set3Phase_Attack_Start2()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("14"))
            {
                mZombieManagerDic["14"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("15"))
            {
                mZombieManagerDic["15"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("16"))
            {
                mZombieManagerDic["16"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("17"))
            {
                mZombieManagerDic["17"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("18"))
            {
                mZombieManagerDic["18"].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same rule for keys 14 to 18. With 14 or fewer spawn points, none of these keys exist, so the
    /// flag becomes true on the first check.
    /// </summary>
    public void Check3Phase_Death_Zombie2()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("14"))
            {
                if (mZombieManagerDic["14"].isDead == false)
                {   
                    is3PhaseKillZombie2 = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("15"))
            {
                if (mZombieManagerDic["15"].isDead == false)
                {
                    is3PhaseKillZombie2 = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("16"))
            {
                if (mZombieManagerDic["16"].isDead == false)
                {
                    is3PhaseKillZombie2 = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("17"))
            {
                if (mZombieManagerDic["17"].isDead == false)
                {
                    is3PhaseKillZombie2 = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("18"))
            {
                if (mZombieManagerDic["18"].isDead == false)
                {
                    is3PhaseKillZombie2 = false; return;
                }
            }
            is3PhaseKillZombie2 = true;
        }
    }

    /// <summary>
    /// Two-state dialogue; state 1's action sets is4PhaseTalk and hides the panel.
    /// </summary>
    public void Set4Phase_Text(int _state)
    {
        if (_state == 0)
        {
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.SetText("이렇게 적이 많을때에는 수류탄또한 제격이지\r\n저들에게 큰것 한방을 선물해주라고");
            mTuto_Panel.SetAction(() => { Set4Phase_Text(1); });
        }
        else if (_state == 1)
        {
            mTuto_Panel.SetText("수류탄은 우측 조이스틱을 누르고있으면 핀을뽑고 대기하고있을걸세\r\n핀이 뽑힌 수류탄은 5초뒤 적어도 4초 후에는 적을향해 투척해야하네");
            mTuto_Panel.SetAction(() => { is4PhaseTalk = true; mTuto_Panel.gameObject.SetActive(false);  });
        }
    }

    // 적 보여주기
    public void Set4Phase_Attack_Start()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("6"))
            {
                mZombieManagerDic["6"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("7"))
            {
                mZombieManagerDic["7"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("8"))
            {
                mZombieManagerDic["8"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("9"))
            {
                mZombieManagerDic["9"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("10"))
            {
                mZombieManagerDic["10"].gameObject.SetActive(true);
            }
            if (mZombieManagerDic.ContainsKey("11"))
            {
                mZombieManagerDic["11"].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same early-return rule as the phase-3 checks, over keys 6 to 11.
    /// </summary>
    public void Check4Phase_Death_Zombie()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("6"))
            {
                if (mZombieManagerDic["6"].isDead == false)
                {
                    is4PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("7"))
            {
                if (mZombieManagerDic["7"].isDead == false)
                {
                    is4PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("8"))
            {
                if (mZombieManagerDic["8"].isDead == false)
                {
                    is4PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("9"))
            {
                if (mZombieManagerDic["9"].isDead == false)
                {
                    is4PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("10"))
            {
                if (mZombieManagerDic["10"].isDead == false)
                {
                    is4PhaseKillZombie = false; return;
                }
            }
            if (mZombieManagerDic.ContainsKey("11"))
            {
                if (mZombieManagerDic["11"].isDead == false)
                {
                    is4PhaseKillZombie = false; return;
                }
            }
            is4PhaseKillZombie = true;
        }
    }

    /// <summary>
    /// State 1 also activates the panel, so it shows even when entered directly.
    /// </summary>
    public void Set5Phase_Text(int _state)
    {
        if (_state == 0)
        {
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.SetText("이제 북쪽 방향으로 합류하여 그곳을 빠져나오게");
            mTuto_Panel.SetAction(() => { Set5Phase_Text(1); });
        }
        else if (_state == 1)
        {
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.SetText("아니이런.. 저런 피래미는 근접무기로 해치우게나");
            mTuto_Panel.SetAction(() => { is5PhaseTalk = true; mTuto_Panel.gameObject.SetActive(false);  });
        }
    }

    /// <summary>
    /// Single-state dialogue whose action ends the tutorial.
    /// </summary>
    public void Set5Phase_Text2(int _state)
    {
        if (_state == 0)
        {
            mTuto_Panel.gameObject.SetActive(true);
            mTuto_Panel.SetText("좋았어. 어서 합류하게나. 이곳을 빠져나가자고");
            mTuto_Panel.SetAction(() => {

                mTuto_Panel.gameObject.SetActive(false);

                is5PhaseTalk2 = true;

                Scene currentScene = SceneManager.GetActiveScene();
                // The scene name chooses the exit path. In "Logo", mLogo.isNotNeedTutorial is set,
                // the first-run value 1 is saved and the tutorial scene object is hidden. In
                // "Main", the zombies are destroyed, the player's EndGame runs and the game
                // returns to the lobby. In any other scene, the action only hides the panel and
                // sets the flag.
                if (currentScene.name.CompareTo("Logo") == 0)
                {
                    mLogo.isNotNeedTutorial = true;
                    SaveDataManager.getInstance().SetFirstRunCheck(1);
                    mTutoScene.SetActive(false);
                }
                else if (currentScene.name.CompareTo("Main") == 0)
                {
                    EndGame();
                    mOwnPlayer.EndGame();
                    AllSceneManager.instance.ReturnToLobbyFromTutorial();
                }
                Debug.Log("끝");
            });
        }
    }

    // 적 보여주기
    public void Set5Phase_Attack_Start()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("13"))
            {
                mZombieManagerDic["13"].gameObject.SetActive(true);
                // SetStop is called on zombie 13 right after it is activated.
                mZombieManagerDic["13"].SetStop();
            }
        }
    }

    /// <summary>
    /// Phase 5 ends once zombie "13" reports isDead.
    /// </summary>
    public void Check5Phase_Death_Zombie()
    {
        if (mZombieManagerDic.Count > 0)
        {
            if (mZombieManagerDic.ContainsKey("13"))
            {
                if (mZombieManagerDic["13"].isDead)
                {
                    is5PhaseKillZombie = true;
                }
            }
        }
    }

    // 튜토 UI 온 오프 
    public void UISelect(int _state)
    {
        // States 1 to 3 hide both the grenade and melee buttons, 4 shows only grenade, and 5 only
        // melee; any other value changes nothing.
        if(_state == 1 || _state == 2 || _state == 3)
        {
            mVirtual_GrenadeBtn.gameObject.SetActive(false);
            mVirtual_MeleeBtn.gameObject.SetActive(false);
        }
        else if(_state == 4)
        {
            mVirtual_GrenadeBtn.gameObject.SetActive(true);
            mVirtual_MeleeBtn.gameObject.SetActive(false);
        }
        else if (_state == 5)
        {
            mVirtual_GrenadeBtn.gameObject.SetActive(false);
            mVirtual_MeleeBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Makes both zoom buttons unavailable rather than hiding them.
    /// </summary>
    public void ZoomBtnOff()
    {
        mVirtual_ZoomBtn.SetAvailable(false);
        mVirtual_ZoomFireBtn.SetAvailable(false);
    }

    // 튜토리얼 하는 동안 움직이는 화살표
    public void ScenarioArrowPattern(int _state)
    {
        // State 1 hides all four button arrows; 2 shows only zoom, 3 only reload, 4 only grenade
        // and 5 only melee. Other values leave the arrows as they are.
        if(_state == 1)
        {
            Reload_Arrow.gameObject.SetActive(false);
            Grenade_Arrow.gameObject.SetActive(false);
            Melee_Arrow.gameObject.SetActive(false);
            Zoom_Arrow.gameObject.SetActive(false);
        }
        else if(_state == 2)
        {
            Reload_Arrow.gameObject.SetActive(false);
            Grenade_Arrow.gameObject.SetActive(false);
            Melee_Arrow.gameObject.SetActive(false);
            Zoom_Arrow.gameObject.SetActive(true);
        }
        else if (_state == 3)
        {
            Reload_Arrow.gameObject.SetActive(true);
            Grenade_Arrow.gameObject.SetActive(false);
            Melee_Arrow.gameObject.SetActive(false);
            Zoom_Arrow.gameObject.SetActive(false);
        }
        else if (_state == 4)
        {
            Reload_Arrow.gameObject.SetActive(false);
            Grenade_Arrow.gameObject.SetActive(true);
            Melee_Arrow.gameObject.SetActive(false);
            Zoom_Arrow.gameObject.SetActive(false);
        }
        else if (_state == 5)
        {
            Reload_Arrow.gameObject.SetActive(false);
            Grenade_Arrow.gameObject.SetActive(false);
            Melee_Arrow.gameObject.SetActive(true);
            Zoom_Arrow.gameObject.SetActive(false);
        }
    }

    // 튜토리얼 할 때 나왔다가 없어지는 화살표
    public void ScenarioArrowPlanePattern(int _state)
    {
        // Direction arrow by state: 1 right, 2 left, 3 and 4 down, 5 up. Exactly one is shown for
        // states 1 to 5, and other values leave them unchanged.
        if (_state == 1)
        {
            Up.gameObject.SetActive(false);
            Down.gameObject.SetActive(false);
            Left.gameObject.SetActive(false);
            Right.gameObject.SetActive(true);
        }
        else if (_state == 2)
        {
            Up.gameObject.SetActive(false);
            Down.gameObject.SetActive(false);
            Left.gameObject.SetActive(true);
            Right.gameObject.SetActive(false);
        }
        else if (_state == 3)
        {
            Up.gameObject.SetActive(false);
            Down.gameObject.SetActive(true);
            Left.gameObject.SetActive(false);
            Right.gameObject.SetActive(false);
        }
        else if (_state == 4)
        {
            Up.gameObject.SetActive(false);
            Down.gameObject.SetActive(true);
            Left.gameObject.SetActive(false);
            Right.gameObject.SetActive(false);
        }
        else if (_state == 5)
        {
            Up.gameObject.SetActive(true);
            Down.gameObject.SetActive(false);
            Left.gameObject.SetActive(false);
            Right.gameObject.SetActive(false);
        }
    }
    #endregion
}
