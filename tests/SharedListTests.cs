/*
 * Checks that the shared list's changing calls chain on one instance and that reads see their
 * result. It also checks that concurrent adds are not lost and that the registrations share lists
 * and channels according to the service lifetime.
 */
using System.Threading.Channels;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvaza.Shared.List.Tests;

public class SharedListTests
{
    [Fact]
    public void ChangingCallsChainAndReadsSeeTheResult()
    {
        ISharedList<int> list = new SharedList<int>([1, 2, 3]);
        var seen = new List<int>();

        // Trace: adding to 1,2,3 gives 1 to 6. Remove(1) drops the value 1, RemoveAt(0) then drops
        // 2, and RemoveWhere drops 6, leaving 3,4,5.
        var same = list.Add(4).AddRange([5, 6]).Remove(1).RemoveAt(0).RemoveWhere(x => x > 5).DoAll(seen.Add);

        Assert.Same(list, same);
        Assert.Equal([3, 4, 5], list.Snapshot());
        Assert.Equal([3, 4, 5], seen);
        Assert.Equal(3, list.Count);
        Assert.Equal(4, list[1]);
        Assert.True(list.Contains(5));
        Assert.Equal([3, 4, 5], list.ToArray());
        Assert.Empty(list.Clear());
    }

    [Fact]
    public void RemoveAtOutOfRangeIsIgnored()
    {
        // Indexes below zero or at Count are skipped rather than thrown on.
        var list = new SharedList<int>([1, 2]).RemoveAt(-1).RemoveAt(2);

        Assert.Equal([1, 2], list.Snapshot());
    }

    [Fact]
    public void DoAllActionsMayChangeTheList()
    {
        var list = new SharedList<int>([1, 2]);

        // Adding inside DoAll does not throw, and the loop visits only the items present when it
        // started, so 10 and 20 are not multiplied again.
        list.DoAll(x => list.Add(x * 10));

        Assert.Equal([1, 2, 10, 20], list.Snapshot());
    }

    [Fact]
    public void AddsFromSeveralThreadsAllLand()
    {
        var list = new SharedList<int>();

        Parallel.For(0, 8, t => { for (var i = 0; i < 1000; i++) list.Add(i); });

        // Eight threads adding a thousand items each must give exactly 8000; a lost update under
        // contention would show as a smaller count.
        Assert.Equal(8000, list.Count);
    }

    [Fact]
    public void AddRaisesOnItemAddedAndCurrentIsASnapshot()
    {
        ISharedList<string> list = new SharedList<string>();
        var added = new List<string>();
        list.OnItemAdded += added.Add;

        list.Add("a");
        var current = list.Current;
        list.Add("b");

        Assert.Equal(["a", "b"], added);
        // Current taken before the second add still holds one item, so it is a snapshot rather
        // than a live view.
        Assert.Equal(["a"], current);
        Assert.Equal(["a", "b"], list.Current);
    }

    /// <summary>
    /// Singleton shares one list everywhere, Scoped one per scope, and Transient a new one per
    /// resolve; each case resolves a SharedList.
    /// </summary>
    [Theory]
    [InlineData(ServiceLifetime.Singleton, true, true)]
    [InlineData(ServiceLifetime.Scoped, true, false)]
    [InlineData(ServiceLifetime.Transient, false, false)]
    public void AddSharedListResolvesOnePerLifetime(ServiceLifetime lifetime, bool sameInScope, bool sameAcrossScopes)
    {
        using var provider = new ServiceCollection().AddSharedList<int>(lifetime).BuildServiceProvider();
        using var scope1 = provider.CreateScope();
        using var scope2 = provider.CreateScope();

        var first = scope1.ServiceProvider.GetRequiredService<ISharedList<int>>();

        Assert.IsType<SharedList<int>>(first);
        Assert.Equal(sameInScope, ReferenceEquals(first, scope1.ServiceProvider.GetRequiredService<ISharedList<int>>()));
        Assert.Equal(sameAcrossScopes, ReferenceEquals(first, scope2.ServiceProvider.GetRequiredService<ISharedList<int>>()));
    }

    [Fact]
    public void AddSharedListWithInitialItemsGivesEachScopeACopy()
    {
        using var provider = new ServiceCollection().AddSharedList([1, 2], ServiceLifetime.Scoped).BuildServiceProvider();

        // Adding 3 in one scope leaves the next scope's list at 1,2, so each instance gets its own
        // copy of the seed items.
        provider.CreateScope().ServiceProvider.GetRequiredService<ISharedList<int>>().Add(3);

        Assert.Equal([1, 2], provider.CreateScope().ServiceProvider.GetRequiredService<ISharedList<int>>().Snapshot());
    }

    /// <summary>
    /// Covers explicit bounded options, a capacity of five and a null capacity, under Scoped and
    /// Transient lifetimes.
    /// </summary>
    public static TheoryData<Func<IServiceCollection, IServiceCollection>> Channels => new()
    {
        s => s.AddSharedChannel<int>(new BoundedChannelOptions(5), ServiceLifetime.Scoped),
        s => s.AddSharedChannel<int>(5, ServiceLifetime.Scoped),
        s => s.AddSharedChannel<int>(capacity: null, ServiceLifetime.Scoped),
        s => s.AddSharedChannel<int>(5, ServiceLifetime.Transient),
        s => s.AddSharedChannel<int>(capacity: null, ServiceLifetime.Transient),
    };

    [Theory]
    [MemberData(nameof(Channels))]
    public async Task AddSharedChannelConnectsWriterAndReaderOfAScope(Func<IServiceCollection, IServiceCollection> register)
    {
        using var provider = register(new ServiceCollection()).BuildServiceProvider();
        using var scope = provider.CreateScope();

        var writer = scope.ServiceProvider.GetRequiredService<ChannelWriter<int>>();
        await writer.WriteRangeAsync([1, 2, 3]);
        writer.CompleteWriter();

        // The writer and reader resolved in one scope must share a channel, even under Transient.
        // The five-second token fails the read instead of hanging when they do not.
        Assert.Equal([1, 2, 3], await scope.ServiceProvider.GetRequiredService<ChannelReader<int>>().ToListAsync(new CancellationTokenSource(5000).Token));
    }
}
