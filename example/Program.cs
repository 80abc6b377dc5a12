/*
 * Builds a small playable host for the game: Scenes registers six build indexes, each paired with
 * a builder that creates the scene's objects in code and writes their private serialized fields
 * through reflection. Main registers the scenes, resets the engine and requests scene 0. It then
 * runs one frame, in which the load, Awake and Start happen. After that it turns each console line
 * into a show, a wait, a button click or an input action, and runs one frame after each click or
 * action.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: the build list of scenes, each built in code from the game's components with
/// their serialized fields set as its scene would set them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This must run before the first frame, because Engine.Load looks its pending index up in the
    /// registered scenes. Indexes 3 and 4 share one builder, so both levels get the same map.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene(0, "Intro", () => Add<IntroScreen>("Intro").fadeImage = Add<Image>("Fade"));
        Engine.AddScene(1, "Title", Title);
        // Argument order matters: evaluating the OnNext argument creates the camera, the
        // GameManager and the StorylineScreen before the Next button exists, and binds the
        // listener to that screen.
        Engine.AddScene(2, "Storyline", () => Button("Next", Manager<StorylineScreen>("Storyline").OnNext));
        Engine.AddScene(3, "Level 1", Level);
        Engine.AddScene(4, "Level 2", Level);
        Engine.AddScene(5, "Win", Win);
    }

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// GetField does not return private fields declared on base classes. A name it cannot find
    /// gives null, and SetValue on null then throws a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) => target.GetType()
        .GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The listener is bound before SetActive. A button built inactive is still in the object list,
    /// but Click only finds buttons on active objects, so it cannot be clicked until something
    /// activates it.
    /// </summary>
    static Button Button(string name, Action onClick, bool active = true)
    {
        Button button = Add<Button>(name);
        button.onClick.AddListener(onClick);
        button.gameObject.SetActive(active);
        return button;
    }

    /// <summary>
    /// What every scene from 1 on holds: the camera, the GameManager with its blank clips, then the
    /// scene's own screen.
    /// </summary>
    static T Manager<T>(string screen) where T : MonoBehaviour, new()
    {
        // The tag is what lets Camera.main find this camera.
        Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
        GameManager manager = Add<GameManager>("GameManager");
        // GetFields() without flags returns public fields only. Each public AudioClip field gets
        // its own clip named after the field, so playing it prints "sound" followed by that
        // field's name.
        foreach (FieldInfo clip in typeof(GameManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            clip.SetValue(manager, new AudioClip { name = clip.Name });
        }
        // The screen is added last. Behaviours are woken and started in creation order, so the
        // GameManager's Awake and Start run before the screen's.
        return Add<T>(screen);
    }

    static void Title()
    {
        StartInto title = Manager<StartInto>("Title");
        Set(title, "soundImage", Add<Image>("MuteIcon"));
        Set(title, "howtoplayImage", Add<Image>("HowToPlayImage"));
        Set(title, "startButton", Button("Start", title.OnStart));
        Set(title, "continueButton", Button("Continue", title.OnContinue));
        Set(title, "howToPlayButton", Button("HowToPlay", title.OnHowToPlay));
        Set(title, "exitButton", Button("Exit", title.OnExit));
        Button("Sound", title.OnSound);
        Button("Quit", title.OnExitGame);
    }

    static void Win()
    {
        PlayAgain win = Manager<PlayAgain>("Win");
        Set(win, "coinsText", Add<TextMeshProUGUI>("CoinsText"));
        Set(win, "enemiesText", Add<TextMeshProUGUI>("EnemiesText"));
        Button("Replay", win.onReplay);
        Button("MainMenu", win.onMainMenu);
    }

    /// <summary>
    /// A box collider of the given centre and size, on a layer and with a tag.
    /// </summary>
    static GameObject Block(string name, float x, float y, float width, float height, string layer = "Default", string tag = "Untagged", bool trigger = true)
    {
        // NameToLayer registers a layer name on its first use, so layer indexes follow the order
        // in which names first appear. Blocks are triggers unless told otherwise.
        GameObject block = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        block.transform.position = new Vector3(x, y, 0f);
        BoxCollider2D box = block.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return block;
    }

    /// <summary>
    /// The block is centred at y = -1 with height 1, so its top is at y = -0.5. For example,
    /// Ground(-17, -9) is centred at x = -13 with width 8.
    /// </summary>
    static void Ground(float left, float right) => Block("Ground", (left + right) / 2f, -1f, right - left, 1f, "Ground", "Ground", false);

    /// <summary>
    /// An enemy hovering 0.1 over its own stretch of ground, between gaps that turn it back.
    /// </summary>
    static void Enemy<T>(string name, float x) where T : MonoBehaviour, new()
    {
        // The box spans y from -0.4 to 0.6, leaving it 0.1 above the ground's top at -0.5. Its tag
        // is its name, for example "Red Enemy".
        GameObject enemy = Block(name, x, 0.1f, 1f, 1f, tag: name);
        enemy.AddComponent<Rigidbody2D>().gravityScale = 0f;
        enemy.AddComponent<SpriteRenderer>();
        // The explicit LayerMask cast is needed. FieldInfo.SetValue applies no user-defined
        // conversions, so a boxed int would be rejected for a LayerMask field.
        Set(enemy.AddComponent<T>(), "groundLayer", (LayerMask)LayerMask.GetMask("Ground"));
    }

    /// <summary>
    /// Both levels: the map in the README, the HUD, the menu and pause screens, and the hero at 0, 0.
    /// </summary>
    static void Level()
    {
        Condition hud = Manager<Condition>("HUD");
        Set(hud, "healthFill", Add<Image>("HealthFill"));
        Set(hud, "slowedState", Add<Image>("SlowedIcon"));
        Set(hud, "poisonedState", Add<Image>("PoisonedIcon"));

        // The walls at x = -17.5 and 30.5 are solid, span y from -1.5 to 3.5, and close off both
        // ends of the map. Between the ground pieces there are 0.25-wide gaps.
        Block("Wall", -17.5f, 1f, 1f, 5f, "Ground", "Ground", false);
        Ground(-17f, -9f);
        Enemy<RedController>("Red Enemy", -13f);
        // This piece is centred on x = 0, so the hero, created at 0, 0, starts above it.
        Ground(-8.75f, 8.75f);
        Block("PoisonPotion", -7f, 0f, 0.5f, 0.5f, tag: "PoisonPotion");
        Block("HealthPotion", -5.5f, 0f, 0.5f, 0.5f, tag: "HealthPotion");
        // The chained .gameObject puts TreasureOpen on the same object as the Animator.
        Block("Chest", -4f, 0f, 1f, 1f).AddComponent<Animator>().gameObject.AddComponent<TreasureOpen>();
        Block("Ladder", -2f, 1.5f, 1f, 4f, "Ladder");
        Block("Coin", 2f, 0f, 0.5f, 0.5f).AddComponent<CoinCollected>();
        Block("Coin", 3f, 0f, 0.5f, 0.5f).AddComponent<CoinCollected>();
        Block("Mushroom", 5f, 0f, 1f, 1f, "Mushroom");
        Ground(9f, 13.75f);
        Enemy<GreenController>("Green Enemy", 11.5f);
        Ground(14f, 16.75f);
        Ground(17f, 19.75f);
        Enemy<BlueController>("Blue Enemy", 18.5f);
        Ground(20f, 30f);
        Block("Exit", 21f, 0.5f, 1f, 2f).AddComponent<Levelexit>();
        // The spikes span y from -0.5 to 0, so they sit on the ground's top.
        Block("Spikes", 25f, -0.25f, 1f, 0.5f, "Spikes");
        Block("Wall", 30.5f, 1f, 1f, 5f, "Ground", "Ground", false);

        // The arrow enters play when it is created. Engine.Prefab takes it out again before the
        // load wakes the scene, so this template is never woken. Instantiate copies it and wakes
        // each copy.
        GameObject arrow = new GameObject("Arrow");
        arrow.AddComponent<Rigidbody2D>().gravityScale = 0f;
        BoxCollider2D arrowBox = arrow.AddComponent<BoxCollider2D>();
        arrowBox.size = new Vector2(0.5f, 0.2f);
        arrowBox.isTrigger = true;
        arrow.AddComponent<ArrowController>();

        GameObject hero = new GameObject("Hero") { tag = "Player" };
        // These names are the ones a console line can name. Engine.Send looks the action up here
        // and delivers "On" plus the action name to the hero's behaviours.
        hero.AddComponent<PlayerInput>().actions = new InputActionAsset("Move", "Jump", "HoldingBow", "Aim", "Menu", "Pause");
        hero.AddComponent<Rigidbody2D>();
        hero.AddComponent<BoxCollider2D>();
        hero.AddComponent<Animator>();
        AudioSource climb = hero.AddComponent<AudioSource>();
        climb.clip = new AudioClip { name = "climbSFX" };
        PlayerController player = hero.AddComponent<PlayerController>();
        Set(player, "climbAudioSource", climb);
        Set(player, "arrow", Engine.Prefab(arrow));
        // The hero's own transform is used, so arrows spawn at the hero's position.
        Set(player, "arrowSpawnPos", hero.transform);
        Set(player, "Menu", Add<Image>("Menu"));
        Set(player, "Pause", Add<Image>("Pause"));
        Set(player, "Darken", Add<Image>("Darken"));
        // These three buttons are built inactive and cannot be clicked until shown. The main menu
        // button's load happens at the start of the next frame.
        Set(player, "mainMenuButton", Button("MainMenuButton", () => SceneManager.LoadScene(1), false));
        Set(player, "quitButton", Button("QuitButton", Application.Quit, false));
        Set(player, "soundButton", Button("SoundButton", () => GameManager.Instance.setSound(false), false));
    }
}

/// <summary>
/// Starts the game at scene 0 and plays it from typed lines until input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Reset();
        // LoadScene only records the index; the Frame that follows performs the load and wakes the
        // new objects before any input is read.
        SceneManager.LoadScene(0);
        Engine.Frame();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Words that do not parse become 0; for example, "Move 1 x" gives [1, 0], which is
            // sent as the Vector2 (1, 0). An empty line yields an empty array before the check
            // below.
            float[] values = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f).ToArray();
            if (words.Length == 0)
            {
                continue;
            }
            else if (words[0] == "show")
            {
                // Show only prints and runs no frame.
                Engine.Show();
            }
            else if (words[0] == "wait")
            {
                // "wait" with no number waits 0 s and runs no frames. "wait 0.5" runs
                // Math.Round(0.5 × 60) = 30 frames, and stops early if the game quits.
                Engine.Wait(values.FirstOrDefault());
            }
            else
            {
                if (words[0] == "click")
                {
                    // With no name, the argument is null, which matches no button, so only the
                    // failure line is printed.
                    Engine.Click(words.ElementAtOrDefault(1));
                }
                else
                {
                    // Any other first word is an action name. With no values it is sent as pressed
                    // (1); "Jump 0" sends a release, and two values make a Vector2.
                    Engine.Send(words[0], values);
                }
                // The frame still runs when the click or action failed.
                Engine.Frame();
            }
        }
        // Closing the game at the end of input quits it, as closing its window would.
        if (!Engine.quit)
        {
            // The check avoids a second round of OnApplicationQuit calls and a second "quit" line
            // when the game has already quit.
            Application.Quit();
        }
    }
}
