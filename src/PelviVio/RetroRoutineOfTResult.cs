/*
 * Wraps a coroutine or a function run on a worker thread in a routine that produces a typed
 * result, and offers continuation helpers that chain routines or combine several of them. Static
 * factories build a Running routine through Basic and hand a coroutine to the base
 * InitializeCoroutine; the thread-based variants wrap their function in TaskRoutine, which polls a
 * worker thread once per frame. BasicRoutine steps the wrapped coroutine and treats the first
 * yielded value of type TResult as the result. It turns exceptions into Canceled or Faulted by
 * comparing cancellation tokens. Status, Exception and Result are settled before the matching
 * event and then Completed are raised.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelviVio
{
    public class RetroRoutine<TResult> : RetroRoutine
    {
        /// <summary>
        /// Written only on BasicRoutine's yield path. It stays default(TResult) when the coroutine
        /// runs out without yielding a TResult, and that includes a continuation skipped by its
        /// options.
        /// </summary>
        private TResult _result;
        
        /// <summary>
        /// Backing delegates for the four events below, protected so subclasses can raise them too.
        /// BasicRoutine invokes each one right after the matching base-class handler, and it
        /// invokes the status-specific pair before the Completed pair.
        /// </summary>
        protected RoutineHandler<TResult> CompletedResultHandler;
        protected RoutineHandler<TResult> CanceledResultHandler;
        protected RoutineHandler<TResult> SuccessfulResultHandler;
        protected RoutineHandler<TResult> FaultedResultHandler;

        public RetroRoutine()
        {
        }

        /// <summary>
        /// Raised after the status-specific event, once Status and Exception are final, whichever
        /// way BasicRoutine ends the routine.
        /// </summary>
        public event RoutineHandler<TResult> Completed
        {
            add
            {
                this.CompletedResultHandler += value;
            }

            remove
            {
                this.CompletedResultHandler -= value;
            }
        }

        /// <summary>
        /// Raised only when the caught RoutineCanceledException carries this routine's own
        /// CancellationToken. A cancellation carrying any other token raises Faulted instead.
        /// </summary>
        public event RoutineHandler<TResult> Canceled
        {
            add
            {
                this.CanceledResultHandler += value;
            }

            remove
            {
                this.CanceledResultHandler -= value;
            }
        }

        /// <summary>
        /// Raised both when the coroutine runs out and when it yields a TResult. In the second case
        /// Result is already set when subscribers run.
        /// </summary>
        public event RoutineHandler<TResult> Successful
        {
            add
            {
                this.SuccessfulResultHandler += value;
            }

            remove
            {
                this.SuccessfulResultHandler -= value;
            }
        }

        /// <summary>
        /// Raised for any exception other than a RoutineCanceledException. It is also raised for a
        /// RoutineCanceledException whose token differs from this routine's.
        /// </summary>
        public event RoutineHandler<TResult> Faulted
        {
            add
            {
                this.FaultedResultHandler += value;
            }

            remove
            {
                this.FaultedResultHandler -= value;
            }
        }

        /// <summary>
        /// A stored Exception wins over the value. After a cancel this throws the
        /// RoutineCanceledException, and after a fault it throws the original exception. While the
        /// routine is still running it returns default(TResult), because Basic clears Exception and
        /// _result has not been written yet.
        /// </summary>
        public TResult Result
        {
            get
            {
                if (this.Exception != null)
                {
                    throw this.Exception;
                }

                return this._result;
            }

            // Protected so that only the routine itself can publish a result. Here only
            // BasicRoutine sets it, just before raising Successful.
            protected set
            {
                this._result = value;
            }
        }

        /// <summary>
        /// Shared setup for every factory. The new routine starts Running with no Exception and the
        /// given token. Each caller then hands a coroutine to InitializeCoroutine, so the returned
        /// routine already has its work attached.
        /// </summary>
        private static RetroRoutine<TResult> Basic(UnityEngine.MonoBehaviour monoBehaviour, RoutineCancellationToken cancellationToken)
        {
            return new RetroRoutine<TResult>
            {
                MonoBehaviour = monoBehaviour,
                Exception = null,
                Status = RoutineStatus.Running,
                CancellationToken = cancellationToken
            };
        }

        /// <summary>
        /// Overloads without a token pass RoutineCancellationToken.None, and the other factories
        /// below follow the same pattern.
        /// </summary>
        public static RetroRoutine<TResult> StartResult(UnityEngine.MonoBehaviour monoBehaviour, IEnumerator coroutine)
        {
            return StartResult(monoBehaviour, coroutine, RoutineCancellationToken.None);
        }

        /// <summary>
        /// The coroutine supplies the result by yielding it. For example, with TResult int, yields
        /// of null, null and 42 give two frame waits and then Result 42. Code after the yield of 42
        /// is never reached.
        /// </summary>
        public static RetroRoutine<TResult> StartResult(UnityEngine.MonoBehaviour monoBehaviour, IEnumerator coroutine, RoutineCancellationToken cancellationToken)
        {
            var routine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            routine.InitializeCoroutine(coroutine);

            return routine;
        }

        /// <summary>
        /// func runs on a separate thread created by TaskRoutine, not on the thread that steps the
        /// coroutine. Its return value becomes Result.
        /// </summary>
        public static RetroRoutine<TResult> TaskResult(UnityEngine.MonoBehaviour monoBehaviour, Func<TResult> func)
        {
            return TaskResult(monoBehaviour, func, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> TaskResult(UnityEngine.MonoBehaviour monoBehaviour, Func<TResult> func, RoutineCancellationToken cancellationToken)
        {
            var routine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            routine.InitializeCoroutine(routine.TaskRoutine(func));

            return routine;
        }

        /// <summary>
        /// ContinueWithRoutine comes from the base class. The continuation gets its own token
        /// rather than the antecedent's, and it runs on the given monoBehaviour, which need not be
        /// the one the antecedent uses.
        /// </summary>
        public static RetroRoutine<TResult> ContinueWithResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine routine, Func<RetroRoutine, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWithRoutine(routine, coroutine, continuationOptions));

            return continuedRoutine;
        }

        /// <summary>
        /// Typed antecedent variant, so the callback can read the antecedent's Result.
        /// </summary>
        public static RetroRoutine<TResult> ContinueWithResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult> routine, Func<RetroRoutine<TAntecedentResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWithRoutine(routine, coroutine, continuationOptions));

            return continuedRoutine;
        }
 
        /// <summary>
        /// The task's return value becomes this routine's Result. ContinueWithTaskRoutine below
        /// decides, from continuationOptions and the antecedent's final Status, whether task runs
        /// at all.
        /// </summary>
        public static RetroRoutine<TResult> ContinueWithTaskResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine routine, Func<RetroRoutine, TResult> task, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWithTaskRoutine(routine, task, continuationOptions));

            return continuedRoutine;
        }

        public static RetroRoutine<TResult> ContinueWithTaskResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult> routine, Func<RetroRoutine<TAntecedentResult>, TResult> task, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWithTaskRoutine(routine, task, continuationOptions));

            return continuedRoutine;
        }
        
        /// <summary>
        /// Waits for every routine in the array through the base ContinueWhenAllRoutine, then runs
        /// the coroutine with the whole array.
        /// </summary>
        public static RetroRoutine<TResult> ContinueWhenAllResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine[], IEnumerator> coroutine)
        {
            return RetroRoutine<TResult>.ContinueWhenAllResult(monoBehaviour, routines, coroutine, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> ContinueWhenAllResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine[], IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWhenAllRoutine(routines, coroutine));

            return continuedRoutine;
        }

        public static RetroRoutine<TResult> ContinueWhenAllResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>[], IEnumerator> coroutine)
        {
            return RetroRoutine<TResult>.ContinueWhenAllResult<TAntecedentResult>(monoBehaviour, routines, coroutine, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> ContinueWhenAllResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>[], IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWhenAllRoutine(routines, coroutine));

            return continuedRoutine;
        }

        /// <summary>
        /// Like ContinueWhenAllResult, but the final step is a function run on a worker thread. Its
        /// return value becomes Result.
        /// </summary>
        public static RetroRoutine<TResult> ContinueTaskWhenAllResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine[], TResult> task)
        {
            return ContinueTaskWhenAllResult(monoBehaviour, routines, task, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> ContinueTaskWhenAllResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine[], TResult> task, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueTaskWhenAllRoutine(routines, task));

            return continuedRoutine;
        }

        public static RetroRoutine<TResult> ContinueTaskWhenAllResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>[], TResult> task)
        {
            return ContinueTaskWhenAllResult<TAntecedentResult>(monoBehaviour, routines, task, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> ContinueTaskWhenAllResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>[], TResult> task, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueTaskWhenAllRoutine(routines, task));

            return continuedRoutine;
        }
        
        /// <summary>
        /// The callback receives a single routine, the one ContinueWhenAnyRoutine found done,
        /// rather than the array.
        /// </summary>
        public static RetroRoutine<TResult> ContinueWhenAnyResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine, IEnumerator> coroutine)
        {
            return RetroRoutine<TResult>.ContinueWhenAnyResult(monoBehaviour, routines, coroutine, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> ContinueWhenAnyResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWhenAnyRoutine(routines, coroutine));

            return continuedRoutine;
        }

        public static RetroRoutine<TResult> ContinueWhenAnyResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>, IEnumerator> coroutine)
        {
            return RetroRoutine<TResult>.ContinueWhenAnyResult<TAntecedentResult>(monoBehaviour, routines, coroutine, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> ContinueWhenAnyResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueWhenAnyRoutine(routines, coroutine));

            return continuedRoutine;
        }
        
        /// <summary>
        /// The task receives the first done routine in array order. See ContinueTaskWhenAnyRoutine
        /// for how that routine is picked.
        /// </summary>
        public static RetroRoutine<TResult> ContinueTaskWhenAnyResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine, TResult> task)
        {
            return ContinueTaskWhenAnyResult(monoBehaviour, routines, task, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> ContinueTaskWhenAnyResult(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine[] routines, Func<RetroRoutine, TResult> task, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueTaskWhenAnyRoutine(routines, task));

            return continuedRoutine;
        }

        public static RetroRoutine<TResult> ContinueTaskWhenAnyResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>, TResult> task)
        {
            return ContinueTaskWhenAnyResult<TAntecedentResult>(monoBehaviour, routines, task, RoutineCancellationToken.None);
        }

        public static RetroRoutine<TResult> ContinueTaskWhenAnyResult<TAntecedentResult>(UnityEngine.MonoBehaviour monoBehaviour, RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>, TResult> task, RoutineCancellationToken cancellationToken)
        {
            var continuedRoutine = RetroRoutine<TResult>.Basic(monoBehaviour, cancellationToken);

            continuedRoutine.InitializeCoroutine(continuedRoutine.ContinueTaskWhenAnyRoutine(routines, task));

            return continuedRoutine;
        }
        
        /// <summary>
        /// Runs on this routine's MonoBehaviour with no options and RoutineCancellationToken.None.
        /// It returns a plain RetroRoutine, so the continuation carries no typed result. The
        /// overloads below fill in defaults for whatever is not passed.
        /// </summary>
        public RetroRoutine ContinueWith(Func<RetroRoutine<TResult>, IEnumerator> coroutine)
        {
            return RetroRoutine.ContinueWith(this.MonoBehaviour, this, coroutine, RoutineContinuationOptions.None, RoutineCancellationToken.None);
        }

        public RetroRoutine ContinueWith(Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine.ContinueWith(this.MonoBehaviour, this, coroutine, RoutineContinuationOptions.None, cancellationToken);
        }

        public RetroRoutine ContinueWith(Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions)
        {
            return RetroRoutine.ContinueWith(this.MonoBehaviour, this, coroutine, continuationOptions, RoutineCancellationToken.None);
        }

        public RetroRoutine ContinueWith(Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine.ContinueWith(this.MonoBehaviour, this, coroutine, continuationOptions, cancellationToken);
        }

        /// <summary>
        /// Overloads that take a MonoBehaviour run the continuation on it instead of this routine's
        /// own.
        /// </summary>
        public RetroRoutine ContinueWith(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, IEnumerator> coroutine)
        {
            return RetroRoutine.ContinueWith(monoBehaviour, this, coroutine, RoutineContinuationOptions.None, RoutineCancellationToken.None);
        }

        public RetroRoutine ContinueWith(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine.ContinueWith(monoBehaviour, this, coroutine, RoutineContinuationOptions.None, cancellationToken);
        }

        public RetroRoutine ContinueWith(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions)
        {
            return RetroRoutine.ContinueWith(monoBehaviour, this, coroutine, continuationOptions, RoutineCancellationToken.None);
        }

        public RetroRoutine ContinueWith(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine.ContinueWith(monoBehaviour, this, coroutine, continuationOptions, cancellationToken);
        }

        /// <summary>
        /// TNewResult is the type of the continuation's own Result. The callback receives this
        /// routine typed as RetroRoutine&lt;TResult&gt;, so it can read Result, which throws if
        /// this routine ended Canceled or Faulted.
        /// </summary>
        public RetroRoutine<TNewResult> ContinueWith<TNewResult>(Func<RetroRoutine<TResult>, IEnumerator> coroutine)
        {
            return RetroRoutine<TNewResult>.ContinueWithResult<TResult>(this.MonoBehaviour, this, coroutine, RoutineContinuationOptions.None, RoutineCancellationToken.None);
        }

        public RetroRoutine<TNewResult> ContinueWith<TNewResult>(Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine<TNewResult>.ContinueWithResult<TResult>(this.MonoBehaviour, this, coroutine, RoutineContinuationOptions.None, cancellationToken);
        }

        public RetroRoutine<TNewResult> ContinueWith<TNewResult>(Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions)
        {
            return RetroRoutine<TNewResult>.ContinueWithResult<TResult>(this.MonoBehaviour, this, coroutine, continuationOptions, RoutineCancellationToken.None);
        }

        public RetroRoutine<TNewResult> ContinueWith<TNewResult>(Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine<TNewResult>.ContinueWithResult<TResult>(this.MonoBehaviour, this, coroutine, continuationOptions, cancellationToken);
        }

        public RetroRoutine<TNewResult> ContinueWith<TNewResult>(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, IEnumerator> coroutine)
        {
            return RetroRoutine<TNewResult>.ContinueWithResult<TResult>(monoBehaviour, this, coroutine, RoutineContinuationOptions.None, RoutineCancellationToken.None);
        }

        public RetroRoutine<TNewResult> ContinueWith<TNewResult>(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine<TNewResult>.ContinueWithResult<TResult>(monoBehaviour, this, coroutine, RoutineContinuationOptions.None, cancellationToken);
        }

        public RetroRoutine<TNewResult> ContinueWith<TNewResult>(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions)
        {
            return RetroRoutine<TNewResult>.ContinueWithResult<TResult>(monoBehaviour, this, coroutine, continuationOptions, RoutineCancellationToken.None);
        }

        public RetroRoutine<TNewResult> ContinueWith<TNewResult>(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, IEnumerator> coroutine, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine<TNewResult>.ContinueWithResult<TResult>(monoBehaviour, this, coroutine, continuationOptions, cancellationToken);
        }

        /// <summary>
        /// After this routine is done, task runs on a worker thread and its return value becomes
        /// the new routine's Result. For example, with r.Result equal to 21, r.ContinueWithTask(x
        /// =&gt; x.Result * 2) yields 42.
        /// </summary>
        public RetroRoutine<TNewResult> ContinueWithTask<TNewResult>(Func<RetroRoutine<TResult>, TNewResult> task)
        {
            return RetroRoutine<TNewResult>.ContinueWithTaskResult<TResult>(this.MonoBehaviour, this, task, RoutineContinuationOptions.None, RoutineCancellationToken.None);
        }

        public RetroRoutine<TNewResult> ContinueWithTask<TNewResult>(Func<RetroRoutine<TResult>, TNewResult> task, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine<TNewResult>.ContinueWithTaskResult<TResult>(this.MonoBehaviour, this, task, RoutineContinuationOptions.None, cancellationToken);
        }

        public RetroRoutine<TNewResult> ContinueWithTask<TNewResult>(Func<RetroRoutine<TResult>, TNewResult> task, RoutineContinuationOptions continuationOptions)
        {
            return RetroRoutine<TNewResult>.ContinueWithTaskResult<TResult>(this.MonoBehaviour, this, task, continuationOptions, RoutineCancellationToken.None);
        }

        public RetroRoutine<TNewResult> ContinueWithTask<TNewResult>(Func<RetroRoutine<TResult>, TNewResult> task, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine<TNewResult>.ContinueWithTaskResult<TResult>(this.MonoBehaviour, this, task, continuationOptions, cancellationToken);
        }

        public RetroRoutine<TNewResult> ContinueWithTask<TNewResult>(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, TNewResult> task)
        {
            return RetroRoutine<TNewResult>.ContinueWithTaskResult<TResult>(monoBehaviour, this, task, RoutineContinuationOptions.None, RoutineCancellationToken.None);
        }

        public RetroRoutine<TNewResult> ContinueWithTask<TNewResult>(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, TNewResult> task, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine<TNewResult>.ContinueWithTaskResult<TResult>(monoBehaviour, this, task, RoutineContinuationOptions.None, cancellationToken);
        }

        public RetroRoutine<TNewResult> ContinueWithTask<TNewResult>(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, TNewResult> task, RoutineContinuationOptions continuationOptions)
        {
            return RetroRoutine<TNewResult>.ContinueWithTaskResult<TResult>(monoBehaviour, this, task, continuationOptions, RoutineCancellationToken.None);
        }

        public RetroRoutine<TNewResult> ContinueWithTask<TNewResult>(UnityEngine.MonoBehaviour monoBehaviour, Func<RetroRoutine<TResult>, TNewResult> task, RoutineContinuationOptions continuationOptions, RoutineCancellationToken cancellationToken)
        {
            return RetroRoutine<TNewResult>.ContinueWithTaskResult<TResult>(monoBehaviour, this, task, continuationOptions, cancellationToken);
        }

        /// <summary>
        /// Runs func once and polls its thread once per frame. result and threadException are
        /// shared with the thread through the lambda's closure and are read only after IsAlive
        /// turns false. No token check happens here, so once the thread has started the routine
        /// waits for func to return.
        /// </summary>
        private IEnumerator TaskRoutine(Func<TResult> func)
        {
            Exception threadException = null;
            TResult result = default(TResult);

            Thread taskThread = new Thread(() =>
            {
                try
                {
                    result = func();
                }
                catch (Exception exception)
                {
                    threadException = exception;
                }
            });
            
            // Calling TaskRoutine only creates the iterator. The thread starts on the first
            // MoveNext, so a factory that wraps func starts no thread until the routine is first
            // stepped.
            taskThread.Start();

            // The loop ends after the result is yielded; BasicRoutine stops at a yielded TResult,
            // and a null result ends the coroutine, which also completes it with a null Result.
            while (true)
            {
                // While func is still running, this yields a plain frame wait. BasicRoutine passes
                // the null upward because null never matches TResult.
                if (taskThread.IsAlive)
                {
                    yield return null;
                }
                else
                {
                    if (threadException != null)
                    {
                        // Thrown from the coroutine step, so BasicRoutine's catch records it. A
                        // RoutineCanceledException thrown inside func is judged by its token like
                        // any other, and any other exception makes the routine Faulted.
                        throw threadException;
                    }
                    else
                    {
                        // If TResult is a reference type and func returned null, the "is TResult"
                        // test in BasicRoutine fails, so the null is passed on as a plain frame
                        // yield and the break below then ends the coroutine.
                        yield return result;
                        yield break;
                    }
                }
            }
        }

        /// <summary>
        /// Steps the coroutine by hand, one MoveNext per resumption, so each step can be wrapped in
        /// try/catch. C# does not allow a yield return inside a try that has a catch. Every path
        /// that leaves the loop sets Status first, then raises the status event, then Completed.
        /// </summary>
        protected override IEnumerator BasicRoutine(IEnumerator coroutine)
        {
            while (true)
            {
                try
                {
                    // Only this call and the end-of-coroutine handlers sit in the try. The TResult
                    // test and the upward yield below run outside it, so handlers raised on the
                    // result path are not caught here.
                    if (!coroutine.MoveNext())
                    {
                        // Set before any handler runs. The general catch below relies on this to
                        // tell a throwing handler apart from a failing coroutine.
                        this.Status = RoutineStatus.RanToCompletion;

                        if (this.SuccessfulHandler != null)
                        {
                            this.SuccessfulHandler(this);
                        }

                        if (this.SuccessfulResultHandler != null)
                        {
                            this.SuccessfulResultHandler(this);
                        }

                        if (this.CompletedHandler != null)
                        {
                            this.CompletedHandler(this);
                        }

                        if (this.CompletedResultHandler != null)
                        {
                            this.CompletedResultHandler(this);
                        }

                        break;
                    }
                }
                catch (RoutineCanceledException exception)
                {
                    // Stored on both branches, so Result rethrows this exception whether the
                    // routine ends Canceled or Faulted.
                    this.Exception = exception;

                    // Only a cancellation raised with this routine's own token counts as canceled.
                    // A RoutineCanceledException carrying any other token ends the routine as
                    // Faulted, and neither branch logs it.
                    if (exception.Token == this.CancellationToken)
                    {
                        this.Status = RoutineStatus.Canceled;

                        if (this.CanceledHandler != null)
                        {
                            this.CanceledHandler(this);
                        }

                        if (this.CanceledResultHandler != null)
                        {
                            this.CanceledResultHandler(this);
                        }
                    }
                    else
                    {
                        this.Status = RoutineStatus.Faulted;

                        if (this.FaultedHandler != null)
                        {
                            this.FaultedHandler(this);
                        }

                        if (this.FaultedResultHandler != null)
                        {
                            this.FaultedResultHandler(this);
                        }
                    }

                    if (this.CompletedHandler != null)
                    {
                        this.CompletedHandler(this);
                    }

                    if (this.CompletedResultHandler != null)
                    {
                        this.CompletedResultHandler(this);
                    }

                    break;
                }
                catch (Exception exception)
                {
                    // A Successful or Completed handler that throws after a normal end reaches the
                    // engine, as on the result path, and does not make the routine Faulted.
                    if (this.Status == RoutineStatus.RanToCompletion)
                    {
                        throw;
                    }

                    // Written to the Unity console before any handler runs. The
                    // RoutineCanceledException branch above logs nothing.
                    UnityEngine.Debug.LogError(exception);

                    // Status and Exception are both set before the handlers, so Faulted
                    // subscribers can read the failure from the routine they receive.
                    this.Status = RoutineStatus.Faulted;

                    this.Exception = exception;

                    if (this.FaultedHandler != null)
                    {
                        this.FaultedHandler(this);
                    }

                    if (this.FaultedResultHandler != null)
                    {
                        this.FaultedResultHandler(this);
                    }

                    if (this.CompletedHandler != null)
                    {
                        this.CompletedHandler(this);
                    }

                    if (this.CompletedResultHandler != null)
                    {
                        this.CompletedResultHandler(this);
                    }

                    break;
                }

                // Reached only after a step that produced a value without throwing.
                object yieldObject = coroutine.Current;

                // This type test decides completion. null never matches, so yield return null
                // always means wait a frame. If TResult is object, any non-null yield, such as a
                // WaitForSeconds, matches and becomes the result. With TResult string, yielding
                // "done" ends the routine.
                if (yieldObject is TResult)
                {
                    this.Status = RoutineStatus.RanToCompletion;

                    // Set before the handlers so that Successful and Completed subscribers can
                    // read it.
                    this.Result = (TResult)yieldObject;

                    if (this.SuccessfulHandler != null)
                    {
                        this.SuccessfulHandler(this);
                    }

                    if (this.SuccessfulResultHandler != null)
                    {
                        this.SuccessfulResultHandler(this);
                    }

                    if (this.CompletedHandler != null)
                    {
                        this.CompletedHandler(this);
                    }

                    if (this.CompletedResultHandler != null)
                    {
                        this.CompletedResultHandler(this);
                    }

                    // The wrapped coroutine is left suspended at its result and is never stepped
                    // again.
                    break;
                }
                else
                {
                    // Passed upward unchanged, so the wrapped coroutine's own waits still apply to
                    // whatever steps this iterator.
                    yield return coroutine.Current;
                }
            }
        }

        /// <summary>
        /// Checks the token at the start and after each waited frame, and polls IsDone on every
        /// antecedent once per frame. It then runs task on a worker thread through TaskRoutine,
        /// passing the whole array. An empty array counts as all done, so task runs on the first
        /// step. No filtering by Status happens, so task receives antecedents however they ended.
        /// </summary>
        protected IEnumerator ContinueTaskWhenAllRoutine(RetroRoutine[] routines, Func<RetroRoutine[], TResult> task)
        {
            this.CancellationToken.ThrowIfCancellationRequested();

            while (true)
            {
                bool routinesAllDone = true;

                foreach (var routine in routines)
                {
                    if (!routine.IsDone)
                    {
                        routinesAllDone = false;
                    }
                }

                if (routinesAllDone)
                {
                    break;
                }

                yield return null;

                // Checked after the frame wait, so a cancel requested during a frame is seen on
                // the next step, before IsDone is polled again.
                this.CancellationToken.ThrowIfCancellationRequested();
            }

            // The worker thread starts only when this iterator is stepped in the loop below, on
            // the same step on which all antecedents are first seen done.
            var coroutine = TaskRoutine(() => task(routines));

            // Forwarding every yield, the result included, lets BasicRoutine recognise the TResult
            // and finish this routine.
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }

        /// <summary>
        /// Same flow as the untyped version, but task receives the typed array, so it can read each
        /// antecedent's Result.
        /// </summary>
        protected IEnumerator ContinueTaskWhenAllRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>[], TResult> task)
        {
            this.CancellationToken.ThrowIfCancellationRequested();

            while (true)
            {
                bool routinesAllDone = true;

                foreach (var routine in routines)
                {
                    if (!routine.IsDone)
                    {
                        routinesAllDone = false;
                    }
                }

                if (routinesAllDone)
                {
                    break;
                }

                yield return null;

                this.CancellationToken.ThrowIfCancellationRequested();
            }

            var coroutine = TaskRoutine(() => task(routines));

            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }

        /// <summary>
        /// Picks the first done routine in array order, not the first one to finish. For example,
        /// with the array [a, b], if both finish between two polls, task gets a. With an empty
        /// array no routine is ever done, so this waits frame after frame until the token is
        /// canceled.
        /// </summary>
        protected IEnumerator ContinueTaskWhenAnyRoutine(RetroRoutine[] routines, Func<RetroRoutine, TResult> task)
        {
            this.CancellationToken.ThrowIfCancellationRequested();

            RetroRoutine doneRoutine;

            while (true)
            {
                bool anyRoutineDone = false;
                doneRoutine = null;

                foreach (var routine in routines)
                {
                    if (routine.IsDone)
                    {
                        doneRoutine = routine;
                        anyRoutineDone = true;
                        break;
                    }
                }

                if (anyRoutineDone)
                {
                    break;
                }

                yield return null;

                this.CancellationToken.ThrowIfCancellationRequested();
            }

            // doneRoutine no longer changes once the loop has ended, so the worker thread sees the
            // routine that was chosen.
            var coroutine = TaskRoutine(() => task(doneRoutine));

            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }

        /// <summary>
        /// Typed twin of the method above. The chosen antecedent reaches task as
        /// RetroRoutine&lt;TAntecedentResult&gt;.
        /// </summary>
        protected IEnumerator ContinueTaskWhenAnyRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult>[] routines, Func<RetroRoutine<TAntecedentResult>, TResult> task)
        {
            this.CancellationToken.ThrowIfCancellationRequested();

            RetroRoutine<TAntecedentResult> doneRoutine;

            while (true)
            {
                bool anyRoutineDone = false;
                doneRoutine = null;

                foreach (var routine in routines)
                {
                    if (routine.IsDone)
                    {
                        doneRoutine = routine;
                        anyRoutineDone = true;
                        break;
                    }
                }

                if (anyRoutineDone)
                {
                    break;
                }

                yield return null;

                this.CancellationToken.ThrowIfCancellationRequested();
            }

            var coroutine = TaskRoutine(() => task(doneRoutine));

            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }

        /// <summary>
        /// Waits for the antecedent, then applies continuationOptions. A matching NotOn flag ends
        /// the iterator with yield break, which BasicRoutine treats as a normal end. The
        /// continuation then becomes RanToCompletion with Result left at default(TResult), not
        /// Canceled. For example, with NotOnFaulted and a faulted antecedent, the continuation
        /// raises Successful with Result 0 when TResult is int.
        /// </summary>
        protected IEnumerator ContinueWithTaskRoutine(RetroRoutine routine, Func<RetroRoutine, TResult> task, RoutineContinuationOptions continuationOptions)
        {
            this.CancellationToken.ThrowIfCancellationRequested();

            while (!routine.IsDone)
            {
                yield return null;

                this.CancellationToken.ThrowIfCancellationRequested();
            }

            // Flags are tested by masking, so several NotOn flags can be combined. Each check
            // pairs one final Status with one flag, and with options None task runs whatever the
            // outcome.
            if (routine.Status == RoutineStatus.Canceled
                && (continuationOptions & RoutineContinuationOptions.NotOnCanceled) == RoutineContinuationOptions.NotOnCanceled)
            {
                yield break;
            }

            if (routine.Status == RoutineStatus.Faulted
                && (continuationOptions & RoutineContinuationOptions.NotOnFaulted) == RoutineContinuationOptions.NotOnFaulted)
            {
                yield break;
            }

            if (routine.Status == RoutineStatus.RanToCompletion
                && (continuationOptions & RoutineContinuationOptions.NotOnRanToCompletion) == RoutineContinuationOptions.NotOnRanToCompletion)
            {
                yield break;
            }

            var coroutine = TaskRoutine(() => task(routine));

            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }

        /// <summary>
        /// Typed twin of the method above, so task can read the antecedent's Result.
        /// </summary>
        protected IEnumerator ContinueWithTaskRoutine<TAntecedentResult>(RetroRoutine<TAntecedentResult> routine, Func<RetroRoutine<TAntecedentResult>, TResult> task, RoutineContinuationOptions continuationOptions)
        {
            this.CancellationToken.ThrowIfCancellationRequested();

            while (!routine.IsDone)
            {
                yield return null;

                this.CancellationToken.ThrowIfCancellationRequested();
            }

            if (routine.Status == RoutineStatus.Canceled
                && (continuationOptions & RoutineContinuationOptions.NotOnCanceled) == RoutineContinuationOptions.NotOnCanceled)
            {
                yield break;
            }

            if (routine.Status == RoutineStatus.Faulted
                && (continuationOptions & RoutineContinuationOptions.NotOnFaulted) == RoutineContinuationOptions.NotOnFaulted)
            {
                yield break;
            }

            if (routine.Status == RoutineStatus.RanToCompletion
                && (continuationOptions & RoutineContinuationOptions.NotOnRanToCompletion) == RoutineContinuationOptions.NotOnRanToCompletion)
            {
                yield break;
            }

            // If the antecedent failed, reading routine.Result inside task rethrows its Exception
            // on the worker thread. TaskRoutine carries that exception back, so this routine ends
            // Faulted, or Canceled when the exception is a RoutineCanceledException holding this
            // routine's token.
            var coroutine = TaskRoutine(() => task(routine));

            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
    }
}
