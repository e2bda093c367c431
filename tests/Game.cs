using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A device for one test: its own save folder, the game scene loaded by the example's host, and the
/// printed output of the run. Runs on the same save play a return to the game.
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

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static object Field(object target, string name) => SceneKit.Get(target, name);

    public void Dispose()
    {
        Engine.Out = Console.Out;
        Assert.Equal(0, Engine.ExceptionCount);
        try
        {
            Directory.Delete(Save, true);
        }
        catch (IOException)
        {
        }
    }
}
