using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine world for the tests that run in this process: the managers on a persistent
/// object, saved data in a new folder.
/// </summary>
static class World
{
    public static GameObject Boot(string dataPath = null)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "pipe-tests", Guid.NewGuid().ToString());
        GameObject manager = new GameObject("Manager");
        UnityEngine.Object.DontDestroyOnLoad(manager);
        manager.AddComponent<ManagerData>();
        manager.AddComponent<ManagerTimer>();
        manager.AddComponent<ManagerObjectPool>();
        manager.AddComponent<ManagerUIPanel>();
        return manager;
    }
}
