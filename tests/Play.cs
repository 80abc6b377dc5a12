using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh game at the intro with no saved data, and plays it as the example
/// does: actions, clicks and time, then reads what the game shows, prints and saves.
/// </summary>
public abstract class Play
{
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        File.Delete(PlayerPrefs.FileName);
        Scenes.Register();
        Restart();
        Engine.Out = output;
    }

    protected static int Scene => SceneManager.GetActiveScene().buildIndex;

    protected static GameManager Manager => GameManager.Instance;

    protected static GameObject Hero => Engine.Find("Hero");

    protected static Vector2 Velocity => Hero.GetComponent<Rigidbody2D>().velocity;

    protected static Animator HeroAnimator => Hero.GetComponent<Animator>();

    protected static Image Image(string name) => Engine.Find(name).GetComponent<Image>();

    protected int Heard(string clip) => output.ToString().Split('\n').Count(line => line.Trim() == "sound " + clip);

    /// <summary>
    /// The game starts again from the intro, reading what was saved.
    /// </summary>
    protected static void Restart()
    {
        Engine.Reset();
        SceneManager.LoadScene(0);
    }

    protected static void Until(Func<bool> done, float seconds = 30f)
    {
        for (float t = 0f; !done(); t += Engine.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Frame();
        }
    }

    protected static void Act(string action, params float[] values)
    {
        Assert.True(Engine.Send(action, values));
        Engine.Frame();
    }

    protected static void Click(string button)
    {
        Assert.True(Engine.Click(button));
        Engine.Frame();
    }

    protected static void Title() => Until(() => Scene == 1, 10f);

    /// <summary>
    /// From the intro through the title and the storyline into level 1.
    /// </summary>
    protected static void Level(string button = "Start")
    {
        Title();
        Click(button);
        Click("Next");
    }

    protected static void WalkTo(float x)
    {
        float direction = Math.Sign(x - Hero.transform.position.x);
        Act("Move", direction, 0f);
        Until(() => (x - Hero.transform.position.x) * direction <= 0f);
        Act("Move", 0f, 0f);
    }

    /// <summary>
    /// Level 1 played to its end: the chest, then right past the enemies to the exit.
    /// </summary>
    protected static void ExitLevel1()
    {
        Level();
        WalkTo(-4f);
        Act("Move", 1f, 0f);
        Until(() => Scene == 4);
    }

    protected static void Shoot()
    {
        Act("Aim", 1f);
        Act("Aim", 0f);
    }
}
