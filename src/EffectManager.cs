using UnityEngine;

/// <summary>
/// ガチャ演出のエフェクト管理. 各エフェクトの開始・停止・状態を EFFECT で指定して扱う.
/// </summary>
public class EffectManager : SingletonBase<EffectManager>
{
	public enum EFFECT
	{
		SPIRAL,		// 螺旋上昇
		ASSEMBLY,	// 集結
		BURSTS,		// 爆発
		FINISH,		// 終了
	}

	public Spiral _spiral;
	public gAssembly _assembly;
	public XffectControler _bursts;
	public XffectControler _finish;

	private XffectControler GetEffect(EFFECT type)
	{
		switch (type)
		{
		case EFFECT.SPIRAL:		return _spiral;
		case EFFECT.ASSEMBLY:	return _assembly;
		case EFFECT.BURSTS:		return _bursts;
		default:				return _finish;
		}
	}

	/// <summary>
	/// 全エフェクトを表示して初期状態に戻す.
	/// </summary>
	public void Reset()
	{
		foreach (EFFECT type in System.Enum.GetValues(typeof(EFFECT)))
		{
			XffectControler effect = GetEffect(type);
			effect.gameObject.SetActive(true);
			effect.Reset();
		}
	}

	public void StartEffectActive(EFFECT type)
	{
		GetEffect(type).StartEffect();
	}

	public void StopEffectActive(EFFECT type)
	{
		GetEffect(type).StopEffect();
	}

	public bool GetEffectActive(EFFECT type)
	{
		return GetEffect(type).ACTIVE;
	}

	/// <summary>
	/// 使い終わったエフェクトを止めて隠す. Resetでまた使える.
	/// </summary>
	public void ReleaseEffect(EFFECT type)
	{
		XffectControler effect = GetEffect(type);
		effect.StopEffect();
		effect.gameObject.SetActive(false);
	}
}
