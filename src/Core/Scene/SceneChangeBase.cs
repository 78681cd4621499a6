/*
 * Abstract base for scene transition effects. St makes sure a RectTransform exists with unit
 * scale, and subclasses implement fade out, fade in and the per-frame loading display. The update
 * methods return true once their phase has finished.
 */
using UnityEngine;

namespace Core.Scene
{
	/// <summary>
	/// シーン切り替え演出の基底クラス.
	/// このクラスを継承してシーン切り替え演出を作る.
	/// </summary>
	public abstract class SceneChangeBase : MonoBehaviour
	{
		//
		// プロパティー.
		//
		public RectTransform rectTransform{get; private set;}
		
		//
		// メソッド.
		//
		public void St()
		{
			// Adds a RectTransform when the object lacks one, so rectTransform is never null after
			// St.
			rectTransform = gameObject.GetComponent< RectTransform >();
			if( rectTransform == null )
			rectTransform = gameObject.AddComponent< RectTransform >();
			rectTransform.localScale = Vector3.one;
		}

		public virtual void Init()
		{

		}
		
		// ロングウェイトモードにする
		public virtual void SetLongWaitMode()
		{
			
		}

		// ロードが終わった
		public virtual void SetFinishedMode()
		{

		}
		
		/// <summary>
		/// Returns false by default; subclasses can override it to report a suspended fade-in.
		/// </summary>
		public virtual bool IsSuspendFadeIn()
		{
			return false;
		}

		public abstract bool OutUpdate();

		public abstract bool InUpdate();
		
		public abstract void LoadingUpdate();
	}
}
