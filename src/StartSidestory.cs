/*
 * Starts a side story from the story scene and stays open until play returns to the story scene.
 * Command first checks the two required resources and stores the side-story settings on
 * ScenarioManager. It then chains scene-watching streams: wait in the story scene, switch to the
 * side-story scene, wait for that scene to come up, and then wait for the story scene again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UniRx;
using Core.Scene;

public class StartSidestory : ICommand, IPreCommand {
	
	bool isEnd = true;
	public string Tag{
		get{ return "startsidestory"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
	}
	
	public void Command(Dictionary<string, string> command){
		isEnd = false;
		string id = CommandController.GetCommand ("id", command, "1");
		string chara = CommandController.GetCommand ("chararesource", command, string.Empty);
		string x = CommandController.GetCommand ("x", command, "1");
		string y = CommandController.GetCommand ("y", command, "1");
		string scale = CommandController.GetCommand ("scale", command, "1");

		string sideMask = CommandController.GetCommand ("sidemaskresource", command, string.Empty);
		string face = CommandController.GetCommand ("face", command, "0");
		string seResource = CommandController.GetCommand ("seresource", command, string.Empty);

		ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(chara), "[startsidestory]chararesource未定義", delegate(bool cond) {});
		ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(sideMask), "[startsidestory]sidemaskresource未定義", delegate(bool cond) {});
		// The two checks above only report the problem, so this early return is what ends the
		// command when either resource is missing.
		if(string.IsNullOrEmpty(chara)||string.IsNullOrEmpty(sideMask))
		{
			isEnd = true;
			return;
		}
		// id, x, y and scale each default to 1, and Convert throws FormatException on text that is
		// not a number.
		int fEid = System.Convert.ToInt32 (id);
		float fx = System.Convert.ToSingle (x);
		float fy = System.Convert.ToSingle (y);
		float fscale = System.Convert.ToSingle (scale);
		ScenarioManager.instance.UseSideStoryData = new ScenarioManager.SideStoryData(fEid,
		                                                                              chara, 
		                                                     
		                                                     new Vector3(fx,fy,0),
		                                                     fscale,
		                                                     sideMask,
		                                                     face,
		                                                     seResource);


		// Each stream here is cold, so every Subscribe starts its own per-frame poll, and Skip(1)
		// drops the first matching frame counted from that subscription.
		IObservable<string> StoryEnd = Observable
			.EveryUpdate()
				.Where(_ => SceneManager.instance.getNowScene() != null)
				.Select(_ => SceneManager.instance.getNowScene().mSceneName)
				.Where (a => a == "04_Story")
				.Skip (1);

		IObservable<string> SideStoryStart = Observable
			.EveryUpdate()
				.Where(_ => SceneManager.instance.getNowScene() != null)
				.Select(_ => SceneManager.instance.getNowScene().mSceneName)
				.Where (a => a == "04_StorySidestory");

		IObservable<long> endChangeScene = Observable
			.EveryUpdate()
				.Where (_ => ChangeSceneManager.instance.IsUse == false)
				.Skip (1);


		// Zip pairs items by their order, not by frame: the nth story-scene frame is joined with
		// the nth frame where the scene changer is not in use, so a pair can combine frames seen
		// at different times.
		IObservable<ValuePair<string, long>> StoryAsObservable =
			Observable.Zip (StoryEnd,
			                endChangeScene,
			                (p1, p2) => new ValuePair<string, long> (p1, p2));

		IObservable<ValuePair<string, long>> SideStoryAsObservable =
			Observable.Zip (SideStoryStart,
			                endChangeScene,
			                (p1, p2) => new ValuePair<string, long> (p1, p2));


		StoryAsObservable
			.Take (1)
				.Subscribe (_ => {

					SceneManager.instance.ChangeScene(SceneList.eScene._StorySidestory, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentStack, true);

					SideStoryAsObservable
						.Take (1)
							.Subscribe (__ =>{
									// Subscribing to StoryAsObservable again after the side story
									// has started waits for a fresh return to the story scene, and
									// only that sets isEnd on this path.
									StoryAsObservable.Take(1)
										.Subscribe(___ =>{
											isEnd = true;
										});
							});
				});
	}
}
