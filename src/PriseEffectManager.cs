/*
 * Owns the five PriseEffect instances. Awake creates them, each with its own path name, start
 * position and sprite slot, and parents them under this object; Reset destroys and recreates them.
 * StartAnimation launches one effect by index, while StartFade and Stop apply to all five.
 */
using UnityEngine;

public class PriseEffectManager : MonoBehaviour
{
    public string[] _root_path;
    public Vector3[] _start_position;

    public PriseEffect _prise_prefab;
    //プライズエフェクトの数
    private int m_PriseEffectNum;
    private PriseEffect[] m_Prise;

    /// <summary>
    /// プライズエフェクトを作り直す.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < m_PriseEffectNum; ++i)
        {
            // Unity's null check skips slots already destroyed, such as effects whose fade has
            // finished.
            if (m_Prise[i])
            {
                Destroy(m_Prise[i].gameObject);
            }
        }

        // Destroy is deferred, but the slots are overwritten at once by the new instances.
        CreatePriseEffect();
    }
    /// <summary>
    /// iTweenを開始させる
    /// </summary>
    public void StartAnimation(int num)
    {
        m_Prise[num].gameObject.SetActive(true);
        m_Prise[num].StartMove();
    }
    /// <summary>
    /// フェードの開始位置.
    /// </summary>
    public void StartFade(float alpha)
    {
        for (int i = 0; i < m_PriseEffectNum; ++i)
        {
            m_Prise[i].StartAlpha(alpha);
        }
    }
    /// <summary>
    /// 停止処理.
    /// </summary>
    public void Stop()
    {
        for (int i = 0; i < m_PriseEffectNum; ++i)
        {
            m_Prise[i].Stop();
        }
    }

    /// <summary>
    /// プライズエフェクトの作成.
    /// </summary>
    private void CreatePriseEffect()
    {
        // _root_path and _start_position need at least five entries; index i also picks sprite
        // slot i.
        for (int i = 0; i < m_PriseEffectNum; ++i)
        {
            m_Prise[i] = Instantiate(_prise_prefab) as PriseEffect;
            m_Prise[i].SettingiTween(_root_path[i], _start_position[i],i);
            m_Prise[i].transform.SetParent(transform);
        }
    }
    private void Awake()
    {
        m_PriseEffectNum = 5;
        m_Prise = new PriseEffect[m_PriseEffectNum];

        
        CreatePriseEffect();
    }
}
