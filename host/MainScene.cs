// The "Main" scene (build index 1): the managers, and the three roots LobbyScene, GameScene and
// TutorialScene that AllSceneManager switches on and off.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Build runs its steps in order: the managers first, then the three roots, then the lobby's
/// panels, and the match last once the rest is filled.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        Scenes.Obj("SoundManager", null, typeof(SoundManager));
        Scenes.Maintainance();
        Scenes.Obj("EventSystem", null, typeof(EventSystem));

        TorusNetworkManager network = Scenes.Obj("TorusNetworkManager", null, typeof(TorusNetworkManager)).GetComponent<TorusNetworkManager>();
        // The loading indicator and the create-user dialog both start inactive.
        network.mLoadingIndicator = Scenes.Obj("mLoadingIndicator", network.gameObject);
        network.mLoadingIndicator.SetActive(false);
        network.mCreateUser = Scenes.Add<CreateUser>(network.gameObject, "mCreateUser");
        network.mCreateUser.NickName = Scenes.Add<InputField>(network.mCreateUser.gameObject, "NickName");
        network.mCreateUser.gameObject.SetActive(false);

        PopUpManager popups = Scenes.Obj("PopUpManager", null, typeof(PopUpManager)).GetComponent<PopUpManager>();
        popups.mPopUp_Prefab = Scenes.Popup(null, "PopUp");
        // The popup is made an asset, so it stays the template that PopUpManager keeps rather than
        // a live object in the scene.
        Engine.MakeAsset(popups.mPopUp_Prefab.gameObject);

        LoadingManager loading = Scenes.Obj("LoadingManager", null, typeof(LoadingManager)).GetComponent<LoadingManager>();
        loading.mImage = Scenes.Add<Image>(loading.gameObject, "mImage");
        loading.mImage.gameObject.SetActive(false);
        // There are two loading sprites and a single tip.
        loading.mSprImage = new[] { new Sprite { name = "loading0" }, new Sprite { name = "loading1" } };
        loading.mTips = new[] { "tip" };

        Scenes.Obj("ShopManager", null, typeof(ShopManager));

        AllSceneManager scenes = Scenes.Obj("AllSceneManager", null, typeof(AllSceneManager)).GetComponent<AllSceneManager>();
        scenes.LobbyScene = Scenes.Obj("LobbyScene");
        scenes.GameScene = Scenes.Obj("GameScene");
        // Only LobbyScene starts active; GameScene and TutorialScene start switched off.
        scenes.GameScene.SetActive(false);
        scenes.TutorialScene = Scenes.Obj("TutorialScene");
        scenes.TutorialScene.SetActive(false);

        LobbyManager lobby = Scenes.Add<LobbyManager>(scenes.LobbyScene, "LobbyManager");
        lobby.Obj_RoomList = Scenes.Obj("Obj_RoomList", lobby.gameObject, typeof(ScrollRect));
        lobby.Obj_Equip = Scenes.Obj("Obj_Equip", lobby.gameObject, typeof(Equipment2));
        lobby.GameRoom = Scenes.Add<Room>(lobby.gameObject, "GameRoom");
        // The panel fields are assigned inside the array itself, so each one is created, stored on
        // the lobby and hidden in one pass.
        foreach (GameObject panel in new[] { lobby.Obj_Equip, lobby.GameRoom.gameObject,
            lobby.Obj_Quick = Scenes.Obj("Obj_Quick", lobby.gameObject), lobby.Obj_Create = Scenes.Obj("Obj_Create", lobby.gameObject),
            lobby.Obj_Shop = Scenes.Obj("Obj_Shop", lobby.gameObject), lobby.Obj_Friend = Scenes.Obj("Obj_Friend", lobby.gameObject),
            lobby.Obj_Guild = Scenes.Obj("Obj_Guild", lobby.gameObject), lobby.Obj_Ranking = Scenes.Obj("Obj_Ranking", lobby.gameObject),
            lobby.Obj_Setting = Scenes.Obj("Obj_Setting", lobby.gameObject) })
            panel.SetActive(false);
        ShopPanels.Build(lobby);
        SettingsPanel.Build(lobby);
        // The controls are built on GameScene before RoomPanels, and their manager is kept for
        // MatchScene below.
        DynamicUIManager controls = VirtualControls.Build(scenes.GameScene);
        RoomPanels.Build(lobby);
        // The tutorial is given the settings panel here, while the Logo scene passes null for it.
        TutorialRoot.Build(scenes.TutorialScene, null, lobby.Obj_Setting);

        // Fill runs before MatchScene builds the match. The camera that UICamera returns becomes
        // the match's camera manager.
        Scenes.Fill();
        MatchScene.Build(scenes.GameScene, controls, VirtualControls.UICamera());
    }
}
