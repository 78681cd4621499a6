/// <summary>
/// id, value and status integers, zero until InterfaceBase fills them.
/// </summary>
public class CIUserShopResultInfo : InterfaceBase<CIUserShopResultInfo>
{
    public int id;
    public int value;
    public int status;
}
