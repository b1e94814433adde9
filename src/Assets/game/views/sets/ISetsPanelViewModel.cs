/*
 * Keyed set panel: a title and a revealed title, a revealed flag, a preview sprite, and an
 * observable array of collection item models.
 */
using Assets.game.views.collection;
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.sets
{
    public interface ISetsPanelViewModel : IHasKey
    {
        IAtom<string> title { get; }
        IAtom<string> revealedTitle { get; }
        IAtom<bool> revealed { get; }
        IAtom<Sprite> preview { get; }
        IAtom<ICollectionItemViewModel[]> items { get; }
    }
}
