/*
 * Sets up three quick-match buttons when the scene starts. Each button plays the click sound, then
 * acts only while the network manager reports a connection. Team deathmatch and bomb request the
 * quick-match list for their mode, while rank shows a popup.
 */
using UnityEngine;
using UnityEngine.UI;


public class QuickRoom : MonoBehaviour {

    public Button Btn_TeamDeath;
    public Button Btn_Bomb;
    public Button Btn_Rank;

    // Start is called before the first frame update
    void Start () {
        // Clearing earlier runtime listeners first means each click fires a single request rather
        // than duplicates.
        Btn_TeamDeath.onClick.RemoveAllListeners ();
        Btn_TeamDeath.onClick.AddListener (() => {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            // The mode enum is cast to int for the request, and nothing happens while
            // disconnected.
            if (TorusNetworkManager.instance.isConnected) TorusNetworkManager.instance.GetQuickMatchListFunc ((int) eGameModeType.TeamDeathMatch);
        });

        Btn_Bomb.onClick.RemoveAllListeners ();
        Btn_Bomb.onClick.AddListener (() => {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            if (TorusNetworkManager.instance.isConnected) TorusNetworkManager.instance.GetQuickMatchListFunc ((int) eGameModeType.Bomb);
        });

        Btn_Rank.onClick.RemoveAllListeners ();
        Btn_Rank.onClick.AddListener (() => {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            if (TorusNetworkManager.instance.isConnected) {
                // The rank button sends no request and only shows a popup message.
                PopUpManager.instance.CreatePopUp ("아직 준비중입니다.");
            }
        });
    }

    // Update is called once per frame
    void Update () {

    }

}
