/// <summary>
/// Singleton of fixed in-game prices. Help and unlimited objects cost 5, and rooms 2, 3 and 4 cost
/// 150, 200 and 300, with any other room costing 300. A bonus level costs the next room, and a
/// level costs NumRoom*10 plus 2 per eight levels: room 2, level 17 gives 20 + 4 = 24.
/// </summary>
public class InternalCosts
{
    private InternalCosts()
    {
        
    }

    public static readonly InternalCosts instance = new InternalCosts();

    public int GetHelpCost()
    {
        return 5;
    }

    public int GetUnlimObjsCost()
    {
        return 5;
    }

    public int GetBonusLevelCost(Level lvl)
    {
        return GetRoomCost(lvl.NumRoom + 1);
    }

    public int GetRoomCost(int numRoom)
    {
        if (numRoom == 2)
        {
            return 150;
        }

        if (numRoom == 3)
        {
            return 200;
        }

        if (numRoom == 4)
        {
            return 300;
        }

        return 300;
    }

    public int GetLevelCost(Level lvl)
    {
        return lvl.NumRoom * 10 + ((lvl.NumLevel - 1) >> 3 << 1);
    }

    public int GetBonusForPaidVersion()
    {
        return 20;
    }
}
