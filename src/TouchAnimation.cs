/*
 * Fades the alpha of the Image on this object from 1 toward 0 at Speed per second, optionally
 * applying the same alpha to Text components on direct children. When looping, alpha restarts at 1
 * after reaching 0; otherwise it stays at 0. CurrentCount starts at 0, so the first frame drops
 * below zero and then takes the loop or clamp path.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラのタッチ時のエフェクト(UI)
/// </summary>
public class TouchAnimation : MonoBehaviour
{
	/// <summary>
	/// 子供のテキストもフェードさせる？
	/// </summary>
	public bool SetChildText;
	/// <summary>
	/// ループさせるならtrue
	/// </summary>
	public bool IsLoop = true;
	/// <summary>
	/// 速度
	/// </summary>
	public float Speed = 1f;
	/// <summary>
	/// 焦点
	/// </summary>
	private float CurrentCount;
	/// <summary>
	/// 表示しているImage
	/// </summary>
	private Image NowImage;

	void Start()
	{
		this.NowImage = base.GetComponent<Image>();
	}

	void Update()
	{
		if (this.Speed < 0.001f)
		{
			this.Speed = 0.001f;
		}
		this.CurrentCount -= this.Speed * Time.deltaTime;
		if (this.CurrentCount < 0f)
		{
			if (this.IsLoop)
			{
				this.CurrentCount = 1f;
				// This frame skips the colour update, so the restart at 1 appears on the next
				// frame.
				return;
			}
			else
			{
				this.CurrentCount = 0f;
			}
		}

		NowImage.color = new Color(NowImage.color.r, NowImage.color.g, NowImage.color.b, CurrentCount);

		if (SetChildText == true)
		{
			int objCount = base.transform.childCount;
			for (int i = 0; i < objCount; i++)
			{
				var obj = base.transform.GetChild(i);
				var text = obj.GetComponent<Text>();
				if (text != null)
				{
					text.color = new Color(text.color.r, text.color.g, text.color.b, CurrentCount);
				}
			}
		}
	}
}
