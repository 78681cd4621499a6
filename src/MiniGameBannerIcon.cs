    /*
     * A single banner in the event carousel: it loads the banner image for its event index and
     * forwards presses to the parent MiniGameBannerObject.
     */
    using UnityEngine;

/// <summary>
/// Miniイベントアイコン
/// </summary>
public class MiniGameBannerIcon : UnityEngine.EventSystems.UIBehaviour {

	#region member valuables
	public UnityEngine.UI.Image uiImage = null;
	
	private bool m_LoadFlag = false;
	public bool LOAD
	{
		get { return m_LoadFlag; }
	}
	private MiniGameBannerObject banner;
	private int nowCount = 0;

	#endregion
	
	#region MonoBehaviour functions
	
	protected override void Awake()
	{
		banner = GetComponentInParent<MiniGameBannerObject>();
	}
	
	public void UpdateItem(int count)
	{
		// LOAD turns false while the new image loads and becomes true in the callback, even when
		// the returned sprite is null.
		m_LoadFlag = false;
		
		nowCount = count;
		CIMstEvent _event = banner.GetEvent(nowCount);
		
		uiImage.sprite = null;
		// The sprite name is the event's resource name without ".unity3d", so "abc.unity3d" is
		// loaded as "abc".
		Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(_event.resource_name.Replace(".unity3d", string.Empty)
		                                                                   , (sprite) =>
		                                                                   {
			// The image is cleared just before loading, so until this callback runs the banner
			// shows no sprite.
			m_LoadFlag = true;
			uiImage.sprite    = sprite;
		}
		);
	}
	
	
	
	/// <summary>
	/// 押して呼ばれる
	/// </summary>
	public void PushAction () {
		banner.PushAction(nowCount);
	}
#endregion

}
