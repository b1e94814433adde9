/*
 * Plays quests from the home page and through the quest services. It covers completing a quest,
 * the award notices, skipping for gold, and progress counted while the player is away. Each
 * scenario traces the account's gold from the starting 200, and the last test calls Quests
 * directly to check how progress is counted and when the next quest is allowed.
 */
using System;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.logic.quests;
using Assets.game.model.shared.award;
using DraneTro.Quests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quests: completed by reaching the goal or skipped for gold from the home page; then their progress and price
    /// rules.
    /// </summary>
    public class QuestTests
    {
        [Fact]
        public void Quests_TheGoalCompletesWithNoticesAndAwards_SkipForAGrowingPrice_RefusedWhenGoldIsShort()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var account = game.Resolve<IAccount>();
                game.Press("grabButton");
                game.Press("grabButton");
                // Two grabs take the first quest to 50 of its 100. The bonus and a third grab then
                // reach the goal.
                Assert.Contains("questNumber: 50/100", game.screen);
                game.Press("bonusButton");
                game.Press("positioveButton");
                game.Press("grabButton");
                game.WaitFor("== questCompleted");
                Assert.Contains("questTitle: Quest 1/4", game.screen);
                game.WaitFor("== questGrab");
                Assert.Contains("amountText: x50", game.screen);
                game.Press("grabButton");
                Assert.Contains("questDesc: Earn 300 gold", game.screen);
                game.WaitFor("questNumber: 0/300");
                // The gold works out as 375 once the 50-gold quest award is counted. The skips
                // below then cost 100, then 150, then 200, growing by 50 each time.
                Assert.Equal(375, account.gold.value);

                game.Press("skipQuestButton");
                Assert.Contains("Complete this quest now for 100 gold?", game.screen);
                game.Press("positioveButton");
                game.WaitFor("== questGrab");
                Assert.True(account.HasKnife("knife_ninja"));
                game.Press("grabButton");
                game.WaitFor("questText: Earn 600 gold");
                // 375 - 100 = 275 after the first skip, which also grants the knight knife award.
                Assert.Equal(275, account.gold.value);

                game.Press("skipQuestButton");
                Assert.Contains("Complete this quest now for 150 gold?", game.screen);
                game.Press("positioveButton");
                game.WaitFor("questTitle: Quest 4/4");
                // 275 - 150 = 125.
                Assert.Equal(125, account.gold.value);

                game.Press("skipQuestButton");
                Assert.Contains("Complete this quest now for 200 gold?", game.screen);
                game.Press("positioveButton");
                // A skip costing 200 is refused because 125 < 200. After the alert is dismissed,
                // the quest and the gold are unchanged.
                Assert.Contains("message: You don't have enough gold.", game.screen);
                game.Press("positioveButton");
                Assert.Contains("questTitle: Quest 4/4", game.screen);
                Assert.Equal(125, account.gold.value);
            }
        }

        [Fact]
        public void Quests_ReachedAwayFromTheMenu_CompleteOnceWhenThePlayerComesBack()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("playButton");
                // What a level's result grants.
                new GrantAwardCommand(AwardDef.NewGoldAward(100)).Execute();
                game.Back();
                game.WaitFor("== questCompleted");
                game.WaitFor("== questGrab");
                game.Press("grabButton");
                // One completion only: a second would show its own notice and award behind the first.
                Assert.DoesNotContain("== questGrab", game.screen);
                game.WaitFor("questText: Earn 300 gold");
                game.Wait(3f);
                Assert.DoesNotContain("== questGrab", game.screen);
                // 200 starting gold + 100 granted + the 50 quest award = 350. Any second
                // completion would have added another award.
                Assert.Equal(350, game.Resolve<IAccount>().gold.value);
            }
        }

        [Fact]
        public void QuestProgress_CountsGrantedGoldFromItsReveal_CompositeQuestsFollowTheirParts()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var quests = game.Resolve<Quests>();
                // The two-part quest is not revealed yet: applying it does nothing.
                var composite = game.Resolve<QuestSystem>().quests[3];
                Assert.False(composite.revealed);
                // The composite quest is applied before it is revealed, so it must not count the
                // gold granted below. That is why it reads 1 part only after the 200 grant.
                composite.Apply();
                Action<int> grantGold = amount => new GrantAwardCommand(AwardDef.NewGoldAward(amount)).Execute();

                grantGold(60);
                // Taking gold does not lower progress: the quest counts gold granted, so it stays
                // at 60 of 100. NextQuest throws while the quest is still locked.
                game.Resolve<IAccount>().TakeGold(50);
                Assert.Equal(60, quests.currentQuestValue);
                Assert.False(quests.currentQuest.unlocked);
                Assert.Throws<InvalidOperationException>(() => quests.NextQuest());
                grantGold(100);
                // 60 + 100 = 160 granted, but progress reads 100, capped at the goal, and the
                // quest unlocks.
                Assert.Equal(100, quests.currentQuestValue);
                Assert.True(quests.currentQuest.unlocked);

                quests.NextQuest();
                Assert.Equal(2, quests.currentQuestNum);
                Assert.Equal(0, quests.currentQuestValue);
                // Quest 2 carries an extra award and starts from 0. Quests 2 and 3 are completed
                // directly so the composite becomes current.
                Assert.True(quests.currentHasExtraAward);
                quests.CompleteQuest();
                quests.NextQuest();
                quests.CompleteQuest();

                quests.NextQuest();
                // The composite's total is its 2 parts. 200 gold completes one part and the
                // further 400 completes the other.
                Assert.Equal(2, quests.currentQuestTotal);
                grantGold(200);
                Assert.Equal(1, quests.currentQuest.value);
                grantGold(400);
                Assert.True(quests.currentQuest.unlocked);
                quests.NextQuest();
                // After the last quest there is no current quest.
                Assert.Null(quests.currentQuest);
            }
        }
    }
}
