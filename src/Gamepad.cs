/*
 * Reads up to four joysticks through Unity's legacy Input API and presents each one as a gamepad
 * with named buttons, axes and two-axis analog values. A fixed array of four Gamepad instances,
 * one per player index, keeps itself current through UpdatePump. Each refresh reads the joystick
 * name list, picks a type, button style and GamepadMapping for the slot, and turns axis-based
 * D-pad and trigger readings into pressed states. Queries go through that mapping, which shifts
 * button key codes into the player's range and looks up axes by "JoyN Axis M" names. While no
 * joystick sits at a slot's index, every button and axis query on it returns false, zero or
 * Vector2.zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Gamepad
{
    public enum Type
    {
        Unknown,
        Xbox360,
        DualShock3,
        OUYA,
        Moga,
        XPeriaPlay,
        PSVita,
        GameStick,
        AppleGamepad,
        NvidiaShield,
    }

    public enum Analog
    {
        Left,
        Right,
        DPad,
    }

    /// <summary>
    /// GamepadMapping counts these eight members to size its axis-name table, and LeftAnalogY and
    /// RightAnalogY are the only members GetAxis negates.
    /// </summary>
    public enum Axis
    {
        LeftAnalogX = 0,
        LeftAnalogY,
        RightAnalogX,
        RightAnalogY,
        DPadX,
        DPadY,
        LeftTrigger,
        RightTrigger, 
    }

    /// <summary>
    /// The underlying values 0–15 are also the hash codes GamepadButtonComparer returns.
    /// </summary>
    public enum Button
    {
        Start = 0,
        Back,
        A,
        B,
        X,
        Y,
        LeftShoulder,
        RightShoulder,
        LeftTrigger,
        RightTrigger,
        DPadLeft,
        DPadRight,
        DPadUp,
        DPadDown,
        LeftStick,
        RightStick,
    }

    public enum ButtonStyle
    {
        MicrosoftXbox,
        SonyPlaystation,
        OUYA,
        Numbered,
    }

    /// <summary>
    /// Magnitude an unfiltered axis reading must pass before Update counts a D-pad direction or
    /// trigger as pressed; for example a D-pad X reading of 0.7 counts as right, while 0.6 counts
    /// as nothing.
    /// </summary>
    private const float _axisThreshold = 0.65f;
    /// <summary>
    /// Readings whose magnitude is below this come back as 0 when dead-zone filtering is requested;
    /// for a single trigger axis the check is one-sided, so negative readings are also zeroed.
    /// </summary>
    private const float _axisDeadZone = 0.25f;

    /// <summary>
    /// Set in the constructor to 0.25 × 0.25 = 0.0625 so GetAnalog can compare against
    /// Vector2.sqrMagnitude without a square root.
    /// </summary>
    private float _axisDeadZoneSquared;

    /// <summary>
    /// Gamepad0 to Gamepad3 return fixed slots that exist whether or not a joystick is connected,
    /// so callers check IsAvailable.
    /// </summary>
    public static Gamepad Gamepad0
    {
        get { return _gamepads[0]; }
    }

    public static Gamepad Gamepad1
    {
        get { return _gamepads[1]; }
    }

    public static Gamepad Gamepad2
    {
        get { return _gamepads[2]; }
    }

    public static Gamepad Gamepad3
    {
        get { return _gamepads[3]; }
    }

    /// <summary>
    /// The static initializer builds all four slots on first use of the class, and each constructor
    /// reads the joystick list straight away; slot i follows entry i of Input.GetJoystickNames.
    /// </summary>
    private static Gamepad[] _gamepads = new Gamepad[]
    {
        new Gamepad(0),
        new Gamepad(1),
        new Gamepad(2),
        new Gamepad(3),
    };

    /// <summary>
    /// playerIndex must be 0–3; any other value throws IndexOutOfRangeException from the array
    /// access.
    /// </summary>
    public static Gamepad GetGamepad(int playerIndex = 0)
    {
        return _gamepads[playerIndex];
    }

    #region javascript style statics

    /// <summary>
    /// Each static member here looks up the slot by player index and forwards to the instance
    /// member of the same name, with the same 0–3 range on playerIndex.
    /// </summary>
    public static bool GetButton(int buttonNumber, int playerIndex)
    {
        return _gamepads[playerIndex].GetButton(buttonNumber);
    }

    public static bool GetButtonDown(int buttonNumber, int playerIndex)
    {
        return _gamepads[playerIndex].GetButtonDown(buttonNumber);
    }

    public static bool GetButtonUp(int buttonNumber, int playerIndex)
    {
        return _gamepads[playerIndex].GetButtonUp(buttonNumber);
    }

    public static bool GetButton(Button button, int playerIndex)
    {
        return _gamepads[playerIndex].GetButton(button);
    }

    public static bool GetButtonUp(Button button, int playerIndex)
    {
        return _gamepads[playerIndex].GetButtonUp(button);
    }

    public static bool GetButtonDown(Button button, int playerIndex)
    {
        return _gamepads[playerIndex].GetButtonDown(button);
    }

    public static float GetAxis(Axis axis, int playerIndex, bool applyDeadZone = true)
    {
        return _gamepads[playerIndex].GetAxis(axis, applyDeadZone);
    }

    public static Vector2 GetAnalog(Analog analog, int playerIndex, bool applyDeadZone = true)
    {
        return _gamepads[playerIndex].GetAnalog(analog, applyDeadZone);
    }

    /// <summary>
    /// Reflects the slot's most recent Update call.
    /// </summary>
    public static bool IsGamepadAvailable(int playerIndex = 0)
    {
        return _gamepads[playerIndex].IsAvailable;
    }

    public static string GetGamepadName(int playerIndex = 0)
    {
        return _gamepads[playerIndex].Name;
    }

    public static ButtonStyle GetGamepadButtonStyle(int playerIndex = 0)
    {
        return _gamepads[playerIndex].ButtonLayoutStyle;
    }

    public static Type GetGamepadType(int playerIndex = 0)
    {
        return _gamepads[playerIndex].GamepadType;
    }

    #endregion

    /// <summary>
    /// Rewritten by Update. _mapping is null while _available is false, and every query that reads
    /// _mapping checks _available first.
    /// </summary>
    private bool _available;
    private Type _type;
    private string _name;
    private ButtonStyle _buttonStyle;
    private GamepadMapping _mapping;
    private int _playerIndex;

    /// <summary>
    /// Press states derived from axis readings, for mappings whose D-pad or triggers are axes
    /// rather than buttons. Each advances one step per Update call through GetPressedState.
    /// </summary>
    private PressedState _dPadLeftAxisState;
    private PressedState _dPadRightAxisState;
    private PressedState _dPadUpAxisState;
    private PressedState _dPadDownAxisState;
    private PressedState _rightTriggerAxisState;
    private PressedState _leftTriggerAxisState;

    /// <summary>
    /// Update runs before registration so availability and mapping are already valid for queries
    /// made before UpdatePump first calls Update.
    /// </summary>
    private Gamepad(int playerIndex)
    {
        _playerIndex = playerIndex;
        _axisDeadZoneSquared = _axisDeadZone * _axisDeadZone;

        Update();
        UpdatePump.Register(Update, UpdateMethodType.Update);
    }

    public bool IsAvailable
    {
        get { return _available; }
    }

    public Type GamepadType
    {
        get { return _type; }
    }

    public ButtonStyle ButtonLayoutStyle
    {
        get { return _buttonStyle; }
    }

    public string Name
    {
        get { return _name; }
    }

    public int PlayerIndex
    {
        get { return _playerIndex; }
    }

    /// <summary>
    /// Checks run in order. A D-pad or trigger button the mapping says is absent reads false. Axis
    /// D-pad directions and axis triggers report the state Update derived, counting both Down and
    /// DownThisFrame as held. Anything else reads the mapped key, and a button with no entry in the
    /// mapping reads false.
    /// </summary>
    public bool GetButton(Button button)
    {
        if (_available)
        {
            if (_mapping.DPadType == GamepadMappings.DPadType.NoDPad)
            {
                switch (button)
                {
                    case Button.DPadLeft:
                    case Button.DPadRight:
                    case Button.DPadUp:
                    case Button.DPadDown:
                        return false;
                }
            }

            if (_mapping.TriggerType == GamepadMappings.TriggerType.NoTriggers)
            {
                if (button == Button.LeftTrigger || button == Button.RightTrigger)
                {
                    return false;
                }
            }

            if (_mapping.DPadType == GamepadMappings.DPadType.Axis)
            {
                switch (button)
                {
                    case Button.DPadUp:
                        return _dPadUpAxisState == PressedState.Down || _dPadUpAxisState == PressedState.DownThisFrame;
                    case Button.DPadDown:
                        return _dPadDownAxisState == PressedState.Down || _dPadDownAxisState == PressedState.DownThisFrame;
                    case Button.DPadRight:
                        return _dPadRightAxisState == PressedState.Down || _dPadRightAxisState == PressedState.DownThisFrame;
                    case Button.DPadLeft:
                        return _dPadLeftAxisState == PressedState.Down || _dPadLeftAxisState == PressedState.DownThisFrame;

                }
            }

            if (_mapping.TriggerType == GamepadMappings.TriggerType.SingleAxis || _mapping.TriggerType == GamepadMappings.TriggerType.SeparateAxis)
            {
                switch (button)
                {
                    case Button.LeftTrigger:
                        return _leftTriggerAxisState == PressedState.Down || _leftTriggerAxisState == PressedState.DownThisFrame;
                    case Button.RightTrigger:
                        return _rightTriggerAxisState == PressedState.Down || _rightTriggerAxisState == PressedState.DownThisFrame;
                }
            }

            return _mapping.GetButtonRaw(button, _playerIndex);
        }

        return false;
    }

    /// <summary>
    /// Same routing as GetButton, but a derived button is true only in DownThisFrame, on the first
    /// Update after its axis passed the threshold.
    /// </summary>
    public bool GetButtonDown(Button button)
    {
        if (_available)
        {
            if (_mapping.DPadType == GamepadMappings.DPadType.NoDPad)
            {
                switch (button)
                {
                    case Button.DPadLeft:
                    case Button.DPadRight:
                    case Button.DPadUp:
                    case Button.DPadDown:
                        return false;
                }
            }

            if (_mapping.TriggerType == GamepadMappings.TriggerType.NoTriggers)
            {
                if (button == Button.LeftTrigger || button == Button.RightTrigger)
                {
                    return false;
                }
            }

            if (_mapping.DPadType == GamepadMappings.DPadType.Axis)
            {
                switch (button)
                {
                    case Button.DPadUp:
                        return _dPadUpAxisState == PressedState.DownThisFrame;
                    case Button.DPadDown:
                        return _dPadDownAxisState == PressedState.DownThisFrame;
                    case Button.DPadRight:
                        return _dPadRightAxisState == PressedState.DownThisFrame;
                    case Button.DPadLeft:
                        return _dPadLeftAxisState == PressedState.DownThisFrame;

                }
            }

            if (_mapping.TriggerType == GamepadMappings.TriggerType.SingleAxis || _mapping.TriggerType == GamepadMappings.TriggerType.SeparateAxis)
            {
                switch (button)
                {
                    case Button.LeftTrigger:
                        return _leftTriggerAxisState == PressedState.DownThisFrame;
                    case Button.RightTrigger:
                        return _rightTriggerAxisState == PressedState.DownThisFrame;
                }
            }

            return _mapping.GetButtonDownRaw(button, _playerIndex);
        }

        return false;
    }

    /// <summary>
    /// Mirror of GetButtonDown: a derived button is true only in UpThisFrame, on the first Update
    /// after its axis fell back inside the threshold.
    /// </summary>
    public bool GetButtonUp(Button button)
    {
        if (_available)
        {
            if (_mapping.DPadType == GamepadMappings.DPadType.NoDPad)
            {
                switch (button)
                {
                    case Button.DPadLeft:
                    case Button.DPadRight:
                    case Button.DPadUp:
                    case Button.DPadDown:
                        return false;
                }
            }

            if (_mapping.TriggerType == GamepadMappings.TriggerType.NoTriggers)
            {
                if (button == Button.LeftTrigger || button == Button.RightTrigger)
                {
                    return false;
                }
            }

            if (_mapping.DPadType == GamepadMappings.DPadType.Axis)
            {
                switch (button)
                {
                    case Button.DPadUp:
                        return _dPadUpAxisState == PressedState.UpThisFrame;
                    case Button.DPadDown:
                        return _dPadDownAxisState == PressedState.UpThisFrame;
                    case Button.DPadRight:
                        return _dPadRightAxisState == PressedState.UpThisFrame;
                    case Button.DPadLeft:
                        return _dPadLeftAxisState == PressedState.UpThisFrame;

                }
            }

            if (_mapping.TriggerType == GamepadMappings.TriggerType.SingleAxis || _mapping.TriggerType == GamepadMappings.TriggerType.SeparateAxis)
            {
                switch (button)
                {
                    case Button.LeftTrigger:
                        return _leftTriggerAxisState == PressedState.UpThisFrame;
                    case Button.RightTrigger:
                        return _rightTriggerAxisState == PressedState.UpThisFrame;
                }
            }

            return _mapping.GetButtonUpRaw(button, _playerIndex);
        }

        return false;
    }

    /// <summary>
    /// Numbered reads skip both the mapping tables and the derived states and query the player's
    /// joystick button directly; numbers 0–19 are valid, and anything else is looked up as
    /// KeyCode.None.
    /// </summary>
    public bool GetButton(int buttonNumber)
    {
        return _available ? _mapping.GetButtonRaw(buttonNumber, _playerIndex) : false;
    }

    public bool GetButtonDown(int buttonNumber)
    {
        return _available ? _mapping.GetButtonDownRaw(buttonNumber, _playerIndex) : false;
    }

    public bool GetButtonUp(int buttonNumber)
    {
        return _available ? _mapping.GetButtonUpRaw(buttonNumber, _playerIndex) : false;
    }

    /// <summary>
    /// Each component comes from GetAxis, so the per-axis dead zone and the stick Y negation are
    /// already applied before the vector check. A button D-pad gives components of -1, 0 or 1. With
    /// the dead zone on, a raw (0.3, 0.1) becomes (0.3, 0); its squared length is 0.09, which is
    /// not below 0.0625, so it is kept.
    /// </summary>
    public Vector2 GetAnalog(Analog analog, bool applyDeadZone = true)
    {
        var value = Vector2.zero;

        if (_available)
        {
            switch (analog)
            {
                case Analog.DPad:
                    value = new Vector2(GetAxis(Axis.DPadX, applyDeadZone), GetAxis(Axis.DPadY, applyDeadZone));
                    break;

                case Analog.Left:
                    value = new Vector2(GetAxis(Axis.LeftAnalogX, applyDeadZone), GetAxis(Axis.LeftAnalogY, applyDeadZone));
                    break;

                case Analog.Right:
                    value = new Vector2(GetAxis(Axis.RightAnalogX, applyDeadZone), GetAxis(Axis.RightAnalogY, applyDeadZone));
                    break;
            }

            // Radial check: a vector shorter than 0.25 is zeroed as a whole rather than per
            // component.
            if (applyDeadZone)
            {
                if (value.sqrMagnitude < _axisDeadZoneSquared)
                {
                    value = Vector2.zero;
                }
            }
        }

        return value;
    }

    public float GetAxis(Axis axis, bool applyDeadZone = true)
    {
        var value = 0f;

        if (_available)
        {
            // Axes the mapping marks as absent report 0, whatever applyDeadZone says.
            if (_mapping.TriggerType == GamepadMappings.TriggerType.NoTriggers)
            {
                if (axis == Axis.LeftTrigger || axis == Axis.RightTrigger)
                {
                    return 0;
                }
            }

            if (_mapping.DPadType == GamepadMappings.DPadType.NoDPad)
            {
                if (axis == Axis.DPadX || axis == Axis.DPadY)
                {
                    return 0;
                }
            }

            // A button D-pad becomes -1, 0 or 1 per axis through GetButton, with no dead zone.
            // Holding both opposite directions gives -1 + 1 = 0.
            if (_mapping.DPadType == GamepadMappings.DPadType.Button)
            {
                switch (axis)
                {
                    case Axis.DPadX:

                        if (GetButton(Button.DPadLeft))
                        {
                            value -= 1;
                        }

                        if (GetButton(Button.DPadRight))
                        {
                            value += 1;
                        }

                        return value;

                    case Axis.DPadY:

                        if (GetButton(Button.DPadDown))
                        {
                            value -= 1;
                        }

                        if (GetButton(Button.DPadUp))
                        {
                            value += 1;
                        }

                        return value;
                }

            }

            // Button triggers report 1 while held and 0 otherwise, with no dead zone.
            if (_mapping.TriggerType == GamepadMappings.TriggerType.Button)
            {
                switch (axis)
                {
                    case Axis.LeftTrigger:
                        return GetButton(Button.LeftTrigger) ? 1 : 0;

                    case Axis.RightTrigger:
                        return GetButton(Button.RightTrigger) ? 1 : 0;
                }
            }

            // On a shared trigger axis the left trigger keeps the raw sign when applyDeadZone is
            // false, so a raw -0.8 comes back as -0.8. Update relies on that signed value to
            // detect the right trigger.
            if (_mapping.TriggerType == GamepadMappings.TriggerType.SingleAxis)
            {
                switch (axis)
                {
                    case Axis.LeftTrigger:
                        value = _mapping.GetAxisRaw(Axis.LeftTrigger, _playerIndex);
                        return (applyDeadZone && value < _axisDeadZone) ? 0f : value;

                    case Axis.RightTrigger:
                        // With the SingleAxis trigger type both triggers share one axis: the left
                        // trigger reads positive and the right trigger negative. Negating the
                        // left-trigger axis turns a right pull into a positive value. For example,
                        // a raw value of -0.8 gives a right trigger of 0.8 and a left trigger of
                        // -0.8, which the dead zone check then clamps to 0.
                        value = -_mapping.GetAxisRaw(Axis.LeftTrigger, _playerIndex);
                        return (applyDeadZone && value < _axisDeadZone) ? 0f : value;
                }
            }

            // All remaining axes come straight from the mapped input axis, including axis D-pads
            // and SeparateAxis triggers, and an unmapped axis reads 0. This dead zone is
            // symmetric: 0.2 and -0.2 both become 0, while -0.3 stays.
            value = _mapping.GetAxisRaw(axis, _playerIndex);

            if (applyDeadZone && Mathf.Abs(value) < _axisDeadZone)
            {
                value = 0;
            }
        }

        // We need to invert the y on the analog sticks
        // The DPad isn't inverted.
       
        if (axis == Axis.LeftAnalogY || axis == Axis.RightAnalogY)
        {
            // Runs after the dead zone and also for an unavailable slot, where it leaves 0 at 0; a
            // raw 0.5 on LeftAnalogY returns -0.5.
            value = -value;
        }

        return value;
    }

    /// <summary>
    /// A slot counts as available only while Input.GetJoystickNames has more than playerIndex
    /// entries, so slot 2 needs at least three names.
    /// </summary>
    private void Update()
    {
        var joystickNames = Input.GetJoystickNames();

        if (_playerIndex < joystickNames.Length)
        {
            // _available and _mapping must be set before the GetAxis calls below, because GetAxis
            // returns 0 while the slot is unavailable and reads through _mapping.
            _available = true;
            _name = joystickNames[_playerIndex];
            // The name is upper-cased so the type lookup sees a single letter case.
            _type = GamepadMappings.GetGamepadTypeFromName(_name.ToUpper());
            _buttonStyle = GamepadMappings.GetGamepadButtonStyle(_type);
            _mapping = GamepadMappings.GetMapping(_type);

            // These compare unfiltered readings against ±0.65. D-pad axes are not negated, so a Y
            // reading of 0.7 presses up and -0.7 presses down.
            if (_mapping.DPadType == GamepadMappings.DPadType.Axis)
            {
                _dPadDownAxisState = GetPressedState(_dPadDownAxisState, GetAxis(Axis.DPadY, false) < -_axisThreshold);
                _dPadUpAxisState = GetPressedState(_dPadUpAxisState, GetAxis(Axis.DPadY, false) > _axisThreshold);
                _dPadRightAxisState = GetPressedState(_dPadRightAxisState, GetAxis(Axis.DPadX, false) > _axisThreshold);
                _dPadLeftAxisState = GetPressedState(_dPadLeftAxisState, GetAxis(Axis.DPadX, false) < -_axisThreshold);
            }

            if (_mapping.TriggerType == GamepadMappings.TriggerType.SeparateAxis)
            {
                _leftTriggerAxisState = GetPressedState(_leftTriggerAxisState, GetAxis(Axis.LeftTrigger, false) > _axisThreshold);
                _rightTriggerAxisState = GetPressedState(_rightTriggerAxisState, GetAxis(Axis.RightTrigger, false) > _axisThreshold);
            }

            // With one shared trigger axis, readings above 0.65 press the left trigger and
            // readings below -0.65 press the right. A single reading can't satisfy both tests, so
            // the two triggers are never held together.
            if (_mapping.TriggerType == GamepadMappings.TriggerType.SingleAxis)
            {
                _leftTriggerAxisState = GetPressedState(_leftTriggerAxisState, GetAxis(Axis.LeftTrigger, false) > _axisThreshold);
                _rightTriggerAxisState = GetPressedState(_rightTriggerAxisState, GetAxis(Axis.LeftTrigger, false) < -_axisThreshold);
            }
        }
        else
        {
            // Fixed values for an empty slot. Resetting every derived state to Up means a joystick
            // that appears later starts with nothing held, and its first press reports
            // DownThisFrame.
            _available = false;
            _name = "Disconnected";
            _type = Type.Unknown;
            _buttonStyle = ButtonStyle.MicrosoftXbox;
            _mapping = null;

            _dPadDownAxisState    = PressedState.Up;
            _dPadUpAxisState      = PressedState.Up;
            _dPadRightAxisState   = PressedState.Up;
            _dPadLeftAxisState    = PressedState.Up;
            _leftTriggerAxisState = PressedState.Up;
            _rightTriggerAxisState = PressedState.Up;
        }
    }

    /// <summary>
    /// Sequence per GetPressedState call: Up, then DownThisFrame, then Down while held, then
    /// UpThisFrame on release, then Up again.
    /// </summary>
    private enum PressedState
    {
        Up,
        Down,
        DownThisFrame,
        UpThisFrame,
    }

    /// <summary>
    /// Example: Up with isPressed true gives DownThisFrame. A second true call gives Down, a false
    /// call then gives UpThisFrame, and another false call gives Up.
    /// </summary>
    private PressedState GetPressedState(PressedState currentState, bool isPressed)
    {
        var wasPressed = currentState == PressedState.Down || currentState == PressedState.DownThisFrame;

        if (isPressed)
        {
            return wasPressed ? PressedState.Down : PressedState.DownThisFrame;
        }
        else
        {
            return wasPressed ? PressedState.UpThisFrame : PressedState.Up;
        }
    }
}

/// <summary>
/// Holds one gamepad type's button-to-key table, axis-to-number table and D-pad and trigger kinds,
/// and turns them into Unity Input queries for a given player. The player index is passed to each
/// query rather than stored.
/// </summary>
public class GamepadMapping
{
    /// <summary>
    /// Key codes in the 330–349 range are treated as player-independent and moved into the queried
    /// player's block by TranslateKeyCode.
    /// </summary>
    private Dictionary<Gamepad.Button, KeyCode> _buttons;
    /// <summary>
    /// Axis numbers are 1-based column positions in _axisNames.
    /// </summary>
    private Dictionary<Gamepad.Axis, int>       _axes;
    private GamepadMappings.TriggerType         _triggerType;
    private GamepadMappings.DPadType            _dpadType;
    /// <summary>
    /// Prebuilt input-axis names indexed as [playerIndex, axisNumber - 1], so a query does not
    /// build a string.
    /// </summary>
    private string[,]                           _axisNames;
    private int                                 _numAxes;

    public GamepadMapping(GamepadMappings.TriggerType triggerType, GamepadMappings.DPadType dpadType, Dictionary<Gamepad.Axis, int> axes, Dictionary<Gamepad.Button, KeyCode> buttons)
    {
        _triggerType = triggerType;
        _dpadType = dpadType;
        _axes = axes;
        _buttons = buttons;

        // The width follows the eight Axis members, so the table covers axis numbers 1–8 for
        // joysticks 1–4; for example [1, 3] holds "Joy2 Axis 4".
        _numAxes = Enum.GetValues(typeof(Gamepad.Axis)).Length;
        _axisNames = new string[4, _numAxes];

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < _numAxes; j++)
            {
                _axisNames[i, j] = "Joy" + (i + 1) + " Axis " + (j + 1);
            }
        }
    }

    public GamepadMappings.TriggerType TriggerType
    {
        get { return _triggerType; }
    }

    public GamepadMappings.DPadType DPadType
    {
        get { return _dpadType; }
    }

    /// <summary>
    /// A button missing from _buttons reads false. A present key code is shifted into the player's
    /// range before Input.GetKey.
    /// </summary>
    public bool GetButtonRaw(Gamepad.Button button, int playerIndex)
    {
        KeyCode keyCode;

        if (_buttons.TryGetValue(button, out keyCode))
        {
            return Input.GetKey(TranslateKeyCode(keyCode, playerIndex));
        }

        return false;
    }

    public bool GetButtonDownRaw(Gamepad.Button button, int playerIndex)
    {
        KeyCode keyCode;

        if (_buttons.TryGetValue(button, out keyCode))
        {
            return Input.GetKeyDown(TranslateKeyCode(keyCode, playerIndex));
        }

        return false;
    }

    public bool GetButtonUpRaw(Gamepad.Button button, int playerIndex)
    {
        KeyCode keyCode;

        if (_buttons.TryGetValue(button, out keyCode))
        {
            return Input.GetKeyUp(TranslateKeyCode(keyCode, playerIndex));
        }

        return false;
    }

    /// <summary>
    /// The numbered overloads ignore _buttons and go through GetKeyCode instead.
    /// </summary>
    public bool GetButtonRaw(int buttonNumber, int playerIndex)
    {
        return Input.GetKey(GetKeyCode(buttonNumber, playerIndex));
    }

    public bool GetButtonDownRaw(int buttonNumber, int playerIndex)
    {
        return Input.GetKeyDown(GetKeyCode(buttonNumber, playerIndex));
    }

    public bool GetButtonUpRaw(int buttonNumber, int playerIndex)
    {
        return Input.GetKeyUp(GetKeyCode(buttonNumber, playerIndex));
    }

    /// <summary>
    /// A mapped axis number must be 1–8 and playerIndex 0–3 to land inside _axisNames. An axis
    /// missing from _axes reads 0.
    /// </summary>
    public float GetAxisRaw(Gamepad.Axis axis, int playerIndex)
    {
        int axisNumber;

        if (_axes.TryGetValue(axis, out axisNumber))
        {
            return Input.GetAxisRaw(_axisNames[playerIndex, axisNumber - 1]);
        }

        return 0;
    }

    /// <summary>
    /// Each joystick has 20 button KeyCodes, starting at 350, 370, 390 and 410. For example, player
    /// 3 (index 2) button 3 gives 393. Button numbers outside 0–19, or an index outside 0–3, return
    /// KeyCode.None.
    /// </summary>
    private KeyCode GetKeyCode(int buttonNumber, int playerIndex)
    {
        const int G0K0 = 350;
        const int G1K0 = 370;
        const int G2K0 = 390;
        const int G3K0 = 410;

        if (buttonNumber >= 0 && buttonNumber <= 19)
        {
            switch (playerIndex)
            {
                case 0: return (KeyCode)(G0K0 + buttonNumber); 
                case 1: return (KeyCode)(G1K0 + buttonNumber); 
                case 2: return (KeyCode)(G2K0 + buttonNumber); 
                case 3: return (KeyCode)(G3K0 + buttonNumber); 
            }
        }

        return KeyCode.None;
    }

    /// <summary>
    /// Key codes 330–349 move into the player's 20-code block by their offset from 330; for player
    /// index 1, 333 becomes 370 + 3 = 373. Codes outside that range, and any playerIndex outside
    /// 0–3, come back unchanged.
    /// </summary>
    private KeyCode TranslateKeyCode(KeyCode keyCode, int playerIndex)
    {
        const int G0K0 = 350;
        const int G1K0 = 370;
        const int G2K0 = 390;
        const int G3K0 = 410;

        const int AnyK0 = 330; 

        if (keyCode >= (KeyCode)AnyK0 && keyCode <= (KeyCode)(AnyK0 + 19))
        {
            switch (playerIndex)
            {
                case 0: return (KeyCode)(G0K0 + (keyCode - (KeyCode)(AnyK0)));
                case 1: return (KeyCode)(G1K0 + (keyCode - (KeyCode)(AnyK0)));
                case 2: return (KeyCode)(G2K0 + (keyCode - (KeyCode)(AnyK0)));
                case 3: return (KeyCode)(G3K0 + (keyCode - (KeyCode)(AnyK0)));
            }
        }

        return keyCode;
    }
}

/// <summary>
/// Compares Axis values by identity and hashes each to its underlying integer, so distinct members
/// never share a hash.
/// </summary>
public class GamepadAxisComparer : IEqualityComparer<Gamepad.Axis>
{
    public bool Equals(Gamepad.Axis x, Gamepad.Axis y)
    {
        return x == y;
    }

    public int GetHashCode(Gamepad.Axis obj)
    {
        return (int)obj;
    }
}

/// <summary>
/// Compares Button values by identity and hashes each to its underlying integer, 0–15, so distinct
/// members never share a hash.
/// </summary>
public class GamepadButtonComparer : IEqualityComparer<Gamepad.Button>
{
    public bool Equals(Gamepad.Button x, Gamepad.Button y)
    {
        return x == y;
    }

    public int GetHashCode(Gamepad.Button obj)
    {
        return (int)obj;
    }
}
