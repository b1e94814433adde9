/*
 * Keyed currency item exposing an observable amount and a type string.
 */
using DraneTro.Async;

namespace Assets.game.views.collection
{
    public interface ICollectionCurrencyViewModel : ICollectionItemViewModel, IHasKey
    {
        IAtom<int> amount { get; }
        IAtom<string> type { get; }
    }
}
