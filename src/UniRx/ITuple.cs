/*
 * Internal tuple contract that requires only a ToString implementation.
 */
namespace UniRx
{
    internal interface ITuple
    {
        string ToString();
    }
}
