using System.Collections;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Channels;

namespace Galvaza.Shared.List;

/// <summary>
/// Shared list of something to allow for multiple observers and data goofiness
/// </summary>
/// <typeparam name="T"></typeparam>
public partial interface ISharedList<T>
{
    /// <summary>
    /// Event that gets thrown when a new item is added to the list.
    /// </summary>
    event Action<T>? OnItemAdded;

    /// <summary>
    /// Gets the current snapshot of the list.
    /// </summary>
    IReadOnlyList<T> Current { get; }
}

public partial class SharedList<T> : ISharedList<T>
{
    public IReadOnlyList<T> Current => Snapshot();

    public event Action<T>? OnItemAdded;

    public ISharedList<T> Add(T item)
    {
        using (_lock.EnterScope())
            _items.Add(item);
        // Handlers run synchronously on the adding thread after the item is stored. A throwing
        // handler leaves the item added and skips later handlers.
        OnItemAdded?.Invoke(item);
        return this;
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
        services.Add(new ServiceDescriptor(typeof(Channel<T>), _ => Channel.CreateBounded<T>(options), ChannelLifetime(lifetime)));
        // Reader and writer resolve the registered Channel<T>, so they share one channel per scope
        // and producers reach consumers.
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

        services.Add(new ServiceDescriptor(typeof(Channel<T>), _ => Channel.CreateUnbounded<T>(), ChannelLifetime(lifetime)));
        services.Add(new ServiceDescriptor(typeof(ChannelReader<T>), sp => sp.GetRequiredService<Channel<T>>().Reader, lifetime));
        services.Add(new ServiceDescriptor(typeof(ChannelWriter<T>), sp => sp.GetRequiredService<Channel<T>>().Writer, lifetime));

        return services;
    }

    // A transient channel would give reader and writer one each, so it is kept per scope.
    private static ServiceLifetime ChannelLifetime(ServiceLifetime lifetime) =>
        lifetime == ServiceLifetime.Transient ? ServiceLifetime.Scoped : lifetime;
}