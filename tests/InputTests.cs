using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The engine stand-in is static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InputTests
{
    [Fact]
    public void InputManagerReadsEachControlAndStaysTheOnlyInstance()
    {
        EngineLoop.LoadScene();
        var first = new GameObject("InputManager").AddComponent<InputManager>();
        var input = InputManager.Instance;
        InputControls.Set("<Gamepad>/leftStick", new Vector2(0.5f, 1));
        InputControls.Set("<Mouse>/delta", new Vector2(3, -2));
        InputControls.Set("<Keyboard>/space", new Vector2(1, 0));
        InputControls.Set("<Keyboard>/leftShift", new Vector2(1, 0));
        InputControls.Set("<Keyboard>/c", new Vector2(1, 0));

        Assert.Equal(new Vector2(0.5f, 1), input.GetPlayerMovement());
        Assert.Equal(new Vector2(3, -2), input.GetMouseDelta());
        Assert.True(input.PlayerJumpedThisFrame() && input.PlayerSprint() && input.PlayerCrouch());
        EngineLoop.RunFrame(1 / 60f);
        Assert.False(input.PlayerJumpedThisFrame() || input.PlayerCrouch());
        Assert.True(input.PlayerSprint());
        Assert.False(Cursor.visible);

        var second = new GameObject("InputManager").AddComponent<InputManager>();
        Assert.True(second.gameObject == null);
        Assert.Same(first, InputManager.Instance);
    }
}
