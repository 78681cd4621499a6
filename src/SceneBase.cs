/*
 * Abstract base for a Unity scene that owns two child trees, "UI" and "GameMain", and hands its
 * per-frame work to subclasses through a state machine. Awake resets both children's positions,
 * deletes any child EventSystem, hides both trees and registers this instance with the
 * SceneManager singleton as the current scene. Update does work only in two states. In UpdateStart
 * it runs UpdateStart_Action, calls NextState and clears isStack. In Update it calls Update_Action
 * every frame. Child transforms are looked up by name on first access and cached in the private
 * fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// シーン基底クラス
/// </summary>
[ExecuteInEditMode]
public abstract class SceneBase : MonoBehaviour
{

    #region "メンバ変数"

    //デフォルト値
    //UIのポジション
    public const float _DEFAULT_UI_POS_X = 0;
    public const float _DEFAULT_UI_POS_Y = 0;
    //ゲームメインのポジション
    public const float _DEFAULT_GAMEMAIN_POS_X = 0;
    public const float _DEFAULT_GAMEMAIN_POS_Y = 0;
    //スタック時間
    public const float _DEFAULT_STACK_TIME_ = 0.1F;


    //シーン名
    public abstract string mSceneName { get; }

    //ゲームメインの横幅
    public abstract float GameMainSize_W { get; }

    //ゲームメインの高さ
    public abstract float GameMainSize_H { get; }

    //シーン内部状況
    public enum eSceneState
    {
        Loading,    //ロード中
        Wait,       //待機中
        UpdateStart,//アップデート初回

        Update,     //処理実行中
        Removeing,  //シーン削除中

        End
    }

    //シーンの状態変数
    [HideInInspector]
    public State<eSceneState> m_SceneState = new State<eSceneState>();

    //UIの親
    private Transform m_UITransform = null;

    //UIのキャンバス
    private RectTransform m_UICanvasTransform = null;

    //ゲームメインの親
    private Transform m_GameMainTransform = null;
    #endregion

    #region "プロパティ"

    //モーダルの遷移をするかどうか
    public virtual bool mAutomaticTransition
    {
        get
        {
            // Subclasses override this to return false; the base always reports true.
            return true;
        }
    }

    /// <summary>
    /// シーン情報を保持しているかどうか
    /// </summary>
    public bool isStack { get; set; }

    #endregion

    #region "初期化"

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        //ポジションを初期位置設定
        this.UI.gameObject.transform.localPosition = new Vector3(_DEFAULT_UI_POS_X, _DEFAULT_UI_POS_Y, 0);
        this.GameMain.gameObject.transform.localPosition = new Vector3(_DEFAULT_GAMEMAIN_POS_X, _DEFAULT_GAMEMAIN_POS_Y, 0);

        //イベントシステムがあれば削除
        var eventSystem = GetComponentInChildren<EventSystem>();
        // DestroyImmediate removes the EventSystem's whole GameObject at once, before the trees
        // are hidden and the scene is registered.
        if (eventSystem != null)
        {
            DestroyImmediate(eventSystem.gameObject);
        }
        //この時点で非アクティブ
        SetActive(false);
        //このシーンを現在使っていることを設定
        Core.Base.CachedMonoSingleton<SceneManager>.instance.AwakeSetNowScene(this);

        //スタックしていない状態にしておく
        isStack = false;
        // Needs a "UI/Canvas" child that carries a Canvas component; if either is missing, this
        // throws a NullReferenceException.
        UICanvas.GetComponent<Canvas>().sortingOrder = 50;
    }

    //Sceneを生成した後に呼ばれる
    public void EndAwake()
    {
        // Sets the world position rather than the local one, so the scene root sits at the world
        // origin whatever its parent is.
        gameObject.transform.position = new Vector3(0, 0, 0);
    }
    #endregion

    #region "更新"
    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        switch (m_SceneState.NowState)
        {
            //ロード
            case eSceneState.Loading:
                {
                    break;
                }
            //ロードから手動で呼び出し
            case eSceneState.Wait:
                {
                    break;
                }
            //１フレーム後アクティブになり、スタートする
            case eSceneState.UpdateStart:
                {
                    // This case runs for only one frame because NextState is called right after
                    // the subclass hook.
                    UpdateStart_Action();
                    m_SceneState.NextState();
                    // Clearing isStack here means a scene that returns from the stack counts as
                    // unstacked from its first started frame.
                    isStack = false;
                    break;
                }
            //動作
            case eSceneState.Update:
                {
                    // Runs every frame for as long as the state stays Update; the other states do
                    // nothing in this method.
                    Update_Action();
                    break;
                }
            //削除
            case eSceneState.Removeing:
                {
                    break;
                }
            //終了
            case eSceneState.End:
                {
                    break;
                }
        }
    }


    /// <summary>
    /// 待機時の処理
    /// </summary>
    public abstract IEnumerator Wait_Action();

    /// <summary>
    /// 初回時の処理
    /// </summary>
    public abstract void UpdateStart_Action();

    /// <summary>
    /// 動作時の処理
    /// </summary>
    public abstract void Update_Action();


    /// <summary>
    /// 削除時の処理
    /// </summary>
    public abstract IEnumerator Removeing_Action();


    /// <summary>
    /// スタックでモーダルに変更するときの処理
    /// </summary>
    public virtual IEnumerator StackOut_Action()
    {
        // The default yields once with the value 0, so a caller running it as a coroutine resumes
        // on the next frame.
        yield return 0;
    }

    /// <summary>
    /// スタックから帰ってくる時の処理
    /// </summary>
    public virtual IEnumerator StackIn_Action()
    {
        yield return 0;
    }

    #endregion

    #region "取得"

    //UIのアクセサ
    public Transform UI
    {
        get
        {
            if (m_UITransform == null)
            {
                // FindChild returns null when no child has this name, so the field stays null and
                // the lookup is retried on every access.
                m_UITransform = transform.FindChild("UI");
            }
            return m_UITransform;
        }
    }

    //ゲームメインのアクセサ
    public Transform GameMain
    {
        get
        {
            if (m_GameMainTransform == null)
            {
                m_GameMainTransform = transform.FindChild("GameMain");
            }
            return m_GameMainTransform;
        }
    }

    //UIのキャンバスのアクセサ
    public RectTransform UICanvas
    {
        get
        {
            if (m_UICanvasTransform == null)
            {
                // A missing "Canvas" child makes GetComponent run on null and throw, and a missing
                // UI child fails in the same way.
                m_UICanvasTransform = UI.FindChild("Canvas").GetComponent<RectTransform>();
            }
            return m_UICanvasTransform;
        }
    }

    /// <summary>
    /// アクティブにする
    /// </summary>
    public void SetActive(bool active)
    {
        // Only the two child trees are toggled; this component's own GameObject stays active, so
        // Update keeps running.
        UI.gameObject.SetActive(active);
        GameMain.gameObject.SetActive(active);
    }


    /// <summary>
    /// 現在のシーンかどうか
    /// </summary>
    public bool CheckScene()
    {
        // getNowScene is called twice; the first call only guards against there being no current
        // scene yet.
        if (Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene() == null)
        {
            return false;
        }
        // Scenes are matched by mSceneName, so two different instances with the same name both
        // return true.
        if (Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName == this.mSceneName)
        {
            return true;
        }
        return false;
    }
    #endregion
}
