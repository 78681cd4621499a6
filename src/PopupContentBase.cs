using UnityEngine;
using System;
using Core.Base;

/// <summary>
/// ポップアップのパーツの内の少しを切り出したコンテントに対して、
/// 適応するべき枠の高さを教えてあげるための処理をラップする
/// </summary>
public abstract class PopupContentBase : CachedMonoBehaviour{

	/// <summary>
	/// コンテント自体の高さを返す
	/// </summary>
	/// <value>The height of the content.</value>
	public abstract float ContentHeight{get;}
	
	/// <summary>
	/// ポップアップ表示が閉じる時に、コンテントが返す情報
	/// </summary>
	/// <returns>The close.</returns>
	public virtual System.Object OnClose(){return null;}
}
