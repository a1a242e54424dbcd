namespace Galvaza.Shared.List
{
    /// <summary>
    /// Apart from DistinctOrderedList, these stay lazy and enumerate the source only when the
    /// result is consumed.
    /// </summary>
    public static class ListHelpers
    {
        /// <summary>
        /// Removes all null elements.
        /// </summary>
        public static IEnumerable<T> NoNull<T>(this IEnumerable<T> list) =>
            list.Where(r => r != null);

        /// <summary>
        /// Converts to a newline-separated string of non-null, non-empty elements.
        /// </summary>
        public static string ToLines<T>(this IEnumerable<T> list) =>
            list
                .Where(r => r != null)
                .Select(r => r.ToString())
                .NoEmpty()
                .Lines();

        /// <summary>
        /// Removes duplicates and sorts.
        /// </summary>
        public static List<T> DistinctOrderedList<T>(this IEnumerable<T> list) =>
            list.Distinct().OrderBy(x => x).ToList();

        /// <summary>
        /// Filters, removes duplicates, sorts.
        /// </summary>
        public static List<T> DistinctOrderedList<T>(this IEnumerable<T> list, Func<T, bool> selector) =>
            list.Where(selector).Distinct().OrderBy(x => x).ToList();

        /// <summary>
        /// Maps, removes duplicates, sorts.
        /// </summary>
        public static List<T2> DistinctOrderedList<T, T2>(this IEnumerable<T> list, Func<T, T2> selector) =>
            list.Select(selector).Distinct().OrderBy(x => x).ToList();

        /// <summary>
        /// Converts the non-null elements to a single list string.
        /// </summary>
        public static string List<T>(this IEnumerable<T> list) =>
            list
                .Where(r => r != null)
                .Select(r => r.ToString())
                .ToList()
                .List();

        /// <summary>
        /// Splits into chunks (pages) of the given size.
        /// </summary>
        public static IEnumerable<T[]> Page<T>(this IEnumerable<T> list, int size) =>
            list.Chunk(size);
    }
}
