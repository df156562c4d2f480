// Stand-in for Unity's player (Unity engine): the input the player delivers, one command a line on standard
// input (click, type, key, wait, pause, dump, quit), and what it shows: every popup and the dump go to standard output.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UnityPlayer
{
    private readonly Dictionary<SbPanel, string> _popupTexts = new Dictionary<SbPanel, string>();

    /// <summary>Every popup shown, as printed ("texts | joined").</summary>
    public List<string> Popups { get; } = new List<string>();

    public static int Main(string[] args)
    {
        var player = Boot(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "player.settings"), args.Skip(1).ToArray());
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        // The first screen shows before the player can act on it (the scene loads, the MOTD panel opens).
        player.WaitUntil(() => SbManager<PanelManager>.Instance != null && SbManager<PanelManager>.Instance.GetTopPanel() != null, 5f);

        // One command a frame, as input arrives; at the end of the input the player quits.
        while (!EngineLoop.HasQuit)
        {
            player.Wait(EngineLoop.FrameDeltaTime);
            if (lines.TryTake(out var line))
            {
                Console.WriteLine("> " + line);
                player.Execute(line);
            }
            else if (lines.IsCompleted)
            {
                player.Execute("quit");
            }
        }
        return 0;
    }

    /// <summary>Runs one command line; returns what it printed (the dump), or null.</summary>
    public string Execute(string commandLine)
    {
        var parts = commandLine.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#"))
        {
            return null;
        }
        var target = parts.Length > 1 ? parts[1] : null;
        var rest = parts.Length > 2 ? parts[2] : string.Empty;
        try
        {
            switch (parts[0].ToLowerInvariant())
            {
                case "click":
                    Click(target, rest.Replace(", ", ",").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    return null;
                case "type":
                    TypeText(target, rest);
                    return null;
                case "key":
                    EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), target, true));
                    return null;
                case "wait":
                    Wait(float.Parse(target, CultureInfo.InvariantCulture));
                    return null;
                case "pause":
                    EngineLoop.SendApplicationPause(target == "on");
                    return null;
                case "dump":
                    var dump = Dump(target);
                    Console.Write(dump);
                    return dump;
                case "quit":
                    Application.Quit();
                    RunFrames(1);
                    return null;
                default:
                    Console.WriteLine("error: unknown command " + parts[0] + " (click, type, key, wait, pause, dump, quit)");
                    return null;
            }
        }
        catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
        {
            Console.WriteLine("error: " + ex.Message);
            return null;
        }
    }

    #region Commands

    // What a button does: calls the method on the target (Class or Class#N, the N-th active one from 1).
    private void Click(string targetAndMethod, string[] args)
    {
        var (target, method) = FindMember(targetAndMethod);
        var call = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == method && args.Length <= m.GetParameters().Length
                                 && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
        if (call == null)
        {
            throw new ArgumentException(target.GetType().Name + " has no method " + method + " taking " + args.Length + " arguments");
        }
        var parameters = call.GetParameters();
        var values = parameters.Select((p, i) => i < args.Length ? ConvertValue(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        try
        {
            call.Invoke(target, values);
        }
        catch (TargetInvocationException ex)
        {
            Debug.LogException(ex.InnerException ?? ex);
        }
    }

    // Typing into an input: the field is an SbTextInput, an input or text component, or a string.
    private void TypeText(string targetAndField, string text)
    {
        var (target, name) = FindMember(targetAndField);
        var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (field == null)
        {
            throw new ArgumentException(target.GetType().Name + " has no field " + name);
        }
        var input = field.GetValue(target);
        if (field.FieldType == typeof(string))
        {
            field.SetValue(target, text);
            return;
        }
        var textProperty = input?.GetType().GetProperties().FirstOrDefault(p => p.Name.Equals("text", StringComparison.OrdinalIgnoreCase) && p.PropertyType == typeof(string) && p.CanWrite);
        if (textProperty == null)
        {
            throw new ArgumentException(target.GetType().Name + "." + name + " takes no text");
        }
        textProperty.SetValue(input, text);
    }

    /// <summary>The active panels (or the target) and the text they show, one "path: text" a line.</summary>
    public string Dump(string target)
    {
        var roots = target == null
            ? UnityEngine.Object.FindObjectsOfType<SbPanel>().OrderBy(p => p.transform.GetSiblingIndex()).Cast<Component>()
            : new[] { FindTarget(target) };
        var dump = new StringWriter();
        foreach (var root in roots)
        {
            dump.WriteLine("[" + root.GetType().Name + "]");
            foreach (var (path, text) in Texts(root))
            {
                dump.WriteLine("  " + path + ": " + text.Replace("\n", "\\n"));
            }
        }
        return dump.ToString();
    }

    private static IEnumerable<(string Path, string Text)> Texts(Component root)
    {
        foreach (var c in root.GetComponentsInChildren<Component>())
        {
            var text = (c as TMP_Text)?.text ?? (c as Text)?.text ?? (c as InputField)?.text;
            if (!string.IsNullOrEmpty(text))
            {
                var path = c.name;
                for (var t = c.transform.parent; t != null && t != root.transform; t = t.parent)
                {
                    path = t.name + "/" + path;
                }
                yield return (path, text);
            }
        }
    }

    // Each popup is printed once when it shows its text.
    private void ReportPanels()
    {
        // The game's own list of panels (a scene search each frame would cost more than the frame)
        var panels = PanelManager.Instance == null ? Enumerable.Empty<SbPanel>() : PanelManager.Instance.GetAllPanels();
        foreach (var panel in panels.Where(p => p.isActiveAndEnabled && p.GetType().Name.Contains("Popup")))
        {
            var text = string.Join(" | ", Texts(panel).Select(t => t.Text));
            _popupTexts.TryGetValue(panel, out var shown);
            if (text.Length > 0 && text != shown)
            {
                Console.WriteLine("[popup] " + text.Replace("\n", "\\n"));
                Popups.Add(text);
            }
            _popupTexts[panel] = text;
        }
        foreach (var hidden in _popupTexts.Keys.Where(p => !p || !p.gameObject.activeInHierarchy).ToArray())
        {
            _popupTexts.Remove(hidden);
        }
    }

    #endregion

    #region Targets

    private (Component Target, string Member) FindMember(string spec)
    {
        int dot = spec?.LastIndexOf('.') ?? -1;
        if (dot < 0)
        {
            throw new ArgumentException("expected Target.Member, got " + spec);
        }
        return (FindTarget(spec.Substring(0, dot)), spec.Substring(dot + 1));
    }

    // Class or Class#N: the N-th active instance (from 1) of a script of that class or a subclass.
    private static Component FindTarget(string spec)
    {
        var hash = spec.IndexOf('#');
        var name = hash < 0 ? spec : spec.Substring(0, hash);
        var index = hash < 0 ? 1 : int.Parse(spec.Substring(hash + 1), CultureInfo.InvariantCulture);
        var found = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => IsNamed(c.GetType(), name)).ToArray();
        if (index < 1 || index > found.Length)
        {
            throw new ArgumentException("no active " + spec + " (" + found.Length + " active)");
        }
        return found[index - 1];
    }

    private static bool IsNamed(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            if (t.Name == name)
            {
                return true;
            }
        }
        return false;
    }

    private static object ConvertValue(string value, Type type)
    {
        if (typeof(Component).IsAssignableFrom(type))
        {
            return FindTarget(value);
        }
        if (type == typeof(GameObject))
        {
            return FindTarget(value).gameObject;
        }
        if (type.IsArray)
        {
            // "a; b; c": one element each
            var items = value.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            var array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                array.SetValue(ConvertValue(items[i], type.GetElementType()), i);
            }
            return array;
        }
        if (type == typeof(PointerEventData))
        {
            // "x, y[, button]": a press at that point with the Left (default), Right or Middle button
            var parts = value.Split(',');
            return new PointerEventData(EventSystem.current)
            {
                pressPosition = new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture)),
                button = parts.Length > 2 ? (PointerEventData.InputButton)ConvertValue(parts[2].Trim(), typeof(PointerEventData.InputButton)) : PointerEventData.InputButton.Left
            };
        }
        if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false))
        {
            // "x, y": the public fields in their order
            var item = Activator.CreateInstance(type);
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            var parts = value.Split(',');
            for (int i = 0; i < parts.Length && i < fields.Length; i++)
            {
                fields[i].SetValue(item, ConvertValue(parts[i].Trim(), fields[i].FieldType));
            }
            return item;
        }
        return type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    #endregion
}
