using UnityEngine;

/// <summary>
/// Does the engine's part: starts the frame loop and ends.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Engine.Step(60);
        System.Console.WriteLine("Ran " + Time.frameCount + " frames.");
        return 0;
    }
}
