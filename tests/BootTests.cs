// Boot (jobs 1 to 3): the Logo scene as the host builds it, against the server stand-in.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    /// <summary>
    /// Build index 1 is taken as the Main scene; every test boots from index 0 and treats reaching
    /// index 1 as the end of boot.
    /// </summary>
    static bool InMain() => SceneManager.GetActiveScene().buildIndex == 1;

    /// <summary>
    /// Called before LoadNow so boot skips the tutorial; the last test shows that a first boot
    /// without it stops in the tutorial and leaves the check at 1.
    /// </summary>
    static void FirstRunDone() => SaveDataManager.getInstance().SetFirstRunCheck(1);

    [Fact]
    public void BootSignsInDownloadsTheBundlesAndLoadsMain()
    {
        FirstRunDone();
        SceneManager.LoadNow(0);
        bool barsShown = false;
        string total = null;
        // The bars are sampled on every step while still in Logo, so total keeps the last text
        // seen before Main loads, and that must read 100%.
        Until(() =>
        {
            if (!InMain() && Shown("Logo/Canvas/mOneFileProgressBar") && Shown("Logo/Canvas/mTotalFileProgressBar"))
            {
                barsShown = true;
                total = Find<Text>("Logo/Canvas/mTotalFileProgressBar/mTotalFileProgressBarFillText").text;
            }
            return InMain();
        }, "the Main scene");

        Assert.True(barsShown);
        Assert.Equal("100%", total);
        Assert.True(AssetsBundleManager.getInstance().isHasBundle("maps"));
        Assert.StartsWith("user-", TorusGoogleManager.instance.GetUserGUID());
    }

    [Fact]
    public void TotalProgressCountsTheBundleJustDone()
    {
        FirstRunDone();
        SceneManager.LoadNow(0);
        Image total = Find<Image>("Logo/Canvas/mTotalFileProgressBar/mTotalFileProgressBarFill");
        Engine.Step(1f / 60f);
        float afterFirst = 0;
        Until(() =>
        {
            AssetsBundleManager bundles = AssetsBundleManager.getInstance();
            // Between the characters bundle arriving and the weapons bundle starting, exactly one
            // bundle is done; taking the maximum fill over that window must give one third, to
            // three decimal places (0.333).
            if (bundles.isHasBundle("characters") && !bundles.isHasBundle("weapons"))
                afterFirst = Mathf.Max(afterFirst, total.fillAmount);
            return InMain();
        }, "the Main scene");
        Assert.Equal(1f / 3f, afterFirst, 3);
    }

    [Fact]
    public void ARequiredUpdateStopsBootWithThePopup()
    {
        FirstRunDone();
        // The test expects a minimum version above the client's to make the update required.
        GameServer.MinimumVersion = "2.0";
        SceneManager.LoadNow(0);
        Until(() => Shown("Logo/Canvas/mPopup"), "the update popup");
        Assert.Equal("필수업데이트가 있습니다.", Find<Text>("Logo/Canvas/mPopup/mContent").text);

        // Confirming the required-update popup must neither let boot go on within three seconds
        // nor open any URL.
        Pointer.Click(Find("Logo/Canvas/mPopup/Type1/mButtonConfirm_1"));
        Engine.Run(3f);
        Assert.False(InMain());
        Assert.Empty(Application.OpenedURLs);
    }

    [Fact]
    public void AnOptionalUpdateWithAThreePartVersionIsOfferedAndBootGoesOn()
    {
        FirstRunDone();
        GameServer.CurrentVersion = "1.0.1";
        SceneManager.LoadNow(0);
        bool offered = false;
        Until(() =>
        {
            // The flag is OR-ed on each step, so a popup that closes before Main loads still
            // counts as offered.
            offered |= !InMain() && Shown("Logo/Canvas/mPopup") && Find<Text>("Logo/Canvas/mPopup/mContent").text == "업데이트가 있습니다.";
            return InMain();
        }, "the Main scene");
        Assert.True(offered);
    }

    [Fact]
    public void MaintenanceHoldsBootUntilItEnds()
    {
        FirstRunDone();
        GameServer.MaintenanceMessage = "점검 중입니다.";
        SceneManager.LoadNow(0);
        Until(() => Shown("MaintainanceManager/mPopup"), "the maintenance popup");
        Assert.Equal("점검 중입니다.", Find<Text>("MaintainanceManager/mPopup/mMessage").text);

        // After two more seconds the popup is still up, so boot waits on maintenance rather than
        // on a timer.
        Engine.Run(2f);
        Assert.True(Shown("MaintainanceManager/mPopup"));
        // The test empties the message before clicking close and then expects boot to reach Main.
        GameServer.MaintenanceMessage = "";
        Pointer.Click(Find("MaintainanceManager/mPopup/mClose"));
        Until(InMain, "the Main scene");
    }

    [Fact]
    public void AFirstRunHoldsBootInTheTutorialUntilItsEndAndTheNextBootSkipsIt()
    {
        // FirstRunDone is not called here, so boot enters the tutorial and hides the Logo canvas.
        SceneManager.LoadNow(0);
        Until(() => Shown("TutorialScene/UI/mTuto_Panel"), "the tutorial");
        Assert.False(Find<Canvas>("Logo/Canvas").enabled);
        Engine.Run(3f);
        Assert.False(InMain());

        // The dialogue's last line: its tap ends the tutorial.
        TutorialManager.instance.Set5Phase_Text2(0);
        Pointer.Click(Find("TutorialScene/UI/mTuto_Panel"));
        Until(InMain, "the Main scene");
        Assert.Equal(1, SaveDataManager.getInstance().GetFirstRunCheck());

        SceneManager.LoadNow(0);
        bool tutorial = false;
        // The OR keeps the flag set even if the tutorial scene shows only briefly before Main.
        Until(() => (tutorial |= !InMain() && Shown("TutorialScene")) || InMain(), "the Main scene again");
        Assert.False(tutorial);
    }
}
