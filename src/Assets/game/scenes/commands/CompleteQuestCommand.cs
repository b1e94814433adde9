/*
 * Finishes the current quest. It shows the completion screen, grants any extra awards and the
 * quest gold, moves to the next quest and shows it. A locked quest is left alone unless
 * SetTryBuyCompletion(true) was called before Execute. In that case the user is offered to skip
 * the quest for gold, and a bought completion does not also pay out the quest gold. Declining, or
 * lacking gold, throws OperationCanceledException, which Execute swallows, so the command then
 * just completes.
 */
using System;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.logic.quests;
using Assets.game.model.shared.award;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;

namespace Assets.game.scenes.commands
{

    sealed class CompleteQuestCommand
    {

        readonly IAppRouter m_router;
        readonly Quests m_quests = Locator.Resolve<Quests>();
        readonly IAccount m_account = Locator.Resolve<IAccount>();

        /// <summary>
        /// Defaults to false, so a locked quest is skipped without a prompt.
        /// </summary>
        bool m_tryBuyCompletion = false;

        public CompleteQuestCommand(IAppRouter router)
        {
            m_router = router;
        }


        /// <summary>
        /// Returns this so the flag can be set in the same expression as Execute.
        /// </summary>
        public CompleteQuestCommand SetTryBuyCompletion(bool value)
        {
            m_tryBuyCompletion = value;
            return this;
        }


        public Future Execute()
        {
            return Future
                .Run(() =>
                    {
                        // With no current quest there is nothing to complete, and the future
                        // resolves at once.
                        if (m_quests.currentQuest == null)
                        {
                            return Future.Value();
                        }

                        if (!m_quests.currentQuest.unlocked)
                        {
                            if (!m_tryBuyCompletion)
                            {
                                return Future.Value();
                            }

                            // Passes false to Unlock: a completion bought with gold does not also
                            // earn questCompleteGold.
                            return Future.Value()
                                .Then(Buy)
                                .Then(() => Unlock(false));
                        }

                        return Unlock(true);
                    }
                )
                .Catch<OperationCanceledException>(ex => {});
        }


        Future Unlock(bool grantAwardGold)
        {
            // The amount is read when Unlock is called, before NextQuest runs later in the chain.
            var awardGold = m_quests.questCompleteGold;
            return Future
                .Value()
                .Then(() => m_router.ShowQuestCompleted())
                .Then(() =>
                    {
                        if (!m_quests.currentHasExtraAward)
                        {
                            return Future.Value();
                        }
                        // Grants every extra award first, then opens their grab screens in order.
                        return Future.Value()
                            .Then(() => Future.ForEach(m_quests.currentExtraAward,
                                                       award => new GrantAwardCommand(award).Execute()))
                            .Then(() => Future.ForEach(m_quests.currentExtraAward, award => OpenQuestAwardGrab(award)));
                    }
                )
                .Then(() =>
                    {
                        if (!grantAwardGold)
                        {
                            return Future.Value();
                        }
                        // For the gold award the grab screen opens before the grant, the reverse
                        // of the extra-award order.
                        return Future.Value()
                            .Then(()=>OpenQuestAwardGrab(AwardDef.NewGoldAward(awardGold)))
                            .Then(() => new GrantAwardCommand(AwardDef.NewGoldAward(awardGold)).Execute());
                    }
                )
                .Then(() => m_quests.NextQuest())
                .Then(() =>
                    {
                        // After the last quest there is no next quest to show.
                        if (m_quests.currentQuest == null)
                        {
                            return Future.Value();
                        }

                        return m_router.ShowQuestNext();
                    }
                );
        }

        private Future OpenQuestAwardGrab(AwardDef award)
        {
            return m_router.OpenGrab(Localization.Localize("QUEST_COMPLETED"), award, false);
        }

        Future Buy()
        {
            return Future.Run(() =>
                {
                    // The gold check happens only after the user agrees to skip. For example, a
                    // 30-gold skip with 20 gold shows the no-gold alert and then cancels.
                    var goldAmount = m_quests.skipQuestGold;
                    return AlertSkipForGold(goldAmount).Then(button =>
                        {
                            if (button != AlertButton.Positive)
                            {
                                throw new OperationCanceledException();
                            }

                            if (m_account.gold.value < goldAmount)
                            {
                                return AlertNoGold().Then(() =>
                                    {
                                        throw new OperationCanceledException();
                                    });
                            }

                            // The quest is marked complete and the gold is taken in the same step,
                            // only after both checks pass.
                            m_quests.CompleteQuest();
                            m_account.TakeGold(goldAmount);
                            return Future.Value();
                        }
                    );
                }
            );
        }


        Future<AlertButton> AlertSkipForGold(int skipGold)
        {
            var title = Localization.Localize("QUEST_SKIP_POPUP_TITLE");
            var message = Localization.Localize("QUEST_SKIP_POPUP_DESC", "num", skipGold);
            var buttonOk = Localization.Localize("QUEST_SKIP_POPUP_OK");
            var buttonNo = Localization.Localize("QUEST_SKIP_POPUP_NO");
            return m_router.Alert(title, message, true, buttonOk, buttonNo);
        }


        /// <summary>
        /// A single-button notice whose answer is ignored; the caller cancels once it closes.
        /// </summary>
        Future AlertNoGold()
        {
            var title = Localization.Localize("QUEST_SKIP_POPUP_TITLE");
            var message = Localization.Localize("QUEST_SKIP_POPUP_NO_GOLD_DESC");
            var buttonOk = Localization.Localize("QUEST_SKIP_POPUP_NO_GOLD_OK");
            return m_router.Alert(title, message, true, buttonOk);
        }
       
    }

}
