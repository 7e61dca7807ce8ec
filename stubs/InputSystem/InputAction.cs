// Plain stand-in for the engine's Input System package, not the real one: each control's value is
// kept by its path, set by the host, and an action reads the control its binding names.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Control values by path: a button's in x (pressed above 0.5), a stick's or the mouse delta's in x
    /// and y.
    /// </summary>
    public static class InputControls
    {
        private static Dictionary<string, Vector2> current = new Dictionary<string, Vector2>(), previous = new Dictionary<string, Vector2>();

        public static void Set(string path, Vector2 value) => current[path] = value;

        public static void ReleaseAll() => current.Clear();

        internal static Vector2 Read(string path) => current.GetValueOrDefault(path);

        internal static bool PressedThisFrame(string path) => current.GetValueOrDefault(path).magnitude > 0.5f && previous.GetValueOrDefault(path).magnitude <= 0.5f;

        internal static void EndFrame() => previous = new Dictionary<string, Vector2>(current);

        internal static void Clear()
        {
            current.Clear();
            previous.Clear();
        }
    }

    public class InputAction
    {
        private string path;
        private bool enabled;

        public InputAction(string name = null, string binding = null) => path = binding;

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        // A disabled action reads default.
        public T ReadValue<T>() where T : struct
        {
            var value = enabled ? InputControls.Read(path) : default;
            return typeof(T) == typeof(float) ? (T)(object)value.x : (T)(object)value;
        }

        // True in the frame in which the control goes from released to pressed.
        public bool triggered => enabled && InputControls.PressedThisFrame(path);

        // The binding at index (an action here has one), to change with WithPath.
        public BindingSyntax ChangeBinding(int index) => new BindingSyntax(this);

        public struct BindingSyntax
        {
            private readonly InputAction action;

            internal BindingSyntax(InputAction action) => this.action = action;

            public BindingSyntax WithPath(string path)
            {
                action.path = path;
                return this;
            }
        }
    }
}
