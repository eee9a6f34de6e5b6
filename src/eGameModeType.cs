/// <summary>
/// The game modes, numbered as the raw modes of the rooms and the match: 0 team deathmatch, 1 bomb
/// mission.
/// </summary>
public enum eGameModeType
{
    TeamDeathMatch = 0,
    Bomb = 1
}
