/*
 * Compares roulette awards by what the player sees, for the roller's no-repeat checks.
 */
using Assets.game.model.shared.award;
using System.Collections.Generic;

namespace Assets.game.scenes.roulette
{
    class SpinRewardHumanComparer : IEqualityComparer<AwardDef>
    {
        public SpinRewardHumanComparer()
        {
        }

        public bool Equals(AwardDef x, AwardDef y)
        {
            // Null on either side, both included, counts as unequal.
            if (x == null || y == null)
            {
                return false;
            }
            return x.type == y.type && x.amount == y.amount && x.awardKey == y.awardKey;
        }

        /// <summary>
        /// Like Equals but ignoring the award key, so two different items of one type and amount
        /// match.
        /// </summary>
        public bool TypeAmountEquals(AwardDef x, AwardDef y)
        {
            if (x == null || y == null)
            {
                return false;
            }
            return x.type == y.type && x.amount == y.amount;
        }

        public int GetHashCode(AwardDef obj)
        {
            // Leaves out the award key, so awards that Equals matches always hash alike.
            return obj.type.GetHashCode() ^ (obj.amount.GetHashCode() << 2);
        }
    }
}
