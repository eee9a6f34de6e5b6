/// <summary>
/// The kind of a grenade; it picks the throw sound. BOMB is the tutorial's name for the explosive
/// NORMAL grenade.
/// </summary>
public enum GRENADETYPE
{
    NORMAL,
    SMOKE,
    FLASH,
    BOMB = NORMAL
}
