/// <summary>
/// The timestamp is kept as a string; result_code is an int defaulting to zero.
/// </summary>
public class CIUserSubscription : InterfaceBase<CIUserSubscription>
{
    public string valid_until_timestamp;
    public int result_code;
}
