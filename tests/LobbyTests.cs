// Lobby startup (jobs 4 to 6): boot into the Main scene as the host builds it, against the server
// stand-in.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from scene 0 and ends in the Main scene's lobby. The user is the one whose id
/// the GameTest constructor sets fresh for that test, so the server has no record of it unless the
/// test registers it first.
/// </summary>
public class LobbyTests : GameTest
{
    /// <summary>
    /// The value is "user-" followed by 32 hex digits, so Substring(5, 6) takes the first six hex
    /// digits after the prefix. Nicknames built from it therefore differ from test to test.
    /// </summary>
    static string User => Environment.GetEnvironmentVariable("GAME_USER_ID");

    static LobbyManager BootToMain()
    {
        // The first-run check is written to saved data before LoadNow(0), so it is already in
        // place when the scene starts.
        SaveDataManager.getInstance().SetFirstRunCheck(1);
        SceneManager.LoadNow(0);
        Until(() => LobbyManager.instance != null, "the Main scene");
        return LobbyManager.instance;
    }

    /// <summary>
    /// Both flags must hold in the same polled frame. Until fails the test after 20 seconds of game
    /// time if they never do.
    /// </summary>
    static void LobbyOpen() => Until(() => LobbyManager.instance.isLobbyStart && TorusNetworkManager.instance.isConnected, "the lobby and the socket");

    static void Nickname(string nickname)
    {
        Until(() => Shown("TorusNetworkManager/mCreateUser"), "the nickname panel");
        // One 1/60 s step separates the panel becoming shown from the typing, so the field is
        // typed into only after the panel has run at least one frame.
        Engine.Step(1f / 60f);
        Pointer.Type(Find("TorusNetworkManager/mCreateUser/NickName"), nickname);
        Pointer.Click(Find("TorusNetworkManager/mCreateUser/mConfirm"));
    }

    [Fact]
    public void ANewPlayerGetsTheFirstItemsAndRegistersANickname()
    {
        BootToMain();
        Nickname("새친구" + User.Substring(5, 6));
        LobbyOpen();

        // A new user comes out of the nickname step with four items on the server. The shop texts
        // show the starting balances with a thousands separator.
        Assert.Equal(4, Users.GetItems(User).Count);
        Assert.True(ShopManager.instance.GetisPurchased(ShopManager.instance.Default_Gun));
        Assert.Equal("10,000", Find<Text>("ShopManager/mText_Gold").text);
        Assert.Equal("100", Find<Text>("ShopManager/mText_Jewel").text);
        Assert.False(string.IsNullOrEmpty(TorusNetworkManager.instance.mMySocketID));
        Assert.Equal(10f, GunManager.getInstance().GetGunScriptable(ShopManager.instance.Default_Gun).range);
    }

    [Fact]
    public void ATakenNicknameBringsThePanelBack()
    {
        // Another id takes the nickname first, so the same name typed next collides.
        Users.Register("someone-else-" + User, "taken" + User.Substring(5, 6));
        BootToMain();
        Nickname("taken" + User.Substring(5, 6));
        // The panel shows again and isLobbyStart stays false, which is how a refused name shows
        // here.
        Until(() => Shown("TorusNetworkManager/mCreateUser"), "the nickname panel again");
        Assert.False(LobbyManager.instance.isLobbyStart);

        Nickname("free" + User.Substring(5, 6));
        LobbyOpen();
    }

    [Fact]
    public void AKnownPlayerGoesStraightToTheLobby()
    {
        Users.Register(User, "known" + User.Substring(5, 6));
        // The user is registered and given its defaults before the boot, so the client finds an
        // existing user.
        Users.GrantDefaults(User);
        BootToMain();
        // The flag is ORed in on every polled frame, so a panel shown for even one frame fails the
        // test.
        bool panel = false;
        Until(() =>
        {
            panel |= Shown("TorusNetworkManager/mCreateUser");
            return LobbyManager.instance.isLobbyStart && TorusNetworkManager.instance.isConnected;
        }, "the lobby");

        Assert.False(panel);
        Assert.Equal("known" + User.Substring(5, 6), TorusNetworkManager.instance.mUserInfo.userNickname);
        Assert.Equal("10,000", Find<Text>("ShopManager/mText_Gold").text);
    }

    [Fact]
    public void TheNoticePageOpensAndCloses()
    {
        Users.Register(User, "notice" + User.Substring(5, 6));
        BootToMain();
        Engine.Step(1f / 60f);
        WebViewObject web = Find<WebViewObject>("WebViewObject");
        Assert.Equal(SaveDataManager.getInstance().BaseProviderUrl + "/notification", web.Url);
        Assert.True(web.GetVisibility());

        Pointer.Click(Find("LobbyScene/LobbyManager/mNoticeWebview/mClose"));
        Engine.Step(1f / 60f);
        Assert.False(Shown("LobbyScene/LobbyManager/mNoticeWebview"));
        // Unity's overloaded == is true for a destroyed object, so this checks that closing the
        // page destroyed the web view.
        Assert.True(web == null);
    }
}
