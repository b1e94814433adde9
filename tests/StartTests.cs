using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartAsksHowToSignInThenReachesTheMainMenu()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot(toMainMenu: false))
            {
                Assert.Contains("[playButton]", game.screen);
                Assert.Contains("[authButton]", game.screen);
                game.ToMainMenu();
                // The first start of a day offers the week bonus over the menu.
                Assert.Contains("== weekbonus", game.screen);
                game.Back();
                Assert.Contains("== Currencies", game.screen);
                Assert.Contains("== FooterPanel", game.screen);
                Assert.Contains("== MainScrollView", game.screen);
            }
        }
    }
}
