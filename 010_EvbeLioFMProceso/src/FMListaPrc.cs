/*
 * Thin process layer over FMListaBD, built from the same Motor in the constructor. Each
 * ObtenerLista overload forwards to it and returns all rows of type T, or only those matching the
 * expression filter.
 */
using EvbeLio.FM.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace EvbeLio.FM.Proceso
{
    public class FMListaPrc : BasePrc
    {
        private readonly FMListaBD _listaBD;

        public FMListaPrc(Motor motor) : base(motor) {
            _listaBD = new FMListaBD(motor);
        }

        public IEnumerable<T> ObtenerLista<T>() where T : class
        {
            return _listaBD.ObtenerLista<T>();
        }
        public IEnumerable<T> ObtenerLista<T>(Expression<System.Func<T, bool>> filtro) where T : class
        {
            return _listaBD.ObtenerLista<T>(filtro);
        }
    }
}
