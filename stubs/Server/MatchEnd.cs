// Stand-in for the game's servers: the end of a room's match (the events are in Match.cs's header).
using System.Linq;
using System.Text.Json.Nodes;

public static partial class Match
{
    /// <summary>After a score: ends the match when a team's tally has reached the goal, or on the
    /// host's time-over, the higher tally winning (0, a draw, when they are equal).</summary>
    static void End(Rooms.Room room, Rooms.Member member, JsonNode data)
    {
        bool timeOver = (string)data?["target"] == "time_over" && (bool?)data["conclude"] == true;
        if (!member.Playing || !(timeOver || room.RedScore >= room.Goal || room.BlueScore >= room.Goal))
            return;
        int winner = room.RedScore > room.BlueScore ? 1 : room.BlueScore > room.RedScore ? 2 : 0;
        string result = new JsonObject { ["winner"] = winner }.ToJsonString(json);
        room.Members.Where(m => m.Playing).ToList().ForEach(m => Send(m, "ingame.result", result));
        room.Playing = false;
        room.Members.ForEach(m => m.Playing = false);
        Rooms.Changed(room);
    }
}
