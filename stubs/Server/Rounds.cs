// Stand-in for the game's servers: the rounds of a bomb mission (the events are in Match.cs's header).
using System.Linq;
using System.Text.Json.Nodes;

public static partial class Match
{
    /// <summary>After a score in a bomb mission that has not ended the match: the round's winner to
    /// every player, and no score counts until the host's RestartGame.</summary>
    static void Round(Rooms.Room room, Rooms.Member member, JsonNode data)
    {
        string target = (string)data?["target"];
        if (room.Mode != 1 || !room.Playing || !member.Playing || (target != "red_team" && target != "blue_team"))
            return;
        room.RoundOver = true;
        string winner = new JsonObject { ["winner"] = target == "red_team" ? 1 : 2 }.ToJsonString(json);
        room.Members.Where(m => m.Playing).ToList().ForEach(m => Send(m, "ingame.round", winner));
    }
}
