/*
 * Generic asynchronous reads over any entity set of the PE context taken from the Motor. Rows are
 * filtered in the database through an expression tree, then materialized into lists.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public class FuncionGenericaBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public FuncionGenericaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }
        /// <summary>
        /// The filter is translated to SQL, but selector is a plain delegate, so whole entities are
        /// loaded and projected in memory. The returned sequence is deferred and runs selector
        /// again on each enumeration.
        /// </summary>
        public async Task<IEnumerable<TResult>> ObtenerListaCamposSeleccionadosAsync<TEntity, TResult>(Func<TEntity, TResult> selector, Expression<Func<TEntity, bool>> filtro = null) where TEntity : class
        {
            var query = _contexto.Set<TEntity>();
            var data = filtro == null
                ? await query.ToListAsync()
                : await query.Where(filtro).ToListAsync();
            return data.Select(selector);
        }
        /// <summary>
        /// filtro is required here: a null expression makes Where throw rather than return every
        /// row.
        /// </summary>
        public async Task<IEnumerable<TEntity>> ObtenerListaFiltradaAsync<TEntity>(Expression<Func<TEntity, bool>> filtro) where TEntity : class
        {
            var query = _contexto.Set<TEntity>();
            return await query.Where(filtro).ToListAsync();
        }
    }
}
