/// <summary>
/// The input device a GameInputBackend answers from. Keyboard (with the mouse) is the default.
/// </summary>
public enum ControlScheme {
	Keyboard,
	Gamepad
}
