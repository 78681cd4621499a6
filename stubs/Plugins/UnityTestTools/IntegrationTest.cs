// Stands in for Unity Test Tools' IntegrationTest: Pass and Fail record each result in order and log it.
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
    public static readonly List<bool> Results = new List<bool>();

    public static void Pass()
    {
        Results.Add(true);
        Debug.Log("IntegrationTest: passed");
    }

    public static void Fail()
    {
        Results.Add(false);
        Debug.LogError("IntegrationTest: failed");
    }
}
