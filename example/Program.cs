// The start: does Unity's part for the game's scripts. It registers the scene, loads it and runs one
// frame per line of standard input (the input language, see README).
using System;
using StandIn;

public static class Program
{
    public static void Main()
    {
        Engine.RegisterScene(Scene.Name, Scene.Build);
        Engine.LoadScene(Scene.Name);
        Engine.Run(Console.In);
    }
}
