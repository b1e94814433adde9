using System.Collections.Generic;
using DraneTro.Tweening;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tweens started on a GameObject advance with frame time; Complete, Cancel and sequences.
    /// </summary>
    public class TweenTests
    {
        [Fact]
        public void FromTo_moves_the_value_over_frames()
        {
            if (Isolated.Enter(this)) return;
            var value = -1f;
            var completed = 0;
            var tween = Tween.fromTo(0f, 10f, 1f, null, v => value = v);
            tween.externComplete = () => completed++;

            new GameObject("target").StartTween(tween);
            Assert.Equal(0f, value);

            EngineRunner.Frame(0.25f);
            Assert.Equal(2.5f, value, 3);
            EngineRunner.Frame(0.25f);
            Assert.Equal(5f, value, 3);
            Assert.Equal(0, completed);

            EngineRunner.Frame(0.5f);
            EngineRunner.Frame(0.5f);
            Assert.Equal(10f, value);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void Complete_jumps_to_the_end_once()
        {
            if (Isolated.Enter(this)) return;
            var target = new GameObject("target");
            var completed = 0;
            var tween = Tween.scaleFromTo(target.transform, Vector3.one * 2f, Vector3.one, 1f);
            tween.externComplete = () => completed++;
            target.StartTween(tween);
            EngineRunner.Frame(0.1f);
            Assert.True(target.transform.localScale.x > 1.5f);

            tween.Complete();
            tween.Complete();
            EngineRunner.Frame(0.5f);

            Assert.Equal(1f, target.transform.localScale.x);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void Cancel_fires_externCancel_and_force_cancels_the_running_tween()
        {
            if (Isolated.Enter(this)) return;
            var target = new GameObject("target");
            var value = 0f;
            var events = new List<string>();
            var first = Tween.fromTo(0f, 1f, 1f, Easings.CircEaseOut, v => value = v);
            first.externComplete = () => events.Add("first complete");
            first.externCancel = () => events.Add("first cancel");
            var second = Tween.delay(1f);
            second.externCancel = () => events.Add("second cancel");

            target.StartTween(first);
            EngineRunner.Frame(0.5f);
            var stopped = value;
            target.StartTween(second, TweenStartMode.force);
            EngineRunner.Frame(1f);
            Assert.Equal(stopped, value);

            second.Cancel();
            second.Cancel();
            Assert.Equal(new[] { "first cancel" }, events);
        }

        [Fact]
        public void Sequence_starts_its_parts_in_order_even_on_an_inactive_object()
        {
            if (Isolated.Enter(this)) return;
            var target = new GameObject("target");
            target.SetActive(false);
            var events = new List<string>();
            var wait = Tween.delay(0.5f, onComplete: () => events.Add("wait done"));
            wait.externStart = () => events.Add("wait start");
            var fade = Tween.fromTo(0f, 1f, 0.5f, null, v => { });
            fade.externStart = () => { events.Add("fade start"); target.SetActive(true); };
            fade.externComplete = () => events.Add("fade complete");
            var sequence = Tween.sequence(wait, fade);
            sequence.externComplete = () => events.Add("sequence complete");

            target.StartTween(sequence);
            EngineRunner.Frame(0.25f);
            Assert.Equal(new[] { "wait start" }, events);
            Assert.False(target.activeSelf);

            EngineRunner.Frame(0.5f);
            Assert.Equal(new[] { "wait start", "wait done", "fade start" }, events);
            Assert.True(target.activeSelf);

            EngineRunner.Frame(0.5f);
            Assert.Equal(new[] { "wait start", "wait done", "fade start", "fade complete", "sequence complete" }, events);
        }
    }
}
