/*
 * Exercises the level controllers and the objects a player meets in a level, each test building a
 * small scene with the Scene helpers and stepping it by Engine frames or timed runs.
 * Physics2D.Step sends trigger and collision messages on overlap but never stops one body against
 * another, so things are placed overlapping, or moved there by hand, to set off a contact.
 * Engine.Reset starts a fresh scene, so later parts of a test build everything again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Scene
{
    /// <summary>
    /// Three gems must give a 0.2 bar fill and four lit hearts of five; seventeen more make twenty,
    /// after which the gem count is back to 0, health is 4, and the fifth heart and a
    /// HearthWithAnim object show.
    /// </summary>
    [Fact]
    public void GemsFillTheBarHeartsShowHealthAndTheTwentiethGemGivesALife()
    {
        var level = Level<LevelControllerLate>();
        Player<MouseController>();
        Engine.Frame();
        for (int i = 0; i < 3; i++)
            level.EarnGem();
        Engine.Run(1);
        Assert.Equal(0.2f, GameObject.Find("GemBGFill").GetComponent<Image>().fillAmount, 3);
        var hearts = GameObject.Find("HealthIcon").transform;
        Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(0, 5).Select(i => hearts.GetChild(i).gameObject.activeSelf));
        for (int i = 0; i < 17; i++)
            level.EarnGem();
        Engine.Frame();
        Assert.Equal(4, level.health);
        Assert.Equal(0, level.targetGem);
        Assert.True(hearts.GetChild(4).gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("HearthWithAnim"));
    }

    /// <summary>
    /// Drops the player below the level, then runs 0.6 s for the fall to be handled.
    /// </summary>
    static void Fall(Component player)
    {
        player.transform.position = new Vector3(player.transform.position.x, -11, 0);
        Engine.Run(0.6f);
    }

    /// <summary>
    /// The platform sits 0.9 under the player with a collider so the two overlap; it must be below
    /// -5 by 2.1 s, and the respawn must put both back where they started.
    /// </summary>
    [Fact]
    public void FallRespawnsAtTheSafePositionReloadsOrEndsTheGame()
    {
        var level = Level<LevelControllerLate>();
        var player = Player<MouseController>("Player1", 3, 0);
        var platform = Add<PlatformFall>("Platform", Make("FallingObjects"), 3, -0.9f);
        platform.gameObject.AddComponent<BoxCollider2D>();
        RunTo(2.1f);
        Assert.True(platform.transform.position.y < -5);
        player.transform.position = new Vector3(3, -11, 0);
        // Frames run until health drops, at most 40, so a respawn that never comes fails the
        // asserts instead of looping forever.
        for (int i = 0; i < 40 && level.health == 3; i++)
            Engine.Frame();
        Assert.Equal(2, level.health);
        Assert.Equal(new Vector3(3, 0, 0), player.transform.position);
        Assert.Equal(new Vector3(3, -0.9f, 0), platform.transform.position);
        Assert.True(player.enabled);
        Assert.Equal(1, Time.timeScale);

        // With one health left the fall ends the game: game-over panel on, the canvas's first
        // child off, time stopped.
        level.health = 1;
        Fall(player);
        Assert.True(level.gameOverPanel.activeSelf);
        Assert.False(GameObject.Find("Canvas").transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);

        // A new level's controller must be gone after a fall, with level 1 loaded; == is used
        // because, as with UnityEngine.Object, a destroyed object compares equal to null while the
        // reference is still held.
        Engine.Reset();
        level = Level<LevelControllerLate>();
        Fall(Player<MouseController>());
        Assert.True(level == null);
        Assert.Equal("level 1", Application.loadedLevelName);
    }

    /// <summary>
    /// Pause stops time and shows the panel, a second call undoes both, and Back reaches Main Menu
    /// a frame later.
    /// </summary>
    [Fact]
    public void PauseResumesAndBackGoesToTheMenuThroughTheLoadingScreen()
    {
        var level = Level<LevelControllerLate>();
        Player<MouseController>();
        Add<LoadingScreen>("LoadingCanvas");
        Engine.Frame();
        level.PauseResume();
        Assert.Equal(0, Time.timeScale);
        Assert.True(level.pausePanel.activeSelf);
        level.PauseResume();
        Assert.Equal(1, Time.timeScale);
        Assert.False(level.pausePanel.activeSelf);
        level.Back();
        Engine.Frame();
        Assert.Equal("Main Menu", Application.loadedLevelName);
    }

    /// <summary>
    /// Music must pass 0.5 by 2.1 s, drop to 0 on pause and stay 0 after damage; the damaged flyer
    /// falls with gravity scale 2, disabled, until the respawn restores scale 0, its start at (0,
    /// 5) and control.
    /// </summary>
    [Fact]
    public void FlyingLevelFadesItsSoundAndRespawnsWithoutGravity()
    {
        var level = Level<LevelControllerAir>();
        var music = Sounds().transform.GetChild(3).GetComponent<AudioSource>();
        var player = Player<Adamopter>("Player1", 0, 5);
        var body = player.GetComponent<Rigidbody2D>();
        RunTo(2.1f);
        Assert.True(music.volume > 0.5f);
        level.PauseResume();
        Assert.Equal(0, music.volume);
        Assert.Equal(0, Time.timeScale);
        level.PauseResume();
        level.setDamage(0);
        Assert.Equal(0, music.volume);
        Assert.Equal(2, body.gravityScale);
        Assert.False(player.enabled);
        for (int i = 0; i < 200 && level.health == 3; i++)
            Engine.Frame();
        Assert.Equal(2, level.health);
        Assert.Equal(0, body.gravityScale);
        Assert.Equal(new Vector3(0, 5, 0), player.transform.position);
        Assert.True(player.enabled);

        // Damage one frame into a fresh level, right after a pause and resume, must see the
        // controller destroyed within 3 s.
        Engine.Reset();
        level = Level<LevelControllerAir>();
        Player<Adamopter>("Player1", 0, 5);
        Engine.Frame();
        level.PauseResume();
        Assert.True(level.pausePanel.activeSelf);
        level.PauseResume();
        level.setDamage(0);
        Engine.Run(3);
        Assert.True(level == null);
    }

    [Fact]
    public void TwoPlayerLevelSwapsPlayersBouncesOnEndAndStopsWhenOneFalls()
    {
        Engine.Open("level 1");
        Add<GoogleAnalyticsV3>("GAv3");
        var one = Player<MouseController>();
        var two = Player<MouseController>("Player2", 5, 0);
        two.enabled = false;
        var canvas = Make("Canvas");
        var hud = Make("Hud", canvas);
        var over = Make("GameOverPanel", canvas);
        over.SetActive(false);
        var level = Add<LevelController>("Main Camera");
        level.player1 = one.gameObject;
        level.player2 = two.gameObject;
        level.player1Controls = Make("Controls1");
        level.player2Controls = Make("Controls2");
        level.Canvas = canvas;
        Engine.Frame();
        level.ChangePlayer();
        Assert.False(one.enabled);
        Assert.True(two.enabled);
        Assert.False(level.player1Controls.activeSelf);
        Assert.True(level.player2Controls.activeSelf);

        // Player one overlaps End at the origin: it must lose its box colliders and get an upward
        // speed of 6, and player two is disabled again.
        Thing("End", 0, 0);
        Engine.Frame();
        Assert.Empty(one.GetComponents<BoxCollider2D>());
        Assert.Equal(6f, one.GetComponent<Rigidbody2D>().velocity.y, 3);
        Assert.False(two.enabled);

        // Player two dropped to y -7 must not end the game within 0.4 s, but by 0.6 s the HUD
        // hides, game-over shows and time stops.
        two.transform.position = new Vector3(5, -7, 0);
        Engine.Run(0.4f);
        Assert.True(hud.activeSelf);
        Engine.Run(0.2f);
        Assert.False(hud.activeSelf);
        Assert.True(over.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    /// <summary>
    /// Players get gravity-free bodies, since Physics2D.Step reports only pairs with a body on one
    /// side, and gravity would pull them out of the gate.
    /// </summary>
    [Fact]
    public void GateReloadsWhenBothPlayersAreInside()
    {
        Engine.Open("level 2");
        Thing("Untagged", 0, 0, "Gate").AddComponent<GateController>();
        foreach (var (name, x) in new[] { ("Player1", 0f), ("Player2", 10f) })
            Make(name, null, x, 0).AddComponent<BoxCollider2D>().gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        // A plain scene object that survives while only Player1 is inside and is gone once Player2
        // joins and level 2 loads again.
        var marker = Make("Marker");
        Engine.Run(0.1f);
        Assert.False(marker == null);
        GameObject.Find("Player2").transform.position = Vector3.zero;
        Engine.Run(0.1f);
        Assert.True(marker == null);
        Assert.Equal("level 2", Application.loadedLevelName);
    }

    /// <summary>
    /// Spikes meet the walker as a trigger; the saw is built with trigger false so the flyer gets
    /// the collision message instead, and either way the player must end up disabled.
    /// </summary>
    [Fact]
    public void FinisherDamagesThePlayerByTriggerOrCollisionOnEitherLevel()
    {
        Level<LevelControllerLate>();
        var walker = Player<MouseController>();
        Thing("Untagged", 0, 0, "Spikes").AddComponent<Finisher>();
        Engine.Frame();
        Assert.False(walker.enabled);

        Engine.Reset();
        Level<LevelControllerAir>();
        var flyer = Player<Adamopter>("Player1", 0, 5);
        Thing("Untagged", 0, 5, "Saw", trigger: false).AddComponent<Finisher>();
        Engine.Frame();
        Assert.False(flyer.enabled);
    }

    /// <summary>
    /// The crate overlaps the player from 0.5 away; within 0.5 s it must give 3 to 5 gems, turn off
    /// its collider, fade, spawn Diamonds and play Sounds2.
    /// </summary>
    [Fact]
    public void CrateFadesAndGivesThreeToFiveGems()
    {
        var level = Level<LevelControllerLate>();
        var sounds = Sounds();
        Player<MouseController>();
        var crate = Thing("Untagged", 0.5f, 0, "Crate");
        crate.AddComponent<Box>();
        Engine.Run(0.5f);
        Assert.InRange(level.targetGem, 3, 5);
        Assert.False(crate.GetComponent<BoxCollider2D>().enabled);
        Assert.True(crate.GetComponent<SpriteRenderer>().color.a < 1);
        Assert.NotNull(GameObject.Find("Diamonds"));
        Assert.Equal("Sounds2", Playing(sounds, 1));
    }

    /// <summary>
    /// Two finish crates against a target of 2: touching the one at 0.5 leaves the hidden Prize
    /// off, and only reaching the one at 10.5 shows it.
    /// </summary>
    [Fact]
    public void FinishCratesRevealTheLevelFinisherAtItsTarget()
    {
        Level<LevelControllerLate>();
        var player = Player<MouseController>();
        var finisher = Add<LevelFinisher>("LevelFinisher");
        finisher.targetItemCount = 2;
        var prize = Make("Prize", finisher.gameObject);
        prize.SetActive(false);
        foreach (var x in new[] { 0.5f, 10.5f })
            Thing("Untagged", x, 0, "Crate").AddComponent<Box>().finishTrigger = true;
        Engine.Frame();
        Assert.False(prize.activeSelf);
        player.transform.position = new Vector3(10, 0, 0);
        Engine.Frame();
        Assert.True(prize.activeSelf);
    }

    /// <summary>
    /// Touching LevelEnd must store 1 as lastSubmittedLevel and load DialogScene.
    /// </summary>
    [Fact]
    public void LevelEndSavesTheLevelAndLoadsTheDialog()
    {
        Level<LevelControllerLate>();
        Add<LoadingScreen>("LoadingCanvas");
        Player<MouseController>();
        Thing("Untagged", 0.5f, 0, "LevelEnd").AddComponent<LevelEndPoint>();
        Engine.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("lastSubmittedLevel"));
        Assert.Equal("DialogScene", Application.loadedLevelName);
    }
}
