/*
 * The start: does Unity's part and no more. It registers the prefabs and the three scenes, loads
 * StartScenes, runs frames and reads typed commands, one a line (see README). Its first argument
 * is the data folder (PlayerPrefs, the device id and the server's data).
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using KBEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game without a player: Main starts everything on a data folder, then turns each input
/// line into a simulated click, drag, key press, method call or printout, and runs frames after
/// each one.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "data");
        string line;
        // The loop ends at end of input, where ReadLine returns null, or once Engine.quit is set,
        // for example by the quit command.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>Everything from scratch on the given data folder: prefabs, scenes, StartScenes.</summary>
    public static void Start(string dataFolder)
    {
        // Reset comes first so Start can be called again from scratch; the scenes must be
        // registered before LoadScene names one of them.
        Engine.Reset();
        Application.persistentDataPath = dataFolder;
        Prefabs.Register();
        Engine.RegisterScene("StartScenes", StartScene.Build);
        Engine.RegisterScene("MainScenes", LobbyScene.Build);
        Engine.RegisterScene("BattleScenes", BattleScene.Build);
        SceneManager.LoadScene("StartScenes");
        // One frame runs before the first command is read.
        Frames(1);
    }

    public static void Frames(int n)
    {
        // Stops early as soon as Engine.quit is set.
        for (int i = 0; i < n && !Engine.quit; i++)
            Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        // Rounds up to whole frames; for example, with a deltaTime of 0.02, waiting 0.05 s gives
        // 2.5 and so runs 3 frames.
        Frames((int)Math.Ceiling(seconds / Time.deltaTime));
    }

    /// <summary>Runs one typed command, then a few frames.</summary>
    public static void Run(string line)
    {
        // Runs of spaces produce no empty words; a blank line returns before any frames run.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        // Any failure, including a missing argument word that makes the w index throw, is printed
        // after "! " instead of ending the program.
        try
        {
            Command(w, line);
        }
        catch (Exception e)
        {
            Console.WriteLine("! " + e.Message);
        }
        // Five frames run after every non-empty command, even one that failed.
        Frames(5);
        if (Engine.quit)
            Console.WriteLine("quit");
    }

    static void Command(string[] w, string line)
    {
        switch (w[0])
        {
            case "click":
                GameObject target = Find(w[1]);
                // A click is sent as down, then up, then click, all on the object at its own
                // position.
                Pointer<IPointerDownHandler>(target, target, Vector2.zero, (h, d) => h.OnPointerDown(d));
                Pointer<IPointerUpHandler>(target, target, Vector2.zero, (h, d) => h.OnPointerUp(d));
                Pointer<IPointerClickHandler>(target, target, Vector2.zero, (h, d) => h.OnPointerClick(d));
                break;
            case "type":
                // Keeps the inner spaces of the text: for "type NameInput Tom Lee", IndexOf gives
                // 5, plus 9 plus 1 is 15, so the text is "Tom Lee". With no text word the field is
                // cleared.
                Find(w[1]).GetComponent<InputField>().text = w.Length > 2 ? line.Substring(line.IndexOf(w[1]) + w[1].Length + 1) : "";
                break;
            case "drag":
                // The finger lifts the item straight up first, then carries it to the drop point.
                GameObject from = Find(w[1]), to = Find(w[2]);
                // Down and both drags go to the source's handlers, with the second drag already
                // over the target; up also goes to the source, and the click is sent to the
                // target.
                Pointer<IPointerDownHandler>(from, from, Vector2.zero, (h, d) => h.OnPointerDown(d));
                Pointer<IDragHandler>(from, from, new Vector2(0, 60), (h, d) => h.OnDrag(d));
                Pointer<IDragHandler>(from, to, Vector2.zero, (h, d) => h.OnDrag(d));
                Pointer<IPointerUpHandler>(from, to, Vector2.zero, (h, d) => h.OnPointerUp(d));
                Pointer<IPointerClickHandler>(to, to, Vector2.zero, (h, d) => h.OnPointerClick(d));
                break;
            case "tap":
                // The typed x and z are a point on the ground plane (y = 0), turned into a screen
                // position by the main camera.
                Input.PressMouse(Camera.main.WorldToScreenPoint(new Vector3(Number(w[1]), 0, Number(w[2]))));
                break;
            case "key":
                // Key names are matched ignoring case; an unknown name throws, and Run prints the
                // error.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                break;
            case "call":
                // "Avatar" is the player's entity, whose public calls have no panel.
                Call(w[1] == "Avatar" ? KBEngineApp.app.player() : (object)Find(w[1]), w[2], w.Skip(3).ToArray());
                break;
            case "wait":
                Wait(Number(w[1]));
                break;
            case "show":
                Show();
                break;
            case "network":
                // Any word other than "on" turns the network off.
                KBEngineApp.networkAvailable = w[1] == "on";
                break;
            case "notice":
                // Unlike Number, int.Parse here uses the machine's current culture.
                GameServer.SendNotice(w[1], w[2], int.Parse(w[3]));
                break;
            case "quit":
                Engine.quit = true;
                break;
            default:
                Console.WriteLine("! unknown command " + w[0]);
                break;
        }
    }

    static float Number(string s)
    {
        // Invariant culture, so "0.5" parses with a dot on any machine locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject Find(string name)
    {
        // GameObject.Find only finds active objects, so anything under a hidden panel must be
        // shown before it can be used.
        GameObject go = GameObject.Find(name);
        if (go == null)
            throw new ArgumentException("no active object " + name);
        return go;
    }

    /// <summary>A pointer event sent from target (its handler up the parents), with the pointer over
    /// the object under it at its place plus offset.</summary>
    static void Pointer<T>(GameObject target, GameObject under, Vector2 offset, Action<T, PointerEventData> call) where T : class
    {
        // The pointer is placed at under's world x and y plus offset, and both the entered object
        // and the raycast hit are under.
        PointerEventData data = new PointerEventData { position = (Vector2)under.transform.position + offset, pointerEnter = under };
        data.pointerCurrentRaycast.gameObject = under;
        EventSystem.Send(target, data, call);
    }

    static void Call(object target, string method, string[] args)
    {
        // For a GameObject, each MonoBehaviour is tried in component order; any other target, such
        // as the Avatar entity, is tried on its own.
        object[] scripts = target is GameObject go ? go.GetComponents<MonoBehaviour>() : new[] { target };
        foreach (object script in scripts)
        {
            // The first public method with this name and this many parameters is used, so
            // overloads with the same count are not told apart.
            MethodInfo m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null)
                continue;
            // Each argument word is converted to its parameter's type in invariant culture, for
            // example "3" to an int parameter; a failed conversion throws and Run prints it.
            object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            m.Invoke(script, values);
            // Only the first matching script is invoked.
            return;
        }
        throw new ArgumentException("no public " + method + " taking " + args.Length);
    }

    /// <summary>The scene, each active object's texts and sprites, the clip last played, the heroes.</summary>
    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // Only objects active in the hierarchy are printed, so children of hidden panels are
        // skipped.
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            // Empty texts and images without a sprite are skipped, but input fields are always
            // printed in brackets, even when empty.
            foreach (Text t in go.GetComponents<Text>().Where(t => t.text != ""))
                Console.WriteLine("  " + go.name + ": " + t.text);
            foreach (InputField f in go.GetComponents<InputField>())
                Console.WriteLine("  " + go.name + ": [" + f.text + "]");
            foreach (Image i in go.GetComponents<Image>().Where(i => i.sprite != null))
                Console.WriteLine("  " + go.name + ": <" + i.sprite.name + ">");
            HeroCommon hero = go.GetComponent<HeroCommon>();
            // Destroyed heroes are left out; each live hero is printed with its layer name,
            // position and hp out of hpTotal.
            if (hero != null && !hero.isDestroy)
                Console.WriteLine("  hero " + LayerMask.LayerToName(go.layer) + " " + go.name + " " + hero.transform.position + " hp " + hero.hp + "/" + hero.hpTotal);
        }
        // The sound line appears only once the shared AudioClipManager exists and has played a
        // clip.
        if (AudioClipManager._audio != null && AudioClipManager._audio.lastPlayed != null)
            Console.WriteLine("  sound: " + AudioClipManager._audio.lastPlayed.name);
    }
}
