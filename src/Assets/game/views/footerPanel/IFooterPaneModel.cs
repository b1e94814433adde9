/*
 * Footer panel model: new-item strings for collection and sets, a can-spin flag, and click
 * handlers for roulette, collection, shop, sets and play.
 */
using DraneTro.Async;

namespace Assets.game.views.footerPanel
{
    public interface IFooterPaneModel
    {
        IAtom<string> newCollection { get; }

        IAtom<string> newSets { get; }

        IAtom<bool> canSpin { get; }

        void OnRouletteClick();

        void OnCollectionClick();

        void OnShopClick();

        void OnSetsClick();

        void OnPlayClick();
    }
}
