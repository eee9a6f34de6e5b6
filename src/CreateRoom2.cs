/*
 * Walks the user through creating a room in four panels: mode, then map, then goal, then title and
 * optional password. It sends the collected settings as JSON through TorusNetworkManager. Each
 * step adds one key to the shared JObject tempemit, and each back button removes the key its panel
 * added, so that step can be chosen again. OnEnable builds a fresh tempemit with a new room key
 * every time the object is shown. OnDisable returns the panels to the mode screen, so a reopened
 * dialog starts from the beginning.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class CreateRoom2 : MonoBehaviour
{
    public GameObject SelectMission;
    public GameObject SelectMap;
    public GameObject SelectTarget;
    public GameObject InputUI;

    public Button Complete;
    public InputField Title;
    public InputField Pwd;

    public Button Button_Teamdeath;
    public Button Button_Bomb;
    public Button Button_Rank;

    public Button[] Button_Teamdeath_Map;
    public Button[] Button_Bomb_Map;
    public Button[] Button_Target_Kill;
    public Button[] Button_Target_Round;
    /// <summary>
    /// Random GUID made in OnEnable. It is sent as "roomkey" and stored as the player's room key
    /// once the room is created.
    /// </summary>
    string UUID;

    /// <summary>
    /// Request body built up step by step. JObject.Add throws if the key already exists, which is
    /// why the back buttons remove keys before a step is repeated.
    /// </summary>
    JObject tempemit;

    public Button Button_Map_Back;
    public Button Button_Target_Back;
    public Button Button_Info_Back;
    public Button Exit_Map;
    public Button Exit_Target;

    public GameObject TeamDeathScroll;
    public GameObject BombScroll;

    public GameObject GoalTeaDeath;
    public GameObject GoalRound;

    // Start is called before the first frame update
    void Start()
    {
        // Listeners are added in Start, which runs once, but they read the tempemit field when
        // clicked. So after a re-enable they use the new JObject, not the one that existed when
        // Start ran.
        Complete.onClick.RemoveAllListeners();
        Complete.onClick.AddListener(()=> {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            // A title that is blank or only spaces leaves everything as is. No request is sent and
            // the panel stays open.
            if (CheckBlank() )
            {
                tempemit.Add("title", Title.text );
                // The password is checked after trimming, so "   " adds no "pwd" key. A non-blank
                // password is sent untrimmed, spaces included.
                if (Pwd.text.Trim().Length>0)
                {
                    tempemit.Add("pwd", Pwd.text);

                }
                // Shrinks the indented JSON by deleting a CRLF plus two-space indent before each
                // property and the CRLF before the closing brace. For example, "{\r\n  \"a\":
                // 1\r\n}" becomes "{\"a\": 1}". These replacements only match CRLF line breaks
                // with a two-space indent.
                string jsonData = tempemit.ToString().Replace("\r\n  ", string.Empty) ;
                jsonData = jsonData.Replace("\r\n}", "}");
                TorusNetworkManager.instance.EmitJson("room.create", jsonData);
                // The room key is recorded right after the emit, before any reply arrives.
                TorusNetworkManager.instance.mMyRoomkey = UUID;
                Title.text = string.Empty;
                Pwd.text = string.Empty;

                // Hiding the object runs OnDisable, which resets the panels. The next OnEnable
                // then replaces tempemit and the UUID.
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                }

                TorusNetworkManager.instance.ShowLoadingIndicator(true);
            }
            
        });

        Button_Rank.onClick.RemoveAllListeners();
        Button_Rank.onClick.AddListener(() =>
        {
            PopUpManager.instance.CreatePopUp("아직 준비중입니다.");
        });

        Button_Teamdeath.onClick.RemoveAllListeners();
        Button_Teamdeath.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);        
            // Adds "mode" 0 to the request and the same value to lobby_mode. Pressing this twice
            // without Button_Map_Back removing "mode" in between makes Add throw.
            tempemit.Add("mode", 0);
            TorusNetworkManager.instance.lobby_mode = 0;
            SelectMission.gameObject.SetActive(false);
            SelectMap.gameObject.SetActive(true);
            TeamDeathScroll.SetActive(true);
            BombScroll.SetActive(false);
            SelectTarget.gameObject.SetActive(false);
            InputUI.gameObject.SetActive(false);

        });
        if (Button_Teamdeath_Map.Length>0)
        {
            for (int i = 0; i < Button_Teamdeath_Map.Length; i++)
            {
                // Copies the loop index so each lambda captures its own value. Every lambda shares
                // one `i`, and without the copy they would all see the index after the loop ends
                // (the array length).
                int select = i;
                Button_Teamdeath_Map[i].onClick.RemoveAllListeners();
                Button_Teamdeath_Map[i].onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
                    TeamDeath_Map_Choice(select);
                    // The button's array index is stored as lobby_map, while the request gets the
                    // button's label text.
                    TorusNetworkManager.instance.lobby_map = select;

                });
            }
        }


        if (Button_Target_Kill.Length>0)
        {
            for (int i = 0; i < Button_Target_Kill.Length; i++)
            {
                int select = i;
                Button_Target_Kill[i].onClick.RemoveAllListeners();
                Button_Target_Kill[i].onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
                    TeamDeath_Target_Kill(select);
                    // lobby_target gets the button index, not the parsed goal number that goes
                    // into the request.
                    TorusNetworkManager.instance.lobby_target = select;
                });
            }
        }


        Button_Bomb.onClick.RemoveAllListeners();
        Button_Bomb.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            // Same as the team-death handler but with mode 1, and it shows the bomb map list
            // instead.
            tempemit.Add("mode", 1);
            TorusNetworkManager.instance.lobby_mode = 1;
            SelectMission.gameObject.SetActive(false);
            SelectMap.gameObject.SetActive(true);
            TeamDeathScroll.SetActive(false);
            BombScroll.SetActive(true);
            SelectTarget.gameObject.SetActive(false);
            InputUI.gameObject.SetActive(false);
            
        });
        if (Button_Bomb_Map.Length > 0)
        {
            for (int i = 0; i < Button_Bomb_Map.Length; i++)
            {
                int select = i;
                Button_Bomb_Map[i].onClick.RemoveAllListeners();
                Button_Bomb_Map[i].onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
                    Bomb_Map_Choice(select);
                    TorusNetworkManager.instance.lobby_map = select;

                });
            }
        }

        if (Button_Target_Round.Length > 0)
        {
            for (int i = 0; i < Button_Target_Round.Length; i++)
            {
                int select = i;
                Button_Target_Round[i].onClick.RemoveAllListeners();
                Button_Target_Round[i].onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
                    Bomb_Target_Round(select);
                    TorusNetworkManager.instance.lobby_target = select;
                });
            }
        }

        Button_Map_Back.onClick.RemoveAllListeners();
        Button_Map_Back.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            SelectMission.gameObject.SetActive(true);
            SelectMap.gameObject.SetActive(false);
            SelectTarget.gameObject.SetActive(false);
            InputUI.gameObject.SetActive(false);
            // Takes out "mode" so picking a mode again can re-add it. This is the only key this
            // step's back button clears.
            tempemit.Remove("mode");
        });

        Button_Target_Back.onClick.RemoveAllListeners();
        Button_Target_Back.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            SelectMission.gameObject.SetActive(false);
            SelectMap.gameObject.SetActive(true);
            SelectTarget.gameObject.SetActive(false);
            InputUI.gameObject.SetActive(false);
            // Clears only "map". "mode" stays, so the user goes back to the map list for the same
            // mode.
            tempemit.Remove("map");
        });

        Button_Info_Back.onClick.RemoveAllListeners();
        Button_Info_Back.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            SelectMission.gameObject.SetActive(false);
            SelectMap.gameObject.SetActive(false);
            SelectTarget.gameObject.SetActive(true);
            InputUI.gameObject.SetActive(false);
            // Leaving the info panel also clears both text fields, and "goal" is removed so a new
            // goal can be added.
            Title.text = string.Empty;
            Pwd.text = string.Empty;
            tempemit.Remove("goal");
        });

        Exit_Map.onClick.RemoveAllListeners();
        Exit_Map.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            // Closing only deactivates the object. The partial tempemit is dropped because
            // OnEnable creates a new one next time.
            gameObject.SetActive(false);
        });
      
        Exit_Target.onClick.RemoveAllListeners();
        Exit_Target.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound (SoundManager.instance.Click);
            gameObject.SetActive(false);
        });
    }

    private void OnEnable()
    {
        // A new key each time the dialog opens, so every attempt gets its own roomkey.
        UUID = System.Guid.NewGuid().ToString();   
        tempemit = new JObject();   
       
        tempemit.Add("roomkey", UUID);
    }

    void OnDisable()
    {
        // Resets the panels to the first step. The mode, map and goal choices in tempemit are not
        // kept, because OnEnable discards them.
        SelectMission.gameObject.SetActive(true);
        SelectMap.gameObject.SetActive(false);
        SelectTarget.gameObject.SetActive(false);
        InputUI.gameObject.SetActive(false);
    }

    private static UnityEngine.Events.UnityAction vr;
    void TeamDeath_Map_Choice(int i)
    {
        // The map value is the text of the button's first child Text component. The button's child
        // order must keep that label at index 0.
        tempemit.Add("map",Button_Teamdeath_Map[i].gameObject.transform.GetChild(0).GetComponent<Text>().text);
        Debug.Log(Button_Teamdeath_Map[i].gameObject.transform.GetChild(0).GetComponent<Text>().text);
        SelectMission.gameObject.SetActive(false);
        SelectMap.gameObject.SetActive(false);
        SelectTarget.gameObject.SetActive(true);
        InputUI.gameObject.SetActive(false);
        // Shows the kill-count goal list, matching the Button_Target_Kill buttons.
        GoalTeaDeath.SetActive(true);
        GoalRound.SetActive(false);
    }


    void TeamDeath_Target_Kill(int i)
    {
        
        // The goal label must be plain integer text such as "30". Otherwise int.Parse throws, and
        // neither "goal" nor the panel change is applied.
        tempemit.Add("goal", int.Parse(Button_Target_Kill[i].gameObject.transform.GetChild(0).GetComponent<Text>().text));
        Debug.Log(Button_Target_Kill[i].gameObject.transform.GetChild(0).GetComponent<Text>().text);
        SelectMission.gameObject.SetActive(false);
        SelectMap.gameObject.SetActive(false);
        SelectTarget.gameObject.SetActive(false);
        // Moves on to the title/password panel, the last step before Complete.
        InputUI.gameObject.SetActive(true);
    }

    void Bomb_Map_Choice(int i)
    {
        tempemit.Add("map", Button_Bomb_Map[i].gameObject.transform.GetChild(0).GetComponent<Text>().text);
        Debug.Log(Button_Bomb_Map[i].gameObject.transform.GetChild(0).GetComponent<Text>().text);
        SelectMission.gameObject.SetActive(false);
        SelectMap.gameObject.SetActive(false);
        SelectTarget.gameObject.SetActive(true);
        InputUI.gameObject.SetActive(false);
        GoalTeaDeath.SetActive(false);
        // Shows the round-count goal list, matching the Button_Target_Round buttons.
        GoalRound.SetActive(true);
    }


    void Bomb_Target_Round(int i)
    {
        
        // Like the kill goal, the label must parse as an integer. It is stored under the same
        // "goal" key.
        tempemit.Add("goal", int.Parse(Button_Target_Round[i].gameObject.transform.GetChild(0).GetComponent<Text>().text));
        Debug.Log(Button_Target_Round[i].gameObject.transform.GetChild(0).GetComponent<Text>().text);
        SelectMission.gameObject.SetActive(false);
        SelectMap.gameObject.SetActive(false);
        SelectTarget.gameObject.SetActive(false);
        InputUI.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool CheckBlank()
    {
        // Trims before measuring, so a title of "  " counts as blank and returns false.
        if (Title.text.Trim().Length <= 0)
        {
            return false;
        }

        return true;
    }
}
