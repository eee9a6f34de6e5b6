/*
 * Switches between lobby, game and tutorial by toggling their scene root objects, stopping lobby
 * music on leaving and restarting it on return. Awake publishes the static instance and caps frame
 * rate at 60. Transitions reach other managers through their static instances, so those must exist
 * first; game transitions also show the loading overlay, which hides itself after two seconds.
 */
using UnityEngine;
using Spine.Unity;

public class AllSceneManager : MonoBehaviour
{
	public static AllSceneManager instance;

	public GameObject GameScene;
	public GameObject LobbyScene;
	public GameObject TutorialScene;

	public bool isGameStatus;
	public bool isGameResulting;

	private void Awake()
	{
		instance = this;
		Application.targetFrameRate = 60;
	}

	// Start is called before the first frame update
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

    #region Lobby
	public void StartToGame()
	{
		LoadingManager.instance.mShowLoadingImage(true);
		
		LobbyManager.instance.CloseAllUI();

		instance.LobbyScene.SetActive(false);
		instance.GameScene.SetActive(true);
		SoundManager.instance.StopBGMSound();
	}

	public void ReturnToLobby()
	{
		LoadingManager.instance.mShowLoadingImage(true);

		// Socket listeners are switched off only when a game manager exists.
		if(TorusGameManager.instance != null)
        {
			TorusGameManager.instance.SocketListenerOff();
		}

		instance.LobbyScene.SetActive(true);
		instance.GameScene.SetActive(false);

		SoundManager.instance.PlayBGMSound(null);
	}
    #endregion
    #region Tutorial
	public void StartTutorial()
    {
        LobbyManager.instance.CloseAllUI();

		instance.LobbyScene.SetActive(false);
		instance.TutorialScene.SetActive(true);

		SoundManager.instance.StopBGMSound();
	}

	public void ReturnToLobbyFromTutorial()
    {
		instance.LobbyScene.SetActive(true);
		instance.TutorialScene.SetActive(false);
		SoundManager.instance.PlayBGMSound(null);
	}
	#endregion
}
