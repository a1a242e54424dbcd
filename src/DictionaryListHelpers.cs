using System;

namespace Galvaza.Shared.List;

/// <summary>
/// ToDictionaryFromPairs throws on a duplicate or null key. Invert can produce such keys from
/// repeated or null values.
/// </summary>
public static class DictionaryListHelpers
{
    /// <summary>
    /// Converts a sequence of key-value pairs into a dictionary keyed by the pair's key.
    /// </summary>
    public static Dictionary<TKey, TValue> ToDictionaryFromPairs<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        => pairs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

    /// <summary>
    /// Projects a sequence of key-value pairs to just their keys.
    /// </summary>
    public static IEnumerable<TKey> Keys<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        => pairs.Select(kvp => kvp.Key);

    /// <summary>
    /// Projects a sequence of key-value pairs to just their values.
    /// </summary>
    public static IEnumerable<TValue> Values<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        => pairs.Select(kvp => kvp.Value);

    /// <summary>
    /// Returns new key-value pairs with the original key and value swapped.
    /// </summary>
    public static IEnumerable<KeyValuePair<TValue, TKey>> Invert<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        => pairs.Select(kvp => KeyValuePair.Create(kvp.Value, kvp.Key));

    /// <summary>
    /// Performs an action against each key-value pair while yielding the pairs through unchanged.
    /// </summary>
    public static IEnumerable<KeyValuePair<TKey, TValue>> DoAllPairs<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> pairs, Action<TKey, TValue> action)
    {
        // Lazy: the action runs only as each pair is enumerated, once per enumeration, so
        // enumerating twice runs it twice and never enumerating runs it zero times.
        foreach (KeyValuePair<TKey, TValue> pair in pairs)
        {
            // The action runs before the pair is yielded, so a throwing action stops the sequence
            // before that pair reaches the caller.
            action(pair.Key, pair.Value);
            yield return pair;
        }
    }
}
