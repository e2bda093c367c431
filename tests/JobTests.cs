using System.IO;
using Xunit;

/// <summary>One short test a job of JOBS.md, played through the game scene as example/ plays it.</summary>
public class JobTests
{
    [Fact]
    public void StartCreatesTheSaveAndShowsTheFirstDepth()
    {
        using var game = new Game().Start("wait 1", "show");
        Assert.True(File.Exists(Path.Combine(game.Save, "GameSave.dat")));
        Assert.Contains("buy deep \"50m\" cost \"$20\" (grey)", game.Output);
        Assert.Contains("money \"$0\"", game.Output);
    }
}
