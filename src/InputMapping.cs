/*
 * Defines bindings that report pressed-this-frame, held and released-this-frame for one physical
 * input, with nested variants for mouse buttons or wheel, keyboard keys and gamepad buttons. Each
 * variant first requires every modifier binding to be held. It then checks its own input only when
 * the given control scheme matches its device, and returns false otherwise. GameInputBackend
 * stores arrays of these per action and calls the three methods with its current scheme and player
 * index.
 */
using UnityEngine;

public abstract class InputMapping
{
    /// <summary>
    /// Extra modifier inputs that have to be true in order for this mapping to return true.
    /// </summary>
    protected InputMapping[] _modifiers = new InputMapping[0];

    public abstract bool GetButtonDown(ControlScheme controlScheme, int playerIndex);
    public abstract bool GetButton(ControlScheme controlScheme, int playerIndex);
    public abstract bool GetButtonUp(ControlScheme controlScheme, int playerIndex);

    /// <summary>
    /// Answers only under the Keyboard scheme. The two wheel values are read from the scroll axis,
    /// and the other values are cast to Unity mouse button indices.
    /// </summary>
    public class Mouse : InputMapping
    {
        private MouseMapping _mouseMapping;

        public Mouse(MouseMapping mouseMapping, InputMapping[] modifiers = null)
        {
            _mouseMapping = mouseMapping;

            // Keeps the empty default array when no modifiers are given, so the loops below never
            // meet a null array.
            if (modifiers != null)
                _modifiers = modifiers;
        }

        public override bool GetButtonDown(ControlScheme controlScheme, int playerIndex)
        {
            // Modifiers are tested with GetButton even for press and release checks, so Ctrl plus
            // click fires when Ctrl is held and the click lands this frame. They get the same
            // scheme, so a modifier from another device blocks the binding.
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Keyboard)
            {
                switch (_mouseMapping)
                {
                    // A wheel counts as pressed in every frame it scrolls, so GetButtonDown and
                    // GetButton agree for it.
                    case MouseMapping.WheelUp:
                        return Input.GetAxis("Mouse ScrollWheel") > 0.0f;
                    case MouseMapping.WheelDown:
                        return Input.GetAxis("Mouse ScrollWheel") < 0.0f;
                    default:
                        // Casts LeftMouse, RightMouse and MiddleMouse to 0, 1 and 2, Unity's left,
                        // right and middle button indices.
                        return Input.GetMouseButtonDown((int)_mouseMapping);
                }
            }

            return false;
        }

        public override bool GetButtonUp(ControlScheme controlScheme, int playerIndex)
        {
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Keyboard)
            {
                switch (_mouseMapping)
                {
                    // A wheel never reports a release.
                    case MouseMapping.WheelUp:
                        return false;
                    case MouseMapping.WheelDown:
                        return false;
                    default:
                        return Input.GetMouseButtonUp((int)_mouseMapping);
                }
            }

            return false;
        }

        public override bool GetButton(ControlScheme controlScheme, int playerIndex)
        {
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Keyboard)
            {
                switch (_mouseMapping)
                {
                    case MouseMapping.WheelUp:
                        return Input.GetAxis("Mouse ScrollWheel") > 0.0f;
                    case MouseMapping.WheelDown:
                        return Input.GetAxis("Mouse ScrollWheel") < 0.0f;
                    default:
                        return Input.GetMouseButton((int)_mouseMapping);
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Answers only under the Keyboard scheme, mapping the three methods to Unity's key-down,
    /// key-held and key-up checks for one key.
    /// </summary>
    public class Keyboard : InputMapping
    {
        private KeyCode _key;

        public Keyboard(KeyCode key, InputMapping[] modifiers = null)
        {
            _key = key;

            if (modifiers != null)
                _modifiers = modifiers;
        }

        public override bool GetButtonDown(ControlScheme controlScheme, int playerIndex)
        {
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Keyboard)
                return Input.GetKeyDown(_key);

            return false;
        }

        public override bool GetButtonUp(ControlScheme controlScheme, int playerIndex)
        {
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Keyboard)
                return Input.GetKeyUp(_key);

            return false;
        }

        public override bool GetButton(ControlScheme controlScheme, int playerIndex)
        {
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Keyboard)
                return Input.GetKey(_key);

            return false;
        }
    }

    /// <summary>
    /// Answers only under the Gamepad scheme, passing the player index through to the top-level
    /// Gamepad queries.
    /// </summary>
    public class Gamepad : InputMapping
    {
        /// <summary>
        /// The global prefix is needed because, inside InputMapping, the name Gamepad resolves to
        /// this nested class rather than the top-level Gamepad type.
        /// </summary>
        private global::Gamepad.Button _button;

        public Gamepad(global::Gamepad.Button button, InputMapping[] modifiers = null)
        {
            _button = button;

            if (modifiers != null)
                _modifiers = modifiers;
        }

        public override bool GetButtonDown(ControlScheme controlScheme, int playerIndex)
        {
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Gamepad)
                return global::Gamepad.GetButtonDown(_button, playerIndex);

            return false;
        }

        public override bool GetButtonUp(ControlScheme controlScheme, int playerIndex)
        {
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Gamepad)
                return global::Gamepad.GetButtonUp(_button, playerIndex);

            return false;
        }

        public override bool GetButton(ControlScheme controlScheme, int playerIndex)
        {
            for (int i = 0; i < _modifiers.Length; i++)
            {
                if (!_modifiers[i].GetButton(controlScheme, playerIndex))
                    return false;
            }

            if (controlScheme == ControlScheme.Gamepad)
                return global::Gamepad.GetButton(_button, playerIndex);

            return false;
        }
    }

    /// <summary>
    /// The first three values must stay equal to Unity's mouse button indices because Mouse casts
    /// them directly. WheelUp and WheelDown are caught before that cast.
    /// </summary>
    public enum MouseMapping
    {
        LeftMouse = 0,
        RightMouse = 1,
        MiddleMouse = 2,
        WheelUp = 3,
        WheelDown = 4
    }

}
