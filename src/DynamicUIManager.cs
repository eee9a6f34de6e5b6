/*
 * Lets the player move and resize on-screen touch controls, stores that layout as JSON through
 * SaveDataManager, and applies it again later. Start makes one UISettingCover per editable control
 * into mCoverDic, wires the buttons and size sliders, and on its first run saves the starting
 * layout as the "first" layout that reset and mirror reload. SaveData reads the layout off the
 * controls and writes it to the first or the current slot, while SetUIFromSaveData parses the same
 * JSON shape and pushes the values back onto the controls and their covers. Init_UISetting and
 * Init_Ingame move mDynamicUIs between the setting and in-game parents. mCoverDic is created in
 * Start, so loading, mirroring and saving all need Start to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DynamicUIManager : MonoBehaviour
{
    /// <summary>
    /// Single shared reference, assigned in Awake; if more than one instance wakes, the last one to
    /// do so is kept.
    /// </summary>
    public static DynamicUIManager instance;
    public GameObject mMainContent;
    public UnityEngine.UI.Button mMirrorBtn;
    public UnityEngine.UI.Button mResetAllInputBtn;
    public UnityEngine.UI.Button mSaveAllInputBtn;
    public UnityEngine.UI.Button mExitBtn;

    public RectTransform mParent_Ingame;
    public RectTransform mParent_Setting;
    public RectTransform mParent_System_LeftBottom;
    public RectTransform mParent_System_RightBottom;
    public RectTransform mDynamicUIs;
    public GameObject mUISettingCanvas;
    public VirtualJoystickBehaviour mMoveJoystick;
    public VirtualJoystickBehaviour mCrosshairJoystick;
    public VirtualJoystickBehaviour mGrenadeJoystick;

    public VirtualButtonBehaviour mBtn_Reload;
    public VirtualButtonBehaviour mBtn_Grenade;
    public VirtualButtonBehaviour mBtn_Zoom;
    public VirtualButtonBehaviour mBtn_Melee;
    public VirtualButtonBehaviour mBtn_Observe;
    public VirtualButtonBehaviour mBtn_ZoomFire;
    public VirtualButtonBehaviour mBtn_BombPlant;
    public VirtualButtonBehaviour mBtn_BombDefuse;
    public VirtualJoystickBehaviour mBtn_Radio;

    public Slider mMoveJoystickSlider;
    public Slider mCrosshairJoystickSlider;

    /// <summary>
    /// Base joystick back size; a slider value v scales it by (v + 0.5), so v = 0.5 gives 270 and v
    /// = 1 gives 405.
    /// </summary>
    public const float Const_JoystickBaseSize = 270f;
    /// <summary>
    /// Base stick size, scaled the same way and cast to int: v = 1 gives 145.5, stored as 145.
    /// </summary>
    public const float Const_mJoystickBaseStickSize = 97f;

    public UISettingCover mCoverPrefab;
    /// <summary>
    /// Keyed by the same "inputkey_..." strings used as JSON keys. Start adds eight entries: move,
    /// crosshair, radio, reload, grenade, melee, zoom and bombplant. The grenade joystick,
    /// zoom-fire and bomb-defuse controls have no cover of their own and follow another entry.
    /// </summary>
    private Dictionary<string, UISettingCover> mCoverDic;

    /// <summary>
    /// Tells Start whether the starting layout has already been stored as the first layout.
    /// </summary>
    private bool isStartCall = false;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// True loads the first, default layout. False loads the player's saved layout, and when that
    /// saved string is empty the controls keep their current placement.
    /// </summary>
    private void LoadSettingData(bool isReset)
    {
        if (isReset)
        {
            string data_first = SaveDataManager.getInstance().GetFirstDynamicUI();
            SetUIFromSaveData(data_first);
        }
        else
        {
            string data = SaveDataManager.getInstance().GetDynamicUI();
            if (data.Length > 0)
            {
                SetUIFromSaveData(data);
            }
        }
    }

    /// <summary>
    /// Expects an array of single-property objects, for example
    /// [{"inputkey_move":{"x":..,"y":..,"v":..,"backsize":..,"sticksize":..}}, ...], which is the
    /// shape SaveData writes. An empty string returns at once, and an element whose key matches no
    /// branch is skipped.
    /// </summary>
    private void SetUIFromSaveData(string jsonstr)
    {
        if (jsonstr.Length == 0)
            return;

        JArray jsonArr = JsonConvert.DeserializeObject<JArray>(jsonstr);

        for (int i = 0; i < jsonArr.Count; i++)
        {
            JObject obj = jsonArr[i].Value<JObject>();
            IEnumerable<JProperty> properties = obj.Properties();
            // Only the first property name is used as the key, since each element SaveData writes
            // holds exactly one.
            string key = properties.Select(p => p.Name).FirstOrDefault();
            if (key.CompareTo("inputkey_move") == 0)
            {
                mMoveJoystick.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());
                // Setting the slider value fires its onValueChanged listener when the value
                // changes, and that listener recomputes the sizes from v. The stored backsize and
                // sticksize are assigned after this, so the saved sizes are the ones that remain.
                mMoveJoystickSlider.value = obj[key]["v"].Value<float>();

                mMoveJoystick.mBackSize = obj[key]["backsize"].Value<int>();
                mMoveJoystick.mStickSize = obj[key]["sticksize"].Value<int>();
                // InitJoystick runs after both sizes are set, so the joystick is rebuilt with the
                // loaded values.
                mMoveJoystick.InitJoystick();

                if (mCoverDic.ContainsKey(key))
                {
                    mCoverDic[key].UpdateData();
                }
            }
            else if (key.CompareTo("inputkey_crosshair") == 0)
            {
                mCrosshairJoystick.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());
                mCrosshairJoystickSlider.value = obj[key]["v"].Value<float>();

                mCrosshairJoystick.mBackSize = obj[key]["backsize"].Value<int>();
                mCrosshairJoystick.mStickSize = obj[key]["sticksize"].Value<int>();
                mCrosshairJoystick.InitJoystick();

                // The grenade joystick and the zoom-fire button have no entry of their own. They
                // take the crosshair's position, and the grenade joystick also takes its sizes, so
                // all three sit stacked on one spot.
                mGrenadeJoystick.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());

                mGrenadeJoystick.mBackSize = obj[key]["backsize"].Value<int>();
                mGrenadeJoystick.mStickSize = obj[key]["sticksize"].Value<int>();
                mGrenadeJoystick.InitJoystick();

                mBtn_ZoomFire.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());

                if (mCoverDic.ContainsKey(key))
                {
                    mCoverDic[key].UpdateData();
                }
            }
            else if (key.CompareTo("inputkey_radio") == 0)
            {
                // The radio entry carries a position and sizes but no "v", because it has no
                // slider.
                mBtn_Radio.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());

                mBtn_Radio.mBackSize = obj[key]["backsize"].Value<int>();
                mBtn_Radio.mStickSize = obj[key]["sticksize"].Value<int>();
                mBtn_Radio.InitJoystick();

                if (mCoverDic.ContainsKey(key))
                {
                    mCoverDic[key].UpdateData();
                }
            }
            else if (key.CompareTo("inputkey_reload") == 0)
            {
                // Buttons restore their position and their localScale from "sx" and "sy". The "v"
                // value is copied to the cover's mTargetScaleIndex only when that cover exists.
                mBtn_Reload.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());
                mBtn_Reload.GetRectTransform().localScale = new Vector2(obj[key]["sx"].Value<float>(), obj[key]["sy"].Value<float>());
                if (mCoverDic.ContainsKey(key))
                {
                    mCoverDic[key].mTargetScaleIndex = obj[key]["v"].Value<int>();
                    mCoverDic[key].UpdateData();
                }
            }
            else if (key.CompareTo("inputkey_grenade") == 0)
            {
                mBtn_Grenade.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());
                mBtn_Grenade.GetRectTransform().localScale = new Vector2(obj[key]["sx"].Value<float>(), obj[key]["sy"].Value<float>());
                if (mCoverDic.ContainsKey(key))
                {
                    mCoverDic[key].mTargetScaleIndex = obj[key]["v"].Value<int>();
                    mCoverDic[key].UpdateData();
                }
            }
            else if (key.CompareTo("inputkey_melee") == 0)
            {
                mBtn_Melee.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());
                mBtn_Melee.GetRectTransform().localScale = new Vector2(obj[key]["sx"].Value<float>(), obj[key]["sy"].Value<float>());
                if (mCoverDic.ContainsKey(key))
                {
                    mCoverDic[key].mTargetScaleIndex = obj[key]["v"].Value<int>();
                    mCoverDic[key].UpdateData();
                }
            }
            else if (key.CompareTo("inputkey_zoom") == 0)
            {
                mBtn_Zoom.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());
                mBtn_Zoom.GetRectTransform().localScale = new Vector2(obj[key]["sx"].Value<float>(), obj[key]["sy"].Value<float>());
                if (mCoverDic.ContainsKey(key))
                {
                    mCoverDic[key].mTargetScaleIndex = obj[key]["v"].Value<int>();
                    mCoverDic[key].UpdateData();
                }
            }
            else if (key.CompareTo("inputkey_bombplant") == 0)
            {
                mBtn_BombPlant.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());
                mBtn_BombPlant.GetRectTransform().localScale = new Vector2(obj[key]["sx"].Value<float>(), obj[key]["sy"].Value<float>());
                // Bomb defuse has no entry of its own and copies the bomb plant's position and
                // scale.
                mBtn_BombDefuse.GetRectTransform().anchoredPosition = new Vector2(obj[key]["x"].Value<float>(), obj[key]["y"].Value<float>());
                mBtn_BombDefuse.GetRectTransform().localScale = new Vector2(obj[key]["sx"].Value<float>(), obj[key]["sy"].Value<float>());
                if (mCoverDic.ContainsKey(key))
                {
                    mCoverDic[key].mTargetScaleIndex = obj[key]["v"].Value<int>();
                    mCoverDic[key].UpdateData();
                }
            }
        }
    }

    /// <summary>
    /// Flips every control horizontally. Move and radio, whose covers sit under the left-bottom
    /// parent, use x' = 1280 - x, so 200 becomes 1080. All the others use x' = -1280 - x, so -150
    /// becomes -1130. Each formula undoes itself when applied twice, and y is never changed.
    /// </summary>
    private void SetMirror()
    {
        mMoveJoystick.GetRectTransform().anchoredPosition = new Vector2(1280 - mMoveJoystick.GetRectTransform().anchoredPosition.x, mMoveJoystick.GetRectTransform().anchoredPosition.y);

        mCrosshairJoystick.GetRectTransform().anchoredPosition = new Vector2(-1280 - mCrosshairJoystick.GetRectTransform().anchoredPosition.x, mCrosshairJoystick.GetRectTransform().anchoredPosition.y);
        mGrenadeJoystick.GetRectTransform().anchoredPosition = new Vector2(-1280 - mGrenadeJoystick.GetRectTransform().anchoredPosition.x, mGrenadeJoystick.GetRectTransform().anchoredPosition.y);
        mBtn_ZoomFire.GetRectTransform().anchoredPosition = new Vector2(-1280 - mBtn_ZoomFire.GetRectTransform().anchoredPosition.x, mBtn_ZoomFire.GetRectTransform().anchoredPosition.y);

        mBtn_Radio.GetRectTransform().anchoredPosition = new Vector2(1280 - mBtn_Radio.GetRectTransform().anchoredPosition.x, mBtn_Radio.GetRectTransform().anchoredPosition.y);

        mBtn_Reload.GetRectTransform().anchoredPosition = new Vector2(-1280 - mBtn_Reload.GetRectTransform().anchoredPosition.x, mBtn_Reload.GetRectTransform().anchoredPosition.y);
        mBtn_Grenade.GetRectTransform().anchoredPosition = new Vector2(-1280 - mBtn_Grenade.GetRectTransform().anchoredPosition.x, mBtn_Grenade.GetRectTransform().anchoredPosition.y);
        mBtn_Melee.GetRectTransform().anchoredPosition = new Vector2(-1280 - mBtn_Melee.GetRectTransform().anchoredPosition.x, mBtn_Melee.GetRectTransform().anchoredPosition.y);
        mBtn_Zoom.GetRectTransform().anchoredPosition = new Vector2(-1280 - mBtn_Zoom.GetRectTransform().anchoredPosition.x, mBtn_Zoom.GetRectTransform().anchoredPosition.y);
        mBtn_BombPlant.GetRectTransform().anchoredPosition = new Vector2(-1280 - mBtn_BombPlant.GetRectTransform().anchoredPosition.x, mBtn_BombPlant.GetRectTransform().anchoredPosition.y);
        mBtn_BombDefuse.GetRectTransform().anchoredPosition = new Vector2(-1280 - mBtn_BombDefuse.GetRectTransform().anchoredPosition.x, mBtn_BombDefuse.GetRectTransform().anchoredPosition.y);



        // Every cover's UpdateData is called once all controls have moved, so the covers pick up
        // the new positions.
        foreach (string key in mCoverDic.Keys)
        {
            mCoverDic[key].UpdateData();
        }
    }
    /// <summary>
    /// Puts "000" on the reload and grenade labels while editing, shows the panel, applies the
    /// saved layout and then moves the controls under the setting parent.
    /// </summary>
    public void OpenDynamicUI()
    {
        mBtn_Reload.GetComponent<VirtualButton_TextCoolBehaviour>().SetText("000");
        mBtn_Grenade.GetComponent<VirtualButton_TextBehaviour>().SetText("000");
        mMainContent.SetActive(true);
        LoadSettingData(false);
        Init_UISetting();
    }

    /// <summary>
    /// Builds the editing state: mCoverDic, the button handlers, one cover per control and the
    /// size-slider listeners. It ends by recording the starting layout.
    /// </summary>
    void Start()
    {
        mCoverDic = new Dictionary<string, UISettingCover>();

        // RemoveAllListeners clears listeners added from code before the new one is added, so each
        // button keeps a single handler from here.
        mMirrorBtn.onClick.RemoveAllListeners();
        mMirrorBtn.onClick.AddListener(() => {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // Mirror reloads the default layout before flipping it, so the result is always the
            // mirror of the default rather than of the current arrangement. Pressing it twice
            // gives the same mirrored layout both times.
            LoadSettingData(true);
            SetMirror();
        });

        mResetAllInputBtn.onClick.RemoveAllListeners();
        mResetAllInputBtn.onClick.AddListener(() => {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // Reset only changes the controls on screen; nothing is stored until the save button
            // is pressed.
            LoadSettingData(true);
        });
        
        mSaveAllInputBtn.onClick.RemoveAllListeners();
        mSaveAllInputBtn.onClick.AddListener(() => {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // Writes the current layout to the player slot, then shows a confirmation popup.
            SaveData(false);
            PopUpManager.instance.CreatePopUp("저장되었습니다.");
        });

        mExitBtn.onClick.RemoveAllListeners();
        mExitBtn.onClick.AddListener(() => {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // The zoom and bomb plant buttons are switched off first. The saved layout is then
            // reloaded, which drops any unsaved edits, before the panel is hidden.
            CloseSetting();
            LoadSettingData(false);
            mMainContent.SetActive(false);
        });

        {
            // Each control is wired in its own block or with its own variables, so every slider
            // lambda captures its own cover.
            string key = "inputkey_move";
            UISettingCover tempcover = Instantiate<UISettingCover>(mCoverPrefab, mParent_System_LeftBottom.transform);
            tempcover.Init(key, mMoveJoystick.GetRectTransform(), mMoveJoystick.mBack, false);
            mMoveJoystickSlider.onValueChanged.AddListener((v) =>
            {
                // v = 0 gives a back size of 135 and a stick size of 48 (48.5 cast to int). The
                // cover is resized to match the back size before the joystick is rebuilt.
                mMoveJoystick.mBackSize = (int)(Const_JoystickBaseSize * (v + 0.5f));
                mMoveJoystick.mStickSize = (int)(Const_mJoystickBaseStickSize * (v + 0.5f));
                tempcover.SetCoverSize(mMoveJoystick.mBackSize);
                mMoveJoystick.InitJoystick();
            });
            mCoverDic.Add(key, tempcover);
        }

        {
            string key = "inputkey_crosshair";
            UISettingCover tempcover = Instantiate<UISettingCover>(mCoverPrefab, mParent_System_RightBottom.transform);
            tempcover.Init(key, mCrosshairJoystick.GetRectTransform(), mCrosshairJoystick.mBack, false);

            // One slider drives both the crosshair and grenade joysticks, which keeps them the
            // same size. The cover follows the crosshair's back size.
            mCrosshairJoystickSlider.onValueChanged.AddListener((v) =>
            {
                mCrosshairJoystick.mBackSize = (int)(Const_JoystickBaseSize * (v + 0.5f));
                mCrosshairJoystick.mStickSize = (int)(Const_mJoystickBaseStickSize * (v + 0.5f));
                mCrosshairJoystick.InitJoystick();

                mGrenadeJoystick.mBackSize = (int)(Const_JoystickBaseSize * (v + 0.5f));
                mGrenadeJoystick.mStickSize = (int)(Const_mJoystickBaseStickSize * (v + 0.5f));
                mGrenadeJoystick.InitJoystick();
                tempcover.SetCoverSize(mCrosshairJoystick.mBackSize);
            });
            mCoverDic.Add(key, tempcover);
        }

        string key_radio = "inputkey_radio";
        UISettingCover cover_radio = Instantiate<UISettingCover>(mCoverPrefab, mParent_System_LeftBottom.transform);
        // The joystick covers pass false as the last argument, while the radio cover and all
        // button covers pass true. The radio passes the Image taken from its mBack object.
        cover_radio.Init(key_radio, mBtn_Radio.GetRectTransform(), mBtn_Radio.mBack.GetComponent<Image>(), true);
        mCoverDic.Add(key_radio, cover_radio);

        string key_reload = "inputkey_reload";
        UISettingCover cover_reload = Instantiate<UISettingCover>(mCoverPrefab, mParent_System_RightBottom.transform);
        cover_reload.Init(key_reload, mBtn_Reload.GetRectTransform(), mBtn_Reload.mButton, true);
        mCoverDic.Add(key_reload, cover_reload);

        string key_grenade = "inputkey_grenade";
        UISettingCover cover_grenade = Instantiate<UISettingCover>(mCoverPrefab, mParent_System_RightBottom.transform);
        cover_grenade.Init(key_grenade, mBtn_Grenade.GetRectTransform(), mBtn_Grenade.mButton, true);
        mCoverDic.Add(key_grenade, cover_grenade);

        string key_melee = "inputkey_melee";
        UISettingCover cover_melee = Instantiate<UISettingCover>(mCoverPrefab, mParent_System_RightBottom.transform);
        cover_melee.Init(key_melee, mBtn_Melee.GetRectTransform(), mBtn_Melee.mButton, true);
        mCoverDic.Add(key_melee, cover_melee);

        string key_zoom = "inputkey_zoom";
        UISettingCover cover_zoom = Instantiate<UISettingCover>(mCoverPrefab, mParent_System_RightBottom.transform);
        cover_zoom.Init(key_zoom, mBtn_Zoom.GetRectTransform(), mBtn_Zoom.mButton, true);
        mCoverDic.Add(key_zoom, cover_zoom);


        // Only bomb plant gets a cover; bomb defuse follows it when a layout is loaded.
        string key_plant = "inputkey_bombplant";
        UISettingCover cover_bomb = Instantiate<UISettingCover>(mCoverPrefab, mParent_System_RightBottom.transform);
        cover_bomb.Init(key_plant, mBtn_BombPlant.GetRectTransform(), mBtn_BombPlant.mButton, true);
        mCoverDic.Add(key_plant, cover_bomb);

        // Each new instance stores the layout the scene starts with as the first layout, so reset
        // and mirror always return to the scene's starting placement.
        if (!isStartCall)
        {
            SaveData(true);
            isStartCall = true;
        }

        // The template is hidden only after every copy has been instantiated, so the covers are
        // created from it while it is still active.
        mCoverPrefab.gameObject.SetActive(false);
        isStartCall = true;
    }

    /// <summary>
    /// Builds one JSON entry per cover key in a fixed order and reads every position through the
    /// cover's mTargetRt. The joysticks store their slider value and sizes, the radio stores sizes
    /// only, and the buttons store the cover's scale index plus localScale. Any key written here
    /// must match a branch in SetUIFromSaveData, or that control will not be restored.
    /// </summary>
    private void SaveData(bool isFirst)
    {
        string jsonstr;
        JArray jsonarr = new JArray();

        // move
        JObject obj_move = new JObject();
        obj_move.Add("x", mCoverDic["inputkey_move"].mTargetRt.anchoredPosition.x);
        obj_move.Add("y", mCoverDic["inputkey_move"].mTargetRt.anchoredPosition.y);
        obj_move.Add("v", mMoveJoystickSlider.value);

        obj_move.Add("backsize", mMoveJoystick.mBackSize);
        obj_move.Add("sticksize", mMoveJoystick.mStickSize);

        JObject sub_move = new JObject();
        sub_move.Add("inputkey_move", obj_move);
        jsonarr.Add(sub_move);

        // crosshair
        JObject obj_crosshair = new JObject();
        obj_crosshair.Add("x", mCoverDic["inputkey_crosshair"].mTargetRt.anchoredPosition.x);
        obj_crosshair.Add("y", mCoverDic["inputkey_crosshair"].mTargetRt.anchoredPosition.y);
        obj_crosshair.Add("v", mCrosshairJoystickSlider.value);

        obj_crosshair.Add("backsize", mCrosshairJoystick.mBackSize);
        obj_crosshair.Add("sticksize", mCrosshairJoystick.mStickSize);

        JObject sub_crosshair = new JObject();
        sub_crosshair.Add("inputkey_crosshair", obj_crosshair);
        jsonarr.Add(sub_crosshair);


        JObject obj_radio = new JObject();
        obj_radio.Add("x", mCoverDic["inputkey_radio"].mTargetRt.anchoredPosition.x);
        obj_radio.Add("y", mCoverDic["inputkey_radio"].mTargetRt.anchoredPosition.y);
        obj_radio.Add("backsize", mBtn_Radio.mBackSize);
        obj_radio.Add("sticksize", mBtn_Radio.mStickSize);

        JObject sub_radio = new JObject();
        sub_radio.Add("inputkey_radio", obj_radio);
        jsonarr.Add(sub_radio);

        // reload
        JObject obj_reload = new JObject();
        obj_reload.Add("x", mCoverDic["inputkey_reload"].mTargetRt.anchoredPosition.x);
        obj_reload.Add("y", mCoverDic["inputkey_reload"].mTargetRt.anchoredPosition.y);
        // For buttons, "v" is the cover's integer scale index rather than a slider value;
        // SetUIFromSaveData reads it back with Value<int>.
        obj_reload.Add("v", mCoverDic["inputkey_reload"].mTargetScaleIndex);
        obj_reload.Add("sx", mCoverDic["inputkey_reload"].mTargetRt.localScale.x);
        obj_reload.Add("sy", mCoverDic["inputkey_reload"].mTargetRt.localScale.y);

        JObject sub_reload = new JObject();
        sub_reload.Add("inputkey_reload", obj_reload);
        jsonarr.Add(sub_reload);

        // grenade
        JObject obj_grenade = new JObject();
        obj_grenade.Add("x", mCoverDic["inputkey_grenade"].mTargetRt.anchoredPosition.x);
        obj_grenade.Add("y", mCoverDic["inputkey_grenade"].mTargetRt.anchoredPosition.y);
        obj_grenade.Add("v", mCoverDic["inputkey_grenade"].mTargetScaleIndex);
        obj_grenade.Add("sx", mCoverDic["inputkey_grenade"].mTargetRt.localScale.x);
        obj_grenade.Add("sy", mCoverDic["inputkey_grenade"].mTargetRt.localScale.y);

        JObject sub_grenade = new JObject();
        sub_grenade.Add("inputkey_grenade", obj_grenade);
        jsonarr.Add(sub_grenade);

        // melee
        JObject obj_melee = new JObject();
        obj_melee.Add("x", mCoverDic["inputkey_melee"].mTargetRt.anchoredPosition.x);
        obj_melee.Add("y", mCoverDic["inputkey_melee"].mTargetRt.anchoredPosition.y);
        obj_melee.Add("v", mCoverDic["inputkey_melee"].mTargetScaleIndex);
        obj_melee.Add("sx", mCoverDic["inputkey_melee"].mTargetRt.localScale.x);
        obj_melee.Add("sy", mCoverDic["inputkey_melee"].mTargetRt.localScale.y);

        JObject sub_melee = new JObject();
        sub_melee.Add("inputkey_melee", obj_melee);
        jsonarr.Add(sub_melee);

        // zoom
        JObject obj_zoom = new JObject();
        obj_zoom.Add("x", mCoverDic["inputkey_zoom"].mTargetRt.anchoredPosition.x);
        obj_zoom.Add("y", mCoverDic["inputkey_zoom"].mTargetRt.anchoredPosition.y);
        obj_zoom.Add("v", mCoverDic["inputkey_zoom"].mTargetScaleIndex);
        obj_zoom.Add("sx", mCoverDic["inputkey_zoom"].mTargetRt.localScale.x);
        obj_zoom.Add("sy", mCoverDic["inputkey_zoom"].mTargetRt.localScale.y);

        JObject sub_zoom = new JObject();
        sub_zoom.Add("inputkey_zoom", obj_zoom);
        jsonarr.Add(sub_zoom);

        // BombPlant
        JObject obj_plant = new JObject();
        obj_plant.Add("x", mCoverDic["inputkey_bombplant"].mTargetRt.anchoredPosition.x);
        obj_plant.Add("y", mCoverDic["inputkey_bombplant"].mTargetRt.anchoredPosition.y);
        obj_plant.Add("v", mCoverDic["inputkey_bombplant"].mTargetScaleIndex);
        obj_plant.Add("sx", mCoverDic["inputkey_bombplant"].mTargetRt.localScale.x);
        obj_plant.Add("sy", mCoverDic["inputkey_bombplant"].mTargetRt.localScale.y);

        JObject sub_plant = new JObject();
        sub_plant.Add("inputkey_bombplant", obj_plant);
        jsonarr.Add(sub_plant);

        jsonstr = JsonConvert.SerializeObject(jsonarr);
        // True writes the default slot used by reset and mirror. False writes the player's slot,
        // which LoadSettingData(false) reads.
        if (isFirst)
        {
            Debug.Log("DynamicUI 최초저장");
            SaveDataManager.getInstance().SetFirstDynamicUI(jsonstr);
        }
        else
        {
            SaveDataManager.getInstance().SetDynamicUI(jsonstr);
        }
    }

    public void CloseSetting()
    {
        // Zoom and bomb plant are switched on only while editing (see Init_UISetting) and switched
        // off here.
        mBtn_Zoom.SetAvailable(false);
        mBtn_BombPlant.SetAvailable(false);
    }

    void Update()
    {

    }

    public void Init_UISetting()
    {
        // SetParent keeps the world transform by default, which can change the local scale, so the
        // scale is reset to one after each move.
        mDynamicUIs.SetParent(mParent_Setting);
        mDynamicUIs.transform.localScale = Vector3.one;
        mBtn_Zoom.SetAvailable(true);
        mBtn_BombPlant.SetAvailable(true);
    }

    public void Init_Ingame()
    {
        // The saved layout is applied before the controls are moved under the in-game parent, so
        // play starts with the player's arrangement.
        LoadSettingData(false);
        mDynamicUIs.SetParent(mParent_Ingame);
        mDynamicUIs.transform.localScale = Vector3.one;
    }

    public void CloseUISetting()
    {

    }
}
