using System;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.CollectionExtensions
{
    /// <summary>
    /// List-style FindAll and ForEach for any sequence (dictionaries, observable collections,
    /// Revit's enumerable results).
    /// </summary>
    public static partial class EnumerableExtensions
    {
        public static IEnumerable<T> FindAllExt<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            return source.Where(match);
        }

        public static void ForEachExt<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
