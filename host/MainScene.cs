// The "Main" scene (build index 1): the managers, and the three roots LobbyScene, GameScene and
// TutorialScene that AllSceneManager switches on and off.
using UnityEngine;
using UnityEngine.UI;

public static class MainScene
{
    public static void Build()
    {
        Scenes.Obj("SoundManager", null, typeof(SoundManager));

        PopUpManager popups = Scenes.Obj("PopUpManager", null, typeof(PopUpManager)).GetComponent<PopUpManager>();
        popups.mPopUp_Prefab = Scenes.Popup(null, "PopUp");
        Engine.MakeAsset(popups.mPopUp_Prefab.gameObject);

        LoadingManager loading = Scenes.Obj("LoadingManager", null, typeof(LoadingManager)).GetComponent<LoadingManager>();
        loading.mImage = Scenes.Add<Image>(loading.gameObject, "mImage");
        loading.mImage.gameObject.SetActive(false);
        loading.mSprImage = new[] { new Sprite { name = "loading0" }, new Sprite { name = "loading1" } };
        loading.mTips = new[] { "tip" };

        Scenes.Obj("LobbyScene");
        Scenes.Obj("GameScene").SetActive(false);
        Scenes.Obj("TutorialScene").SetActive(false);

        Scenes.Fill();
    }
}
