/*
 * Base class that pairs the m_Active flag with turning the Xft.XffectComponent on the same object
 * on and off; subclasses check m_Active in Update so they only run while the effect plays.
 */
using UnityEngine;

public class XffectControler : MonoBehaviour
{
    public float _stop_frame;

    public bool m_Active;

    public bool ACTIVE {
        get { return m_Active; }
        set { m_Active = value; }
    }

    public virtual void Reset()
    {
        EffectReset();
    }
    protected void EffectReset()
    {
        m_Active = false;
        GetComponent<Xft.XffectComponent>().DeActive();
    }
    public void StartEffect()
    {
        GetComponent<Xft.XffectComponent>().Active();
        m_Active = true;
    }
    public void StopEffect()
    {
        EffectReset();
    }
    
	// Use this for initialization
	void Awake()
    {
        m_Active = false;
	}
}
