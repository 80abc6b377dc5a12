// Stand-in for Unity's Input System (not rebuilt): actions by name that the host sends to PlayerInput.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : Behaviour
    {
        public InputActionAsset actions;
    }

    public class InputActionAsset : IEnumerable<InputAction>
    {
        readonly List<InputAction> list;

        public InputActionAsset(params string[] names) => list = names.Select(n => new InputAction(n)).ToList();

        public InputAction this[string actionName] => list.FirstOrDefault(a => a.name == actionName);

        public IEnumerator<InputAction> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputAction
    {
        public InputAction(string name) => this.name = name;

        public string name { get; }

        public bool enabled { get; private set; } = true;

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;
    }

    /// <summary>
    /// A Vector2 for Move; for a button, 1 pressed and 0 released.
    /// </summary>
    public class InputValue
    {
        readonly object value;

        internal InputValue(object value) => this.value = value;

        public bool isPressed => value is float f && f >= 0.5f;

        public T Get<T>() => (T)value;
    }
}
