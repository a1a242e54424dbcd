/*
 * Extension methods that run side-effect actions over a sequence and pass each element through
 * unchanged. DoAll, DoIf and DoAllAsync are iterators, so nothing runs until the result is
 * enumerated, and each enumeration runs the actions again, one element at a time, before that
 * element is yielded. Tap and DoOnList instead run their action at call time on the whole
 * sequence.
 */
namespace Galvaza.Shared.List
{
    public static class ListActionHelpers
    {
        public static IEnumerable<T> DoAll<T>(this IEnumerable<T> data, Action<T> action)
        {
            foreach (var d in data)
            {
                action(d);
                // The action runs before the element reaches the consumer, so a consumer that
                // stops early leaves later elements untouched.
                yield return d;
            }
        }

        public static IEnumerable<T> DoAll<T>(this IEnumerable<T> data, Action<T, int> action)
        {
            // The index restarts at 0 on every enumeration; the third element always receives 2.
            var index = 0;
            foreach (var d in data)
            {
                action(d, index++);
                yield return d;
            }
        }

        public static IEnumerable<T> DoIf<T>(
            this IEnumerable<T> data,
            Func<T, bool> predicate,
            Action<T> action)
        {
            foreach (var d in data)
            {
                if (predicate(d))
                    action(d);
                yield return d;
            }
        }

        public static IEnumerable<T> Tap<T>(
            this IEnumerable<T> data,
            Action<IEnumerable<T>> action)
        {
            // A lazy source passed to the action is enumerated there and again by whoever
            // enumerates the returned sequence.
            action(data);
            return data;
        }

        public static IEnumerable<T> TapEach<T>(
            this IEnumerable<T> data,
            Action<T> action) =>
            data.DoAll(action);

        public static IEnumerable<T> DoOnList<T>(
            this IEnumerable<T> data,
            Action<List<T>> action)
        {
            // The sequence is materialized once, and the same list the action may have mutated is
            // returned.
            var list = data.ToList();
            action(list);
            return list;
        }

        public static async IAsyncEnumerable<T> DoAllAsync<T>(
            this IEnumerable<T> data,
            Func<T, Task> asyncAction)
        {
            foreach (var d in data)
            {
                // Each task is awaited before the next element is started, so the actions never
                // overlap.
                await asyncAction(d);
                yield return d;
            }
        }

        public static async IAsyncEnumerable<T> DoAllAsync<T>(
            this IEnumerable<T> data,
            Func<T, int, Task> asyncAction)
        {
            var index = 0;
            foreach (var d in data)
            {
                await asyncAction(d, index++);
                yield return d;
            }
        }
    }
}
