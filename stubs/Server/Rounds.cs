// Stand-in for the game's servers: the rounds of a bomb mission (a room playing mode 1). Each point
// of the match's tally (Match.cs, ingame.score) that does not end the match (MatchEnd.cs) is a round
// won by that team, and each player gets
//   ingame.round  {"winner":1|2} (1 the red team, 2 the blue): the game shows the round's banner,
//                 then starts the next round and sends RestartGame, which goes on to the others
//                 as ReceiveRestartGame
using System.Linq;
using System.Text.Json.Nodes;

public static class Rounds
{
    public static void End(Rooms.Room room, Rooms.Member member, JsonNode data)
    {
        string target = (string)data?["target"];
        if (room.Mode != 1 || !room.Playing || !member.Playing || (target != "red_team" && target != "blue_team"))
            return;
        string winner = new JsonObject { ["winner"] = target == "red_team" ? 1 : 2 }.ToJsonString();
        foreach (Rooms.Member m in room.Members.Where(m => m.Playing).ToList())
            Sockets.Send(m.Client, "ingame.round", winner).Wait();
    }
}
