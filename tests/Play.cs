using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is shared: tests run one at a time, each from a fresh start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>Starts the game and plays the level from the menu.</summary>
    public static string Level()
    {
        Program.Start();
        return Program.Command("play 1");
    }

    /// <summary>Plays the level until the first wave (a shooter and a charger) is in.</summary>
    public static void FirstWave()
    {
        Level();
        Do("wait 2.1");
    }

    /// <summary>Sends the commands one after the other and gives what the screen shows last.</summary>
    public static string Do(params string[] commands) => commands.Select(Program.Command).ToList().Last();

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static Transform Player => GameObject.Find("Player").transform;

    public static GameObject[] Enemies() => GameObject.FindGameObjectsWithTag("Enemy");

    public static GameObject Spawned(string name) => Enemies().First(e => e.name == name);

    /// <summary>Collects the scripts' log from here on.</summary>
    public static StringWriter Log()
    {
        var log = new StringWriter();
        System.Console.SetError(log);
        return log;
    }

    public static int Count(StringWriter log, string text) => log.ToString().Split(text).Length - 1;
}
