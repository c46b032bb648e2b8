namespace PelviVio
{
	/// <summary>
	/// Handler of the RetroRoutine events; it receives the routine that raised the event.
	/// </summary>
	public delegate void RoutineHandler(RetroRoutine routine);

	/// <summary>
	/// Handler of the typed RetroRoutine&lt;TResult&gt; events, so the handler can read Result.
	/// </summary>
	public delegate void RoutineHandler<TResult>(RetroRoutine<TResult> routine);
}
