/*
 * Popup entry that shows one item's image, name, trust points and rarity images.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaElement : PopupContentBase
{
	[SerializeField]
	public Text		_name_text;		//アイテム名
	[SerializeField]
	public	Image	_Image;			//画像
	[SerializeField]
	public	Text	_sence_point;	//信頼度ポイント
	[SerializeField]
	public	Image[]	_rearity_image;	//レア度

	public float Height = 250.0f;
	public override float ContentHeight { get { return Height;	} }

	public int GetRearityNum()
	{
		return _rearity_image.Length;
	}

	public void SetInfo( Sprite spr , string name , int sence )
	{
		// A null sprite leaves the previous image in place.
		if( _Image != null && spr != null )
		{
			_Image.sprite = spr;
		}
		
		_name_text.text = name;

		//Senceがあれば表示
		if( sence > 0 )
		{
			_sence_point.text = string.Format( "<color=#ffff00>{0}</color>" , sence.ToString() );
			_sence_point.transform.parent.gameObject.SetActive( true );
		}
		else
		{
			_sence_point.transform.parent.gameObject.SetActive( false );
		}
	}

	public void SetRearity( int number , Sprite spr )
	{
		// number must be below GetRearityNum.
		_rearity_image[ number ].sprite = spr;
	}
}
