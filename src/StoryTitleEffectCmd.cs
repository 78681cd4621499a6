/*
 * Handles the title command. It instantiates the title-effect prefab, fills it with chapter and
 * two title strings, and attaches it under the UI title root with zeroed position, size and
 * anchoring. It stays hidden until ScenarioManager reports initialisation finished and
 * ChangeSceneManager is not in use. end is false until that frame, so the controller waits for the
 * effect to appear.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using UniRx;
using System;

public class StoryTitleEffectCmd : ICommand ,IPreCommand
{
	/// <summary>
	/// StoryTitleEffectCloseCmd looks the instance up by this same child name.
	/// </summary>
	public const string TITLE_EFFECT = "TITLE_EFFECT";
	
	public string Tag
	{
		get {
			return "title";
		}
	}

	public void PreCommand(Dictionary<string, string> command)
	{
		
	}

	bool end = true;

	public void Command(Dictionary<string, string> command)
	{
		end = false;

		string chapter = CommandController.GetCommand("chapter", command);
		string title1 = CommandController.GetCommand("title1", command);
		string title2 = CommandController.GetCommand("title2", command);

		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(
			!string.IsNullOrEmpty(chapter),
			"@title chapter is Empty.",
			Condition => {
			// A failed chapter check only sets end; the code below still runs with the empty
			// chapter.
			if (!Condition) {
				end = true;
			}
		});

		StoryTitleEffect ste = (StoryTitleEffect)UnityEngine.Object.Instantiate(CachedMonoSingleton<ScenarioManager>.instance.prefab.TitleEffect);
		ste.name = TITLE_EFFECT;
		ste.gameObject.SetActive(false);
		ste.Set(chapter, title1, title2);

		ste.gameObject.transform.SetParent(CachedMonoSingleton<ScenarioManager>.instance.UI.Title);
		ste.transform.localPosition = Vector3.zero;
		ste.transform.localScale = Vector3.one;

		RectTransform rect = ste.GetComponent<RectTransform>();
		// A zero sizeDelta makes the rect exactly the size spanned by its anchors, and a zero
		// anchoredPosition centres it on them.
		rect.sizeDelta = Vector2.zero;
		rect.anchoredPosition = Vector2.zero;

		// Checked every frame; Take(1) ends the subscription after the first frame where both
		// conditions hold, then the effect is shown and the command ends.
		Observable.EveryUpdate().Where(_ => CachedMonoSingleton<ScenarioManager>.instance.IsInitEnd && Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.IsUse == false).Take(1).Subscribe(_ => {
			end = true;
			ste.gameObject.SetActive(true);
		});
	}
	public bool IsEnd
	{
		get {
			return end;
		}
	}
}
