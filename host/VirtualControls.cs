// The touch controls of a match and their layout editor, built once: DynamicUIManager with its
// editor (mMainContent: the settings parent, the covers' left and right parents, the two size
// sliders, Mirror/Reset/Save/Exit) and its cover template, and the controls under mDynamicUIs,
// which the match's parent (GameScene/mParent_Ingame) holds at first. The engine stand-in places a
// RectTransform by its anchored position alone, so the controls anchored to the right edge (x
// counted from it, negative) sit under "RightBottom" at x 1280, the others under "LeftBottom" at
// 0; the covers' parents likewise. And the UI camera (CameraManager.mUICamera): the engine
// stand-in maps screen to world 1:1, so the UI is a canvas 1280 wide with its origin at the bottom
// left, as UISettingCover and the joysticks expect.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class VirtualControls
{
    public const float CanvasWidth = 1280f;

    public static DynamicUIManager Build(GameObject gameScene)
    {
        DynamicUIManager ui = Scenes.Obj("DynamicUIManager", null, typeof(DynamicUIManager)).GetComponent<DynamicUIManager>();
        GameObject editor = ui.mMainContent = Scenes.Obj("mMainContent", ui.gameObject);
        ui.mParent_Setting = Place(editor, "mParent_Setting", 0, 0);
        ui.mParent_System_LeftBottom = Place(editor, "mParent_System_LeftBottom", 0, 0);
        ui.mParent_System_RightBottom = Place(editor, "mParent_System_RightBottom", CanvasWidth, 0);
        ui.mMoveJoystickSlider = Scenes.Add<Slider>(editor, "mMoveJoystickSlider");
        ui.mCrosshairJoystickSlider = Scenes.Add<Slider>(editor, "mCrosshairJoystickSlider");
        ui.mMoveJoystickSlider.value = ui.mCrosshairJoystickSlider.value = 0.5f;
        ui.mMirrorBtn = Scenes.Add<Button>(editor, "mMirrorBtn");
        ui.mResetAllInputBtn = Scenes.Add<Button>(editor, "mResetAllInputBtn");
        ui.mSaveAllInputBtn = Scenes.Add<Button>(editor, "mSaveAllInputBtn");
        ui.mExitBtn = Scenes.Add<Button>(editor, "mExitBtn");
        editor.SetActive(false);

        UISettingCover cover = ui.mCoverPrefab = Scenes.Obj("UISettingCover", null, typeof(Image), typeof(EventTrigger), typeof(UISettingCover)).GetComponent<UISettingCover>();
        cover.mThisImage = cover.mTargetImage = cover.GetComponent<Image>();
        cover.mTargetRt = cover.mThisImage.rectTransform;
        Engine.MakeAsset(cover.gameObject);

        ui.mParent_Ingame = Place(gameScene, "mParent_Ingame", 0, 0);
        ui.mDynamicUIs = Place(ui.mParent_Ingame.gameObject, "mDynamicUIs", 0, 0);
        GameObject left = Place(ui.mDynamicUIs.gameObject, "LeftBottom", 0, 0).gameObject;
        GameObject right = Place(ui.mDynamicUIs.gameObject, "RightBottom", CanvasWidth, 0).gameObject;

        ui.mMoveJoystick = Joystick<VirtualJoystickBehaviour>(left, "mMoveJoystick", 200, 200, 270, 97);
        VirtualJoystick_RadioBehaviour radio = Joystick<VirtualJoystick_RadioBehaviour>(left, "mBtn_Radio", 150, 480, 150, 50);
        radio.mRadioOriginPos = new Vector2[0];
        ui.mBtn_Radio = radio;
        ui.mCrosshairJoystick = Joystick<VirtualJoystickBehaviour>(right, "mCrosshairJoystick", -200, 200, 270, 97);
        ui.mGrenadeJoystick = Joystick<VirtualJoystickBehaviour>(right, "mGrenadeJoystick", -200, 200, 270, 97);
        ui.mGrenadeJoystick.gameObject.SetActive(false);
        ui.mBtn_ZoomFire = Button<VirtualButtonBehaviour>(right, "mBtn_ZoomFire", -200, 200);
        ui.mBtn_Reload = Button<VirtualButton_TextCoolBehaviour>(right, "mBtn_Reload", -450, 100);
        ui.mBtn_Grenade = Button<VirtualButton_TextBehaviour>(right, "mBtn_Grenade", -430, 320);
        ui.mBtn_Melee = Button<VirtualButton_CoolBehaviour>(right, "mBtn_Melee", -120, 430);
        ui.mBtn_Zoom = Button<VirtualButtonBehaviour>(right, "mBtn_Zoom", -320, 470);
        ui.mBtn_BombPlant = Button<VirtualButton_BombBehaviour>(right, "mBtn_BombPlant", -620, 200);
        ui.mBtn_BombDefuse = Button<VirtualButton_BombBehaviour>(right, "mBtn_BombDefuse", -620, 200);
        // The bomb buttons show whether they can be used by the sprite swap their class sets.
        ui.mBtn_BombPlant.mPressType = ui.mBtn_BombDefuse.mPressType = VirtualButtonBehaviour.PRESSTYPE.IMAGESWAP;
        ui.mBtn_Observe = Button<VirtualButtonBehaviour>(right, "mBtn_Observe", -640, 80);
        return ui;
    }

    /// <summary>The UI camera, built after Scenes.Fill: CameraManager's player to follow stays empty until a
    /// match sets one (a placeholder player would be a live one); the match gives it its zoom point.</summary>
    public static CameraManager UICamera()
    {
        CameraManager cameras = Scenes.Obj("CameraManager", null, typeof(CameraManager)).GetComponent<CameraManager>();
        cameras.mUICamera = Scenes.Add<Camera>(cameras.gameObject, "mUICamera");
        cameras.mAudioListener = Scenes.Obj("mAudioListener", cameras.gameObject, typeof(AudioListener)).transform;
        return cameras;
    }

    /// <summary>A new object at an anchored position, anchored to the bottom corner on the side its x counts from.</summary>
    static RectTransform Place(GameObject parent, string name, float x, float y, params System.Type[] components)
    {
        var rt = (RectTransform)Scenes.Obj(name, parent, components).transform;
        rt.anchorMin = rt.anchorMax = new Vector2(x < 0 ? 1 : 0, 0);
        rt.anchoredPosition = new Vector2(x, y);
        return rt;
    }

    /// <summary>A joystick: its base (with the EventTrigger the stick listens on) and the stick on it.</summary>
    public static T Joystick<T>(GameObject parent, string name, float x, float y, int backSize, int stickSize) where T : VirtualJoystickBehaviour
    {
        T joystick = Place(parent, name, x, y, typeof(T)).GetComponent<T>();
        joystick.mBackSize = backSize;
        joystick.mStickSize = stickSize;
        joystick.mBack = Scenes.Obj("mBack", joystick.gameObject, typeof(Image), typeof(EventTrigger)).GetComponent<Image>();
        joystick.mStick = Scenes.Add<Image>(joystick.mBack.gameObject, "mStick");
        return joystick;
    }

    /// <summary>A button: its image, with the EventTrigger the button listens on.</summary>
    public static T Button<T>(GameObject parent, string name, float x, float y) where T : VirtualButtonBehaviour
    {
        T button = Place(parent, name, x, y, typeof(T)).GetComponent<T>();
        button.mButton = Scenes.Obj("mButton", button.gameObject, typeof(Image), typeof(EventTrigger)).GetComponent<Image>();
        return button;
    }
}
