// Global-namespace names of Core.Base's singletons, for the files that name them without "using Core.Base".
public abstract class MonoSingleton<T> : Core.Base.MonoSingleton<T> where T : Core.Base.CachedMonoSingleton<T>
{
}

public abstract class MonoBehaviourSingleton<T> : Core.Base.MonoSingleton<T> where T : Core.Base.CachedMonoSingleton<T>
{
}

public abstract class CachedMonoSingleton<T> : Core.Base.CachedMonoSingleton<T> where T : Core.Base.CachedMonoSingleton<T>
{
}
