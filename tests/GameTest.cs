using System;
using System.IO;
using System.Reflection;
using EvriDor.Managers;
using lygame;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part shared by every test: a fresh engine and SDK, the prefabs every scene needs, and the
/// start behind the signature check (GameLoader's Init, which the SDK stand-in never lets the start reach).
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        EngineHost.Reset();
        SdkHost.Reset();
        EngineHost.Prefab("Prefabs/AudioSource_Default").AddComponent<AudioSource>();
    }

    protected static GameLoader BehindCheck()
    {
        GameLoader loader = new GameObject("GameLoader").AddComponent<GameLoader>();
        typeof(GameLoader).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(loader, null);
        EngineHost.Frame();
        return loader;
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component => Child(name, parent).AddComponent<T>();

    protected static GameObject Child(string name, Transform parent = null, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        return go;
    }

    protected static void RunUntil(Func<bool> done, float max = 10)
    {
        for (float t = 0; t < max && !done(); t += 1 / 60f) EngineHost.Frame();
        Assert.True(done());
    }

    protected static string SavePath => Application.persistentDataPath + "/GameData.json";
    protected static string Saved => File.ReadAllText(SavePath);

    protected static void NoScriptErrors() => Assert.Empty(EngineHost.Errors);
}
