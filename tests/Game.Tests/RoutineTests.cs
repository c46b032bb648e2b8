/*
 * Tests the PelviVio routine types. RetroRoutine runs an IEnumerator on a MonoBehaviour one step
 * per Host.Frame, ends RanToCompletion, Faulted or Canceled, raises its events, and builds Delay,
 * WhenAll, WhenAny and ContinueWith on top of this. RoutineCancellationSource tokens cancel
 * routines, also through linked sources. SimpleRoutine keeps one routine in a field and cancels
 * the one it replaces, and RoutineMachine cancels its routines on Reset. Each test gets a fresh
 * scene from the constructor, and time moves only when Host.Frame is called.
 */
namespace Game.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PelviVio;
    using UnityEngine;
    using Xunit;
    using Assert = Xunit.Assert;
    using O = PelviVio.RoutineContinuationOptions;

    /// <summary>
    /// Empty behaviour that serves only as the host the routines run on.
    /// </summary>
    public class RoutineHost : MonoBehaviour { }

    public class RoutineTests : IDisposable
    {
        MonoBehaviour host;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a reset Host,
        /// silenced output and its own host object.
        /// </summary>
        public RoutineTests()
        {
            Host.Reset();
            Host.Output = _ => { };
            Host.RegisterScene("Test", () => { host = new GameObject("Host").AddComponent<RoutineHost>(); });
            Host.LoadScene("Test");
        }

        /// <summary>
        /// Puts the frame length back after the Delay test sets it to 0.25 s.
        /// </summary>
        public void Dispose() { Host.FrameTime = 0.05f; }

        static IEnumerator Frames(int n) { for (int i = 0; i < n; i++) yield return null; }
        /// <summary>
        /// Throws on its second step, after one yield.
        /// </summary>
        static IEnumerator Fail() { yield return null; throw new InvalidOperationException("boom"); }
        /// <summary>
        /// Runs until the token is cancelled. The check comes after each yield, so a cancel shows
        /// on the next step.
        /// </summary>
        static IEnumerator Watch(RoutineCancellationToken token) { while (true) { yield return null; token.ThrowIfCancellationRequested(); } }
        /// <summary>
        /// The null is skipped and 42 is the first result; the throw after it shows that the typed
        /// routine stops there.
        /// </summary>
        static IEnumerator Yield42() { yield return null; yield return 42; throw new InvalidOperationException("never"); }
        /// <summary>
        /// Runs the action on its first step and ends at once.
        /// </summary>
        static IEnumerator Do(Action action) { action(); yield break; }

        /// <summary>
        /// Pumps up to 200 frames, sleeping 2 ms before each, until the condition holds.
        /// </summary>
        void RunUntil(Func<bool> until) { for (int i = 0; i < 200 && !until(); i++) { System.Threading.Thread.Sleep(2); Host.Frame(); } }

        [Fact]
        public void StartedRoutineRunsOverFramesToCompletionAndRaisesEvents()
        {
            var events = new List<string>();
            RetroRoutine routine = RetroRoutine.Start(host, Frames(3));
            routine.Successful += r => events.Add("Successful " + r.Status);
            routine.Completed += r => events.Add("Completed " + r.Status);

            // Two frames leave Frames(3) still running, and the third ends it.
            Host.Frame(); Host.Frame();
            Assert.True(routine.IsRunning);
            Host.Frame();
            // Successful fires before Completed, and both see RanToCompletion.
            Assert.Equal(new[] { "Successful RanToCompletion", "Completed RanToCompletion" }, events);
        }

        [Fact]
        public void ThrowingRoutineEndsFaultedWithItsException()
        {
            var events = new List<string>();
            RetroRoutine routine = RetroRoutine.Start(host, Fail());
            routine.Faulted += r => events.Add("Faulted");
            routine.Completed += r => events.Add("Completed");
            Host.Frame();

            Assert.Equal(RoutineStatus.Faulted, routine.Status);
            // The exception thrown by the enumerator is kept on the routine.
            Assert.Equal("boom", routine.Exception.Message);
            // Faulted fires before Completed.
            Assert.Equal(new[] { "Faulted", "Completed" }, events);
        }

        [Fact]
        public void CancellingATokenCancelsItsRoutinesAlsoThroughALinkedSource()
        {
            var source = RoutineCancellationSource.Construct();
            var linked = RoutineCancellationSource.CreateLinkedTokenSource(RoutineCancellationToken.None, source.Token);
            // The delay stops early only through the source's token, long before its 10 s are up.
            RetroRoutine delay = RetroRoutine.Delay(host, 10f, source.Token);
            RetroRoutine viaLinked = RetroRoutine.Start(host, Watch(linked.Token), linked.Token);
            // Thrown for a token other than the routine's own: Faulted, not Canceled.
            RetroRoutine otherToken = RetroRoutine.Start(host, Watch(source.Token));
            Host.Frame();
            // One cancel reaches the delay directly and the Watch routine through the linked
            // source.
            source.Cancel();
            Host.Frame();

            Assert.Equal(RoutineStatus.Canceled, delay.Status);
            Assert.Equal(RoutineStatus.Canceled, viaLinked.Status);
            Assert.Equal(RoutineStatus.Faulted, otherToken.Status);
            // Linked to a token that is already cancelled: cancelled at once.
            Assert.True(RoutineCancellationSource.CreateLinkedTokenSource(source.Token).IsCancellationRequested);
        }

        [Fact]
        public void DelayWhenAllAndWhenAnyWaitAsTheirCommentsSay()
        {
            Host.FrameTime = 0.25f;
            // At 0.25 s per frame, the short delay needs 2 frames and the long one needs 4.
            RetroRoutine shortDelay = RetroRoutine.Delay(host, 0.5f), longDelay = RetroRoutine.Delay(host, TimeSpan.FromSeconds(1));
            RetroRoutine all = RetroRoutine.WhenAll(host, new[] { shortDelay, longDelay });
            RetroRoutine any = RetroRoutine.WhenAny(host, new List<RetroRoutine> { shortDelay, longDelay });
            RetroRoutine none = RetroRoutine.WhenAny(host, new RetroRoutine[0]);

            Host.Frame();
            Assert.True(shortDelay.IsRunning);
            Host.Frame();
            Assert.True(shortDelay.IsSuccessful);
            Host.Frame();
            // WhenAny succeeds one frame after the short delay, on frame 3, while WhenAll still
            // waits for the long delay.
            Assert.True(any.IsSuccessful);
            Assert.True(all.IsRunning);
            Host.Frame(); Host.Frame();
            // Frames 4 and 5 end the long delay, and WhenAll follows.
            Assert.True(longDelay.IsSuccessful && all.IsSuccessful);
            // WhenAny over no routines never completes.
            Assert.True(none.IsRunning);
        }

        [Fact]
        public void ContinueWithSkipsTheStatesItsOptionsName()
        {
            var source = RoutineCancellationSource.Construct();
            // The antecedents end RanToCompletion, Faulted and Canceled, one each; the third is
            // cancelled before any frame runs.
            var antecedents = new[] { RetroRoutine.Start(host, Frames(1)), RetroRoutine.Start(host, Fail()), RetroRoutine.Start(host, Watch(source.Token), source.Token) };
            source.Cancel();
            var ran = new List<string>();
            var continuations = new List<RetroRoutine>();
            var options = new[] { O.None, O.NotOnRanToCompletion, O.NotOnFaulted, O.NotOnCanceled, O.NotOnFaulted | O.NotOnCanceled };
            for (int i = 0; i < options.Length; i++)
                foreach (var antecedent in antecedents)
                {
                    // A copy of i, because the lambdas run after the loop, when the shared for
                    // variable would already be 5.
                    int n = i;
                    continuations.Add(antecedent.ContinueWith(r => Do(() => ran.Add(n + " " + r.Status)), options[i]));
                }
            Host.Frame(); Host.Frame(); Host.Frame();

            // Entries come in option order, then antecedent order. Each option drops the states it
            // names, so 10 of the 15 continuations run their body.
            Assert.Equal(new[] { "0 RanToCompletion", "0 Faulted", "0 Canceled", "1 Faulted", "1 Canceled", "2 RanToCompletion", "2 Canceled",
                "3 RanToCompletion", "3 Faulted", "4 RanToCompletion" }, ran);
            // A skipped continuation still ends RanToCompletion, not Canceled.
            Assert.All(continuations, c => Assert.Equal(RoutineStatus.RanToCompletion, c.Status));
        }

        [Fact]
        public void TypedRoutineEndsAtItsFirstResultAndContinuesWithIt()
        {
            int typedSuccess = 0;
            RetroRoutine<int> routine = RetroRoutine<int>.StartResult(host, Yield42());
            routine.Successful += r => typedSuccess = r.Result;
            // Runs after the routine, with its result: 42 + 1 = 43.
            RetroRoutine<int> next = routine.ContinueWithTask(r => r.Result + 1);
            RetroRoutine<int> failed = RetroRoutine<int>.StartResult(host, Fail());
            // A null result from the task still counts as success.
            RetroRoutine<string> none = RetroRoutine<string>.TaskResult(host, () => null);
            RunUntil(() => next.IsDone && failed.IsDone && none.IsDone);

            Assert.Equal(RoutineStatus.RanToCompletion, routine.Status);
            Assert.Equal(42, typedSuccess);
            Assert.Equal(43, next.Result);
            Assert.Equal(RoutineStatus.Faulted, failed.Status);
            // Reading Result on a faulted routine throws instead of giving a default.
            Assert.Throws<InvalidOperationException>(() => failed.Result);
            Assert.Equal(RoutineStatus.RanToCompletion, none.Status);
            Assert.Null(none.Result);
        }

        [Fact]
        public void SimpleRoutineCancelsTheOneItReplaces()
        {
            SimpleRoutine field = null;
            SimpleRoutine first = SimpleRoutine.Start(ref field, host, () => Frames(100));
            // Starting through the same field cancels the first routine and stores the second.
            SimpleRoutine second = SimpleRoutine.Start(ref field, host, token => Watch(token));
            Host.Frame();
            Assert.Same(second, field);
            Assert.Equal(RoutineStatus.Canceled, first.Routine.Status);
            Assert.True(second.Routine.IsRunning);

            // Cancels what the field holds; the typed start then takes the same field.
            SimpleRoutine.Cancel(field);
            var typed = SimpleRoutine<int>.StartResult(ref field, host, token => Yield42());
            Host.Frame();
            Assert.Equal(RoutineStatus.Canceled, second.Routine.Status);
            Assert.True(typed.IsSuccessful);
            // Value carries the routine's result, 42.
            Assert.Equal(42, typed.Value);
        }

        [Fact]
        public void RoutineMachineResetCancelsOnlyTheRoutinesStartedBefore()
        {
            var machine = new RoutineMachine(host);
            RetroRoutine before = machine.Start(token => Watch(token));
            // The routines as read before Reset.
            var beforeList = machine.Routines;
            machine.Reset();
            RetroRoutine after = machine.Start(token => Watch(token));
            Host.Frame();

            Assert.Equal(RoutineStatus.Canceled, before.Status);
            Assert.True(after.IsRunning);
            // The collection read before Reset still lists the earlier routine, while Routines now
            // lists only the later one.
            Assert.Equal(new[] { before }, beforeList);
            Assert.Equal(new[] { after }, machine.Routines);
        }
    }
}
