using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: loads a scene on a fresh start of the player (the game's statics reset, as a
/// domain reload does), runs its frames and plays script commands as a player's taps, drags and
/// keys, printing what happens.
/// </summary>
public sealed class Host
{
    public const string GameSceneName = "game";
    public const string SampleSceneName = "notifications";

    /// <summary>The object the last `down` pressed, which the next `up` may release.</summary>
    GameObject pressed;

    Host() { }

    /// <summary>Starts the player on the save folder and loads the scene. The device clock is
    /// whatever UnbiasedTime's offset says (leading clock lines set it before this).</summary>
    public static Host Load(string saveFolder, string scene = GameSceneName)
    {
        Directory.CreateDirectory(saveFolder);
        Engine.Reset(Path.GetFullPath(saveFolder));
        ReloadDomain();
        if (scene == SampleSceneName) SampleScene.Build();
        else GameScene.Build();
        Engine.Wake();
        Engine.Frame();
        return new Host();
    }

    /// <summary>Plays the script's lines in order; a line starting with # is a comment.</summary>
    public static void Play(string saveFolder, string scene, IEnumerable<string> lines)
    {
        var commands = lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
        int leading = 0;
        while (leading < commands.Count && commands[leading].StartsWith("clock ")) Clock(commands[leading++].Substring(6));
        var host = Load(saveFolder, scene);
        foreach (var command in commands.Skip(leading))
        {
            if (!Engine.Running) break;
            host.Do(command);
        }
        Engine.Print("[run] ended at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, " + Engine.ExceptionCount + " exceptions");
    }

    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>Puts every static field of the game's types back to the value it had when the
    /// program started, as Unity's domain reload does on each start of the player.</summary>
    static void ReloadDomain()
    {
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            var game = typeof(GameSystem).Assembly;
            foreach (var type in game.GetTypes())
            {
                for (var t = type; t != null && t.Assembly == game; t = t.BaseType)
                {
                    if (t.ContainsGenericParameters) continue;
                    foreach (var field in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly) initialStatics[field] = field.GetValue(null);
                    }
                }
            }
        }
        foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
    }

    static void Clock(string hours) =>
        UnbiasedTime.SetOffset(UnbiasedTime.Offset + TimeSpan.FromHours(double.Parse(hours.TrimStart('+'), CultureInfo.InvariantCulture)));

    public void Do(string command)
    {
        var parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg(int i) => parts.Length > i ? parts[i] : string.Empty;
        float number(int i) => float.Parse(arg(i), CultureInfo.InvariantCulture);
        Engine.Print("> " + command);
        switch (parts[0])
        {
            case "wait":
                Engine.Wait(number(1));
                break;
            case "until":
                Until(arg(1), parts.Length > 2 ? number(2) : 60f);
                break;
            case "down":
                Down(arg(1));
                break;
            case "up":
                Up(arg(1));
                break;
            case "click":
                if (Down(arg(1))) Up(arg(1));
                break;
            case "drag":
                Drag(number(1), number(2));
                break;
            case "doubletap":
                for (int i = 0; i < 2; i++)
                {
                    Input.Press();
                    Engine.Frame();
                    Input.Release();
                    Engine.Frame();
                    if (i == 0) Engine.Frame();
                }
                break;
            case "skipad":
                Heyzap.HZIncentivizedAd.SkipNext();
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg(1)));
                Engine.Frame();
                break;
            case "scroll":
                TargetObject(arg(1)).GetComponent<ScrollRect>().horizontalNormalizedPosition = number(2);
                Engine.Frame();
                break;
            case "type":
                var field = TargetObject(arg(1)).GetComponent<InputField>();
                field.text = string.Join(" ", parts.Skip(2));
                field.onEndEdit.Invoke(field.text);
                Engine.Frame();
                break;
            case "pause":
                Engine.Pause(true);
                Engine.Frame();
                break;
            case "resume":
                Engine.Pause(false);
                Engine.Frame();
                break;
            case "clock":
                Clock(arg(1));
                Engine.Print("[clock] device time " + UnbiasedTime.Instance.Now().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
                break;
            case "init":
                UTNotifications.Manager.Instance.Initialize(true);
                Engine.Frame();
                break;
            case "show":
                Engine.Print(SceneReport.Show());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Engine.Print("[run] unknown command: " + command);
                break;
        }
    }

    /// <summary>Runs frames until the fisher is in one of the states, or one of the popups is open
    /// ("Idle|PopupOffline"), for at most the given seconds.</summary>
    void Until(string what, float seconds)
    {
        var wanted = what.Split('|');
        for (int i = 0; i * Time.deltaTime < seconds && Engine.Running; i++)
        {
            var fisher = UnityEngine.Object.FindObjectOfType<Fisher>();
            if (fisher != null && wanted.Contains(fisher.NowState.ToString())) return;
            if (UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Any(m => wanted.Contains(m.GetType().Name) && SceneReport.OnScreen(m))) return;
            Engine.Frame();
        }
        Engine.Print("[run] still waiting for " + what);
    }

    bool Down(string spec)
    {
        var target = TargetObject(spec);
        string refused = target == null ? "not found" : Refusal(target);
        if (refused != null)
        {
            Engine.Print("[tap] " + spec + " " + refused);
            return false;
        }
        Input.Press();
        EventSystem.Press(target);
        pressed = target;
        Engine.Frame();
        return true;
    }

    /// <summary>A release reaches only the object that the press went to.</summary>
    void Up(string spec)
    {
        var target = TargetObject(spec);
        if (target == null || target != pressed)
        {
            Engine.Print("[tap] " + spec + " was not pressed");
            return;
        }
        pressed = null;
        Input.Release();
        EventSystem.Release(target);
        Engine.Frame();
    }

    void Drag(float deltaX, float seconds)
    {
        Input.Press();
        Input.MoveMouse(deltaX);
        int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
        for (int i = 0; i < frames && Engine.Running; i++) Engine.Frame();
        Input.Release();
        Input.MoveMouse(0);
        Engine.Frame();
    }

    /// <summary>Why a tap cannot reach the object: inactive, parked off screen, or at zero scale.</summary>
    static string Refusal(GameObject target)
    {
        if (!target.activeInHierarchy) return "is inactive";
        for (var t = target.transform; t != null; t = t.parent)
        {
            if (t is RectTransform rect && Math.Abs(rect.anchoredPosition.x) >= 5000) return "is off screen";
            if (t.localScale.x == 0 || t.localScale.y == 0) return "is at zero scale";
        }
        var top = SceneReport.OpenPopups().LastOrDefault();
        if (top == null) return null;
        for (var t = target.transform; t != null; t = t.parent)
        {
            if (t == top.transform) return null;
        }
        return "is behind " + top.GetType().Name;
    }

    GameObject TargetObject(string spec)
    {
        switch (Target(spec))
        {
            case GameObject go:
                return go;
            case Component c:
                return c.gameObject;
            default:
                return null;
        }
    }

    /// <summary>"Component.field" is that component's serialized object, "Component" its object,
    /// "Component#n" the n-th such component in the scene, and any other name an object's name.</summary>
    public static object Target(string spec)
    {
        var type = FindType(spec.Split('.', '#')[0]);
        if (type == null)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == spec)?.gameObject;
        }
        int index = spec.Contains('#') ? int.Parse(spec.Split('#')[1].Split('.')[0]) : 0;
        var found = Engine.Running ? UnityEngine.Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ElementAtOrDefault(index) : null;
        if (found == null || !spec.Contains('.')) return found;
        return SceneKit.Get(found, spec.Substring(spec.IndexOf('.') + 1));
    }

    static Type FindType(string name) =>
        new[] { typeof(GameSystem).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
}
