using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Loads the example's scene afresh for each test and runs input lines through the stand-in.
public abstract class SceneTest
{
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Engine.Output = log;
        Engine.RegisterScene(Scene.Name, Scene.Build);
        Engine.LoadScene(Scene.Name);
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Engine.Execute(line);
        }
    }

    protected static T Get<T>(string name) => Engine.FindGameObject(name, true).GetComponent<T>();
}
