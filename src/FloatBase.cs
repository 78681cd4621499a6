// Base for gacha effects that bob up and down around where they settled.
using UnityEngine;

public class FloatBase : MonoBehaviour
{
    public float _float_space = 0.05f;
    public float _float_speed = 3.0f;

    private bool m_HasBase;
    private float m_BaseY;

    protected void FloatUpdate()
    {
        Vector3 pos = transform.localPosition;
        if (!m_HasBase)
        {
            m_BaseY = pos.y;
            m_HasBase = true;
        }
        pos.y = m_BaseY + _float_space * Mathf.Sin(Time.time * _float_speed);
        transform.localPosition = pos;
    }
}
