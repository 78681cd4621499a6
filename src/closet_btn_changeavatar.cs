/*
 * Toggle button that switches the closet between the female and the male avatar. After OnClick or
 * WaitMakeIcon, the button image and the face image show the avatar that is not displayed: with
 * NowAvatar Female they show MaleBtn and FaceMale. OnClick flips both images and NowAvatar, then
 * tells ClosetAvatarFeildManager. Start picks the first avatar from StartMaleFlg, and
 * MakeIconFemale and MakeIconMale capture the two face sprites. The Avatar image is assigned only
 * in MakeIconMale, so that method must run before OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class closet_btn_changeavatar : MonoBehaviour {

    public enum ShowAvatarType
    {
        None,
        Female,
        Male
    }

    private GameObject AvatarField;

    private Image Btn_Avatar;
    private Image Avatar;

    private UserItemManager ItemManager;

    public Sprite FemaleBtn;
    private Sprite FaceFemale;

    public Sprite MaleBtn;
    private Sprite FaceMale;

    public ShowAvatarType NowAvatar;

    /// <summary>
    /// Each flag is set once its face sprite has been captured.
    /// </summary>
    public bool FEndFlg = false;
    public bool MEndFlg = false;


    public void OnClick()
    {
        ItemManager.MainAction(() =>
        {
            if (NowAvatar == ShowAvatarType.Female)
            {
                Btn_Avatar.sprite = FemaleBtn;
                Avatar.sprite = FaceFemale;
                NowAvatar = ShowAvatarType.Male;
            }
            else
            {
                Btn_Avatar.sprite = MaleBtn;
                Avatar.sprite = FaceMale;
                NowAvatar = ShowAvatarType.Female;
            }

            AvatarField.GetComponent<ClosetAvatarFeildManager>().SwitchAvatar(NowAvatar);

            return;
        });
    }

    // Use this for initialization
    void Start () {

        ItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();

        AvatarField = GameObject.Find("AvatarFieldBase");

        Btn_Avatar = transform.GetComponent<Image>();

        if (ItemManager.StartMaleFlg)
        {
            NowAvatar = ShowAvatarType.Male;
        }
        else
        {
            NowAvatar = ShowAvatarType.Female;
        }        

    }

    /// <summary>
    /// Applies the sprites for the current NowAvatar once the male face has loaded; when the male
    /// avatar is displayed it uses FaceFemale, which stays null unless MakeIconFemale ran first.
    /// </summary>
    private void WaitMakeIcon()
    {
        if (NowAvatar == ShowAvatarType.Male)
        {
            Btn_Avatar.sprite = FemaleBtn;
            Avatar.sprite = FaceFemale;
        }

        if (NowAvatar == ShowAvatarType.Female)
        {
            Btn_Avatar.sprite = MaleBtn;
            Avatar.sprite = FaceMale;
        }
    }

    public void MakeIconFemale()
    {
        // Reuses the sprite already shown in the header icon instead of loading a new one.
        Transform Icon = GameObject.Find("UIHeader(Clone)").transform.FindChild("IconBase/Mask/Icon");
        FaceFemale = Icon.GetComponent<Image>().sprite;
        FEndFlg = true;
    }

    public void MakeIconMale()
    {
        GameObject AvatarBase = GameObject.Find("AvatarColor");
        Avatar = AvatarBase.transform.FindChild("Avatar").GetComponent<Image>();

        MonoSingleton<AvatarManager>.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.male, (Sprite spr) =>
        {
            FaceMale = spr;
            MEndFlg = true;
            WaitMakeIcon();
        });        
    }
}
