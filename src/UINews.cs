/*
 * Expands and collapses one news entry by tweening its LayoutElement minHeight between MIN_HEIGHT
 * and MAX_HEIGHT over 0.1 s, tracked by a four-state machine. OnTapButton opens or closes the
 * entry, each tween feeds UpdateHandler, and CompleteHandler moves Opening to Open and Closeing to
 * Close. Opening also repositions the list on the entry, hands scrolling from the outer list to
 * the entry's detail area, and adds an invisible close button that closing destroys.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINews : MonoBehaviour {

	private LayoutElement m_lauoutElement;
	/// <summary>
	/// Fetched once on first access and cached.
	/// </summary>
	private LayoutElement lauoutElement{
		get{
			if(this.m_lauoutElement == null)
			{
				this.m_lauoutElement = this.GetComponent<LayoutElement>();
			}
			return this.m_lauoutElement;
		}
	}
	public UINewsTop newsMain;
	private const float	_TWEEN_TIME	= 0.1f;

	public	float	MIN_HEIGHT	= 100;
	public	float	MAX_HEIGHT	= 300;

	public GameObject button;
	public GameObject mainScroll;
	public GameObject scrollObject;
	public GameObject scrollBar;
	private GameObject btn;
	public int IsOpen;
	public int IsClose;
	public float CLOSE_HEIGHT;
	private enum eButtonState {
		Close = 0,
		Opening,
		Open,
		Closeing,
	}
	private State<eButtonState>	ButtonState = new State<eButtonState>();
	void Start () {
		this.ButtonState.SetState(eButtonState.Close);
		this.lauoutElement.minHeight = MIN_HEIGHT;
	}

	public void OnTapButton()
	{
		// Taps during Opening or Closeing match no case and are ignored.
		switch ( this.ButtonState.NowState )
		{
		case eButtonState.Open:
			this.CloseButton();
			this.transform.FindChild ("Item/Detail").GetComponent<Mask>().enabled = false;
			this.mainScroll.transform.GetComponent<ScrollRect>().enabled = true;
			break;
		case eButtonState.Close:
			this.OpenButton();
			// Moves the parent so this entry sits near the top: an entry at y = -400 puts the
			// parent at 400 - 100 = 300.
			this.transform.parent.transform.GetComponent<RectTransform>().localPosition = new Vector2(0,this.transform.GetComponent<RectTransform>().localPosition.y * -1 - 100);

			Debug.Log(this.transform.GetComponent<RectTransform>().localPosition.y * -1);
			this.transform.FindChild ("Item/Detail").GetComponent<Mask>().enabled = true;
			this.mainScroll.transform.GetComponent<ScrollRect>().enabled = false;
			// Detail content under 700 high gets neither inner scrolling nor a scrollbar.
			if(this.scrollObject.transform.GetComponent<UINewsScrollObject>().ContentHeight <700){
				this.transform.FindChild ("Item/Detail").GetComponent<ScrollRect>().enabled = false;
				this.scrollBar.SetActive(false);
			}else{
				this.transform.FindChild ("Item/Detail").GetComponent<ScrollRect>().enabled = true;
				this.scrollBar.SetActive(true);
			}
			break;
		}
	}

	private void CloseButton()
	{
		if ( this.ButtonState.NowState != eButtonState.Open ) return;
		
		this.ButtonState.SetState(eButtonState.Closeing);

		iTween.ValueTo(this.gameObject, iTween.Hash(
			 "from"			, MAX_HEIGHT
			,"to"			, MIN_HEIGHT
			,"time"			, _TWEEN_TIME
			, "onupdate"	, "UpdateHandler"
			, "onupdatetarget " 	, this.gameObject
			,"oncomplete"	, "CompleteHandler"
			,"oncompletetarget "	, this.gameObject
		));
		// Removes the close button clone made by OpenButton.
		Destroy(this.btn.gameObject);
	}

	private void OpenButton()
	{
		if ( this.ButtonState.NowState != eButtonState.Close ) return; 
		
		this.ButtonState.SetState(eButtonState.Opening);
		
		iTween.ValueTo(this.gameObject, iTween.Hash(
			 "from"			, MIN_HEIGHT
			,"to"			, MAX_HEIGHT
			,"time"			, _TWEEN_TIME
			, "onupdate"	, "UpdateHandler"
			, "onupdatetarget " 	, this.gameObject
			,"oncomplete"	, "CompleteHandler"
			,"oncompletetarget "	, this.gameObject
		));
		this.IsOpen = 1;
		// The clone sits under newsMain's close child with an alpha of zero, so it is invisible.
		this.btn = Instantiate(this.button)as GameObject;
		btn.transform.SetParent(this.newsMain.transform.FindChild("close").gameObject.transform);
		btn.transform.localScale = new Vector3(0.25f,0.5f,1.0f);
		btn.transform.localPosition = new Vector2(0,0);

		btn.transform.GetComponent<Image>().color = new Color(0,0,0,0);
	}

	public void RetryViev()
	{
		// Resets the detail scrollbar's value to 1.
		this.gameObject.transform.FindChild("Item/Detail/Scrollbar").GetComponent<Scrollbar>().value = 1;
	}

	private void UpdateHandler(float value)
	{
		this.lauoutElement.minHeight = value;
	}
	
	private void CompleteHandler()
	{
		switch ( this.ButtonState.NowState )
		{
		case eButtonState.Opening:	this.ButtonState.SetState(eButtonState.Open);	break;
		case eButtonState.Closeing:	this.ButtonState.SetState(eButtonState.Close);	break;
		// A completion while in Close or Open means a tween ended outside the expected states, and
		// it is only logged.
		default:					Debug.LogError("OptionButton State Error.");	break;
		}
	}
}
