/*
 * Adds a Between filter to IQueryable sources that keeps items whose selected key lies between low
 * and high, with both ends included.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace EvbeLio.ED.BD
{
    static class Ext
    {
        public static IQueryable<TSource> Between<TSource, TKey>(
        this IQueryable<TSource> source,
        Expression<Func<TSource, TKey>> keySelector,
        TKey low, TKey high) where TKey : IComparable<TKey> 
        {
            // Wrapping the selector in Invoke over its own parameters lets the final lambda reuse
            // those same parameters, so with low 3 and high 5, keys 3, 4 and 5 pass.
            Expression key = Expression.Invoke(keySelector, keySelector.Parameters.ToArray());
            Expression lowerBound = Expression.GreaterThanOrEqual(key, Expression.Constant(low));
            Expression upperBound = Expression.LessThanOrEqual(key, Expression.Constant(high));
            Expression and = Expression.AndAlso(lowerBound, upperBound);
            Expression<Func<TSource, bool>> lambda = Expression.Lambda<Func<TSource, bool>>(and, keySelector.Parameters);
            return source.Where(lambda);
        }
    }
}
