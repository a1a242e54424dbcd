/*
 * Declares a generic list contract with a count, read-only indexing and membership checks, whose
 * mutating and iterating members each return an ISharedList<T> so calls can chain, plus Snapshot
 * returning a List<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Galvaza.Shared.List;

public partial interface ISharedList<T> : IEnumerable<T>
{
    int Count { get; }
    T this[int index] { get; }

    /// <summary>
    /// Adds an item to the list and notifies observers.
    /// </summary>
    ISharedList<T> Add(T item);
    ISharedList<T> AddRange(IEnumerable<T> items);

    ISharedList<T> Remove(T item);
    ISharedList<T> RemoveAt(int index);
    ISharedList<T> RemoveWhere(Func<T, bool> predicate);

    ISharedList<T> Clear();

    ISharedList<T> DoAll(Action<T> action);

    List<T> Snapshot();
    bool Contains(T item);
}
