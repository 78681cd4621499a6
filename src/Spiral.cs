/*
 * Rises along the camera's up direction with growing speed; once its local y reaches _end_height
 * it starts the ASSEMBLY effect and stops itself.
 */
using UnityEngine;

public class Spiral : XffectControler
{
    public Vector3 _start_position;
    public float _add_rise_speed;
    public float _end_height;
    
    public float _next_effect_start_height = 0.25f;

    private Vector3 m_Dir;
    private float m_RiseSpeed   = 0.0f;

	public override void Reset()
    {
        transform.localPosition = _start_position;
        m_RiseSpeed = 0.0f;
        EffectReset();
    }
	void Awake()
    {
        // 最初の位置に移動
        transform.localPosition = _start_position;
        m_RiseSpeed = 0.0f;
        // The direction is fixed once here from the camera's rotation.
        m_Dir = Camera.main.transform.rotation * Vector3.up;
    }
	// Update is called once per frame
    void Update()
    {
        if (m_Active == false) { return; }

        m_RiseSpeed += _add_rise_speed * Time.deltaTime;
        // Speed grows by _add_rise_speed per second and is then added to the position each frame;
        // with a value of 1 and 0.02 s frames, the steps are 0.02, 0.04 and 0.06.
        transform.localPosition += m_Dir * m_RiseSpeed;

        if (transform.localPosition.y >= _end_height)
        {
            SingletonBase<EffectManager>.instance.StartEffectActive(EffectManager.EFFECT.ASSEMBLY);
            StopEffect();
        }
    }
}
