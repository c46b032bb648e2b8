using UnityEngine;

/// <summary>
/// A range of whole numbers, both ends included, such as an enemy's repopulation cooldown in
/// seconds.
/// </summary>
[System.Serializable]
public class IntRange {
	[SerializeField] private int _minimum;
	[SerializeField] private int _maximum;

	public IntRange(int minimum, int maximum) {
		_minimum = minimum;
		_maximum = maximum;
	}

	/// <summary>
	/// A random number from minimum to maximum, both included.
	/// </summary>
	public int ChooseRandom() {
		return Random.Range(_minimum, _maximum + 1);
	}
}
