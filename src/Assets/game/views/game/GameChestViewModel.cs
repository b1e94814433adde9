/*
 * Model for the chest panel that holds a title value and an unlock callback, and OnUnlockClick
 * runs that callback through TryInvoke.
 */
using System;
using DraneTro.Async;

namespace Assets.game.views.game {

    public class GameChestViewModel : IGameChestViewModel {

        public GameChestViewModel(IAtom<string> title, Action onUnlock) {
            this.title = title;
            this.onUnlock = onUnlock;
        }

        public IAtom<string> title { get; }
        public Action onUnlock { get; }

        public void OnUnlockClick() => onUnlock.TryInvoke();
    }

}
