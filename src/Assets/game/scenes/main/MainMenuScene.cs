/*
 * Builds the home page of the main menu. It sets the header and creates the view from a model of
 * derived atoms and click handlers. At creation it chains quest completion, ads initialization and
 * the week bonus popup into one future, adding each step only when its condition holds. Later
 * resumes check the quest again, and back asks before quitting. The bonus view model gets its grab
 * action here, and a cancelled grab is swallowed.
 */
using System;
using System.Linq;
using Assets.game.logic;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.quests;
using Assets.game.logic.starterpack;
using Assets.game.logic.weekBonus;
using Assets.game.model.shared.award;
using Assets.game.scenes.commands;
using Assets.game.scenes.helpers;
using Assets.game.scenes.interators;
using Assets.game.views.mainMenu;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.scenes.main
{
    internal class MainMenuScene : SingleViewScene<MainMenuView, IMainMenuModel>
    {
        readonly DraneTro.Ads.IAdsService m_adsService = Locator.Resolve<DraneTro.Ads.IAdsService>();
        readonly Ads m_ads = Locator.Resolve<Ads>();
        readonly IAccount m_account = Locator.Resolve<IAccount>();
        readonly Quests m_quests = Locator.Resolve<Quests>();
        readonly WeekBonus m_weekBonus = Locator.Resolve<WeekBonus>();
        readonly Starterpack m_starterpack = Locator.Resolve<Starterpack>();
        readonly QuestHelper m_questHelper = new QuestHelper();
        /// <summary>
        /// Read inside canSpin only for its changing value, so that atom can recompute as the timer
        /// ticks even when no account state changes.
        /// </summary>
        readonly TimerAtom m_minuteTimer = new TimerAtom(60);
        readonly SetsInteractor m_SetsInteractor = Locator.Resolve<SetsInteractor>();
        /// <summary>
        /// False until the first resume, so OnResume can tell the resume that comes with creation
        /// from a real return to this screen.
        /// </summary>
        bool m_resumed;

        public MainMenuScene(Transform parent = null)
        {
            SetHeader(new HeaderState
            {
                back = false,
                gold = true,
                ticket = true,
                settings = true,
                footer = true
            });
            CreateView(Defines.UI.MainMenu, CreateMainMenuModel(), parent);

            // Starts a chain that each optional step below extends with Then, so the chosen steps
            // run one after another in the order they are added.
            var future = Future.Value();
            if (m_quests.currentQuest != null && m_quests.currentQuest.unlocked)
            {
                future = future.Then(() => new CompleteQuestCommand(router).Execute());
            }

            if (!m_adsService.isInitialized)
            {
                future = future.Then(() => m_adsService.Initialize());
            }

            // Day 0 means no week bonus is active yet. Activating one here, before canGetNextBonus
            // is read below, lets that check see the state after activation.
            if (m_weekBonus.currentDay.value == 0)
            {
                m_weekBonus.ActivateNextBonus();
            }

            if (m_weekBonus.canGetNextBonus.value)
            {
                future = future.Then(()=> router.OpenWeekBonus());
            }

            m_ads.CheckBanner();
        }

        /// <summary>
        /// A quest may have been unlocked while another screen was on top, so completion is checked
        /// again on return. The first resume comes with the scene's creation, whose start steps
        /// already complete the quest.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            var returned = m_resumed;
            m_resumed = true;
            if (returned && m_quests.currentQuest != null && m_quests.currentQuest.unlocked)
            {
                new CompleteQuestCommand(router).Execute();
            }
        }

        protected override void OnBack()
        {
            var title = Localization.Localize("EXITGAME_POPUP_TITLE");
            var text = Localization.Localize("EXITGAME_POPUP_DESC");
            var yesButton = Localization.Localize("EXITGAME_POPUP_OK");
            var noButton = Localization.Localize("EXITGAME_POPUP_NO");
            router
                .Alert(title, text, true, noButton, yesButton)
                .Then(button =>
                {
                    // Only the Negative answer quits the application; any other button closes the
                    // alert with no effect.
                    if (button == AlertButton.Negative)
                    {
                        Application.Quit();
                    }
                });
        }

        IMainMenuModel CreateMainMenuModel()
        {
            return new MainMenuModel
            {
                bestScore = m_account.bestScore,
                canSpin = Atom.Func(() =>
                {
                    m_minuteTimer.Get();
                    // A spin is offered when the account's CanSpin passes or when a roulette
                    // rewarded ad is ready.
                    return m_account.CanSpin() || m_ads.IsRouletteRewardedReady;
                }),
                newCollection = Atom.Func(()=>  
                { 
                    return string.Empty; 
                }), 
                newSets = Atom.Func(() => 
                { 
                    int newCount = m_SetsInteractor.newItemSets.value;
                    // No new sets gives an empty badge text; for example, 3 new sets gives "3".
                    return newCount == 0 ? string.Empty : newCount.ToString();
                }), 

                questTitle = Atom.Func(() => m_questHelper.GetQuestLocalizedTitle()),
                questText = Atom.Func(() => m_questHelper.GetQuestLocalizedDescription()),
                questNumber = Atom.Func(() => m_questHelper.GetQuestLocalizedProgress()),
                questProgress = Atom.Func(() => m_questHelper.GetQuestProgress01()),
                questCanClose = Atom.Func(() => m_questHelper.CanClose()),
                bonus = CreateMainMenuBonusViewModel(),

                starterpackActive = Atom.Func(() =>
                {
                    // The pack stays shown only while at least one of its knife, box or character
                    // awards is still unowned. An award type the pack lacks counts as owned, so
                    // once every listed award is owned the pack hides.
                    if (!m_starterpack.isCurrentActive)
                        return false;

                    var knifeAward = m_starterpack.currentItem.awards.FirstOrDefault(o => o.type == AwardType.Knife);
                    var boxAward = m_starterpack.currentItem.awards.FirstOrDefault(o => o.type == AwardType.Box);
                    var knifeCompleted = knifeAward == null || m_account.HasKnife(knifeAward.awardKey);
                    var boxCompleted = boxAward == null || m_account.HasBox(boxAward.awardKey);
                    var characterAward = m_starterpack.currentItem.awards.FirstOrDefault(o => o.type == AwardType.Character);
                    var characterCompleted = characterAward == null || m_account.HasCharacter(characterAward.awardKey);

                    return !knifeCompleted || !boxCompleted || !characterCompleted;
                }),
                starterpackTimeLeft = Atom.Func(() =>
                {
                    var timeLeft = m_starterpack.currentActiveTimeLeft;
                    // A null time left means there is no running timer, which shows as an empty
                    // string.
                    if (timeLeft == null) return string.Empty;

                    var time = timeLeft.Value;
                    var hours = (int)time.TotalHours;
                    var minutes = time.Minutes;
                    var seconds = time.Seconds;

                    // All three values are passed whichever key is chosen; 2h 10m 5s picks
                    // TIME_H_M, while 0h 0m 42s picks TIME_S.
                    var key = hours >= 1 ? "TIME_H_M" :
                              minutes >= 1 ? "TIME_M_S" : "TIME_S";
                    return Localization.Localize(key, "hour", hours, "min", minutes, "sec", seconds);
                }),

                onLeaderboardClick = () =>
                {
                },
                onPlayClick = () =>
                {
                    // Play opens the loader and passes its progress handler into OpenLevelsMap.
                    router.OpenLoader((progress) => router.OpenLevelsMap(progress));

                },
                onVkClick = () =>
                {
                },
                onStarterpackClick = () =>
                {
                    router.OpenStarterpack();
                },
                onPvpClick = () =>
                {
                    router.OpenPvpLock();
                },
                onSkipQuestClick = () =>
                {
                    // Skipping runs the same completion command as the automatic path, but with
                    // buying the completion enabled.
                    new CompleteQuestCommand(router)
                        .SetTryBuyCompletion(true)
                        .Execute();
                },
            };
        }

        IMainMenuBonusViewModel CreateMainMenuBonusViewModel()
        {
            return new MainMenuBonusViewModel
            {
                onGrab = () =>
                {
                    // Only OperationCanceledException is caught here, so a cancelled grab ends
                    // with no effect.
                    new GrabAdsTimeBonusAwardCommand()
                        .Execute()
                        .Catch<OperationCanceledException>(ex =>
                        {
                            //do nothing
                        });
                }
            };
        }
    }
}
