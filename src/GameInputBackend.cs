/*
 * Maps game actions, keyed by an enum-like struct T, to arrays of keyboard, mouse and gamepad
 * bindings, and answers per-frame button and axis queries for one player index. Each button query
 * looks up the action's bindings and asks each one against the current control scheme, so only
 * bindings of the active scheme can fire. Both constructors register LateUpdate with UpdatePump.
 * There, if auto-detection is on, the scheme flips between Keyboard and Gamepad based on recent
 * activity. InputEnabled gates the axis and button queries, but the raw mouse properties read
 * Unity input directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameInputBackend<T> where T : struct, IComparable, IConvertible, IFormattable
{
    /// <summary>
    /// Starts at the enum's default value unless a gamepad is found for the player at construction.
    /// LateUpdate or the setter may change it later.
    /// </summary>
    private ControlScheme _controlScheme;
    private Dictionary<T, InputMapping[]> _mappings;
    private Vector2 _lastMousePos = Vector2.zero;
    private int _playerIndex;
    private bool _autoDetect;
    /// <summary>
    /// Indexed as up, right, down, left. LeftAxis and SetLeftAxisKeys both rely on this order.
    /// </summary>
    private KeyCode[] _leftAxisKeys = new KeyCode[] { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow };
    private bool _enableInput = true;
    private Vector2 _mouseSensitivity = Vector2.one;
    private float _mouseWheelSensitivity = 1;

    #region Public properties

    /// <summary>
    /// Toggles whether or not any input will be registered by the facade code.
    /// </summary>
    public bool InputEnabled { get { return _enableInput; } set { _enableInput = value; } }

    public bool AutoDetectControlScheme
    {
        get { return _autoDetect; }
        set { _autoDetect = value; }
    }

    public ControlScheme ControlScheme
    {
        get { return _controlScheme; }
        set { _controlScheme = value; }
    }

    public Vector2 MouseSensitivity { get { return _mouseSensitivity; } set { _mouseSensitivity = value; } }

    /// <summary>
    /// Sets the sensitivity of the mouse wheel.
    /// </summary>
    public float MouseWheelSensitivity { get { return _mouseWheelSensitivity; } set { _mouseWheelSensitivity = value; } }


    /// <summary>
    /// Gets a vector2 representing the current left axis.
    /// </summary>
    public Vector2 LeftAxis
    {
        // On keyboard each held key adds or subtracts one, without normalising. Up plus right
        // gives (1, 1) with length about 1.41, while up plus down cancels to y 0.
        get
        {
            if (!_enableInput) return Vector2.zero;

            switch (_controlScheme)
            {
                case ControlScheme.Gamepad:
                    return Gamepad.GetAnalog(Gamepad.Analog.Left, _playerIndex, true);
                case ControlScheme.Keyboard:
                    Vector2 vector = Vector2.zero;
                    if (Input.GetKey(_leftAxisKeys[0])) vector.y++;
                    if (Input.GetKey(_leftAxisKeys[1])) vector.x++;
                    if (Input.GetKey(_leftAxisKeys[2])) vector.y--;
                    if (Input.GetKey(_leftAxisKeys[3])) vector.x--;
                    return vector;
                default:
                    return Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Gets a vector2 representing the current right axis.
    /// </summary>
    public Vector2 RightAxis
    {
        get
        {
            if (!_enableInput) return Vector2.zero;

            switch (_controlScheme)
            {
                case ControlScheme.Gamepad:
                    return Gamepad.GetAnalog(Gamepad.Analog.Right, _playerIndex, true);
                case ControlScheme.Keyboard:
                    // Under the keyboard scheme the right stick is replaced by the
                    // sensitivity-scaled mouse movement for the frame.
                    return MouseDelta;
                default:
                    return Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Not gated by InputEnabled, and reads the Mouse X and Mouse Y axes whatever the control
    /// scheme.
    /// </summary>
    public Vector2 MouseDelta
    {
        get
        {
            return new Vector2(Input.GetAxis("Mouse X") * _mouseSensitivity.x, Input.GetAxis("Mouse Y") * _mouseSensitivity.y);
        }
    }

    public float MouseWheelDelta
    {
        get
        {
            return Input.GetAxis("Mouse ScrollWheel") * _mouseWheelSensitivity;
        }
    }

    /// <summary>
    /// Uses only the sign of the raw wheel axis, so MouseWheelSensitivity has no effect here.
    /// </summary>
    public bool MouseWheelUp { get { return Input.GetAxis("Mouse ScrollWheel") > 0; } }

    public bool MouseWheelDown { get { return Input.GetAxis("Mouse ScrollWheel") < 0; } }

    #endregion

    /// <summary>
    /// Creates a GameInput backend instance, a backend is responsible for storing mappings between inputs and returning input based on bound axies
    /// </summary>
    public GameInputBackend(Dictionary<T, InputMapping[]> mappings, int playerIndex = 0)
    {
        _playerIndex = playerIndex;
        // Holds the caller's dictionary itself. Changes the caller makes later are seen by
        // queries, and AddMapping changes reach the caller.
        _mappings = mappings;
        UpdatePump.Register(LateUpdate, UpdateMethodType.LateUpdate);

        // Seeds the last mouse position so the first auto-detect check measures movement from here
        // rather than from zero.
        _lastMousePos = Input.mousePosition;

        if (Gamepad.IsGamepadAvailable(_playerIndex))
            _controlScheme = ControlScheme.Gamepad;
    }

    /// <summary>
    /// Creates a GameInput backend instance, a backend is responsible for storing mappings between inputs and returning input based on bound axies
    /// </summary>
    public GameInputBackend(int playerIndex = 0)
    {
        _playerIndex = playerIndex;
        _mappings = new Dictionary<T, InputMapping[]>();
        UpdatePump.Register(LateUpdate, UpdateMethodType.LateUpdate);
        
        _lastMousePos = Input.mousePosition;

        if (Gamepad.IsGamepadAvailable(_playerIndex))
            _controlScheme = ControlScheme.Gamepad;
    }

    /// <summary>
    /// Enables input polling from this GameInput instance.
    /// </summary>
    public void EnableInput()
    {
        _enableInput = true;
    }

    /// <summary>
    /// Disables input polling from this GameInput instance.
    /// </summary>
    public void DisableInput()
    {
        _enableInput = false;
    }

    public void ClearMappings()
    {
        _mappings.Clear();
    }

    public void SetLeftAxisKeys(KeyCode upKey, KeyCode rightKey, KeyCode downKey, KeyCode leftKey)
    {
        _leftAxisKeys[0] = upKey;
        _leftAxisKeys[1] = rightKey;
        _leftAxisKeys[2] = downKey;
        _leftAxisKeys[3] = leftKey;
    }

    #region Add Mappings

    /// <summary>
    /// New bindings go to the front: the array is rebuilt one longer, with the new mapping at index
    /// 0 and the old ones shifted to index 1 onward. Duplicates are not checked.
    /// </summary>
    public void AddMapping(T inputAction, InputMapping mapping)
    {
        InputMapping[] mappings;
        if (_mappings.TryGetValue(inputAction, out mappings))
        {
            InputMapping[] newMappings = new InputMapping[mappings.Length+1];
            newMappings[0] = mapping;
            mappings.CopyTo(newMappings, 1);
            _mappings[inputAction] = newMappings;
        }
        else
            _mappings.Add(inputAction, new InputMapping[] { mapping });
    }

    public void AddMapping(T inputAction, Gamepad.Button button)
    {
        AddMapping(inputAction, new InputMapping.Gamepad(button));
    }

    public void AddMapping(T inputAction, InputMapping.MouseMapping mouseMapping)
    {
        AddMapping(inputAction, new InputMapping.Mouse(mouseMapping));
    }

    public void AddMapping(T inputAction, KeyCode key)
    {
        AddMapping(inputAction, new InputMapping.Keyboard(key));
    }

    #endregion

    public void SetMappings(Dictionary<T, InputMapping[]> mappings)
    {
        _mappings = mappings;
    }

    /// <summary>
    /// True if any binding for the action reports held under the current scheme. An unknown action
    /// or disabled input gives false.
    /// </summary>
    public bool GetButton(T inputAction)
    {
        if (!_enableInput) return false;

        InputMapping[] inputMappings;
        if (_mappings.TryGetValue(inputAction, out inputMappings))
        {
            for (int i = 0; i < inputMappings.Length; i++)
            {
                if (inputMappings[i].GetButton(_controlScheme, _playerIndex))
                    return true;
            }
        }
        return false;
    }

    public bool GetButtonDown(T inputAction)
    {
        if (!_enableInput) return false;

        InputMapping[] inputMappings;
        if (_mappings.TryGetValue(inputAction, out inputMappings))
        {
            for (int i = 0; i < inputMappings.Length; i++)
            {
                if (inputMappings[i].GetButtonDown(_controlScheme, _playerIndex))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when some binding was released this frame and no binding of the action is still
    /// held. With Space and Enter both bound, releasing Space while Enter stays held gives false.
    /// </summary>
    public bool GetButtonUp(T inputAction)
    {
        if (!_enableInput) return false;

        bool hasUp = false;

        InputMapping[] inputMappings;
        if (_mappings.TryGetValue(inputAction, out inputMappings))
        {
            for (int i = 0; i < inputMappings.Length; i++)
            {
                if (inputMappings[i].GetButtonUp(_controlScheme, _playerIndex))
                    hasUp = true;
                // Checked for every binding, so a held one returns false even after an earlier
                // binding has set hasUp.
                if (inputMappings[i].GetButton(_controlScheme, _playerIndex))
                    return false;
            }
        }
        return hasUp;
    }

    private void LateUpdate()
    {
        if (_autoDetect)
        {
            switch(_controlScheme)
            {
                case ControlScheme.Keyboard:
                    // Switches to gamepad only if the pad is available and either A was pressed
                    // this frame or the left stick's squared length exceeds 0.55, which is a
                    // length of about 0.74.
                    if (Gamepad.IsGamepadAvailable(_playerIndex))
                        if (Gamepad.GetButtonDown(Gamepad.Button.A, _playerIndex) || Gamepad.GetAnalog(Gamepad.Analog.Left, _playerIndex, true).sqrMagnitude > 0.55f)
                            _controlScheme = ControlScheme.Gamepad;
                    break;
                case ControlScheme.Gamepad:
                    // Any of Space, W, A, S, D or left click pressed this frame switches back to
                    // keyboard. So does the mouse moving more than about 7.07 pixels (squared 50)
                    // since the last check.
                    if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D)
                        || Input.GetMouseButtonDown(0) || ((Vector2)Input.mousePosition - _lastMousePos).sqrMagnitude > 50)
                        _controlScheme = ControlScheme.Keyboard;
                    break;
            }
            // Updated only while auto-detect is on. After it has been off, the first check
            // compares against the position stored when it last ran or at construction.
            _lastMousePos = Input.mousePosition;
        }
    }

}
