/*
 * Exercises the level props (pressure plates, gate fade, number cube, clouds, guide steps,
 * extra-life heart, follow camera, sun arc and rope line) by building minimal scenes through the
 * Scene helpers, advancing the engine by frames or seconds, then asserting on positions, flags,
 * colours and audio. Plates are trigger colliders and the solid Block is what presses them, so
 * most plate tests move the block on or off a plate between runs. Each test is independent because
 * the base constructor resets the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropTests : Scene
{
    /// <summary>
    /// Builds a trigger-collider plate with an Animator, aimed at target and defaulting to the Move
    /// event; tests then set lastPos, toggle, one-shot or rotation options on the returned trigger.
    /// </summary>
    static PlatformTrigger Plate(float x, GameObject target)
    {
        var plate = Thing("Untagged", x, 0, "Plate");
        plate.AddComponent<Animator>();
        var trigger = plate.AddComponent<PlatformTrigger>();
        trigger.targetObject = target;
        trigger.currentEvent = PlatformTrigger.eventTypes.Move;
        return trigger;
    }

    /// <summary>
    /// A solid, non-trigger box with zero gravity, so it stays exactly where a test puts it and
    /// presses whichever plate it overlaps.
    /// </summary>
    static GameObject Block(float x)
    {
        var block = Thing("Block", x, 0.5f, trigger: false);
        block.AddComponent<Rigidbody2D>().gravityScale = 0;
        return block;
    }

    [Fact]
    public void TogglePlatesMoveTheirTargetsWhilePressedAndReturnThem()
    {
        // Child 2 is OtherSounds; a clip is started here so the final assertion can show that it
        // is no longer playing once the plates have been used.
        var clip = Sounds().transform.GetChild(2).GetComponent<AudioSource>();
        clip.clip = new AudioClip { name = "0347513" };
        clip.Play();
        var door = Make("Door", null, 0, 5);
        var lift = Make("Lift", null, 3, 5);
        // Zero gravity keeps the lift from falling, so its height only changes when the plate
        // drives it.
        lift.AddComponent<Rigidbody2D>().gravityScale = 0;
        var plates = new[] { Plate(0, door), Plate(0.6f, lift) };
        plates[0].lastPos = new Vector3(0, 8, 0);
        plates[1].lastPos = new Vector3(3, 8, 0);
        foreach (var plate in plates)
            plate.isToggle = true;
        // At x 0.3 the block sits between the plates at 0 and 0.6, and the assertions below expect
        // both targets to move.
        var block = Block(0.3f);
        Engine.Run(3);
        Assert.True(plates[0].GetComponent<Animator>().GetBool("Push"));
        // The door starts at y 5 with lastPos y 8, so above 7.5 means it has nearly reached
        // lastPos; below 5.5 later means it has gone back.
        Assert.True(door.transform.position.y > 7.5f);
        Assert.True(lift.transform.position.y > 7);
        // Moving the block far off both plates releases them, which for toggle plates must return
        // their targets.
        block.transform.position = new Vector3(10, 0, 0);
        Engine.Run(3);
        Assert.False(plates[0].GetComponent<Animator>().GetBool("Push"));
        Assert.True(door.transform.position.y < 5.5f);
        Assert.True(lift.transform.position.y < 6);
        Assert.False(clip.isPlaying);
    }

    [Fact]
    public void OneShotPlateKeepsTurningAfterItIsLeft()
    {
        var sounds = Sounds();
        var bridge = Make("Bridge");
        var plate = Plate(0, bridge);
        plate.isOneShot = true;
        plate.currentEvent = PlatformTrigger.eventTypes.Rotation;
        plate.targetRotationObject = Make("Goal");
        plate.targetRotationObject.transform.rotation = Quaternion.Euler(0, 0, 90);
        plate.rotationSpeed = 5;
        var lift = Make("Lift", null, 3, 5);
        lift.AddComponent<Rigidbody2D>().gravityScale = 0;
        var liftPlate = Plate(10, lift);
        liftPlate.isOneShot = true;
        liftPlate.lastPos = new Vector3(3, 8, 0);
        var block = Block(0);
        Engine.Run(0.04f);
        // Child 1 is the SoundManager, whose clips are named "Sounds0" to "Sounds4", so this
        // expects clip index 3 to be playing after the press.
        Assert.Equal("Sounds3", Playing(sounds, 1));
        // x 10 is the lift plate, so this one move both leaves the bridge plate and presses the
        // lift plate.
        block.transform.position = new Vector3(10, 0, 0);
        Engine.Run(2);
        // The bridge must still reach the goal's 90 degrees even though its plate was left after
        // 0.04 s.
        Assert.Equal(90, bridge.transform.eulerAngles.z, 0);
        Assert.True(lift.GetComponent<Rigidbody2D>().velocity.y > 0);
    }

    [Fact]
    public void PressedMultiTriggerPlateDisablesItsPartner()
    {
        var first = Plate(0, Make("DoorA"));
        var second = Plate(5, Make("DoorB"));
        first.multiTrigger = second.multiTrigger = true;
        first.otherTrigger = second.gameObject;
        second.otherTrigger = first.gameObject;
        var block = Block(0);
        Engine.Run(0.1f);
        // While the first plate is pressed its partner is disabled; with the block at x 20 neither
        // plate is pressed and the partner must be enabled again.
        Assert.False(second.enabled);
        block.transform.position = new Vector3(20, 0, 0);
        Engine.Run(0.1f);
        Assert.True(second.enabled);
    }

    [Fact]
    public void OpenedGateLosesItsColliderClearsTheKeyOnceAndFades()
    {
        Level<LevelControllerLate>();
        var player = Player<MouseController>();
        var gate = Thing("Gate", 10, 0);
        var fade = gate.AddComponent<GateFadeOut>();
        fade.destroyKey = true;
        // One frame first so the controllers start up before the key and the destroy flag are set.
        Engine.Frame();
        player.hasKey = true;
        fade.destroyFlag = true;
        Engine.Run(1);
        Assert.Null(gate.GetComponent<BoxCollider2D>());
        Assert.False(player.hasKey);
        Assert.True(gate.GetComponent<SpriteRenderer>().color.a < 0.9f);
        // Giving the key back and running a frame checks that the key is cleared only once, not on
        // every frame.
        player.hasKey = true;
        Engine.Frame();
        Assert.True(player.hasKey);
    }

    [Fact]
    public void CubeWritesEachNumberOnTheFaceTurningIntoView()
    {
        var cube = Add<MeshRenderer>("Cube").gameObject;
        var faces = Enumerable.Range(0, 4).Select(i => Add<TextMesh>("Face" + i, cube)).ToArray();
        faces[0].gameObject.AddComponent<MeshRenderer>();
        var back = Add<TextMesh>("Back", faces[1].gameObject);
        var controller = cube.AddComponent<CubeController>();
        // The face a number lands on follows the turn: Up writes 2 on face 1 and on its Back
        // child, Down returns 1 to face 0, and a second Down wraps from 1 to 3 on face 3.
        controller.numbers = new[] { 1, 2, 3 };
        Engine.Frame();
        Press(KeyCode.UpArrow);
        Assert.Equal("2", faces[1].text);
        Assert.Equal("2", back.text);
        Press(KeyCode.DownArrow);
        Assert.Equal("1", faces[0].text);
        Press(KeyCode.DownArrow);
        Assert.Equal("3", faces[3].text);
        Engine.Run(3);
        // Net one step down; after the turns settle the test expects 270 degrees around y and a
        // scale of about 4.2.
        Assert.Equal(270, cube.transform.eulerAngles.y, 0);
        Assert.Equal(4.2f, cube.transform.localScale.x, 1);
    }

    /// <summary>
    /// Clouds start at FirstPos (0, 2) and head for LastPos (10, 0); Speed and type vary per test.
    /// </summary>
    static CloudAnim Cloud(CloudAnim.MoveAnimationType type, float speed)
    {
        var cloud = Add<CloudAnim>("Cloud", null, 0, 2);
        cloud.AnimType = type;
        cloud.FirstPos = new Vector3(0, 2, 0);
        cloud.LastPos = new Vector3(10, 0, 0);
        cloud.Speed = speed;
        return cloud;
    }

    [Fact]
    public void OnceCloudEasesTowardLastPosAtItsOwnHeight()
    {
        var cloud = Cloud(CloudAnim.MoveAnimationType.Once, 1);
        Engine.Run(1);
        var x = cloud.transform.localPosition.x;
        Assert.InRange(x, 1, 9);
        // LastPos has y 0, yet the once cloud must keep its own height of 2 while x advances.
        Assert.Equal(2, cloud.transform.localPosition.y);
        Engine.Run(1);
        Assert.True(cloud.transform.localPosition.x > x);
    }

    [Fact]
    public void LoopSnapsBackPingPongTurnsAtBothEndsAndResetRestartWork()
    {
        var loop = Cloud(CloudAnim.MoveAnimationType.Loop, 5);
        var ping = Cloud(CloudAnim.MoveAnimationType.PingPong, 10);
        var loops = new List<float>();
        var pings = new List<float>();
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame();
            loops.Add(loop.transform.localPosition.x);
            pings.Add(ping.transform.localPosition.x);
        }
        // Seeing 0 again and never reaching 10 shows the loop cloud snaps back to the start.
        Assert.Contains(0, loops);
        Assert.True(loops.Max() < 10);
        // Counts frames where the direction of movement flips; exactly 2 flips in 100 frames means
        // the ping-pong cloud turned once at each end.
        Assert.Equal(2, Enumerable.Range(2, 98).Count(i => Math.Sign(pings[i] - pings[i - 1]) != Math.Sign(pings[i - 1] - pings[i - 2])));
        Assert.InRange(pings.Max(), 9.5f, 10);

        ping.Active = false;
        // Reset must put the cloud back on FirstPos even while it is inactive, and Restart must
        // set it moving again.
        ping.Reset();
        Engine.Frame();
        Assert.Equal(new Vector3(0, 2, 0), ping.transform.localPosition);
        ping.Restart();
        Engine.Frame();
        Assert.NotEqual(new Vector3(0, 2, 0), ping.transform.localPosition);
    }

    /// <summary>
    /// A guide step whose Char starts at x -10 (matching firstPoint), with a Bubble child, a
    /// transparent BG and an exit button.
    /// </summary>
    static GuideManager Step(GameObject canvas, int index)
    {
        var step = Add<GuideManager>("Step" + index, canvas);
        step.BG = Add<SpriteRenderer>("BG", step.gameObject);
        step.BG.color = new Color(1, 1, 1, 0);
        step.Char = Make("Char", step.gameObject, -10, 0);
        Make("Bubble", step.Char);
        step.targetPoint = Make("Target", step.gameObject).transform;
        step.firstPoint = Make("First", step.gameObject, -10, 0).transform;
        step.exitButton = Add<Button>("Exit", step.gameObject);
        step.speed = 20;
        return step;
    }

    [Fact]
    public void GuideStepSlidesInShowsItsBubbleAndLeavesOnExit()
    {
        var canvas = Make("Canvas");
        var guide = canvas.AddComponent<GuideSystem>();
        guide.mask = Make("Mask", canvas);
        var one = Step(canvas, 1);
        var two = Step(canvas, 2);
        Add<CallSample>("Sample");
        Press(KeyCode.W);
        Press(KeyCode.Q);
        Engine.Run(1);
        // After W then Q the steps are expected at position indices 2 and 3, with step one's
        // bubble shown, its BG above 0.3 alpha and the mask active.
        Assert.Equal(2, one.positionIndex);
        Assert.Equal(3, two.positionIndex);
        Assert.True(one.Char.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(one.BG.color.a > 0.3f);
        Assert.True(guide.mask.activeSelf);
        // Exiting must hide the bubble, send Char back to x -10 and hide the mask.
        one.exitButton.onClick.Invoke();
        Engine.Run(1);
        Assert.False(one.Char.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(new Vector3(-10, 0, 0), one.Char.transform.position);
        Assert.False(guide.mask.activeSelf);
    }

    [Fact]
    public void ExtraLifeHeartGrowsFliesToTheHeartsAndVanishes()
    {
        Make("GemBGFill", null, 1, 1);
        Make("HealthIcon", null, 5, 5);
        var heart = Add<HearthAnimation>("Heart");
        heart.scaleIndex = 1;
        Engine.Frame();
        // On its first frame the heart sits on GemBGFill at (1, 1) and starts almost invisible in
        // scale.
        Assert.Equal(new Vector3(1, 1, 0), heart.transform.position);
        Assert.True(heart.transform.localScale.x < 0.1f);
        // Frames up to 200 until movementIndex reaches 2, then expects the heart near HealthIcon
        // at (5, 5).
        for (int i = 0; i < 200 && heart.movementIndex < 2; i++)
            Engine.Frame();
        Assert.True(Vector3.Distance(heart.transform.position, new Vector3(5, 5, 0)) < 0.5f);
        Engine.Run(1);
        // Unity's overloaded equality makes a destroyed component compare equal to null.
        Assert.True(heart == null);
    }

    [Fact]
    public void CameraEasesTowardTheTargetWithinItsBounds()
    {
        var camera = Add<SmoothFollow>("Main Camera");
        camera.target = Make("Player1", null, 10, 3);
        camera.bounceLeft = camera.bounceDown = -5;
        camera.bounceRight = camera.bounceUp = 5;
        camera.offset = new Vector3(0, 0, 1);
        Engine.Run(0.2f);
        // After 0.2 s the camera is partway toward x 10, showing it eases rather than snaps; after
        // 5 s x is clamped at the right bound of 5 and y reaches 3.
        Assert.InRange(camera.transform.position.x, 0.1f, 4);
        Engine.Run(5);
        Assert.Equal(5, camera.transform.position.x, 1);
        Assert.Equal(3, camera.transform.position.y, 1);
        Assert.Equal(0, camera.transform.position.z);
    }

    [Fact]
    public void SunMovesOnAnArcAndRestsAtSunset()
    {
        var sun = Add<SlerpExample>("Sun");
        sun.sunrise = Make("Sunrise", null, -5, 0).transform;
        sun.sunset = Make("Sunset", null, 5, 0).transform;
        Engine.Frame();
        // The first frame places the sun on sunrise; halfway it is at x 0 above the line, and
        // after another second it rests on sunset.
        Assert.Equal(new Vector3(-5, 0, 0), sun.transform.position);
        RunTo(0.5f);
        Engine.Frame();
        Assert.Equal(0, sun.transform.position.x, 3);
        Assert.Equal(4.099f, sun.transform.position.y, 2);
        Engine.Run(1);
        Assert.Equal(new Vector3(5, 0, 0), sun.transform.position);
    }

    [Fact]
    public void RopeLineRunsFromItsObjectToTheTarget()
    {
        var line = Add<LineRenderer>("Rope", null, 1, 2);
        line.gameObject.AddComponent<LineController>().targetObject = Make("Hook", null, 4, 6);
        Engine.Frame();
        // Point 0 follows the rope's own position and point 1 the hook's.
        Assert.Equal(new Vector3(1, 2, 0), line.GetPosition(0));
        Assert.Equal(new Vector3(4, 6, 0), line.GetPosition(1));
    }
}
