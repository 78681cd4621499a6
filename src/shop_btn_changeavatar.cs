/*
 * Switches the shop's avatar preview between female and male with one button. It swaps the button
 * sprite and face icon, then passes the new type to ShopAvatarFeildManager. The face sprites come
 * from MakeIconFemale, which copies the header icon, and MakeIconMale, which loads the male face
 * asynchronously and also looks up the Avatar image. ChangeAvatar uses Avatar and both faces, so
 * both methods need to have finished first; FEndFlg and MEndFlg mark each one as done.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;


public class shop_btn_changeavatar : MonoBehaviour {
	public enum ShowAvatarType{
		Female =0,
		Male
	}

	private ShopAvatarFeildManager AvatarField;
	private Image Btn_Avatar;
	private Image Avatar;
	public Sprite FemaleBtn;
	private Sprite FaceFemale;
	public Sprite MaleBtn;
	private Sprite FaceMale;
	public ShowAvatarType NowAvatar;
	public bool EndFlg;
	public bool FEndFlg;
	public bool MEndFlg;
	public bool TurnNowFlg;
	public ShopAvatarTryonManager TryManager;
	private ShopItemManager ShopItemManager;

	public void OnClick(){
		ShopItemManager.MainAction (() => {
			ChangeAvatar ();
		});
	}

	private void ChangeAvatar(){

        // If TryManager refuses the switch, the pending action is released with ActionOk and
        // nothing changes.
        if (!TryManager.ChangeCheck()) {
			ShopItemManager.ActionOk();
			Debug.Log("TryManager.ChangeCheck () == false");
			return;
		}
		TurnNowFlg = true;
		// Each branch shows the sprites of the type being left: while male is displayed the button
		// shows the female sprites, and the reverse.
		if (NowAvatar == ShowAvatarType.Female) {
			Btn_Avatar.sprite = FemaleBtn;
			Avatar.sprite = FaceFemale;
			NowAvatar = ShowAvatarType.Male;
		} else {
			Btn_Avatar.sprite = MaleBtn;
			Avatar.sprite = FaceMale;
			NowAvatar = ShowAvatarType.Female;
		}
		AvatarField.SwitchAvatar (NowAvatar);
		TurnNowFlg = false;

	}
	
	private void Start(){
		ShopItemManager = GameObject.Find ("ItemManager").GetComponent<ShopItemManager> ();
		AvatarField = GameObject.Find ("AvatarFieldBase").GetComponent<ShopAvatarFeildManager> ();
		Btn_Avatar = transform.GetComponent<Image> ();
	}

    public void MakeIconFemale()
    {
        Transform IconBaseTransform = GameObject.Find("UIHeader(Clone)").transform.FindChild("IconBase/Mask/Icon");
        FaceFemale = IconBaseTransform.GetComponent<Image>().sprite;
        Debug.Log(IconBaseTransform.GetComponent<Image>().sprite);
        FEndFlg = true;
    }

    public void MakeIconMale()
    {

        GameObject ImageAvator = GameObject.Find("AvatarColor");
        Avatar = ImageAvator.transform.FindChild("Avatar").GetComponent<Image>();
        // The callback sets the male sprites, which matches the initial Female state under the
        // rule used in ChangeAvatar.
        AvatarManager.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.male, (Sprite spr) =>
        {
            FaceMale = spr;
            MEndFlg = true;
            Btn_Avatar.sprite = MaleBtn;
            Avatar.sprite = FaceMale;
        });
    }
    
}
