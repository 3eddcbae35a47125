// The start: the host's part for the game's first scene. It makes the GameLoader object, as the
// first scene holds it, and runs frames.
using EvriDor.Managers;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        EngineHost.Reset();
        lygame.SdkHost.Reset();
        new GameObject("GameLoader").AddComponent<GameLoader>();
        EngineHost.Frames(60);
        Debug.Log("Scene loaded: " + (EngineHost.ActiveScene ?? "none"));
    }
}
