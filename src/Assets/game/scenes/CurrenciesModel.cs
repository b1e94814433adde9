/*
 * Backs a currencies bar with gold and ticket models built from the resolved account's amount
 * atoms, plus back and settings visibility flags held in atoms. Freeze and update calls fan out to
 * both currency models, so their shown amounts pause and resume together. Visibility setters write
 * through to the matching atom or model, and click handlers forward to caller-assigned actions.
 */
using System;
using Assets.game.logic.account;
using Assets.game.views.currencies;
using DraneTro.Async;
using DraneTro.Unity;

namespace Assets.game.scenes
{
    class CurrenciesModel: ICurrenciesModel
    {
        readonly IAccount m_account = Locator.Resolve<IAccount>();
        readonly Atom<bool> m_backVisible = Atom.Value(false);
        readonly Atom<bool> m_settingsVisibility = Atom.Value(false);

        CurrencyModel m_goldModel;
        CurrencyModel m_ticketModel;

        public Action onBackClick;
        public Action onSettingsClick;

        public CurrenciesModel(Action<string> onAddCurrency)
        {
            // badInternet is a function atom that always yields false.
            badInternet = Atom.Func(() => false);
            m_goldModel = new CurrencyModel("gold", m_account.gold);
            // Only the ticket model gets the add-click callback; gold's onAddClick stays null, so
            // its OnAddClick does nothing.
            m_ticketModel = new CurrencyModel("ticket", m_account.tickets){onAddClick = onAddCurrency };
        }

        public IAtom<bool> backVisible { get { return m_backVisible; } }
        public IAtom<bool> badInternet { get; private set; }
        public IAtom<bool> settingsVisibility { get { return m_settingsVisibility; } }

        public ICurrencyModel goldModel { get { return m_goldModel; } }
        public ICurrencyModel ticketModel { get { return m_ticketModel; } }

        /// <summary>
        /// After this call, both amount atoms report the values captured now, until UpdateAmounts
        /// is called.
        /// </summary>
        public void FreezeAmounts()
        {
            m_goldModel.FreezeAmount();
            m_ticketModel.FreezeAmount();
        }

        public void UpdateAmounts()
        {
            m_goldModel.UpdateAmount();
            m_ticketModel.UpdateAmount();
        }

        public void SetBackVisible(bool visible) {
            m_backVisible.value = visible;
        }

        public void SetSettingsVisible(bool visible) {
            m_settingsVisibility.value = visible;
        }
        
        public void SetTicketVisible(bool visible) {
            m_ticketModel.SetVisible(visible);
        }
        
        public void SetGoldVisible(bool visible) {
            m_goldModel.SetVisible(visible);
        }
        
        /// <summary>
        /// Does nothing when no back handler is assigned.
        /// </summary>
        public void OnBackClick() {
            if (onBackClick != null)
                onBackClick();
        }
        
        public void OnSettingsClick() {
            onSettingsClick.TryInvoke();
        }
    }
}
