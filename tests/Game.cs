using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A device for one test: its own save folder, the game scene loaded by the example's host and
/// driven with its commands, and the run's printed output. Starting again on the same save is a
/// return to the game. Dispose checks that the run threw nothing.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string Save = Path.Combine(Path.GetTempPath(), "fishing-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    Host host;

    public Game()
    {
        Engine.Out = output;
        UnbiasedTime.SetOffset(TimeSpan.Zero);
    }

    public string Output => output.ToString();

    public static PlayerDataSystem Data => Singleton<PlayerDataSystem>.Instance;

    /// <summary>Writes GameSave.dat as a game with this progress would have saved it.</summary>
    public Game WithSave(Action<PlayerData> edit)
    {
        var data = new PlayerData();
        edit(data);
        Directory.CreateDirectory(Save);
        File.WriteAllText(Path.Combine(Save, "GameSave.dat"), JsonConvert.SerializeObject(data));
        return this;
    }

    /// <summary>Loads the scene (a new start of the game) and plays the commands.</summary>
    public Game Start(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        Engine.Run(() => host = Host.Load(Save));
        return Do(commands);
    }

    public Game Do(params string[] commands)
    {
        Engine.Run(() =>
        {
            foreach (var command in commands) if (Engine.Running) host.Do(command);
        });
        return this;
    }

    /// <summary>Runs code inside the frame loop's scheduler, as a script of the game would.</summary>
    public Game Run(Action action)
    {
        Engine.Run(action);
        return this;
    }

    /// <summary>Casts and steers the hook across the screen while it reels up, until the catch is
    /// counted. A trip that brings nothing up is cast again, up to five times, as a player would.</summary>
    public Game Cast()
    {
        var caught = (List<GetFishState>)Field(Find<Fisher>(), "GetFishStateList");
        for (int trip = 0; trip < 5; trip++)
        {
            Do("click UIManager.GameObjectTapPlay", "wait 2.5", "drag 1 0.6", "drag -1 1.2", "drag 1 1.2", "drag -1 1.2",
                "until TotalShowNewFish|TotalPlayFishAward");
            if (caught.Count > 0) break;
            Do("until Idle");
        }
        return this;
    }

    /// <summary>Waits for the catch to settle, closes the new-fish cards, and stops at the total popup.</summary>
    public Game Settle() => Do("until TotalShowNewFish|TotalPlayFishAward", "click PopupShare.GameObjectButtonX",
        "click PopupShare.GameObjectButtonX", "click PopupShare.GameObjectButtonX", "click PopupShare.GameObjectButtonX",
        "click PopupShare.GameObjectButtonX", "until Idle|PopupTotal|PopupTotalNoDouble");

    /// <summary>A whole trip, back to idle.</summary>
    public Game Trip() => Cast().Settle().Do("click PopupRate.GameObjectButtonX", "click PopupTotal.GameObjectButtonCollect", "until Idle");

    /// <summary>Moves the device clock on by the hours (an absence, before a start).</summary>
    public Game Clock(double hours)
    {
        UnbiasedTime.SetOffset(UnbiasedTime.Offset + TimeSpan.FromHours(hours));
        return this;
    }

    /// <summary>Moves the device clock to the given hour of the coming day.</summary>
    public Game Hour(int hour)
    {
        var now = DateTime.Now + UnbiasedTime.Offset;
        UnbiasedTime.SetOffset(UnbiasedTime.Offset + (now.Date.AddHours(hour) - now).Add(TimeSpan.FromDays(now.Hour < hour ? 0 : 1)) + TimeSpan.FromMinutes(1));
        return this;
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static T[] FindAll<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    public static object Field(object target, string name) => SceneKit.Get(target, name);

    public static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    public static bool OnScreen(Component c) => SceneReport.OnScreen(c);

    public string SavedJson => File.ReadAllText(Path.Combine(Save, "GameSave.dat"));

    public void Dispose()
    {
        Engine.Out = Console.Out;
        UnbiasedTime.SetOffset(TimeSpan.Zero);
        Assert.True(Engine.ExceptionCount == 0, Output);
        try
        {
            Directory.Delete(Save, true);
        }
        catch (IOException)
        {
        }
    }
}
