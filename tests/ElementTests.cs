/*
 * Exercises level elements in level 1-1: plain, timed and mover keypads, portals, guns with bullet
 * pools, ghosts, wall warnings and camera shake. Each test builds the scene with Play.Fresh and
 * places its objects in a callback that runs before the scene starts. It then drives touch, move,
 * wait and key commands through the Host and asserts on printed screen lines and component state.
 * InLevel, Door, Mover and Bullets give the tests their shared setup and fixtures.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ElementTests
{
    /// <summary>The angle in degrees between two rotations.</summary>
    static float Angle(Quaternion a, Quaternion b) =>
        (float)(System.Math.Acos(System.Math.Min(1.0, System.Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w))) * 360 / System.Math.PI);

    /// <summary>
    /// Because place runs before the scene starts, anything it adds is there from the first frame.
    /// The host then opens level select and level index 0 (printed as level 1-1) and waits until
    /// the player stands at its start.
    /// </summary>
    static Host InLevel(System.Action<Host> place)
    {
        var host = Play.Fresh(place);
        host.Do("send uiController toLevelSelect");
        host.Level(0);
        return host;
    }

    /// <summary>
    /// The door is tagged "door" at x = 0 of the level and local height y. Passing active = false
    /// means the scene finds it hidden when it starts.
    /// </summary>
    static GameObject Door(Host host, string name, float y, bool active = true)
    {
        var door = host.Box(0, name, "door", 0, y);
        door.SetActive(active);
        return door;
    }

    [Fact]
    public void J9_keypad_toggles_its_doors_and_the_last_door_readies_the_finish()
    {
        // These are filled inside the callback, which runs before start, so the test keeps handles
        // to objects it checks later.
        GameObject door = null, hidden = null;
        keyPadManager pad = null;
        var host = InLevel(h =>
        {
            door = Door(h, "door", 3);
            hidden = Door(h, "door_hidden", -3, false);
            pad = h.Pad<keyPadManager>(0, "keypad", -3, 0);
            // One door starts shown and one hidden, so a press shows up as a swap: the first is
            // hidden and the second shown.
            pad.targetDoors = new[] { door, hidden };
            pad.lastDoor = true;
        });
        Assert.False(host.Info(0).finishReady);
        // The player starts at x = −6, so a drag to (−2, 0) passes over the keypad at (−3, 0).
        var shown = host.Drag(-2, 0, 0.5f);
        Assert.Contains("hide level 1-1/door", shown);
        Assert.Contains("show level 1-1/door_hidden", shown);
        Assert.Contains("sprite level 1-1/keypad = pad_on", shown);
        Assert.True(host.Info(0).finishReady);
        // With the finish made ready by the last keypad, moving on to x = 6 completes the level.
        host.Do("move 6 0 1");
        Assert.True(host.scene.game.levelCompleted);

        // A second trigger turns the doors back, which brings the first door back and takes
        // readiness from the finish.
        pad.triggerDoors();
        Assert.True(door.activeSelf);
        Assert.False(host.Info(0).finishReady);
        // The doors are swapped once more, then resetLevelDoors must restore the start state:
        // first door shown, hidden door hidden, pad off.
        pad.triggerDoors();
        host.Info(0).resetLevelDoors();
        Assert.True(door.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.False(pad.doorsActive);
    }

    [Fact]
    public void J10_timed_keypad_counts_down_and_puts_the_doors_back()
    {
        GameObject door = null;
        timedKeyPadManager pad = null;
        var host = InLevel(h =>
        {
            door = Door(h, "door", 3);
            pad = h.Pad<timedKeyPadManager>(0, "timedKeypad", -3, 0);
            pad.targetDoors = new[] { door };
            // With a three-second timer the text starts at "3" and reads "1" two seconds later.
            // The further 1.6 seconds passes the end of the countdown with some margin; by then
            // the text is empty, the pad is off and the door is back.
            pad.doorTimer = 3;
            pad.lastDoor = true;
        });
        var shown = host.Drag(-2, 0, 0.5f);
        Assert.Contains("text timerText = \"3\"", shown);
        Assert.Contains("hide level 1-1/door", shown);
        Assert.True(host.Info(0).finishReady);
        Assert.Contains("text timerText = \"1\"", host.Do("wait 2"));
        shown = host.Do("wait 1.6");
        Assert.Contains("text timerText = \"\"", shown);
        Assert.Contains("sprite level 1-1/timedKeypad = pad_off", shown);
        Assert.True(door.activeSelf);
        Assert.False(host.Info(0).finishReady);
    }

    /// <summary>
    /// The moving block's "move" clip lasts 2 seconds, long enough for a mover pad to stop it
    /// before the clip ends.
    /// </summary>
    static Animation Mover()
    {
        var anim = new GameObject("moving block").AddComponent<Animation>();
        anim["move"].length = 2;
        return anim;
    }

    [Fact]
    public void J11_mover_keypad_moves_while_pressed_then_counts_down_and_goes_back()
    {
        moverKeyPad pad = null;
        var host = InLevel(h =>
        {
            pad = h.Pad<moverKeyPad>(0, "moverKeyPad", -3, 0);
            pad.moveAnimation = Mover();
            pad.doorTimer = 2;
        });
        // The drag ends on the pad itself at (−3, 0), so the pad stays pressed and the move clip
        // plays with the boulder sound.
        host.Drag(-3, 0, 0.5f);
        Assert.Equal("move", pad.moveAnimation.playing?.name);
        Assert.True(host.scene["soundController/boulder"].GetComponent<AudioSource>().isPlaying);
        host.Do("wait 1");
        // Leaving the pad stops the clip. moveTime holds how far it got, about the one second the
        // pad was held, hence the 1 to 1.6 range.
        var shown = host.Do("move 0 0 0.5");
        Assert.Null(pad.moveAnimation.playing);
        Assert.InRange(pad.moveTime, 1f, 1.6f);
        Assert.Contains("text moverText = \"2\"", shown);
        Assert.True(host.Info(0).timerActive);
        // After the two-second doorTimer the clip runs backwards at speed −1.
        host.Do("wait 2");
        Assert.Equal(-1f, pad.moveAnimation["move"].speed);
        Assert.True(host.Info(0).moverReversed);
        // Running back at the same rate takes about as long as the forward run, so 1.6 seconds
        // returns the clip to time 0, ends the timer and turns the pad sprite off.
        host.Do("wait 1.6");
        Assert.False(host.Info(0).timerActive);
        Assert.Equal(0f, pad.moveAnimation["move"].time);
        Assert.Equal("pad_off", pad.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void Stopper_and_rotator_movers()
    {
        moverKeyPad stopper = null, rotator = null;
        Transform turned = null;
        var host = InLevel(h =>
        {
            stopper = h.Pad<moverKeyPad>(0, "moverKeyPad", -3, 0);
            stopper.moveAnimation = Mover();
            stopper.stopper = true;
            stopper.doorTimer = 1;
            rotator = h.Pad<moverKeyPad>(0, "moverKeyPad", 0, 0);
            rotator.rotator = true;
            rotator.doorTimer = 1;
            turned = rotator.rotationObject = new GameObject("rotating arm").transform;
        });
        // The stopper's block is already moving before the player arrives, so the press can be
        // seen stopping it.
        stopper.moveAnimation.Play("move");
        host.Do("wait 0.5");
        host.Drag(-3, 0, 0.5f);
        Assert.Null(stopper.moveAnimation.playing);
        // After 1.1 seconds off the pad, past its one-second doorTimer, the clip plays again.
        host.Do("move -1.5 0 0.3", "wait 1.1");
        Assert.Equal("move", stopper.moveAnimation.playing?.name);
        host.Do("wait 2.5");
        Assert.False(host.Info(0).timerActive);
        // Standing on the rotator at (0, 0) starts the arm turning; at this point it is still more
        // than a degree away from a half turn about y.
        host.Do("move 0 0 0.3", "wait 0.5");
        Assert.True(rotator.rotateObject);
        Assert.True(Angle(turned.rotation, Quaternion.Euler(0, 180, 0)) > 1f);
        // Once the player is off the pad past its one-second timer, the rotation reverses. 2.5
        // seconds later the reversing has ended and the arm sits within 0.1 degree of that half
        // turn.
        host.Do("move 2 0 0.3", "wait 1.2");
        Assert.True(rotator.reverseRotation);
        host.Do("wait 2.5");
        Assert.False(rotator.reverseRotation);
        Assert.True(Angle(turned.rotation, Quaternion.Euler(0, 180, 0)) < 0.1f);
    }

    [Fact]
    public void J12_portal_draws_the_player_in_and_out_of_its_target()
    {
        var host = InLevel(h =>
        {
            var portal = h.Box(0, "portal", "portal", -3, 0);
            // The target is an untagged box at (3, 3), so only the portal at (−3, 0) reacts to the
            // player.
            portal.AddComponent<portalController>().targetPortal = h.Box(0, "target", "Untagged", 3, 3).transform;
        });
        // Dragging to (−3.5, 0) carries the player onto the portal, which takes it over: warping
        // is set and x and y are frozen. HasFlag with both flags combined checks each of them.
        host.Drag(-3.5f, 0, 0.5f);
        var player = host.scene.player;
        Assert.True(player.GetComponent<playerController>().warping);
        Assert.True(player.GetComponent<Rigidbody>().constraints.HasFlag(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY));
        // After release and two seconds the player sits at the target, almost back to full scale,
        // with only rotation frozen. A later drag to (5, 3) moves it freely.
        host.Do("release", "wait 2");
        Assert.Equal(3f, player.transform.position.x, 3);
        Assert.Equal(3f, player.transform.position.y, 3);
        Assert.InRange(player.transform.localScale.x, 0.95f, 1f);
        Assert.False(player.GetComponent<playerController>().warping);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, player.GetComponent<Rigidbody>().constraints);
        host.Drag(5, 3, 0.5f);
        Assert.Equal(5f, player.transform.position.x, 2);
    }

    /// <summary>A gun's bullet pool, held by an object away from the level's origin.</summary>
    static GameObject[] Bullets(Host host, int n)
    {
        // The pool is a child of level 0 placed one unit up.
        var pool = new GameObject("pool").transform;
        pool.parent = host.scene.levels[0].transform;
        pool.localPosition = new Vector3(0, 1, 0);
        return Enumerable.Range(0, n).Select(i =>
        {
            // Each bullet is a 0.2-unit box tagged "projectile", with a Rigidbody and a
            // bulletController that uses the scene's particle and sound objects.
            var b = host.Box(0, "bullet " + i, "projectile", 0, 0, 0.2f, 0.2f);
            b.transform.parent = pool;
            b.AddComponent<Rigidbody>();
            var c = b.AddComponent<bulletController>();
            c.particleManager = host.scene.particleObject;
            c.soundController = host.scene.soundObject;
            // Inactive bullets are free for the gun to take; an active one is in flight.
            b.SetActive(false);
            return b;
        }).ToArray();
    }

    [Fact]
    public void J13_guns_aim_fire_from_their_pool_and_bullets_burst()
    {
        fireGun gun = null;
        fireGun4 gun4 = null;
        var host = InLevel(h =>
        {
            var g = h.Box(0, "gun", "Untagged", 0, 4);
            gun = g.AddComponent<fireGun>();
            gun.playerPos = h.scene.player.transform;
            gun.holsterPos = g.transform;
            gun.targetPos = h.Box(0, "gun target", "Untagged", 0, -4).transform;
            gun.gunAnimation = g.AddComponent<Animation>();
            gun.bulletArray = Bullets(h, 3);
            gun.soundController = h.scene.soundObject;
            h.Info(0).gunArray = new[] { g };
            var g4 = h.Box(0, "gun4", "Untagged", 5, 4);
            gun4 = g4.AddComponent<fireGun4>();
            gun4.holsterPos = Enumerable.Repeat(g4.transform, 4).ToArray();
            // gun4 at (5, 4) gets one target per holster. The x values are {8, 2, 5, 5} and the y
            // values 4, 4, 1, 7, giving (8, 4), (2, 4), (5, 1) and (5, 7): right, left, below and
            // above the gun.
            gun4.targetPos = new[] { 8, 2, 5, 5 }.Select((x, i) => h.Box(0, "gun4 target " + i, "Untagged", x, i < 2 ? 4 : i == 2 ? 1 : 7).transform).ToArray();
            gun4.gunAnimation = g4.AddComponent<Animation>();
            gun4.bulletArray = Bullets(h, 4);
            gun4.soundController = h.scene.soundObject;
            h.Info(0).gun4Array = new[] { g4 };
            // This wall at (5, 2.5) lies between gun4 and its target below, in the path of bullet
            // 2.
            h.Box(0, "wall", "wall", 5, 2.5f, 1, 0.5f);
        });
        // resetGuns starts from pool index 0; after the first shot the index has moved to 1.
        gun.gun_index = 0;
        host.Info(0).resetGuns();
        var shown = host.Do("wait 0.55");
        Assert.Contains("play level 1-1/gun fire", shown);
        Assert.Contains("sound clip 19", shown);
        Assert.Contains("sound clip 20", shown);
        Assert.True(gun.bulletArray[0].activeSelf);
        Assert.Equal(1, gun.gun_index);
        Assert.Equal(4, gun4.bulletArray.Count(b => b.activeSelf));
        // The gun faces the player. From (0, 4) to the player's start at (−6, 0) the direction is
        // (−6, −4), and atan2(−4, −6) is about −146.3 degrees about z.
        Assert.True(Angle(gun.transform.rotation, Quaternion.Euler(0, 0, -146.3f)) < 2f);
        // Within a further 0.1 second the bullet gun4 aimed downward hits the wall and is made
        // inactive again.
        Assert.Contains("sound clip 21", host.Do("wait 0.1"));
        Assert.False(gun4.bulletArray[2].activeSelf);
        // Bullet 0 ends in a burst, shown by the first bullet particle playing.
        host.Do("wait 0.4");
        Assert.False(gun.bulletArray[0].activeSelf);
        Assert.True(host.scene["particleManager/bulletParticle 0"].GetComponent<ParticleSystem>().isPlaying);
        // About two seconds after its first shot the gun has fired again from the next pool slot.
        host.Do("wait 1.6");
        Assert.True(gun.bulletArray[1].activeSelf);
        // After the game is killed, every bullet of both guns is inactive three seconds later.
        host.scene.game.killGame();
        host.Do("wait 3");
        Assert.All(gun.bulletArray.Concat(gun4.bulletArray), b => Assert.False(b.activeSelf));
    }

    [Fact]
    public void J14_a_ghost_at_the_finish_first_resets_the_player()
    {
        GameObject ghost = null;
        Animation mover = null;
        var host = InLevel(h =>
        {
            // The ghost object carries its Rigidbody together with the level's ghost particle and
            // animation. The mover lets the test check that level animations run again.
            ghost = h.Box(0, "ghost", "ghost", 0, 3);
            ghost.AddComponent<Rigidbody>();
            var info = h.Info(0);
            info.ghostParticle = ghost.AddComponent<ParticleSystem>();
            info.ghostObject = ghost.AddComponent<Animation>();
            mover = h.Box(0, "mover", "Untagged", 3, 4).AddComponent<Animation>();
            info.objectAnimations = new[] { mover };
            var g = ghost.AddComponent<ghostController>();
            g.playerObject = h.scene.player;
            g.particleManager = h.scene.particleObject;
            g.soundController = h.scene.soundObject;
        });
        host.Drag(0, 0, 1);
        // The ghost is moved to x = 6 at the player's height, where the other tests reach the
        // finish.
        ghost.transform.position = new Vector3(6, 0, 0);
        var shown = host.Do("wait 0.1");
        Assert.Contains("sound clip 18", shown);
        // Within a tenth of a second the player is back at its start, the timer has stopped, the
        // ghost animation plays "Go" and the mover runs forward at speed 1.
        Assert.Equal(-6, host.scene.player.transform.position.x);
        Assert.False(host.scene.game.timerRunning);
        Assert.Equal("Go", host.Info(0).ghostObject.playing.name);
        Assert.Equal(1f, mover["move"].speed);
    }

    [Fact]
    public void J15_near_a_wall_the_warning_shows_and_away_it_hides()
    {
        // The wall at (0, 1.2) lies above the path, close enough to the player at (0, 0) to warn
        // it; the x = 0 check shows the player did not crash.
        var host = InLevel(h => h.Box(0, "wall", "wall", 0, 1.2f));
        var near = host.Drag(0, 0, 1);
        Assert.Contains("play errorImage showError", near);
        Assert.Contains("sound clip 17", near);
        Assert.Equal(0f, host.scene.player.transform.position.x, 2);
        Assert.Contains("play errorImage hideError", host.Do("move 3 0 0.5"));
    }

    [Fact]
    public void J16_camera_keys_shake_and_blur_and_a_large_shake_lasts_longer()
    {
        // No level is opened, so the camera keys are tested from the home screen.
        var host = Play.Fresh();
        var camera = host.scene.camera.transform;
        var rest = camera.position;
        host.Do("key C");
        Assert.True(camera.position != rest);
        // The key C shake is over within 0.6 seconds. largeShake still moves the camera at 1.9
        // seconds and is over by 2.1.
        host.Do("wait 0.6");
        Assert.True(camera.position == rest);
        Assert.Contains("play camera blurCamera", host.Do("key B"));
        Assert.Contains("play camera deblurCamera", host.Do("key N"));
        host.scene.camera.GetComponent<RandomShake>().largeShake();
        host.Do("wait 1.9");
        Assert.True(camera.position != rest);
        host.Do("wait 0.2");
        Assert.True(camera.position == rest);
    }
}
