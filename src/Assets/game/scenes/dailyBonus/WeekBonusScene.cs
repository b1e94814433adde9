/*
 * Builds the week-bonus screen. The scene resolves the WeekBonus logic, wraps its values in
 * Atom.Func lambdas and passes them to a WeekBonusView through a view model. For each day from 1
 * to daysCount it picks an item view model by award type. Each item derives its labels and state
 * from its day number and the shared currentDay atom. The countdown text is localized with a key
 * chosen from the remaining time, and the claim action runs GrabWeekBonusCommand and then routes
 * back out of the scene.
 */
using System;
using System.Linq;
using DraneTro.Async;
using DraneTro.resources;
using DraneTro.Unity;
using DraneTro.Localization;
using Assets.game.logic.weekBonus;
using Assets.game.views.weekBonus;
using Assets.game.scenes.commands;

namespace Assets.game.scenes.dailyBonus {
    class WeekBonusScene : SingleViewScene<WeekBonusView,IWeekBonusViewModel> {

        /// <summary>
        /// Resolved in a field initializer, which runs before the constructor body, so
        /// CreateWeekBonusViewModel can already read it.
        /// </summary>
        private readonly WeekBonus m_weekBonus = Locator.Resolve<WeekBonus>();

        public WeekBonusScene() {
            // The view model must exist before CreateView, which receives it together with the
            // view definition.
            var viewModel = CreateWeekBonusViewModel();
            CreateView( Defines.UI.WeekBonus, viewModel );
            SetHeader( new HeaderState { back = false, ticket = false, gold = false, settings = false, footer = false } );
        }

        private IWeekBonusViewModel CreateWeekBonusViewModel() {
            // The read sits inside a lambda, so canGetNextBonus is read each time the atom is
            // evaluated rather than once here.
            var canGetNextBonus = Atom.Func( () => m_weekBonus.canGetNextBonus.value );
            return new WeekBonusViewModel(
                    Atom.Func(
                        () =>
                            Enumerable
                            .Range( 1, m_weekBonus.daysCount )
                            .Select( day => CreateItemViewModel( m_weekBonus.GetAwardByDay( day ), day ) )
                            .ToArray()
                    ),
                    canGetNextBonus,
                    Atom.Func(
                        () => {
                            var timeToNextBonus = m_weekBonus.timeToNextBonus.value;
                            // A null time means there is no countdown to show, so the label is
                            // empty.
                            if (timeToNextBonus == null) {
                                return string.Empty;
                            }
                            // TotalHours is truncated and can exceed 23, while Minutes and Seconds
                            // are only the parts within the hour and the minute. For 1h 5m 30s
                            // this gives h=1, m=5, s=30 and key TIME_H_M. For 42s it gives TIME_S.
                            var h = (int)timeToNextBonus.Value.TotalHours;
                            var m = timeToNextBonus.Value.Minutes;
                            var s = timeToNextBonus.Value.Seconds;
                            var key = h >= 1 ? "TIME_H_M"
                                            : m >= 1 ? "TIME_M_S"
                                            : "TIME_S";

                            // All three values are passed whichever key is chosen, and the
                            // localized string uses the ones it needs.
                            return Localization.Localize(key, "hour", h, "min", m, "sec", s);
                        }
                    ),
                    () => {
                        // The flag is checked again at tap time, so the action does nothing when
                        // no bonus can be claimed.
                        if (!m_weekBonus.canGetNextBonus.value) {
                            return;
                        }

                        // The chain starts from Future.Value(), runs the grab command in Then, and
                        // routes this scene back when the chain completes.
                        Future.Value()
                        .Then(() => context.ExecuteCommand(new GrabWeekBonusCommand()))
                        .WhenComplete(() => router.RouteBack(this))
                        ;
                    }
            );
        }

        IWeekBonusItemViewModel CreateItemViewModel( model.shared.award.AwardDef awardDef, int day ) {
            // Knife and Box share the knife item view model, and Gold and Ticket share the
            // currency one. Any other award type throws, which aborts building the whole item
            // array.
            switch (awardDef.type) {
                case model.shared.award.AwardType.Character:
                    return CreateCharacterItemViewModel( awardDef, day );
                case model.shared.award.AwardType.Knife:
                case model.shared.award.AwardType.Box:
                    return CreateKnifeItemViewModel( awardDef, day );
                case model.shared.award.AwardType.Gold:
                case model.shared.award.AwardType.Ticket:
                    return CreateCurrencyItemViewModel( awardDef, day );
                default:
                    throw new System.ArgumentException( awardDef.type + "not supported in weekBonus" );
            }
        }

        IWeekBonusItemViewModel CreateKnifeItemViewModel( model.shared.award.AwardDef awardDef, int day ) {
            // The currentDay atom is passed whole rather than as a value, so each item's state is
            // computed from it when read.
            return new WeekBonusKnifeItemViewModel( awardDef, day, m_weekBonus.currentDay );
        }
        IWeekBonusItemViewModel CreateCharacterItemViewModel( model.shared.award.AwardDef awardDef, int day ) {
            return new WeekBonusCharacterItemViewModel( awardDef, day, m_weekBonus.currentDay );
        }
        IWeekBonusItemViewModel CreateCurrencyItemViewModel( model.shared.award.AwardDef awardDef, int day ) {
            return new WeekBonusCurrencyItemViewModel( awardDef, day, m_weekBonus.currentDay );
        }
    }
    class WeekBonusKnifeItemViewModel : views.weekBonus.items.IWeekBonusKnifeItemViewModel {
        public WeekBonusKnifeItemViewModel( model.shared.award.AwardDef award, int dayNum, Atom<int>currentDay ) {
            type = Atom.Func( () => model.shared.award.AwardUtils.GetAwardTypeKey( award.type ) );
            day = Atom.Func( () => DayFormatter.GetDay( dayNum ) );
            state = Atom.Func( () => WeekBonusItemStateUtils.GetWeekBonusItemState( dayNum, currentDay.value ) );
            // The icon comes from the sprite path of the repository entry matching this award.
            icon = Atom.Func( () => m_resources.LoadSprite( m_knivesRepo.GetItem( award ).icon ) );
        }

        readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        readonly logic.itemRepo.ItemRepo m_knivesRepo = Locator.Resolve<logic.itemRepo.ItemRepo>();

        public IAtom<string> type { get; set; }
        public IAtom<string> day { get; set; }
        public IAtom<WeekBonusItemState> state { get; set; }
        public string key { get; set; }
        public IAtom<UnityEngine.Sprite> icon { get; set; }
    }
    class WeekBonusCharacterItemViewModel : views.weekBonus.items.IWeekBonusCharacterItemViewModel {
        public WeekBonusCharacterItemViewModel( model.shared.award.AwardDef award, int dayNum, Atom<int> currentDay ) {
            type = Atom.Func( () => model.shared.award.AwardUtils.GetAwardTypeKey( award.type ) );
            day = Atom.Func( () => DayFormatter.GetDay( dayNum ) );
            state = Atom.Func( () => WeekBonusItemStateUtils.GetWeekBonusItemState( dayNum, currentDay.value ) );
            // The repository entry is looked up from the award itself, the same way as for knife
            // items.
            icon = Atom.Func( () => m_resources.LoadSprite( m_characterRepo.GetItem( award ).icon ) );
        }

        readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        readonly logic.itemRepo.ItemRepo m_characterRepo = Locator.Resolve<logic.itemRepo.ItemRepo>();

        public IAtom<string> type { get; set; }
        public IAtom<string> day { get; set; }
        public IAtom<WeekBonusItemState> state { get; set; }
        public string key { get; set; }
        public IAtom<UnityEngine.Sprite> icon { get; set; }
    }
    class WeekBonusCurrencyItemViewModel : views.weekBonus.items.IWeekBonusCurrencyItemViewModel {
        public WeekBonusCurrencyItemViewModel( model.shared.award.AwardDef award, int dayNum, Atom<int> currentDay ) {
            // The type label comes from the day number via WeekBonus, not from the award's own
            // type as in the other item view models.
            type = Atom.Func( () => m_weekBonus.GetTypeByDay( dayNum ) );
            // Only currency items carry an amount, formatted through AmountFormatter.
            amount = Atom.Func( () => AmountFormatter.GetAmount( award.amount ) );
            day = Atom.Func( () => DayFormatter.GetDay( dayNum ) );
            state = Atom.Func( () => WeekBonusItemStateUtils.GetWeekBonusItemState( dayNum, currentDay.value ) );
        }
        readonly WeekBonus m_weekBonus = Locator.Resolve<WeekBonus>();

        public IAtom<string> type { get; set; }
        public IAtom<string> amount { get; set; }
        public IAtom<string> day { get; set; }
        public IAtom<WeekBonusItemState> state { get; set; }
        public string key { get; set; }
    }
    static class DayFormatter {
        public static string GetDay( int day ) {
            // The day number is substituted into the localized label as "num".
            return Localization.Localize( "DAILYBONUS_VIEW_DAY_LABEL", "num", day );
        }
    }
    static class AmountFormatter {
        public static string GetAmount( int amount ) {
            return Localization.Localize( "DAILYBUNOS_VIEW_AMOUNT", "num", amount );
        }
    }
    static class WeekBonusItemStateUtils {
        /// <summary>
        /// The checks run in order, so the Tomorrow case is caught before the final Later case.
        /// With current 3, day 3 is Today, day 4 is Tomorrow, days 1 and 2 are Earlier and day 5
        /// onward is Later.
        /// </summary>
        public static WeekBonusItemState GetWeekBonusItemState( int day, int current ) {
            if (current == day) {
                return WeekBonusItemState.Today;
            }
            if (current + 1 == day) {
                return WeekBonusItemState.Tomorrow;
            }
            if( day < current ) {
                return WeekBonusItemState.Earlier;
            }
            return WeekBonusItemState.Later;
        }
    }
}
