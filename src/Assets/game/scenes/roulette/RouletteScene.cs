/*
 * Runs the roulette screen and serves as its own view model. Atoms say whether a gold, ticket or
 * ad-paid spin is possible, what fee text to show and whether the spin buttons respond. The play
 * handlers either start a spin or show an alert that leads to the ad offer, the levels map or the
 * store. A spin charges the account, hands the prize to the roller model, waits for the roller's
 * end callback and then opens the award screen. While a spin runs, the gold and tickets shown stay
 * at their values from just before it.
 */
using System;
using Assets.game.logic;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.logic.ads;
using Assets.game.logic.tutorial;
using Assets.game.model.shared;
using Assets.game.model.shared.award;
using Assets.game.views.roulette;
using DraneTro.Async;
using DraneTro.Audio;
using DraneTro.Localization;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.scenes.roulette
{
    class RouletteScene : SingleViewScene<RouletteView, IRouletteModel>, IRouletteModel
    {
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly Tutorial m_tutorial = Locator.Resolve<Tutorial>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly AudioPlayer m_theme = Audio.GetPlayer(Defines.Audio.ROULETTE_THEME);
        private TimerAtom m_tenSecondTimer = new TimerAtom(10);

        private RouletteRollerModel m_roller;
        /// <summary>
        /// True from the start of Roll until the wheel stops or the spin fails; it freezes the
        /// shown balances and disables both spin buttons.
        /// </summary>
        private Atom<bool> m_isRolling;

        /// <summary>
        /// Balances captured by Roll before the fee is taken.
        /// </summary>
        private int m_beforeRollGold;
        private int m_beforeRollTicket;

        private IAtom<int> m_gold;
        private IAtom<int> m_ticket;
        /// <summary>
        /// Replaced on each Roll and completed by the roller's onRollEnd; the award screen waits on
        /// it.
        /// </summary>
        private Completer m_rollEndAwaiter;

        public RouletteScene(Transform parent = null)
        {
            // onRollEnd fires when OnRollEnd is invoked on the roller, completing the current
            // spin's awaiter.
            m_roller = new RouletteRollerModel
            {
                onRollEnd = () => m_rollEndAwaiter.Complete()
            };
            m_isRolling = Atom.Value(false);
            // While rolling, these show the captured balances, so the fee charged by SpinRoulette
            // stays hidden until the spin ends; canGoldRoll and canTicketRoll read them too.
            m_gold = Atom.Func(() => m_isRolling.value ? m_beforeRollGold : m_account.gold.value);
            m_ticket = Atom.Func(() => m_isRolling.value ? m_beforeRollTicket : m_account.tickets.value);

            canGoldRoll = Atom.Func(() => m_gold.value >= m_account.spinGoldFee.value);
            canTicketRoll = Atom.Func(() => m_ticket.value >= m_account.spinTicketsFee.value);
            // The timer's value is discarded; reading it makes this atom depend on the timer, so
            // ad readiness, which is read as a plain property, is checked again as the timer
            // changes.
            canAdsRoll = Atom.Func(() =>
            {
                m_tenSecondTimer.Get();
                return m_ads.IsRouletteRewardedReady;
            });

            // The gold text has three states in order: payable, payable with an ad, locked.
            // Example: a fee of 100 with 60 gold gives the ads text with num 60 and ads_num 40.
            goldFee = Atom.Func(() =>
            {
                if (canGoldRoll.value)
                {
                    return Localization.Localize("ROULETTE_FEE_GOLD", "num", m_account.spinGoldFee.value);
                }
                if (canAdsRoll.value)
                {
                    int needAds = m_account.spinGoldFee.value - m_gold.value;
                    return Localization.Localize("ROULETTE_FEE_GOLD_ADS", "num", m_gold.value, "ads_num", needAds);
                }
                return Localization.Localize("ROULETTE_FEE_GOLD_LOCKED", "num", m_account.spinGoldFee.value);
            });
            ticketFee = Atom.Func(() =>
            {
                var key = canTicketRoll.value ? "ROULETTE_FEE_TICKET" : "ROULETTE_FEE_TICKET_LOCKED";
                return Localization.Localize(key, "num", m_account.spinTicketsFee.value);
            });

            goldRollInteractable = Atom.Func(() => !m_isRolling.value);
            ticketRollInteractable = Atom.Func(() => !m_isRolling.value);

            SetHeader(new HeaderState
            {
                back = false,
                gold = true,
                ticket = true,
                settings = true,
                footer = true
            });

            // Runs last, so every atom is assigned before the view receives this model.
            CreateView(Defines.UI.Roulette, this, parent);
        }

        public IAtom<bool> canGoldRoll { get; private set; }
        public IAtom<bool> canTicketRoll { get; private set; }
        public IAtom<bool> canAdsRoll { get; private set; }
        public IAtom<bool> goldRollInteractable { get; private set; }
        public IAtom<bool> ticketRollInteractable { get; private set; }
        public IAtom<string> goldFee { get; private set; }
        public IAtom<string> ticketFee { get; private set; }

        public IRouletteRollerModel roller => m_roller;

        /// <summary>
        /// Leaving the scene refreshes the shown amounts and stops the theme, even mid-spin.
        /// </summary>
        protected override void OnDrop()
        {
            base.OnDrop();
            this.context.UpdateAmounts();
            m_theme.Stop();
        }

        /// <summary>
        /// If gold covers the fee, the spin starts at once; otherwise an available ad can pay, and
        /// with neither the alert offers the levels map.
        /// </summary>
        public void OnGoldPlay()
        {
            if (canGoldRoll.value)
            {
                Roll(SpinType.Gold);
            }
            else if (canAdsRoll.value)
            {
                // The first time, an alert explains the ad; only a positive answer completes that
                // tutorial step, so declining brings the alert back next time. Once completed, the
                // alert is skipped and true is passed on.
                Future.Run(() =>
                {
                    if (m_tutorial.Get(Defines.Tutorial.RouletteAds).completed)
                    {
                        return Future.Value(true);
                    }
                    return router.Alert(Localization.Localize("ROULETTE_NO_GOLD_ADS_POPUP_TITLE"),
                            Localization.Localize("ROULETTE_NO_GOLD_ADS_POPUP_DESC"), true,
                            Localization.Localize("ROULETTE_NO_GOLD_ADS_POPUP_OK"),
                            Localization.Localize("ROULETTE_NO_GOLD_ADS_POPUP_NO"))
                        .Then(button =>
                        {
                            var show = button == AlertButton.Positive;
                            if (show)
                            {
                                m_tutorial.Get(Defines.Tutorial.RouletteAds).Complete();
                            }
                            return Future.Value(show);
                        });
                })
                    .Then((bool show) =>
                    {
                        // Readiness is checked again because the ad may have stopped being ready
                        // while the alert was open.
                        if (!show || !m_ads.IsRouletteRewardedReady)
                        {
                            return Future.Value();
                        }
                        // Ad, a half-second pause, a gold spin, then analytics; a cancellation
                        // anywhere in this chain is caught and ends it quietly, skipping the later
                        // steps.
                        return Future.Value()
                            .Then(() => this.m_ads.ShowRouletteRewarded())
                            .Then(() => Future.Delayed(0.5f))
                            .Then(() => this.Roll(SpinType.Gold))
                            .Then(() => this.m_analytics.WatchRouletteRewardedAd())
                            .Catch((OperationCanceledException ex) => { });
                    });
            }
            else
            {
                router.Alert(Localization.Localize("ROULETTE_NO_GOLD_POPUP_TITLE"),
                        Localization.Localize("ROULETTE_NO_GOLD_POPUP_DESC"), true,
                        Localization.Localize("ROULETTE_NO_GOLD_POPUP_OK"),
                        Localization.Localize("ROULETTE_NO_GOLD_POPUP_NO"))
                    .Then(button =>
                    {
                        if (button == AlertButton.Positive)
                        {
                            // A positive answer opens the levels map behind a loader.
                            router.OpenLoader(progress => router.OpenLevelsMap(progress));
                        }
                    });
            }
        }

        public void OnTicketPlay()
        {
            if (canTicketRoll.value)
            {
                Roll(SpinType.Tickets);
            }
            else
            {
                router.Alert(Localization.Localize("ROULETTE_NO_TICKET_POPUP_TITLE"),
                        Localization.Localize("ROULETTE_NO_TICKET_POPUP_DESC"), true,
                        Localization.Localize("ROULETTE_NO_TICKET_POPUP_OK"),
                        Localization.Localize("ROULETTE_NO_TICKET_POPUP_NO"))
                    .Then(button =>
                    {
                        if (button == AlertButton.Positive)
                        {
                            // A positive answer opens the store.
                            router.OpenStore();
                        }
                    });
            }
        }

        /// <summary>
        /// The balances are captured before m_isRolling turns true, because that switch makes
        /// m_gold and m_ticket show the captured values at once.
        /// </summary>
        private void Roll(SpinType spinType)
        {
            this.m_beforeRollGold = this.m_account.gold.value;
            this.m_beforeRollTicket = this.m_account.tickets.value;
            this.m_isRolling.value = true;
            // Clears the roller's history, sets its placeholder prize and raises its roll event.
            this.m_roller.Roll();
            // A new completer per spin, so a completion from an earlier spin can't release this
            // one.
            this.m_rollEndAwaiter = new Completer();
            this.m_theme.Play();
            // SpinRoulette receives FreezeAmounts as a callback and yields the prize, which is
            // then carried through the chain.
            Future.Value()
                .Then(() => this.m_account.SpinRoulette(spinType, () => this.context.FreezeAmounts()))
                .Then((reward) =>
                {
                    // Giving the prize to the roller lets the wheel land on it; the next step
                    // holds the prize until the roller reports the end.
                    m_roller.SetReward(reward);
                })
                .Then((reward) => this.m_rollEndAwaiter.future.Then(() => Future.Value(reward)))
                .Then(() =>
                {
                    // The flag clears before the award screen opens, so live balances show again
                    // behind it.
                    this.m_isRolling.value = false;
                    this.m_theme.Stop();
                })
                .Then((reward) =>
                {
                    var title = Localization.Localize("YOUR_AWARD");
                    // The award screen opens only after the wheel has stopped.
                    return this.router.OpenGrab(title, reward, true);
                })
                .WhenComplete(() =>
                {
                    // A failed spin skips the steps above, so the wheel is released here too.
                    this.m_isRolling.value = false;
                    this.m_theme.Stop();
                    // Refreshes the shown amounts once the whole chain, award screen included, has
                    // settled.
                    this.context.UpdateAmounts();
                });
        }
    }
}
