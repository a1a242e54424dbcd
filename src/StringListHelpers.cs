/*
 * Extension methods for tidying and joining string sequences: NoEmpty drops null, empty and
 * whitespace entries and feeds most joiners and formatters, AddDot and NoDots add or strip
 * trailing punctuation, and SplitLines breaks text into sentence pieces. NoEmpty stays lazy, while
 * list-returning methods materialise with ToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvaza.Shared.List
{
    public static class StringListHelpers
    {
        public static string Quoted(this string value)
        {
            return $"\"{value}\"";
        }
        public static string AddDot(this string value)
        {
            // Trimming first lets a dot hidden behind spaces count, so " Hi. " gives "Hi." and
            // "Hi" gives "Hi.".
            var result = value.Trim();
            if (!result.EndsWith('.'))
            {
                return $"{result}.";
            }
            return result;
        }
        public static IEnumerable<string> NoEmpty(this IEnumerable<string> list)
        {
            return list.Where(s => !string.IsNullOrWhiteSpace(s));
        }
        public static string CSV(this IEnumerable<string> list)
        {
            return string.Join(", ", list.NoEmpty());
        }

        public static List<string> Ordered(this IEnumerable<string> list)
        {
            // OrderBy with the default string comparer sorts culture-sensitively.
            return list.NoEmpty().OrderBy(s => s).ToList();
        }
        public static string Quoted(this IEnumerable<string> list)
        {
            // Each kept entry is wrapped in double quotes, so "a", "", "b" becomes "a", "b" quoted
            // and comma-joined.
            return string.Join(", ", list.NoEmpty().Select(s => $"\"{s}\""));
        }
        public static string Lines(this IEnumerable<string> list)
        {
            return string.Join(Environment.NewLine, list.NoEmpty());
        }

        public static IEnumerable<string> NoDots(this IEnumerable<string> list)
        {
            // Empty entries are kept; any run of trailing . , ; : is cut, so "Done.;" gives
            // "Done".
            return list.Select(r => r.Trim().TrimEnd('.', ',', ';', ':')).ToList();
        }
        public static IEnumerable<string> AddDots(this IEnumerable<string> list)
        {
            return list.Select(AddDot).ToList();
        }

        public static List<string> Format(this IEnumerable<string> list, string formatString)
        {
            // Each kept entry fills placeholder {0}, so "- {0}" with "x" yields "- x".
            return list.NoEmpty().Select(r => string.Format(formatString, r)).ToList();
        }
        public static string List(this IEnumerable<string> list)
        {
            return string.Join(", ", list.NoEmpty());
        }
        public static IEnumerable<string> SplitLines(this IEnumerable<string> list)
        {
            var newList = new List<string>();
            foreach (var subject in list)
            {
                //   Replace B.V. with BV because . is used to split sentences 
                var fixDots = subject.Replace("B.V.", "BV", StringComparison.CurrentCultureIgnoreCase);
                // Splits on line breaks or dots, then trims and re-dots each piece: "Acme B.V.
                // ships.\nNow" yields "Acme BV ships." and "Now.".
                newList.AddRange(fixDots.Split(new string[] { "\r\n", "\r", "\n", "." }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim().AddDot()));
            }
            return newList;
        }
        public static IEnumerable<string> SplitLinesRaw(this IEnumerable<string> list)
        {
            var newList = new List<string>();
            foreach (var subject in list)
            {
                // Without the B.V. replacement "B.V." splits into "B" and "V", and pieces get no
                // added dot.
                newList.AddRange(subject.Split(new string[] { "\r\n", "\r", "\n", "." }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()));
            }
            return newList;
        }

    }
}
