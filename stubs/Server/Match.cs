// Stand-in for the game's servers: the match of a room, on the socket. The room's members in its
// running match are its players (Rooms.Member.Playing). The events it answers (payloads are JSON text):
//   ingame.start   {"mode","map","goal"} from the host: the room plays them, and all its members are
//                  players; each gets ingame.start {"mode","players":{socketId:team}}
//   ingame.enter   from a member while the room plays: it becomes a player and gets ingame.enter (as
//                  ingame.start, itself among the players); the other players get ingame.join {"id"}
//   X, an in-match event of a player (Relayed): sent on as ReceiveX (SwapWeapon as it is) to the other
//                  players, and to the sender too for ToSender, with "id" the sender's socket id
//   PlayerTransformTarget {"joinid",...}: sent on as ReceiveRefresh to the player joinid alone
//   ingame.score   {"target":"red_team"|"blue_team"} from a player: a point to that team of the room's
//                  tally (both 0 at each start); all players get ReceivePlayerTransform {"id":sender,
//                  "redteam","blueteam"}, the tally, which the game reads as the team scores
//   ingame.round   {"winner":1|2} to every player after a bomb mission's point that does not end the
//                  match (Rounds.cs): the round is that team's; the game shows the round's banner,
//                  then starts the next round and sends RestartGame (relayed, ReceiveRestartGame); a
//                  round gives one point: scores until the host's RestartGame are not counted
//   The match ends (MatchEnd.cs) when a team's tally reaches the room's goal (kills in deathmatch,
//   rounds in the bomb mission) or on ingame.score {"target":"time_over","conclude":true} (the host's
//   at its timer's end): every player gets ingame.result {"winner":1|2, 0 a draw: the higher tally
//   wins} and the room waits again, no one in it playing (room.users)
//   ingame.end     from a member after its result page: it leaves the room and gets ingame.end back
// A member who leaves the room leaves its match: the other members get room.users without it.
using System;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public static partial class Match
{
    static readonly string[] Relayed = { "PlayerTransform", "ChangeGun", "ChangeMelee", "ChangeGrenade", "ChangeSkin",
        "MeleeAttack", "ReadyGrenade", "ThrowGrenade", "PlantingBomb", "PlantedBomb", "DefusingBomb", "DefusedBomb",
        "QuickVoice", "SwapWeapon", "RequestAllPos", "RestartGame" };

    // The sender plants or defuses its bomb only when the event comes back (it sends PlantedBomb until then).
    static readonly string[] ToSender = { "PlantedBomb", "DefusedBomb" };

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static void Register()
    {
        Handle("ingame.start", (room, member, data) =>
        {
            if (member != room.Host || room.Playing)
                return;
            room.Playing = true;
            room.Mode = (int)data["mode"];
            room.Map = (string)data["map"];
            room.Goal = (int)data["goal"];
            room.RedScore = room.BlueScore = 0;
            room.RoundOver = false;
            room.Members.ForEach(m => m.Playing = true);
            room.Members.ForEach(m => Send(m, "ingame.start", Players(room)));
        });
        Handle("ingame.enter", (room, member, data) =>
        {
            if (!room.Playing || member.Playing)
                return;
            member.Playing = true;
            Send(member, "ingame.enter", Players(room));
            Others(room, member).ForEach(m => Send(m, "ingame.join", new JsonObject { ["id"] = member.Client.Id }.ToJsonString(json)));
        });
        foreach (string ev in Relayed)
            Handle(ev, (room, member, data) =>
            {
                if (!member.Playing)
                    return;
                if (ev == "RestartGame" && member == room.Host)
                    room.RoundOver = false;
                JsonObject payload = data as JsonObject ?? new JsonObject();
                payload["id"] = member.Client.Id;
                string reply = ev == "SwapWeapon" ? ev : "Receive" + ev;
                foreach (Rooms.Member m in ToSender.Contains(ev) ? room.Members.Where(m => m.Playing).ToList() : Others(room, member))
                    Send(m, reply, payload.ToJsonString(json));
            });
        Handle("ingame.score", (room, member, data) =>
        {
            if (room.RoundOver)
                return;
            Score(room, member, data); End(room, member, data); Round(room, member, data);
        });
        Handle("ingame.end", (room, member, data) => { Rooms.Leave(member.Client); Send(member, "ingame.end", ""); });
        Handle("PlayerTransformTarget", (room, member, data) =>
        {
            Rooms.Member target = room.Members.Find(m => m.Playing && m.Client.Id == (string)data["joinid"]);
            if (member.Playing && target != null)
            {
                data["id"] = member.Client.Id;
                Send(target, "ReceiveRefresh", data.ToJsonString(json));
            }
        });
    }

    static void Score(Rooms.Room room, Rooms.Member member, JsonNode data)
    {
        string target = (string)data?["target"];
        if (!member.Playing || (target != "red_team" && target != "blue_team"))
            return;
        if (target == "red_team")
            room.RedScore++;
        else
            room.BlueScore++;
        string scores = new JsonObject { ["id"] = member.Client.Id, ["redteam"] = room.RedScore, ["blueteam"] = room.BlueScore }.ToJsonString(json);
        room.Members.Where(m => m.Playing).ToList().ForEach(m => Send(m, "ReceivePlayerTransform", scores));
    }

    /// <summary>Runs a handler for a member of a room, under the rooms' lock; others are ignored.</summary>
    static void Handle(string ev, Action<Rooms.Room, Rooms.Member, JsonNode> handler) =>
        Sockets.Handlers[ev] = (client, data) =>
        {
            lock (Rooms.Gate)
            {
                Rooms.Room room = Rooms.Of(client);
                if (room != null)
                    handler(room, room.Members.Find(m => m.Client == client), string.IsNullOrEmpty(data) ? null : JsonNode.Parse(data));
            }
        };

    static System.Collections.Generic.List<Rooms.Member> Others(Rooms.Room room, Rooms.Member member) =>
        room.Members.Where(m => m.Playing && m != member).ToList();

    static string Players(Rooms.Room room) => JsonSerializer.Serialize(new
    {
        mode = room.Mode,
        players = room.Members.Where(m => m.Playing).ToDictionary(m => m.Client.Id, m => m.Team)
    }, json);

    static void Send(Rooms.Member member, string ev, string data) => Sockets.Send(member.Client, ev, data).Wait();
}
