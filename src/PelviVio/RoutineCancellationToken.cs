/*
 * Read-only view of a RoutineCancellationSource's state. A token without a source, such as None or
 * one made with the public constructor, is never cancelled. Registration and
 * ThrowIfCancellationRequested both work through that source.
 */
namespace PelviVio {
	using System;

	public class RoutineCancellationToken {
		#region Properties
		RoutineCancellationSource _source;

		static RoutineCancellationToken _None = new RoutineCancellationToken();
		public static RoutineCancellationToken None { get { return RoutineCancellationToken._None; } }

		public bool CanBeCanceled { get { return this._source != null; } }
		public bool IsCancellationRequested { get { return CanBeCanceled ? this._source.IsCancellationRequested : false; } }

		#endregion

		#region Methods
		/// <summary>
		/// Creates a standard CancellationToken that does nothing.
		/// </summary>
		public RoutineCancellationToken() {
			// NO OP
		}

		public static RoutineCancellationToken Construct(RoutineCancellationSource source) {
			return new RoutineCancellationToken { _source = source };
		}

		public RoutineCancellationTokenRegistration Register(Action<object> callback, object state) {
			// The state is captured in a closure, so callback later receives this exact object.
			return Register(() => callback(state));
		}

		public RoutineCancellationTokenRegistration Register(Action callback) {
			// The source is passed along as is, and for None it is null.
			return new RoutineCancellationTokenRegistration(this._source, callback);
		}

		public void ThrowIfCancellationRequested() {
			if(this.IsCancellationRequested) {
				throw new RoutineCanceledException(this);
			}
		}
		#endregion
	}
}
