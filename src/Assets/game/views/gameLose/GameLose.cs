/*
 * Carries the lose screen's level label, backpack items and three button actions, all fixed at
 * construction; each click method forwards to its stored Action.
 */
using System;
using Assets.game.views.collection;
using DraneTro.Async;

namespace Assets.game.views.gameLose {

    /// <summary>
    /// Immutable lose model; null actions make the matching buttons do nothing.
    /// </summary>
    public class GameLose : IGameLose {
        public GameLose(IAtom<string> levelNum,
                        ICollectionItems backpack,
                        Action onRelive,
                        Action onReplay,
                        Action onQuit) {
            this.levelNum = levelNum;
            this.backpack = backpack;
            this.onRelive = onRelive;
            this.onReplay = onReplay;
            this.onQuit = onQuit;
        }

        public IAtom<string> levelNum { get; }
        public ICollectionItems backpack { get; }
        public Action onRelive { get; }
        public Action onReplay { get; }
        public Action onQuit { get; }

        /// <summary>
        /// Because the getters have no setters, a caller that wants different relive, replay or
        /// quit behaviour must build a new instance rather than reassign an Action.
        /// </summary>
        public void OnQuit() => onQuit.TryInvoke();
        public void OnRelive() => onRelive.TryInvoke();
        public void OnReplay() => onReplay.TryInvoke();
    }

}
