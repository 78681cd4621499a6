/*
 * Builds the two closet avatars and the background sprite, and swaps which avatar stands in the
 * middle. Start places the female and male models at the main or side position according to
 * UserItemManager.StartMaleFlg. Both models arrive through asynchronous callbacks that set
 * FAvatarMakeFlg and MAvatarMakeFlg, so other code should check those flags before using
 * FemaleAvatar or MaleAvatar. Background changes keep NowBG as a string ID and store the previous
 * non-default background in RemoveBG. A caller reads that value with CheckRemove and clears it
 * with ResetRemove.
 */
using UnityEngine;
using Core.Scene;
using Core.Base;

public class ClosetAvatarFeildManager : MonoBehaviour
{
    /// <summary>
    /// This uniform scale is applied to both avatar models when they are created.
    /// </summary>
    const float AvatarSize = 0.54f;
    public GameObject AvatarBase;

    public UserItemManager ItemManager;
	GameObject AvatarBG;

    /// <summary>
    /// The female and male main positions are equal, so whichever avatar is in front lands on the
    /// same spot; SidePosition is to the right of it.
    /// </summary>
    Vector3 FMainPosition = new Vector3(-0.57f, 1, 0);   // 女装時、女装は中央
    Vector3 MMainPosition = new Vector3(-0.57f, 1, 0);   // 男装時、男装は中央
    Vector3 SidePosition = new Vector3(0.84f, 1, 0);    // 脇の位置
	public string NowBG;                          // 現在の背景ID
    public string DefaultBG;                      // 女装時の背景ID
    public bool EndFlg = false;                 // アバター初期コーディネート設定終了確認用

    public bool FAvatarMakeFlg = false;         // 女装モデル作成終了確認用
    public bool MAvatarMakeFlg = false;         // 男装モデル作成終了確認用
	public GameObject FemaleAvatar;             // 女装モデル
	public GameObject MaleAvatar;               // 男装モデル

    /// <summary>
    /// A value of 0 means there is no background to discard.
    /// </summary>
    int RemoveBG;                               // 破棄する背景のID

	closet_btn_changeavatar ChangeAvatar;		// アバター切り替え用ボタン取得用

	/// <summary>
	/// Scene読み込み後使うやつ
	/// </summary>
	void Start ()
	{
        Vector3 FStartPosition;
        Vector3 MStartPosition;
        ItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
		ChangeAvatar = GameObject.Find("Btn_ChangeAvatar").GetComponent<closet_btn_changeavatar>();
        // A male start puts the female model at the side and the male model in the middle;
        // otherwise the two are reversed.
        if (ItemManager.StartMaleFlg)
        {
            FStartPosition   = SidePosition;
            MStartPosition = MMainPosition;
        }
        else
        {
            FStartPosition  = FMainPosition;
            MStartPosition = SidePosition;
        }

        RemoveBG = 0;

		// The default background is the female default entry whose type equals BACKGROUBD_F
		// written as a string; its id becomes DefaultBG.
		DefaultBG = MonoSingleton<AvatarManager>.instance.GetFemaleDefalut().Find(item => item.type == (((int)UserStandResource.UserStandResourceData.DefaultType.BACKGROUBD_F).ToString())).id.ToString();

		AvatarBG = GameObject.Find("AvatarBG");

		// The first callback receives the female model; the second receives the saved background's
		// ID and sprite and applies them to AvatarBG and NowBG.
		MonoSingleton<AvatarManager>.instance.MyAvatarCoordinate((obj) =>
		{
			obj.transform.SetParent(AvatarBase.transform, false);
			obj.transform.localPosition = FStartPosition;
            obj.transform.localScale = Vector3.one * AvatarSize;

			FemaleAvatar = obj;
            FAvatarMakeFlg = true;
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();

			// 着せ替え用アイコン生成
			ChangeAvatar.MakeIconFemale();
        },
        (Id, Spr) =>
        {
            AvatarBG.GetComponent<SpriteRenderer>().sprite = Spr;
            NowBG = Id.ToString();
        }
        );

        // The male model gets no background callback; only the female coordinate sets the
        // background.
        MonoSingleton<AvatarManager>.instance.MainAvatarCoordinate((obj2) =>
        {
            obj2.transform.SetParent(AvatarBase.transform, false);
            obj2.transform.localPosition = MStartPosition;
            obj2.transform.localScale = Vector3.one * AvatarSize;

			MaleAvatar = obj2;
			MAvatarMakeFlg = true;
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();

            // 着せ替え用アイコン生成
            ChangeAvatar.MakeIconMale();
        });
	}

    // ======================================================================================== //
    //                               背　景　の　設　定　系　統　処　理　始　ま　り　                //
    // ---------------------------------------------------------------------------------------- //

    /// <summary>
    /// 背景設定処理
    /// </summary>
    /// <param name="Id">ItemまたはDefaultID</param>
    /// <param name="EndAction">背景読み込み終了時の処理</param>
    public void SetAvatarBG(int Id, System.Action EndAction = null)
    {
        // Records the outgoing background for removal unless it is the default. For example, with
        // NowBG "1203", DefaultBG "1000" and a call of SetAvatarBG(1500), RemoveBG becomes 1203
        // and NowBG becomes "1500". NowBG must hold digits here because of int.Parse.
        if (NowBG != DefaultBG)
        {
            RemoveBG = int.Parse(NowBG);
        }

		NowBG = Id.ToString();
		
		// EndAction runs only after the sprite has loaded and been applied, not when this method
		// returns.
		CachedMonoSingleton< LoadAssetBundle >.instance.LoadSprite(NowBG, (spr) =>
		{
            AvatarBG.GetComponent<SpriteRenderer>().sprite = spr; 
            if (EndAction != null)
            {
                EndAction();
            }
        });
    }

    /// <summary>
    /// 破棄する背景のIDを取得
    /// </summary>
    /// <returns></returns>
    public int CheckRemove()
    {
        return RemoveBG;
    }

    /// <summary>
    /// 破棄する背景のIDをリセット
    /// </summary>
    public void ResetRemove()
    {
        RemoveBG = 0;
    }

    /// <summary>
    /// 背景削除
    /// </summary>
    public void RemoveAvatarBG()
    {
        // NowBG switches to the default before the sprite loads, and RemoveBG is left unchanged.
        NowBG = DefaultBG;
		CachedMonoSingleton< LoadAssetBundle >.instance.LoadSprite(DefaultBG, (spr) =>
		{
			AvatarBG.GetComponent<SpriteRenderer>().sprite = spr;
		});
    }

    // ---------------------------------------------------------------------------------------- //
    //                                 背　景　の　設　定　系　統　処　理　終　り　                 //
    // ======================================================================================== //

    /// <summary>
    /// 着せ替え対象アバターの位置を切り替える。
    /// </summary>
    /// <param name="Type">着せ替え場所を指定</param>
    public void SwitchAvatar(closet_btn_changeavatar.ShowAvatarType Type)
    {
        // 女装状態
        if (Type == closet_btn_changeavatar.ShowAvatarType.Female)
        {
            MaleAvatar.transform.localPosition     = SidePosition;     // 中央→脇
            FemaleAvatar.transform.localPosition = FMainPosition;    // 脇→中央
        }
        // 男装状態
        else
        {
            FemaleAvatar.transform.localPosition = SidePosition;     // 中央→脇
            MaleAvatar.transform.localPosition   = MMainPosition;    // 脇→中央
        }
        // Every call negates the x scale of both models, so their facing alternates and two calls
        // restore it.
        Vector3 Scale;
        Scale = MaleAvatar.transform.localScale;
        Scale.x = Scale.x * -1;
        MaleAvatar.transform.localScale = Scale;

        Scale = FemaleAvatar.transform.localScale;
        Scale.x = Scale.x * -1;
        FemaleAvatar.transform.localScale = Scale;
    }

    public GameObject GetNowAvatar()
    {
        // Any type other than Female returns the male model.
        if (ChangeAvatar.NowAvatar == closet_btn_changeavatar.ShowAvatarType.Female)
        {
            return FemaleAvatar;
        }
        else
        {
            return MaleAvatar;
        }
    }

	public closet_btn_changeavatar.ShowAvatarType NOW_AVATAR_TYPE
	{
		get{ return ChangeAvatar.NowAvatar; }
	}
}
