using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's scene, clock and PlayerPrefs are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as a fresh install, the way the example does.</summary>
static class Play
{
    public static void Fresh(int scene, Action prefs = null)
    {
        PlayerPrefs.DeleteAll();
        Input.acceleration = Vector3.zero;
        prefs?.Invoke();
        Scenes.Load(scene);
        Scenes.Run(0.02f);
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static string Console(Action act)
    {
        var was = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            act();
        }
        finally
        {
            System.Console.SetOut(was);
        }
        return log.ToString();
    }
}
