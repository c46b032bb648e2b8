namespace PelviVio {
	using System;

	/// <summary>
	/// Made by RoutineCancellationToken.Register: joins the callback to the source's callbacks, which
	/// its Cancel runs, or runs it at once if the source is already cancelled. A token without a
	/// source is never cancelled, so nothing is joined.
	/// </summary>
	public class RoutineCancellationTokenRegistration {
		#region Methods
		public RoutineCancellationTokenRegistration(RoutineCancellationSource source, Action callback) {
			if(source == null) {
				return;
			}
			if(source.IsCancellationRequested) {
				callback();
			} else {
				source.Callbacks += callback;
			}
		}
		#endregion
	}
}
