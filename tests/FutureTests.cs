/*
 * The tests build Future chains from Future.Value, Future.Error, Future.Run and Completer, log
 * what each step sees and compare the log. Futures that are already complete run their
 * continuations at once, so most asserts follow the chain with no frame. Timeouts, timers,
 * unobserved error reports and RunOnGameThread wait for EngineRunner frames instead. An error
 * passes down a chain, skipping Then steps, to the first Catch of a matching type. That Catch may
 * answer a value, a future or a new error.
 */
using System;
using System.Collections.Generic;
using DraneTro.Async;
using DraneTro.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Future chains, completers, timers and the engine queue. Time moves only by EngineRunner frames.
    /// </summary>
    public class FutureTests
    {
        #region Chains

        /// <summary>
        /// A parameterless Then on a Future&lt;int&gt; passes the value on unchanged, so "still 5"
        /// follows a step that logged "b". A step returning a future hands on that future's value.
        /// </summary>
        [Fact]
        public void Steps_run_in_order_and_hand_values_on()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();

            // Every future here is complete from the start, so the log is full before the assert
            // without any frame.
            Future.Value()
                .Then(() => log.Add("a"))
                .Then(() => Future.Value(5))
                .Then(v => log.Add("value " + v))
                .Then(() => log.Add("b"))
                .Then(v => log.Add("still " + v))
                .Then(v => Future.Value("s" + v))
                .Then(s => log.Add(s));

            Assert.Equal(new[] { "a", "value 5", "b", "still 5", "s5" }, log);
        }

        [Fact]
        public void A_returned_future_is_waited_on_and_several_continuations_run_in_order()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();
            var completer = new Completer<int>();

            // waiting stays pending until the completer completes, because a step that returns a
            // future is followed to that future's end.
            var waiting = Future.Value().Then(() => completer.future);
            waiting.Then(v => log.Add("first " + v));
            waiting.Then(v => log.Add("second " + v));
            Assert.Empty(log);

            // Complete(3) runs both continuations in the order they were attached.
            completer.Complete(3);
            Assert.Equal(new[] { "first 3", "second 3" }, log);

            // Attached to a completed future, a continuation runs at once.
            waiting.Then(v => log.Add("late " + v));
            Assert.Equal("late 3", log[2]);
        }

        [Fact]
        public void A_throw_skips_the_following_steps_and_only_a_Catch_of_its_type_handles_it()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();

            // The throw fails the chain, so "skipped" never runs and the ArgumentException catch
            // does not match. The InvalidOperationException catch logs "boom", and the chain goes
            // on to "after".
            Future.Value()
                .Then(() => { throw new InvalidOperationException("boom"); })
                .Then(() => log.Add("skipped"))
                .Catch<ArgumentException>(ex => log.Add("wrong type"))
                .Catch<InvalidOperationException>(ex => log.Add("caught " + ex.Message))
                .Then(() => log.Add("after"));

            Assert.Equal(new[] { "caught boom", "after" }, log);
        }

        [Fact]
        public void Catch_may_answer_a_value_or_a_future_and_a_throw_in_it_replaces_the_error()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();

            // A catch answering 7 turns the failed future into the value 7.
            Future.Error<int>(new TimeoutException())
                .Catch<TimeoutException>(ex => 7)
                .Then(v => log.Add("value " + v));

            var completer = new Completer();
            // A catch answering a future holds the chain until that future completes, so
            // "recovered" is logged only after completer.Complete.
            Future.Error(new TimeoutException())
                .Catch<TimeoutException>(ex => completer.future)
                .Then(() => log.Add("recovered"));
            Assert.Equal(new[] { "value 7" }, log);
            completer.Complete();
            Assert.Equal("recovered", log[1]);

            // The throw in the first catch replaces the TimeoutException. The second
            // TimeoutException catch is skipped, and the ArgumentException catch logs "mapped".
            Future.Error(new TimeoutException())
                .Catch<TimeoutException>(ex => { throw new ArgumentException("mapped"); })
                .Catch<TimeoutException>(ex => log.Add("old error"))
                .Catch<ArgumentException>(ex => log.Add(ex.Message));
            Assert.Equal("mapped", log[2]);
        }

        [Fact]
        public void WhenComplete_runs_on_both_outcomes_and_mirrors_them()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();

            // WhenComplete runs on success and on failure, then hands on the same outcome. A value
            // reaches the next Then; a failure skips the Then and reaches the catch.
            Future.Value(1)
                .WhenComplete(() => log.Add("done ok"))
                .Then(() => log.Add("ok passed on"));
            Future.Error(new TimeoutException())
                .WhenComplete(() => log.Add("done failed"))
                .Then(() => log.Add("not run"))
                .Catch<TimeoutException>(ex => log.Add("failure passed on"));

            Assert.Equal(new[] { "done ok", "ok passed on", "done failed", "failure passed on" }, log);
        }

        [Fact]
        public void Run_captures_a_throw_into_the_future()
        {
            if (Isolated.Enter(this)) return;
            var caught = new List<Exception>();

            // Run turns a throw in its function into a failed future. The third call returns a
            // null future, which fails with InvalidOperationException.
            Future.Run(() => { throw new TimeoutException(); }).Catch(ex => caught.Add(ex));
            Func<int> count = () => { throw new ArgumentException(); };
            Future.Run(count).Catch((ArgumentException ex) => caught.Add(ex));
            Future.Run(() => (Future)null).Catch(ex => caught.Add(ex));

            Assert.IsType<TimeoutException>(caught[0]);
            Assert.IsType<ArgumentException>(caught[1]);
            Assert.IsType<InvalidOperationException>(caught[2]);
        }

        [Fact]
        public void Completers_settle_once()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();
            var completer = new Completer();
            completer.future.Then(() => log.Add("done")).Catch(ex => log.Add("failed"));

            // Only the first settling counts. The later CompleteException and Complete neither
            // throw nor change anything, so the log holds one "done".
            completer.Complete();
            completer.CompleteException(new Exception());
            completer.Complete();

            Assert.Equal(new[] { "done" }, log);
        }

        #endregion

        #region Combinators

        [Fact]
        public void Any_follows_the_first_to_complete_and_All_waits_for_every_one()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();
            var a = new Completer();
            var b = new Completer();

            Future.Any(a.future, b.future).Then(() => log.Add("any"));
            Future.All(a.future, b.future).Then(() => log.Add("all"));
            // Any completes with the first of its futures, b here, while All waits until a
            // completes as well.
            b.Complete();
            Assert.Equal(new[] { "any" }, log);
            a.Complete();
            Assert.Equal(new[] { "any", "all" }, log);

            var c = new Completer();
            // All fails as soon as one of its futures fails, even while c is still pending.
            Future.All(c.future, Future.Error(new TimeoutException())).Catch<TimeoutException>(ex => log.Add("all failed"));
            Assert.Equal("all failed", log[2]);
        }

        [Fact]
        public void ForEach_runs_one_item_after_the_future_of_the_one_before()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();
            var completers = new Dictionary<int, Completer>();

            // The second item starts only after the first item's future completes, and the
            // returned future completes after the last item's future.
            Future.ForEach(new[] { 1, 2 }, i =>
                {
                    log.Add("start " + i);
                    return (completers[i] = new Completer()).future;
                })
                .Then(() => log.Add("end"));

            Assert.Equal(new[] { "start 1" }, log);
            completers[1].Complete();
            Assert.Equal(new[] { "start 1", "start 2" }, log);
            completers[2].Complete();
            Assert.Equal("end", log[2]);
        }

        [Fact]
        public void Timeout_continues_with_the_callbacks_future_unless_the_source_completes_first()
        {
            if (Isolated.Enter(this)) return;
            var log = new List<string>();
            var slow = new Completer<int>();
            var fast = new Completer<int>();

            // Trace: at 0.5 s fast completes with 2, so its callback never runs. At 1.1 s slow is
            // past its 1-second timeout and goes on with -1 from its callback.
            slow.future.Timeout(1, () => Future.Value(-1)).Then(v => log.Add("slow " + v));
            fast.future.Timeout(1, () => { log.Add("fast timed out"); return Future.Value(-1); }).Then(v => log.Add("fast " + v));

            EngineRunner.RunSeconds(0.5f);
            fast.Complete(2);
            Assert.Equal(new[] { "fast 2" }, log);
            EngineRunner.RunSeconds(0.6f);
            Assert.Equal(new[] { "fast 2", "slow -1" }, log);
        }

        #endregion

        #region Unobserved failures

        /// <summary>
        /// Only the first chain leaves its failure without a catch, and it is reported once
        /// although it passed through two futures.
        /// </summary>
        [Fact]
        public void UnobservedError_is_raised_once_for_an_unobserved_failure_and_not_for_a_caught_one()
        {
            if (Isolated.Enter(this)) return;
            var raised = new List<Exception>();
            Future.UnobservedError += ex => raised.Add(ex);

            var unobserved = new TimeoutException();
            Future.Value().Then(() => { throw unobserved; }).Then(() => { });
            Future.Value().Then(() => { throw new ArgumentException(); }).Catch<ArgumentException>(ex => { });
            // Observed later in the same frame: not reported.
            var late = Future.Error(new ArgumentException());
            late.Catch(ex => { });

            // Reports are made on frames, not at the moment of failure, so a catch added later in
            // the same frame still counts.
            EngineRunner.Frame();
            EngineRunner.Frame();

            Assert.Equal(new Exception[] { unobserved }, raised);
        }

        #endregion

        #region Timer and engine

        [Fact]
        public void Timer_Delayed_fires_once_after_its_duration_unless_disposed()
        {
            if (Isolated.Enter(this)) return;
            var fired = 0;
            var cancelled = 0;
            Timer.Delayed(1, () => fired++);
            Timer.Delayed(1, () => cancelled++).Dispose();

            // At 0.9 s the timer has not fired and by 1.1 s it has; two more seconds bring no
            // second firing, and the disposed timer never fires.
            EngineRunner.RunSeconds(0.9f);
            Assert.Equal(0, fired);
            EngineRunner.RunSeconds(0.2f);
            EngineRunner.RunSeconds(2f);
            Assert.Equal(1, fired);
            Assert.Equal(0, cancelled);
        }

        [Fact]
        public void Timer_Run_fires_in_the_next_frame_and_RunPeriodic_every_interval()
        {
            if (Isolated.Enter(this)) return;
            var next = 0;
            var ticks = 0;
            Timer.Run(() => next++);
            var periodic = Timer.RunPeriodic(1f, () => ticks++);
            // Run defers its action to the next frame, so nothing has run yet.
            Assert.Equal(0, next);

            EngineRunner.Frame();
            Assert.Equal(1, next);
            // 3.05 seconds give ticks at 1, 2 and 3 seconds. After Dispose, two more seconds add
            // none, and the action passed to Run still ran only once.
            EngineRunner.RunSeconds(3.05f);
            Assert.Equal(3, ticks);
            periodic.Dispose();
            EngineRunner.RunSeconds(2f);
            Assert.Equal(3, ticks);
            Assert.Equal(1, next);
        }

        [Fact]
        public void RunOnGameThread_runs_actions_from_other_threads_in_the_next_frame()
        {
            if (Isolated.Enter(this)) return;
            var gameThread = System.Threading.Thread.CurrentThread;
            System.Threading.Thread ranOn = null;
            Engine.RunOnGameThread(() => { });
            // The action posted from the worker does not run there. It has still not run after
            // Join, and the next frame runs it on the test's own thread.
            var worker = new System.Threading.Thread(() => Engine.RunOnGameThread(() => ranOn = System.Threading.Thread.CurrentThread));
            worker.Start();
            worker.Join();
            Assert.Null(ranOn);

            EngineRunner.Frame();
            Assert.Same(gameThread, ranOn);
        }

        #endregion
    }
}
