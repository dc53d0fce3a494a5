/*
 * Test base that rebuilds the scene shapes the game scripts search for: named objects, fixed child
 * orders, tags, layers and components, with controller fields filled in by name. Helpers also
 * drive the engine by frame, by time or by one key press, and read back playing clips or shown
 * text. Because Engine is shared static state, every test resets it in the constructor and tests
 * are not run in parallel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes the way the scripts look them up (names, children, components); every test
/// starts from an empty engine.
/// </summary>
public abstract class Scene
{
    /// <summary>
    /// Layer numbers; Player turns them into masks, 1 &lt;&lt; 8 = 256 for ground and 1 &lt;&lt; 9
    /// = 512 for rope.
    /// </summary>
    protected const int Ground = 8, Rope = 9;

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one.
    /// </summary>
    protected Scene() => Engine.Reset();

    protected static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
            gameObject.transform.SetParent(parent.transform);
        // Set after parenting, so x and y are relative to the parent.
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    protected static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component, new() =>
        Make(name, parent, x, y).AddComponent<T>();

    protected static void RunTo(float time)
    {
        // The 0.001 margin keeps float drift in Time.time from running one frame past the target.
        while (Time.time < time - 0.001f)
            Engine.Frame();
    }

    protected static void Press(KeyCode key)
    {
        // The key is held for exactly one frame and released before the next.
        Engine.Hold(key);
        Engine.Frame();
        Engine.Release(key);
    }

    /// <summary>"S&amp;M": child 1 SoundManager, child 2 OtherSounds, child 3 the level sound.</summary>
    protected static GameObject Sounds()
    {
        // Sound is switched on in PlayerPrefs before the sound players are created.
        PlayerPrefs.SetInt("Sound", 1);
        var sounds = Make("S&M");
        Add<AudioSource>("Music", sounds);
        // The array can hold OtherSounds because it derives from SoundManager; both get five clips
        // named after the object, such as "Sounds0" to "Sounds4".
        SoundManager[] players = { Add<SoundManager>("Sounds", sounds), Add<OtherSounds>("OtherSounds", sounds) };
        foreach (var player in players)
        {
            player.gameObject.AddComponent<AudioSource>();
            player.sounds = Enumerable.Range(0, 5).Select(i => new AudioClip { name = player.name + i }).ToArray();
        }
        Add<AudioSource>("LevelSound", sounds).volume = 0;
        return sounds;
    }

    protected static string Playing(GameObject sounds, int child)
    {
        var source = sounds.transform.GetChild(child).GetComponent<AudioSource>();
        // Returns null when nothing is playing, so tests can assert on silence.
        return source.isPlaying ? source.clip.name : null;
    }

    /// <summary>A level of "level 1": GAv3, the level controller T on "Canvas" (gem bar, five
    /// hearts, pause panel, game-over panel last), a floor on the ground layer and FinishPoint.</summary>
    protected static T Level<T>(string on = "Canvas") where T : Component, new()
    {
        Engine.Open("level 1");
        Add<GoogleAnalyticsV3>("GAv3");
        var canvas = Make(on);
        Add<Image>("GemBGFill", canvas);
        var hearts = Make("HealthIcon", canvas, 5, 5);
        for (int i = 0; i < 5; i++)
            Make("Heart", hearts);
        Add<Animator>("GemIcon", canvas);
        // dynamic lets any controller type with these members be used; a missing member fails at
        // run time.
        dynamic level = canvas.AddComponent<T>();
        level.Canvas = canvas;
        level.pausePanel = Make("PausePanel", canvas);
        level.gameOverPanel = Make("GameOverPanel", canvas);
        level.pausePanel.SetActive(false);
        level.gameOverPanel.SetActive(false);
        // A 100-wide floor at y -1 on the Ground layer.
        var floor = Make("Floor", null, 0, -1);
        floor.layer = Ground;
        floor.AddComponent<BoxCollider2D>().size = new Vector2(100, 1);
        Make("FinishPoint", null, 0, -10);
        return (T)level;
    }

    /// <summary>A player: child 0 the animator, 1 the pickup point, 2 the feet, 3 the bubble that
    /// holds the message box and its text; T is its controller.</summary>
    protected static T Player<T>(string name = "Player1", float x = 0, float y = 0) where T : MonoBehaviour, new()
    {
        var player = Make(name, null, x, y);
        player.tag = "Player";
        // Zero gravity keeps the player in place unless a test or controller moves it.
        player.AddComponent<Rigidbody2D>().gravityScale = 0;
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<SpriteRenderer>();
        Add<Animator>("Sprite", player);
        Make("Pickup", player, 0, 0.3f);
        Make("Feet", player, 0, -0.5f);
        var messageBox = Make("MessageBox", Make("Bubble", player, 0, 2));
        messageBox.SetActive(false);
        Add<Text>("Text", messageBox);
        dynamic controller = player.AddComponent<T>();
        controller.ground = 1 << Ground;
        controller.rope = 1 << Rope;
        controller.messageBox = messageBox;
        return (T)controller;
    }

    protected static GameObject Thing(string tag, float x, float y, string name = null, bool trigger = true)
    {
        // The name defaults to the tag.
        var thing = Make(name ?? tag, null, x, y);
        thing.tag = tag;
        thing.AddComponent<BoxCollider2D>().isTrigger = trigger;
        thing.AddComponent<SpriteRenderer>();
        return thing;
    }

    /// <summary>
    /// Reads Bubble (child 3), then MessageBox, then its Text.
    /// </summary>
    protected static string Said(Component player) => player.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text;
}
