// Before a scenario from an asset bundle starts: behind the long loading screen, downloads the asset bundles its commands name that are not on the device yet.
using System;
using System.Collections.Generic;
using System.IO;
using Core.Scene;

public class CheckScenario
{
    private readonly ScenarioManager m_Scenario;
    private readonly CommandController m_Command;

    public CheckScenario(ScenarioManager scenario, CommandController command)
    {
        m_Scenario = scenario;
        m_Command = command;
    }

    public void CheckAssetBundle(string fileName, Action dlEnd = null)
    {
        AssetBundleManager.instance.LoadScenario(fileName, text =>
        {
            List<string> loadFileList = new List<string>();
            foreach (string part in text.Split(new string[] { "@" }, StringSplitOptions.None))
            {
                string line = new StringReader("@" + part).ReadLine();
                if (line == null)
                {
                    continue;
                }
                int comment = line.IndexOf("//");
                if (comment != -1)
                {
                    line = line.Substring(0, comment);
                }
                Dictionary<string, string> command = m_Command.CommandAnalytics(line);
                if (!command.ContainsKey(ScenarioManager._ASSETBUNDLE_RESOURCE_TAG))
                {
                    continue;
                }
                string file = command[ScenarioManager._ASSETBUNDLE_RESOURCE_TAG] + ".unity3d";
                if (!loadFileList.Contains(file) && !ResourceManager.instance.CheckResource(file))
                {
                    loadFileList.Add(file);
                }
            }

            // the story's loading screen while its asset bundles are checked and downloaded, as Kaiseki shows it
            SceneAccessoryManager.Instance.ShowLongLoadingBar();
            Action end = () =>
            {
                SceneAccessoryManager.Instance.SetLongLoadingBarPar(1f);
                m_Scenario.StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () =>
                {
                    SceneAccessoryManager.Instance.HideLongLoadingBar();
                    if (dlEnd != null)
                    {
                        dlEnd();
                    }
                }));
            };
            if (loadFileList.Count > 0)
            {
                ResourceManager.instance.RequestSrvResources(m_Scenario, loadFileList, end, (now, max, prog) => SceneAccessoryManager.Instance.SetLongLoadingBarPar(prog));
            }
            else
            {
                end();
            }
        });
    }
}
