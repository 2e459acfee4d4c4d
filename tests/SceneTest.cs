using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene and drives it step by step, as the engine does.</summary>
public abstract class SceneTest
{
    protected const float dt = 0.02f;

    protected SceneTest()
    {
        Engine.Clear();
        Time.deltaTime = dt;
    }

    protected static void Run(int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            Engine.Step();
        }
    }

    protected static void Hold(string axis, float value, int steps)
    {
        Input.SetAxisRaw(axis, value);
        Run(steps);
    }

    /// <summary>A player standing at (x, 0) on a wide ground box of the level.</summary>
    protected static PlayerBehaviour PlayerOnGround(float x = 0)
    {
        Build.Platform(Build.Level(), 0, -0.5f, 40, 1);
        return Build.Player(x, 0, Build.Message());
    }
}
