namespace PelviVio {
	using System;

	/// <summary>
	/// Made by RoutineCancellationToken.Register: joins the callback to the source's callbacks, which
	/// its Cancel runs. A token without a source is never cancelled, so nothing is joined.
	/// </summary>
	public class RoutineCancellationTokenRegistration {
		#region Methods
		public RoutineCancellationTokenRegistration(RoutineCancellationSource source, Action callback) {
			if(source != null) {
				source.Callbacks += callback;
			}
		}
		#endregion
	}
}
