/*
 * Plays the example's game through the test base's helpers: a scene is opened, typed commands and
 * held controls are fed in, frames are stepped, and then bodies, transforms, UI state and printed
 * output are checked. Most tests begin with Level(), so the player already stands on the floor
 * once the opening fade is over. Sounds are checked by counting output lines such as "sound jump
 * 1", which give the clip name and then its volume. Expected timings and speeds take a frame as
 * 0.02 s, as the falling test spells out.
 */
using System.Linq;
using Actions;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Xunit;

public class PlayTests : Game
{
    /// <summary>
    /// Inside this class the name Camera hides UnityEngine.Camera, so Camera here means the scene's
    /// CameraController.
    /// </summary>
    private static CameraController Camera => Get<CameraController>("Camera");
    private static Transform Piece(string name) => Find(name).transform;

    [Fact]
    public void ActionListRunsActionsTogetherEachFromItsOwnDelay()
    {
        var first = new VisualElement();
        var second = new VisualElement();
        second.style.opacity = 0;
        var list = new ActionList(1, false);
        list.Add(new UIActionAlpha(first, 0, 1, 0, Action.InterpolationMode.linear));
        list.Add(new UIActionAlpha(second, 0.8f, 1, 1, Action.InterpolationMode.easeIn_easeOut));
        // The list is fed time steps that add up: 0.5 s is halfway through the first fade, which
        // runs from full opacity to 0, while the second fade is still waiting out its 1 s delay.
        Assert.False(list.Update(0.5f));
        Assert.Equal(0.5f, first.style.opacity.value);
        Assert.Equal(0f, second.style.opacity.value);
        // After 0.75 s more, 1.25 s have passed, so the first fade is done and the second is a
        // quarter of the way into its run; 0.125 is 0.8 × 0.15625, the eased share expected at
        // that point.
        Assert.False(list.Update(0.75f));
        Assert.Equal(0f, first.style.opacity.value);
        Assert.Equal(0.125f, second.style.opacity.value, 5);
        // At 2.25 s the second fade's delay and run are both over, so Update reports the whole
        // list finished.
        Assert.True(list.Update(1f));
        Assert.Equal(0.8f, second.style.opacity.value);
    }

    [Fact]
    public void WalkingFollowsTheCamera()
    {
        Level();
        Hold("leftStick", 0, 1, 10);
        // Ten frames with the stick pushed forward give a walk speed of 5 along the camera's
        // forward axis, which is +z at first.
        Assert.Equal(new Vector3(0, 0, 5), Body.velocity);
        Camera.SetRotation(Quaternion.Euler(0, 90, 0));
        Hold("leftStick", 0, 1, 20);
        // With the camera turned 90° about y, the same stick input moves the player along +x at
        // the same speed.
        Assert.Equal(new Vector3(5, 0, 0), Body.velocity);
    }

    [Fact]
    public void WallFrictionAndAirShapeTheWalk()
    {
        Level();
        Piece("Player").position = new Vector3(4.8f, 1, 0);
        Hold("leftStick", 1, 0, 5);
        // Placed at x = 4.8 and walking right, the player ends up with no velocity; the test
        // expects the walk to be blocked here.
        Assert.Equal(Vector3.zero, Body.velocity);
        Piece("Player").position = Vector3.up;
        Get<BoxCollider>("Floor").material.staticFriction = 0.5f;
        Do("contact stay Player Floor");
        Hold("leftStick", 1, 0, 20);
        // With the floor's static friction at 0.5, the expected 2.5 is half of the plain walk
        // speed of 5.
        Assert.Equal(2.5f, Body.velocity.x, 4);
        Do("contact exit Player Floor");
        Hold("leftStick", 1, 0, 20);
        // Off the floor, the walk is expected to settle at 3 instead.
        Assert.Equal(3f, Body.velocity.x, 4);
    }

    [Fact]
    public void FallingIsSpedUpInEitherGravity()
    {
        Level();
        Do("contact exit Player Floor");
        Body.velocity = Vector3.down;
        Frames(1);
        // Falling gets 1.25 times gravity over one 0.02 s step: -1 − 1.25 × 9.81 × 0.02 = -1 −
        // 0.24525 = -1.24525.
        Assert.Equal(-1 - 1.25f * 9.81f * 0.02f, Body.velocity.y, 4);
        Player.IsReverseGravity = true;
        Body.velocity = Vector3.up;
        Frames(1);
        // With gravity reversed, the same extra pull points upward, and the test expects a further
        // 4 × 0.02: 1 + 0.24525 + 0.08 = 1.32525.
        Assert.Equal(1 + 1.25f * 9.81f * 0.02f + 4 * 0.02f, Body.velocity.y, 4);
    }

    [Fact]
    public void JumpFromTheGroundPlaysTheJumpSound()
    {
        Level();
        Do("press space");
        Assert.Equal(6f, Body.velocity.y);
        // The volume is printed after the clip name, so this counts jumps played at full volume.
        Assert.Equal(1, Count("sound jump 1"));
    }

    [Fact]
    public void CoyoteTimeAllowsOneLateJumpThenLandingSounds()
    {
        Level();
        // This counts landings played so far, including any from the floor contact in Level(), so
        // only the later landing is compared against it.
        int landings = Count("sound land 1");
        Do("contact exit Player Floor");
        Frames(5);
        Do("press space");
        Assert.Equal(6f, Body.velocity.y);
        // The late jump still sets the jump speed but plays no jump sound; the prefix "sound jump"
        // matches any volume.
        Assert.Equal(0, Count("sound jump"));
        Body.velocity = Vector3.zero;
        Do("press space");
        // Coyote time grants only one late jump, so a second press in the air leaves the velocity
        // as it was.
        Assert.Equal(0f, Body.velocity.y);
        Frames(20);
        Do("press space");
        Assert.Equal(0f, Body.velocity.y);
        Do("contact stay Player Floor");
        // Touching the floor again plays exactly one landing sound.
        Assert.Equal(landings + 1, Count("sound land 1"));
        Player.IsReverseGravity = true;
        Do("press space");
        // A jump under reversed gravity goes downward: -6 + 2 × 4 × 0.02 = -5.84.
        Assert.Equal(-6f + 2 * 4 * 0.02f, Body.velocity.y, 4);
    }

    [Fact]
    public void LookTurnsTheCameraScaledByTheCoefficient()
    {
        Level();
        Hold("delta", 100, 0, 1);
        // A horizontal look of 100 turns the yaw by 10°, which is 0.1° per unit at the default
        // coefficient.
        Assert.Equal(10f, Piece("Camera").rotation.eulerAngles.y, 3);
        Camera.LookCoefficient = 0.5f;
        Hold("delta", 0, 100, 1);
        // At coefficient 0.5, a vertical look of 100 pitches by -5°, read back as 355 because the
        // Euler angles come out between 0 and 360.
        Assert.Equal(355f, Piece("Camera").rotation.eulerAngles.x, 3);
        VirtualDevice.Release("delta");
        Camera.SetRotation(Quaternion.Euler(0, 180, 0));
        Frames(1);
        // With the look input released, a rotation set by SetRotation still holds one frame later.
        Assert.Equal(180f, Piece("Camera").rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void UseExtendsThePistonAndCollectsTheKey()
    {
        Level();
        Do("press e");
        Frames(30);
        // One press of e starts the piston, and after 30 frames its outer rod rests at the
        // extended height of 1.1.
        Assert.Equal(1.1f, Piece("OuterRod").localPosition.y, 4);
        Camera.SetRotation(Quaternion.Euler(0, 90, 0));
        Do("press e");
        // Turned 90° to face the key, a second press of e picks the key up: the key is hidden and
        // the HUD card takes its colour.
        Assert.False(Find("Key").activeSelf);
        Assert.Equal(new Color(140f / 255f, 32f / 255f, 1f), Get<Image>("Keycard").color);
    }

    [Fact]
    public void ChangeDimensionShowsTheOtherDimension()
    {
        Level();
        Do("press q");
        Assert.True(Find("SecondDimension").activeSelf);
        Assert.False(Find("FirstDimension").activeSelf);
    }

    [Fact]
    public void DimensionStaysInsideADimensionBoxAndWhilePaused()
    {
        Level();
        Do("trigger enter Player DimensionBox", "press q");
        // Inside a dimension box, q does not switch dimensions.
        Assert.False(Find("SecondDimension").activeSelf);
        Do("trigger exit Player DimensionBox", "press escape", "press q");
        // While the game is paused by escape, q is ignored as well.
        Assert.False(Find("SecondDimension").activeSelf);
        Do("press escape", "press q");
        // A second escape unpauses the game, and q then shows the second dimension.
        Assert.True(Find("SecondDimension").activeSelf);
    }

    [Fact]
    public void LevelOpensBehindTheFadeAndDeathRespawnsInTheDark()
    {
        Settings.Init();
        Open("Tutorial Level");
        VirtualDevice.Set("leftStick", new Vector2(0, 1));
        Frames(50);
        // For the first 50 frames of the opening fade, the move input reads zero even though the
        // stick is held.
        Assert.Equal(Vector2.zero, Player.GetMoveInputValue());
        Frames(60);
        // By frame 110 the fade is over and the held stick comes through.
        Assert.Equal(new Vector2(0, 1), Player.GetMoveInputValue());
        VirtualDevice.Release("leftStick");
        Piece("Player").position = new Vector3(2, 1, 2);
        Player.RequestDeathSequence();
        Assert.Equal(1, Count("sound death 1"));
        Frames(25);
        // 25 frames into the death fade, the look coefficient is somewhere between 0 and 1 and the
        // player has not moved yet.
        Assert.InRange(Camera.LookCoefficient, 0.01f, 0.99f);
        Assert.Equal(new Vector3(2, 1, 2), Piece("Player").position);
        Frames(30);
        // After 55 frames the player is back at the level's start, (0, 1, 0), hidden by the dark
        // screen.
        Assert.Equal(Vector3.up, Piece("Player").position);
        Frames(55);
        Assert.Equal(1f, Camera.LookCoefficient);
        // After 110 frames in all, looking is fully restored and the screen transition has turned
        // itself off.
        Assert.False(Get<ScreenTransition>("ScreenTransition").enabled);
    }

    [Fact]
    public void DeathRequestsWhileAFadeRunsAreIgnored()
    {
        Open("Tutorial Level");
        Frames(5);
        // Without Settings.Init, the opening fade still runs; a death requested 5 frames in falls
        // inside it and is ignored.
        Player.RequestDeathSequence();
        Frames(110);
        Player.RequestDeathSequence();
        Frames(5);
        Player.RequestDeathSequence();
        // Only the request made after the fade counts; the one made 5 frames later falls inside
        // its own death fade, so exactly one death sound plays at any volume.
        Assert.Equal(1, Count("sound death"));
    }

    [Fact]
    public void FreeCameraFliesWithoutGravityUnderASpeedCap()
    {
        Level();
        Assert.True(Player.ToggleFreecam());
        VirtualDevice.Press("space");
        Frames(1);
        // In free camera mode, space moves up at 15 and gravity is turned off; left Ctrl moves
        // down at the same speed.
        Assert.Equal(15f, Body.velocity.y);
        Assert.False(Body.useGravity);
        VirtualDevice.Release("space");
        VirtualDevice.Press("leftCtrl");
        Frames(1);
        Assert.Equal(-15f, Body.velocity.y);
        VirtualDevice.Release("leftCtrl");
        Do("contact exit Player Floor");
        Hold("leftStick", 0, 1, 5);
        VirtualDevice.Release("leftStick");
        Frames(3);
        // After leaving the floor and moving, the test expects exactly one line with this message,
        // spelled as the game prints it.
        Assert.Equal(1, Count("Shadwo Realm Prevented"));
    }

    [Fact]
    public void FootstepsRepeatEvery061Seconds()
    {
        Level();
        VirtualDevice.Press("w");
        Frames(31);
        // With 0.02 s frames, 31 frames (0.62 s) give one step sound and the 32nd frame gives the
        // second, so steps are spaced about 0.61 s apart.
        Assert.Equal(1, Count("sound walk 1"));
        Frames(1);
        Assert.Equal(2, Count("sound walk 1"));
    }

    [Fact]
    public void RespawnRestoresTheStoredPoseAndStopsTheBody()
    {
        Level();
        Do("send Player SetRespawn Checkpoint");
        Piece("Player").position = new Vector3(9, 9, 9);
        Body.velocity = Vector3.one;
        Get<RespawnTracker>("Player").Respawn();
        // The stored checkpoint pose puts the player at (4, 1, 4) with the camera facing 180°, and
        // respawning also stops the body.
        Assert.Equal(new Vector3(4, 1, 4), Piece("Player").position);
        Assert.Equal(180f, Piece("Camera").rotation.eulerAngles.y, 3);
        Assert.Equal(Vector3.zero, Body.velocity);
    }

    [Fact]
    public void PistonMovesBetweenRestsAndIgnoresANotifyMidMove()
    {
        Level();
        var piston = Get<Piston>("Piston");
        piston.NotifyEventChange();
        Frames(10);
        piston.NotifyEventChange();
        Frames(20);
        // The notify sent 10 frames in arrives while the piston is moving, so it is ignored and
        // the piston finishes extending to 1.1.
        Assert.Equal(1.1f, Piece("OuterRod").localPosition.y, 4);
        piston.NotifyEventChange();
        Frames(30);
        // The next notify, sent while the piston is at rest, pulls it back: the outer rod returns
        // to 0.5 and the inner rod to 1/6.
        Assert.Equal(0.5f, Piece("OuterRod").localPosition.y, 4);
        Assert.Equal(1f / 6f, Piece("InnerRod").localPosition.y, 4);
    }

    [Fact]
    public void PressurePadPressesOnFirstArrivalAndReleasesOnLastLeaving()
    {
        Level();
        var pad = Get<PressurePad>("PressurePad");
        int presses = 0, releases = 0;
        pad.OnPress += () => presses++;
        pad.OnRelease += () => releases++;
        Do("contact enter Player PressurePad", "contact enter Crate PressurePad", "contact enter SpikeBall PressurePad");
        // Three bodies arrive, but only the first arrival presses the pad.
        Assert.Equal(1, presses);
        Assert.True(Get<Animator>("PressurePad").GetBool("Press"));
        Do("contact exit Player PressurePad", "contact exit SpikeBall PressurePad");
        // The pad stays pressed while the crate is still on it.
        Assert.Equal(0, releases);
        Do("contact exit Crate PressurePad");
        Assert.Equal(1, releases);
        Assert.False(Get<Animator>("PressurePad").GetBool("Press"));
    }

    [Fact]
    public void SpikeBallRespawnsATrackedCrateAndDestroysAnUntrackedPlayer()
    {
        Level();
        Piece("Crate").position = new Vector3(0, 5, 0);
        Piece("Crate").rotation = Quaternion.Euler(0, 45, 0);
        Do("contact enter Crate SpikeBall");
        // The crate is tracked, so the spike ball sends it back to its stored pose at (3, 0.5, -3)
        // with a yaw of 0.
        Assert.Equal(new Vector3(3, 0.5f, -3), Piece("Crate").position);
        Assert.Equal(0f, Piece("Crate").rotation.eulerAngles.y, 3);
        var stray = new GameObject("Stray") { tag = "Player" };
        Do("contact enter Stray SpikeBall");
        // An object tagged Player that has no respawn tracker is destroyed, and a destroyed Unity
        // Object converts to false.
        Assert.False(stray);
    }

    [Fact]
    public void KeyHudCardTakesTheKeyColour()
    {
        Level();
        Get<KeyUI>("HUD").keycardCollected(Find("Keycard"), Key.KeyKind.Red);
        // Every Image under the card, the card's own included, takes the key's colour.
        Assert.All(Find("Keycard").GetComponentsInChildren<Image>(), image => Assert.Equal(Color.red, image.color));
    }

    [Fact]
    public void CursorShowsAHandOverAnInteractableInRange()
    {
        Level();
        // From where the level starts, an interactable is in range ahead, so the hand cursor shows
        // instead of the dot.
        Assert.True(Get<Image>("Hand").enabled);
        Assert.False(Get<Image>("Dot").enabled);
        Camera.SetRotation(Quaternion.Euler(0, 180, 0));
        Frames(1);
        Assert.False(Get<Image>("Hand").enabled);
        Assert.True(Get<Image>("Dot").enabled);
    }

    [Fact]
    public void TexturesScrollDownThenUpAfterChangeDirection()
    {
        Level();
        // Before ChangeDirection, the texture offset scrolls down, one unit per second since the
        // level loaded.
        Assert.Equal(-Time.timeSinceLevelLoad, Get<MeshRenderer>("Face1").material.mainTextureOffset.y, 4);
        Do("send Conveyor ChangeDirection false");
        Frames(1);
        // ChangeDirection false reverses the scroll, so after one frame the offset is positive
        // time.
        Assert.Equal(Time.timeSinceLevelLoad, Get<MeshRenderer>("Face4").material.mainTextureOffset.y, 4);
    }

    [Fact]
    public void SkyRotatesWithTime()
    {
        Level();
        // The skybox rotation is a quarter of a degree for each second of game time.
        Assert.Equal(Time.time * 0.25f, RenderSettings.skybox.GetFloat("_Rotation"), 4);
    }

    [Fact]
    public void PlayerSoundsPlayEachKindAndPitchTheLanding()
    {
        Level();
        var sounds = Get<PlayerSoundController>("PlayerSounds");
        sounds.PlayAnyWalkSound();
        sounds.PlayAnySpeedWalkSound();
        sounds.PlayAnyJumpSound();
        sounds.PlayAnyLandSound();
        sounds.PlayAnyDeathSound();
        string[] expected = { "sound walk 1", "sound speedWalk 1", "sound jump 1", "sound land 1", "sound death 1" };
        // Each call prints one line, in the order the calls are made, at full volume.
        Assert.Equal(expected, Engine.Output.TakeLast(5));
        // Only the landing source gets a varied pitch, between 0.75 and 1.25; the main source
        // keeps a pitch of 1.
        Assert.InRange(Get<AudioSource>("LandPitch").pitch, 0.75f, 1.25f);
        Assert.Equal(1f, Get<AudioSource>("PlayerSounds").pitch);
    }
}
