// The popups and the loading cover, through the Main scene as the host builds it.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks the popup manager's confirm and cancel buttons and the loading cover's two-second timeout
/// in scene 1. xUnit makes a new instance for each test, so the constructor reloads that scene and
/// steps one frame before every fact. Each test then creates a popup or the cover through the
/// managers' singletons, advances frames or time with Engine, and asserts on the result.
/// </summary>
public class UiTests : GameTest
{
    public UiTests()
    {
        SceneManager.LoadNow(1);
        Engine.Step(1f / 60f);
    }

    [Fact]
    public void PopupConfirmRunsTheActionAndCancelDropsIt()
    {
        int confirmed = 0;
        PopUpManager.instance.CreatePopUp("확인하시겠습니까?", () => confirmed++);
        Engine.Step(1f / 60f);
        Assert.Contains("\"확인하시겠습니까?\"", Commands.Show("PopUpManager"));

        Assert.True(Pointer.Click(Find("PopUpManager/PopUp(Clone)/Type1/mButtonConfirm_1")));
        Engine.Step(1f / 60f);
        Assert.Equal(1, confirmed);
        Assert.Equal(0, Find("PopUpManager").transform.childCount);

        PopUpManager.instance.CreatePopUp("취소", () => confirmed++);
        Engine.Step(1f / 60f);
        Pointer.Click(Find("PopUpManager/PopUp(Clone)/Type1/mButtonCancel"));
        Engine.Step(1f / 60f);
        // The count stays at 1, so cancelling never ran the second action, and the popup is still
        // removed.
        Assert.Equal(1, confirmed);
        Assert.Equal(0, Find("PopUpManager").transform.childCount);
    }

    [Fact]
    public void APopupWithCancelShowsItsTextAndConfirmRunsTheAction()
    {
        int confirmed = 0;
        PopUpManager.instance.CreatePopUp("재시도 하시겠습니까?", false, () => confirmed++);
        Engine.Step(1f / 60f);
        Assert.Equal("재시도 하시겠습니까?", Find<Text>("PopUpManager/PopUp(Clone)/mContent").text);
        Assert.True(Pointer.Click(Find("PopUpManager/PopUp(Clone)/Type1/mButtonConfirm_1")));
        Assert.Equal(1, confirmed);
    }

    [Fact]
    public void LoadingCoverHidesItselfAfterTwoSeconds()
    {
        LoadingManager.instance.mShowLoadingImage(true);
        Assert.True(LoadingManager.instance.GetShowLoadingState());
        // At 1.9 seconds the two-second cover must still be showing. The next 0.2 seconds brings
        // the total to 2.1, past the limit.
        Engine.Run(1.9f);
        Assert.True(LoadingManager.instance.GetShowLoadingState());
        Engine.Run(0.2f);
        Assert.False(LoadingManager.instance.GetShowLoadingState());
    }
}
