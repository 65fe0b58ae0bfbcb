using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scripts keep their world in statics, so one server and its host player, built by the start's own
// scene method, serve every test; the tests run one at a time and leave it as they found it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
    static World()
    {
        Program.buildScene();
        // A few frames let the scene's start-up run before any test uses it.
        frames(3);
    }

    public static void frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.runFrame();
    }

    // Each key is pressed for one frame, then one more frame lets the physics step move what it set going.
    public static void press(string keys)
    {
        foreach (char key in keys)
        {
            Input.pressKey(key);
            frames(1);
        }
        frames(1);
    }

    // What the action printed, Debug.Log's lines among them.
    public static string printed(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally, so a throwing action doesn't leave later tests printing into
            // this buffer.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Looked up anew on each use, from the local player's character controller.
    /// </summary>
    public static GameObject host => GameController.player.characterController.gameObject;
}
