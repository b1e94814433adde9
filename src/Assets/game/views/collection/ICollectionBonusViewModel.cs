/*
 * Keyed collection bonus with a revealed flag and handlers for grab and info clicks.
 */
using DraneTro.Async;

namespace Assets.game.views.collection
{
    public interface ICollectionBonusViewModel : ICollectionItemViewModel, IHasKey
    {
        IAtom<bool> revealed { get; }
        void OnGrabClick();
        void OnInfoClick();
    }
}
