/*
 * Assembly effect. The first Update after activation starts a timer; after _interval seconds it
 * starts the BURSTS and FINISH effects if BURSTS is not already running, then stops itself.
 */
using UnityEngine;
using System.Collections;

public class gAssembly : XffectControler
{
    private enum STATE
    {
        START,
        WAIT,
        NUM
    }

    public float _interval;
    private STATE m_State;
    public float _start_size = 1.0f;

    /// <summary>
    /// 初期状態にする
    /// </summary>
    public override void Reset()
    {
        transform.localScale = new Vector3(_start_size, _start_size, _start_size);
        m_State = STATE.START;
        EffectReset();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        transform.localScale = Vector3.one;
        m_State = STATE.START;
        transform.localScale = new Vector3(_start_size, _start_size, _start_size);
    }
    /// <summary>
    /// 爆発の更新
    /// </summary>
    void Update()
    {
	    if (m_Active == false) { return; }

        switch (m_State)
        {
            case STATE.START:
                // Moving to WAIT in the same step starts the timer only once per activation; Reset
                // returns the state to START for the next run.
                StartCoroutine("TimerUpdate");
                m_State = STATE.WAIT;
                break;
            case STATE.WAIT:
                break;
        }
    }

    /// <summary>
    /// プライズの情報を切り替えるまでのタイマー更新
    /// </summary>
    IEnumerator TimerUpdate()
    {
        yield return new WaitForSeconds(_interval);
        // This check stops a second timer from restarting bursts that are already running.
        if (SingletonBase<EffectManager>.instance.GetEffectActive(EffectManager.EFFECT.BURSTS) == false)
        {
            SingletonBase<EffectManager>.instance.StartEffectActive(EffectManager.EFFECT.BURSTS);
            SingletonBase<EffectManager>.instance.StartEffectActive(EffectManager.EFFECT.FINISH);
        }
        StopEffect();
    }
}
