using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the example host with a save folder of its own. The scripts keep
// static state, so the tests run one at a time.
public abstract class GameTest
{
    protected readonly string saves = Directory.CreateTempSubdirectory("program-test").FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saves);
        Console.SetError(TextWriter.Null);
        Host.Start();
    }

    protected string Play(params string[] commands)
    {
        string output = "";
        foreach (string command in commands) output += Host.Run(command);
        return output;
    }

    protected void NewWorld(string type = "countryside") => Play("click new " + type, "wait 14");
}
