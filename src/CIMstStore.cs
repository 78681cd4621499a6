/// <summary>
/// TableBase record of a store product, keeping paid_value apart from free_value beside its price.
/// </summary>
public class CIMstStore : TableBase<CIMstStore>
{
    public int id;
    public int type;
    public string product_id;
    public string name;
    public string comment;
    public int platform;
    public int paid_value;
    public int free_value;
    public int price;
}
