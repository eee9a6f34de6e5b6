// The "Logo" scene (build index 0): the Logo object with its "title" clip, whose end event calls
// NextScene as the clip's animation event did, the download bars, the update popup, the managers
// that live on into the Main scene, and the tutorial root.
using UnityEngine;
using UnityEngine.UI;

public static class LogoScene
{
    public const float TitleLength = 2f;

    public static void Build()
    {
        Scenes.Obj("SoundManager", null, typeof(SoundManager));
        Scenes.Obj("TorusGoogleManager", null, typeof(TorusGoogleManager));
        Scenes.Maintainance();

        GameObject logoObj = Scenes.Obj("Logo", null, typeof(Logo), typeof(Animation), typeof(AudioSource), typeof(Torus.DownloadAssetBundle));
        var title = new AnimationClip { name = "title", length = TitleLength };
        title.AddEvent(new AnimationEvent { time = TitleLength, functionName = "NextScene" });
        logoObj.GetComponent<Animation>().AddClip(title, "title");

        Logo logo = logoObj.GetComponent<Logo>();
        logo.mLogoCanvas = Scenes.Add<Canvas>(logoObj, "Canvas");
        GameObject canvas = logo.mLogoCanvas.gameObject;
        logo.mDownloadDescription = Scenes.Add<Text>(canvas, "mDownloadDescription");
        logo.mDownloadDescription.gameObject.SetActive(false);
        logo.mOneFileProgressBar = Bar(canvas, "mOneFileProgressBar", out logo.mOneFileProgressBarFill, out logo.mOneFileProgressBarFillText);
        logo.mTotalFileProgressBar = Bar(canvas, "mTotalFileProgressBar", out logo.mTotalFileProgressBarFill, out logo.mTotalFileProgressBarFillText);
        logo.mPopup = Scenes.Popup(canvas, "mPopup");
        logo.mPopup.gameObject.SetActive(false);

        logo.mTutorialScene = Scenes.Obj("TutorialScene");
        logo.mTutorialScene.SetActive(false);
        TutorialRoot.Build(logo.mTutorialScene, logo, null);

        Scenes.Fill();
        VirtualControls.UICamera();
    }

    static Image Bar(GameObject parent, string name, out Image fill, out Text text)
    {
        Image bar = Scenes.Add<Image>(parent, name);
        fill = Scenes.Add<Image>(bar.gameObject, name + "Fill");
        fill.fillAmount = 0f;
        text = Scenes.Add<Text>(bar.gameObject, name + "FillText");
        bar.gameObject.SetActive(false);
        return bar;
    }
}
