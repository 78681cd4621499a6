using Core.Base;
using UnityEngine;
using Xunit;

public class SingletonTests
{
    [Fact]
    public void SingletonKeepsTheFirstInstanceAndDestroysLaterCopies()
    {
        var first = CachedMonoSingleton<HideAndroidButtons>.instance;
        Assert.Same(first, CachedMonoSingleton<HideAndroidButtons>.instance);
        Assert.Equal("Singleton", first.transform.parent.name);

        var copy = new GameObject("copy", typeof(HideAndroidButtons));
        Assert.True(copy == null);
        Assert.Same(first, CachedMonoSingleton<HideAndroidButtons>.instance);
    }
}
