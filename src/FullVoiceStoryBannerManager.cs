/*
 * Shows a banner that opens the full voice story shop scene with a fade. The banner is shown only
 * when exactly one master event of type 33 with option 0 exists and its date range passes
 * Drasavio.Mathematics.CheckDate; otherwise it is left untouched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FullVoiceStoryBannerManager : MonoBehaviour
{
	public Button Banner;

	private void Start()
	{
		int eventId = this.GetEventId();
		if (eventId == 0)
		{
			return;
		}
		if (this.Banner == null)
		{
			return;
		}
		this.Banner.onClick.AddListener(delegate
		{
			Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopFullVoiceStory, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
		});
		this.Banner.gameObject.SetActive(true);
	}

	private int GetEventId()
	{
		List<CIMstEvent> masterEvent = DataControllerBase.GetMasterEvent(this, "type = " + 33 + " and option = " + 0);
		if (masterEvent == null)
		{
			return 0;
		}
		// Zero matches and two or more matches are both treated as no event. Because 0 is the
		// no-event value, an event whose id is 0 would also hide the banner.
		if (masterEvent.Count == 0 || masterEvent.Count >= 2)
		{
			return 0;
		}
		CIMstEvent cIMstEvent = new CIMstEvent();
		cIMstEvent = masterEvent[0];
		if (!Drasavio.Mathematics.CheckDate(cIMstEvent.date_from, cIMstEvent.date_to))
		{
			return 0;
		}
		return cIMstEvent.id;
	}
}
