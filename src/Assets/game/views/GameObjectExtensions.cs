/*
 * Helpers that start a tween on a GameObject, either returning a Future or keeping it in a slot
 * the caller owns. The Future overloads wrap the tween in a one-item sequence, hook its complete
 * and cancel callbacks to a Completer, and return that Completer's future. The ref overloads
 * cancel whatever the slot held before they store and start the new tween.
 */
using DraneTro.Async;
using DraneTro.Tweening;
using UnityEngine;

namespace Assets.game.views
{
    public static class GameObjectExtensions
    {
        public static Future StartTweenAsFuture(
            this GameObject go,
            TweenBase tween,
            TweenStartMode startMode = TweenStartMode.force) {
            // Wrapping the tween in a sequence gives one object whose extern hooks can be set,
            // whatever kind of tween was passed in.
            var sequence = Tween.sequence(tween);
            var completer = new Completer();
            sequence.externComplete = () => {
                completer.Complete();
            };
            // Cancellation also completes the future, so awaiting code resumes either way and
            // cannot tell the two outcomes apart.
            sequence.externCancel = () => {
                completer.Complete();
            };
            go.StartTween(sequence, startMode);
            return completer.future;
        }

        public static Future StartTweenAsFuture(
            this GameObject go,
            TweenBase tween,
            ref TweenBase currentTween,
            TweenStartMode startMode = TweenStartMode.force) {
            if (currentTween != null) {
                currentTween.Cancel();
            }

            var sequence = Tween.sequence(tween);
            // The slot gets the wrapping sequence, not the inner tween, so the next call cancels
            // the object that carries the hooks.
            currentTween = sequence;
            var completer = new Completer();
            sequence.externComplete = () => {
                completer.Complete();
            };
            sequence.externCancel = () => {
                completer.Complete();
            };
            go.StartTween(sequence, startMode);
            return completer.future;
        }

        public static void StartTween(this GameObject go,
            TweenBase tween,
            ref TweenBase currentTween,
            TweenStartMode startMode = TweenStartMode.force) {
            if (currentTween != null) {
                currentTween.Cancel();
            }

            currentTween = tween;
            go.StartTween(tween, startMode);
        }
    }

}
