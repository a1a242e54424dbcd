using System.Threading.Channels;

namespace Galvaza.Shared.List;

/// <summary>
/// Helper methods to convert <see cref="IEnumerable{T}"/> to <see cref="Channel{T}"/> and back.
/// </summary>
public static class ChannelListHelpers
{
    /// <summary>
    /// Converts an <see cref="IEnumerable{T}"/> to a bounded <see cref="Channel{T}"/> with the specified options.
    /// All items are written to the channel and the writer is completed afterwards.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="data">Source enumerable.</param>
    /// <param name="options">Channel options.</param>
    /// <returns>A channel filled with the data from the enumerable.</returns>
    public static Channel<T> ToChannel<T>(this IEnumerable<T> data, BoundedChannelOptions options)
    {
        // TryWrite never waits. With FullMode Wait it returns false once the channel is full, and
        // that item is lost. No reader exists yet, so at most capacity items are kept. For
        // example, capacity 3 with 5 items keeps the first 3 under Wait or DropWrite, and the last
        // 3 under DropOldest.
        var channel = Channel.CreateBounded<T>(options);

        // A return value of false from TryWrite is ignored, so a full channel or one already
        // completed drops items silently rather than throwing.
        foreach (var item in data)
            channel.Writer.TryWrite(item);

        // Completion is signalled only after every write, so a reader drains the buffered items
        // and then sees the end. TryComplete returns false instead of throwing if the channel is
        // already completed.
        channel.Writer.TryComplete();
        return channel;
    }

    /// <summary>
    /// Converts an <see cref="IEnumerable{T}"/> to a bounded <see cref="Channel{T}"/> with a specified capacity and full mode.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="data">Source enumerable.</param>
    /// <param name="capacity">Maximum number of items in the channel.</param>
    /// <param name="fullMode">Behavior when channel is full.</param>
    /// <returns>A bounded channel filled with the data.</returns>
    public static Channel<T> ToBoundedChannel<T>(this IEnumerable<T> data, int capacity, BoundedChannelFullMode fullMode = BoundedChannelFullMode.Wait)
        => data.ToChannel(new BoundedChannelOptions(capacity) { FullMode = fullMode });

    /// <summary>
    /// Converts an <see cref="IEnumerable{T}"/> to an unbounded <see cref="Channel{T}"/> with the specified options.
    /// All items are written to the channel and the writer is completed afterwards.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="data">Source enumerable.</param>
    /// <param name="options">Channel options (defaults to new unbounded options).</param>
    /// <returns>An unbounded channel filled with the data.</returns>
    public static Channel<T> ToUnboundedChannel<T>(this IEnumerable<T> data, UnboundedChannelOptions? options = null)
    {
        // An unbounded channel has no capacity limit, so TryWrite succeeds for every item as long
        // as the channel is not completed. A null options argument falls back to default unbounded
        // options.
        var channel = Channel.CreateUnbounded<T>(options ?? new UnboundedChannelOptions());

        foreach (var item in data)
            channel.Writer.TryWrite(item);

        channel.Writer.TryComplete();
        return channel;
    }

    /// <summary>
    /// Writes all items from an enumerable into an existing <see cref="ChannelWriter{T}"/> asynchronously.
    /// Does not complete the writer afterwards.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="data">Source enumerable.</param>
    /// <param name="writer">Channel writer to write into.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The same writer instance.</returns>
    public static async Task<ChannelWriter<T>> WriteToChannelAsync<T>(this IEnumerable<T> data, ChannelWriter<T> writer, CancellationToken cancellationToken = default)
    {
        // WriteAsync throws ChannelClosedException if the writer was already completed, and it
        // throws OperationCanceledException on cancellation. Items written before the failure stay
        // in the channel.
        foreach (var d in data)
            await writer.WriteAsync(d, cancellationToken);

        return writer;
    }

    /// <summary>
    /// Tries to write all items from an enumerable into an existing <see cref="ChannelWriter{T}"/> synchronously.
    /// Items that cannot be written are dropped.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="data">Source enumerable.</param>
    /// <param name="writer">Channel writer to write into.</param>
    /// <returns>The same writer instance.</returns>
    public static ChannelWriter<T> TryWriteToChannel<T>(this IEnumerable<T> data, ChannelWriter<T> writer)
    {
        // This has the same drop-on-false rule as TryWrite. On a full bounded channel the
        // remaining items are lost with no error.
        foreach (var d in data)
            writer.TryWrite(d);

        return writer;
    }

    #region IAsyncEnumerable to Channel

    /// <summary>
    /// Converts an <see cref="IAsyncEnumerable{T}"/> to a bounded <see cref="Channel{T}"/>.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="data">Source async enumerable.</param>
    /// <param name="capacity">Maximum number of items in the channel.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>A bounded channel filled with the async enumerable data.</returns>
    public static async Task<Channel<T>> ToBoundedChannelAsync<T>(
        this IAsyncEnumerable<T> data,
        int capacity,
        CancellationToken cancellationToken = default)
    {
        // No reader exists until this returns, so waiting for space would never end. DropWrite
        // keeps the first capacity items, as ToBoundedChannel does under Wait.
        var channel = Channel.CreateBounded<T>(new BoundedChannelOptions(capacity) { FullMode = BoundedChannelFullMode.DropWrite });

        // WithCancellation hands the token to the source enumerator, so cancellation can stop both
        // the source and a write with OperationCanceledException. In that case the writer is left
        // uncompleted.
        await foreach (var item in data.WithCancellation(cancellationToken))
            await channel.Writer.WriteAsync(item, cancellationToken);

        channel.Writer.TryComplete();
        return channel;
    }

    /// <summary>
    /// Converts an <see cref="IAsyncEnumerable{T}"/> to an unbounded <see cref="Channel{T}"/>.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="data">Source async enumerable.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>An unbounded channel filled with the async enumerable data.</returns>
    public static async Task<Channel<T>> ToUnboundedChannelAsync<T>(
        this IAsyncEnumerable<T> data,
        CancellationToken cancellationToken = default)
    {
        var channel = Channel.CreateUnbounded<T>();

        await foreach (var item in data.WithCancellation(cancellationToken))
            await channel.Writer.WriteAsync(item, cancellationToken);

        channel.Writer.TryComplete();
        return channel;
    }

    #endregion

    #region Channel Writer Extensions

    /// <summary>
    /// Writes all items from an enumerable to the <see cref="Channel{T}"/> and then completes the writer.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="channel">Source channel.</param>
    /// <param name="items">Items to write.</param>
    /// <returns>The same channel instance.</returns>
    public static Channel<T> WriteAndComplete<T>(
        this Channel<T> channel,
        IEnumerable<T> items)
    {
        // The channel is completed even if some TryWrite calls failed, so the reader cannot tell
        // whether items were dropped.
        foreach (var item in items)
            channel.Writer.TryWrite(item);

        channel.Writer.TryComplete();
        return channel;
    }

    /// <summary>
    /// Writes all items from an enumerable to the <see cref="Channel{T}"/> asynchronously and then completes the writer.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="channel">Source channel.</param>
    /// <param name="items">Items to write.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The same channel instance.</returns>
    public static async Task<Channel<T>> WriteAndCompleteAsync<T>(
        this Channel<T> channel,
        IEnumerable<T> items,
        CancellationToken cancellationToken = default)
    {
        // If a write throws or is cancelled, the TryComplete call below is skipped and the channel
        // stays open.
        foreach (var item in items)
            await channel.Writer.WriteAsync(item, cancellationToken);

        channel.Writer.TryComplete();
        return channel;
    }

    /// <summary>
    /// Writes all items from an enumerable to an existing <see cref="ChannelWriter{T}"/> asynchronously.
    /// Does not complete the writer afterwards.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="writer">Channel writer to write into.</param>
    /// <param name="items">Items to write.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The same writer instance.</returns>
    public static async Task<ChannelWriter<T>> WriteRangeAsync<T>(
        this ChannelWriter<T> writer,
        IEnumerable<T> items,
        CancellationToken cancellationToken = default)
    {
        foreach (var item in items)
            await writer.WriteAsync(item, cancellationToken);

        return writer;
    }

    /// <summary>
    /// Writes all items from an enumerable to an existing <see cref="ChannelWriter{T}"/> synchronously (TryWrite).
    /// Does not complete the writer afterwards.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="writer">Channel writer to write into.</param>
    /// <param name="items">Items to write.</param>
    /// <returns>The same writer instance.</returns>
    public static ChannelWriter<T> TryWriteRange<T>(
        this ChannelWriter<T> writer,
        IEnumerable<T> items)
    {
        foreach (var item in items)
            writer.TryWrite(item);

        return writer;
    }

    /// <summary>
    /// Completes the <see cref="ChannelWriter{T}"/> and optionally marks it with an error.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="writer">Channel writer.</param>
    /// <param name="error">Optional error to signal to the reader.</param>
    /// <returns>The same writer instance.</returns>
    public static ChannelWriter<T> CompleteWriter<T>(
        this ChannelWriter<T> writer,
        Exception? error = null)
    {
        // A null error means normal completion. A non-null error is rethrown to readers once they
        // reach the end, for example from ReadAllAsync. Calling this a second time has no effect.
        writer.TryComplete(error);
        return writer;
    }

    #endregion

    #region Channel to List

    /// <summary>
    /// Reads all items from a <see cref="Channel{T}"/> into a <see cref="List{T}"/> asynchronously.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="reader">Source channel reader.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>A list of all items read from the channel.</returns>
    public static async Task<List<T>> ToListAsync<T>(
        this ChannelReader<T> reader,
        CancellationToken cancellationToken = default)
    {
        var list = new List<T>();
        // ReadAllAsync ends only when the writer is completed. On a channel that is never
        // completed this waits until the token is cancelled. A completed, empty channel gives an
        // empty list.
        await foreach (var item in reader.ReadAllAsync(cancellationToken))
            list.Add(item);
        return list;
    }

    /// <summary>
    /// Drains all available items from a <see cref="ChannelReader{T}"/> into an existing collection.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <typeparam name="TList">Collection type implementing ICollection&lt;T&gt;.</typeparam>
    /// <param name="reader">Source channel reader.</param>
    /// <param name="target">Target collection to add items to.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The target collection.</returns>
    public static async Task<TList> DrainToAsync<T, TList>(
        this ChannelReader<T> reader,
        TList target,
        CancellationToken cancellationToken = default)
        where TList : ICollection<T>
    {
        // The target is mutated in place. Items added before a cancellation or a completion error
        // stay in it even though the task faults.
        await foreach (var item in reader.ReadAllAsync(cancellationToken))
            target.Add(item);
        return target;
    }

    /// <summary>
    /// Reads all items from the channel and groups them into batches, yielding each batch as an <see cref="IAsyncEnumerable{T}"/>.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="reader">Source channel reader.</param>
    /// <param name="batchSize">Maximum number of items per batch.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>An async enumerable of batched lists.</returns>
    public static async IAsyncEnumerable<List<T>> BatchAsync<T>(
        this ChannelReader<T> reader,
        int batchSize,
        [System.Runtime.CompilerServices.EnumeratorCancellation]
        CancellationToken cancellationToken = default)
    {
        // A negative batchSize makes the List constructor throw ArgumentOutOfRangeException on the
        // first MoveNextAsync. With batchSize 0 the check below is true after every add, so each
        // item becomes its own batch.
        var currentBatch = new List<T>(batchSize);
        await foreach (var item in reader.ReadAllAsync(cancellationToken))
        {
            currentBatch.Add(item);
            // For example, batchSize 3 with 7 items yields batches of 3, 3 and 1.
            if (currentBatch.Count >= batchSize)
            {
                yield return currentBatch;
                // A fresh list is created after each yield because the consumer may keep the
                // yielded list, and reusing it would change that batch.
                currentBatch = new List<T>(batchSize);
            }
        }
        // The trailing partial batch is emitted only when it is non-empty, so an empty channel
        // yields no batches.
        if (currentBatch.Count > 0)
            yield return currentBatch;
    }

    /// <summary>
    /// Reads all items from the channel and filters them based on a predicate, yielding only matching items.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="reader">Source channel reader.</param>
    /// <param name="predicate">Predicate to filter items.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>An async enumerable of filtered items.</returns>
    public static async IAsyncEnumerable<T> FilterAsync<T>(
        this ChannelReader<T> reader,
        Func<T, bool> predicate,
        [System.Runtime.CompilerServices.EnumeratorCancellation]
        CancellationToken cancellationToken = default)
    {
        // Items rejected by the predicate are still removed from the channel, so other readers
        // never see them.
        await foreach (var item in reader.ReadAllAsync(cancellationToken))
            if (predicate(item))
                yield return item;
    }

    /// <summary>
    /// Reads all items from the channel and passes each item to an action, yielding each item as an <see cref="IAsyncEnumerable{T}"/>.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="reader">Source channel reader.</param>
    /// <param name="action">Action to perform on each item.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>An async enumerable of processed items.</returns>
    public static async IAsyncEnumerable<T> DoAllAsync<T>(
        this ChannelReader<T> reader,
        Action<T> action,
        [System.Runtime.CompilerServices.EnumeratorCancellation]
        CancellationToken cancellationToken = default)
    {
        await foreach (var item in reader.ReadAllAsync(cancellationToken))
        {
            // The action runs before the item is yielded. If it throws, enumeration stops and that
            // item has already been taken from the channel.
            action(item);
            yield return item;
        }
    }
    #endregion
}
