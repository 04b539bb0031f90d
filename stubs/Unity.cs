// Stand-in for the Unity engine and its Input System: only the types the plugin and the game stand-in use.
namespace UnityEngine
{
    public class MonoBehaviour { }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        // What an input callback receives; the host builds it with the control's value.
        public readonly struct CallbackContext
        {
            private readonly object _value;

            public CallbackContext(object value) => _value = value;

            public TValue ReadValue<TValue>() where TValue : struct => (TValue)_value;
        }
    }
}
