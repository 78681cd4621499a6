// Stands in for iTween's iTweenPath: a named list of nodes on an object, found by name while the object is enabled.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    private static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    private void OnEnable()
    {
        paths[pathName.ToLowerInvariant()] = this;
    }

    private void OnDisable()
    {
        paths.Remove(pathName.ToLowerInvariant());
    }

    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath path;
        if (paths.TryGetValue(requestedName.ToLowerInvariant(), out path))
        {
            return path.nodes.ToArray();
        }
        Debug.Log("iTweenPath: no enabled path named " + requestedName);
        return null;
    }
}
