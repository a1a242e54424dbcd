/*
 * Exercises the channel helpers end to end. Arrays and async streams are poured into bounded,
 * unbounded or given channels, writers are filled and completed, and readers are drained,
 * filtered, tapped or batched back into lists.
 */
using System.Threading.Channels;
using Xunit;

namespace Galvaza.Shared.List.Tests;

public class ChannelListHelpersTests
{
    /// <summary>
    /// Yields before each item, so the async-source helpers get a stream whose items truly arrive
    /// asynchronously.
    /// </summary>
    private static async IAsyncEnumerable<int> Async(params int[] items)
    {
        foreach (var item in items)
        {
            await Task.Yield();
            yield return item;
        }
    }

    [Fact]
    public async Task SequencesFillChannels()
    {
        int[] items = [1, 2, 3];
        Assert.Equal(items, await items.ToChannel(new BoundedChannelOptions(5)).Reader.ToListAsync());
        Assert.Equal(items, await items.ToBoundedChannel(5).Reader.ToListAsync());
        Assert.Equal(items, await items.ToUnboundedChannel().Reader.ToListAsync());
        Assert.Equal(items, await (await Async(items).ToBoundedChannelAsync(5)).Reader.ToListAsync());
        Assert.Equal(items, await (await Async(items).ToUnboundedChannelAsync()).Reader.ToListAsync());

        var channel = Channel.CreateUnbounded<int>();
        await items.WriteToChannelAsync(channel.Writer);
        items.TryWriteToChannel(channel.Writer).Complete();
        // The channel gets the items twice, first from the awaited write and then from the
        // synchronous try-write. Complete on what the try-write returns ends the channel, so the
        // read stops after six items.
        Assert.Equal([1, 2, 3, 1, 2, 3], await channel.Reader.ToListAsync());
    }

    [Fact]
    public async Task BoundedToChannelKeepsFirstUnderWaitAndLastUnderDropOldest()
    {
        int[] items = [1, 2, 3, 4, 5];

        // With capacity three and no reader, Wait mode keeps the first three of five items, while
        // DropOldest evicts 1 and 2 to keep 3, 4 and 5.
        Assert.Equal([1, 2, 3], await items.ToBoundedChannel(3).Reader.ToListAsync());
        Assert.Equal([3, 4, 5], await items.ToBoundedChannel(3, BoundedChannelFullMode.DropOldest).Reader.ToListAsync());
        // The five-second WaitAsync makes a helper that blocks on the full channel fail the test
        // instead of hanging it.
        Assert.Equal([1, 2, 3], await (await Async(items).ToBoundedChannelAsync(3).WaitAsync(TimeSpan.FromSeconds(5))).Reader.ToListAsync());
    }

    [Fact]
    public async Task WritersWriteAndComplete()
    {
        var channel = Channel.CreateUnbounded<int>().WriteAndComplete([1, 2]);
        Assert.Equal([1, 2], await channel.Reader.ToListAsync());

        channel = await Channel.CreateUnbounded<int>().WriteAndCompleteAsync([3, 4]);
        Assert.Equal([3, 4], await channel.Reader.ToListAsync());

        channel = Channel.CreateUnbounded<int>();
        (await channel.Writer.WriteRangeAsync([5])).TryWriteRange([6]).CompleteWriter();
        Assert.Equal([5, 6], await channel.Reader.ToListAsync());
    }

    [Fact]
    public async Task CompleteWriterWithAnErrorReachesTheReader()
    {
        var channel = Channel.CreateUnbounded<int>();
        channel.Writer.TryWriteRange([1]).CompleteWriter(new InvalidOperationException("stop"));
        var target = new List<int>();

        // The item written before the faulted completion still lands in the target, and the error
        // given to CompleteWriter surfaces from DrainToAsync.
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => channel.Reader.DrainToAsync(target));

        Assert.Equal("stop", error.Message);
        Assert.Equal([1], target);
    }

    [Fact]
    public async Task ReadersReadTheChannelBack()
    {
        // The given list is appended to and returned, so the 0 already in it stays first.
        var target = await new[] { 1, 2 }.ToUnboundedChannel().Reader.DrainToAsync(new List<int> { 0 });
        Assert.Equal([0, 1, 2], target);

        var even = await new[] { 1, 2, 3, 4 }.ToUnboundedChannel().Reader.FilterAsync(x => x % 2 == 0).ToListAsync();
        Assert.Equal([2, 4], even);

        var seen = new List<int>();
        var passed = await new[] { 1, 2 }.ToUnboundedChannel().Reader.DoAllAsync(seen.Add).ToListAsync();
        Assert.Equal([1, 2], passed);
        Assert.Equal([1, 2], seen);
    }

    [Fact]
    public async Task BatchAsyncEmitsATrailingPartialBatch()
    {
        // Seven items in batches of three give two full batches and a trailing batch holding only
        // 7.
        var batches = await Enumerable.Range(1, 7).ToUnboundedChannel().Reader.BatchAsync(3).ToListAsync();

        Assert.Equal([[1, 2, 3], [4, 5, 6], [7]], batches);
    }
}
