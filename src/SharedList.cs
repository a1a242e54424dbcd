using System.Collections;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Channels;

namespace Galvaza.Shared.List;

/// <summary>
/// Shared list of something to allow for multiple observers and data goofiness
/// </summary>
/// <typeparam name="T"></typeparam>
public interface ISharedList <T>
{
    /// <summary>
    /// Event that gets thrown when a new item is added to the list.
    /// </summary>
    event Action<T>? OnItemAdded;

    /// <summary>
    /// Adds an item to the list and notifies observers.
    /// </summary>
    void Add(T item);

    /// <summary>
    /// Gets the current snapshot of the list.
    /// </summary>
    IReadOnlyList<T> Current { get; }
}

/// <summary>
/// No locking: concurrent Add calls from several consumers of a singleton can corrupt the list.
/// </summary>
public class SharedList<T> : ISharedList<T>
{
    private readonly List<T> _list;

    /// <summary>
    /// AsReadOnly wraps the live list instead of copying it, so later Adds show through and
    /// enumerating while another Add runs throws.
    /// </summary>
    public IReadOnlyList<T> Current => _list.AsReadOnly();

    public event Action<T>? OnItemAdded;

    public void Add(T item)
    {
        _list.Add(item);
        // Handlers run synchronously on the adding thread after the item is stored. A throwing
        // handler leaves the item added and skips later handlers.
        OnItemAdded?.Invoke(item);
    }

    //============= constructors
    public SharedList(IEnumerable<T>? initialItems = null)
    {
        // The initial items are copied, so later changes to the source sequence are not seen.
        _list = initialItems?.ToList() ?? [];
    }
}

public static class GalvazaListServiceCollectionExtensions
{
    public static IServiceCollection AddSharedList<T>(this IServiceCollection services, ServiceLifetime lifetime = ServiceLifetime.Singleton)
    {
        services.Add(new ServiceDescriptor(typeof(ISharedList<T>), typeof(SharedList<T>), lifetime));
        return services;
    }

    public static IServiceCollection AddSharedList<T>(this IServiceCollection services, IEnumerable<T> initialItems, ServiceLifetime lifetime = ServiceLifetime.Singleton)
    {
        // The same initialItems sequence is re-enumerated each time the factory runs, which is
        // once per scope or resolution for non-singleton lifetimes.
        services.Add(new ServiceDescriptor(typeof(ISharedList<T>), _ => new SharedList<T>(initialItems), lifetime));
        return services;
    }

    public static IServiceCollection AddSharedChannel<T>(this IServiceCollection services, BoundedChannelOptions options, ServiceLifetime lifetime = ServiceLifetime.Singleton)
    {
        services.Add(new ServiceDescriptor(typeof(Channel<T>), _ => Channel.CreateBounded<T>(options), lifetime));
        // Reader and writer resolve the registered Channel<T>, so with equal lifetimes they share
        // one channel per scope and producers reach consumers.
        services.Add(new ServiceDescriptor(typeof(ChannelReader<T>), sp => sp.GetRequiredService<Channel<T>>().Reader, lifetime));
        services.Add(new ServiceDescriptor(typeof(ChannelWriter<T>), sp => sp.GetRequiredService<Channel<T>>().Writer, lifetime));

        return services;
    }

    public static IServiceCollection AddSharedChannel<T>(
        this IServiceCollection services,
        int? capacity = null,
        ServiceLifetime lifetime = ServiceLifetime.Singleton)
    {
        // A null capacity means unbounded: writes never wait, and memory grows if consumers fall
        // behind.
        if (capacity.HasValue)
            return services.AddSharedChannel<T>(new BoundedChannelOptions(capacity.Value), lifetime);

        services.Add(new ServiceDescriptor(typeof(Channel<T>), _ => Channel.CreateUnbounded<T>(), lifetime));
        services.Add(new ServiceDescriptor(typeof(ChannelReader<T>), sp => sp.GetRequiredService<Channel<T>>().Reader, lifetime));
        services.Add(new ServiceDescriptor(typeof(ChannelWriter<T>), sp => sp.GetRequiredService<Channel<T>>().Writer, lifetime));

        return services;
    }

}
