using System.Collections;

/// <summary>
/// ガチャ演出シーン. 始まったらgSceneの演出を今回のガチャ結果で始める(戻りはgSceneがタップでガチャシーンへ).
/// </summary>
public class GachaEffectScene : SceneBase
{
	override public string mSceneName
	{
		get
		{
			return "09_Gacha_Effect";
		}
	}

	override public IEnumerator Wait_Action()
	{
		yield return 0;
	}

	override public void UpdateStart_Action()
	{
		FindObjectOfType<gScene>().Reset();
	}

	override public void Update_Action()
	{
	}

	override public IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	override public float GameMainSize_W
	{
		get { return 0.01f; }
	}

	override public float GameMainSize_H
	{
		get { return 0.01f; }
	}
}
