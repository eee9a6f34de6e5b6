/// <summary>
/// Each member holds its own bit, 0 through 19, so members combine with | into one int mask and are
/// tested with &amp;.
/// </summary>
[System.Flags]
public enum PLAYEREMITFLAG
{
    /// <summary>
    /// EMIT_NONE leaves every bit clear; a combined mask such as EMIT_MOVEANGLE | EMIT_POS is 1 + 2
    /// = 3.
    /// </summary>
    EMIT_NONE = 0,
    EMIT_MOVEANGLE = 1 << 0,
    EMIT_POS = 1 << 1,
    EMIT_SIGHTANGLE = 1 << 2,
    EMIT_SPEED = 1 << 3,
    EMIT_TEAM = 1 << 4,
    EMIT_SCORE = 1 << 5,
    EMIT_GUN = 1 << 6,
    EMIT_ARMOR = 1 << 7,
    EMIT_MELEE = 1 << 8,
    EMIT_GRENADE = 1 << 9,
    EMIT_SKIN = 1 << 10,
    EMIT_REVIVE = 1 << 11,
    EMIT_SHOOT = 1 << 12,
    EMIT_SHOOT_HIT = 1 << 13,
    EMIT_HP = 1 << 14,
    EMIT_KILL = 1 << 15,
    EMIT_DEATH = 1 << 16,
    EMIT_GOLD = 1 << 17,
    EMIT_TIME = 1 << 18,
    EMIT_BOMB = 1 << 19
}
