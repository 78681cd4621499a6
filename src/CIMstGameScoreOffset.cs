/// <summary>
/// Integer triple, zero by default, filled by field name through InterfaceBase.
/// </summary>
public class CIMstGameScoreOffset : InterfaceBase<CIMstGameScoreOffset>
{
    public int type;
    public int value;
    public int offset;
}
