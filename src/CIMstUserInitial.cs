/// <summary>
/// Four integers, zero until InterfaceBase fills them by field name.
/// </summary>
public class CIMstUserInitial : InterfaceBase<CIMstUserInitial>
{
    public int category;
    public int type;
    public int id;
    public int value;
}
