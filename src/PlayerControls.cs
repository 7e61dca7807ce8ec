using UnityEngine.InputSystem;

/// <summary>
/// The Player action map of the project's input actions. In the engine this class is generated from
/// the input actions asset; here it holds the five actions with one default binding each.
/// </summary>
public class PlayerControls
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        foreach (var action in Player.All) action.Enable();
    }

    public void Disable()
    {
        foreach (var action in Player.All) action.Disable();
    }

    public class PlayerActions
    {
        public InputAction Movement { get; } = new InputAction("Movement", binding: "<Gamepad>/leftStick");
        public InputAction Look { get; } = new InputAction("Look", binding: "<Mouse>/delta");
        public InputAction Jump { get; } = new InputAction("Jump", binding: "<Keyboard>/space");
        public InputAction Sprint { get; } = new InputAction("Sprint", binding: "<Keyboard>/leftShift");
        public InputAction Crouch { get; } = new InputAction("Crouch", binding: "<Keyboard>/c");

        internal InputAction[] All => new[] { Movement, Look, Jump, Sprint, Crouch };
    }
}
