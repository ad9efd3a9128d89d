using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the scenes that the start builds with its own commands.
public static class Play
{
    public static void Start(params string[] lines)
    {
        Store.SetBoughtForTest("fullgame", false);
        Host.Start();
        Run(lines);
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Host.Run(line);
    }

    // Starts the Game scene on that level of the easy difficulty.
    public static void Level(int level, params string[] lines)
    {
        Start("tap easyMode");
        Preferences preferences = Get<Preferences>("Preferences");
        preferences.setCurrentLevel(level);
        preferences.setCurrentDifficulty(0);
        Run("load Game");
        Run(lines);
    }

    // An object of the scene by its path from a root, inactive ones too.
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        Transform t = Engine.objects.First(o => o.name == parts[0] && o.transform.parent == null && !o.isPrefab).transform;
        foreach (string part in parts.Skip(1)) t = t.Find(part);
        return t.gameObject;
    }

    public static string Text(string path) { return Find(path).GetComponent<TextMesh>().text; }
    public static T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }
    public static bool Printed(string line) { return Engine.output.Contains(line); }
    public static bool Active(string name) { return GameObject.Find(name) != null; }
}
