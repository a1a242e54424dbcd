/*
 * Pins the boolean, number-sequence, numeric, date and key-value pair helpers on small inputs.
 * Separate tests cover the edge cases: empty input, a zero window, month-end clamping, a single
 * date and a duplicate key.
 */
using Xunit;

namespace Galvaza.Shared.List.Tests;

public class BooleanListHelpersTests
{
    [Fact]
    public void BooleanListsAreCountedAndToggled()
    {
        bool[] flags = [true, false, true];

        Assert.False(flags.AllTrue());
        Assert.True(flags.AnyTrue());
        Assert.False(flags.AllFalse());
        Assert.Equal(2, flags.CountTrue());
        Assert.Equal(1, flags.CountFalse());
        // Each flag is flipped, and true is written as 1 and false as 0, so true,false,true
        // becomes 010.
        Assert.Equal("010", flags.ToggleAll().ToBitString());
        // An empty list counts as both all true and all false.
        Assert.True(Array.Empty<bool>().AllTrue() && Array.Empty<bool>().AllFalse());
    }
}

public class NumberListHelpersTests
{
    [Fact]
    public void NumberSequences()
    {
        // The receiver is the count: three numbers from 5 give 5,6,7, and three steps from 10 by 5
        // give 10,15,20.
        Assert.Equal([5, 6, 7], 3.ListOfNumbers(5));
        Assert.Equal(["x", "x"], 2.Repeat("x"));
        Assert.Equal([10, 15, 20], 3.Steps(10, 5));
    }
}

public class NumericListHelpersTests
{
    [Fact]
    public void NumericStatistics()
    {
        int[] numbers = [2, 4, 6, 8];

        Assert.Equal(5, numbers.Average());
        Assert.Equal([3, 4, 6, 7], numbers.Clamped(3, 7));
        Assert.Equal([2, 6, 12, 20], numbers.CumulativeSum());
        // With a window of two, each later value averages a pair: (2+4)/2=3, (4+6)/2=5 and
        // (6+8)/2=7. The first value is skipped while the window fills.
        Assert.Equal([3, 5, 7], numbers.MovingAverage(2).Skip(1));
    }

    [Fact]
    public void MovingAverageWhileTheWindowFillsAndWithAWindowOfZero()
    {
        int[] numbers = [2, 4, 6, 8];

        // While the window fills, a value averages only the items seen so far: 2, then (2+4)/2=3,
        // then (2+4+6)/3=4, then (4+6+8)/3=6.
        Assert.Equal([2, 3, 4, 6], numbers.MovingAverage(3));
        Assert.Empty(numbers.MovingAverage(0));
    }

    [Fact]
    public void AverageOfNothingIsZero()
    {
        // Empty input averages to zero rather than throwing.
        Assert.Equal(0, Array.Empty<int>().Average());
    }
}

public class DateTimeListHelpersTests
{
    private static readonly DateTime Friday = new(2026, 1, 2);

    [Fact]
    public void DateSequencesAndFilters()
    {
        var days = 4.DaysStartingFrom(Friday).ToList();

        Assert.Equal(Friday.AddDays(3), days[^1]);
        Assert.Equal([Friday, Friday.AddHours(1)], 2.HoursStartingFrom(Friday));
        Assert.Equal([Friday, Friday.AddDays(1)], days.AsEnumerable().Reverse().Ordered().Take(2));
        Assert.Equal([Friday.AddDays(1), Friday.AddDays(2)], days.InDateRange(Friday.AddDays(1), Friday.AddDays(2)));
        Assert.Equal(["2026-01-02"], days.Take(1).Format("yyyy-MM-dd"));
        Assert.Equal([Friday.ToShortDateString()], days.Take(1).ToDateStrings());
        // From a Friday, four consecutive days keep only the Friday and the following Monday; the
        // two weekend days are dropped.
        Assert.Equal([Friday, Friday.AddDays(3)], days.BusinessDaysOnly());
        // One span is produced per neighbouring pair, so three dates give two gaps, of one and two
        // days.
        Assert.Equal([TimeSpan.FromDays(1), TimeSpan.FromDays(2)], new[] { Friday, Friday.AddDays(1), Friday.AddDays(3) }.TimeSpans());
    }

    [Fact]
    public void MonthsStartingFromJan31ClampEachMonthFromTheStart()
    {
        // Each month is counted from the start rather than from the clamped result, so the third
        // date is back on the 31st.
        Assert.Equal([new(2026, 1, 31), new(2026, 2, 28), new DateTime(2026, 3, 31)], 3.MonthsStartingFrom(new DateTime(2026, 1, 31)));
    }

    [Fact]
    public void TimeSpansOfOneDateIsEmpty()
    {
        Assert.Empty(new[] { Friday }.TimeSpans());
    }
}

public class DictionaryListHelpersTests
{
    private static readonly KeyValuePair<string, int>[] Pairs = [new("a", 1), new("b", 2)];

    [Fact]
    public void KeyValuePairHelpers()
    {
        var seen = new List<string>();

        Assert.Equal(2, Pairs.ToDictionaryFromPairs()["b"]);
        Assert.Equal(["a", "b"], Pairs.Keys());
        Assert.Equal([1, 2], Pairs.Values());
        Assert.Equal("b", Pairs.Invert().ToDictionaryFromPairs()[2]);
        Assert.Equal(Pairs, Pairs.DoAllPairs((k, v) => seen.Add(k + v)).ToList());
        Assert.Equal(["a1", "b2"], seen);
    }

    [Fact]
    public void ToDictionaryFromPairsThrowsOnADuplicateKey()
    {
        Assert.Throws<ArgumentException>(() => new[] { Pairs[0], Pairs[0] }.ToDictionaryFromPairs());
    }
}
