/*
 * Base class for scene singletons of type T. instance finds the object lazily. Awake keeps the
 * first component found, destroys any other GameObject carrying the same type, and optionally
 * keeps the survivor across scene loads. Subclasses override Initialize, which runs in Awake or
 * Start depending on StartFlag, and ClassDestroy, which runs from OnDestroy.
 */
using UnityEngine;

public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    public bool DestroyFlag;
    public bool StartFlag;

    protected static T m_Instance; //!< プロパティ経由で取得すること

    /// <summary>
    /// インスタンスの取得
    /// </summary>
    public static T instance
    {
        get
        {
            // Found on first use; returns null with a warning when no T exists in the scene.
            if (m_Instance == null)
            {
                // タイプTのインスタンスを取得します
                m_Instance = (T)FindObjectOfType(typeof(T));
                if (m_Instance == null)
                {
                    Debug.LogWarning(typeof(T) + "が生成されていません );");
                }
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        if (!CheckInstance())
        {
            return;
        }

        if (!StartFlag)
        {
            Initialize();
        }

        // これで破棄されなくなる
        if (!DestroyFlag)
        {
            // Unless DestroyFlag is set, the object survives scene changes.
            DontDestroyOnLoad(this);
        }
    }
    /// <summary>
    /// 初期化(Startで実行)
    /// </summary>
    private void Start()
    {
        if (StartFlag)
        {
            Initialize();
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected virtual void Initialize()
    {
    }
    /// <summary>
    /// インスタンスの確認
    /// </summary>
    protected bool CheckInstance()
    {
        if (m_Instance == null)
        {
            System.Type type = typeof(T);
            m_Instance = (T)FindObjectOfType(type);
        }
        // A duplicate loses its whole GameObject, not only this component.
        if (m_Instance == this)
        {
            return true;
        }
        Destroy(this.gameObject);
        return false;
    }

    /// <summary>
    /// 破棄
    /// </summary>
    protected virtual void OnDestroy()
    {
        ClassDestroy();
    }
    protected virtual void ClassDestroy() { }
}
