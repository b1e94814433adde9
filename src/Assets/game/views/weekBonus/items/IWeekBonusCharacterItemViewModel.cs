/*
 * A weekly bonus day model with a reactive icon sprite; this interface picks the tile view.
 */
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.weekBonus.items
{
    public interface IWeekBonusCharacterItemViewModel : IWeekBonusItemViewModel
    {
        IAtom<Sprite> icon { get; }
    }
}
