// The example plays the engine's part: it builds one ground level ("level 1") from the game's real
// scripts, the way they expect the scene, holds the right arrow and runs frames until the level ends.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main registers three scenes, of which only "level 1" has a builder, and opens it so that
/// BuildLevel makes its objects at once. The scripts get their first Awake and Start inside the
/// first Engine.Frame, not in BuildLevel. With the right arrow held, each frame polls the
/// LevelControllerLate on Canvas and prints a line whenever targetGem changes. The loop stops only
/// after a script has asked for another scene and the engine has loaded it at the end of a frame.
/// </summary>
static class Program
{
    /// <summary>
    /// Used both for Floor's layer and for the bit mask 1 &lt;&lt; 8 = 256 given to
    /// MouseController.ground, so the two stay in step.
    /// </summary>
    const int GroundLayer = 8;

    /// <summary>
    /// The parent is set before the position, so x and y are relative to the parent: Make("Feet",
    /// player1, 0, -0.5f) puts Feet half a unit below Player1.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
            gameObject.transform.SetParent(parent.transform);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    static void BuildLevel()
    {
        Make("GAv3").AddComponent<GoogleAnalyticsV3>();
        Make("LoadingCanvas").AddComponent<LoadingScreen>();

        var sounds = Make("S&M");
        sounds.AddComponent<SoundAndMusic>().isPersistant = true;
        Make("Music", sounds).AddComponent<AudioSource>();
        // The array's type means OtherSounds derives from SoundManager; both get an AudioSource
        // and five empty (null) clip slots.
        SoundManager[] players = { Make("Sounds", sounds).AddComponent<SoundManager>(), Make("OtherSounds", sounds).AddComponent<OtherSounds>() };
        foreach (var player in players)
        {
            player.gameObject.AddComponent<AudioSource>();
            player.sounds = new AudioClip[5];
        }

        var canvas = Make("Canvas");
        Make("GemBGFill", canvas).AddComponent<Image>();
        var hearts = Make("HealthIcon", canvas);
        for (int i = 0; i < 5; i++)
            Make("Heart", hearts);
        Make("GemIcon", canvas).AddComponent<Animator>();
        var level = canvas.AddComponent<LevelControllerLate>();
        level.Canvas = canvas;
        level.pausePanel = Make("PausePanel", canvas);
        level.gameOverPanel = Make("GameOverPanel", canvas);
        level.pausePanel.SetActive(false);
        level.gameOverPanel.SetActive(false);

        // A 40-unit box centred at x 15 spans x -5 to 35, reaching past LevelEnd at x 20.
        var floor = Make("Floor", null, 15, -1);
        floor.layer = GroundLayer;
        floor.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        Make("FinishPoint", null, 0, -10);

        // The stand-in resolves no contacts, so the player walks without gravity along the floor.
        var player1 = Make("Player1");
        player1.tag = "Player";
        player1.AddComponent<Rigidbody2D>().gravityScale = 0;
        player1.AddComponent<BoxCollider2D>();
        player1.AddComponent<SpriteRenderer>();
        Make("Sprite", player1).AddComponent<Animator>();
        Make("Pickup", player1, 0, 0.3f);
        Make("Feet", player1, 0, -0.5f);
        var messageBox = Make("MessageBox", Make("Bubble", player1, 0, 2));
        messageBox.SetActive(false);
        Make("Text", messageBox).AddComponent<Text>();
        var controller = player1.AddComponent<MouseController>();
        controller.ground = 1 << GroundLayer;
        controller.messageBox = messageBox;

        // The gems land at x 3, 5 and 7, at the same height as the player's Pickup child.
        for (int i = 0; i < 3; i++)
        {
            var gem = Make("Gem", null, 3 + 2 * i, 0.3f);
            gem.tag = "Gem";
            gem.AddComponent<CircleCollider2D>().radius = 0.2f;
        }

        var crate = Make("Crate", null, 12, 0);
        crate.AddComponent<BoxCollider2D>().isTrigger = true;
        crate.AddComponent<SpriteRenderer>();
        crate.AddComponent<Box>();

        var end = Make("LevelEnd", null, 20, 0);
        end.AddComponent<BoxCollider2D>().isTrigger = true;
        end.AddComponent<LevelEndPoint>();
    }

    static void Main()
    {
        Engine.AddScene("Main Menu");
        Engine.AddScene("level 1", BuildLevel);
        Engine.AddScene("DialogScene");
        Engine.Open("level 1");
        Console.WriteLine("Scene: " + Application.loadedLevelName);

        var level = GameObject.Find("Canvas").GetComponent<LevelControllerLate>();
        float gems = 0;
        // The key counts as pressed only until the first Frame ends, so scripts see GetKeyDown
        // once and GetKey on every frame.
        Engine.Hold(KeyCode.RightArrow);
        while (Application.loadedLevelName == "level 1")
        {
            Engine.Frame();
            // level is tested through Object's bool conversion, so printing stops once the
            // controller is destroyed.
            if (level && level.targetGem != gems)
            {
                Console.WriteLine($"{Time.time:F2} s: gems {level.targetGem} (+{level.targetGem - gems}), health {level.health}");
                gems = level.targetGem;
            }
        }
        Console.WriteLine($"{Time.time:F2} s: scene \"{Application.loadedLevelName}\" loaded, lastSubmittedLevel {PlayerPrefs.GetInt("lastSubmittedLevel")} saved");
    }
}
