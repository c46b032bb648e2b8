namespace PelviVio
{
	/// <summary>
	/// A routine is Running until it reaches one of the three final states.
	/// </summary>
	public enum RoutineStatus
	{
		Running,
		RanToCompletion,
		Canceled,
		Faulted
	}
}
