/*
 * Holds a serialized integer exposed through NUMBER, such as a button's index.
 */
using UnityEngine;

public class StockNumber: MonoBehaviour
{
    [SerializeField]
    private int m_Number;

    public int NUMBER
    {
        get { return m_Number; }
        set { m_Number = value; }
    }
}
