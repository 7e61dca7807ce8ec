using UnityEngine;
using Xunit;

// The engine stand-in is static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scene and runs it through the stand-in loop.
public class PlayerTests
{
    private const string Forward = "<Gamepad>/leftStick=0,1", Space = "<Keyboard>/space", Shift = "<Keyboard>/leftShift", C = "<Keyboard>/c";
    private readonly playerController player = Example.LoadScene();

    private Vector3 Position => player.transform.position;

    private static void Run(int frames, params string[] controls) => Example.Run(frames, controls);

    [Fact]
    public void InputManagerReadsEachControlAndStaysTheOnlyInstance()
    {
        var input = InputManager.Instance;
        Run(0, "<Gamepad>/leftStick=0.5,1", "<Mouse>/delta=3,-2", Space, Shift, C);
        Assert.Equal(new Vector2(0.5f, 1), input.GetPlayerMovement());
        Assert.Equal(new Vector2(3, -2), input.GetMouseDelta());
        Assert.True(input.PlayerJumpedThisFrame() && input.PlayerSprint() && input.PlayerCrouch());
        Run(1, Space, Shift, C);
        Assert.False(input.PlayerJumpedThisFrame() || input.PlayerCrouch());
        Assert.True(input.PlayerSprint());
        Assert.False(Cursor.visible);

        var second = new GameObject("InputManager").AddComponent<InputManager>();
        Assert.True(second.gameObject == null);
        Assert.Same(input, InputManager.Instance);
    }
}
