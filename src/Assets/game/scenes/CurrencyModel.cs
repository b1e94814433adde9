/*
 * Wraps one currency's live amount atom so that the shown amount can be frozen. While frozen,
 * amount reports a snapshot taken at FreezeAmount; otherwise it follows the live atom. Name and
 * visibility are atoms, and add clicks pass the name to an optional callback.
 */
using System;
using Assets.game.views.currencies;
using DraneTro.Async;

namespace Assets.game.scenes
{
    class CurrencyModel: ICurrencyModel
    {
        
        readonly Atom<bool> m_visible;
        readonly Atom<bool> m_freezed = Atom.Value(false);
        readonly IAtom<int> m_realAmount;
        readonly Atom<int> m_displayAmount;

        public Action<string> onAddClick;

        public CurrencyModel(string name, IAtom<int> amount, bool visible = false)
        {
            m_visible = Atom.Value(visible);
            m_realAmount = amount;
            m_displayAmount = Atom.Value(amount.value);
            this.name = Atom.Value(name);
            // Example: the live value is 100 and FreezeAmount is called; the live value then
            // becomes 150, but amount stays 100 until UpdateAmount, after which it reads 150.
            this.amount = Atom.Func(() => m_freezed.value ? m_displayAmount.value : m_realAmount.value);
        }

        public IAtom<bool> visible { get { return m_visible; } }

        public IAtom<int> amount { get; private set; }
        public IAtom<string> name { get; private set; }

        public Action onParticleDestroyed { get; set; }
        public Action onParticlesStop { get; set; }

        public void FreezeAmount()
        {
            m_freezed.value = true;
            // The snapshot is taken at freeze time, so calling FreezeAmount again while frozen
            // refreshes it to the current live value.
            m_displayAmount.value = m_realAmount.value;
        }
        public void UpdateAmount() { m_freezed.value = false; }

        public void SetVisible(bool visible) { m_visible.value = visible; }
        public void OnAddClick() {
            if (onAddClick != null)
                onAddClick(this.name.value);
        }
    }
}
