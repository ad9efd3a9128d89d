/*
 * Drives the game from standard input in place of a device. Main builds the Menu scene through
 * Scenes.Build, then echoes each line with a "> " prefix and hands it to Run until input ends or
 * Engine.quit is set, and at the end sends OnApplicationQuit through Engine.SendAll. Run turns
 * each command word into input state or a scene change, and it advances time only through Frame,
 * which resets the one-frame key and release flags afterwards. Touch, Hit and Show are built on
 * that same frame step.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start: plays the engine's part. It builds the Menu scene, then reads commands from standard
// input, one a line; each takes effect, runs the frames it needs and prints what happened.
public static class Host
{
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Run(line);
        }
        Engine.SendAll("OnApplicationQuit");
    }

    public static void Start()
    {
        Engine.Reset();
        Engine.sceneBuilder = Scenes.Build;
        Engine.Build("Menu");
    }

    public static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless and a blank line does
        // nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "tap": Touch(w[1], 0); break;
            case "drag": Touch(w[1], Number(w[2])); break;
            // Key down and key up land in separate frames, and Frame clears both afterwards.
            // GameHandeler.Update therefore sees Escape for one frame, or for two when that frame
            // loads a scene.
            case "back":
                Input.keyDown = KeyCode.Escape;
                Frame();
                Input.keyUp = KeyCode.Escape;
                Frame();
                break;
            case "wait":
                // The do-while runs at least one frame, even for "wait 0". Starting from Time.time
                // 5, "wait 2" steps frames until Time.time reaches 7 or the game quits.
                float end = Time.time + Number(w[1]);
                do Frame(); while (Time.time < end && !Engine.quit);
                break;
            case "hit": Hit(w[1]); break;
            case "move":
                GameObject o = Find(w[1]);
                // Only x and z change and the height is kept, so "move Player 3 -8" puts the
                // paddle at x 3, z -8.
                if (o != null) o.transform.position = new Vector3(Number(w[2]), o.transform.position.y, Number(w[3]));
                Frame();
                break;
            case "net":
                // Any word but "on" turns the network off.
                Application.internetReachability = w[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                Frame();
                break;
            case "pause":
                Engine.SendAll("OnApplicationPause", w[1] == "on");
                Frame();
                break;
            case "load":
                Application.LoadLevel(w[1]);
                Frame();
                break;
            case "show":
                Frame();
                // The listing starts only from root objects that are not prefabs, and Show adds
                // their children indented.
                foreach (GameObject root in Engine.objects.Where(r => r.transform.parent == null && !r.isPrefab).ToList()) Show(root, 0);
                break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    /// <summary>
    /// InvariantCulture keeps the dot as the decimal mark whatever the machine's locale.
    /// </summary>
    private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    private static GameObject Find(string name)
    {
        GameObject o = GameObject.Find(name);
        if (o == null) Console.WriteLine("no active object " + name);
        return o;
    }

    // Runs a frame; after a scene load, one more so that the new scene starts.
    private static void Frame(Action during = null)
    {
        if (Engine.Frame(during)) Engine.Frame();
        // These flags last for one step only; touchCount and mousePosition are not cleared here
        // and stay until changed.
        Input.keyDown = Input.keyUp = KeyCode.None;
        Input.mouseUp = false;
    }

    // Touches the object, moves the touch by dz along z over a few frames, releases it, and runs
    // a frame more so that what the touch showed starts.
    private static void Touch(string name, float dz)
    {
        GameObject o = Find(name);
        if (o == null) return;
        Vector3 p = Camera.main.WorldToScreenPoint(o.transform.position);
        Input.touchCount = 1;
        Input.mousePosition = p;
        Frame();
        // A drag adds six frames, with k from 0 to 5, moving the touch up the screen in fifths: dz
        // 10 gives offsets 0, 2, 4, 6, 8 and 10.
        for (int k = 0; dz != 0 && k <= 5; k++)
        {
            Input.mousePosition = new Vector3(p.x, p.y + dz * k / 5, p.z);
            Frame();
        }
        Input.touchCount = 0;
        Input.mouseUp = true;
        Frame();
        Frame();
    }

    // The ball meets the object: it is moved there, the triggers update, then it collides.
    private static void Hit(string name)
    {
        GameObject ball = Find("Ball"), target = Find(name);
        if (ball == null || target == null) return;
        ball.transform.position = target.transform.position;
        Frame();
        // The collision is delivered from inside the second frame through Frame's callback, and it
        // carries the target's transform.
        Frame(() => Engine.Send(ball, "OnCollisionEnter", new Collision(target.transform)));
    }

    private static void Show(GameObject o, int depth)
    {
        if (!o.activeSelf) return;
        string line = new string(' ', 2 * depth) + o.name;
        TextMesh text = o.GetComponent<TextMesh>();
        // Any text colour other than white is reported as greyed.
        if (text != null) line += " \"" + text.text + "\"" + (text.color.Equals(Color.white) ? "" : " (greyed)");
        GUIText guiText = o.GetComponent<GUIText>();
        if (guiText != null) line += " \"" + guiText.text + "\"";
        Renderer renderer = o.GetComponent<Renderer>();
        if (renderer != null && renderer.material != null) line += " [" + (renderer.enabled ? renderer.material.name : "hidden") + "]";
        if (o.GetComponent<Collider>() != null) line += " at " + o.transform.position;
        Rigidbody body = o.GetComponent<Rigidbody>();
        if (body != null) line += " moving " + body.velocity;
        Console.WriteLine(line);
        foreach (Transform child in o.transform) Show(child.gameObject, depth + 1);
    }
}
