// An immutable pair of two values.
public class ValuePair<T1, T2>
{
    public readonly T1 Value1;
    public readonly T2 Value2;

    public ValuePair(T1 value1, T2 value2)
    {
        Value1 = value1;
        Value2 = value2;
    }
}
