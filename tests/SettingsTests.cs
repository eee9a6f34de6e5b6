// Lobby tabs and settings (job 28) and the control layout editor (job 29), through the Main scene as
// the host builds it, against the server stand-in.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Exercises the lobby's tabs and settings and the control-layout editor through clicks and slides
/// on scene paths. xUnit builds a new instance for each test, so the constructor registers the
/// GAME_USER_ID player with default grants every time. Boot then loads the lobby, and OpenEditor
/// opens the editor from the settings panel. The editor tests move the reload button by dragging
/// its cover in the right-bottom system group, then read the button's own RectTransform to see the
/// result.
/// </summary>
public class SettingsTests : GameTest
{
    const string Lobby = "LobbyScene/LobbyManager/";
    const string Editor = "DynamicUIManager/mMainContent/";
    const string Reload = Editor + "mParent_Setting/mDynamicUIs/RightBottom/mBtn_Reload";
    /// <summary>
    /// The [1] picks the second UISettingCover clone, which these tests drag and click as the
    /// reload button's cover.
    /// </summary>
    const string ReloadCover = Editor + "mParent_System_RightBottom/UISettingCover(Clone)[1]";

    public SettingsTests()
    {
        string user = Environment.GetEnvironmentVariable("GAME_USER_ID");
        // The nickname is "set" plus six characters of the user id starting at index 5, so an id
        // shorter than 11 characters throws here.
        Users.Register(user, "set" + user.Substring(5, 6));
        Users.GrantDefaults(user);
    }

    static void Boot()
    {
        SaveDataManager.getInstance().SetFirstRunCheck(1);
        SceneManager.LoadNow(0);
        // Unlike the room tests, this does not wait for the network connection.
        Until(() => LobbyManager.instance != null && LobbyManager.instance.isLobbyStart, "the lobby");
    }

    static void Click(string path)
    {
        Assert.True(Pointer.Click(Find(path)), path);
        // Unlike the room tests' Click, no frame runs before the click.
        Engine.Step(1f / 60f);
    }

    static void OpenEditor()
    {
        Click(Lobby + "settingRoom");
        Click(Lobby + "Obj_Setting/mSetting_UICustom");
    }

    static void Drag(string cover, float x, float y)
    {
        // The cover is found afresh for each pointer call. The press starts at its world position
        // and is held for 0.2 s of engine time before the drag.
        Pointer.Down(Find(cover), Find(cover).transform.position);
        Engine.Run(0.2f);
        Pointer.Drag(Find(cover), new Vector2(x, y));
        Pointer.Up(Find(cover), new Vector2(x, y));
    }

    static RectTransform Rect(string path) => (RectTransform)Find(path).transform;

    [Fact]
    public void TabsShowNotReadyAndSettingsSetVolumesSignOutAndGoBack()
    {
        Boot();
        foreach (string tab in new[] { "friendRoom", "guildRoom", "rankingRoom" })
        {
            Click(Lobby + tab);
            // Every tab in the loop answers with the not-ready popup and leaves its toggle off.
            Assert.Contains("\"아직 준비중입니다.\"", Commands.Show("PopUpManager"));
            Assert.False(Find<Toggle>(Lobby + tab).isOn);
            // The popup is closed before the next tab is tried.
            Click("PopUpManager/PopUp(Clone)/Type2/mButtonConfirm_2");
        }

        Click(Lobby + "settingRoom");
        Assert.True(Shown(Lobby + "Obj_Setting"));
        Assert.False(Shown(Lobby + "Obj_RoomList"));
        Assert.True(Pointer.Slide(Find(Lobby + "Obj_Setting/BGMVolume"), 0.3f));
        Assert.True(Pointer.Slide(Find(Lobby + "Obj_Setting/FXVolume"), 0.6f));
        // Both slides reach the SoundManager: 0.3 from the BGM slider, then 0.6 from the FX
        // slider.
        Assert.Contains("SoundManager  audio volume 0.3 audio volume 0.6", Commands.Show("SoundManager"));
        Click(Lobby + "Obj_Setting/SignOut");
        Assert.False(Social.localUser.authenticated);

        Click(Lobby + "GotoMain");
        Assert.True(Shown(Lobby + "Obj_RoomList"));
        Assert.False(Shown(Lobby + "Obj_Setting"));
    }

    [Fact]
    public void TheEditorMovesScalesResizesMirrorsAndResets()
    {
        Boot();
        OpenEditor();
        DynamicUIManager ui = DynamicUIManager.instance;
        Drag(ReloadCover, 900, 250);
        // A drag to (900, 250) leaves the reload button anchored at (-380, 250).
        Assert.Equal(new Vector2(-380, 250), Rect(Reload).anchoredPosition);
        Click(ReloadCover);
        // A click on the cover without dragging scales the button to 1.25.
        Assert.Equal(1.25f, Rect(Reload).localScale.x);
        Assert.True(Pointer.Slide(Find(Editor + "mMoveJoystickSlider"), 1f));
        // The slider at its maximum makes the joystick back 405 wide, which is 1.5 times the 270
        // restored by reset.
        Assert.Equal(405f, ui.mMoveJoystick.mBack.rectTransform.sizeDelta.x);

        Click(Editor + "mMirrorBtn");
        // Mirroring moves the joystick to x 1080 and the reload button to (-830, 100).
        Assert.Equal(1080f, ui.mMoveJoystick.GetRectTransform().anchoredPosition.x);
        Assert.Equal(new Vector2(-830, 100), Rect(Reload).anchoredPosition);

        Click(Editor + "mResetAllInputBtn");
        Assert.Equal(200f, ui.mMoveJoystick.GetRectTransform().anchoredPosition.x);
        Assert.Equal(270f, ui.mMoveJoystick.mBack.rectTransform.sizeDelta.x);
        // Reset returns the reload button to (-450, 100) at scale 1, clearing both the drag and
        // the click-scale.
        Assert.Equal(new Vector2(-450, 100), Rect(Reload).anchoredPosition);
        Assert.Equal(1f, Rect(Reload).localScale.x);
    }

    [Fact]
    public void ASavedLayoutOutlivesARestartAndExitDropsUnsavedMoves()
    {
        Boot();
        OpenEditor();
        Drag(ReloadCover, 900, 250);
        Click(Editor + "mSaveAllInputBtn");
        Assert.Contains("\"저장되었습니다.\"", Commands.Show("PopUpManager"));
        // This second move comes after the save.
        Drag(ReloadCover, 700, 400);
        Click(Editor + "mExitBtn");
        Assert.False(Shown(Editor));
        // Exit keeps the saved (-380, 250) and drops the unsaved move.
        Assert.Equal(new Vector2(-380, 250), Rect(Reload).anchoredPosition);

        // Resetting the engine and re-registering the scenes before booting acts as an app
        // restart.
        Engine.Reset();
        Scenes.RegisterAll();
        Boot();
        OpenEditor();
        Assert.Equal(new Vector2(-380, 250), Rect(Reload).anchoredPosition);

        // What TorusGameManager does at the start of a match.
        Click(Editor + "mExitBtn");
        DynamicUIManager.instance.Init_Ingame();
        // The in-game reload button takes the saved position, not a default.
        Assert.Equal(new Vector2(-380, 250), Rect("GameScene/mParent_Ingame/mDynamicUIs/RightBottom/mBtn_Reload").anchoredPosition);
    }
}
