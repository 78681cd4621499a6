/// <summary>
/// TableBase record naming each grade_id with a string.
/// </summary>
public class CIMstLoginGrade : TableBase<CIMstLoginGrade>
{
    public int grade_id;
    public string name;
}
