using System;

namespace PelviVio
{
	/// <summary>
	/// Each NotOn flag skips the continuation when the antecedent ended in that state; the flags
	/// combine, and None always runs the continuation.
	/// </summary>
	[Flags]
	public enum RoutineContinuationOptions
	{
		None = 0,
		NotOnRanToCompletion = 1,
		NotOnFaulted = 2,
		NotOnCanceled = 4
	}
}
