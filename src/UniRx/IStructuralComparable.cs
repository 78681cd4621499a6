/*
 * Comparison contract that compares against another object through a supplied IComparer.
 */
namespace UniRx
{
    public interface IStructuralComparable
    {
        int CompareTo(object other, System.Collections.IComparer comparer);
    }
}
