using UnityEngine;

/// <summary>
/// Bounces its GameObject up and down with iTween when _anim_type is JUMP. Start plays it
/// automatically unless the type is NONE. The ANIM flag reports whether StartAnimation was last
/// called after StopAnimation.
/// </summary>
public class ObjectAnimation : MonoBehaviour {
	
    #region 定数
    
    const float JUMP_RANGE = 40.0f;
    const float JUMP_TIME = 10.0f;
    const float JUMP_SPEED = 30.0f;
  
    #endregion
	
    #region 変数
    
    public float _anim_frame;
    public ANIMATON_TYPE _anim_type;
    /// <summary>
    /// The defaults come from the constants above; values set in the inspector override them and
    /// are what JumpRise passes to iTween.
    /// </summary>
    public float 	 JumpRange = JUMP_RANGE;
    public float 	 JumpTime  = JUMP_TIME;
    public float     JumpSpeed = JUMP_SPEED;
    public float 	 jump_height;
    
    bool m_Animation;
    #endregion
    
    #region

    // スタートアニメ再生中かどうか.
    public bool ANIM{get{ return m_Animation;}}
    
    #endregion

    #region ビルトインメソッド

    // Use this for initialization
    void Start () {
        m_Animation = false;
        if( _anim_type != ANIMATON_TYPE.NONE ) StartAnimation();
	}

    #endregion

    #region 再生

    public void StartAnimation()
    {
        // The flag is set before the switch, so it reads true even when the type plays nothing.
        m_Animation = true;

        switch( _anim_type )
        {
            case ANIMATON_TYPE.JUMP: JumpRise(); break;

           // 何もなし.
           default: return;
        }
    }

    public void StopAnimation()
    {
        // Only clears the flag that ANIM reports.
        m_Animation = false;
    }

    #endregion

    #region アニメーション

    //バウンド.
    private void JumpRise()
    {
        // MoveAdd with pingPong moves the object up by JumpRange and back again, repeating without
        // end.
        iTween.MoveAdd(this.gameObject, iTween.Hash("y", JumpRange, "time", JumpTime, "speed", JumpSpeed, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
    }
    #endregion

    #region enum
    public enum ANIMATON_TYPE
    {
        JUMP,       // ジャンプ.
       
        NONE,       // なし
        NUM
    }
    #endregion
}
