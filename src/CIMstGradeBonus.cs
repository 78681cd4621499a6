/// <summary>
/// TableBase record giving a present_id per bonus_id, day and grade_id.
/// </summary>
public class CIMstGradeBonus : TableBase<CIMstGradeBonus>
{
    public int bonus_id;
    public int day;
    public int grade_id;
    public int present_id;
}
