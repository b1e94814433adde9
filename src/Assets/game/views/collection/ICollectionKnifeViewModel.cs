/*
 * Keyed knife item with observable sprite, rarity, state, price and requirement, plus a tap
 * action.
 */
using DraneTro.Async;
using System;
using UnityEngine;

namespace Assets.game.views.collection
{
    public interface ICollectionKnifeViewModel : ICollectionItemViewModel, IHasKey
    {
        IAtom<Sprite> sprite { get; }
        IAtom<string> rarity { get; }
        IAtom<KnifeState> state { get; }
        IAtom<string> price { get; }
        IAtom<string> requirement { get; }

        Action onTap { get; }
    }

    /// <summary>
    /// Six display states: none, active, revealed, and three locked variants for buy, ads buy or
    /// requirement.
    /// </summary>
    public enum KnifeState
    {
        None,
        Active,
        Revealed,
        LockedBuy,
        LockedAdsBuy,
        LockedRequirement,
    }
}
