/// <summary>
/// Counts elapsed time toward a limit from deltas the caller feeds to Update; a paused timer
/// ignores deltas, and IsEnd reports whether the limit has been reached.
/// </summary>
public sealed class Timer
{
	private float m_time ;  //現在までの経過時間
	private float m_limit ; //最大の経過時間
	private bool m_pause ; 
	
	public Timer ()
	{
		// The default constructor leaves the limit at 0, so IsEnd is true until SetLimit raises
		// it.
		this.Reset();
	}
	
	public Timer(float limit)
	{
		this.Reset() ;
		this.SetLimit(limit);
	}
	
	/// <summary>
	/// 現在のタイマー値
	/// </summary>
	public float  Count
	{
		get { return m_time; }
	}

	/// <summary>
	/// 最大値
	/// </summary>
	public float Limit
	{
		get { return m_limit; }
	}
	
	public bool IsPause
	{
		get { return m_pause; }
	}

	/// <summary>
	/// 最大値設定
	/// </summary>
	/// <param name="limit">Limit.</param>
	public void SetLimit(float limit)
	{
		m_limit = limit ;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		// Only the elapsed time is cleared; the limit and the pause state are kept.
		m_time = 0.0f ;
	}

	/// <summary>
	/// アップデート
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public void Update(float deltaTime)
	{
		if(m_pause) {
			return ;
		}
		
		m_time += deltaTime;
		// Clamping holds Count at Limit, so it never overshoots and IsEnd stays true until Reset.
		if(m_time >= m_limit) {
			m_time = m_limit ;
		}
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void TimerPause()
	{
		m_pause = true ;
	}

	/// <summary>
	/// 一時停止から再開
	/// </summary>
	public void TimerResume()
	{
		m_pause = false ;
	}

	/// <summary>
	/// 終了
	/// </summary>
	public bool IsEnd()
	{
		if(m_time >= m_limit) {
			return true ;
		}
		return false ;
	}
}
