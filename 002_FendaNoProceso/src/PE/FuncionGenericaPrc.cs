/*
 * Exposes generic async queries to the process layer by handing each call to a new
 * FuncionGenericaBD built on the inherited Motor. One query projects chosen fields under an
 * optional filter, and the other returns whole entities that match a filter.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using Dapper;
using System.Linq.Expressions;

namespace FendaNo.Proceso.PE
{
    public class FuncionGenericaPrc : BasePrc
    {
        #region Constructores

        public FuncionGenericaPrc(Motor motor)
            : base(motor)
        {
        }

        #endregion


        #region Proceso

        /// <summary>
        /// The selector is a compiled delegate, not an expression, and a null filtro is passed on
        /// unchanged.
        /// </summary>
        public async Task<IEnumerable<TResult>> ObtenerListaCamposSeleccionadosAsync<TEntity, TResult>(Func<TEntity, TResult> selector, Expression<Func<TEntity, bool>>? filtro = null)
            where TEntity : class
        {
            // Each call builds its own data object, so calls share only the Motor.
            FuncionGenericaBD funcionesBD= new FuncionGenericaBD(Motor);
            return await funcionesBD.ObtenerListaCamposSeleccionadosAsync(selector, filtro);
        }

        public async Task<IEnumerable<TEntity>> ObtenerListaFiltradaAsync<TEntity>(System.Linq.Expressions.Expression<Func<TEntity, bool>> filtro)
            where TEntity : class
        {
            FuncionGenericaBD funcionesBD = new FuncionGenericaBD(Motor);
            return await funcionesBD.ObtenerListaFiltradaAsync(filtro);
        }

        #endregion
    }
}
