// Stand-in for the game's servers: the rooms of the socket, in memory. A room has a key, a title, a
// password (or none), a mode (0 team deathmatch, 1 bomb mission), a map (its label), a goal, whether
// its match is playing, a host and its members, each in team 1 or 2 and ready or not.
// The events it answers (payloads are JSON text) and what it sends back:
//   room.list     {"c":cursor,"l":limit}, none = the first 20 -> room.list {"list":[room...],"prev":bool,"next":bool}
//   room.create   {"roomkey","mode","map","goal","title","pwd"?}: the creator is host, in team 1
//   room.join     {"link":roomkey,"pwd"?}: into the team with fewer members, or room.error
//   room.quick    {"mode"}: joins a waiting room of that mode without password, or makes one
//   room.ready    flips the sender's ready
//   room.team     moves the sender to the other team; refused while ready unless host (room.error)
//   sendtext      {"name","content"}: sent on as sendtext to the other members
//   SendRoomInfo  {"mode","map":index} from the host: sent on as SendRoomInfo to the other members
//   room.leave, disconnect: the next member becomes host; an empty room goes away
// After every change everyone in the room gets room.users {"room":room,"users":{socketId:{"sockerid",
// "nickname","lvl","grade","team","isReady","isHost"}}}; one who enters a room also gets SendRoomInfo
// with its mode and map index. A room is {"key","title","mode","map","goal","max_count",
// "current_count","pwd":bool,"isplaying","isIntrudeble"}. room.error is the message shown, as plain text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class Rooms
{
    public class Member
    {
        public Sockets.Client Client;
        public string Nickname;
        public int Level;
        public int Team;
        public bool Ready;
        public bool Playing; // in the room's running match (Match.cs)
    }

    public class Room
    {
        public string Key, Title, Pwd, Map;
        public int Mode, Goal;
        public bool Playing;
        public int RedScore, BlueScore; // the running match's team scores (Match.cs)
        public bool RoundOver; // a bomb mission's round is won, until the host's RestartGame (Rounds.cs)
        public Member Host;
        public readonly List<Member> Members = new List<Member>();
    }

    public const int MaxMembers = 8;

    // The maps of each mode in the order of the game's map pages (SendRoomInfo names one by index),
    // and the goal of a room made by quick match: kills, rounds.
    static readonly string[][] Maps = { new[] { "냉동창고", "도서관", "주차장" }, new[] { "골목길", "시장", "사원" } };
    static readonly int[] QuickGoals = { 10, 3 };

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // Every handler runs under this lock and sends before it lets go, so each member gets the
    // changes in the order they happened.
    public static readonly object Gate = new object();
    public static readonly List<Room> All = new List<Room>();

    public static void Register()
    {
        Handle("room.list", (client, data) =>
        {
            int c = data == null ? 0 : (int)data["c"], l = data == null ? 20 : (int)data["l"];
            Send(client, "room.list", new { list = All.Skip(c).Take(l).Select(Info).ToList(), prev = c > 0, next = c + l < All.Count });
        });
        Handle("room.create", (client, data) =>
        {
            var room = new Room { Key = (string)data["roomkey"], Title = (string)data["title"], Pwd = (string)data["pwd"],
                Mode = (int)data["mode"], Map = (string)data["map"], Goal = (int)data["goal"] };
            All.Add(room);
            Enter(room, client);
        });
        Handle("room.join", (client, data) =>
        {
            Room room = All.Find(r => r.Key == (string)data["link"]);
            string refused = room == null ? "방을 찾을 수 없습니다."
                : room.Pwd != null && room.Pwd != (string)data["pwd"] ? "비밀번호가 틀렸습니다."
                : room.Members.Count >= MaxMembers ? "방이 가득 찼습니다." : null;
            if (refused != null)
                Send(client, "room.error", refused);
            else
                Enter(room, client);
        });
        Handle("room.quick", (client, data) =>
        {
            int mode = (int)data["mode"];
            Room room = All.Find(r => r.Mode == mode && r.Pwd == null && !r.Playing && r.Members.Count < MaxMembers);
            if (room == null)
                All.Add(room = new Room { Key = Guid.NewGuid().ToString(), Title = "빠른 매치", Mode = mode, Map = Maps[mode][0], Goal = QuickGoals[mode] });
            Enter(room, client);
        });
        Handle("room.ready", (client, data) => Change(client, (room, member) => member.Ready = !member.Ready));
        Handle("room.team", (client, data) => Change(client, (room, member) =>
        {
            if (member.Ready && member != room.Host)
                Send(client, "room.error", "레디중엔 팀을 변경할 수 없습니다");
            else
                member.Team = 3 - member.Team;
        }));
        Handle("sendtext", (client, data) => Of(client)?.Members.Where(m => m.Client != client).ToList()
            .ForEach(m => Send(m.Client, "sendtext", data.ToJsonString())));
        Handle("SendRoomInfo", (client, data) => Change(client, (room, member) =>
        {
            if (member != room.Host)
                return;
            room.Mode = (int)data["mode"];
            room.Map = Maps[room.Mode][(int)data["map"]];
            room.Members.Where(m => m != member).ToList().ForEach(m => Send(m.Client, "SendRoomInfo", data.ToJsonString()));
        }));
        Handle("room.leave", (client, data) => Leave(client));
        Handle("disconnect", (client, data) => Leave(client));
    }

    static void Handle(string ev, Action<Sockets.Client, JsonNode> handler) =>
        Sockets.Handlers[ev] = (client, data) =>
        {
            lock (Gate)
                handler(client, string.IsNullOrEmpty(data) ? null : JsonNode.Parse(data));
        };

    static void Send(Sockets.Client client, string ev, object data) =>
        Sockets.Send(client, ev, data as string ?? JsonSerializer.Serialize(data, json)).Wait();

    /// <summary>The room the client is in, or null.</summary>
    public static Room Of(Sockets.Client client) => All.Find(r => r.Members.Any(m => m.Client == client));

    static object Info(Room r) => new
    {
        key = r.Key, title = r.Title, mode = r.Mode, map = r.Map, goal = r.Goal,
        max_count = MaxMembers.ToString(), current_count = r.Members.Count.ToString(), pwd = r.Pwd != null,
        isplaying = r.Playing ? 1 : 0, isIntrudeble = r.Playing ? 1 : 0
    };

    /// <summary>Sends the room and its members to everyone in it.</summary>
    public static void Changed(Room room)
    {
        var users = room.Members.ToDictionary(m => m.Client.Id, m => new
        {
            sockerid = m.Client.Id, nickname = m.Nickname, lvl = m.Level, grade = 0, team = m.Team, isReady = m.Ready, isHost = m == room.Host
        });
        string data = JsonSerializer.Serialize(new { room = Info(room), users }, json);
        foreach (Member m in room.Members)
            Send(m.Client, "room.users", data);
    }

    static void Change(Sockets.Client client, Action<Room, Member> change)
    {
        Room room = Of(client);
        if (room == null)
            return;
        change(room, room.Members.Find(m => m.Client == client));
        Changed(room);
    }

    static void Enter(Room room, Sockets.Client client)
    {
        Leave(client);
        Users.Profile profile = Users.GetProfile(client.UserGuid);
        room.Members.Add(new Member
        {
            Client = client, Nickname = profile?.userNickname, Level = profile?.userLevel ?? 1,
            Team = room.Members.Count(m => m.Team == 2) < room.Members.Count(m => m.Team == 1) ? 2 : 1
        });
        room.Host ??= room.Members[0];
        Changed(room);
        Send(client, "SendRoomInfo", new { mode = room.Mode, map = Array.IndexOf(Maps[room.Mode], room.Map) });
    }

    public static void Leave(Sockets.Client client)
    {
        Room room = Of(client);
        if (room == null)
            return;
        Member member = room.Members.Find(m => m.Client == client);
        room.Members.Remove(member);
        if (room.Members.Count == 0)
            All.Remove(room);
        else
        {
            if (room.Host == member)
                room.Host = room.Members[0];
            Changed(room);
        }
    }
}
