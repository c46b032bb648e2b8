/*
 * Holds the cancelled flag behind a RoutineCancellationToken and runs the Callbacks delegate when
 * cancellation first happens. A linked source subscribes to its parent tokens, so cancelling any
 * parent cancels the linked source too.
 */
namespace PelviVio {
	using System;

	public class RoutineCancellationSource {
		#region Properties

		bool _isCancellationRequested;
		public bool IsCancellationRequested {
			get { return this._isCancellationRequested; }
			private set { this._isCancellationRequested = value; }
		}

		RoutineCancellationToken _token;
		public RoutineCancellationToken Token {
			get { return this._token; }
			private set { this._token = value; }
		}

		Action _callbacks;
		internal Action Callbacks {
			get { return this._callbacks; }
			set { this._callbacks = value; }
		}
		#endregion

		#region Methods
		
		/// <summary>
		/// Private, so instances come only from Construct or CreateLinkedTokenSource, and both bind
		/// a token to the new source.
		/// </summary>
		RoutineCancellationSource() {
			// NO OP
		}

		public static RoutineCancellationSource Construct() {
			RoutineCancellationSource source = new RoutineCancellationSource();

			source.IsCancellationRequested = false;
			source.Token = RoutineCancellationToken.Construct(source);

			return source;
		}

		/// <summary>
		/// Creates a source that is cancellable from the given tokens.
		/// </summary>
		public static RoutineCancellationSource CreateLinkedTokenSource(params RoutineCancellationToken[] tokens) {
			RoutineCancellationSource source	= new RoutineCancellationSource();

			source.IsCancellationRequested		= false;
			source.Token						= RoutineCancellationToken.Construct(source);

			for(int i = 0; i < tokens.Length; i ++) {
				tokens[i].Register(source.ParentTokenCancelledHandler);
			}

			return source;
		}
		/// <summary>
		/// Idempotent: the flag is set before the callbacks run, so a second call, including one
		/// made from inside a callback, returns without running them again.
		/// </summary>
		public void Cancel() {
			if(this.IsCancellationRequested) {
				return;
			}

			this.IsCancellationRequested = true;

			if(this.Callbacks != null) {
				this.Callbacks();
			}
		}

		void ParentTokenCancelledHandler() {
			if(this.IsCancellationRequested) {
				return;
			}

			Cancel();
		}
		#endregion
	}
}
