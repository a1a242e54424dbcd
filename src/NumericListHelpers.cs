/*
 * Numeric helpers over any INumber type. Average and MovingAverage convert each value to double,
 * while Clamped and CumulativeSum stay in T and are lazy iterators.
 */
namespace Galvaza.Shared.List
{
    public static class NumericListHelpers
    {
        public static double Average<T>(this IEnumerable<T> numbers) 
            where T : struct, System.Numerics.INumber<T>
        {
            double sum = 0;
            long count = 0;

            foreach (var n in numbers)
            {
                sum += Convert.ToDouble(n);
                count++;
            }

            // An empty sequence yields 0 rather than dividing by zero.
            return count == 0 ? 0 : sum / count;
        }
        
        public static IEnumerable<T> Clamped<T>(this IEnumerable<T> numbers, T min, T max)
            where T : struct, System.Numerics.INumber<T>
        {
            foreach (var n in numbers)
            {
                // With min 0 and max 10, the input -3, 5, 12 yields 0, 5, 10.
                if (n < min)
                    yield return min;
                else if (n > max)
                    yield return max;
                else
                    yield return n;
            }
        }
        
        public static IEnumerable<T> CumulativeSum<T>(this IEnumerable<T> numbers)
            where T : struct, System.Numerics.INumber<T>
        {
            // default(T) is zero for these numeric types, so 1, 2, 3 yields 1, 3, 6.
            T sum = default;

            foreach (var n in numbers)
            {
                sum += n;
                yield return sum;
            }
        }
        
        public static IEnumerable<double> MovingAverage<T>(this IEnumerable<T> numbers, int windowSize) 
            where T : struct, System.Numerics.INumber<T>
        {
            // A non-positive window produces an empty sequence.
            if (windowSize <= 0) yield break;

            var queue = new Queue<double>(windowSize);
            double runningSum = 0;

            foreach (var n in numbers)
            {
                var num = Convert.ToDouble(n);
                queue.Enqueue(num);
                runningSum += num;

                // Dropping the oldest value keeps the sum over the last windowSize items; early
                // results average fewer values, so window 3 over 3, 6, 9, 12 gives 3, 4.5, 6, 9.
                if (queue.Count > windowSize)
                    runningSum -= queue.Dequeue();

                yield return runningSum / queue.Count;
            }
        }
    }
}
