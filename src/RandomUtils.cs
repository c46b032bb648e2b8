using System;
using System.Collections.Generic;

/// <summary>
/// Uniform random picks, drawn from UnityEngine.Random so a seed repeats them.
/// </summary>
public static class RandomUtils {
	public static T Choose<T>(T[] items) {
		return items[UnityEngine.Random.Range(0, items.Length)];
	}

	public static T Choose<T>(List<T> items) {
		return items[UnityEngine.Random.Range(0, items.Count)];
	}

	/// <summary>
	/// True with the given probability, from 0 (never) to 1 (always).
	/// </summary>
	public static bool Chance(float probability) {
		return UnityEngine.Random.Range(0.0f, 1.0f) < probability;
	}

	public static T ChooseEnumValue<T>() {
		return Choose((T[])Enum.GetValues(typeof(T)));
	}
}
