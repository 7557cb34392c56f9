using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does and drives it with the example's commands.</summary>
static class Play
{
    // A first start on an English machine: no saved preferences.
    public static void Fresh()
    {
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        PlayerPrefs.DeleteAll();
        Restart();
    }

    // A restart of the program: the preferences file stays.
    public static void Restart()
    {
        Engine.Reset();
        Random.InitState(7);
        Program.Start();
    }

    public static string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string c in commands) Program.Command(c, output);
        return output.ToString();
    }

    public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    // An active object at that name or path.
    public static bool Shown(string path) { return GameObject.Find(path) != null; }
}
