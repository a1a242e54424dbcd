/*
 * Extension methods that summarize or transform a sequence of booleans through LINQ; each call
 * enumerates the source itself, so a lazy source is re-run on every call.
 */
using System.Collections.Generic;
using System.Linq;

namespace Galvaza.Shared.List;

public static class BooleanListHelpers
{
    /// <summary>
    /// An empty sequence yields true here and in AllFalse.
    /// </summary>
    public static bool AllTrue(this IEnumerable<bool> values) => values.All(static b => b);
    public static bool AnyTrue(this IEnumerable<bool> values) => values.Any(static b => b);
    public static bool AllFalse(this IEnumerable<bool> values) => values.All(static b => !b);
    public static int CountTrue(this IEnumerable<bool> values) => values.Count(static b => b);
    public static int CountFalse(this IEnumerable<bool> values) => values.Count(static b => !b);
    /// <summary>
    /// Deferred: nothing is negated until the result is enumerated.
    /// </summary>
    public static IEnumerable<bool> ToggleAll(this IEnumerable<bool> values) => values.Select(static b => !b);
    /// <summary>
    /// For example, true, false, true gives "101".
    /// </summary>
    public static string ToBitString(this IEnumerable<bool> values) => string.Concat(values.Select(static b => b ? "1" : "0"));
}
