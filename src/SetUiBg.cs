/*
 * Runs the "uibg" scenario command, which changes the background image through a chosen reveal
 * effect. Command checks that a resource is given and that no still is playing, then loads the
 * sprite asynchronously. It copies the NextBG image into NowBG so the old picture stays behind,
 * puts the new sprite on NextBG and hands it to one Type_ method by the parsed type. isEnd stays
 * false from the checks until that method finishes its reveal, so completion can come frames
 * later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Base;
using UnityEngine.UI;
using Core.Extension;
using UniRx;

/// <summary>
/// 背景設定
/// </summary>
public class SetUiBg : ICommand, IPreCommand
{
	/// <summary>
	/// Parsed from the type parameter, which defaults to NONE; the names must match exactly for
	/// StringToEnum.
	/// </summary>
	private enum eUIBGTag
	{
		/// <summary>
		/// Sets the final alpha at once with no animation.
		/// </summary>
		NONE,
		/// <summary>
		/// Fades in over time to the alpha parameter.
		/// </summary>
		FADE,
		RADIAL360,//上下左右からマスクされるようにワイプが行われます
		HORISONTAL,//左右から、開くように画像が表示されます。
		VERTIAL,//上下から、開くように画像が表示されます。
	}

	/// <summary>
	/// 終了したかどうか
	/// </summary>
	private bool isEnd = true;

	public string Tag
	{
		get { return "uibg"; }
	}

	public bool IsEnd
	{
		get { return isEnd; }
	}

    public void PreCommand(Dictionary<string, string> command)
	{
	}

	public void Command(Dictionary<string, string> command)
	{
		//胸スチル中は動かさない
		isEnd = false;

        //表示用画像を設置する　時間を考慮するためにもUIでないとダメ
        string resource = CommandController.GetCommand("resource", command, string.Empty);
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(resource), "[uibg] resourceが指定されていません。", (bool Condition) =>
            {
                if (!Condition)
                    isEnd = true;
            });
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!CachedMonoSingleton<ScenarioManager>.instance.mStillFlag, "[uibg] スチル再生中に設定できません。", (bool Condition) => 
            {
                if (!Condition)
                    isEnd = true;
            });
        if (isEnd)
            return;
		// type defaults to NONE and time defaults to 1 second; time must parse as a float.
		string type = CommandController.GetCommand("type", command, eUIBGTag.NONE.ToString());
		string time = CommandController.GetCommand("time", command, "1");

		float l_time = Convert.ToSingle(time);
		eUIBGTag l_type = EnumExtension.StringToEnum<eUIBGTag>(type);

        //LoadAssetBundle.LoadSprite を利用
        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(resource, (Sprite bg) =>
            {
                Image nowbg = CachedMonoSingleton<ScenarioManager>.instance.UI.bg.NowBG;
                Image nextbg = CachedMonoSingleton<ScenarioManager>.instance.UI.bg.NextBG;
                // NowBG takes the current picture and tint so the previous background stays
                // visible under the reveal.
                nowbg.sprite = nextbg.sprite;
                nowbg.color = nextbg.color;

                //いったんNow を差し替えて調整する
                Image bg2 = CachedMonoSingleton<ScenarioManager>.instance.UI.bg.NextBG;
                bg2.sprite = bg;
                // Resets any leftover CrossFadeAlpha on NextBG to fully opaque at once, before the
                // new effect starts.
                bg2.CrossFadeAlpha(1f, 0, false);

                switch (l_type)
                {
                    case eUIBGTag.NONE:
                        Type_NONE(bg2,l_time, command);
                        break;
                    case eUIBGTag.FADE:
                        Type_FADE(bg2, l_time, command);
                        break;
                    case eUIBGTag.RADIAL360:
                        Type_RADIAL360(bg2, l_time, command);
                        break;
                    case eUIBGTag.HORISONTAL:
                        Type_HORISONTAL(bg2, l_time, command);
                        break;
                    case eUIBGTag.VERTIAL:
                        Type_VERTIAL(bg2, l_time, command);
                        break;
                }

            });
	}

	/// <summary>
	/// 指定した画像を返します。
	/// </summary>
	/// <param name="resourcesPath"> 使用する画像　Resources下のパスを指定</param>
	/// <param name="fileName"> 使用する画像のファイル名</param>
	private Sprite GetTexture2D(string resourcesPath, string fileName)
	{
		// Loads every sprite under resourcesPath and returns the one whose name equals fileName,
		// or null if none matches.
		Sprite[] textures = Resources.LoadAll<Sprite>(resourcesPath);
        Sprite spriteData = Array.Find<Sprite>(textures, sprite => sprite.name.Equals(fileName));

		return spriteData;
	}

	/// <summary>
	/// タイプ別 アルファで指定した値になるまで表示
	/// </summary>
	private void Type_NONE(Image img, float l_time, Dictionary<string, string> command)
	{
		string tmp = CommandController.GetCommand("alpha", command, "1");
		float alpha = Convert.ToSingle(tmp);
		img.type = Image.Type.Simple;
		// The tint alpha comes from the alpha parameter (default 1), and the command finishes in
		// the same call.
		img.color = new Color(1, 1, 1, alpha);
		isEnd = true;
	}

	/// <summary>
	/// タイプ別 フェードイン アルファ指定で時間指定をすれば使用可能
	/// </summary>
	private void Type_FADE(Image img, float l_time, Dictionary<string, string> command)
	{
		string tmp = CommandController.GetCommand("alpha", command, "1");
		float alpha = Convert.ToSingle(tmp);
		img.type = Image.Type.Simple;
		img.color = new Color(1, 1, 1, alpha);

		if (l_time > 0)
		{
			// CrossFadeAlpha multiplies the tint alpha, so going 0→1 over l_time ends at the alpha
			// parameter.
			img.CrossFadeAlpha(0, 0, false);//前回の余波を打ち消すために処理
			img.CrossFadeAlpha(1, l_time, true);//指定したアルファ値になるまで表示
			// Completion is timed to match the fade, so isEnd turns true after l_time seconds.
			CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(
				l_time,
				() => 
					{
						isEnd = true;
					}));
		}
		else
			isEnd = true;
	}
	
	/// <summary>
	/// タイプ別 上下左右からマスクされるようにワイプが行われます
	/// </summary>
	private void Type_RADIAL360(Image img, float l_time, Dictionary<string, string> command)
	{
		string tmp = CommandController.GetCommand("origin", command, Image.Origin360.Bottom.ToString());
		// origin defaults to Bottom, and clockwise defaults to true and is parsed with
		// Convert.ToBoolean.
		Image.Origin360 Origin = EnumExtension.StringToEnum<Image.Origin360>(tmp);

		string tmp2 = CommandController.GetCommand("clockwise", command, "true");

		img.type = Image.Type.Filled;
		img.fillMethod = Image.FillMethod.Radial360;
		img.fillOrigin = (int)Origin;
		img.fillClockwise = Convert.ToBoolean(tmp2);
	    img.fillAmount = 0f;
        img.color = new Color(1, 1, 1, 1f);

        float par = 0f;
        float countTime = 0f;
        // Grows fillAmount linearly each frame. Example: with l_time 2, after 0.5s the fill is
        // 0.25; past l_time it is held at 1.
        var SetfillAmount = Observable.EveryUpdate().Subscribe(_ => 
        {
            countTime += Time.deltaTime;
            par = countTime / l_time;
            // With l_time 0 the division gives infinity or NaN, but countTime is above 0 after the
            // first frame, so par becomes 1 there.
            if (countTime > l_time)
                par = 1;

            img.fillAmount = par;
        });

        // A one-shot watcher: when par reaches 1 it pins the fill to 1, finishes the command and
        // stops the per-frame updater.
        Observable.EveryUpdate().Where(_ => par >= 1).Take(1).Subscribe(__ => 
        {
            img.fillAmount = 1;
            isEnd = true;
            SetfillAmount.Dispose();
        });
	}

	/// <summary>
	/// タイプ別 左右から、開くように画像が表示されます。
	/// </summary>
	private void Type_HORISONTAL(Image img, float l_time, Dictionary<string, string> command)
	{
		// origin defaults to Left; the fill runs horizontally with the same per-frame timing as
		// Type_RADIAL360.
		string tmp = CommandController.GetCommand("origin", command, Image.OriginHorizontal.Left.ToString());
		Image.OriginHorizontal Origin = EnumExtension.StringToEnum<Image.OriginHorizontal>(tmp);

		img.type = Image.Type.Filled;
		img.fillMethod = Image.FillMethod.Horizontal;
		img.fillOrigin = (int)Origin;
        img.fillAmount = 0f;
        img.color = new Color(1, 1, 1, 1f);

        float par = 0f;
        float countTime = 0f;
        var SetfillAmount = Observable.EveryUpdate().Subscribe(_ =>
        {
            countTime += Time.deltaTime;
            par = countTime / l_time;
            if (countTime > l_time)
                par = 1;

            img.fillAmount = par;
        });

        // Completes once the fill is full, then disposes the updater so it stops touching the
        // image.
        Observable.EveryUpdate().Where(_ => par >= 1).Take(1).Subscribe(__ =>
        {
            img.fillAmount = 1;
            isEnd = true;
            SetfillAmount.Dispose();
        });
	}

	/// <summary>
	/// タイプ別 上下から、開くように画像が表示されます。
	/// </summary>
	private void Type_VERTIAL(Image img, float l_time, Dictionary<string, string> command)
	{

		// origin defaults to Bottom; the fill runs vertically with the same per-frame timing as
		// Type_RADIAL360.
		string tmp = CommandController.GetCommand("origin", command, Image.OriginVertical.Bottom.ToString());
		Image.OriginVertical Origin = EnumExtension.StringToEnum<Image.OriginVertical>(tmp);

		img.type = Image.Type.Filled;
		img.fillMethod = Image.FillMethod.Vertical;
		img.fillOrigin = (int)Origin;
        img.fillAmount = 0f;
        img.color = new Color(1, 1, 1, 1f);

        float par = 0f;
        float countTime = 0f;
        var SetfillAmount = Observable.EveryUpdate().Subscribe(_ =>
        {
            countTime += Time.deltaTime;
            par = countTime / l_time;
            if (countTime > l_time)
                par = 1;

            img.fillAmount = par;
        });

        // Completes once the fill is full, then disposes the updater so it stops touching the
        // image.
        Observable.EveryUpdate().Where(_ => par >= 1).Take(1).Subscribe(__ =>
        {
            img.fillAmount = 1;
            isEnd = true;
            SetfillAmount.Dispose();
        });
	}
}
