/*
 * Tracks the current and previous value of an enum as ints, stepping in numeric order from 0 and
 * converting back with Enum.ToObject, so it suits enums numbered 0, 1, 2 and so on without gaps.
 */
using Core.Extension;
using System;

/// <summary>
/// 状態管理クラス
/// </summary>
public class State<TEnum> where TEnum : struct
{
	private int m_State;
	private int m_PrevState;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public State ()
	{
		this.Reset ();
	}

	/// <summary>
	/// 現在の状態取得
	/// </summary>
	public TEnum NowState {
		get{ return (TEnum)Enum.ToObject (typeof(TEnum), m_State); }
	}

	/// <summary>
	/// 前の状態取得
	/// </summary>
	public TEnum PrevState {
		get{ return (TEnum)Enum.ToObject (typeof(TEnum), m_PrevState); }
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset ()
	{
		this.m_State = 0;
		this.m_PrevState = 0;
	}

	/// <summary>
	/// 次の状態を実行
	/// </summary>
	public bool NextState ()
	{
		this.m_PrevState = this.m_State;
		this.m_State ++;
		// If GetEnumNum returns 3, state 2 steps to 3, wraps to 0 and returns true, while
		// PrevState keeps 2.
		if (this.m_State >= EnumExtension.GetEnumNum<TEnum> ()) {
			this.m_State = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 前に入ってた状態に戻す
	/// </summary>
	public void SetPrevState ()
	{
		// Swaps current and previous, so a second call undoes the first.
		int temp = this.m_PrevState;
		this.m_PrevState = this.m_State;
		this.m_State = temp;
	}

	/// <summary>
	/// 状態設定
	/// </summary>
	/// <param name="state">State.</param>
	public void SetState(TEnum state)
	{
		this.m_PrevState = this.m_State;
		this.m_State = Convert.ToInt32(state);
	}
}
