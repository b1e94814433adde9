using System;

namespace DraneTro.Switchers.Probability
{
    /// <summary>
    /// Picks an item with odds proportional to its probability (UnityEngine.Random). When no item
    /// has a positive probability, picks uniformly.
    /// </summary>
    public class ProbabilitySwitcher<T> : ISwitcher<T> where T : IHasProbability
    {
        public T Switch(T[] items)
        {
            if (items == null || items.Length == 0)
                throw new ArgumentException("Nothing to switch from.", "items");

            var total = 0f;
            foreach (var item in items)
                total += Weight(item);

            if (!(total > 0f))
                return items[UnityEngine.Random.Range(0, items.Length)];

            // value is in [0, 1]; the top end falls through to the last weighted item.
            var point = UnityEngine.Random.value * total;
            var last = -1;
            for (var i = 0; i < items.Length; i++)
            {
                var weight = Weight(items[i]);
                if (weight <= 0f)
                    continue;
                last = i;
                if (point < weight)
                    return items[i];
                point -= weight;
            }
            return items[last];
        }

        private static float Weight(T item)
        {
            var probability = item.probability;
            // NaN and negative weights count as zero.
            return probability > 0f && !float.IsInfinity(probability) ? probability : 0f;
        }
    }
}
