/*
 * Runs the pre-game room screen. Start wires the button handlers, OnEnable syncs the host
 * controls, member slots and the mode, map and target scrolls from TorusNetworkManager, and
 * OnDisable clears chat and slots. RefreshUser rebuilds the member slots from
 * LobbyManager.instance.userdata, while SetReady and SetHost update single slots by socket id.
 * Outgoing actions (chat, ready, team change, start, join in progress and room settings) are
 * emitted over the network, often with the loading indicator shown. The mode scroll's text decides
 * which of the two map and target scroll sets is visible and how the settings are encoded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class Room : MonoBehaviour
{
    public ScrollRect Chat;

    public Scroll Mode;
    public Scroll Map;
    public Scroll Map2;
    public Scroll Target;
    public Scroll Target_round;

    public Button Start_Game;
    public Button IsIntrudeble_Game;
    public Button Ready_Game;
    public Button Exit;
    public Text RoomName;
    public Text RoomNum;

    public Transform Parent_map;
    public GameObject Prefab_map;

    public GameObject Obj_Map1;
    public GameObject Obj_Map2;

    public SlotInfo[] Red_Team;
    public SlotInfo[] Blue_Team;

    public Button m_Btn_ChatStart;
    public Button m_Btn_SendChat;
    public InputField m_ChatInputField;
    public Transform content_parent;
    public Text content;

    public Button mode_button1;
    public Button mode_button2;
    public Button map_button1;
    public Button map_button2;
    public Button map2_button1;
    public Button map2_button2;
    public Button target_button1;
    public Button target_button2;
    public Equipment2 mEquipUIObj;
    public Shop mShopUIObj;
    public Button mEquipChangeBtn;
    public Transform mEquipNShopParent;

    /// <summary>
    /// Reused for the equipment button's pressed sprite: only pressedSprite is changed before the
    /// state is assigned to the button.
    /// </summary>
    UnityEngine.UI.SpriteState mEquipChangeSpriteState;

    void Start()
    {
        // onEndEdit fires when editing ends, including on Enter and when focus is lost, so typed
        // text is sent in either case.
        InputField.SubmitEvent Myevent = new InputField.SubmitEvent();
        Myevent.AddListener(InputFieldDone);
        m_ChatInputField.onEndEdit = Myevent;

        // Each button's script-added listeners are cleared before its handler is added, so only
        // the handler below runs from code; RemoveAllListeners does not remove listeners set in
        // the inspector.
        m_Btn_SendChat.onClick.RemoveAllListeners();
        m_Btn_ChatStart.onClick.RemoveAllListeners();

        m_Btn_SendChat.onClick.AddListener(delegate {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            InputFieldDone(m_ChatInputField.text);
        });

        m_Btn_ChatStart.onClick.AddListener(delegate {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            FocusInputField();
        });

        Start_Game.onClick.RemoveAllListeners();
        Start_Game.onClick.AddListener(delegate {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // Game start, join in progress and ready are all ignored while the equipment or shop
            // panel is open.
            if (mEquipUIObj.gameObject.activeSelf || mShopUIObj.gameObject.activeSelf)
                return;
            // The loading indicator is shown before StartGame, which itself returns early for
            // non-hosts.
            TorusNetworkManager.instance.ShowLoadingIndicator(true);
            StartGame();
        });

        IsIntrudeble_Game.onClick.RemoveAllListeners();
        IsIntrudeble_Game.onClick.AddListener(delegate {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            if (mEquipUIObj.gameObject.activeSelf || mShopUIObj.gameObject.activeSelf)
                return;
            IsIntrudebleGame();
        });

        Exit.onClick.RemoveAllListeners();
        Exit.onClick.AddListener(delegate {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            TorusNetworkManager.instance.LeaveRoom();
        });


        mEquipChangeBtn.onClick.RemoveAllListeners();
        mEquipChangeBtn.onClick.AddListener(delegate {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            // A member who is ready and is not host can neither open nor close the panels.
            if (TorusNetworkManager.instance.isReady && !TorusNetworkManager.instance.mMyHost)
                return;
            // There are three cases. If equipment is open, it is closed; if the shop is open, the
            // shop is closed; otherwise the equipment panel is moved under mEquipNShopParent and
            // shown. The button shows the inventory sprites while both panels are closed and the
            // lobby sprites while equipment is open.
            if (mEquipUIObj.gameObject.activeSelf)
            {
                // isWaitRoom is true only while this screen has the equipment panel open.
                this.mEquipUIObj.isWaitRoom = false;
                mEquipUIObj.gameObject.SetActive(false);
                mEquipChangeBtn.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("ui/lobby/대기실/lobby_button_inventory_0");
                mEquipChangeSpriteState.pressedSprite = Resources.Load<Sprite>("ui/lobby/대기실/lobby_button_inventory_1");
                mEquipChangeBtn.spriteState = mEquipChangeSpriteState;
            }
            else
            {
                if (mShopUIObj.gameObject.activeSelf)
                {
                    this.mEquipUIObj.isWaitRoom = false;
                    mShopUIObj.gameObject.SetActive(false);
                    mEquipChangeBtn.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("ui/lobby/대기실/lobby_button_inventory_0");
                    // Closing the shop restores the inventory sprites; the sprite state is
                    // assigned after either branch.
                    mEquipChangeSpriteState.pressedSprite = Resources.Load<Sprite>("ui/lobby/대기실/lobby_button_inventory_1");
                }
                else
                {
                    this.mEquipUIObj.isWaitRoom = true;
                    // The panel is reparented on every opening, so it appears under this room's
                    // container whatever its parent was before.
                    mEquipUIObj.transform.SetParent(mEquipNShopParent);
                    mEquipUIObj.gameObject.SetActive(true);
                    mEquipChangeBtn.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("ui/lobby/대기실/lobby_button_lobby_0");
                    mEquipChangeSpriteState.pressedSprite = Resources.Load<Sprite>("ui/lobby/대기실/lobby_button_lobby_1");
                }
                mEquipChangeBtn.spriteState = mEquipChangeSpriteState;
            }
        });

        Ready_Game.onClick.RemoveAllListeners();
        Ready_Game.onClick.AddListener(delegate {
            SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
            if (mEquipUIObj.gameObject.activeSelf || mShopUIObj.gameObject.activeSelf)
                return;
            TorusNetworkManager.instance.socket.Emit("room.ready");
            TorusNetworkManager.instance.ShowLoadingIndicator(true);
        });
        // Start runs after the first OnEnable, so this re-syncs the map and target panels with the
        // mode scroll's current text.
        CheckMode();
    }

    private void OnEnable()
    {
        // Host controls and slots are set first. Then every scroll is reset with InitScroll before
        // the stored lobby pages are applied. For a lobby_mode other than 0 or 1, only the resets
        // happen.
        HostChecker(TorusNetworkManager.instance.mMyHost);
        RefreshUser();
        Mode.InitScroll();
        Map.InitScroll();
        Map2.InitScroll();
        Target.InitScroll();
        Target_round.InitScroll();
        if (TorusNetworkManager.instance.lobby_mode == 0)
        {
            Obj_Map1.SetActive(true);
            Obj_Map2.SetActive(false);

            Target.transform.parent.gameObject.SetActive(true);
            Target_round.transform.parent.gameObject.SetActive(false);

            Mode.SetPage(TorusNetworkManager.instance.lobby_mode);
            Map.SetPage(TorusNetworkManager.instance.lobby_map);
            Target.SetPage(TorusNetworkManager.instance.lobby_target);
        }
        else if (TorusNetworkManager.instance.lobby_mode == 1)
        {
            Obj_Map1.SetActive(false);
            Obj_Map2.SetActive(true);

            Target.transform.parent.gameObject.SetActive(false);
            Target_round.transform.parent.gameObject.SetActive(true);

            Mode.SetPage(TorusNetworkManager.instance.lobby_mode);
            Map2.SetPage(TorusNetworkManager.instance.lobby_map);
            Target_round.SetPage(TorusNetworkManager.instance.lobby_target);
        }
    }

    private void OnDisable()
    {
        // Leaving the screen clears the typed text, chat lines, every slot and the ready sprite,
        // so the next room starts empty.
        m_ChatInputField.text = string.Empty;
        RemoveChat();
        ReleaseRoom();
        ChangeReadySprite(false);
        

    }
    /// <summary>
    /// The host gets Start plus the mode, map and target arrows; other members get Ready, with
    /// those arrows disabled. Join in progress is always hidden here.
    /// </summary>
    public void HostChecker(bool _host)
    {
        Start_Game.gameObject.SetActive(_host);
        IsIntrudeble_Game.gameObject.SetActive(false);
        Ready_Game.gameObject.SetActive(!_host);

        mode_button1.interactable = _host;
        mode_button2.interactable = _host;

        map_button1.interactable = _host;
        map_button2.interactable = _host;
        map2_button1.interactable = _host;
        map2_button2.interactable = _host;

        target_button1.interactable = _host;
        target_button2.interactable = _host;
    }

    /// <summary>
    /// Shows only the join button and locks every setting arrow, for host and members alike.
    /// </summary>
    public void AlreadyStartGameRoom()
    {
        Start_Game.gameObject.SetActive(false);
        IsIntrudeble_Game.gameObject.SetActive(true);
        Ready_Game.gameObject.SetActive(false);

        mode_button1.interactable = false;
        mode_button2.interactable = false;

        map_button1.interactable = false;
        map_button2.interactable = false;
        map2_button1.interactable = false;
        map2_button2.interactable = false;

        target_button1.interactable = false;
        target_button2.interactable = false;


    }

    public void InputFieldDone(string str)
    {
        // Blank or whitespace-only input is dropped. The message body is read from the field text,
        // which matches str when called from onEndEdit or from the send button.
        if (!str.Trim().Equals(string.Empty))
        {
            JObject json = new JObject();
            json.Add("name", TorusNetworkManager.instance.mUserInfo.userNickname);
            json.Add("content", m_ChatInputField.text);
            // Indented ToString puts each property on its own line, as in {, CRLF, two spaces,
            // "name": "a", and so on. Removing each CRLF plus its two-space indent, and the CRLF
            // before the closing brace, collapses the JSON to one line.
            string chatstr = json.ToString().Replace("\r\n  ", string.Empty);
            chatstr = chatstr.Replace("\r\n}", "}");
            TorusNetworkManager.instance.socket.EmitJson("sendtext", chatstr);

            // The sender's own message is added locally as "nickname : text".
            string _content = string.Format("{0} : {1}", TorusNetworkManager.instance.mUserInfo.userNickname, m_ChatInputField.text);
            AddChat(_content);
            m_ChatInputField.text = string.Empty;
        }
    }

    public void FocusInputField()
    {
        EventSystem.current.SetSelectedGameObject(m_ChatInputField.gameObject);
    }
    void Update()
    {

    }

    public void CheckMode()
    {
        // Any mode text other than the first mode string selects the second map set, and the
        // hidden map scroll is reset to page 0.
        if (Mode.GetCurrentText().CompareTo("데스매치") == 0)
        {
            Obj_Map1.SetActive(true);
            Obj_Map2.SetActive(false);
            Map2.SetPage(0);

            Target.transform.parent.gameObject.SetActive(true);
            Target_round.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            Obj_Map1.SetActive(false);
            Obj_Map2.SetActive(true);
            Map.SetPage(0);

            Target.transform.parent.gameObject.SetActive(false);
            Target_round.transform.parent.gameObject.SetActive(true);
        }
    }

    public void RefreshUser()
    {
        // All slots are cleared first. Each user in userdata then fills the first free slot of its
        // team (1 is red, 2 is blue). Users with any other team value are skipped, and users
        // beyond a team's slot count are not shown: three red users with two red slots leave the
        // third one out.
        ReleaseRoom();

        if (LobbyManager.instance.userdata != null)
        {
            if (LobbyManager.instance.userdata.Count > 0)
            {
                foreach (string key in LobbyManager.instance.userdata.Keys)
                {
                    if (LobbyManager.instance.userdata[key].team == 1)
                    {
                        if (Red_Team.Length > 0)
                        {
                            for (int i = 0; i < Red_Team.Length; ++i)
                            {
                                if (Red_Team[i].isOn == false)
                                {
                                    Red_Team[i].isOn = true;
                                    // An occupied slot is made non-interactable, so only empty
                                    // slots respond to clicks.
                                    Red_Team[i].GetComponent<Button>().interactable = false;
                                    Red_Team[i].mLevel.text = LobbyManager.instance.userdata[key].lvl.ToString();
                                    Red_Team[i].mName.text = LobbyManager.instance.userdata[key].nickname;
                                    Red_Team[i].mBG.sprite = Resources.Load<Sprite>("ui/lobby/대기실/멤버배경_레드");
                                    // The dictionary key becomes the slot's socket id, which
                                    // SetReady and SetHost match against.
                                    Red_Team[i].mSocketID = key;
                                    Red_Team[i].SetReady(LobbyManager.instance.userdata[key].isReady);
                                    Red_Team[i].SetHost(LobbyManager.instance.userdata[key].isHost);
                                    break;
                                }
                            }
                        }

                    }
                    else if (LobbyManager.instance.userdata[key].team == 2)
                    {
                        if (Blue_Team.Length > 0)
                        {
                            for (int i = 0; i < Blue_Team.Length; ++i)
                            {
                                if (Blue_Team[i].isOn == false)
                                {
                                    Blue_Team[i].isOn = true;
                                    Blue_Team[i].GetComponent<Button>().interactable = false;
                                    Blue_Team[i].mLevel.text = LobbyManager.instance.userdata[key].lvl.ToString();
                                    Blue_Team[i].mName.text = LobbyManager.instance.userdata[key].nickname;
                                    Blue_Team[i].mBG.sprite = Resources.Load<Sprite>("ui/lobby/대기실/멤버배경_블루");
                                    Blue_Team[i].mSocketID = key;
                                    Blue_Team[i].SetReady(LobbyManager.instance.userdata[key].isReady);
                                    Blue_Team[i].SetHost(LobbyManager.instance.userdata[key].isHost);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void LeaveUser(string _id)
    {
        // Removing the user and rebuilding every slot shifts the remaining members up to fill the
        // gap.
        if (LobbyManager.instance.userdata.ContainsKey(_id))
        {
            LobbyManager.instance.userdata.Remove(_id);
            RefreshUser();
        }
    }

    public void ReleaseRoom()
    {
        if (Red_Team.Length > 0)
        {
            for (int i = 0; i < Red_Team.Length; ++i)
            {
                Red_Team[i].isOn = false;
                // Every slot is reset to empty and rewired. Clicking an empty red slot asks to
                // move to red, and clicking an empty blue slot asks to move to blue.
                Red_Team[i].GetComponent<Button>().interactable = true;
                Red_Team[i].mLevel.text = string.Empty;
                Red_Team[i].mName.text = string.Empty;
                Red_Team[i].mBG.sprite = Resources.Load<Sprite>("ui/lobby/대기실/멤버배경_공백");
                // A null socket id makes SetReady and SetHost skip the slot.
                Red_Team[i].mSocketID = null;
                Red_Team[i].SetReady(false);
                Red_Team[i].SetHost(false);

                Red_Team[i].GetComponent<Button>().onClick.RemoveAllListeners();
                Red_Team[i].GetComponent<Button>().onClick.AddListener(delegate {
                    SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
                    ChangeBlueToRed();
                });
            }
        }

        if (Blue_Team.Length > 0)
        {
            for (int i = 0; i < Blue_Team.Length; ++i)
            {
                Blue_Team[i].isOn = false;
                Blue_Team[i].GetComponent<Button>().interactable = true;
                Blue_Team[i].mLevel.text = string.Empty;
                Blue_Team[i].mName.text = string.Empty;
                Blue_Team[i].mBG.sprite = Resources.Load<Sprite>("ui/lobby/대기실/멤버배경_공백");
                Blue_Team[i].mSocketID = null;
                Blue_Team[i].SetReady(false);
                Blue_Team[i].SetHost(false);

                Blue_Team[i].GetComponent<Button>().onClick.RemoveAllListeners();
                Blue_Team[i].GetComponent<Button>().onClick.AddListener(delegate {
                    SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
                    ChangeRedToBlue();
                });
            }
        }

    }

    void ChangeRedToBlue()
    {
        // If the player is already on blue, or is ready without being host (which shows a popup),
        // nothing is sent.
        if (LobbyManager.instance.isMyTeam == 2)
            return;


        if (TorusNetworkManager.instance.isReady && !TorusNetworkManager.instance.mMyHost)
        {
            PopUpManager.instance.CreatePopUp("레디중엔 팀을 변경할 수 없습니다");
            return;
        }

        // The same payload-less room.team event is sent for both directions.
        TorusNetworkManager.instance.socket.Emit("room.team");
        TorusNetworkManager.instance.ShowLoadingIndicator(true);
    }
    void ChangeBlueToRed()
    {
        if (LobbyManager.instance.isMyTeam == 1)
            return;


        if (TorusNetworkManager.instance.isReady && !TorusNetworkManager.instance.mMyHost)
        {
            PopUpManager.instance.CreatePopUp("레디중엔 팀을 변경할 수 없습니다");
            return;
        }

        TorusNetworkManager.instance.socket.Emit("room.team");
        TorusNetworkManager.instance.ShowLoadingIndicator(true);
    }
    public void AddChat(string _content)
    {
        Text txtInstantiated;
        // content is a template Text that is cloned under content_parent once per chat line.
        txtInstantiated = Instantiate(content, content_parent);
        txtInstantiated.text = _content;

        // 0 is the bottom of the scroll range, so the newest line stays in view.
        Chat.verticalNormalizedPosition = 0.0f;
    }

    public void RemoveChat()
    {
        if (content_parent.childCount > 0)
        {
            // Children are destroyed from last to first so the indices stay valid during the walk.
            for (int i = content_parent.childCount - 1; i >= 0; --i)
            {
                Destroy(content_parent.GetChild(i).gameObject);
            }
        }
    }

    public void StartGame()
    {
        // Only the host can start. Mode is 0 or 1 depending on which mode text matches, or -1 if
        // neither does, in which case only "mode" is sent.
        if (!TorusNetworkManager.instance.mMyHost)
            return;
        int mode = -1;
        if (Mode.GetCurrentText().CompareTo("데스매치") == 0)
        {
            mode = 0;
        }
        else if (Mode.GetCurrentText().CompareTo("폭파미션") == 0)
        {
            mode = 1;
        }

        JObject json = new JObject();
        json.Add("mode", mode);

        if (mode == 0)
        {
            // The map is sent as its display text, and the goal as the parsed target text;
            // int.Parse throws if that text is not an integer. For example, a target of "10" gives
            // "goal": 10.
            json.Add("map", Map.GetCurrentText());
            json.Add("goal", int.Parse(Target.GetCurrentText()));
        }
        else if (mode == 1)
        {
            json.Add("map", Map2.GetCurrentText());
            json.Add("goal", int.Parse(Target_round.GetCurrentText()));
        }
        // This uses the same single-line collapse of the indented JSON as InputFieldDone.
        string str = json.ToString().Replace("\r\n  ", string.Empty);
        str = str.Replace("\r\n}", "}");
        // Sent through the manager's EmitJson rather than directly through the socket.
        TorusNetworkManager.instance.EmitJson("ingame.start", str);
    }

    public void IsIntrudebleGame()
    {
        // Joining a running game is attempted only when IsIntrudeble is 1.
        if (TorusNetworkManager.instance.IsIntrudeble != 1)
            return;

        TorusNetworkManager.instance.socket.Emit("ingame.enter");
        TorusNetworkManager.instance.ShowLoadingIndicator(true);
    }

    public void SendRoomInfo()
    {
        if (!TorusNetworkManager.instance.mMyHost)
            return;

        // Unlike StartGame, mode and map are sent as indices: each mode's three map names give 0,
        // 1 or 2, and unmatched text stays -1. For example, mode 1 with its third map name sends
        // {"mode": 1,"map": 2}.
        int mode = -1, map = -1;
        if (Mode.GetCurrentText().CompareTo("데스매치") == 0)
        {
            mode = 0;
        }
        else if (Mode.GetCurrentText().CompareTo("폭파미션") == 0)
        {
            mode = 1;
        }

        if (mode == 0)
        {
            if (Map.GetCurrentText().CompareTo("냉동창고") == 0)
            {
                map = 0;
            }
            else if (Map.GetCurrentText().CompareTo("도서관") == 0)
            {
                map = 1;
            }
            else if (Map.GetCurrentText().CompareTo("주차장") == 0)
            {
                map = 2;
            }
        }
        else if (mode == 1)
        {
            if (Map2.GetCurrentText().CompareTo("골목길") == 0)
            {
                map = 0;
            }
            else if (Map2.GetCurrentText().CompareTo("시장") == 0)
            {
                map = 1;
            }
            else if (Map2.GetCurrentText().CompareTo("사원") == 0)
            {
                map = 2;
            }
        }

        JObject json = new JObject();
        json.Add("mode", mode);
        json.Add("map", map);
        string str = json.ToString().Replace("\r\n  ", string.Empty);
        str = str.Replace("\r\n}", "}");

        TorusNetworkManager.instance.EmitJson("SendRoomInfo", str);

    }
    /// <summary>
    /// The mode page is set first because CheckMode reads the mode text to pick the visible map
    /// set, which then receives the map page. For modes other than 0 or 1, no map page is set.
    /// </summary>
    public void SetRoomInfo(int mode, int map)
    {
        Mode.SetPage(mode);
        CheckMode();
        if (mode == 0)
        {
            Map.SetPage(map);
        }
        else if (mode == 1)
        {
            Map2.SetPage(map);
        }
    }
    public void ChangeReadySprite(bool _ready)
    {
        if (!_ready)
        {
            // false shows the ready_0 sprite and true shows the ready_1 sprite; OnDisable resets
            // it to false.
            Ready_Game.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("ui/lobby/대기실/lobby_button_ready_0");
        }
        else
        {
            Ready_Game.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("ui/lobby/대기실/lobby_button_ready_1");
        }
    }
    public void SetReady(string _socketid, bool _ready)
    {
        if (Red_Team.Length > 0)
        {
            for (int i = 0; i < Red_Team.Length; ++i)
            {
                // Empty slots have a null socket id and are skipped, and every matching slot on
                // both teams is updated.
                if ((Red_Team[i].GetSocketID() != null) && Red_Team[i].GetSocketID().CompareTo(_socketid) == 0)
                {
                    Red_Team[i].SetReady(_ready);
                }
            }
        }

        if (Blue_Team.Length > 0)
        {
            for (int i = 0; i < Blue_Team.Length; ++i)
            {
                if ((Blue_Team[i].GetSocketID() != null) && Blue_Team[i].GetSocketID().CompareTo(_socketid) == 0)
                {
                    Blue_Team[i].SetReady(_ready);
                }
            }
        }
    }

    public void SetHost(string _socketid, bool _host)
    {
        if (Red_Team.Length > 0)
        {
            for (int i = 0; i < Red_Team.Length; ++i)
            {
                // Unlike SetReady, the search in each team stops at its first match.
                if ((Red_Team[i].GetSocketID() != null) && Red_Team[i].GetSocketID().CompareTo(_socketid) == 0)
                {
                    Red_Team[i].SetHost(_host);
                    break;
                }
            }
        }

        if (Blue_Team.Length > 0)
        {
            for (int i = 0; i < Blue_Team.Length; ++i)
            {
                if ((Blue_Team[i].GetSocketID() != null) && Blue_Team[i].GetSocketID().CompareTo(_socketid) == 0)
                {
                    Blue_Team[i].SetHost(_host);
                    break;
                }
            }
        }
    }
}
