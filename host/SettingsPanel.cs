// The lobby's settings panel (LobbyManager.Obj_Setting), its controls wired as in the editor: the BGM
// and FX volume sliders to SoundManager, the sign-out button to TorusGoogleManager.SignOut_Setting,
// and the custom-UI button (LobbyManager.mSetting_UICustom) that opens the control layout editor.
using UnityEngine.UI;

public static class SettingsPanel
{
    public static void Build(LobbyManager lobby)
    {
        Slider bgm = Scenes.Add<Slider>(lobby.Obj_Setting, "BGMVolume");
        Slider fx = Scenes.Add<Slider>(lobby.Obj_Setting, "FXVolume");
        bgm.value = fx.value = 1f;
        bgm.onValueChanged.AddListener(v => SoundManager.instance.SetBGMVolume(v));
        fx.onValueChanged.AddListener(v => SoundManager.instance.SetFXVolume(v));
        Scenes.Add<Button>(lobby.Obj_Setting, "SignOut").onClick.AddListener(() => TorusGoogleManager.instance.SignOut_Setting());
        lobby.mSetting_UICustom = Scenes.Add<Button>(lobby.Obj_Setting, "mSetting_UICustom");
    }
}
