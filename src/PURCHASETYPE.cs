/// <summary>
/// How a purchase is paid, as the server is told: CASH with money on the store, DIAMOND or GOLD
/// from the player's balance.
/// </summary>
public enum PURCHASETYPE
{
    CASH = 1,
    DIAMOND = 2,
    GOLD = 3
}
