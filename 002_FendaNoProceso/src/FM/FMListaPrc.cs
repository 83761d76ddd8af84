/*
 * Gives callers generic list reads of any entity type through FMListaBD, either unfiltered or with
 * a filter expression passed on unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.BD.FM;
using System.Linq.Expressions;

namespace FendaNo.Proceso.FM
{
    public class FMListaPrc : BasePrc
    {
        private readonly FMListaBD _listaBD;

        public FMListaPrc(Motor motor)
            : base(motor)
        {
            _listaBD = new FMListaBD(motor);
        }

        public async Task<IEnumerable<T>> ObtenerListaAsync<T>()
           where T : class
        {
            return await _listaBD.ObtenerListaAsync<T>();
        }

        /// <summary>
        /// The filter is an expression tree rather than a delegate, so FMListaBD receives it as
        /// data it can inspect.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>(Expression<Func<T, bool>> filtro)
            where T : class
        {
            return await _listaBD.ObtenerListaAsync<T>(filtro);
        }


    }
}
