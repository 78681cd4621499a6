using System;
using Xunit;

public class SceneListTests
{
    [Fact]
    public void EveryScenePathMatchesItsEnumName()
    {
        var scenes = (SceneList.eScene[])Enum.GetValues(typeof(SceneList.eScene));
        Assert.Equal(SceneList.ScenePathTable.Length, scenes.Length);
        foreach (var scene in scenes)
            Assert.EndsWith(scene.ToString(), SceneList.GetScenePath(scene));
    }
}
