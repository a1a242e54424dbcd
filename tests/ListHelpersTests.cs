/*
 * Pins the output of the string, general and per-item action helpers on small fixed inputs. It
 * also checks how they treat null, empty and blank entries, and that actions run lazily as items
 * are pulled.
 */
using Xunit;

namespace Galvaza.Shared.List.Tests;

public class StringListHelpersTests
{
    [Fact]
    public void StringListsTurnIntoDisplayText()
    {
        // The empty, blank and null entries show which helpers drop them: NoEmpty, CSV, List,
        // Ordered, Lines and Format all leave the three out.
        string[] raw = ["b", "", " ", "a", null!];
        var list = raw.NoEmpty().ToList();

        Assert.Equal("\"x\"", "x".Quoted());
        Assert.Equal("Done.", "Done. ".AddDot());
        Assert.Equal(["b", "a"], list);
        Assert.Equal("b, a", raw.CSV());
        Assert.Equal("b, a", raw.List());
        Assert.Equal(["a", "b"], raw.Ordered());
        Assert.Equal("\"b\", \"a\"", list.Quoted());
        Assert.Equal($"b{Environment.NewLine}a", raw.Lines());
        // Surrounding spaces and the trailing dot and semicolon go, while the empty string stays
        // in place.
        Assert.Equal(["end", ""], new[] { " end.; ", "" }.NoDots());
        Assert.Equal(["a.", "b."], new[] { "a", "b." }.AddDots());
        Assert.Equal(["- b", "- a"], raw.Format("- {0}"));
        Assert.Equal(["A", "B"], new[] { "A.\nB." }.SplitLinesRaw());
    }

    [Fact]
    public void SplitLinesKeepsBVTogether()
    {
        // The dots inside the abbreviation do not end a sentence there; the abbreviation loses its
        // dots, and the unterminated last sentence gains one.
        Assert.Equal(["Acme BV ships.", "It works."], new[] { "Acme B.V. ships. It works" }.SplitLines());
    }
}

public class ListHelpersTests
{
    [Fact]
    public void GeneralListHelpers()
    {
        string?[] items = ["b", null, "a", "b", ""];

        Assert.Equal(["b", "a", "b", ""], items.NoNull());
        Assert.Equal($"b{Environment.NewLine}a{Environment.NewLine}b", items.ToLines());
        Assert.Equal(["a", "b"], items.NoNull().Where(s => s != "").DistinctOrderedList());
        // The predicate filters before the distinct ordering, so 1 is dropped and the two 3s
        // collapse to one.
        Assert.Equal([2, 3], new[] { 3, 1, 2, 3 }.DistinctOrderedList(x => x > 1));
        Assert.Equal(["1", "2"], new[] { 2, 1, 2 }.DistinctOrderedList(x => x.ToString()));
        Assert.Equal("1, 2", new int?[] { 1, null, 2 }.List());
        Assert.Equal([[1, 2], [3]], new[] { 1, 2, 3 }.Page(2));
    }
}

public class ListActionHelpersTests
{
    [Fact]
    public async Task ActionsRunOnItemsAsTheyPass()
    {
        int[] items = [1, 2, 3];
        var seen = new List<string>();

        var passed = items.DoAll(x => seen.Add($"a{x}")).DoAll((x, i) => seen.Add($"i{i}")).ToList();
        Assert.Equal(items, passed);
        // The interleaving shows DoAll is lazy and per item: both actions run for one item before
        // the next is pulled.
        Assert.Equal(["a1", "i0", "a2", "i1", "a3", "i2"], seen);

        seen.Clear();
        items.DoIf(x => x > 1, x => seen.Add($"if{x}")).TapEach(x => seen.Add($"t{x}")).ToList();
        // DoIf fires only for items above 1, and ahead of TapEach for the same item because it
        // sits earlier in the chain.
        Assert.Equal(["t1", "if2", "t2", "if3", "t3"], seen);

        Assert.Equal(6, items.Tap(all => seen.Add($"sum{all.Sum()}")).Sum());
        Assert.Equal("sum6", seen[^1]);
        Assert.Equal([1, 2, 3, 4], items.DoOnList(list => list.Add(4)));

        seen.Clear();
        await items.DoAllAsync(async x => { await Task.Yield(); seen.Add($"x{x}"); }).ToListAsync();
        var indexes = await items.DoAllAsync((x, i) => { seen.Add($"i{i}"); return Task.CompletedTask; }).ToListAsync();
        Assert.Equal(items, indexes);
        Assert.Equal(["x1", "x2", "x3", "i0", "i1", "i2"], seen);
    }
}
