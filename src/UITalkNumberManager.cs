/*
 * Shows a count clamped to 0 through 9999 with up to four digit images, using the same
 * game_num_{digit} sprite lookup and top-down place splitting as the short counter. It draws only
 * when SetCount is called: once from Start after all four digits are hidden, and then whenever
 * callers set a new value. SetCount hides all four images, then turns on the ones it needs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UITalkNumberManager : MonoBehaviour
{

	public Image place1;
	public Image place10;
	public Image place100;
	public Image place1k;

	public int count;

	public List<Sprite> sprite;

	string MyPageNum = "game_num_{0}";
	
	void Start()
	{
		this.place1.gameObject.SetActive(false);
		this.place10.gameObject.SetActive(false);
		this.place100.gameObject.SetActive(false);
		this.place1k.gameObject.SetActive(false);
		SetCount(count);
	}

	public void SetCount(int value){
			count = value;
			if (count > 9999) {
				count = 9999;
			}
			if (count < 0) {
				count = 0;
			}
			this.place1.gameObject.SetActive(false);
			this.place10.gameObject.SetActive(false);
			this.place100.gameObject.SetActive(false);
			this.place1k.gameObject.SetActive(false);
			
			
			
			if (count == 0) {
				this.place1.gameObject.SetActive (true);
				Set (0, this.place1);
			} else if (count < 10 && count != 0) {
				this.place1.gameObject.SetActive (true);
				Set (count, this.place1);
			} else {
				SetPlace10 (count);
			}
	}
	
	void SetPlace1(int num)
	{
		this.place1.gameObject.SetActive(true);
		Set(Mathf.FloorToInt((num / 10)), this.place10);
	}
	void SetPlace10(int num)
	{
		int lv_10 = Mathf.FloorToInt((num / 10));
		if (lv_10 >= 10)
		{
			SetPlace100(num);
			return;
		}
		this.place10.gameObject.SetActive(true);
		Set(Mathf.FloorToInt((num % 10)), this.place1);
		SetPlace1(num - Mathf.FloorToInt((num % 10)));
	}
	void SetPlace100(int num)
	{
		// Example 1204: this sees 12 hundreds and goes to SetPlace1k, which shows 1 and sends 204
		// back here. That gives 2, then 0 and 4 through SetPlace10 and SetPlace1.
		int lv_10 = Mathf.FloorToInt((num / 100));
		if (lv_10 >= 10)
		{
			SetPlace1k(num);
			return;
		}
		this.place100.gameObject.SetActive(true);
		Set(Mathf.FloorToInt((num / 100)), this.place100);
		SetPlace10(Mathf.FloorToInt((num % 100)));
	}
	
	void SetPlace1k(int num)
	{
		this.place1k.gameObject.SetActive(true);
		Set(Mathf.FloorToInt((num / 1000)), this.place1k);
		SetPlace100(Mathf.FloorToInt((num % 1000)));
	}

	void Set(int numm, Image image)
	{
		
		
		Sprite spr = sprite.Find(x => x.name == string.Format(MyPageNum,numm));

		image.sprite = spr;

	}
}
