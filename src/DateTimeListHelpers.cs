using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Galvaza.Shared.List;

public static class DateTimeListHelpers
{
    /// <summary>
    /// Generates a sequence of consecutive days starting from the specified date.
    /// </summary>
    /// <remarks>The returned sequence yields <paramref name="count"/> days, beginning with <paramref
    /// name="start"/> and incrementing by one day for each subsequent value.</remarks>
    /// <param name="count">The number of days to include in the sequence.</param>
    /// <param name="start">The starting date for the sequence.</param>
    /// <returns>An <see cref="IEnumerable{DateTime}"/> that contains <paramref name="count"/> dates, each one day after the
    /// previous.</returns>
    public static IEnumerable<DateTime> DaysStartingFrom(this int count, DateTime start)
    {
        // Lazy: nothing is computed until enumerated, and a zero or negative count yields an empty
        // sequence. A count reaching past DateTime.MaxValue throws partway through enumeration.
        for (int i = 0; i < count; i++)
            yield return start.AddDays(i);
    }

    /// <summary>
    /// Generates a sequence of consecutive hours starting from the specified date.
    /// </summary>
    /// <remarks>The returned sequence yields <paramref name="count"/> hours, beginning with <paramref
    /// name="start"/> and incrementing by one hour for each subsequent value.</remarks>
    /// <param name="count">The number of hours to include in the sequence.</param>
    /// <param name="start">The starting date for the sequence.</param>
    /// <returns>An <see cref="IEnumerable{DateTime}"/> that contains <paramref name="count"/> dates, each one hour after the
    /// previous.</returns>
    public static IEnumerable<DateTime> HoursStartingFrom(this int count, DateTime start)
    {
        // Each value is start plus i hours, so the Kind of start is kept and no daylight-saving
        // adjustment is applied.
        for (int i = 0; i < count; i++)
            yield return start.AddHours(i);
    }

    /// <summary>
    /// Generates a sequence of consecutive months starting from the specified date.
    /// </summary>
    /// <remarks>The returned sequence yields <paramref name="count"/> months, beginning with <paramref
    /// name="start"/> and incrementing by one month for each subsequent value.</remarks>
    /// <param name="count">The number of months to include in the sequence.</param>
    /// <param name="start">The starting date for the sequence.</param>
    /// <returns>An <see cref="IEnumerable{DateTime}"/> that contains <paramref name="count"/> dates, each one month after the
    /// previous.</returns>
    public static IEnumerable<DateTime> MonthsStartingFrom(this int count, DateTime start)
    {
        // AddMonths clamps to the last valid day, so starting on Jan 31 gives Jan 31, Feb 28 (or
        // 29), Mar 31. Each month is offset from start, not from the previous value, so the clamp
        // does not carry forward.
        for (int i = 0; i < count; i++)
            yield return start.AddMonths(i);
    }

    /// <summary>
    /// Returns a new list containing the elements of the sequence sorted in ascending order.
    /// </summary>
    public static List<DateTime> Ordered(this IEnumerable<DateTime> dates)
        => dates.OrderBy(d => d).ToList();

    /// <summary>
    /// Filters the sequence to the dates within the specified range, both ends included.
    /// </summary>
    public static IEnumerable<DateTime> InDateRange(this IEnumerable<DateTime> dates, DateTime start, DateTime end)
        => dates.Where(d => d >= start && d <= end);

    /// <summary>
    /// Converts the dates to a list of formatted date strings.
    /// </summary>
    public static List<string> Format(this IEnumerable<DateTime> dates, string format)
        => dates.Select(d => d.ToString(format)).ToList();

    /// <summary>
    /// Converts the dates to a list of short date strings.
    /// </summary>
    public static List<string> ToDateStrings(this IEnumerable<DateTime> dates)
        => dates.Select(d => d.ToShortDateString()).ToList();

    /// <summary>
    /// Filters out dates that fall on Saturday or Sunday.
    /// </summary>
    public static IEnumerable<DateTime> BusinessDaysOnly(this IEnumerable<DateTime> dates)
        => dates.Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday);

    /// <summary>
    /// Projects the dates into the durations between consecutive dates.
    /// The first date only serves as the starting point and yields no TimeSpan of its own.
    /// </summary>
    public static IEnumerable<TimeSpan> TimeSpans(this IEnumerable<DateTime> dates)
    {
        // Nullable rather than default(DateTime) so a sequence starting at DateTime.MinValue still
        // counts as the first element. Empty or single-date input yields nothing.
        DateTime? previous = null;
        foreach (DateTime current in dates)
        {
            // Gaps keep input order, so unsorted dates give negative spans. For Jan 1, Jan 3, Jan
            // 4 the result is 2 days, 1 day.
            if (previous.HasValue)
                yield return current - previous.Value;

            previous = current;
        }
    }
}
