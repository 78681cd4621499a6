namespace Core.Base
{
	/// <summary>
	/// CachedMonoSingletonの別名. 同じ型Tなら同じインスタンスを返す.
	/// </summary>
	public abstract class MonoSingleton<T> : CachedMonoSingleton<T> where T : CachedMonoSingleton<T>
	{
	}
}
