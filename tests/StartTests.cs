/*
 * Boots the game and checks the path from startup to the menu: the preloader bar, the first
 * start's sign-in choice, the week bonus over the menu, the back key's quit question, and a second
 * start on the same save folder. The record helper samples the preloader's progress each time
 * RunUntil polls, so the test can check that the bar never falls.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.game.logic.account;
using Assets.game.views.preloader;
using DraneTro.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test enters isolation first, and the second start runs in its own isolated call on the
    /// first game's save folder.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartFillsThePreloaderBarStepByStepAsksHowToSignInThenReachesTheMainMenu()
        {
            if (Isolated.Enter(this)) return;
            // A wait of 0 returns before the preloader moves, so the first sample can be 0.
            using (var game = GameDriver.Boot(toMainMenu: false, wait: 0f))
            {
                var bar = new List<float>();
                // Samples the bar, then returns its argument unchanged, so any RunUntil condition
                // wrapped in it logs a value on every poll.
                System.Func<bool, bool> record = done =>
                {
                    var view = game.host.canvas.GetComponentInChildren<PreloaderView>();
                    if (view != null)
                        bar.Add(view.m_progress.value);
                    return done;
                };

                // The bar stops at 70 while the first start asks how to sign in.
                Assert.True(EngineRunner.RunUntil(() => record(bar.LastOrDefault() == 70f && game.Shows("[authButton]"))));
                Assert.Equal(0f, bar[0]);
                game.Wait(1f);
                Assert.Equal(70f, game.host.canvas.GetComponentInChildren<PreloaderView>().m_progress.value);
                Assert.True(game.host.Press("playButton"));
                // Polls until the positive button exists and the press goes through.
                Assert.True(EngineRunner.RunUntil(() => record(game.host.Press("positioveButton"))));
                Assert.True(EngineRunner.RunUntil(() => record(game.host.canvas.GetComponentInChildren<PreloaderView>() == null)));

                // The samples equal their sorted copy, so the bar never went back.
                Assert.Equal(bar.OrderBy(v => v), bar);
                Assert.True(bar.Last() >= 80f);
                game.ToMainMenu();
                // The first start of a day offers the week bonus over the menu.
                Assert.Contains("== weekbonus", game.screen);
                game.Back();
                Assert.Contains("== Currencies", game.screen);
                Assert.Contains("== FooterPanel", game.screen);
                Assert.Contains("== MainScrollView", game.screen);
            }
        }

        [Fact]
        public void BackAsksToLeaveThenQuitsAndASecondStartSkipsSignInAndKeepsProgress()
        {
            if (Isolated.Enter(this)) return;
            // Not disposed: the second start runs on its save folder.
            var game = GameDriver.BootToMenu();
            // 200 - 50 leaves 150 gold, which the second start must still show.
            Locator.Resolve<IAccount>().TakeGold(50);

            game.Back();
            Assert.Contains("message: Do you really want to quit?", game.screen);
            game.Back(); // the back key on the question stays
            Assert.DoesNotContain("== AlertBox", game.screen);
            Assert.False(EngineRunner.quitRequested);
            // The third back asks again, and negativeButton is the one that quits.
            game.Back();
            game.Press("negativeButton");
            Assert.True(EngineRunner.quitRequested);

            // The second start runs isolated on the same save folder.
            Isolated.Call(this, nameof(SecondStart), game.saveDir);
        }

        void SecondStart(string saveDir)
        {
            using (var game = GameDriver.Boot(saveDir, toMainMenu: false))
            {
                // No sign-in choice: the first start's answer is kept.
                Assert.DoesNotContain("[authButton]", game.screen);
                Assert.DoesNotContain("== AlertBox", game.screen);
                // Straight on to the menu, which offers the week bonus, still not taken today.
                Assert.Contains("== weekbonus", game.screen);
                game.Back();
                Assert.Contains("== MainScrollView", game.screen);
                Assert.Contains("goldAmount: 150", game.screen);
            }
        }
    }
}
