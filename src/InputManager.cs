using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Singleton wrapper around the generated PlayerControls asset; other scripts read input through
/// Instance instead of touching the actions directly.
/// </summary>
public class InputManager : MonoBehaviour
{
    private static InputManager _instance;

    public static InputManager Instance { get { return _instance; } }

    private PlayerControls playerControls;



    private void Awake()
    {
        // If an instance already exists and it's not this one, destroy this gameObject
        if (_instance != null && _instance != this)
        {
            // Only the duplicate's GameObject is destroyed, but Awake keeps running below, so it
            // still builds its own PlayerControls before destruction.
            Destroy(gameObject);
        }
        else // If no instance exists, or this is the instance, make this the instance
        {
            _instance = this;
        }

        // Create a new instance of our PlayerControls 
        playerControls = new PlayerControls();
        // Hide the cursor in the game view
        Cursor.visible = false;
    }

    private void OnEnable()
    {
        // Actions return default values until enabled, so reads made before OnEnable give zero
        // movement and no presses.
        playerControls.Enable();
    }

    private void OnDisable()
    {
        playerControls.Disable();
    }

    public Vector2 GetPlayerMovement()
    {
        return playerControls.Player.Movement.ReadValue<Vector2>();
    }

    public Vector2 GetMouseDelta()
    {
        // Gets movement of mouse
        return playerControls.Player.Look.ReadValue<Vector2>();
    }

    /// <summary>
    /// triggered is true only in the frame the action fires, so holding jump does not repeat the
    /// jump.
    /// </summary>
    public bool PlayerJumpedThisFrame()
    {
        // Can also use wasPressedThisFrame (depends if we want the player to jump only when they first press the jump button or not)
        return playerControls.Player.Jump.triggered;
    }

    public bool PlayerSprint()
    {

        // Any nonzero sprint value counts as held, so sprint is a hold-to-run input rather than a
        // toggle.
        return playerControls.Player.Sprint.ReadValue<float>() > 0;
    }
    public bool PlayerCrouch()
    {
        return playerControls.Player.Crouch.triggered;
    }

    public void ChangeJumpBindingPath(string newBindingPath)
    {
        playerControls.Player.Jump.ChangeBinding(0).WithPath(newBindingPath);
    }
}
