using System;
using Core.Base;
using UnityEngine;
using Xunit;

public class StoryTests
{
    static string Scene()
    {
        var s = CachedMonoSingleton<SceneManager>.instance.getNowScene();
        return s == null ? null : s.mSceneName;
    }

    // taps the story on until it leaves 04_Story (or the tap budget runs out)
    static void ReadToEnd(int taps = 200)
    {
        for (int i = 0; i < taps && Scene() == "04_Story"; i++)
        {
            Engine.Tap("nextCollider");
            Engine.RunFrames(30);
        }
    }

    [Fact]
    public void PrologueStoryPlaysToItsEnd()
    {
        TestGame.Boot();
        MonoSingleton<EpisodeManager>.instance.StartPrologue(Utiles.PROLOGUE_ID_01, false, false);
        Assert.True(TestGame.RunUntil(() => Scene() == "04_Story" && ScenarioManager.instance.IsInitEnd));
        Engine.RunFrames(60);
        Console.WriteLine(Engine.ScreenText());
        ReadToEnd();
        Assert.NotEqual("04_Story", Scene());
    }
}
