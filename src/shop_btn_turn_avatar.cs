/*
 * Mirrors the displayed avatar horizontally. Start takes the avatar field manager from the parent
 * object, choosing the closet or the shop avatar manager by scene name. OnClick asks that manager
 * for the current avatar and negates its x scale.
 */
using Core.Base;
using UnityEngine;

public class shop_btn_turn_avatar : MonoBehaviour
{
	private ClosetAvatarFeildManager CAvatarFieldManager;

	private ShopAvatarFeildManager SAvatarFieldManager;

	private void Start()
	{
		Transform transform = base.transform.parent;
		if (CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName == "15_closet")
		{
			this.CAvatarFieldManager = transform.GetComponent<ClosetAvatarFeildManager>();
		}
		if (CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName == "08_ShopAvatar")
		{
			this.SAvatarFieldManager = transform.GetComponent<ShopAvatarFeildManager>();
		}
	}

	public void OnClick()
	{
		GameObject gameObject = null;
		if (CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName == "15_closet")
		{
			gameObject = this.CAvatarFieldManager.GetNowAvatar();
		}
		if (CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName == "08_ShopAvatar")
		{
			gameObject = this.SAvatarFieldManager.GetNowAvatar();
		}
		// In any other scene no manager is set, gameObject stays null and the click does nothing.
		if (gameObject != null)
		{
			Vector3 localScale = gameObject.transform.localScale;
			// Negating x mirrors the avatar, and a second press restores it, e.g. 1 becomes -1 and
			// then 1 again.
			localScale.x *= -1f;
			gameObject.transform.localScale = localScale;
		}
	}
}
