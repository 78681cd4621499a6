/*
 * Slides a message panel in and out along X with iTween and pages through messages held in a
 * DialRect. Add puts StoryMessage rows into its content, Show scrolls to the first row and slides
 * the panel in, and Next either moves on one row or, after the last, slides out and destroys every
 * row. Callbacks given to Show and to a closing Next run only after the 0.5 second slide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Core.Base;

public class StoryMessageManager : MonoBehaviour
{
	/// <summary>
	/// Panel X positions for open (-25) and closed (533); Y is 300 in both.
	/// </summary>
	private const float LINE_OPEN_POS_X = -25.0f;
	private const float LINE_OPEN_POS_Y = 300f;
	private const float LINE_CLOSE_POS_X = 533.0f;
	private const float LINE_CLOSE_POS_Y = 300f;
	private const float LINE_MOVE_TIME = 0.5f;

	private DialRect mDialRect;

	public StoryMessage PrefabStoryMessage;
	/// <summary>
	/// Set true when Show starts, cleared only after the closing slide finishes.
	/// </summary>
	private bool m_isShow = false;

	private void Awake()
	{
		mDialRect = GetComponent<DialRect>();
	}

	private void Start()
	{
		iTweenCommon.MoveTo(GetComponent<RectTransform>(), new Vector2(LINE_CLOSE_POS_X, LINE_OPEN_POS_Y), 0.1f, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
		
	}

	public void Add(Sprite face, string name, string message)
	{
		var item = Instantiate(PrefabStoryMessage) as StoryMessage;
		item.Set(face, name, message);
		item.transform.SetParent(mDialRect.content);
		item.transform.localScale = Vector3.one;
	}

	public void Show(System.Action act = null)
	{
		mDialRect.SetVerticalId(0, true);

		iTweenCommon.MoveTo(GetComponent<RectTransform>(), new Vector2(LINE_OPEN_POS_X, LINE_OPEN_POS_Y), LINE_MOVE_TIME, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
		
		m_isShow = true;
		
		StartCoroutine(YieldFunction.WaitYieldFunction(LINE_MOVE_TIME, () =>
		                                               {
			if (act != null)
			{
				act();
			}
		}));
	}

	public void Next(System.Action act = null)
	{
		if(mDialRect.IsLastVertical())
		{
			iTweenCommon.MoveTo(GetComponent<RectTransform>(), new Vector2(LINE_CLOSE_POS_X, LINE_OPEN_POS_Y), LINE_MOVE_TIME, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
			
			StartCoroutine(YieldFunction.WaitYieldFunction(LINE_MOVE_TIME, () =>
			                                               {
				m_isShow = false;
				for (int i = mDialRect.content.childCount - 1; i >= 0; --i)
				{
					GameObject.Destroy(mDialRect.content.GetChild(i).gameObject);
				}
				if (act != null) 
				{
					act();
				}
			}));
		}
		else
		{
			mDialRect.AddVerticalId(-1);
			if (act != null) 
			{
				act();
			}
		}
	}

	public bool isShow()
	{
		return m_isShow;
	}

}
