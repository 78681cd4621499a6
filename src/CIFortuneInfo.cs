/// <summary>
/// Holds int and string fields that InterfaceBase zeroes or nulls on construction, then fills by
/// matching field name from JSON, a DataRow or another object.
/// </summary>
public class CIFortuneInfo : InterfaceBase<CIFortuneInfo>
{
    public int id;
    public string starsign;
    public int star;
    public string kana;
    public string kikan;
    public string total;
    public int rating;
    public string love;
    public int l_rating;
    public string money;
    public int m_rating;
    public string work;
    public int w_rating;
    public int ranking;
    public int year;
    public int month;
    public int day;
    public int present_id;
}
