namespace Galvaza.Shared.List
{
    public static class NumberListHelpers
    {
        /// <summary>
        /// Returns a sequence of integers from <paramref name="start"/>
        /// to <paramref name="start + count - 1"/>.
        /// </summary>
        public static IEnumerable<int> ListOfNumbers(this int count, int start = 0) =>
            Enumerable.Range(start, count);

        /// <summary>
        /// Returns a sequence containing <paramref name="value"/> repeated
        /// <paramref name="count"/> times.
        /// </summary>
        public static IEnumerable<string> Repeat(this int count, string value) =>
            Enumerable.Repeat(value, count);
        
        /// <summary>
        /// Returns a sequence of integers starting at <paramref name="start"/>,
        /// incrementing by <paramref name="step"/> each time, for <paramref name="count"/> items.
        /// </summary>
        public static IEnumerable<int> Steps(this int count, int start = 0, int step = 1)
        {
            // A zero or negative count yields nothing.
            for (int i = 0; i < count; i++)
            {
                // start 10, step 5, count 3 gives 10, 15, 20; the product is not overflow-checked.
                yield return start + i * step;
            }
        }
    }
}
