/*
 * Drives the ground walker, the flyer and the late-level walker with held and pressed keys, and
 * checks the velocities, facing, animator values, pickups and speech that follow. Contacts come
 * from overlap alone, since Physics2D.Step lets bodies pass through each other, so pickups and
 * hazards are placed on or beside the player, and a body with gravity scale 0 stays where it is
 * put.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : Scene
{
    /// <summary>
    /// Holding right gives 1.3 on the first frame and 4 after 0.2 s; left flips the scale to -1 at
    /// -4; Space sets a y speed of 16, sets onAir and plays OtherSounds0.
    /// </summary>
    [Fact]
    public void GroundPlayerRunsFlipsPushesAndJumpsWithSound()
    {
        Level<LevelControllerLate>();
        var sounds = Sounds();
        var player = Player<MouseController>();
        var body = player.GetComponent<Rigidbody2D>();
        var animator = player.transform.GetChild(0).GetComponent<Animator>();
        Engine.Frame();
        Engine.Hold(KeyCode.RightArrow);
        Engine.Frame();
        Assert.Equal(1.3f, body.velocity.x, 3);
        Engine.Run(0.2f);
        Assert.Equal(4f, body.velocity.x);
        Assert.Equal(1f, animator.GetFloat("speed"));

        // The box starts 0.8 ahead, on the Ground layer, moving at the player's own 4 with no
        // gravity; push must be on after a frame and off a frame after the box is stopped.
        var box = Make("Box", null, player.transform.position.x + 0.8f, 0);
        box.layer = Ground;
        box.AddComponent<BoxCollider2D>();
        box.AddComponent<Rigidbody2D>().velocity = new Vector2(4, 0);
        box.GetComponent<Rigidbody2D>().gravityScale = 0;
        Engine.Frame();
        Assert.True(animator.GetBool("push"));
        box.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Engine.Frame();
        Assert.False(animator.GetBool("push"));

        Engine.Release(KeyCode.RightArrow);
        Engine.Hold(KeyCode.LeftArrow);
        Engine.Frame();
        Assert.Equal(-1f, player.transform.localScale.x);
        Assert.Equal(-4f, body.velocity.x);
        Assert.Equal(1.5f, animator.GetFloat("speed"));

        Press(KeyCode.Space);
        Assert.Equal(16f, body.velocity.y, 3);
        Assert.True(animator.GetBool("onAir"));
        Assert.Equal("OtherSounds0", Playing(sounds, 2));
        Assert.Equal(new[] { "level 1" }, GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>().screens);
    }

    /// <summary>
    /// The safe spot (3, 0) from 2.1 s must not move to x 10 beside the spikes, to x 20 beside the
    /// other placed thing, to x 30 in the air at y 3, or to x 40 while climbing at 0.1.
    /// </summary>
    [Fact]
    public void SafePositionIsKeptOnlyGroundedStillAndAwayFromHazards()
    {
        Level<LevelControllerLate>();
        var player = Player<MouseController>("Player1", 3, 0);
        Thing("Untagged", 11.2f, -0.5f, "Spikes").AddComponent<Finisher>();
        Thing("Untagged", 21.2f, -0.5f, "H");
        RunTo(2.1f);
        Assert.Equal(new Vector3(3, 0, 0), player.safePosition);
        foreach (var (x, y, climb) in new[] { (10f, 0f, 0f), (20f, 0f, 0f), (30f, 3f, 0f), (40f, 0f, 0.1f) })
        {
            player.transform.position = new Vector3(x, y, 0);
            player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, climb);
            Engine.Run(1);
            Assert.Equal(new Vector3(3, 0, 0), player.safePosition);
        }
    }

    /// <summary>
    /// The rope's circle has a world radius of 20 × 0.1 = 2, because WorldRadius scales by the
    /// larger scale part, so the player at the origin overlaps it at once. Held, the player must be
    /// the rope's child, the rope past x 2 and the player 1.171 to its right, and the player still
    /// jumps at 16 after the rope is raised by 5.
    /// </summary>
    [Fact]
    public void RopeGrabCarriesThePlayer()
    {
        Level<LevelControllerLate>();
        var player = Player<MouseController>();
        var rope = Make("Rope", null, 0.5f, 0.3f);
        rope.layer = Rope;
        rope.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        rope.AddComponent<CircleCollider2D>().radius = 20;
        rope.AddComponent<DistanceJoint2D>();
        rope.AddComponent<Rigidbody2D>().gravityScale = 0;
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(2, 0);
        Engine.Run(1);
        Assert.Equal(rope.transform, player.transform.parent);
        Assert.True(rope.transform.position.x > 2);
        Assert.Equal(rope.transform.position.x + 1.171f, player.transform.position.x, 2);
        rope.transform.position += new Vector3(0, 5, 0);
        Engine.Frame();
        Press(KeyCode.Space);
        Assert.Equal(16f, player.GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    /// <summary>
    /// Touching the gem counts one, animates GemIcon, puts DiamondEffect at the gem's spot,
    /// destroys the gem and plays Sounds1.
    /// </summary>
    [Fact]
    public void GemIsEarnedWithEffectAndSound()
    {
        var level = Level<LevelControllerLate>();
        var sounds = Sounds();
        Player<MouseController>();
        var gem = Thing("Gem", 0.2f, 0.4f);
        Engine.Frame();
        Assert.Equal(1, level.targetGem);
        Assert.True(GameObject.Find("GemIcon").GetComponent<Animator>().GetBool("Anim"));
        Assert.Equal(new Vector3(0.2f, 0.4f, 0), GameObject.Find("DiamondEffect").transform.position);
        Assert.True(gem == null);
        Assert.Equal("Sounds1", Playing(sounds, 1));
    }

    /// <summary>
    /// Key2 sets only hasKey2, which opens only the gate tagged Gate2 and is used up; the plain key
    /// then opens the plain gate within 0.04 s and is used up too.
    /// </summary>
    [Fact]
    public void KeysOpenOnlyTheirOwnGates()
    {
        Level<LevelControllerLate>();
        var player = Player<MouseController>();
        Thing("Key", 0, 0.3f, "Key2");
        Engine.Frame();
        Assert.True(player.hasKey2);
        Assert.False(player.hasKey);
        var gate = Thing("Gate", 0, 0.3f).AddComponent<GateFadeOut>();
        var gate2 = Thing("Gate", 0, 0.3f, "Gate2").AddComponent<GateFadeOut>();
        Engine.Frame();
        Assert.True(gate2.destroyFlag);
        Assert.False(gate.destroyFlag);
        Assert.False(player.hasKey2);
        Thing("Key", 0, 0.3f);
        Engine.Run(0.04f);
        Assert.True(gate.destroyFlag);
        Assert.False(player.hasKey);
    }

    /// <summary>
    /// Pressing M locks the player and types the first line a letter at a time, H and then Hi by
    /// 0.1 s; Go shows by 1.7 s, and by 3.3 s the player is free, the box is hidden and Door, named
    /// after the '/', is typing Open.
    /// </summary>
    [Fact]
    public void SpeechBoxTypesRepeatsUnlocksAndHandsOn()
    {
        Level<LevelControllerLate>();
        var player = Player<MouseController>();
        player.messageTexts = new[] { "Hi*", "Go/Door_", "End" };
        var door = Player<MouseController>("Door", 10, 0);
        door.messageTexts = new[] { "Open" };
        Press(KeyCode.M);
        Assert.True(player.isLocked);
        Assert.Equal("H", Said(player));
        RunTo(0.1f);
        Assert.Equal("Hi", Said(player));
        RunTo(1.7f);
        Assert.Equal("Go", Said(player));
        Assert.True(player.isLocked);
        RunTo(3.3f);
        Assert.False(player.isLocked);
        Assert.False(player.messageBox.activeSelf);
        Assert.Equal("O", Said(door));
        // Two later Message calls, 2.2 s apart, must leave the third line being typed.
        player.Message();
        RunTo(5.5f);
        player.Message();
        Assert.Equal("E", Said(player));
    }

    /// <summary>
    /// At speed 3, left with up gives (-3, 3) and faces left, right with down gives (3, -3) and
    /// faces right, and with no vertical key held the y speed must stay 0 over a frame.
    /// </summary>
    [Fact]
    public void FlyingPlayerMovesFourWaysAndPicksUpGemsAndKeys()
    {
        var level = Level<LevelControllerAir>();
        var player = Player<Adamopter>("Player1", 0, 5);
        player.movementSpeed = 3;
        player.lookRight = true;
        var body = player.GetComponent<Rigidbody2D>();
        Engine.Hold(KeyCode.LeftArrow);
        Engine.Hold(KeyCode.UpArrow);
        Engine.Frame();
        Assert.Equal(new Vector2(-3, 3), body.velocity);
        Assert.Equal(-1f, player.transform.localScale.x);
        Engine.Release(KeyCode.UpArrow);
        Engine.Hold(KeyCode.RightArrow);
        Engine.Hold(KeyCode.DownArrow);
        Engine.Frame();
        Assert.Equal(new Vector2(3, -3), body.velocity);
        Assert.Equal(1f, player.transform.localScale.x);
        Engine.Release(KeyCode.DownArrow);
        body.velocity = Vector2.zero;
        Engine.Frame();
        Assert.Equal(0, body.velocity.y);

        Engine.Reset();
        level = Level<LevelControllerAir>();
        player = Player<Adamopter>("Player1", 0, 5);
        Thing("Gem", 0, 5.3f);
        Thing("Key", 0, 5.3f);
        Engine.Frame();
        Assert.Equal(1, level.targetGem);
        Assert.True(player.hasKey);
        var gate = Thing("Gate", 0, 5.3f).AddComponent<GateFadeOut>();
        Engine.Frame();
        Assert.True(gate.destroyFlag);
        Assert.False(player.hasKey);
    }

    /// <summary>
    /// The safe spot (0, 5) must hold after the flyer is moved to y 1 and to y 20 with gravity on;
    /// a single-line speech locks the flyer, then shows Hi and unlocks it within 1.7 s.
    /// </summary>
    [Fact]
    public void FlyingSafePositionNeedsNoGravityNoGroundNearAndSpeechUnlocks()
    {
        Level<LevelControllerAir>();
        var player = Player<Adamopter>("Player1", 0, 5);
        player.messageTexts = new[] { "Hi_" };
        RunTo(2.1f);
        Assert.Equal(new Vector3(0, 5, 0), player.safePosition);
        player.transform.position = new Vector3(0, 1, 0);
        Engine.Run(1);
        player.transform.position = new Vector3(0, 20, 0);
        player.GetComponent<Rigidbody2D>().gravityScale = 1;
        Engine.Run(1);
        Assert.Equal(new Vector3(0, 5, 0), player.safePosition);

        player.Message();
        Assert.True(player.isLocked);
        Engine.Run(1.7f);
        Assert.Equal("Hi", Said(player));
        Assert.False(player.isLocked);
    }

    /// <summary>
    /// A ground walker with a MouseControllerLate added and tinted red.
    /// </summary>
    static MouseControllerLate LatePlayer()
    {
        Level<LevelControllerLate>("Main Camera");
        var player = Player<MouseController>();
        player.gameObject.AddComponent<Animator>();
        var late = player.gameObject.AddComponent<MouseControllerLate>();
        late.characterColor = Color.red;
        return late;
    }

    /// <summary>
    /// With MouseController off, only the late script acts: drag 2 and a jump of 11 on the ground;
    /// an Up press while holding left gives (-3, 10), faces left and sets drag 0.1; a jump in water
    /// gives 7.
    /// </summary>
    [Fact]
    public void LatePlayerRunsAtThreeAndJumpsByState()
    {
        var late = LatePlayer();
        late.GetComponent<MouseController>().enabled = false;
        var body = late.GetComponent<Rigidbody2D>();
        Engine.Frame();
        Assert.Equal(2f, body.drag);
        Press(KeyCode.Space);
        Assert.Equal(11f, body.velocity.y, 3);

        body.velocity = Vector2.zero;
        Engine.Hold(KeyCode.LeftArrow);
        Engine.Frame();
        Press(KeyCode.UpArrow);
        Assert.Equal(new Vector2(-3, 10), body.velocity);
        Assert.Equal(-1f, late.transform.localScale.x);
        Assert.Equal(0.1f, body.drag);

        body.velocity = Vector2.zero;
        late.onWater = true;
        Press(KeyCode.Space);
        Assert.Equal(7f, body.velocity.y, 3);
    }

    /// <summary>
    /// Potion, coin and poison overlap the player: the potion goes, Health and Gold objects appear
    /// at their spots, and the poison drops the sprite's green below 0.1 until, 3 s after the
    /// poison is gone, it is back above 0.9.
    /// </summary>
    [Fact]
    public void LatePlayerTouchesPickupsPoisonPegAndEnd()
    {
        var late = LatePlayer();
        var sprite = late.GetComponent<SpriteRenderer>();
        var potion = Thing("Health", 0.3f, 0, "Potion");
        Thing("Coin", -0.3f, 0, "Money");
        var poison = Thing("Untagged", 0, 0, "Poison");
        Engine.Run(0.1f);
        Assert.True(potion == null);
        Assert.Equal(new Vector3(0.3f, 0, 0), GameObject.Find("Health").transform.position);
        Assert.Equal(new Vector3(-0.3f, 0, 0), GameObject.Find("Gold").transform.position);
        Assert.True(sprite.color.g < 0.1f);
        Object.Destroy(poison);
        Engine.Run(3);
        Assert.True(sprite.color.g > 0.9f);

        // Touching the peg sets its Anim flag; touching End disables the player's controller and
        // collider, sets gameOverFlag and turns off End's collider.
        var peg = Thing("Peg", 0, 0);
        peg.AddComponent<Animator>().state = "Idle";
        var end = Thing("End", 0, 0);
        Engine.Frame();
        Assert.True(peg.GetComponent<Animator>().GetBool("Anim"));
        Assert.False(late.GetComponent<MouseController>().enabled);
        Assert.False(late.GetComponent<BoxCollider2D>().enabled);
        Assert.True(late.gameOverFlag);
        Assert.False(end.GetComponent<BoxCollider2D>().enabled);
    }
}
