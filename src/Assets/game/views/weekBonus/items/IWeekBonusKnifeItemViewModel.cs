/*
 * A weekly bonus day model with a reactive icon sprite; this interface picks its tile.
 */
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.weekBonus.items
{
    public interface IWeekBonusKnifeItemViewModel : IWeekBonusItemViewModel
    {
        IAtom<Sprite> icon { get; }
    }
}
