/*
 * Drives the simulated Unity host from UnityEngine.Host (Reset, SetKey, SetAxis, SetMouseButton,
 * MousePosition, JoystickNames, Frame) and checks the input layer built on it. GameInputBackend
 * maps actions to keys, mouse and pad buttons and picks a control scheme, Gamepad reads layouts
 * from pad names, Keyboard reports edge states, and UpdatePump orders its phases. Host state is
 * static and shared, so each test starts with Reset or ResetWithPads. Input set on the host
 * reaches the code under test only after Frame, which runs the pump and with it the pads' Update
 * methods.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;
using B = Gamepad.Button;
using K = UnityEngine.KeyCode;
using CS = ControlScheme;

namespace Game.Tests;

public class InputTests
{
    enum Act { Jump, Fire }

    // Pads register with UpdatePump once per process; hand them to the pump made after Reset.
    static void ResetWithPads(params string[] pads)
    {
        // Runs Gamepad's static setup now, before Reset; if GetGamepad in the loop below triggered
        // it instead, the pads would register with the new pump twice.
        RuntimeHelpers.RunClassConstructor(typeof(Gamepad).TypeHandle);
        Reset();
        // Update is a private instance method, so it is found by reflection and bound to each of
        // the four pad slots, 0 to 3.
        var update = typeof(Gamepad).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < 4; i++)
            UpdatePump.Register((UpdatePump.UpdateMethod)update.CreateDelegate(typeof(UpdatePump.UpdateMethod), Gamepad.GetGamepad(i)));
        JoystickNames = pads;
        // One Frame lets the pads read these names before a test sets any input; the name at index
        // i belongs to pad i.
        Frame();
    }

    /// <summary>
    /// Every listed key is set before the single Frame, so all of them change state in that same
    /// frame.
    /// </summary>
    static void Hold(bool held, params K[] keys)
    {
        foreach (var key in keys) SetKey(key, held);
        Frame();
    }

    [Fact]
    public void Backend_AnswersKeyboardMouseAndPad_AndAutoDetects()
    {
        // Keyboard half: Space gives Jump, the held left mouse button gives Fire, UpArrow feeds
        // LeftAxis as (0,1) and a "Mouse X" of 3 feeds RightAxis as (3,0).
        ResetWithPads();
        var input = new GameInputBackend<Act>();
        input.AddMapping(Act.Jump, K.Space);
        input.AddMapping(Act.Jump, B.A);
        input.AddMapping(Act.Fire, InputMapping.MouseMapping.LeftMouse);
        input.AutoDetectControlScheme = true;
        SetMouseButton(0, true);
        SetAxis("Mouse X", 3);
        Hold(true, K.Space, K.UpArrow);
        Assert.Equal(CS.Keyboard, input.ControlScheme);
        Assert.True(input.GetButtonDown(Act.Jump) && input.GetButton(Act.Fire));
        Assert.Equal(new Vector2(0, 1), input.LeftAxis);
        Assert.Equal(new Vector2(3, 0), input.RightAxis);
        input.DisableInput();
        Assert.Equal(Vector2.zero, input.LeftAxis);
        Assert.Equal(Vector2.zero, input.RightAxis);
        input.EnableInput();

        JoystickNames = new[] { "GS GAMEPAD" };
        SetAxis("Joy1 Axis 1", 0.8f);
        SetAxis("Joy1 Axis 2", -0.6f);
        Hold(true, K.Joystick1Button0);
        Assert.Equal(CS.Gamepad, input.ControlScheme);
        Assert.True(input.GetButton(Act.Jump));
        // The left mouse button is still held, yet Fire reads false, because under the Gamepad
        // scheme the mouse mapping is not read.
        Assert.False(input.GetButton(Act.Fire));
        // Pad axis 2 is inverted: -0.6 on the host reads as y = +0.6.
        Assert.Equal(new Vector2(0.8f, 0.6f), input.LeftAxis);

        // Any keyboard key switches back, even W, which has no mapping.
        Hold(true, K.W);
        Assert.Equal(CS.Keyboard, input.ControlScheme);
    }

    [Fact]
    public void SchemeDetection_WatchesItsOwnPad_AndNeedsABigMouseMove()
    {
        // The backend is built for pad index 1, the pad behind the Joystick2 keys, and starts on
        // Gamepad because pads are connected.
        ResetWithPads("GS GAMEPAD", "GS GAMEPAD");
        var input = new GameInputBackend<Act>(1);
        Assert.Equal(CS.Gamepad, input.ControlScheme);
        input.ControlScheme = CS.Keyboard;
        input.AutoDetectControlScheme = true;
        // Joystick1 is pad 0, not this backend's pad, so its button does not switch the scheme.
        Hold(true, K.Joystick1Button0);
        Assert.Equal(CS.Keyboard, input.ControlScheme);
        Hold(true, K.Joystick2Button0);
        Assert.Equal(CS.Gamepad, input.ControlScheme);

        // Moving the mouse to x=5 is too small to switch; moving on to 13 is enough.
        MousePosition = new Vector3(5, 0, 0);
        Frame();
        Assert.Equal(CS.Gamepad, input.ControlScheme);
        MousePosition = new Vector3(13, 0, 0);
        Frame();
        Assert.Equal(CS.Keyboard, input.ControlScheme);
    }

    [Fact]
    public void Buttons_HeldBeatsReleased_ModifiersMustBeHeld()
    {
        ResetWithPads();
        var input = new GameInputBackend<Act>();
        input.AddMapping(Act.Jump, K.Space);
        input.AddMapping(Act.Jump, K.Return);
        input.AddMapping(Act.Fire, new InputMapping.Keyboard(K.F, new InputMapping[] { new InputMapping.Keyboard(K.LeftShift) }));
        Hold(true, K.Space, K.Return, K.F);
        Assert.False(input.GetButton(Act.Fire));
        // Return still holds Jump, so releasing Space alone gives no GetButtonUp.
        Hold(false, K.Space);
        Assert.False(input.GetButtonUp(Act.Jump));
        // F has been held without its LeftShift modifier; holding the modifier now makes Fire read
        // true.
        Hold(true, K.LeftShift);
        Assert.True(input.GetButton(Act.Fire));
        input.InputEnabled = false;
        Assert.False(input.GetButton(Act.Jump));
    }

    [Fact]
    public void NamedPad_GetsItsLayoutFromGamepadMappings()
    {
        // On the DualShock3 pad A is button 14, on the NVIDIA pad it is button 0; slot 2 has no
        // name and reports "Disconnected".
        ResetWithPads("Sony PLAYSTATION(R)3 Controller", "NVIDIA Controller");
        Hold(true, K.Joystick1Button14, K.Joystick2Button0);
        Assert.Equal(Gamepad.Type.DualShock3, Gamepad.GetGamepadType(0));
        Assert.True(Gamepad.GetButtonDown(B.A, 0));
        Assert.Equal(Gamepad.Type.NvidiaShield, Gamepad.GetGamepadType(1));
        Assert.True(Gamepad.GetButton(B.A, 1));
        Assert.Equal("Disconnected", Gamepad.GetGamepadName(2));
    }

    [Fact]
    public void PadAxes_DeadZone_AxisDPad_TriggerAxes()
    {
        // Xbox gets the Windows layout off macOS: triggers share axis 3.
        ResetWithPads("NVIDIA Controller", "XBOX 360 For Windows (Controller)");
        // On pad 0, axis 1 at 0.2 falls inside the dead zone, and axis 2 at 0.5 is inverted to
        // -0.5.
        SetAxis("Joy1 Axis 1", 0.2f);
        SetAxis("Joy1 Axis 2", 0.5f);
        SetAxis("Joy1 Axis 6", 1f);
        SetAxis("Joy1 Axis 8", 0.9f);
        // On pad 1, axis 3 at -0.8 reads as right trigger 0.8 and left trigger 0, and presses only
        // the right trigger button.
        SetAxis("Joy2 Axis 3", -0.8f);
        Frame();
        Assert.Equal(new Vector2(0, -0.5f), Gamepad.GetAnalog(Gamepad.Analog.Left, 0));
        Assert.Equal(new Vector2(0.2f, -0.5f), Gamepad.GetAnalog(Gamepad.Analog.Left, 0, applyDeadZone: false));
        Assert.True(Gamepad.GetButtonDown(B.DPadUp, 0) && Gamepad.GetButtonDown(B.RightTrigger, 0));
        Assert.Equal(0.8f, Gamepad.GetAxis(Gamepad.Axis.RightTrigger, 1));
        Assert.Equal(0f, Gamepad.GetAxis(Gamepad.Axis.LeftTrigger, 1));
        Assert.True(Gamepad.GetButtonDown(B.RightTrigger, 1));
        Assert.False(Gamepad.GetButton(B.LeftTrigger, 1));

        Frame();
        Assert.True(Gamepad.GetButton(B.DPadUp, 0) && !Gamepad.GetButtonDown(B.DPadUp, 0));
        // Axis 6 at 0.5 is below the d-pad's press threshold, so DPadUp is released on this frame.
        SetAxis("Joy1 Axis 6", 0.5f);
        Frame();
        Assert.True(Gamepad.GetButtonUp(B.DPadUp, 0) && !Gamepad.GetButton(B.DPadUp, 0));
    }

    [Fact]
    public void Pads_StayPolledAcrossASceneLoad()
    {
        ResetWithPads();
        // A scene load leaves the pump intact, so pads registered before LoadLevel still poll a
        // pad connected afterwards.
        RegisterScene("Next", () => { });
        Application.LoadLevel("Next");
        Frame();
        JoystickNames = new[] { "GS GAMEPAD" };
        Hold(true, K.Joystick1Button0);
        Assert.True(Gamepad.IsGamepadAvailable(0) && Gamepad.GetButtonDown(B.A, 0));
    }

    [Fact]
    public void Keyboard_DownAndUpOnlyOnTheFrameOfTheChange()
    {
        Reset();
        Hold(true, K.D);
        Assert.True(Keyboard.GetKeyDown(K.D) && Keyboard.AnyKeyDown);
        Frame();
        Assert.False(Keyboard.GetKeyDown(K.D) || Keyboard.AnyKeyDown || !Keyboard.GetKey(K.D));
        Hold(false, K.D);
        Assert.True(Keyboard.GetKeyUp(K.D) && !Keyboard.AnyKeyPressed);
    }

    [Fact]
    public void UpdatePump_RunsRegisteredMethodsInTheirPhase()
    {
        Reset();
        var calls = new List<string>();
        // Registered as late, then update twice, then fixed; Frame still runs fixed, update,
        // update, late.
        UpdatePump.UpdateMethod late = () => calls.Add("late"), update = () => calls.Add("update");
        UpdatePump.Register(late, UpdateMethodType.LateUpdate);
        UpdatePump.Register(update);
        UpdatePump.Register(update);
        UpdatePump.Register(() => calls.Add("fixed"), UpdateMethodType.FixedUpdate);
        Frame();
        Assert.Equal(new[] { "fixed", "update", "update", "late" }, calls);
        calls.Clear();
        // Deregister removes one registration of update, so it then runs once per frame; late is
        // gone.
        UpdatePump.Deregister(update);
        UpdatePump.Deregister(late);
        Frame();
        Assert.Equal(new[] { "fixed", "update" }, calls);
    }
}
