/*
 * Plain settable data for the pause screen: the backpack items and the resume, exit and replay
 * actions.
 */
using System;
using Assets.game.views.collection;
using DraneTro.Async;
namespace Assets.game.views.game
{
    public class GamePauseViewModel
    {
        public ICollectionItems backpack { get; set; }
        public Action onResume { get; set; }
        public Action onExit { get; set; }
        public Action onReplay { get; set; }
    }

}
