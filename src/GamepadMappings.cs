/*
 * Holds the per-controller input tables and the lookups that choose among them. A device name is
 * turned into a Gamepad.Type by GetGamepadTypeFromName; that type plus the Runtime platform flags
 * then picks a GamepadMapping through GetMapping and a Gamepad.ButtonStyle through
 * GetGamepadButtonStyle. Each mapping pairs a trigger kind and a d-pad kind with two dictionaries:
 * one from logical axes to axis numbers, one from logical buttons to Unity KeyCodes. The tables
 * are static readonly fields, built once during type initialization and shared by every caller.
 * Unrecognized names and types fall through to defaults instead of failing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamepadMappings
{
    /// <summary>
    /// Says how a table exposes its triggers, and it matches the table's contents. Trigger axes are
    /// present only for the axis kinds. The LeftTrigger and RightTrigger button entries hold real
    /// key codes only for the Button kind.
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// Both triggers report on one axis, so both trigger entries carry the same number. In
        /// Xbox360_Windows, LeftTrigger and RightTrigger are both axis 3.
        /// </summary>
        SingleAxis,
        /// <summary>
        /// Each trigger has its own axis number, such as 5 and 6 in Xbox360_OSX or 7 and 8 in OUYA
        /// and NvidiaShield.
        /// </summary>
        SeparateAxis,
        /// <summary>
        /// Triggers are read as buttons: the axis table has no trigger entries, and the trigger
        /// buttons map to key codes, such as JoystickButton8 and JoystickButton9 in the DualShock3
        /// tables.
        /// </summary>
        Button,
        /// <summary>
        /// No trigger axes are listed and both trigger buttons are KeyCode.None.
        /// </summary>
        NoTriggers
    }

    /// <summary>
    /// Says where the d-pad is read, matching which of the DPadX/DPadY axes or the four d-pad
    /// button entries a table fills in.
    /// </summary>
    public enum DPadType
    {
        /// <summary>
        /// The d-pad comes from the DPadX and DPadY axes, and all four d-pad button entries are
        /// KeyCode.None.
        /// </summary>
        Axis,
        /// <summary>
        /// The four d-pad buttons map to key codes, either joystick buttons or, in XperiaPlay, the
        /// arrow keys, and there are no d-pad axes.
        /// </summary>
        Button,
        /// <summary>
        /// There are neither d-pad axes nor d-pad key codes; all four d-pad button entries are
        /// KeyCode.None.
        /// </summary>
        NoDPad
    }

    /// <summary>
    /// Every button dictionary below is built with this one instance. Static initializers run in
    /// textual order, so both comparers must stay declared above the mapping fields. Moved below
    /// them, they would still be null when the dictionaries are constructed.
    /// </summary>
    private static readonly GamepadButtonComparer _buttonComparer = new GamepadButtonComparer();
    /// <summary>
    /// Shared the same way by every axis dictionary below, and subject to the same rule of staying
    /// declared above the tables.
    /// </summary>
    private static readonly GamepadAxisComparer _axisComparer = new GamepadAxisComparer();

    //Check the type of gamepad defined in Gamepad.cs
    public static GamepadMapping GetMapping(Gamepad.Type gamepadType)
    {
        // Chooses a table from the controller type first and the platform second. Within a case
        // the Android check runs before the OSX check, so the first flag that is true wins. For
        // example, Xbox360 on Android gets Xbox360_OUYA even if another flag were also set.
        switch (gamepadType)
        {
            // Xbox360 has three tables. Android and OSX get their own, and any other platform
            // falls to the Windows table.
            case Gamepad.Type.Xbox360:
                if (Runtime.IsAndroid)
                {
                    return GamepadMappings.Xbox360_OUYA;
                }
                if (Runtime.IsOSX)
                {
                    return GamepadMappings.Xbox360_OSX;
                }
                return GamepadMappings.Xbox360_Windows;

            // Laid out like the Xbox360 case, with the Windows table as the fallback when neither
            // Android nor OSX is detected.
            case Gamepad.Type.DualShock3:
                if (Runtime.IsAndroid)
                {
                    return GamepadMappings.DualShock3_OUYA;
                }
                if (Runtime.IsOSX)
                {
                    return GamepadMappings.DualShock3_OSX;
                }
                return GamepadMappings.DualShock3_Windows;

            // GameStick, PSVita, XperiaPlay and NvidiaShield each have a single table, returned
            // whatever the platform.
            case Gamepad.Type.GameStick:
                return GamepadMappings.GameStick;

            // Only Android gets MOGA_Android; every other platform, including desktop ones, gets
            // MOGA_IOS.
            case Gamepad.Type.Moga:
                if (Runtime.IsAndroid)
                {
                    return GamepadMappings.MOGA_Android;
                }
                return GamepadMappings.MOGA_IOS;

            case Gamepad.Type.PSVita:
                return GamepadMappings.PSVita;

            case Gamepad.Type.XPeriaPlay:
                return GamepadMappings.XperiaPlay;

            case Gamepad.Type.NvidiaShield:
                return GamepadMappings.NvidiaShield;

            // Types with no case above, such as OUYA and AppleGamepad from GetGamepadTypeFromName,
            // are resolved here by platform alone. An OUYA type on Android therefore receives
            // DualShock3_OUYA, and an AppleGamepad type on Windows receives Xbox360_Windows.
            default:
                if (Runtime.IsAndroid)
                {
                    return GamepadMappings.DualShock3_OUYA;
                }
                if (Runtime.IsOSX)
                {
                    return GamepadMappings.Xbox360_OSX;
                }
                // AppleGamepad is reachable only through this default branch, and only when
                // neither the Android nor the OSX check matched first.
                if (Runtime.IsIOS)
                {
                    return GamepadMappings.AppleGamepad;
                }
                return GamepadMappings.Xbox360_Windows;
        }
    }

    /// <summary>
    /// Picks the button style independently of GetMapping, so a type and platform pair can get a
    /// style whose family differs from its table. DualShock3 on Android, for example, gets the OUYA
    /// style alongside DualShock3_OUYA.
    /// </summary>
    public static Gamepad.ButtonStyle GetGamepadButtonStyle(Gamepad.Type gamepadType)
    {
        switch (gamepadType)
        {
            // Both the Xbox360 and DualShock3 cases show the OUYA style on Android; on any other
            // platform each keeps its own family's style.
            case Gamepad.Type.Xbox360:
                if (Runtime.IsAndroid)
                {
                    return Gamepad.ButtonStyle.OUYA;
                }
                // otherwise, default to Xbox
                return Gamepad.ButtonStyle.MicrosoftXbox;

            case Gamepad.Type.DualShock3:
                if (Runtime.IsAndroid)
                {
                    return Gamepad.ButtonStyle.OUYA;
                }
                // otherwise, default to Playstation
                return Gamepad.ButtonStyle.SonyPlaystation;

            // These three types get the Xbox style on every platform, with no platform check.
            case Gamepad.Type.Moga:
            case Gamepad.Type.GameStick:
            case Gamepad.Type.NvidiaShield:
                return Gamepad.ButtonStyle.MicrosoftXbox;

            // These two types get the PlayStation style on every platform.
            case Gamepad.Type.XPeriaPlay:
            case Gamepad.Type.PSVita:
                return Gamepad.ButtonStyle.SonyPlaystation;

            // Types without a case get the PlayStation style on Android and the Xbox style
            // everywhere else. The platform defaults differ from GetMapping's, which falls back to
            // DualShock3_OUYA on Android but to Xbox tables elsewhere.
            default:
                if (Runtime.IsAndroid)
                {
                    return Gamepad.ButtonStyle.SonyPlaystation;
                }
                return Gamepad.ButtonStyle.MicrosoftXbox;
        }
    }

    /// <summary>
    /// The name must not be null: a null matches no case, and the first Contains call in the
    /// default branch would then throw.
    /// </summary>
    public static Gamepad.Type GetGamepadTypeFromName(string name)
    {
        // The case labels are compared exactly and case-sensitively. A name such as "Xbox 360
        // Wireless Receiver" matches none of them unless the caller upper-cases it first, and it
        // then falls to the substring checks below.
        switch (name)
        {
            // OUYA is matched only by this exact name; no substring check below produces it.
            case "OUYA GAME CONTROLLER":
                return Gamepad.Type.OUYA;

            // Each of these exact names maps to Xbox360, the same result an unrecognized name gets
            // at the end of the default branch. Listing them still decides the result before the
            // substring checks run.
            case "XBOX 360 WIRELESS RECEIVER":
            case "CONTROLLER (AFTERGLOW GAMEPAD FOR XBOX 360)":
            case "CONTROLLER (XBOX 360 WIRELESS RECEIVER FOR WINDOWS)":
            case "MICROSOFT X-BOX 360 PAD":
            case "CONTROLLER (XBOX 360 FOR WINDOWS)":
            case "XBOX 360 FOR WINDOWS (CONTROLLER)":
                return Gamepad.Type.Xbox360;

            // These exact names pick DualShock3 without relying on the PLAYSTATION substring check
            // below.
            case "MOTIONINJOY VIRTUAL GAME CONTROLLER":
            case "PLAYSTATION(R)3 CONTROLLER":
            case "SONY PLAYSTATION(R)3 CONTROLLER":
                return Gamepad.Type.DualShock3;

            // Both MOGA spellings map to one type, and GetMapping then splits it by platform.
            case "UNKNOWN MOGA PRO HID":
            case "MOGA PRO HID":
                return Gamepad.Type.Moga;

            // GameStick, like OUYA, is matched only by this exact name.
            case "GS GAMEPAD":
                return Gamepad.Type.GameStick;

            // Names that match no label are tested for substrings, case-sensitively and in this
            // order, and the first hit wins.
            default:
                // VITA is tested before PLAYSTATION, so a name containing both words, such as
                // "PLAYSTATION VITA", yields PSVita rather than DualShock3.
                if (name.Contains("VITA"))
                {
                    return Gamepad.Type.PSVita;
                }
                // NVIDIA runs before PLAYSTATION and APPLE, so a name containing NVIDIA and either
                // of those words yields NvidiaShield.
                if (name.Contains("NVIDIA"))
                {
                    return Gamepad.Type.NvidiaShield;
                }
                // Any remaining name containing PLAYSTATION is treated as DualShock3. "XYZ
                // PLAYSTATION PAD", for instance, fails every exact label and both earlier
                // substrings and lands here.
                if (name.Contains("PLAYSTATION"))
                {
                    return Gamepad.Type.DualShock3;
                }
                // APPLE is checked last among the substrings, so an APPLE name that also contains
                // VITA, NVIDIA or PLAYSTATION takes one of the earlier results.
                if (name.Contains("APPLE"))
                {
                    return Gamepad.Type.AppleGamepad;
                }
                // use Xbox360 for unknown gamepads
                return Gamepad.Type.Xbox360;
        }

    }

    /// <summary>
    /// The tables share a layout that edits must keep. The axis dictionary maps logical axes to
    /// numbers that start at 1 for LeftAnalogX in every table. The button dictionary lists the same
    /// sixteen buttons, with unused ones set to KeyCode.None. The collection initializers add
    /// entries one by one, so a duplicated key would throw while the class is being initialized.
    /// This table reads triggers from the shared axis 3 and the d-pad from axes 6 and 7, which is
    /// why the trigger and d-pad button entries are None.
    /// </summary>
    public static readonly GamepadMapping Xbox360_Windows = new GamepadMapping(
                                                                TriggerType.SingleAxis,
                                                                DPadType.Axis,
                                                                new Dictionary<Gamepad.Axis, int>(_axisComparer)
    {
        {Gamepad.Axis.LeftAnalogX, 1},
        {Gamepad.Axis.LeftAnalogY, 2},
        {Gamepad.Axis.RightAnalogX, 4},
        {Gamepad.Axis.RightAnalogY, 5},
        {Gamepad.Axis.LeftTrigger, 3},
        {Gamepad.Axis.RightTrigger, 3},
        {Gamepad.Axis.DPadX, 6},
        {Gamepad.Axis.DPadY, 7}
    },
                                                                new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
    {
        {Gamepad.Button.DPadLeft, KeyCode.None},
        {Gamepad.Button.DPadRight, KeyCode.None},
        {Gamepad.Button.DPadUp, KeyCode.None},
        {Gamepad.Button.DPadDown, KeyCode.None},
        {Gamepad.Button.A, KeyCode.JoystickButton0},
        {Gamepad.Button.B, KeyCode.JoystickButton1},
        {Gamepad.Button.X, KeyCode.JoystickButton2},
        {Gamepad.Button.Y, KeyCode.JoystickButton3},
        {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton4},
        {Gamepad.Button.RightShoulder, KeyCode.JoystickButton5},
        {Gamepad.Button.LeftTrigger, KeyCode.None},
        {Gamepad.Button.RightTrigger, KeyCode.None},
        {Gamepad.Button.Back, KeyCode.JoystickButton6},
        {Gamepad.Button.Start, KeyCode.JoystickButton7},
        {Gamepad.Button.LeftStick, KeyCode.JoystickButton8},
        {Gamepad.Button.RightStick, KeyCode.JoystickButton9}
    });
    /// <summary>
    /// On OSX the triggers have their own axes, 5 and 6, and no d-pad axes are listed, so the d-pad
    /// is read from buttons 5 to 8. Stick clicks are unmapped here.
    /// </summary>
    public static readonly GamepadMapping Xbox360_OSX = new GamepadMapping(
                                                            TriggerType.SeparateAxis,
                                                            DPadType.Button,
                                                            new Dictionary<Gamepad.Axis, int>(_axisComparer)
    {
        {Gamepad.Axis.LeftAnalogX, 1},
        {Gamepad.Axis.LeftAnalogY, 2},
        {Gamepad.Axis.RightAnalogX, 3},
        {Gamepad.Axis.RightAnalogY, 4},
        {Gamepad.Axis.LeftTrigger, 5},
        {Gamepad.Axis.RightTrigger, 6}
    },
                                                            new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
    {
        {Gamepad.Button.DPadLeft, KeyCode.JoystickButton7},
        {Gamepad.Button.DPadRight, KeyCode.JoystickButton8},
        {Gamepad.Button.DPadUp, KeyCode.JoystickButton5},
        {Gamepad.Button.DPadDown, KeyCode.JoystickButton6},
        {Gamepad.Button.A, KeyCode.JoystickButton16},
        {Gamepad.Button.X, KeyCode.JoystickButton18},
        {Gamepad.Button.Y, KeyCode.JoystickButton19},
        {Gamepad.Button.B, KeyCode.JoystickButton17},
        {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton13},
        {Gamepad.Button.RightShoulder, KeyCode.JoystickButton14},
        {Gamepad.Button.LeftTrigger, KeyCode.None},
        {Gamepad.Button.RightTrigger, KeyCode.None},
        {Gamepad.Button.Start, KeyCode.JoystickButton9},
        {Gamepad.Button.Back, KeyCode.JoystickButton10},
        {Gamepad.Button.LeftStick, KeyCode.None},
        {Gamepad.Button.RightStick, KeyCode.None}
    });
    /// <summary>
    /// Selected by GetMapping for Xbox360 on Android. The d-pad uses axes 5 and 6, and the triggers
    /// are listed on axes 7 and 8. Start is JoystickButton10 instead of the Windows
    /// JoystickButton7, and Back is unmapped.
    /// </summary>
    public static readonly GamepadMapping Xbox360_OUYA = new GamepadMapping(
                                                            TriggerType.SingleAxis,
                                                            DPadType.Axis,
                                                            new Dictionary<Gamepad.Axis, int>(_axisComparer)
    {
        {Gamepad.Axis.LeftAnalogX, 1},
        {Gamepad.Axis.LeftAnalogY, 2},
        {Gamepad.Axis.RightAnalogX, 3},
        {Gamepad.Axis.RightAnalogY, 4},
        {Gamepad.Axis.DPadX, 5},
        {Gamepad.Axis.DPadY, 6},
        {Gamepad.Axis.LeftTrigger, 7},
        {Gamepad.Axis.RightTrigger, 8}
    },
                                                            new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
    {
        {Gamepad.Button.DPadLeft, KeyCode.None},
        {Gamepad.Button.DPadRight, KeyCode.None},
        {Gamepad.Button.DPadUp, KeyCode.None},
        {Gamepad.Button.DPadDown, KeyCode.None},
        {Gamepad.Button.A, KeyCode.JoystickButton0},
        {Gamepad.Button.X, KeyCode.JoystickButton2},
        {Gamepad.Button.Y, KeyCode.JoystickButton3},
        {Gamepad.Button.B, KeyCode.JoystickButton1},
        {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton4},
        {Gamepad.Button.RightShoulder, KeyCode.JoystickButton5},
        {Gamepad.Button.LeftTrigger, KeyCode.None},
        {Gamepad.Button.RightTrigger, KeyCode.None},
        {Gamepad.Button.Start, KeyCode.JoystickButton10},
        {Gamepad.Button.Back, KeyCode.None},
        {Gamepad.Button.LeftStick, KeyCode.JoystickButton8},
        {Gamepad.Button.RightStick, KeyCode.JoystickButton9}
    });

    /// <summary>
    /// The d-pad is four buttons, 4 to 7, and both triggers are buttons, 8 and 9, so the axis
    /// dictionary holds only the two sticks. Face buttons sit at 12 to 15. Y at 12 and A at 14, for
    /// example, are far from the 0 to 3 range the Xbox tables use.
    /// </summary>
    public static readonly GamepadMapping DualShock3_Windows = new GamepadMapping(
                                                                    TriggerType.Button,
                                                                    DPadType.Button,
                                                                    new Dictionary<Gamepad.Axis, int>(_axisComparer)
    {
        {Gamepad.Axis.LeftAnalogX, 1},
        {Gamepad.Axis.LeftAnalogY, 2},
        {Gamepad.Axis.RightAnalogX, 3},
        {Gamepad.Axis.RightAnalogY, 4},
    },
                                                                    new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
    {
        {Gamepad.Button.DPadLeft, KeyCode.JoystickButton7},
        {Gamepad.Button.DPadRight, KeyCode.JoystickButton5},
        {Gamepad.Button.DPadUp, KeyCode.JoystickButton4},
        {Gamepad.Button.DPadDown, KeyCode.JoystickButton6},
        {Gamepad.Button.A, KeyCode.JoystickButton14},
        {Gamepad.Button.X, KeyCode.JoystickButton15},
        {Gamepad.Button.Y, KeyCode.JoystickButton12},
        {Gamepad.Button.B, KeyCode.JoystickButton13},
        {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton10},
        {Gamepad.Button.RightShoulder, KeyCode.JoystickButton11},
        {Gamepad.Button.LeftTrigger, KeyCode.JoystickButton8},
        {Gamepad.Button.RightTrigger, KeyCode.JoystickButton9},
        {Gamepad.Button.Start, KeyCode.JoystickButton3},
        {Gamepad.Button.Back, KeyCode.JoystickButton0},
        {Gamepad.Button.LeftStick, KeyCode.JoystickButton1},
        {Gamepad.Button.RightStick, KeyCode.JoystickButton2}
    });
    /// <summary>
    /// Holds exactly the same values as DualShock3_Windows but is a separate object, so a change to
    /// one table is not carried over to the other.
    /// </summary>
    public static readonly GamepadMapping DualShock3_OSX = new GamepadMapping(
                                                               TriggerType.Button,
                                                               DPadType.Button,
                                                               new Dictionary<Gamepad.Axis, int>(_axisComparer)
    {
        {Gamepad.Axis.LeftAnalogX, 1},
        {Gamepad.Axis.LeftAnalogY, 2},
        {Gamepad.Axis.RightAnalogX, 3},
        {Gamepad.Axis.RightAnalogY, 4},
    },
                                                               new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
    {
        {Gamepad.Button.DPadLeft, KeyCode.JoystickButton7},
        {Gamepad.Button.DPadRight, KeyCode.JoystickButton5},
        {Gamepad.Button.DPadUp, KeyCode.JoystickButton4},
        {Gamepad.Button.DPadDown, KeyCode.JoystickButton6},
        {Gamepad.Button.A, KeyCode.JoystickButton14},
        {Gamepad.Button.X, KeyCode.JoystickButton15},
        {Gamepad.Button.Y, KeyCode.JoystickButton12},
        {Gamepad.Button.B, KeyCode.JoystickButton13},
        {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton10},
        {Gamepad.Button.RightShoulder, KeyCode.JoystickButton11},
        {Gamepad.Button.LeftTrigger, KeyCode.JoystickButton8},
        {Gamepad.Button.RightTrigger, KeyCode.JoystickButton9},
        {Gamepad.Button.Start, KeyCode.JoystickButton3},
        {Gamepad.Button.Back, KeyCode.JoystickButton0},
        {Gamepad.Button.LeftStick, KeyCode.JoystickButton1},
        {Gamepad.Button.RightStick, KeyCode.JoystickButton2}
    });
    /// <summary>
    /// Used for DualShock3 on Android and as GetMapping's Android fallback. The d-pad comes from
    /// axes 5 and 6, and the triggers are buttons 6 and 7. Back is the keyboard Escape code rather
    /// than a joystick button, so it is read like a key.
    /// </summary>
    public static readonly GamepadMapping DualShock3_OUYA = new GamepadMapping(
                                                                TriggerType.Button,
                                                                DPadType.Axis,
                                                                new Dictionary<Gamepad.Axis, int>(_axisComparer)
    {
        {Gamepad.Axis.LeftAnalogX, 1},
        {Gamepad.Axis.LeftAnalogY, 2},
        {Gamepad.Axis.RightAnalogX, 3},
        {Gamepad.Axis.RightAnalogY, 4},
        {Gamepad.Axis.DPadX, 5},
        {Gamepad.Axis.DPadY, 6},
    },
                                                                new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
    {
        {Gamepad.Button.DPadLeft, KeyCode.None},
        {Gamepad.Button.DPadRight, KeyCode.None},
        {Gamepad.Button.DPadUp, KeyCode.None},
        {Gamepad.Button.DPadDown, KeyCode.None},
        {Gamepad.Button.A, KeyCode.JoystickButton0},
        {Gamepad.Button.X, KeyCode.JoystickButton2},
        {Gamepad.Button.Y, KeyCode.JoystickButton3},
        {Gamepad.Button.B, KeyCode.JoystickButton1},
        {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton4},
        {Gamepad.Button.RightShoulder, KeyCode.JoystickButton5},
        {Gamepad.Button.LeftTrigger, KeyCode.JoystickButton6},
        {Gamepad.Button.RightTrigger, KeyCode.JoystickButton7},
        {Gamepad.Button.Start, KeyCode.JoystickButton10},
        {Gamepad.Button.Back, KeyCode.Escape},
        {Gamepad.Button.LeftStick, KeyCode.JoystickButton8},
        {Gamepad.Button.RightStick, KeyCode.JoystickButton9}
    });

    /// <summary>
    /// The d-pad, shoulders, Start and Back map to keyboard codes: arrow keys, the shift keys,
    /// Return and Pause. Only the face buttons use joystick button codes, and there are no trigger
    /// or stick-click inputs.
    /// </summary>
    public static readonly GamepadMapping XperiaPlay = new GamepadMapping(
                                                           TriggerType.NoTriggers,
                                                           DPadType.Button,
                                                           new Dictionary<Gamepad.Axis, int>(_axisComparer)
        {
            {Gamepad.Axis.LeftAnalogX, 1},
            {Gamepad.Axis.LeftAnalogY, 2},
            {Gamepad.Axis.RightAnalogX, 3},
            {Gamepad.Axis.RightAnalogY, 4},
        },
                                                           new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
        {
            {Gamepad.Button.DPadLeft, KeyCode.LeftArrow},
            {Gamepad.Button.DPadRight, KeyCode.RightArrow},
            {Gamepad.Button.DPadUp, KeyCode.UpArrow},
            {Gamepad.Button.DPadDown, KeyCode.DownArrow},
            {Gamepad.Button.A, KeyCode.JoystickButton0},
            {Gamepad.Button.X, KeyCode.JoystickButton1},
            {Gamepad.Button.Y, KeyCode.JoystickButton2},
            {Gamepad.Button.B, KeyCode.JoystickButton3},
            {Gamepad.Button.LeftShoulder, KeyCode.LeftShift},
            {Gamepad.Button.RightShoulder, KeyCode.RightShift},
            {Gamepad.Button.LeftTrigger, KeyCode.None},
            {Gamepad.Button.RightTrigger, KeyCode.None},
            {Gamepad.Button.Start, KeyCode.Return},
            {Gamepad.Button.Back, KeyCode.Pause},
            {Gamepad.Button.LeftStick, KeyCode.None},
            {Gamepad.Button.RightStick, KeyCode.None}
        });

    /// <summary>
    /// No d-pad source exists, so all four d-pad entries are None. Trigger buttons are 8 and 9, and
    /// the numbering skips 2, 5 and 12, so adjacent logical buttons are not adjacent joystick
    /// buttons.
    /// </summary>
    public static readonly GamepadMapping GameStick = new GamepadMapping(
                                                          TriggerType.Button,
                                                          DPadType.NoDPad,
                                                          new Dictionary<Gamepad.Axis, int>(_axisComparer)
        {
            {Gamepad.Axis.LeftAnalogX, 1},
            {Gamepad.Axis.LeftAnalogY, 2},
            {Gamepad.Axis.RightAnalogX, 3},
            {Gamepad.Axis.RightAnalogY, 4},
        },
                                                          new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
        {
            {Gamepad.Button.DPadLeft, KeyCode.None},
            {Gamepad.Button.DPadRight, KeyCode.None},
            {Gamepad.Button.DPadUp, KeyCode.None},
            {Gamepad.Button.DPadDown, KeyCode.None},
            {Gamepad.Button.A, KeyCode.JoystickButton0},
            {Gamepad.Button.X, KeyCode.JoystickButton3},
            {Gamepad.Button.Y, KeyCode.JoystickButton4},
            {Gamepad.Button.B, KeyCode.JoystickButton1},
            {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton6},
            {Gamepad.Button.RightShoulder, KeyCode.JoystickButton7},
            {Gamepad.Button.LeftTrigger, KeyCode.JoystickButton8},
            {Gamepad.Button.RightTrigger, KeyCode.JoystickButton9},
            {Gamepad.Button.Start, KeyCode.JoystickButton11},
            {Gamepad.Button.Back, KeyCode.JoystickButton10},
            {Gamepad.Button.LeftStick, KeyCode.JoystickButton13},
            {Gamepad.Button.RightStick, KeyCode.JoystickButton14}
        });

    /// <summary>
    /// The axes match NvidiaShield and Xbox360_OUYA: d-pad on 5 and 6, triggers on their own axes 7
    /// and 8. Start is the KeyCode.Menu key code, and Back is unmapped.
    /// </summary>
    public static readonly GamepadMapping OUYA = new GamepadMapping(
                                                     TriggerType.SeparateAxis,
                                                     DPadType.Axis,
                                                     new Dictionary<Gamepad.Axis, int>(_axisComparer)
        {
            {Gamepad.Axis.LeftAnalogX, 1},
            {Gamepad.Axis.LeftAnalogY, 2},
            {Gamepad.Axis.RightAnalogX, 3},
            {Gamepad.Axis.RightAnalogY, 4},
            {Gamepad.Axis.DPadX, 5},
            {Gamepad.Axis.DPadY, 6},
            {Gamepad.Axis.LeftTrigger, 7},
            {Gamepad.Axis.RightTrigger, 8}
        },
                                                     new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
        {
            {Gamepad.Button.DPadLeft, KeyCode.None},
            {Gamepad.Button.DPadRight, KeyCode.None},
            {Gamepad.Button.DPadUp, KeyCode.None},
            {Gamepad.Button.DPadDown, KeyCode.None},
            {Gamepad.Button.A, KeyCode.JoystickButton0},
            {Gamepad.Button.X, KeyCode.JoystickButton2},
            {Gamepad.Button.Y, KeyCode.JoystickButton3},
            {Gamepad.Button.B, KeyCode.JoystickButton1},
            {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton4},
            {Gamepad.Button.RightShoulder, KeyCode.JoystickButton5},
            {Gamepad.Button.LeftTrigger, KeyCode.None},
            {Gamepad.Button.RightTrigger, KeyCode.None},
            {Gamepad.Button.Start, KeyCode.Menu},
            {Gamepad.Button.Back, KeyCode.None},
            {Gamepad.Button.LeftStick, KeyCode.JoystickButton8},
            {Gamepad.Button.RightStick, KeyCode.JoystickButton9}
        });

    /// <summary>
    /// Returned by GetMapping for Moga on every platform except Android. The d-pad comes from axes
    /// 5 and 6, and there are no trigger inputs.
    /// </summary>
    public static readonly GamepadMapping MOGA_IOS = new GamepadMapping(
                                                         TriggerType.NoTriggers,
                                                         DPadType.Axis,
                                                         new Dictionary<Gamepad.Axis, int>(_axisComparer)
        {
            {Gamepad.Axis.LeftAnalogX, 1},
            {Gamepad.Axis.LeftAnalogY, 2},
            {Gamepad.Axis.RightAnalogX, 3},
            {Gamepad.Axis.RightAnalogY, 4},
            {Gamepad.Axis.DPadX, 5},
            {Gamepad.Axis.DPadY, 6},
        },
                                                         new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
        {
            {Gamepad.Button.DPadLeft, KeyCode.None},
            {Gamepad.Button.DPadRight, KeyCode.None},
            {Gamepad.Button.DPadUp, KeyCode.None},
            {Gamepad.Button.DPadDown, KeyCode.None},
            {Gamepad.Button.A, KeyCode.JoystickButton0},
            {Gamepad.Button.X, KeyCode.JoystickButton2},
            {Gamepad.Button.Y, KeyCode.JoystickButton3},
            {Gamepad.Button.B, KeyCode.JoystickButton1},
            {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton4},
            {Gamepad.Button.RightShoulder, KeyCode.JoystickButton5},
            {Gamepad.Button.LeftTrigger, KeyCode.None},
            {Gamepad.Button.RightTrigger, KeyCode.None},
            {Gamepad.Button.Start, KeyCode.JoystickButton7},
            {Gamepad.Button.Back, KeyCode.JoystickButton6},
            {Gamepad.Button.LeftStick, KeyCode.JoystickButton8},
            {Gamepad.Button.RightStick, KeyCode.JoystickButton9}
        });

    /// <summary>
    /// Shares its face, shoulder, Start and stick-click numbers with GameStick, but has no trigger
    /// buttons and no Back. It also has no d-pad source at all.
    /// </summary>
    public static readonly GamepadMapping MOGA_Android = new GamepadMapping(
                                                             TriggerType.NoTriggers,
                                                             DPadType.NoDPad,
                                                             new Dictionary<Gamepad.Axis, int>(_axisComparer)
        {
            {Gamepad.Axis.LeftAnalogX, 1},
            {Gamepad.Axis.LeftAnalogY, 2},
            {Gamepad.Axis.RightAnalogX, 3},
            {Gamepad.Axis.RightAnalogY, 4},
        },
                                                             new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
        {
            {Gamepad.Button.DPadLeft, KeyCode.None},
            {Gamepad.Button.DPadRight, KeyCode.None},
            {Gamepad.Button.DPadUp, KeyCode.None},
            {Gamepad.Button.DPadDown, KeyCode.None},
            {Gamepad.Button.A, KeyCode.JoystickButton0},
            {Gamepad.Button.X, KeyCode.JoystickButton3},
            {Gamepad.Button.Y, KeyCode.JoystickButton4},
            {Gamepad.Button.B, KeyCode.JoystickButton1},
            {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton6},
            {Gamepad.Button.RightShoulder, KeyCode.JoystickButton7},
            {Gamepad.Button.LeftTrigger, KeyCode.None},
            {Gamepad.Button.RightTrigger, KeyCode.None},
            {Gamepad.Button.Start, KeyCode.JoystickButton11},
            {Gamepad.Button.Back, KeyCode.None},
            {Gamepad.Button.LeftStick, KeyCode.JoystickButton13},
            {Gamepad.Button.RightStick, KeyCode.JoystickButton14}
        });

    /// <summary>
    /// Uses the same axis layout as OUYA. Start is Joystick1Button10, which in Unity responds only
    /// to the first joystick. The other entries here use JoystickButton codes, which respond to any
    /// joystick.
    /// </summary>
    public static readonly GamepadMapping NvidiaShield = new GamepadMapping(
                                                             TriggerType.SeparateAxis,
                                                             DPadType.Axis,
                                                             new Dictionary<Gamepad.Axis, int>(_axisComparer)
        {
            {Gamepad.Axis.LeftAnalogX, 1},
            {Gamepad.Axis.LeftAnalogY, 2},
            {Gamepad.Axis.RightAnalogX, 3},
            {Gamepad.Axis.RightAnalogY, 4},
            {Gamepad.Axis.DPadX, 5},
            {Gamepad.Axis.DPadY, 6},
            {Gamepad.Axis.LeftTrigger, 7},
            {Gamepad.Axis.RightTrigger, 8}
        },
                                                             new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
        {
            {Gamepad.Button.DPadLeft, KeyCode.None},
            {Gamepad.Button.DPadRight, KeyCode.None},
            {Gamepad.Button.DPadUp, KeyCode.None},
            {Gamepad.Button.DPadDown, KeyCode.None},
            {Gamepad.Button.A, KeyCode.JoystickButton0},
            {Gamepad.Button.X, KeyCode.JoystickButton2},
            {Gamepad.Button.Y, KeyCode.JoystickButton3},
            {Gamepad.Button.B, KeyCode.JoystickButton1},
            {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton4},
            {Gamepad.Button.RightShoulder, KeyCode.JoystickButton5},
            {Gamepad.Button.LeftTrigger, KeyCode.None},
            {Gamepad.Button.RightTrigger, KeyCode.None},
            {Gamepad.Button.Start, KeyCode.Joystick1Button10},
            {Gamepad.Button.Back, KeyCode.None},
            {Gamepad.Button.LeftStick, KeyCode.JoystickButton8},
            {Gamepad.Button.RightStick, KeyCode.JoystickButton9}
        });

    /// <summary>
    /// Reached only from GetMapping's iOS fallback. Face buttons use 12 to 15 in the same order as
    /// the DualShock3 tables, shoulders use 8 and 9, and Start is JoystickButton0. The table has no
    /// d-pad, triggers, Back or stick clicks.
    /// </summary>
    public static readonly GamepadMapping AppleGamepad = new GamepadMapping(
                                                             TriggerType.NoTriggers,
                                                             DPadType.NoDPad,
                                                             new Dictionary<Gamepad.Axis, int>(_axisComparer)
        {
            {Gamepad.Axis.LeftAnalogX, 1},
            {Gamepad.Axis.LeftAnalogY, 2},
            {Gamepad.Axis.RightAnalogX, 3},
            {Gamepad.Axis.RightAnalogY, 4},
        },
                                                             new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
        {
            {Gamepad.Button.DPadLeft, KeyCode.None},
            {Gamepad.Button.DPadRight, KeyCode.None},
            {Gamepad.Button.DPadUp, KeyCode.None},
            {Gamepad.Button.DPadDown, KeyCode.None},
            {Gamepad.Button.A, KeyCode.JoystickButton14},
            {Gamepad.Button.X, KeyCode.JoystickButton15},
            {Gamepad.Button.Y, KeyCode.JoystickButton12},
            {Gamepad.Button.B, KeyCode.JoystickButton13},
            {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton8},
            {Gamepad.Button.RightShoulder, KeyCode.JoystickButton9},
            {Gamepad.Button.LeftTrigger, KeyCode.None},
            {Gamepad.Button.RightTrigger, KeyCode.None},
            {Gamepad.Button.Start, KeyCode.JoystickButton0},
            {Gamepad.Button.Back, KeyCode.None},
            {Gamepad.Button.LeftStick, KeyCode.None},
            {Gamepad.Button.RightStick, KeyCode.None}
        });

    /// <summary>
    /// The right stick is on axes 4 and 5, skipping 3, and the d-pad is buttons 8 to 11. Neither
    /// triggers nor stick clicks are mapped.
    /// </summary>
    public static readonly GamepadMapping PSVita = new GamepadMapping(
                                                       TriggerType.NoTriggers,
                                                       DPadType.Button,
                                                       new Dictionary<Gamepad.Axis, int>(_axisComparer)
        {
            {Gamepad.Axis.LeftAnalogX, 1},
            {Gamepad.Axis.LeftAnalogY, 2},
            {Gamepad.Axis.RightAnalogX, 4},
            {Gamepad.Axis.RightAnalogY, 5},
        },
                                                       new Dictionary<Gamepad.Button, KeyCode>(_buttonComparer)
        {
            {Gamepad.Button.DPadLeft, KeyCode.JoystickButton11},
            {Gamepad.Button.DPadRight, KeyCode.JoystickButton9},
            {Gamepad.Button.DPadUp, KeyCode.JoystickButton8},
            {Gamepad.Button.DPadDown, KeyCode.JoystickButton10},
            {Gamepad.Button.A, KeyCode.JoystickButton0},
            {Gamepad.Button.X, KeyCode.JoystickButton2},
            {Gamepad.Button.Y, KeyCode.JoystickButton3},
            {Gamepad.Button.B, KeyCode.JoystickButton1},
            {Gamepad.Button.LeftShoulder, KeyCode.JoystickButton4},
            {Gamepad.Button.RightShoulder, KeyCode.JoystickButton5},
            {Gamepad.Button.LeftTrigger, KeyCode.None},
            {Gamepad.Button.RightTrigger, KeyCode.None},
            {Gamepad.Button.Start, KeyCode.JoystickButton7},
            {Gamepad.Button.Back, KeyCode.JoystickButton6},
            {Gamepad.Button.LeftStick, KeyCode.None},
            {Gamepad.Button.RightStick, KeyCode.None}
        });
}
