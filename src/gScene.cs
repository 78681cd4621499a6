/*
 * Runs the gacha reveal scene as a state machine. SPIRAL waits for the spiral effect to end.
 * ASSEMBLY then releases both effects and starts the diamond move and a fade. BURSTS waits for
 * both to finish before swapping the skybox and showing the prizes, and PRISE_SHOW only idles.
 * Reset builds one Prise per drawn item from GachaGlobalValue and restarts the sequence.
 * Separately, once a PriseEffect sets the static endFlag, a left click changes the scene and
 * clears the flag.
 */
using UnityEngine;
using Core.Base;

public class gScene : MonoBehaviour
{
    private enum STATE
    {
        SPIRAL,             // スパイラル状態
        ASSEMBLY,           // 集結状態
        BURSTS,             // 爆発状態
        PRISE_SHOW,         // プライズ表示状態
        NUM
    }

    private enum TEXTURE
    {
        FIRST_HARF,
        SECOND_HARF,
        NUM
    }

    /// <summary>
    /// Each Prise receives this value times its index as its wait.
    /// </summary>
    const float m_rarity_wait_frame = 0.2f;

    const int m_max_prise_num = 5;

    const int m_max_x_num = 3;
    const int m_max_y_num = 2;
    /// <summary>
    /// 全体的にきれいに見えるようにプライスサイズを
    /// 設定したメンバ
    /// </summary>
     readonly float[] m_prise_size =
    {
        1.8f,
        1.1f,
        1.0f,
        1.0f,
        0.7f
    };

    /// <summary>
    /// Start of the star row, shared by every prize and given in the prize's local space, so it
    /// scales with the prize.
    /// </summary>
    readonly Vector3 m_std_rarity_pos = new Vector3
    {
        x = -0.8f,
        y = -1.25f, 
        z = 0.0f
    };

    /// <summary>
    /// プライズ表示位置をあらかじめ保存しておく.
    /// これを個数ごとに振り分けてそれぞれ当てていく
    /// </summary>
    readonly Vector3[,] m_prise_pos = 
    {
        {
            new Vector3(0, 3.6f, -40.0f),
            Vector3.zero,
            Vector3.zero,
            Vector3.zero,
            Vector3.zero,
        },
        {
            new Vector3(-1.2f, 3.6f, -40.0f),
            new Vector3(1.2f, 3.6f, -40.0f),
            Vector3.zero,
            Vector3.zero,
            Vector3.zero,
        },
        {
            new Vector3(-1.2f,4.6f, -40.0f),
            new Vector3(1.2f, 4.6f, -40.0f),
            new Vector3(0.0f, 2.2f, -40.0f),
            Vector3.zero,
            Vector3.zero,
        },
        {
            new Vector3(-1.2f,2.2f, -40.0f),
            new Vector3(1.2f, 2.2f, -40.0f),
            new Vector3(-1.2f,4.6f, -40.0f),
            new Vector3(1.2f, 4.6f, -40.0f),
            Vector3.zero,
        },
        {
            new Vector3(-1.6f, 4.2f, -40.0f),
            new Vector3(0.0f, 4.2f, -40.0f),
            new Vector3(1.6f, 4.2f, -40.0f),
            new Vector3(-0.8f,2.0f, -40.0f),
            new Vector3(0.8f, 2.0f, -40.0f),
        },
    };

    public float _default_prise_size = 1.8f;
    public float _interval = 1.0f;

    public Camera _camera_object;
    public Texture[] _sky_box_texture;
    public DiaMond _dia_prefab;
    public GameObject _prise_prefab;
    public Vector3 _defalut_prise_pos;
    public Fade _fade_prefab;

    public float _prise_space;
    public float _fade_wait_interval;

    /// <summary>
    /// Static so that PriseEffect instances can set it; it keeps its value across scene loads until
    /// a click clears it.
    /// </summary>
    public static int endFlag;
    // 取るガチャの個数
    private int m_PriseNum;
    private Prise[] m_Prise;
    private STATE m_State;
    /// <summary>
    /// プライズの配置情報の設定.
    /// これ以上設定してたら表示しきれないので減らしてください
    /// </summary>
    private void SetPrise( int create_prise_num )
    {
        // Counts outside 1 to 5 leave m_PriseNum and m_Prise unchanged.
        if( create_prise_num <= 0 
            || create_prise_num > m_max_prise_num )
        {
            return;
        }

        m_PriseNum = create_prise_num;

        m_Prise = new Prise[m_PriseNum];

        Transform prise_parent = transform.FindChild("Object").transform;

        // The size and layout rows are indexed by count - 1; three prizes get scale 1.0 and
        // positions (-1.2, 4.6), (1.2, 4.6) and (0, 2.2), two on top and one below.
        float prise_size = m_prise_size[ m_PriseNum - 1 ];

        // GACHA_RESULT_ITEM must hold at least m_PriseNum entries, one per slot in order.
        for ( int i = 0; i < m_PriseNum; ++i )
        {
            // プライズを生成
            GameObject prise_object = Instantiate(_prise_prefab) as GameObject;
            
            // プレハブにあるコンポーネントを取得.個数分それぞれ取得.
            m_Prise[i] = prise_object.GetComponent<Prise>();
            // お菓子ともろもろの設定
            m_Prise[i].transform.SetParent(prise_parent);
            // Only the first count entries of a row are read, so the zero-vector fillers are never
            // used.
            m_Prise[i].transform.localPosition = m_prise_pos[ m_PriseNum - 1, i ];
            m_Prise[i].transform.localScale = new Vector3( prise_size, prise_size, prise_size );

            // プライズの位置ごとにレアリティも表示させていく.
            m_Prise[i].SetPrise(
                Gacha.GachaGlobalValue.GACHA_RESULT_ITEM[i].sprite
                ,Gacha.GachaGlobalValue.GACHA_RESULT_ITEM[i].get
                ,Gacha.GachaGlobalValue.GACHA_RESULT_ITEM[i].rarity
                , m_rarity_wait_frame * i
                , m_std_rarity_pos);
        }
        
        // プレハブはもう使わないのでdestroy
        DestroyObject(_prise_prefab.gameObject);
    }
    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {

        _dia_prefab.gameObject.SetActive(true);
        _dia_prefab.Reset();
        _fade_prefab.Reset();
        // プライズはprefabに含まれているのでnullになるわけじゃないんで破棄消す.


        if(m_Prise != null)
        {
            // Destroy is deferred, and SetPrise replaces the array straight after.
            for( int i = 0; i < m_PriseNum; ++i )
            {
                if( m_Prise[ i ] )
                {
                    Destroy(m_Prise[i].gameObject);
                }
            }
        }

        // GACHA_ITEM supplies the number of prizes to build.
        SetPrise(Gacha.GachaGlobalValue.GACHA_ITEM);
        SingletonBase<EffectManager>.instance.Reset();
        m_State = STATE.SPIRAL;
        EffectStart();
    }

    public void EffectStart()
    {
        SingletonBase<EffectManager>.instance.StartEffectActive(EffectManager.EFFECT.SPIRAL);
        _camera_object.GetComponent<Skybox>().material.SetTexture("_FrontTex", _sky_box_texture[(int)TEXTURE.FIRST_HARF]);
        _dia_prefab.StartAnimation();
    }

	// Use this for initialization
	void Start()
	{
        m_State = STATE.SPIRAL;
        // Makes the count at least 1 when Reset has not run.
        if( m_PriseNum <= 0 ) { ++m_PriseNum; }
	}
    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        switch (m_State)
        {
            case STATE.SPIRAL:
                // Spiral clears its own active flag when it reaches its end height and starts
                // ASSEMBLY, which moves this state on.
                if (SingletonBase<EffectManager>.instance.GetEffectActive(EffectManager.EFFECT.SPIRAL) == false)
                {
                    m_State = STATE.ASSEMBLY;
                }
                break;
            case STATE.ASSEMBLY:
                // The assembly effect turns inactive after its timer, and both effects are
                // released then.
                if (SingletonBase<EffectManager>.instance.GetEffectActive(EffectManager.EFFECT.ASSEMBLY) == false)
                {
                    SingletonBase<EffectManager>.instance.ReleaseEffect(EffectManager.EFFECT.ASSEMBLY);
                    SingletonBase<EffectManager>.instance.ReleaseEffect(EffectManager.EFFECT.SPIRAL);
                    m_State = STATE.BURSTS;
                    _dia_prefab.StartMove();
                    _fade_prefab.COLOR = common.Value.clear_color;
                    _fade_prefab.INTERVAL = 0.5f;
                    _fade_prefab.StartFade();
                }
                break;
            case STATE.BURSTS:
                
                // スカイボックス変更
                if (!_dia_prefab.ACTIVE && _fade_prefab.FADE_STATE == Fade.STATE.FADE_WAIT)
                {
                    // Reached only when the diamond is inactive and the first fade is waiting. The
                    // prizes are then shown and animated, a second fade starts with _interval and
                    // _fade_wait_interval, and the bursts stop.
                    _camera_object.GetComponent<Skybox>().material.SetTexture("_FrontTex", _sky_box_texture[(int)TEXTURE.SECOND_HARF]);

                    if (_dia_prefab)
                    {
                        Destroy(_dia_prefab.gameObject);
                    }

                    for ( int i = 0; i < m_PriseNum; ++i )
                    {
                        if (m_Prise[i])
                        {
                            m_Prise[i].SetActive(true);
                        }
                    }

                    for (int i = 0; i < m_PriseNum; ++i )
                    {
                        m_Prise[i].StartAnimation();
                    }

                    m_State = STATE.PRISE_SHOW;
                    _fade_prefab.INTERVAL = _interval;
                    _fade_prefab.WAIT_INTERVAL = _fade_wait_interval;
                    _fade_prefab.StartFade();

                    SingletonBase<EffectManager>.instance.StopEffectActive(EffectManager.EFFECT.BURSTS);
                }
                break;
        }

        // The click is read only after a PriseEffect has finished its fade, and clearing the flag
        // prevents a second scene change.
        if (endFlag == 1)
        {
            if (Input.GetMouseButtonDown(0))
            {
                CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Gacha, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
                endFlag = 0;
            }
        }
    }
}
