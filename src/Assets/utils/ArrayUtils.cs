/*
 * Rotates an array in place by one slot, either left or right.
 */
namespace Assets.utils
{
    public static class ArrayUtils
    {
        public static void ShiftLeft<T>(T[] array)
        {
            // Example: [a,b,c] becomes [b,c,a]. An empty array throws on this read.
            var first = array[0];

            for (var i = 1; i < array.Length; ++i)
            {
                array[i - 1] = array[i];
            }

            array[array.Length - 1] = first;
        }

        public static void ShiftRight<T>(T[] array)
        {
            // Example: [a,b,c] becomes [c,a,b]. Walking downward means no item is overwritten
            // before it is copied.
            var last = array[array.Length - 1];

            for (var i = array.Length - 2; i >= 0; --i)
            {
                array[i + 1] = array[i];
            }

            array[0] = last;
        }
    }
}
