/*
 * Roller model: a roll event, access to the last won item or a random item, model reuse, and roll
 * begin and end notifications.
 */
using Assets.game.model.item;
using System;

namespace Assets.game.views.roulette
{
    public interface IRouletteRollerModel
    {
        event Action roll;

        IRouletteRollerItemModel GetLastWinnedItem();

        IRouletteRollerItemModel GetRandomItem();

        void ReuseModel(IRouletteRollerItemModel model);

        void OnRollBegin();

        void OnRollEnd();
    }
}
