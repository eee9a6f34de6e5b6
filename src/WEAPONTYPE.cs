/// <summary>
/// The category of an item: it picks the inventory tab, and the manager a kill-log icon comes
/// from.
/// </summary>
public enum WEAPONTYPE
{
    GUN,
    GRENADE,
    MELEE,
    CHARACTER
}
