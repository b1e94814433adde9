/*
 * Each test builds atoms with Atom.Value, Atom.Func or a subclass of Atom<int>, hangs an
 * Atom.Action on them and records what the action sees as values change. The first Update(false)
 * runs an action and makes it follow what it read. Later writes rerun it only when a value it read
 * changes, or when ForceUpdate is called. The two private subclasses count or drive their own
 * activation, which follows whether anything observes the atom.
 */
using System.Collections.Generic;
using DraneTro.Async;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Atoms: dependency tracking, reactions, activation while observed.
    /// </summary>
    public class AtomTests
    {
        /// <summary>
        /// Counts its activations, as the game's TimerAtom and AudioGroupMutedAtom use them.
        /// </summary>
        private class ProbeAtom : Atom<int>
        {
            /// <summary>
            /// These count the OnActive and OnInactive calls, so a test can see when observation
            /// starts and ends.
            /// </summary>
            public int activations;
            public int deactivations;

            /// <summary>
            /// The value is always 1; only the activation hooks matter here.
            /// </summary>
            public ProbeAtom() : base(() => 1)
            {
            }

            protected override void OnActive()
            {
                activations++;
            }

            protected override void OnInactive()
            {
                deactivations++;
            }
        }

        [Fact]
        public void Func_recomputes_only_when_what_it_read_changes()
        {
            if (Isolated.Enter(this)) return;
            var useA = Atom.Value(true);
            var a = Atom.Value(1);
            var b = Atom.Value(10);
            var computed = 0;
            // Which atoms sum reads depends on useA, so its dependencies change from one run to
            // the next; computed counts the evaluations.
            var sum = Atom.Func(() => { computed++; return useA.value ? a.value : b.value; });
            var seen = new List<int>();
            Atom.Action(() => seen.Add(sum.value)).Update(false);

            // Trace: a = 2 recomputes to 2. b = 20 is not read while useA is true, so nothing
            // runs. useA = false recomputes to 20. a = 3 is no longer read. b = 30 recomputes to
            // 30. With the first run, that makes four evaluations.
            a.value = 2;
            b.value = 20;
            useA.value = false;
            a.value = 3;
            b.value = 30;

            Assert.Equal(new[] { 1, 2, 20, 30 }, seen);
            Assert.Equal(4, computed);
        }

        [Fact]
        public void An_Action_reruns_when_a_value_it_read_changes_until_deactivated()
        {
            if (Isolated.Enter(this)) return;
            var a = Atom.Value("x");
            var seen = new List<string>();
            var reaction = Atom.Action(() => seen.Add(a.value));

            // The second Update adds nothing because nothing read has changed. Writing "y" twice
            // reruns the action once, since the second write changes nothing.
            reaction.Update(false);
            reaction.Update(false);
            a.value = "y";
            a.value = "y";
            // After Deactivate, the write of "z" does not rerun the action; a later Update runs it
            // once more and it reads "z".
            reaction.Deactivate();
            a.value = "z";

            Assert.Equal(new[] { "x", "y" }, seen);

            reaction.Update(false);
            Assert.Equal("z", seen[2]);
        }

        [Fact]
        public void A_setter_atom_writes_through_and_notifies_dependants()
        {
            if (Isolated.Enter(this)) return;
            var store = new Dictionary<string, int> { { "gold", 5 } };
            // The setter writes back into the dictionary: gold.value -= 2 reads 5, writes 3
            // through it, and the action reruns with 3.
            var gold = Atom.Func(() => store["gold"], next => store["gold"] = next);
            var seen = new List<int>();
            Atom.Action(() => seen.Add(gold.value)).Update(false);

            gold.value -= 2;

            Assert.Equal(3, store["gold"]);
            Assert.Equal(new[] { 5, 3 }, seen);
        }

        [Fact]
        public void An_atom_is_active_while_observed_directly_or_through_another_atom()
        {
            if (Isolated.Enter(this)) return;
            var probe = new ProbeAtom();
            var derived = Atom.Func(() => probe.value + 1);

            // Reading derived with no observer computes 1 + 1 = 2 but leaves probe inactive.
            Assert.Equal(2, derived.value);
            Assert.Equal(0, probe.activations);

            var binding = new Binding();
            var reaction = Atom.Action(() => { var unused = derived.value; });
            reaction.Update(false);
            binding += reaction;
            // An action reading derived makes probe observed through derived, so probe activates
            // once; disposing the binding that holds the action deactivates it.
            Assert.Equal(1, probe.activations);
            Assert.Equal(0, probe.deactivations);

            binding.Dispose();
            Assert.Equal(1, probe.deactivations);
        }

        [Fact]
        public void ForceUpdate_notifies_even_when_nothing_changed()
        {
            if (Isolated.Enter(this)) return;
            var a = Atom.Value(1);
            var runs = 0;
            Atom.Action(() => { var unused = a.value; runs++; }).Update(false);

            // Writing an equal value does not rerun the action, but ForceUpdate reruns it anyway.
            a.value = 1;
            Assert.Equal(1, runs);
            a.ForceUpdate();
            Assert.Equal(2, runs);
        }

        [Fact]
        public void A_timer_started_while_active_drives_dependants_over_frames()
        {
            if (Isolated.Enter(this)) return;
            var ticks = new TickAtom();
            var seen = new List<int>();
            var reaction = Atom.Action(() => seen.Add(ticks.value));
            reaction.Update(false);

            // In 2.05 seconds there are ticks at 1 and 2 seconds. Deactivate stops the timer, so
            // two more seconds add nothing.
            EngineRunner.RunSeconds(2.05f);
            reaction.Deactivate();
            EngineRunner.RunSeconds(2f);

            Assert.Equal(new[] { 0, 1, 2 }, seen);
        }

        /// <summary>
        /// Goes up by one every second while active, like the game's TimerAtom.
        /// </summary>
        private class TickAtom : Atom<int>
        {
            private Timer m_timer;

            /// <summary>
            /// A one-element array is the backing store because lambdas passed to the base
            /// constructor cannot use instance fields; the getter and setter share the array.
            /// </summary>
            public TickAtom() : this(new int[1])
            {
            }

            private TickAtom(int[] store) : base(() => store[0], next => store[0] = next)
            {
            }

            protected override void OnActive()
            {
                // value++ goes through the setter, so each tick notifies dependants.
                m_timer = Timer.RunPeriodic(1f, () => value++);
            }

            protected override void OnInactive()
            {
                // This stops the timer started in OnActive, so an unobserved TickAtom does not
                // count up.
                m_timer.Dispose();
            }
        }
    }
}
