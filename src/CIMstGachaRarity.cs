/// <summary>
/// TableBase record of a rarity level with its integer rate.
/// </summary>
public class CIMstGachaRarity : TableBase<CIMstGachaRarity>
{
    public int id;
    public int rarity;
    public int rate;
}
