/*
 * Data for one set panel: title, revealed flag and its caption, the collection items shown in the
 * slots, a preview sprite, and a key exposed through IHasKey.
 */
using Assets.game.views.collection;
using DraneTro.Async;

namespace Assets.game.views.sets
{
    public class SetsPanelViewModel : ISetsPanelViewModel, IHasKey
    {
        public string key { get; set; }

        public IAtom<string> title { get ; set ; }
        public IAtom<bool> revealed { get; set; }
        public IAtom<string> revealedTitle { get; set; }
        public IAtom<ICollectionItemViewModel[]> items { get; set; }
        public IAtom<UnityEngine.Sprite> preview { get ; set ; }
    }
}
