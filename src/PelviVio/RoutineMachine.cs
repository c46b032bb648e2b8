/*
 * Starts coroutine-based RetroRoutines on one MonoBehaviour and ties all of them to a shared
 * cancellation source. Each Start hands the current token both to the routine factory and to
 * RetroRoutine, then records the result. Reset cancels that source, so every routine started
 * before it sees cancellation, and then begins a fresh source and an empty list for later starts.
 */
namespace PelviVio {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	using UnityEngine;

	public class RoutineMachine {
		#region Properties
		MonoBehaviour _monoBehaviour;
		public MonoBehaviour MonoBehaviour {
			get { return this._monoBehaviour; }
			private set { this._monoBehaviour = value; }
		}

		RoutineCancellationSource _cancellationSource;
		public RoutineCancellationToken CancellationToken {
			get { return this._cancellationSource.Token; }
		}

		RoutineContinuationOptions _continuationOptions;
		public RoutineContinuationOptions ContinuationOptions {
			get { return this._continuationOptions; }
			private set { this._continuationOptions = value; }
		}

		List<RetroRoutine> _routines;
		ReadOnlyCollection<RetroRoutine> _readonlyRoutines;
		/// <summary>
		/// Reset replaces the backing list, so a collection read before Reset keeps listing the old
		/// routines.
		/// </summary>
		public ReadOnlyCollection<RetroRoutine> Routines {
			get { return this._readonlyRoutines; }
			private set { this._readonlyRoutines = value; }
		}
		#endregion

		#region Methods
		public RoutineMachine(MonoBehaviour monoBehaviour) : this (monoBehaviour, RoutineContinuationOptions.None) {
			// NO OP
		}

		public RoutineMachine(MonoBehaviour monoBehaviour, RoutineContinuationOptions continuationOptions) {
			if(monoBehaviour == null) {
				throw new ArgumentNullException("monoBehaviour");
			}

			this.MonoBehaviour = monoBehaviour;
			this.ContinuationOptions = continuationOptions;

			Reset();
		}

		public void Reset() {
			if (this._cancellationSource != null) {
				if(!this._cancellationSource.IsCancellationRequested) {
					this._cancellationSource.Cancel();
				}
			}

			this._cancellationSource = RoutineCancellationSource.Construct();
			// Routines are only ever added to the list, so entries stay here until the next Reset,
			// even after they finish.
			this._routines = new List<RetroRoutine>();
			this.Routines = new ReadOnlyCollection<RetroRoutine>(this._routines);
		}

		public RetroRoutine Start(Func<RoutineCancellationToken, IEnumerator> routine) {
			RetroRoutine r = RetroRoutine.Start(this.MonoBehaviour, routine(this._cancellationSource.Token), this._cancellationSource.Token);
			this._routines.Add(r);
			return r;
		}

		public RetroRoutine<TResult> Start<TResult>(Func<RoutineCancellationToken, IEnumerator> routine) {
			// TResult only selects RetroRoutine<TResult>.StartResult; the factory signature is the
			// same as in the non-generic Start.
			RetroRoutine<TResult> r = RetroRoutine<TResult>.StartResult(this.MonoBehaviour, routine(this._cancellationSource.Token), this._cancellationSource.Token);

			this._routines.Add(r);
			return r;
		}
		#endregion
	}
}
