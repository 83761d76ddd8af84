/*
 * Produces the SQL text Entity Framework Core would send for a LINQ query. ToSql gets an
 * enumerator from the query provider, the Private helpers read its cached select expression and
 * SQL generator factory by reflection, and the generator renders the command.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using System.Linq.Expressions;

namespace FendaNo.BD
{
    public static class QueryableExtensions
    {
        public static string ToSql<TEntity>(this IQueryable<TEntity> query) where TEntity : class
        {
            using (var enumerator = query.Provider.Execute<IEnumerable<TEntity>>(query.Expression).GetEnumerator())
            {
                // These are non-public EF Core field names; if one is absent, Private yields null
                // along the chain and Create then throws a NullReferenceException.
                object relationalQueryContext = enumerator.Private("_relationalCommandCache");
                var selectExpression = relationalQueryContext.Private<SelectExpression>("_selectExpression");
                var querySqlGeneratorFactory = relationalQueryContext.Private<IQuerySqlGeneratorFactory>("_querySqlGeneratorFactory");
                var sqlGenerator = querySqlGeneratorFactory.Create();
                var command = sqlGenerator.GetCommand((Expression)selectExpression).CommandText;
                return command;
            }
        }
        /// <summary>
        /// Returns null when obj is null or its runtime type declares no non-public instance field
        /// by that name; private fields of base classes are not searched.
        /// </summary>
        private static object? Private(this object obj, string privateField) => obj?.GetType().GetField(privateField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(obj);
        private static T? Private<T>(this object obj, string privateField) => (T?)obj?.GetType().GetField(privateField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(obj);
    }
}
