/*
 * Wraps Unity coroutines in objects that record whether each one is still running, ran to
 * completion, was canceled or faulted, and raise events for that outcome. Every static factory
 * builds a Running routine through Basic, then gives InitializeCoroutine either the caller's
 * enumerator or one of the protected iterator bodies: condition waits, delays, background-thread
 * tasks, all/any joins and continuations. InitializeCoroutine starts BasicRoutine on the given
 * MonoBehaviour. BasicRoutine steps that body, passes its yielded values to Unity, and on a normal
 * end or an exception sets Status and Exception and fires the handlers. The bodies check the
 * routine's CancellationToken before their first step and after each frame they wait, and they see
 * other routines only through IsDone and Status, polled once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace PelviVio
{
	/// <summary>
	/// Status starts as Running. In this class it changes only inside BasicRoutine, to
	/// RanToCompletion, Canceled or Faulted, and the Is* flags below all read that one field. The
	/// constructor is protected, so instances come only from the static factories or a subclass.
	/// </summary>
	public class RetroRoutine
	{
		/// <summary>
		/// The events forward to the protected handler fields so subclasses can raise them too.
		/// Handlers fire only at the moment BasicRoutine records an outcome, so subscribing to a
		/// routine that is already done never calls the handler; check IsDone first.
		/// </summary>
		public event RoutineHandler Completed { add { CompletedHandler += value; } remove { CompletedHandler -= value; } }
		public event RoutineHandler Canceled { add { CanceledHandler += value; } remove { CanceledHandler -= value; } }
		public event RoutineHandler Successful { add { SuccessfulHandler += value; } remove { SuccessfulHandler -= value; } }
		public event RoutineHandler Faulted { add { FaultedHandler += value; } remove { FaultedHandler -= value; } }

		MonoBehaviour		_monoBehaviour;
		RoutineCancellationToken _cancellationToken;
		Coroutine			_unityCoroutine;
		Exception			_exception;
		RoutineStatus		_status;

		/// <summary>
		/// BasicRoutine invokes the outcome-specific handler first (Successful, Canceled or
		/// Faulted) and Completed after it, so Completed fires for every outcome unless an earlier
		/// handler throws.
		/// </summary>
		protected RoutineHandler CompletedHandler, CanceledHandler, SuccessfulHandler, FaultedHandler;

		/// <summary>
		/// Leaves Status at the enum's default value; Basic sets Running explicitly rather than
		/// relying on that default.
		/// </summary>
		protected RetroRoutine()
		{
		}

		public MonoBehaviour MonoBehaviour { get { return _monoBehaviour; } protected set { _monoBehaviour = value; } }
		public RoutineCancellationToken CancellationToken { get { return _cancellationToken; } protected set { _cancellationToken = value; } }
		public Coroutine Coroutine { get { return _unityCoroutine; } protected set { _unityCoroutine = value; } }
		/// <summary>
		/// Holds the caught exception for Canceled and Faulted outcomes; it stays null after a
		/// normal end because Basic clears it and the success path never sets it.
		/// </summary>
		public Exception Exception { get { return _exception; } protected set { _exception = value; } }
		public RoutineStatus Status { get { return _status; } protected set { _status = value; } }
		/// <summary>
		/// True for every status other than Running, so a canceled or faulted routine counts as
		/// finished for the join and continuation bodies below.
		/// </summary>
		public bool IsDone { get { return _status != RoutineStatus.Running; } }
		public bool IsCanceled { get { return _status == RoutineStatus.Canceled; } }
		public bool IsRunning { get { return _status == RoutineStatus.Running; } }
		public bool IsFaulted { get { return _status == RoutineStatus.Faulted; } }
		public bool IsSuccessful { get { return _status == RoutineStatus.RanToCompletion; } }

		/// <summary>
		/// Builds the starting state shared by every factory: Running, no exception, the given
		/// token. It starts nothing, so each caller must follow it with InitializeCoroutine.
		/// </summary>
		static RetroRoutine Basic(MonoBehaviour monoBehaviour, RoutineCancellationToken cancellationToken)
		{
			return new RetroRoutine()
				{
					MonoBehaviour = monoBehaviour,
					Exception = null,
					Status = RoutineStatus.Running,
					CancellationToken = cancellationToken
				};
		}

		/// <summary>
		/// Only the Start overloads and WhenAll with an array assert their arguments. The other
		/// factories pass them through unchecked.
		/// </summary>
		public static RetroRoutine Start(MonoBehaviour monoBehaviour, IEnumerator coroutine)
		{
			Assert.IsNotNull(monoBehaviour, "monoBehaviour is null");
			Assert.IsNotNull(coroutine, "coroutine is null");

			// Delegates to the three-argument form, which repeats both asserts and adds one for
			// the token.
			return Start(monoBehaviour, coroutine, RoutineCancellationToken.None);
		}
		/// <summary>
		/// The token is asserted too, so a caller without one must pass
		/// RoutineCancellationToken.None rather than null.
		/// </summary>
		public static RetroRoutine Start(MonoBehaviour monoBehaviour, IEnumerator coroutine, RoutineCancellationToken cancellationToken)
		{
			Assert.IsNotNull(monoBehaviour, "monoBehaviour is null");
			Assert.IsNotNull(coroutine, "coroutine is null");
			Assert.IsNotNull(cancellationToken, "cancellationToken is null");

			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			// StartCoroutine runs the body synchronously up to its first yield, so a coroutine
			// that never yields is already RanToCompletion, with its handlers fired, by the time
			// Start returns.
			routine.InitializeCoroutine(coroutine);

			return routine;
		}

		/// <summary>
		/// Completes once every routine in the array reports IsDone, whatever their outcomes; the
		/// combined routine ends RanToCompletion even if every input faulted or was canceled.
		/// </summary>
		public static RetroRoutine WhenAll(MonoBehaviour monoBehaviour, RetroRoutine[] routines)
		{
			Assert.IsNotNull(monoBehaviour, "monoBehaviour is null");
			Assert.IsNotNull(routines, "routines is null");

			return WhenAll(monoBehaviour, routines, RoutineCancellationToken.None);
		}
		/// <summary>
		/// A null array makes the foreach in WhenAllRoutine throw NullReferenceException on the
		/// first step, which BasicRoutine records as Faulted during this call. An empty array
		/// completes during this call.
		/// </summary>
		public static RetroRoutine WhenAll(MonoBehaviour monoBehaviour, RetroRoutine[] routines, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.WhenAllRoutine(routines));

			return routine;
		}
		/// <summary>
		/// The sequence is enumerated again on every polled frame, so a lazy query is re-run each
		/// time and sees items added to or removed from its source.
		/// </summary>
		public static RetroRoutine WhenAll(MonoBehaviour monoBehaviour, IEnumerable<RetroRoutine> routines)
		{
			return WhenAll(monoBehaviour, routines, RoutineCancellationToken.None);
		}
		public static RetroRoutine WhenAll(MonoBehaviour monoBehaviour, IEnumerable<RetroRoutine> routines, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.WhenAllRoutine(routines));

			return routine;
		}

		/// <summary>
		/// Completes as soon as any input reports IsDone, in any outcome. An empty array never
		/// completes; only canceling the token can end it.
		/// </summary>
		public static RetroRoutine WhenAny(MonoBehaviour monoBehaviour, RetroRoutine[] routines)
		{
			return WhenAny(monoBehaviour, routines, RoutineCancellationToken.None);
		}
		public static RetroRoutine WhenAny(MonoBehaviour monoBehaviour, RetroRoutine[] routines, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.WhenAnyRoutine(routines));

			return routine;
		}
		public static RetroRoutine WhenAny(MonoBehaviour monoBehaviour, IEnumerable<RetroRoutine> routines)
		{
			return WhenAny(monoBehaviour, routines, RoutineCancellationToken.None);
		}
		public static RetroRoutine WhenAny(MonoBehaviour monoBehaviour, IEnumerable<RetroRoutine> routines, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.WhenAnyRoutine(routines));

			return routine;
		}

		public static RetroRoutine WhenTrue(MonoBehaviour monoBehaviour, Func<bool> evaluate)
		{
			return WhenTrue(monoBehaviour, evaluate, RoutineCancellationToken.None);
		}
		/// <summary>
		/// evaluate is polled once per frame on the main thread; if it is already true the routine
		/// completes during this call, and an exception from it makes the routine Faulted.
		/// </summary>
		public static RetroRoutine WhenTrue(MonoBehaviour monoBehaviour, Func<bool> evaluate, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.WhenTrueRoutine(evaluate));

			return routine;
		}

		public static RetroRoutine WhenFalse(MonoBehaviour monoBehaviour, Func<bool> evaluate)
		{
			return WhenFalse(monoBehaviour, evaluate, RoutineCancellationToken.None);
		}

		/// <summary>
		/// Mirror of WhenTrue: waits while evaluate keeps returning true.
		/// </summary>
		public static RetroRoutine WhenFalse(MonoBehaviour monoBehaviour, Func<bool> evaluate, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.WhenFalseRoutine(evaluate));

			return routine;
		}

		/// <summary>
		/// TotalSeconds is narrowed from double to float, so very long spans lose precision.
		/// </summary>
		public static RetroRoutine Delay(MonoBehaviour monoBehaviour, TimeSpan time)
		{
			return Delay(monoBehaviour, (float)time.TotalSeconds, RoutineCancellationToken.None);
		}

		public static RetroRoutine Delay(MonoBehaviour monoBehaviour, TimeSpan time, RoutineCancellationToken cancellationToken)
		{
			return Delay(monoBehaviour, (float)time.TotalSeconds, cancellationToken);
		}

		public static RetroRoutine Delay(MonoBehaviour monoBehaviour, float time)
		{
			return Delay(monoBehaviour, time, RoutineCancellationToken.None);
		}

		/// <summary>
		/// Waits on scaled game time: with Time.timeScale at 0 the wait never ends, and a zero or
		/// negative time completes during this call.
		/// </summary>
		public static RetroRoutine Delay(MonoBehaviour monoBehaviour, float time, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.DelayRoutine(time));

			return routine;
		}

		public static RetroRoutine DelayRealtime(MonoBehaviour monoBehaviour, TimeSpan time)
		{
			return DelayRealtime(monoBehaviour, (float)time.TotalSeconds, RoutineCancellationToken.None);
		}

		public static RetroRoutine DelayRealtime(MonoBehaviour monoBehaviour, TimeSpan time, RoutineCancellationToken cancellationToken)
		{
			return DelayRealtime(monoBehaviour, (float)time.TotalSeconds, cancellationToken);
		}

		public static RetroRoutine DelayRealtime(MonoBehaviour monoBehaviour, float time)
		{
			return DelayRealtime(monoBehaviour, time, RoutineCancellationToken.None);
		}

		/// <summary>
		/// Uses unscaled time, so changing Time.timeScale neither stretches nor stops this wait.
		/// </summary>
		public static RetroRoutine DelayRealtime(MonoBehaviour monoBehaviour, float time, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.DelayRealtimeRoutine(time));

			return routine;
		}

		public static RetroRoutine Task(MonoBehaviour monoBehaviour, Action action)
		{
			return Task(monoBehaviour, action, RoutineCancellationToken.None);
		}

		/// <summary>
		/// Runs action on a new .NET thread and polls each frame until the thread ends. TaskRoutine
		/// never checks the token, so canceling it does not end this routine.
		/// </summary>
		public static RetroRoutine Task(MonoBehaviour monoBehaviour, Action action, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine routine = Basic(monoBehaviour, cancellationToken);

			routine.InitializeCoroutine(routine.TaskRoutine(action));

			return routine;
		}


		/// <summary>
		/// Shared core of every ContinueWith form: the new routine waits for routine to finish,
		/// applies continuationOptions, then runs the enumerator that coroutine returns. Its token
		/// is checked before and during the wait, not while that enumerator runs, and the
		/// antecedent's token is never consulted.
		/// </summary>
		public static RetroRoutine ContinueWith(MonoBehaviour monoBehaviour, RetroRoutine routine, Func<RetroRoutine, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWithRoutine(routine, coroutine, continuationOptions));

			return continuedRoutine;
		}
		/// <summary>
		/// Same flow as above, but the callback receives the antecedent with its result type.
		/// </summary>
		public static RetroRoutine ContinueWith<TAntecedentResult>(MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult> routine, Func<RetroRoutine<TAntecedentResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWithRoutine(routine, coroutine, continuationOptions));

			return continuedRoutine;
		}
		/// <summary>
		/// Like ContinueWith, except that task runs on a worker thread through TaskRoutine and
		/// receives the finished antecedent.
		/// </summary>
		public static RetroRoutine ContinueWithTask(MonoBehaviour monoBehaviour, RetroRoutine routine, Action<RetroRoutine> task, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWithTaskRoutine(routine, task, continuationOptions));

			return continuedRoutine;
		}
		public static RetroRoutine ContinueWithTask<TAntecedentResult>(MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult> routine, Action<RetroRoutine<TAntecedentResult>> task, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWithTaskRoutine(routine, task, continuationOptions));

			return continuedRoutine;
		}

		/// <summary>
		/// Waits for every antecedent, then passes the whole array to coroutine. There are no
		/// continuation options, so it runs whatever the antecedents' outcomes.
		/// </summary>
		public static RetroRoutine ContinueWhenAll(MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine[], IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWhenAllRoutine(routines, coroutine));

			return continuedRoutine;
		}
		public static RetroRoutine ContinueWhenAll<TAntecedentResult>(MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>[], IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWhenAllRoutine(routines, coroutine));

			return continuedRoutine;
		}
		/// <summary>
		/// Task form of ContinueWhenAll: task gets the array on a worker thread once all
		/// antecedents are done.
		/// </summary>
		public static RetroRoutine ContinueTaskWhenAll(MonoBehaviour monoBehaviour, RetroRoutine[] routines, Action<RetroRoutine[]> task, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueTaskWhenAllRoutine(routines, task));

			return continuedRoutine;
		}
		public static RetroRoutine ContinueTaskWhenAll<TAntecedentResult>(MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Action<RetroRoutine<TAntecedentResult>[]> task, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueTaskWhenAllRoutine(routines, task));

			return continuedRoutine;
		}

		/// <summary>
		/// Runs coroutine with the first finished antecedent found in array order; if several
		/// finish in the same frame, the lowest index wins.
		/// </summary>
		public static RetroRoutine ContinueWhenAny(MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWhenAnyRoutine(routines, coroutine));

			return continuedRoutine;
		}
		public static RetroRoutine ContinueWhenAny<TAntecedentResult>(MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWhenAnyRoutine(routines, coroutine));

			return continuedRoutine;
		}

		/// <summary>
		/// Task form of ContinueWhenAny: task runs on a worker thread with the first finished
		/// antecedent.
		/// </summary>
		public static RetroRoutine ContinueTaskWhenAny(MonoBehaviour monoBehaviour, RetroRoutine[] routines, Action<RetroRoutine> task, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueTaskWhenAnyRoutine(routines, task));

			return continuedRoutine;
		}
		public static RetroRoutine ContinueTaskWhenAny<TAntecedentResult>(MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Action<RetroRoutine<TAntecedentResult>> task, RoutineCancellationToken cancellationToken)
		{
			RetroRoutine continuedRoutine = Basic(monoBehaviour, cancellationToken);

			continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueTaskWhenAnyRoutine(routines, task));

			return continuedRoutine;
		}

		/// <summary>
		/// The instance forms default to this routine's MonoBehaviour, no continuation options and
		/// RoutineCancellationToken.None.
		/// </summary>
		public RetroRoutine ContinueWith(Func<RetroRoutine, IEnumerator> coroutine)
		{
			return ContinueWith(MonoBehaviour, this, coroutine, RoutineContinuationOptions.None, RoutineCancellationToken.None);
		}

		public RetroRoutine ContinueWith(Func<RetroRoutine, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
		{
			return ContinueWith(MonoBehaviour, this, coroutine, RoutineContinuationOptions.None, cancellationToken);
		}

		public RetroRoutine ContinueWith(Func<RetroRoutine, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions)
		{
			return ContinueWith(MonoBehaviour, this, coroutine, continuationOptions, RoutineCancellationToken.None);
		}

		public RetroRoutine ContinueWith(Func<RetroRoutine, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
		{
			return ContinueWith(MonoBehaviour, this, coroutine, continuationOptions, cancellationToken);
		}

		/// <summary>
		/// The continuation is started on the given monoBehaviour, while this routine keeps running
		/// on its own.
		/// </summary>
		public RetroRoutine ContinueWith(MonoBehaviour monoBehaviour, Func<RetroRoutine, IEnumerator> coroutine)
		{
			return ContinueWith(monoBehaviour, this, coroutine, RoutineContinuationOptions.None, RoutineCancellationToken.None);
		}

		public RetroRoutine ContinueWith(MonoBehaviour monoBehaviour, Func<RetroRoutine, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
		{
			return ContinueWith(monoBehaviour, this, coroutine, RoutineContinuationOptions.None, cancellationToken);
		}

		public RetroRoutine ContinueWith(MonoBehaviour monoBehaviour, Func<RetroRoutine, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions)
		{
			return ContinueWith(monoBehaviour, this, coroutine, continuationOptions, RoutineCancellationToken.None);
		}

		public RetroRoutine ContinueWith(MonoBehaviour monoBehaviour, Func<RetroRoutine, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
		{
			return ContinueWith(monoBehaviour, this, coroutine, continuationOptions, cancellationToken);
		}

		/// <summary>
		/// The task forms follow the same defaults as the ContinueWith forms above, but run task
		/// through TaskRoutine.
		/// </summary>
		public RetroRoutine ContinueWithTask(Action<RetroRoutine> task)
		{
			return ContinueWithTask(MonoBehaviour, this, task, RoutineContinuationOptions.None, RoutineCancellationToken.None);
		}

		public RetroRoutine ContinueWithTask(Action<RetroRoutine> task, RoutineCancellationToken cancellationToken)
		{
			return ContinueWithTask(MonoBehaviour, this, task, RoutineContinuationOptions.None, cancellationToken);
		}

		public RetroRoutine ContinueWithTask(Action<RetroRoutine> task, RoutineContinuationOptions continuationOptions)
		{
			return ContinueWithTask(MonoBehaviour, this, task, continuationOptions, RoutineCancellationToken.None);
		}

		public RetroRoutine ContinueWithTask(Action<RetroRoutine> task, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
		{
			return ContinueWithTask(MonoBehaviour, this, task, continuationOptions, cancellationToken);
		}

		public RetroRoutine ContinueWithTask(MonoBehaviour monoBehaviour, Action<RetroRoutine> task)
		{
			return ContinueWithTask(monoBehaviour, this, task, RoutineContinuationOptions.None, RoutineCancellationToken.None);
		}

		public RetroRoutine ContinueWithTask(MonoBehaviour monoBehaviour, Action<RetroRoutine> task, RoutineCancellationToken cancellationToken)
		{
			return ContinueWithTask(monoBehaviour, this, task, RoutineContinuationOptions.None, cancellationToken);
		}

		public RetroRoutine ContinueWithTask(MonoBehaviour monoBehaviour, Action<RetroRoutine> task, RoutineContinuationOptions continuationOptions)
		{
			return ContinueWithTask(monoBehaviour, this, task, continuationOptions, RoutineCancellationToken.None);
		}

		public RetroRoutine ContinueWithTask(MonoBehaviour monoBehaviour, Action<RetroRoutine> task, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
		{
			return ContinueWithTask(monoBehaviour, this, task, continuationOptions, cancellationToken);
		}



		/// <summary>
		/// Call it once, after Basic has set the fields, because the body starts running inside
		/// StartCoroutine and reads CancellationToken at once.
		/// </summary>
		protected void InitializeCoroutine(IEnumerator coroutine)
		{
			// Coroutine is assigned only after StartCoroutine returns, so code run during the
			// first synchronous step, handlers included, still sees it unset.
			Coroutine = MonoBehaviour.StartCoroutine(BasicRoutine(coroutine));
		}

		/// <summary>
		/// Steps the body by hand because C# forbids yield return inside a try block that has a
		/// catch clause: each MoveNext runs inside the try and the yield of Current happens outside
		/// it. It is virtual, so a subclass can change how outcomes are recorded.
		/// </summary>
		protected virtual IEnumerator BasicRoutine(IEnumerator coroutine)
		{
			while (true)
			{
				try
				{
					// One step of the body; any exception from it, including one rethrown from a
					// TaskRoutine thread, lands in the catch clauses below.
					if (!coroutine.MoveNext())
					{
						// Status is set before the handlers run, so a handler that reads
						// IsSuccessful or IsDone already sees the final outcome.
						Status = RoutineStatus.RanToCompletion;

						if (SuccessfulHandler != null)
							SuccessfulHandler(this);

						if (CompletedHandler != null)
							CompletedHandler(this);

						yield break;
					}
				}
				catch (RoutineCanceledException e)
				{
					Exception = e;

					// Only a cancellation carrying this routine's own token counts as Canceled. A
					// RoutineCanceledException for any other token marks the routine Faulted, with
					// Exception still set to it.
					if (e.Token == CancellationToken)
					{
						Status = RoutineStatus.Canceled;

						if (CanceledHandler != null)
							CanceledHandler(this);
					}
					else
					{
						Status = RoutineStatus.Faulted;

						if (FaultedHandler != null)
							FaultedHandler(this);
					}

					if (CompletedHandler != null)
						CompletedHandler(this);

					yield break;
				}
				catch (Exception e)
				{
					// A Successful or Completed handler that throws after a normal end reaches the
					// engine and does not make the routine Faulted.
					if (Status == RoutineStatus.RanToCompletion)
						throw;

					// Only this path logs; a RoutineCanceledException that leads to Faulted above
					// is not logged.
					Debug.LogError(e);

					Status = RoutineStatus.Faulted;
					Exception = e;

					if (FaultedHandler != null)
						FaultedHandler(this);

					if (CompletedHandler != null)
						CompletedHandler(this);

					yield break;
				}

				// Passing Current through lets the body yield Unity instructions such as
				// WaitForSeconds or another Coroutine and have the scheduler honour them; null
				// waits one frame.
				yield return coroutine.Current;
			}
		}

		/// <summary>
		/// Each frame scans until the first unfinished routine. If none is found it returns;
		/// otherwise it waits a frame, checks the token and rescans from the start. Example: with
		/// three routines where only the second is running, the scan stops at index 1, waits, and
		/// restarts at index 0 next frame.
		/// </summary>
		protected IEnumerator WhenAllRoutine(IEnumerable<RetroRoutine> routines)
		{
			// An already-canceled token ends the routine on this first step, inside the factory
			// call, before any input is examined.
			CancellationToken.ThrowIfCancellationRequested();

			bool routinesAllDone = true;

			while (true)
			{
				foreach (RetroRoutine routine in routines)
				{
					if (!routine.IsDone)
					{
						routinesAllDone = false;
						break;
					}
				}

				if (routinesAllDone)
				{
					yield break;
				}
				else
				{
					// The flag must be reset before the next scan, because the scan can only clear
					// it.
					routinesAllDone = true;

					yield return null;

					CancellationToken.ThrowIfCancellationRequested();
				}
			}
		}
		protected IEnumerator WhenAnyRoutine(IEnumerable<RetroRoutine> routines)
		{
			CancellationToken.ThrowIfCancellationRequested();

			while (true)
			{
				// Any outcome ends the wait, so a faulted or canceled input still lets WhenAny
				// finish RanToCompletion.
				foreach (RetroRoutine routine in routines)
				{
					if (routine.IsDone)
					{
						yield break;
					}
				}

				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}
		/// <summary>
		/// evaluate is first called before any yield, so its first call happens inside the factory
		/// call.
		/// </summary>
		protected IEnumerator WhenTrueRoutine(Func<bool> evaluate)
		{
			CancellationToken.ThrowIfCancellationRequested();

			while (!evaluate())
			{
				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}
		protected IEnumerator WhenFalseRoutine(Func<bool> evaluate)
		{
			CancellationToken.ThrowIfCancellationRequested();

			while (evaluate())
			{
				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}
		protected IEnumerator DelayRoutine(float time)
		{
			CancellationToken.ThrowIfCancellationRequested();

			// The deadline is fixed once, at the first step. Example: Time.time 10 and time 2.5
			// give endTime 12.5; the loop yields every frame and ends on the first frame where
			// Time.time is at least 12.5, usually a little later.
			float endTime = Time.time + time;

			while (Time.time < endTime)
			{
				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}
		protected IEnumerator DelayRealtimeRoutine(float time)
		{
			CancellationToken.ThrowIfCancellationRequested();

			// Same deadline scheme, but on Time.unscaledTime.
			float endTime = Time.unscaledTime + time;

			while (Time.unscaledTime < endTime)
			{
				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}
		/// <summary>
		/// Starts the thread on its first step and never joins it. Completion is found by polling
		/// IsAlive, so the routine ends on the first frame after the thread has finished, not at
		/// the moment it does.
		/// </summary>
		protected IEnumerator TaskRoutine(Action action)
		{

			// Written by the worker thread and read on the main thread only after IsAlive has
			// turned false.
			Exception exception = null;

			// Don't use unity threads; use .Net threads which are not managed in the unity callstack
			Thread thread = new Thread(() => 
				{
					try
					{
						action();
					}
					catch (Exception e)
					{
						// The exception is kept here instead of escaping the thread, so it can be
						// rethrown on the main thread and classified by BasicRoutine.
						exception = e;
					}
				});
			// action starts here and runs alongside the main thread, so state it shares with
			// main-thread code needs its own synchronisation.
			thread.Start();

			while (true)
			{
				if (thread.IsAlive)
				{
					yield return null;
				}
				else
				{
					// Rethrowing on the main thread makes the routine Faulted, or Canceled if the
					// exception is a RoutineCanceledException for this routine's token.
					if (exception != null)
						throw exception;

					yield break;
				}
			}
		}

		/// <summary>
		/// Waits with the same scan as WhenAllRoutine, then calls coroutine on the main thread with
		/// that same array and forwards every value its enumerator yields.
		/// </summary>
		protected IEnumerator ContinueWhenAllRoutine(RetroRoutine[] routines, Func<RetroRoutine[], IEnumerator> coroutine)
		{
			CancellationToken.ThrowIfCancellationRequested();

			bool routinesAllDone = true;

			while (true)
			{
				foreach (RetroRoutine antecedentRoutine in routines)
				{
					if (!antecedentRoutine.IsDone)
					{
						routinesAllDone = false;
						break;
					}
				}

				if (routinesAllDone)
				{
					break;
				}
				else
				{
					routinesAllDone = true;

					yield return null;

					CancellationToken.ThrowIfCancellationRequested();
				}
			}

			// coroutine is called only after every antecedent is done; an exception from this call
			// or from its enumerator makes this routine Faulted.
			IEnumerator routineCoroutine = coroutine(routines);

			while (routineCoroutine.MoveNext())
			{
				yield return routineCoroutine.Current;
			}
		}
		/// <summary>
		/// Typed twin of the method above, with the same steps; change the two together.
		/// </summary>
		protected IEnumerator ContinueWhenAllRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>[], IEnumerator> coroutine)
		{
			CancellationToken.ThrowIfCancellationRequested();

			bool routinesAllDone = true;

			while (true)
			{
				foreach (RetroRoutine<TAntecedentResult> antecedentRoutine in routines)
				{
					if (!antecedentRoutine.IsDone)
					{
						routinesAllDone = false;
						break;
					}
				}

				if (routinesAllDone)
				{
					break;
				}
				else
				{
					routinesAllDone = true;

					yield return null;

					CancellationToken.ThrowIfCancellationRequested();
				}
			}

			IEnumerator routineCoroutine = coroutine(routines);

			while (routineCoroutine.MoveNext())
			{
				yield return routineCoroutine.Current;
			}
		}
		/// <summary>
		/// After the same wait, task runs through TaskRoutine on a worker thread with the
		/// antecedent array, and any exception it throws faults this routine.
		/// </summary>
		protected IEnumerator ContinueTaskWhenAllRoutine(RetroRoutine[] routines, Action<RetroRoutine[]> task)
		{
			CancellationToken.ThrowIfCancellationRequested();

			bool routinesAllDone = true;

			while (true)
			{
				foreach (RetroRoutine antecedentRoutine in routines)
				{
					if (!antecedentRoutine.IsDone)
					{
						routinesAllDone = false;
						break;
					}
				}

				if (routinesAllDone)
				{
					break;
				}
				else
				{
					routinesAllDone = true;

					yield return null;

					CancellationToken.ThrowIfCancellationRequested();
				}
			}

			// The array itself is handed to the worker thread, so the task sees any edits the main
			// thread makes to it while the task is running.
			IEnumerator routineCoroutine = TaskRoutine(delegate
				{
					task(routines);
				});

			while (routineCoroutine.MoveNext())
			{
				yield return routineCoroutine.Current;
			}
		}
		/// <summary>
		/// Typed twin of the task form above.
		/// </summary>
		protected IEnumerator ContinueTaskWhenAllRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult>[] routines, Action<RetroRoutine<TAntecedentResult>[]> task)
		{
			CancellationToken.ThrowIfCancellationRequested();

			bool routinesAllDone = true;

			while (true)
			{
				foreach (RetroRoutine<TAntecedentResult> antecedentRoutine in routines)
				{
					if (!antecedentRoutine.IsDone)
					{
						routinesAllDone = false;
						break;
					}
				}

				if (routinesAllDone)
				{
					break;
				}
				else
				{
					routinesAllDone = true;

					yield return null;

					CancellationToken.ThrowIfCancellationRequested();
				}
			}

			IEnumerator routineCoroutine = TaskRoutine(delegate
				{
					task(routines);
				});

			while (routineCoroutine.MoveNext())
			{
				yield return routineCoroutine.Current;
			}
		}

		/// <summary>
		/// Scans in array order each frame. The first finished antecedent is passed to coroutine,
		/// whose enumerator is forwarded to its end before this routine finishes. Later antecedents
		/// are ignored even if they finish in the meantime.
		/// </summary>
		protected IEnumerator ContinueWhenAnyRoutine(RetroRoutine[] routines, Func<RetroRoutine, IEnumerator> coroutine)
		{
			CancellationToken.ThrowIfCancellationRequested();

			while (true)
			{
				foreach (RetroRoutine antecedentRoutine in routines)
				{
					if (antecedentRoutine.IsDone)
					{
						// Called at most once, because the yield break below leaves the loops
						// after the forwarded enumerator ends.
						IEnumerator doneCoroutine = coroutine(antecedentRoutine);

						while(doneCoroutine.MoveNext())
						{
							yield return doneCoroutine.Current;
						}

						yield break;
					}
				}

				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}
		/// <summary>
		/// Typed twin of the method above.
		/// </summary>
		protected IEnumerator ContinueWhenAnyRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>, IEnumerator> coroutine)
		{
			CancellationToken.ThrowIfCancellationRequested();

			while (true)
			{
				foreach (RetroRoutine<TAntecedentResult> antecedentRoutine in routines)
				{
					if (antecedentRoutine.IsDone)
					{
						IEnumerator routineCoroutine = coroutine(antecedentRoutine);

						while(routineCoroutine.MoveNext())
						{
							yield return routineCoroutine.Current;
						}

						yield break;
					}
				}

				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}
		/// <summary>
		/// Same scan, but task runs on a worker thread with the first finished antecedent.
		/// </summary>
		protected IEnumerator ContinueTaskWhenAnyRoutine(RetroRoutine[] routines, Action<RetroRoutine> task)
		{
			CancellationToken.ThrowIfCancellationRequested();

			while (true)
			{
				foreach (RetroRoutine antecedentRoutine in routines)
				{
					if (antecedentRoutine.IsDone)
					{
						// The delegate captures the loop variable, which C# scopes to each
						// iteration, and TaskRoutine starts it at once, so the task receives the
						// routine found in this scan.
						IEnumerator routineCoroutine = TaskRoutine(delegate
							{
								task(antecedentRoutine);
							});

						while(routineCoroutine.MoveNext())
						{
							yield return routineCoroutine.Current;
						}

						yield break;
					}
				}

				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}
		/// <summary>
		/// Typed twin of the task form above.
		/// </summary>
		protected IEnumerator ContinueTaskWhenAnyRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult>[] routines, Action<RetroRoutine<TAntecedentResult>> task)
		{
			CancellationToken.ThrowIfCancellationRequested();

			while (true)
			{
				foreach (RetroRoutine<TAntecedentResult> antecedentRoutine in routines)
				{
					if (antecedentRoutine.IsDone)
					{
						IEnumerator routineCoroutine = TaskRoutine(delegate
							{
								task(antecedentRoutine);
							});

						while(routineCoroutine.MoveNext())
						{
							yield return routineCoroutine.Current;
						}

						yield break;
					}
				}

				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
		}

		/// <summary>
		/// Waits until routine is done, then tests each flag in continuationOptions against its
		/// outcome. A skip ends this continuation with yield break, so it reports RanToCompletion
		/// and fires Successful, not Canceled.
		/// </summary>
		protected IEnumerator ContinueWithRoutine(RetroRoutine routine, Func<RetroRoutine, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions)
		{
			CancellationToken.ThrowIfCancellationRequested();

			while (!routine.IsDone)
			{
				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
			// Example: options NotOnFaulted | NotOnCanceled with a Faulted antecedent gives
			// options & NotOnFaulted equal to NotOnFaulted, so the continuation stops; a
			// RanToCompletion antecedent falls through and runs coroutine. Running cannot reach
			// here, because the loop above waits for IsDone.
			switch(routine.Status)
			{
				case RoutineStatus.Canceled:
					if ((continuationOptions & RoutineContinuationOptions.NotOnCanceled) == RoutineContinuationOptions.NotOnCanceled)
						yield break;
				break;

				case RoutineStatus.Faulted:
					if ((continuationOptions & RoutineContinuationOptions.NotOnFaulted) == RoutineContinuationOptions.NotOnFaulted)
						yield break;
				break;

				case RoutineStatus.RanToCompletion:
					if ((continuationOptions & RoutineContinuationOptions.NotOnRanToCompletion) == RoutineContinuationOptions.NotOnRanToCompletion)
						yield break;
				break;
			}

			// coroutine receives the antecedent itself, so it can read its Status and Exception.
			IEnumerator routineCorouintine = coroutine(routine);

			while(routineCorouintine.MoveNext())
			{
				yield return routineCorouintine.Current;
			}
		}
		/// <summary>
		/// Typed twin of the method above, with the same option test.
		/// </summary>
		protected IEnumerator ContinueWithRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult> routine, Func<RetroRoutine<TAntecedentResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions)
		{
			CancellationToken.ThrowIfCancellationRequested();
 
			while (!routine.IsDone)
			{
				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
			switch(routine.Status)
			{
				case RoutineStatus.Canceled:
					if ((continuationOptions & RoutineContinuationOptions.NotOnCanceled) == RoutineContinuationOptions.NotOnCanceled)
						yield break;
				break;

				case RoutineStatus.Faulted:
					if ((continuationOptions & RoutineContinuationOptions.NotOnFaulted) == RoutineContinuationOptions.NotOnFaulted)
						yield break;
				break;

				case RoutineStatus.RanToCompletion:
					if ((continuationOptions & RoutineContinuationOptions.NotOnRanToCompletion) == RoutineContinuationOptions.NotOnRanToCompletion)
						yield break;
				break;
			}

			IEnumerator routineCorouintine = coroutine(routine);

			while(routineCorouintine.MoveNext())
			{
				yield return routineCorouintine.Current;
			}
		}
		/// <summary>
		/// Applies the same option test, then runs task on a worker thread with the antecedent; an
		/// exception from task faults the continuation.
		/// </summary>
		protected IEnumerator ContinueWithTaskRoutine(RetroRoutine routine, Action<RetroRoutine> task, RoutineContinuationOptions continuationOptions)
		{
			CancellationToken.ThrowIfCancellationRequested();
 
			while (!routine.IsDone)
			{
				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
			switch(routine.Status)
			{
				case RoutineStatus.Canceled:
					if ((continuationOptions & RoutineContinuationOptions.NotOnCanceled) == RoutineContinuationOptions.NotOnCanceled)
						yield break;
				break;

				case RoutineStatus.Faulted:
					if ((continuationOptions & RoutineContinuationOptions.NotOnFaulted) == RoutineContinuationOptions.NotOnFaulted)
						yield break;
				break;

				case RoutineStatus.RanToCompletion:
					if ((continuationOptions & RoutineContinuationOptions.NotOnRanToCompletion) == RoutineContinuationOptions.NotOnRanToCompletion)
						yield break;
				break;
			}

			IEnumerator routineCorouintine = TaskRoutine(delegate
				{
					task(routine);
				});

			while(routineCorouintine.MoveNext())
			{
				yield return routineCorouintine.Current;
			}
		}
		/// <summary>
		/// Typed twin of the task continuation above.
		/// </summary>
		protected IEnumerator ContinueWithTaskRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult> routine, Action<RetroRoutine<TAntecedentResult>> task, RoutineContinuationOptions continuationOptions)
		{
			CancellationToken.ThrowIfCancellationRequested();
 
			while (!routine.IsDone)
			{
				yield return null;

				CancellationToken.ThrowIfCancellationRequested();
			}
			switch(routine.Status)
			{
				case RoutineStatus.Canceled:
					if ((continuationOptions & RoutineContinuationOptions.NotOnCanceled) == RoutineContinuationOptions.NotOnCanceled)
						yield break;
				break;

				case RoutineStatus.Faulted:
					if ((continuationOptions & RoutineContinuationOptions.NotOnFaulted) == RoutineContinuationOptions.NotOnFaulted)
						yield break;
				break;

				case RoutineStatus.RanToCompletion:
					if ((continuationOptions & RoutineContinuationOptions.NotOnRanToCompletion) == RoutineContinuationOptions.NotOnRanToCompletion)
						yield break;
				break;
			}

			IEnumerator routineCorouintine = TaskRoutine(delegate
				{
					task(routine);
				});

			while(routineCorouintine.MoveNext())
			{
				yield return routineCorouintine.Current;
			}
		}
	}
}
