using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the host's part. It registers and loads scene main, then reads one console
/// command a line (the stand-in for the screen and the touch input), running one frame after each.
/// "Launcher cdn [port]" runs the stand-in image host instead.
/// </summary>
public static class Launcher
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "cdn")
        {
            int port = args.Length > 1 ? int.Parse(args[1]) : 8000;
            CdnServer.Start(port, Path.Combine(Application.streamingAssetsPath, "data.json"));
            Console.WriteLine("[cdn] serving on 127.0.0.1:" + port + "; end of input stops it");
            while (Console.In.ReadLine() != null) { }
            return 0;
        }

        LoadMain();
        Play(Console.In);
        return 0;
    }

    /// <summary>Runs commands from the input until quit or its end; dialogs and ads read their answers from it too.</summary>
    public static void Play(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null && line.Trim() != "quit") Run(line);
    }

    /// <summary>Registers scene main, loads it and runs its first frame.</summary>
    public static void LoadMain()
    {
        SceneManager.Register("main", SceneMain.Build);
        SceneManager.LoadScene("main");
        Engine.Frame();
    }

    /// <summary>Runs one console command, then one frame.</summary>
    public static void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            switch (command)
            {
                case "show": Show(rest.Length == 0 ? "UIRoot" : rest); break;
                case "click": Click(rest); break;
                case "hold": Hold(rest); break;
                case "call": Call(rest); break;
                case "type": Type(rest); break;
                case "wait": Engine.Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "add": Add(rest); break;
                default: Console.WriteLine("[console] unknown command: " + command); break;
            }
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine("[exception] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        catch (Exception e)
        {
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message);
        }
        Engine.Frame();
    }

    /// <summary>
    /// Finds an object by its names from a scene root joined by '/'; "name#2" is the third child of
    /// that name. Active objects are preferred where names repeat.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        IEnumerable<Transform> level = Engine.Roots.Select(r => r.transform);
        Transform found = null;
        foreach (string part in parts)
        {
            string name = part;
            int index = 0;
            int hash = part.LastIndexOf('#');
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out index)) name = part.Substring(0, hash);
            List<Transform> matches = level.Where(t => t.name == name).ToList();
            if (hash <= 0 && matches.Any(t => t.gameObject.activeSelf)) matches = matches.Where(t => t.gameObject.activeSelf).ToList();
            if (index >= matches.Count) return null;
            found = matches[index];
            level = found.Cast<Transform>();
        }
        return found?.gameObject;
    }

    static GameObject FindOrSay(string path)
    {
        GameObject go = Find(path);
        if (go == null) Console.WriteLine("[console] no object at " + path);
        return go;
    }

    static void Show(string path)
    {
        GameObject go = FindOrSay(path);
        if (go != null) Show(go, 0);
    }

    static void Show(GameObject go, int depth)
    {
        if (!go.activeSelf) return;
        Console.WriteLine(new string(' ', depth * 2) + Describe(go));
        foreach (Transform child in go.transform) Show(child.gameObject, depth + 1);
    }

    /// <summary>One line: the name (with #n where earlier siblings share it), what its widgets show, and * where a tap reaches.</summary>
    public static string Describe(GameObject go)
    {
        string text = go.name;
        Transform parent = go.transform.parent;
        if (parent != null)
        {
            int same = parent.Cast<Transform>().TakeWhile(t => t != go.transform).Count(t => t.name == go.name);
            if (same > 0) text += "#" + same;
        }
        UILabel label = go.GetComponent<UILabel>();
        if (label != null) text += " \"" + label.text + "\"" + (label.color != Color.white ? " " + label.color : "");
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null && sprite.spriteName != "") text += " [" + sprite.spriteName + "]";
        if (sprite != null && sprite.fillAmount < 1f) text += " fill=" + sprite.fillAmount.ToString("0.00");
        if (sprite != null && sprite.color != Color.white && sprite.color.a == 1f) text += " " + sprite.color;
        UITexture texture = go.GetComponent<UITexture>();
        if (texture != null && texture.mainTexture != null) text += " <" + (texture.mainTexture.name != "" ? texture.mainTexture.name : texture.mainTexture.width + "x" + texture.mainTexture.height) + ">";
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null && widget.alpha < 1f) text += " alpha=" + widget.alpha.ToString("0.00");
        UIInput input = go.GetComponent<UIInput>();
        if (input != null) text += " value=\"" + input.value + "\"";
        if (Tappable(go)) text += " *";
        return text;
    }

    static bool Tappable(GameObject go)
    {
        UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
        Collider collider = go.GetComponent<Collider>();
        return trigger != null && trigger.enabled && go.activeInHierarchy && (collider == null || collider.enabled)
            && trigger.onClick.Count > 0;
    }

    static void Click(string path)
    {
        GameObject go = FindOrSay(path);
        if (go == null) return;
        UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
        if (trigger == null || !trigger.enabled || !go.activeInHierarchy)
        {
            Console.WriteLine("[console] the tap reaches nothing at " + path);
            return;
        }
        Engine.Call(trigger, "OnClick");
    }

    /// <summary>Presses, holds for the given seconds and releases, as the touch input does.</summary>
    static void Hold(string rest)
    {
        int space = rest.LastIndexOf(' ');
        GameObject go = FindOrSay(rest.Substring(0, space));
        if (go == null) return;
        float seconds = float.Parse(rest.Substring(space + 1), System.Globalization.CultureInfo.InvariantCulture);
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Engine.Call(mb, "OnPress", true);
        Engine.Wait(seconds);
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Engine.Call(mb, "OnPress", false);
    }

    /// <summary>Taps a scene button bound to Component.Method, with the given arguments.</summary>
    static void Call(string rest)
    {
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] target = words[0].Split('.');
        MonoBehaviour mb = Engine.Behaviours.Where(b => b.GetType().Name == target[0])
            .OrderBy(b => b.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
        if (mb == null)
        {
            Console.WriteLine("[console] no " + target[0] + " in the scene");
            return;
        }
        MethodInfo method = mb.GetType().GetMethods().FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == words.Length - 1);
        if (method == null)
        {
            Console.WriteLine("[console] no public method " + words[0] + " taking " + (words.Length - 1) + " arguments");
            return;
        }
        object[] args = method.GetParameters().Select((p, i) => Convert(words[i + 1], p.ParameterType)).ToArray();
        object result = method.Invoke(mb, args);
        if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
    }

    static object Convert(string word, System.Type type)
    {
        if (type == typeof(GameObject)) return Find(word);
        return System.Convert.ChangeType(word, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Types into a UIInput: sets its value and UIInput.current.</summary>
    static void Type(string rest)
    {
        int space = rest.IndexOf(' ');
        GameObject go = FindOrSay(space < 0 ? rest : rest.Substring(0, space));
        UIInput input = go?.GetComponent<UIInput>();
        if (input == null) return;
        UIInput.current = input;
        input.value = space < 0 ? "" : rest.Substring(space + 1);
    }

    /// <summary>Attaches a script of the game to a new object in the scene, as one does in the editor.</summary>
    static void Add(string script)
    {
        System.Type type = typeof(Manager).Assembly.GetType(script);
        if (type == null || !type.IsSubclassOf(typeof(MonoBehaviour)))
        {
            Console.WriteLine("[console] no script " + script);
            return;
        }
        new GameObject(script).AddComponent(type);
    }
}
