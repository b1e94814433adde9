/*
 * Declares the player's account state and the operations that change it. Scores, currencies, spin
 * fees, active items, owned item lists, levels, chapters, the ads flag and grabbed sets are all
 * exposed as IAtom values. The methods act on that state: they activate items, take or decrement
 * gold and tickets, give rewards and awards, add chapters and levels, store and read per-level
 * data, disable ads, grab sets and spin the roulette.
 */
using Assets.game.model.shared.award;
using DraneTro.Async;
using UnityEngine;
using System;

namespace Assets.game.logic.account
{
    public interface IAccount
    {
        IAtom<int> bestScore { get; }

        IAtom<int> gold { get; }

        IAtom<int> tickets { get; }

        IAtom<int> spinGoldFee { get; }

        IAtom<int> spinTicketsFee { get; }

        IAtom<string> activeKnife { get; }
        IAtom<string> activeCharacter { get; }
        IAtom<string> activeBox { get; }

        IAtom<string[]> knives { get; }
        IAtom<string[]> characters { get; }
        IAtom<string[]> boxes { get; }

        IAtom<string[]> levels { get; }

        IAtom<string[]> chapters { get; }

        IAtom<bool> adsDisabled { get; }

        IAtom<string[]> grabbedSets { get; }

        void ActivateKnife(string knife);

        void ActivateCharacter(string character);

        void ActivateBox(string box);


        void TakeTicket(int amount);

        void TakeGold(int amount);

        void GiveFlipReward(int gold, int score);

        /// <summary>
        /// The optional callback defaults to null, and the Future yields the AwardDef.
        /// </summary>
        Future<AwardDef> SpinRoulette(SpinType spinType, Action onFeeTaked = null);

        void AddAward(AwardDef awardDef);

        void DecrementTicket(int tickets);

        void DecrementGold(int gold);

        void AddChapter(string chapter);

        void SaveDataForLevel(string level, LevelData data);

        LevelData GetDataForLevel(string level);

        void AddLevel(string level);

        void DisableAds();

        void GrabSet(string key);
    }

    /// <summary>
    /// The two spin kinds passed to SpinRoulette, Gold and Tickets, match the two fee atoms.
    /// </summary>
    public enum SpinType
    {
        Gold,
        Tickets,
    }
}
