// The gacha diamond: spins once started, then flies off; ACTIVE holds until the flight is over.
using UnityEngine;

public class DiaMond : MonoBehaviour
{
    public float _spin_speed = 180.0f;
    public float _move_time = 1.0f;
    public Vector3 _move_offset = new Vector3(0.0f, 10.0f, 0.0f);

    private Vector3 m_StartPos;
    private bool m_HasStart;
    private bool m_Spin;
    private bool m_Move;
    private float m_Time;

    public bool ACTIVE
    {
        get { return m_Spin || m_Move; }
    }

    public void Reset()
    {
        if (!m_HasStart)
        {
            m_StartPos = transform.localPosition;
            m_HasStart = true;
        }
        transform.localPosition = m_StartPos;
        transform.localRotation = Quaternion.identity;
        m_Spin = false;
        m_Move = false;
        m_Time = 0.0f;
    }

    public void StartAnimation()
    {
        if (!m_HasStart)
        {
            Reset();
        }
        m_Spin = true;
    }

    public void StartMove()
    {
        if (!m_HasStart)
        {
            Reset();
        }
        m_Move = true;
        m_Time = 0.0f;
    }

    void Update()
    {
        if (m_Spin)
        {
            transform.Rotate(0.0f, _spin_speed * Time.deltaTime, 0.0f);
        }
        if (m_Move)
        {
            m_Time += Time.deltaTime;
            float rate = _move_time > 0.0f ? Mathf.Clamp01(m_Time / _move_time) : 1.0f;
            transform.localPosition = m_StartPos + _move_offset * rate;
            if (rate >= 1.0f)
            {
                m_Move = false;
                m_Spin = false;
            }
        }
    }
}
