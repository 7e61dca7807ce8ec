/*
 * xUnit tests that load the example's scene afresh and drive the player through Example.Run at
 * 1/60 s a frame, with the same CONTROL[=VALUE] strings the example reads. They check position,
 * controller height and grounding, the camera's forward vector, recorded footstep clips and the
 * noise profile's name against numbers worked from speeds and timings. Since a button counts as
 * pressed only when the frame before lacked it, a frame without the button separates two presses
 * of it.
 */
using UnityEngine;
using Xunit;

// The engine stand-in is static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scene and runs it through the stand-in loop.
public class PlayerTests
{
    private const string Forward = "<Gamepad>/leftStick=0,1", Space = "<Keyboard>/space", Shift = "<Keyboard>/leftShift", C = "<Keyboard>/c";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts from a freshly loaded scene.
    /// </summary>
    private readonly playerController player = Example.LoadScene();

    private Vector3 Position => player.transform.position;

    private static void Run(int frames, params string[] controls) => Example.Run(frames, controls);

    [Fact]
    public void InputManagerReadsEachControlAndStaysTheOnlyInstance()
    {
        var input = InputManager.Instance;
        // Run(0, ...) sets the controls without a frame, so Jump and Crouch read as newly pressed
        // against the empty previous values.
        Run(0, "<Gamepad>/leftStick=0.5,1", "<Mouse>/delta=3,-2", Space, Shift, C);
        Assert.Equal(new Vector2(0.5f, 1), input.GetPlayerMovement());
        Assert.Equal(new Vector2(3, -2), input.GetMouseDelta());
        Assert.True(input.PlayerJumpedThisFrame() && input.PlayerSprint() && input.PlayerCrouch());
        // After one frame the held Space and C no longer count as new presses, while Sprint still
        // reads as held.
        Run(1, Space, Shift, C);
        Assert.False(input.PlayerJumpedThisFrame() || input.PlayerCrouch());
        Assert.True(input.PlayerSprint());
        Assert.False(Cursor.visible);

        var second = new GameObject("InputManager").AddComponent<InputManager>();
        Assert.True(second.gameObject == null);
        Assert.Same(input, InputManager.Instance);
    }

    [Fact]
    public void RebindingJumpMovesItToTheNewControl()
    {
        InputManager.Instance.ChangeJumpBindingPath("<Keyboard>/j");
        Run(1, Space);
        Assert.Equal(0, Position.y);
        Run(1, "<Keyboard>/j");
        Assert.True(Position.y > 0);
    }

    [Fact]
    public void WalkingMovesAtWalkSpeed()
    {
        Run(60, Forward);
        Assert.Equal(4, Position.z, 3);
        Assert.Equal(0, Position.x, 3);
    }

    [Fact]
    public void SprintGivesSprintSpeedUntilIdle()
    {
        // Sprinting gives 8 units a second (2 in 15 frames); without Shift it lasts while moving,
        // and after one idle frame walking gives 4 again (1 in 15 frames).
        Run(15, Forward, Shift);
        Assert.Equal(2, Position.z, 3);
        Run(15, Forward);
        Assert.Equal(4, Position.z, 3);
        Run(1);
        Run(15, Forward);
        Assert.Equal(5, Position.z, 3);
    }

    [Fact]
    public void JumpRisesAndFallsBackToRestWithNoJumpInMidAir()
    {
        Run(1, Space);
        Assert.Equal(2f / 60, Position.y, 3);
        Assert.Equal(0.4f, player.gravityLerpSpeed);
        Run(50);
        var height = Position.y;
        // Space pressed in mid-air, 50 frames on, gives no second jump: the player is lower than
        // before.
        Run(1, Space);
        Assert.True(Position.y < height);
        Run(60);
        Assert.Equal(0, Position.y, 3);
        Assert.True(player.GetComponent<CharacterController>().isGrounded);
    }

    [Fact]
    public void SprintJumpTakesOffLowerWithASlowerGravityBlend()
    {
        Run(1, Forward, Shift);
        Run(1, Forward, Shift, Space);
        Assert.Equal(2f / 1.5f / 60, Position.y, 3);
        Assert.Equal(0.3f, player.gravityLerpSpeed);
    }

    [Fact]
    public void CrouchLowersTheControllerAndSlowsWalkingUntilPressedAgain()
    {
        var controller = player.GetComponent<CharacterController>();
        var follow = player.transform.Find("follow");
        player.transform.position = new Vector3(5, 0, 5);
        Run(1, C);
        Run(20);
        Assert.Equal(0.5f, controller.height);
        Assert.Equal(new Vector3(0, 0.5f, 0), controller.center);
        Assert.True(follow.localPosition.y < 1.1f && follow.localPosition.z == 0);
        Run(30, Forward, Shift);
        Assert.Equal(6, Position.z, 3);
        Run(1, C);
        Run(20);
        Assert.Equal(2, controller.height);
    }

    [Fact]
    public void CrouchIsRefusedSprintingInMidAirOrOnASlopeAndStandingUpUnderTheLowCeiling()
    {
        var controller = player.GetComponent<CharacterController>();
        Run(1, Forward, Shift);
        Run(20, Forward, Shift, C);
        player.transform.position = new Vector3(0, 5, 20);
        // A frame without C, so the next C is a new press, made in mid-air high over the grass.
        Run(1);
        Run(1, C);
        player.transform.position = new Vector3(0, 1.1f, -13);
        Run(1);
        Run(20, C);
        Assert.Equal(2, controller.height);

        // Under the low ceiling, underside 1.9, crouching to 0.5 works but standing back to 2 is
        // refused; the idle frame between lets the second C count as a press.
        player.transform.position = new Vector3(-15, 0, 0);
        Run(1);
        Run(20, C);
        Run(1);
        Run(20, C);
        Assert.Equal(0.5f, controller.height);
    }

    [Fact]
    public void SlopesPushThePlayerDownhillAndTheSteepRampHarder()
    {
        player.transform.position = new Vector3(0, 1.1f, -13);
        Run(15);
        var slopePush = Position.z + 13;
        player.transform.position = new Vector3(21, 1.74f, 0);
        Run(15);
        Assert.True(slopePush > 0.05f);
        // The steep ramp's top is about 1.73 high at x = 21 and must push over three times as far,
        // toward -x.
        Assert.True(21 - Position.x > 3 * slopePush);
    }

    [Fact]
    public void MouseTurnsTheBodyAndPitchesTheCameraUpToStraightUp()
    {
        Run(30, "<Mouse>/delta=6,0");
        Run(60, Forward);
        // Turned 30 degrees toward +x, a 4-unit walk ends at (4 sin 30, 4 cos 30) = (2, 3.464).
        Assert.Equal(2, Position.x, 3);
        Assert.Equal(3.464f, Position.z, 3);
        Run(30, "<Mouse>/delta=0,6");
        // 1 degree a frame (6 × 10 × 1/60) for 30 frames: sin 30 = 0.5; 60 a frame then hits the
        // 90 degree clamp.
        Assert.Equal(0.5f, Camera.main.transform.forward.y, 3);
        Run(60, "<Mouse>/delta=0,60");
        Assert.Equal(1, Camera.main.transform.forward.y, 3);
    }

    [Theory]
    [InlineData(0, 0, 0, "wood")]
    [InlineData(15, 0, 0, "metal")]
    [InlineData(0, -6, 20, "grass")]
    [InlineData(-15, 0, 0, "default")]
    public void FootstepsPlayTheSurfacesClipsEveryHalfSecondWalkingAndNoneIdle(float x, float y, float z, string kind)
    {
        var played = player.GetComponent<AudioSource>().played;
        player.transform.position = new Vector3(x, y, z);
        Run(1);
        Run(60, Forward);
        Run(60);
        Assert.Equal(2, played.Count);
        Assert.All(played, clip => Assert.StartsWith(kind, clip.name));
    }

    [Fact]
    public void FootstepsComeFasterSprintingAndSlowerCrouched()
    {
        var played = player.GetComponent<AudioSource>().played;
        Run(60, "<Gamepad>/leftStick=1,0", Shift);
        // Sprinting gives 4 clips in 60 frames, one per quarter second; crouched, 90 frames add 2,
        // one per 0.75 s.
        Assert.Equal(4, played.Count);
        Run(1, C);
        Run(20);
        Run(90, Forward);
        Assert.Equal(6, played.Count);
    }

    [Fact]
    public void LandProfileOnTouchdownAfterAFallThenTheNormalOnes()
    {
        var controller = player.GetComponent<CharacterController>();
        player.transform.position = new Vector3(0, 0, 9);
        Run(1, Forward, Space);
        // Jumping forward from z = 9 goes past the wood floor's edge at z = 10 and down to the
        // grass at y -6.
        for (int frame = 0; frame < 240 && (Position.y > -5 || !controller.isGrounded); frame++)
        {
            Run(1, Forward);
        }
        Assert.Equal("land", Example.Noise());
        Run(60, Forward);
        Assert.Equal("walk", Example.Noise());
    }

    [Fact]
    public void HeadBobProfileFollowsTheStateAndIsOffWithoutCanHeadBob()
    {
        Run(1);
        Assert.Equal("idle", Example.Noise());
        Run(1, Forward);
        Assert.Equal("walk", Example.Noise());
        Run(1, Forward, Shift);
        Assert.Equal("sprint", Example.Noise());
        // The idle frame ends the sprint, as crouching is refused while sprinting.
        Run(1);
        Run(20, C);
        Run(1, Forward);
        Assert.Equal("crouch", Example.Noise());
        Example.SetField(player, "canHeadBob", false);
        Run(1, Forward);
        Assert.Equal("none", Example.Noise());
    }
}
