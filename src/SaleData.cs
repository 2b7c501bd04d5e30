/// <summary>
/// Holds the active sale's star multiplier, which SteamPayments applies to a product's fill amount.
/// </summary>
public class SaleData
{
    public SaleData(int starsMultiplier)
    {
        StarsMultiplier = starsMultiplier;
    }

    public int StarsMultiplier { get; private set; }
}
