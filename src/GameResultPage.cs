/*
 * Shows the end-of-game scoreboard, one row per player, in red slots for team 1 or blue slots for
 * team 2. Awake wires Exit to end the game and Continue to PlayWin, each with a click sound;
 * clearing listeners first keeps them from stacking. Each enable runs RefreshUser, which clears
 * every slot and then writes each player's nickname, kills, deaths and points into that team's
 * first empty slot. Disabling the page clears the slots again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResultPage : MonoBehaviour
{
    public GameResultSlot[] RedTeam;
    public GameResultSlot[] BlueTeam;

    public Button Exit;
    public Button Continue;

    void Awake()
    {
        Exit.onClick.RemoveAllListeners();
        Exit.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            TorusGameManager.instance.GameEnd();
        });
        Continue.onClick.RemoveAllListeners();
        Continue.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            TorusGameManager.instance.PlayWin();
        });
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        RefreshUser();
    }

    private void OnDisable()
    {
        ReleaseRoom();
    }

    public void RefreshUser()
    {
        ReleaseRoom();

        //유저목록이있으면..
        if (LobbyManager.instance.userdata != null && LobbyManager.instance.userdata.Count > 0)
        {
            // Each key of mPlayerManagerDic is looked up in LobbyManager's userdata for the
            // nickname. A key missing there makes the dictionary indexer throw.
            foreach (string s in TorusGameManager.instance.mPlayerManagerDic.Keys)
            {
                if (TorusGameManager.instance.mPlayerManagerDic[s].isMyTeamNum == 1)
                {
                    if (RedTeam.Length > 0)
                    {
                        for (int i = 0; i < RedTeam.Length; i++)
                        {
                            // A slot counts as free while its Name text is empty, which relies on
                            // ReleaseRoom having cleared every slot first. Players beyond a team's
                            // slot count are not shown. A team number other than 1 or 2 is
                            // skipped.
                            if (RedTeam[i].Name.text.CompareTo(string.Empty) == 0)
                            {
                                RedTeam[i].Name.text = LobbyManager.instance.userdata[s].nickname;
                                RedTeam[i].Kill.text = TorusGameManager.instance.mPlayerManagerDic[s].MyKillScore.ToString();
                                RedTeam[i].Death.text = TorusGameManager.instance.mPlayerManagerDic[s].MyDeathScore.ToString();
                                RedTeam[i].Point.text = TorusGameManager.instance.mPlayerManagerDic[s].MyPoint.ToString();

                                break;
                            }
                        }
                    }
                }
                else if (TorusGameManager.instance.mPlayerManagerDic[s].isMyTeamNum == 2)
                {
                    if (BlueTeam.Length > 0)
                    {
                        for (int i = 0; i < BlueTeam.Length; i++)
                        {
                            if (BlueTeam[i].Name.text.CompareTo(string.Empty) == 0)
                            {
                                BlueTeam[i].Name.text = LobbyManager.instance.userdata[s].nickname;
                                BlueTeam[i].Kill.text = TorusGameManager.instance.mPlayerManagerDic[s].MyKillScore.ToString();
                                BlueTeam[i].Death.text = TorusGameManager.instance.mPlayerManagerDic[s].MyDeathScore.ToString();
                                BlueTeam[i].Point.text = TorusGameManager.instance.mPlayerManagerDic[s].MyPoint.ToString();

                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empties the four texts of every slot, which RefreshUser's free-slot test depends on.
    /// </summary>
    public void ReleaseRoom()
    {
        if (RedTeam.Length > 0)
        {
            for (int i = 0; i < RedTeam.Length; i++)
            {
                RedTeam[i].Name.text = string.Empty;
                RedTeam[i].Kill.text = string.Empty;
                RedTeam[i].Death.text = string.Empty;
                RedTeam[i].Point.text = string.Empty;
            }
        }

        if (BlueTeam.Length > 0)
        {
            for (int i = 0; i < BlueTeam.Length; i++)
            {
                BlueTeam[i].Name.text = string.Empty;
                BlueTeam[i].Kill.text = string.Empty;
                BlueTeam[i].Death.text = string.Empty;
                BlueTeam[i].Point.text = string.Empty;
            }
        }
    }
}
