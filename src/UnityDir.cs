// The app's storage folders, each ending in '/': data (downloads, saves), cache, and external storage.
using System.IO;
using UnityEngine;

public static class UnityDir
{
    public static string dataPath
    {
        get { return Folder(Application.persistentDataPath); }
    }

    public static string cachePath
    {
        get { return Folder(Application.temporaryCachePath); }
    }

    public static string externalPath
    {
        get { return Folder(Path.Combine(Application.persistentDataPath, "external")); }
    }

    private static string Folder(string path)
    {
        Directory.CreateDirectory(path);
        return path.Replace("\\", "/").TrimEnd('/') + "/";
    }
}
