/*
 * Replaces the routine held in a caller-owned field. Each Start creates a private cancellation
 * source and starts a RetroRoutine with its token, then cancels whatever SimpleRoutine the ref
 * field held and stores the new one there. SimpleRoutine<TResult> adds typed access to the
 * routine's result. Instances made with the public constructors have null routine and source
 * fields until a Start method builds them, so their properties cannot be read before then.
 */
namespace PelviVio {
	using System;
	using System.Collections;
	using UnityEngine;

	public class SimpleRoutine {
		protected RetroRoutine routine;
		protected RoutineCancellationSource cancellationSource;

		public RetroRoutine Routine			{ get { return this.routine; } }
		public Coroutine Coroutine			{ get { return this.Routine.Coroutine; } }
		public bool IsDone					{ get { return this.Routine.IsDone; } }
		/// <summary>
		/// Any status other than RanToCompletion counts as unsuccessful, even once IsDone is true.
		/// </summary>
		public bool IsSuccessful			{ get { return this.Routine.Status == RoutineStatus.RanToCompletion; } }
		public RoutineCancellationToken Token { get { return this.cancellationSource.Token; } }


		public SimpleRoutine() {
			// NO OP
		}

		public static SimpleRoutine Start(ref SimpleRoutine simpleRoutine, MonoBehaviour monoBehaviour, Func<IEnumerator> coroutine) {
			Assert.IsNotNull(monoBehaviour);
			Assert.IsNotNull(coroutine);

			SimpleRoutine newSimple			= new SimpleRoutine();

			newSimple.cancellationSource	= RoutineCancellationSource.Construct();
			newSimple.routine				= RetroRoutine.Start(monoBehaviour, newSimple.CancelWrapper(coroutine, newSimple.cancellationSource.Token), newSimple.cancellationSource.Token);

			// The previous routine is cancelled only after the new one has been started, and even
			// if it has already finished, since Cancel on its source is idempotent.
			if(simpleRoutine != null) {
				simpleRoutine.Cancel();
			}

			simpleRoutine = newSimple;

			return newSimple;
		}

		public static SimpleRoutine Start(ref SimpleRoutine simpleRoutine, MonoBehaviour monoBehaviour, Func<RoutineCancellationToken, IEnumerator> coroutine) {
			Assert.IsNotNull(monoBehaviour);
			Assert.IsNotNull(coroutine);
			
			SimpleRoutine newSimple			= new SimpleRoutine();

			newSimple.cancellationSource	= RoutineCancellationSource.Construct();
			newSimple.routine				= RetroRoutine.Start(monoBehaviour, coroutine(newSimple.cancellationSource.Token), newSimple.cancellationSource.Token);

			if(simpleRoutine != null) {
				simpleRoutine.Cancel();
			}

			simpleRoutine = newSimple;

			return newSimple;
		}

		/// <summary>
		/// Null-safe helper that also skips routines that are already done.
		/// </summary>
		public static void Cancel(SimpleRoutine simpleRoutine) {
			if(simpleRoutine != null) {
				if(!simpleRoutine.IsDone) {
					simpleRoutine.Cancel();
				}
			}
		}

		public void Cancel() {
			this.cancellationSource.Cancel();
		}

		/// <summary>
		/// Makes a token-unaware coroutine stop on cancellation. The token is checked before the
		/// coroutine is created and after each resume, before the next MoveNext, so a cancel made
		/// while the coroutine waits stops it before its next step runs.
		/// </summary>
		IEnumerator CancelWrapper(Func<IEnumerator> coroutine, RoutineCancellationToken token) {
			token.ThrowIfCancellationRequested();

			IEnumerator coroutineEnumerator = coroutine();
			while(coroutineEnumerator.MoveNext()) {
				yield return coroutineEnumerator.Current;

				token.ThrowIfCancellationRequested();
			}
		}
	}

	public class SimpleRoutine<TResult> : SimpleRoutine {
		public new RetroRoutine<TResult> Routine { get { return (RetroRoutine<TResult>)this.routine; } }
		public TResult Value { get { return this.Routine.Result; } }

		public SimpleRoutine() {
			// NO OP
		}

		/// <summary>
		/// Takes a ref to the base type, so it can replace a non-generic SimpleRoutine held in the
		/// same field.
		/// </summary>
		public static SimpleRoutine<TResult> StartResult(ref SimpleRoutine simpleRoutine, MonoBehaviour monoBehaviour, Func<RoutineCancellationToken, IEnumerator> coroutine) {
			Assert.IsNotNull(monoBehaviour);
			Assert.IsNotNull(coroutine);
			
			SimpleRoutine<TResult> newSimple		= new SimpleRoutine<TResult>();
			
			newSimple.cancellationSource	= RoutineCancellationSource.Construct();
			newSimple.routine				= RetroRoutine<TResult>.StartResult(monoBehaviour, coroutine(newSimple.cancellationSource.Token), newSimple.cancellationSource.Token);
			
			if(simpleRoutine != null) {
				simpleRoutine.Cancel();
			}
			
			simpleRoutine = newSimple;
			
			return newSimple;
		}
	}
}
