/*
 * Each fact reruns itself in a fresh load context through Isolated.Enter, boots the game with
 * GameDriver, drives it with presses, back keys and waits, then checks scene states and the
 * rendered screen text. The static helpers read the router from GameLoop's non-public static
 * property on every use and build the game's types from their full names, so they always see the
 * current game of the running context. Errors must be called before the events under test, since
 * it collects only the Error-level log messages raised after it subscribes, in order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.game;
using Assets.game.app;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Purchasing;
using DraneTro.Unity;
using OEPFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The app shell on a booted game: the scene state machine, the router as AppRouter uses it, and App's handling of
    /// errors nothing observes. The router, the scenes and the game's exceptions are internal: reached by reflection.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// Read on every access rather than cached, so it returns whatever router GameLoop holds at
        /// that moment.
        /// </summary>
        static object router
        {
            get { return typeof(GameLoop).GetProperty("router", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
        }

        static IScene active
        {
            // The property is looked up by name on the router's runtime type; its value is cast to
            // IScene, the one interface these tests use.
            get { return (IScene)router.GetType().GetProperty("activeScene").GetValue(router); }
        }

        static object Route(string method, params object[] args)
        {
            // The method is found by name among public members only, and Invoke fills no default
            // values, so callers pass every parameter, as the Alert call passes all six; the
            // return value comes back boxed, or null for a void method.
            return router.GetType().GetMethod(method).Invoke(router, args);
        }

        static object New(string type)
        {
            // throwOnError makes a misspelled type name fail at once, and the true flag lets a
            // non-public parameterless constructor run.
            return Activator.CreateInstance(typeof(GameLoop).Assembly.GetType(type, true), true);
        }

        static List<string> Errors()
        {
            var errors = new List<string>();
            // The handler is never removed; it lives as long as the test's own load context.
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Error)
                    errors.Add(message);
            };
            return errors;
        }

        [Fact]
        public void A_scene_goes_through_its_states_on_events_and_refuses_invalid_ones()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var errors = Errors();
                var scene = (IScene)New("Assets.game.scenes.authors.AuthorsScene");
                // A newly built scene starts Suspended before it gets any event.
                Assert.Equal(SceneState.Suspended, scene.sceneState);

                // Focus resumes on the way (the view shows) and sets the scene's header: back only.
                scene.ApplySceneEvent(SceneEvent.Focus);
                Assert.Equal(SceneState.Focused, scene.sceneState);
                Assert.Contains("== authors", game.screen);
                Assert.Contains("[backButton]", game.screen);
                Assert.DoesNotContain("goldAmount", game.screen);

                scene.ApplySceneEvent(SceneEvent.FocusLost);
                Assert.Equal(SceneState.Running, scene.sceneState);
                scene.ApplySceneEvent(SceneEvent.Pause);
                Assert.Equal(SceneState.Suspended, scene.sceneState);
                // The wait lets the hide finish over the following frames before the screen is
                // read.
                game.Wait(1f);
                Assert.DoesNotContain("== authors", game.screen);
                scene.ApplySceneEvent(SceneEvent.FocusLost);
                Assert.Equal(SceneState.Suspended, scene.sceneState);
                // Comparing the whole list proves that the valid events before it logged nothing
                // and that the refused event left the state unchanged.
                Assert.Equal(new[] { "Cannot FocusLost scene AuthorsScene in Suspended state" }, errors);
                scene.ApplySceneEvent(SceneEvent.Resume);
                Assert.Equal(SceneState.Running, scene.sceneState);
                Assert.Contains("== authors", game.screen);

                // Destroy cascades through focus loss and pause, then drops the scene and its view.
                scene.ApplySceneEvent(SceneEvent.Focus);
                scene.ApplySceneEvent(SceneEvent.Destroy);
                Assert.Equal(SceneState.Destroyed, scene.sceneState);
                Assert.True(((LoopBehaviour)scene).isDropped);
                game.Wait(1f);
                Assert.DoesNotContain("== authors", game.screen);
                // The repeated Destroy is expected to log nothing: errors[0] is the FocusLost
                // message and errors[1] must already be the Resume one.
                scene.ApplySceneEvent(SceneEvent.Destroy);
                scene.ApplySceneEvent(SceneEvent.Resume);
                Assert.Equal(SceneState.Destroyed, scene.sceneState);
                Assert.Equal("Cannot Resume scene AuthorsScene in Destroyed state", errors[1]);
                // An event value outside the enum throws instead of being logged like a refused
                // transition.
                Assert.Throws<ArgumentException>(() => scene.ApplySceneEvent((SceneEvent)42));
            }
        }

        [Fact]
        public void Router_pushes_screens_and_alerts_sets_the_map_and_routes_back()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                var menu = active;
                Assert.Equal("MainScrollScene", menu.GetType().Name);
                Assert.Equal(SceneState.Focused, menu.sceneState);

                // Settings is pushed as an overlay: the menu is paused and hidden under it.
                Route("OpenSettings");
                game.Wait(1f);
                var settings = active;
                Assert.Equal(SceneState.Suspended, menu.sceneState);
                Assert.Contains("== settings", game.screen);
                Assert.DoesNotContain("== MainScrollView", game.screen);

                // An alert is pushed over it without overlay: settings stays on screen without focus.
                var closed = false;
                ((Future)Route("Alert", "Title", "Message", true, "OK", null, AlertMode.Default)).Then(() => { closed = true; });
                game.Wait(1f);
                Assert.Equal(SceneState.Running, settings.sceneState);
                Assert.Contains("== settings", game.screen);
                Assert.Contains("title: Title", game.screen);

                // The first back closes the alert, completing its future, and gives focus back to
                // settings beneath it.
                game.Back();
                Assert.True(closed);
                Assert.Same(settings, active);
                Assert.Equal(SceneState.Focused, settings.sceneState);
                Assert.DoesNotContain("== AlertBox", game.screen);

                game.Back();
                Assert.Same(menu, active);
                Assert.Equal(SceneState.Focused, menu.sceneState);
                Assert.Equal(SceneState.Destroyed, settings.sceneState);
                Assert.Contains("== MainScrollView", game.screen);

                // The map is set in place of the whole stack.
                game.Press("playButton");
                var map = active;
                Assert.Equal("MissionMapScene", map.GetType().Name);
                Assert.Equal(SceneState.Destroyed, menu.sceneState);
                Assert.Contains("== levelsMap", game.screen);
                Assert.DoesNotContain("== MainScrollView", game.screen);

                // Back from the map pushes a new menu over it behind the loader (which offers the week bonus again).
                game.Back();
                // Two seconds let the loader run until the week bonus appears over the new menu.
                game.Wait(2f);
                Assert.Contains("== weekbonus", game.screen);
                game.Back();
                Assert.Equal("MainScrollScene", active.GetType().Name);
                Assert.NotSame(menu, active);
                Assert.Equal(SceneState.Suspended, map.sceneState);
                Assert.Contains("== MainScrollView", game.screen);
                Assert.DoesNotContain("== levelsMap", game.screen);

                // A covered scene routed back goes alone: the top keeps its focus. Once gone, it is not routed again.
                Assert.True((bool)Route("RouteBack", map));
                Assert.False((bool)Route("RouteBack", map));
                Assert.Equal(SceneState.Destroyed, map.sceneState);
                Assert.Equal(SceneState.Focused, active.sceneState);
            }
        }

        [Fact]
        public void Errors_nothing_observes_get_the_alert_of_their_kind()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                // Fails a future that nothing observes, waits for the app's handler, and takes the
                // screen before closing any alert, so each call starts again from the menu.
                Func<Exception, string> raise = error =>
                {
                    Future.Error(error);
                    game.Wait(1f);
                    var screen = game.screen;
                    if (screen.Contains("== AlertBox"))
                        game.Back();
                    return screen;
                };
                // The game's own exceptions are built by their full names under Assets.game
                // through New.
                Func<string, Exception> gameError = name => (Exception)New("Assets.game." + name);
                // The expected title comes from localizing the same key, so the check does not
                // depend on the current language.
                Func<string, string> title = key => "title: " + Localization.Localize(key);

                Assert.Contains(title("STORE_NO_GOLD_TITLE"), raise(gameError("NoEnoughtGoldException")));
                Assert.Contains(title("STORE_NO_TICKET_TITLE"), raise(gameError("NoEnoughtTicketException")));
                Assert.Contains(title("NO_ADS_AVAILABLE_TITLE"), raise(gameError("NoAdsAvailableException")));
                Assert.Contains("title: Store not initialized", raise(new StoreException(StoreError.NoConnection)));
                // The message given to the exception is expected to show in the alert text.
                var cancelled = raise(new StoreException(StoreError.Cancelled, "user cancelled"));
                Assert.Contains(title("ERROR_TITLE"), cancelled);
                Assert.Contains("user cancelled", cancelled);
                // A store error without its own alert falls through to the generic one.
                Assert.Contains("PurchaseFailed", raise(new StoreException(StoreError.PurchaseFailed)));
                Assert.Contains("boom", raise(new Exception("boom")));

                // A cancelled operation shows nothing; an invalid one only a toast.
                Assert.DoesNotContain("== AlertBox", raise(new OperationCanceledException()));
                // Captured once so that both checks read the same screen.
                var invalid = raise(new InvalidOperationException());
                Assert.DoesNotContain("== AlertBox", invalid);
                Assert.Contains("toast: Operation not available", invalid);
            }
        }
    }
}
