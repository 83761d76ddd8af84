/*
 * Exposes list queries at the process layer by handing each call straight to a PEListaBD built
 * with the same Motor given to the base class.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace EvbeLio.PE.Proceso
{
    public class PEListaPrc : BasePrc
    {
        private readonly PEListaBD _listaBD;

        public PEListaPrc(Motor motor) : base(motor)
        {
            _listaBD = new PEListaBD(motor);
        }

        public IEnumerable<T> ObtenerLista<T>() where T : class
        {
            return _listaBD.ObtenerLista<T>();
        }

        /// <summary>
        /// The filter stays an expression tree and is passed through unchanged.
        /// </summary>
        public IEnumerable<T> ObtenerLista<T>(Expression<Func<T, Boolean>> filtro) where T : class
        {
            return _listaBD.ObtenerLista(filtro);
        }
    }
}
