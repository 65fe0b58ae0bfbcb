using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// The start run as a client beside the test's server, keys typed on its standard input.
public class ClientProcessTests
{
    static void waitFor(Func<bool> condition)
    {
        Stopwatch waited = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(waited.ElapsedMilliseconds < 20000);
            World.frames(1);
            Thread.Sleep(20);
        }
    }

    static int count(string file, string line)
    {
        return File.Exists(file) ? Regex.Matches(File.ReadAllText(file), line).Count : 0;
    }

    [Fact]
    public void clientStartsJoinsPlaysWithKeysAndLeaves()
    {
        World.frames(1);
        int players = GameController.players.Count;
        int left = count("logServer.txt", "Client disconnected");
        var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" -client")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = Directory.GetCurrentDirectory()
        };
        using Process client = Process.Start(start);
        client.StandardInput.AutoFlush = true;
        try
        {
            waitFor(() => GameController.players.Count > players && count("logClient.txt", "Client connected") == 1);
            Assert.Equal(1, count("logClient.txt", "Started"));
            Player player = GameController.players[GameController.players.Keys.Max()];
            var character = player.characterController.transform;
            float x = character.localPosition.x;
            waitFor(() => {
                client.StandardInput.Write("d");
                return character.localPosition.x > x + 0.05f;
            });

            Thread.Sleep(250);
            client.StandardInput.Write(" ");
            waitFor(() => player.characterController is EVAController);
            Thread.Sleep(250);
            client.StandardInput.Write(" ");
            waitFor(() => player.characterController is CharController);
        }
        finally
        {
            client.Kill();
        }
        waitFor(() => count("logServer.txt", "Client disconnected") == left + 1);
        Assert.DoesNotContain("Exception", client.StandardOutput.ReadToEnd());
    }
}
