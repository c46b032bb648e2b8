using System;

/// <summary>
/// The platform the program runs on, for choosing gamepad layouts.
/// </summary>
public static class Runtime {
	public static bool IsAndroid { get { return OperatingSystem.IsAndroid(); } }
	public static bool IsOSX { get { return OperatingSystem.IsMacOS(); } }
	public static bool IsIOS { get { return OperatingSystem.IsIOS(); } }
}
