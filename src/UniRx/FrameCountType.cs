namespace UniRx {
	/// <summary>
	/// FrameCountType for Observable.EveryFrameCount/TimerFrame/etc FrameCount operators.
	/// </summary>
	public enum FrameCountType
	{
		/// <summary>using Time.frameCount.</summary>
		Update,
		/// <summary>using Time.fixedFrameCount.</summary>
		FixedUpdate,
		/// <summary>using Time.fixedFrameCount. WaitForEndOfFrame is PhaseFrame is not changed.
		/// Please note that the period on EndOfFrame is not guaranteed period.</summary>
		EndOfFrame,
	}
}
