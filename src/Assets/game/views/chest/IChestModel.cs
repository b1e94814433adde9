/*
 * Chest contents as collection items, plus an onGrab action.
 */
using Assets.game.views.collection;
using System;

namespace Assets.game.views.chest
{
    public interface IChestModel
    {
        ICollectionItems items { get; }

        Action onGrab { get; }
    }
}
