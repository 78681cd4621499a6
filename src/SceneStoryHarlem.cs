/*
 * Shows the harem character prepared by ScenarioManager. Wait_Action loads the character and
 * places it under the Chara node with the stored scale, position and face. It then picks a speech
 * balloon and loads the bottom bar. After a delay, the first mouse press returns to the previous
 * scene. Removing or stacking the scene destroys the bottom bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;
using UniRx.Triggers;

public class SceneStoryHarlem : SceneBase
{
	public Image Ballon;
	public Sprite[] CharaBallon;
	private UIBottom mUIBottom = null;

	public override string mSceneName{get { return "04_StoryHarlem"; }}

	//呼び出し待機しているときに呼び出されます。終わったら true を self::mSceneWorker.contunue_flg に
	public override IEnumerator Wait_Action()
	{
		// Entry is accepted only when the previous scene key is _Story. Otherwise the code asserts
		// and the coroutine yields forever, so setup never finishes.
		if (CHash.Get<string>(chash_key.PREV_SCENE) != "_Story")
		{DebugCommon.ASSERT(false, "04_Story以外から呼ばれました。"); for (; ;) yield return 0; }
		var ctrl = Core.Base.CachedMonoSingleton<ScenarioManager>.instance;

		bool looop = true;
		var useHarlemData = ctrl.UseHarlemData;
		// Without harem data the coroutine also never completes.
		if(useHarlemData == null)
		{
			for (; ;) yield return 0;
		}
		Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(useHarlemData.charaId, (chara) =>
			{

                chara.transform.SetParent(GameMain.transform.FindChild("Chara"));
                chara.transform.localScale = Vector3.one * useHarlemData.scale;
				chara.transform.localPosition = useHarlemData.pos;
                chara.ChangeFace(useHarlemData.face);
				looop = false;


			},true);
		// Polls each frame until the load callback clears looop, so the balloon and the bottom bar
		// are set only after the character exists.
		while (looop) {yield return 0;}
		looop = true;

        
        // mainCharaId is 1-based: id 1 takes CharaBallon[0] and id 3 takes CharaBallon[2].
        Ballon.sprite = CharaBallon[(useHarlemData.mainCharaId - 1 )];
		this.mUIBottom = (UIBottom)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom,UIPartsManager.GrobalType.Normal,null);
		this.mUIBottom.SetText(BottomTextList.eBottomMesId.HarlemText);
		yield return 0;
	}

	//UpdateStart開始時に呼び出されるメソッド。 戻り値がtrueになったらUpdateActionに移行
	public override void UpdateStart_Action()
	{
		base.StartCoroutine(YieldFunction.WaitYieldFunction(2, () =>
            {
                // Take(1) means only the first press counts, so the scene change fires once.
                this.UpdateAsObservable().Where(_ => Input.GetMouseButtonDown(0)).Take(1).Subscribe(
                   _ =>
						{
							Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangePrevScene();
                        }
               );
            }));
	}

	//更新しているときに呼び出されます
	public override void Update_Action()
	{
	}

	//シーンが削除されるときの関数。戻り値がtrueになったら削除開始。(重ねて表示されている時に削除されます)
	public override IEnumerator Removeing_Action()
	{
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	//シーンがStackInするときに呼び出されます。
	public override IEnumerator StackIn_Action()
	{

		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	override public float GameMainSize_W{ get{ return 0.01f; } }   // 作業用シーンはUIを使わないので小さくしておく
	override public float GameMainSize_H{ get{ return 0.01f; } }   // 作業用シーンはUIを使わないので小さくしておく

}
