/*
 * One roller cell: observable type, amount and rarity strings, plus the item sprite.
 */
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.roulette
{
    public interface IRouletteRollerItemModel
    {
        IAtom<string> type { get; }

        IAtom<string> amount { get; }

        IAtom<string> itemRarity { get; }

        IAtom<Sprite> itemSprite { get; }
    }
}
