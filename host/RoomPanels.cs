// The Main scene's rooms: the room list with its row template and paging buttons, the join dialog,
// the quick match panel, the create panel's steps and the waiting room, with the values their code
// reads (the labels on child 0 of the map and goal buttons, the selectors' pages, the team slots).
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class RoomPanels
{
    static readonly string[] MODES = { "데스매치", "폭파미션" };
    static readonly string[] MAPS = { "냉동창고", "도서관", "주차장" };
    static readonly string[] MAPS2 = { "골목길", "시장", "사원" };
    static readonly string[] KILLS = { "10", "20", "30" };
    static readonly string[] ROUNDS = { "3", "5", "7" };

    public static void Build(LobbyManager lobby)
    {
        // The list: rows 40 high in a view 400 high, so ten fit and a longer page scrolls.
        ScrollRect list = lobby.Obj_RoomList.GetComponent<ScrollRect>();
        list.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 400);
        lobby.eachRoom = Scenes.Add<GenerateRoom>(lobby.Obj_RoomList, "eachRoom");
        lobby.eachRoom.mContent = list.content = lobby.eachRoom.GetComponent<RectTransform>();
        GameObject row = lobby.eachRoom.mRoomPrefab = Scenes.Obj("Row", lobby.eachRoom.gameObject, typeof(Button));
        row.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 40);
        foreach (string part in new[] { "Title", "Mode", "Map", "Count" })
            Scenes.Add<Text>(row, part);
        Scenes.Obj("Lock", row);
        Scenes.Obj("Playing", row);
        row.SetActive(false);
        foreach (Button paging in new[] { lobby.Prev = Scenes.Add<Button>(lobby.Obj_RoomList, "Prev"), lobby.Next = Scenes.Add<Button>(lobby.Obj_RoomList, "Next") })
        {
            paging.interactable = false;
            paging.gameObject.SetActive(false);
        }

        lobby.eachRoom.mJoinRoom = Scenes.Add<JoinRoom>(lobby.gameObject, "JoinRoom");
        lobby.eachRoom.mJoinRoom.gameObject.SetActive(false);
        lobby.Obj_Quick.AddComponent<QuickRoom>();
        CreatePanel(lobby.Obj_Create.AddComponent<CreateRoom2>());
        WaitingRoom(lobby.GameRoom);
    }

    static void CreatePanel(CreateRoom2 create)
    {
        GameObject panel = create.gameObject;
        create.SelectMission = Scenes.Obj("SelectMission", panel);
        create.Button_Teamdeath = Scenes.Add<Button>(create.SelectMission, "Button_Teamdeath");
        create.Button_Bomb = Scenes.Add<Button>(create.SelectMission, "Button_Bomb");
        create.Button_Rank = Scenes.Add<Button>(create.SelectMission, "Button_Rank");

        create.SelectMap = Scenes.Obj("SelectMap", panel);
        create.Button_Teamdeath_Map = Labelled(create.TeamDeathScroll = Scenes.Obj("TeamDeathScroll", create.SelectMap), "Map", MAPS);
        create.Button_Bomb_Map = Labelled(create.BombScroll = Scenes.Obj("BombScroll", create.SelectMap), "Map", MAPS2);
        create.Button_Map_Back = Scenes.Add<Button>(create.SelectMap, "Button_Map_Back");
        create.Exit_Map = Scenes.Add<Button>(create.SelectMap, "Exit_Map");

        create.SelectTarget = Scenes.Obj("SelectTarget", panel);
        create.Button_Target_Kill = Labelled(create.GoalTeaDeath = Scenes.Obj("GoalTeaDeath", create.SelectTarget), "Goal", KILLS);
        create.Button_Target_Round = Labelled(create.GoalRound = Scenes.Obj("GoalRound", create.SelectTarget), "Goal", ROUNDS);
        create.Button_Target_Back = Scenes.Add<Button>(create.SelectTarget, "Button_Target_Back");
        create.Exit_Target = Scenes.Add<Button>(create.SelectTarget, "Exit_Target");

        create.InputUI = Scenes.Obj("InputUI", panel);
        create.Title = Scenes.Add<InputField>(create.InputUI, "Title");
        create.Pwd = Scenes.Add<InputField>(create.InputUI, "Pwd");
        create.Complete = Scenes.Add<Button>(create.InputUI, "Complete");
        create.Button_Info_Back = Scenes.Add<Button>(create.InputUI, "Button_Info_Back");

        foreach (GameObject step in new[] { create.SelectMap, create.SelectTarget, create.InputUI })
            step.SetActive(false);
    }

    static void WaitingRoom(Room room)
    {
        GameObject r = room.gameObject;
        room.Mode = Selector(r, "Mode", MODES);
        room.Map = Selector(room.Obj_Map1 = Scenes.Obj("Obj_Map1", r), "Map", MAPS);
        room.Map2 = Selector(room.Obj_Map2 = Scenes.Obj("Obj_Map2", r), "Map2", MAPS2);
        room.Target = Selector(Scenes.Obj("Goal", r), "Target", KILLS);
        room.Target_round = Selector(Scenes.Obj("Goal_round", r), "Target_round", ROUNDS);

        // The selectors' arrows: the host's mode and map go to the other members; one pair of goal
        // arrows pages both goal selectors, only one of which shows.
        room.mode_button1 = Arrow(r, "mode_button1", () => { room.Mode.MovePage(-1); room.CheckMode(); room.SendRoomInfo(); });
        room.mode_button2 = Arrow(r, "mode_button2", () => { room.Mode.MovePage(1); room.CheckMode(); room.SendRoomInfo(); });
        room.map_button1 = Arrow(room.Obj_Map1, "map_button1", () => { room.Map.MovePage(-1); room.SendRoomInfo(); });
        room.map_button2 = Arrow(room.Obj_Map1, "map_button2", () => { room.Map.MovePage(1); room.SendRoomInfo(); });
        room.map2_button1 = Arrow(room.Obj_Map2, "map2_button1", () => { room.Map2.MovePage(-1); room.SendRoomInfo(); });
        room.map2_button2 = Arrow(room.Obj_Map2, "map2_button2", () => { room.Map2.MovePage(1); room.SendRoomInfo(); });
        room.target_button1 = Arrow(r, "target_button1", () => { room.Target.MovePage(-1); room.Target_round.MovePage(-1); });
        room.target_button2 = Arrow(r, "target_button2", () => { room.Target.MovePage(1); room.Target_round.MovePage(1); });

        room.Red_Team = Slots(r, "Red_Team");
        room.Blue_Team = Slots(r, "Blue_Team");

        // Chat lines are copies of the content template, kept under an inactive holder.
        room.Chat = Scenes.Add<ScrollRect>(r, "Chat");
        room.content_parent = Scenes.Obj("content_parent", room.Chat.gameObject).transform;
        GameObject template = Scenes.Obj("Template", room.Chat.gameObject);
        template.SetActive(false);
        room.content = Scenes.Add<Text>(template, "content");

        room.Ready_Game = Scenes.Obj("Ready_Game", r, typeof(Image), typeof(Button)).GetComponent<Button>();
        room.mEquipChangeBtn = Scenes.Obj("mEquipChangeBtn", r, typeof(Image), typeof(Button)).GetComponent<Button>();
    }

    /// <summary>Buttons prefix0, prefix1, ..., each with its label as a Text on child 0.</summary>
    static Button[] Labelled(GameObject parent, string prefix, string[] labels) => labels.Select((label, i) =>
    {
        Button button = Scenes.Add<Button>(parent, prefix + i);
        Scenes.Add<Text>(button.gameObject, "Label").text = label;
        return button;
    }).ToArray();

    /// <summary>A paged selector with one page (Page0, Page1, ...) a label.</summary>
    static Scroll Selector(GameObject parent, string name, string[] pages)
    {
        Scroll scroll = Scenes.Add<Scroll>(parent, name);
        for (int i = 0; i < pages.Length; i++)
            Scenes.Add<Text>(scroll.gameObject, "Page" + i).text = pages[i];
        return scroll;
    }

    static Button Arrow(GameObject parent, string name, UnityAction click)
    {
        Button button = Scenes.Add<Button>(parent, name);
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>Four slots of a team, each a SlotInfo on a Button.</summary>
    static SlotInfo[] Slots(GameObject room, string team) => Enumerable.Range(0, 4)
        .Select(i => Scenes.Obj(team + i, room, typeof(SlotInfo), typeof(Button)).GetComponent<SlotInfo>()).ToArray();
}
