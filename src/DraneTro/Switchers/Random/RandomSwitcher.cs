/*
 * Picks a uniformly random element; Range with int bounds excludes the top, so the index runs from
 * 0 to Length-1.
 */
using System;

namespace DraneTro.Switchers.Random
{
    /// <summary>
    /// Picks uniformly at random (UnityEngine.Random).
    /// </summary>
    public class RandomSwitcher<T> : ISwitcher<T>
    {
        public T Switch(T[] items)
        {
            if (items == null || items.Length == 0)
                throw new ArgumentException("Nothing to switch from.", "items");

            return items[UnityEngine.Random.Range(0, items.Length)];
        }
    }
}
