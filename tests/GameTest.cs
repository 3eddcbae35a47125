using System;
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

    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    protected static GameObject Child(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    protected static void NoScriptErrors() => Assert.Empty(EngineHost.Errors);
}
