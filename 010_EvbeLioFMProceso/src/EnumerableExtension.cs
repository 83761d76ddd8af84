/*
 * Splits a sequence into consecutive groups of at most size items, re-reading the source through
 * chained Skip calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.FM.Proceso
{
    public static class EnumerableExtension
    {
        public static IEnumerable<IEnumerable<T>> Chunk<T>(this IEnumerable<T> list, int size)
        {
            while (list.Any())
            {
                yield return list.Take(size);
                list = list.Skip(size);
            }
        }
    }
}
