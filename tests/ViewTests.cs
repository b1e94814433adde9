/*
 * Exercises UI views on the engine runtime without booting the game. The list test calls Stage to
 * root UIViews under a fresh canvas and to record logged errors into m_errors. It then resolves
 * the pause view over an atom-backed backpack, swaps the models, and checks that item views are
 * reused, added or dropped, and that nothing was logged as an error. The shake test drives
 * CameraShake on a RectTransform and checks that it moves the element and then restores its
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game;
using Assets.game.scenes;
using Assets.game.views.collection;
using Assets.game.views.game;
using DraneTro.Async;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Views loaded from their prefabs through UIViews on the bare engine stand-in (no game boot: views need no services).
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// Filled by the log handler that Stage registers; a test asserts it is empty to show that
        /// no error or exception was logged during the run.
        /// </summary>
        readonly List<string> m_errors = new List<string>();

        /// <summary>
        /// Call this before resolving any view, because UIViews.root must point at a canvas for the
        /// views to have a parent.
        /// </summary>
        void Stage()
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            UIViews.root = canvas.transform;
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                    m_errors.Add(message);
            };
        }

        /// <summary>
        /// Searches inactive children too; First throws if no text object has that name.
        /// </summary>
        static string Text(Component view, string name)
        {
            return view.GetComponentsInChildren<TMP_Text>(true).First(t => t.gameObject.name == name).text;
        }

        /// <summary>
        /// Runs a test body, but only when Isolated.Enter returns false.
        /// </summary>
        [Fact]
        public void A_list_view_adds_keeps_and_drops_item_views_as_its_models_change()
        {
            if (Isolated.Enter(this)) return;
            Stage();
            // Amount is ten times the key length, so "a" gives 10, "bb" gives 20 and "ccc" gives
            // 30.
            Func<string, ICollectionItemViewModel> item = key => new CollectionCurrencyViewModel
            {
                key = key, amount = Atom.Value(key.Length * 10), type = Atom.Value("gold")
            };
            var items = Atom.Value(new[] { item("a"), item("bb") });
            // Wide enough for three items of 150.
            Resources.Load<GameObject>(Defines.UI.GamePause).GetComponent<GamePauseView>()
                .m_backpackView.rectTransform.sizeDelta = new Vector2(450f, 250f);
            var view = UIViews.Resolve<GamePauseView, GamePauseViewModel>(Defines.UI.GamePause, new GamePauseViewModel
            {
                backpack = new CollectionItems(items, Atom.Value(3))
            });
            view.Show();
            var content = view.m_backpackView.scroll.content;
            Func<CollectionCurrencyView[]> shown = () => content.GetComponentsInChildren<CollectionCurrencyView>();

            Assert.Equal(new[] { "10", "20" }, shown().Select(v => Text(v, "amount")));
            // Holds the "bb" view so a later check can show it is the same instance after the
            // update.
            var kept = shown()[1];

            items.value = new[] { item("bb"), item("ccc") };
            // Gives the engine a second of frames so the view can apply the new models.
            EngineRunner.RunSeconds(1f);

            Assert.Equal(new[] { "bb", "ccc" }, shown().Select(v => ((ICollectionItemViewModel)v.model).key));
            // "bb" moved from the second slot to the first and kept its view instead of getting a
            // new one.
            Assert.Same(kept, shown()[0]);
            Assert.Equal("30", Text(shown()[1], "amount"));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void A_shake_moves_the_element_around_its_own_place_and_puts_it_back()
        {
            if (Isolated.Enter(this)) return;
            var rect = new GameObject("Panel").AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(100f, 50f);
            var shake = rect.gameObject.AddComponent<Utilities.CameraShake.CameraShake>();
            // Supplies one default CameraShakeSettings through reflection, since no settings are
            // set up otherwise.
            typeof(Utilities.CameraShake.CameraShake).GetField("m_Props", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(shake, new List<Utilities.CameraShake.CameraShakeSettings> { (Utilities.CameraShake.CameraShakeSettings)ScriptableObject.CreateInstance(typeof(Utilities.CameraShake.CameraShakeSettings)) });
            var done = false;
            shake.Shake(callback: () => done = true);
            EngineRunner.RunSeconds(0.05f);
            // After 0.05 s the panel must have moved, but by no more than 0.2 units from (100,
            // 50).
            Assert.InRange((rect.anchoredPosition - new Vector2(100f, 50f)).magnitude, 0.001f, 0.2f);
            // Fails if the completion callback has not fired within 5 s.
            Assert.True(EngineRunner.RunUntil(() => done, 5f));
            Assert.Equal(new Vector2(100f, 50f), rect.anchoredPosition);
        }
    }
}
