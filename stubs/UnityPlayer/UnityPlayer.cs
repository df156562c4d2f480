// Stand-in for Unity's player (Unity engine): what Unity does to start the client. It builds the boot scene
// that the project's scene file would hold (one root object per SbManager<T> of Assembly-CSharp in the
// script execution order, a Canvas holding every concrete panel inactive), fills each null object field a
// scene would have set with a blank placeholder (prefab fields get a template that Instantiate clones),
// sets the inspector values from player.settings, and runs the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UnityPlayer
{
    private const int PLACEHOLDER_DEPTH = 4;

    private readonly Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly Type[] _gameTypes = typeof(PanelManager).Assembly.GetTypes();
    private readonly Type[] _engineTypes = typeof(GameObject).Assembly.GetTypes();
    private GameObject _prefabs;
    private Canvas _canvas;
    private DateTime _clock = DateTime.UtcNow;

    /// <summary>Starts the client: reads the settings file ("Type.Field = value" lines; {dir} is the file's folder, {web}
    /// a lower-case copy of the web folder beside it), then "Key = value" overrides, builds the boot scene and wakes it.
    /// The first frame has not run yet.</summary>
    public static UnityPlayer Boot(string settingsPath, params string[] overrides)
    {
        var player = new UnityPlayer();
        var dir = Path.GetDirectoryName(Path.GetFullPath(settingsPath));
        var web = (Path.GetTempPath() + "thepit-web-" + Environment.ProcessId).ToLowerInvariant();
        foreach (var file in Directory.Exists(Path.Combine(dir, "web")) ? Directory.GetFiles(Path.Combine(dir, "web"), "*", SearchOption.AllDirectories) : new string[0])
        {
            var copy = Path.Combine(web, Path.GetRelativePath(Path.Combine(dir, "web"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            if (!File.Exists(copy) || !File.ReadAllBytes(copy).SequenceEqual(File.ReadAllBytes(file)))
            {
                File.Copy(file, copy, true);
            }
        }
        foreach (var line in File.ReadAllLines(settingsPath).Concat(overrides))
        {
            int eq = line.IndexOf('=');
            if (eq > 0 && !line.TrimStart().StartsWith("#"))
            {
                player._settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim()
                    .Replace("{dir}", dir.Replace('\\', '/')).Replace("{web}", web.Replace('\\', '/'));
            }
        }
        player.BuildScene();
        return player;
    }

    #region Boot scene

    private void BuildScene()
    {
        EngineLoop.Reset();
        EngineLoop.PersistentDataPath = Setting("persistentDataPath") ?? EngineLoop.PersistentDataPath;

        // The boot scene's objects stay through the scene loads, as the managers do.
        var eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<StandaloneInputModule>();
        _prefabs = new GameObject("Prefabs");
        _prefabs.SetActive(false);
        var canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        canvas.AddComponent<CanvasScaler>();
        _canvas = canvas.GetComponent<Canvas>();
        foreach (var go in new[] { eventSystem, _prefabs, canvas })
        {
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        foreach (var type in _gameTypes.Where(t => typeof(SbPanel).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType).OrderBy(t => t.Name))
        {
            var panel = NewChild(canvas.transform, type.Name);
            panel.SetActive(false);
            Fill(panel.AddComponent(type), panel.transform, PLACEHOLDER_DEPTH);
        }

        var order = (Setting("ExecutionOrder") ?? string.Empty).Split(',').Select(s => s.Trim()).ToList();
        var managers = _gameTypes.Where(IsManager)
            .OrderBy(t => order.IndexOf(t.Name) < 0 ? order.Count : order.IndexOf(t.Name))
            .ThenBy(t => t.Name)
            .Select(t =>
            {
                var go = new GameObject(t.Name);
                go.SetActive(false);
                Fill(go.AddComponent(t), go.transform, PLACEHOLDER_DEPTH);
                return go;
            })
            .ToList();

        // The scene loads: every active object wakes, managers in the execution order.
        canvas.SetActive(true);
        foreach (var go in managers)
        {
            go.SetActive(true);
        }
        if (Debug.logger.logHandler.GetType().Assembly != typeof(Debug).Assembly)
        {
            Debug.logger.logHandler = new PlayerLog(Debug.logger.logHandler);
        }
    }

    // The player log: what the game's own log handler receives also goes to standard output.
    private sealed class PlayerLog : ILogHandler
    {
        private readonly ILogHandler _game;

        public PlayerLog(ILogHandler game)
        {
            _game = game;
        }

        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            var line = args == null || args.Length == 0 ? format : string.Format(format, args);
            Console.WriteLine(logType == LogType.Log ? line : logType + ": " + line);
            _game.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {
            Console.WriteLine("Exception: " + exception);
            _game.LogException(exception, context);
        }
    }

    private static bool IsManager(Type type)
    {
        for (var t = type.IsAbstract ? null : type.BaseType; t != null; t = t.BaseType)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SbManager<>))
            {
                return true;
            }
        }
        return false;
    }

    private static GameObject NewChild(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    // The inspector: settings for this type's fields, else an empty array, list or string for a null one
    // (Unity never deserialises those as null), else the canvas or a blank placeholder for an object field
    // that is null or holds a script made with new (what the scene holds replaces it). The fields of a prefab
    // manager or prefab set, and fields named as prefabs or templates, are prefabs: their templates stay inactive.
    private void Fill(object target, Transform owner, int depth, bool prefabs = false)
    {
        var type = target.GetType();
        prefabs = prefabs || type.Name.Contains("Prefab");
        foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly && f.DeclaringType.Assembly == typeof(PanelManager).Assembly))
        {
            var ft = f.FieldType;
            var value = f.GetValue(target);
            var setting = Setting(type.Name + "." + f.Name) ?? Setting(f.DeclaringType.Name + "." + f.Name);
            if (setting != null)
            {
                f.SetValue(target, ConvertValue(setting, ft));
            }
            else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly == type.Assembly)
            {
                value = value ?? (ft.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(ft));
                if (value != null && depth > 0)
                {
                    Fill(value, owner, depth - 1, prefabs || IsPrefabField(f));
                }
                f.SetValue(target, value);
            }
            else if (value is UnityEngine.Object[] objects && depth > 0)
            {
                // An array the script sized itself: the scene sets each of its elements.
                for (int i = 0; i < objects.Length; i++)
                {
                    objects[i] = objects[i] ?? Placeholder(ft.GetElementType(), owner, f.Name + i, depth - 1);
                }
            }
            else if (value != null && !(value is Component c && c.gameObject == null))
            {
                continue;
            }
            else if (ft == typeof(string))
            {
                f.SetValue(target, string.Empty);
            }
            else if (ft.IsArray)
            {
                f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                f.SetValue(target, Activator.CreateInstance(ft));
            }
            else if (ft == typeof(Canvas))
            {
                f.SetValue(target, _canvas);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(ft) && depth > 0)
            {
                var placeholder = Placeholder(ft, prefabs || IsPrefabField(f) ? _prefabs.transform : owner, f.Name, depth - 1);
                if (placeholder is Component tagged && Setting(type.Name + "." + f.Name + ".tag") is string tag)
                {
                    tagged.gameObject.tag = tag;
                }
                f.SetValue(target, placeholder);
            }
        }
    }

    private static bool IsPrefabField(FieldInfo field)
    {
        return field.Name.Contains("Prefab") || field.Name.EndsWith("Template");
    }

    private UnityEngine.Object Placeholder(Type type, Transform parent, string name, int depth)
    {
        if (type == typeof(GameObject))
        {
            return NewChild(parent, name);
        }
        if (typeof(Transform).IsAssignableFrom(type))
        {
            return NewChild(parent, name).AddComponent(type);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            var concrete = Concrete(type);
            if (concrete == null)
            {
                return null;
            }
            var go = NewChild(parent, name);
            foreach (var required in (Setting(concrete.Name + ".RequireComponent") ?? string.Empty).Split(',').Where(r => r.Trim().Length > 0))
            {
                go.AddComponent(_engineTypes.Concat(_gameTypes).First(t => t.Name == required.Trim()));
            }
            var component = go.AddComponent(concrete);
            Fill(component, go.transform, depth);
            return component;
        }
        if (type == typeof(Sprite))
        {
            return Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
        }
        if (type == typeof(Texture) || type == typeof(Texture2D))
        {
            return new Texture2D(1, 1);
        }
        if (type == typeof(Material))
        {
            return new Material(Shader.Find("Standard"));
        }
        var blank = Concrete(type);
        if (blank == null || blank.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
        {
            return null;
        }
        var asset = (UnityEngine.Object)Activator.CreateInstance(blank, true);
        Fill(asset, parent, depth);
        return asset;
    }

    private Type Concrete(Type type)
    {
        return type.IsAbstract ? _engineTypes.Concat(_gameTypes).FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType) : type;
    }

    private string Setting(string key)
    {
        return _settings.TryGetValue(key, out var value) ? value : null;
    }

    #endregion

    #region Frames

    /// <summary>Runs frames without waiting.</summary>
    public void RunFrames(int count)
    {
        for (int i = 0; i < count && !EngineLoop.HasQuit; i++)
        {
            RunFrame();
        }
    }

    /// <summary>Runs frames at the loop's frame rate for that much game time.</summary>
    public void Wait(float seconds)
    {
        WaitUntil(() => false, seconds);
    }

    /// <summary>Runs frames at the loop's frame rate until the condition holds (true) or the game time has passed (false).</summary>
    public bool WaitUntil(Func<bool> condition, float seconds)
    {
        float end = Time.unscaledTime + seconds;
        if (_clock < DateTime.UtcNow)
        {
            _clock = DateTime.UtcNow;
        }
        while (!condition())
        {
            if (EngineLoop.HasQuit || Time.unscaledTime >= end)
            {
                return false;
            }
            _clock = _clock.AddSeconds(EngineLoop.FrameDeltaTime);
            var ahead = _clock - DateTime.UtcNow;
            if (ahead > TimeSpan.Zero)
            {
                Thread.Sleep(ahead);
            }
            RunFrame();
        }
        return true;
    }

    private void RunFrame()
    {
        EngineLoop.RunFrame();
        ReportPanels();
    }

    #endregion
}
