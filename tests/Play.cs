using System;
using System.IO;
using System.Net;
using UnityEngine;
using Xunit;

// The stand-in's scene, clock and PlayerPrefs are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as a fresh install, the way the example does.</summary>
static class Play
{
    // The connection check asks a closed port on this machine, unless a test points it elsewhere.
    static Play() => WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");

    public static void Fresh(int scene, Action prefs = null)
    {
        PlayerPrefs.DeleteAll();
        Input.acceleration = Vector3.zero;
        prefs?.Invoke();
        Scenes.Load(scene);
        Scenes.Run(0.02f);
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>Puts the pool's first car in a lane at z, as the traffic generators do.</summary>
    public static Transform Place(int lane, float z)
    {
        var spawner = Find<newTrafficGenerator>("Jeep");
        var car = spawner.poolCars.GetChild(0);
        car.position = new Vector3(spawner.lanePos[lane] - 1, -0.4f, z);
        car.gameObject.SetActiveRecursively(true);
        car.parent = new[] { spawner.Lane0, spawner.Lane1, spawner.Lane2 }[lane];
        return car;
    }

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
