using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System;
using System.Linq;

namespace EvbeLio.SS.BD.Contexto
{
    public static class ContextoExtensiones
    {
        /// <summary>
        /// Gets the next consecutive value of the selected column.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entity.</typeparam>
        /// <param name="dbset">The DbSet reference.</param>
        /// <param name="predicate">The column whose maximum is taken.</param>
        /// <param name="whereExp">Optional filter applied before taking the maximum.</param>
        /// <returns>The maximum plus one, or 1 when there is no value.</returns>
        public static async Task<decimal> Consecutivo<TEntity>(this DbSet<TEntity> dbset, Expression<System.Func<TEntity, decimal?>> predicate, Expression<System.Func<TEntity, bool>> whereExp = null)
            where TEntity : class
        {
            int incremento = 1;
            try
            {
                // The nullable selector makes Max return null on an empty set instead of throwing.
                decimal? valor = whereExp != null
                    ? await dbset.Where(whereExp).MaxAsync(predicate)
                    : await dbset.MaxAsync(predicate);

                // No rows, or only null values, start the sequence at 1.
                if (!valor.HasValue)
                    return 1;

                // A maximum of 41 gives 42.
                return valor.Value + incremento;
            }
            catch (Exception err)
            {
                // Takes the innermost message within two levels, since Entity Framework wraps the
                // provider error; the original exception stays inner to keep its stack.
                string messageError = err.InnerException?.InnerException?.Message ?? err.InnerException?.Message ?? err.Message;
                throw new Exception(messageError, err);
            }
        }


    }
}
