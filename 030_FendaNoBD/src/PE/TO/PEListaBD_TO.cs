/*
 * Reads rows of any entity type mapped in the PE context, either all of them or filtered, as fully
 * loaded lists.
 */
using FendaNo.BD.Contexto;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public class PEListaBD_TO : BaseBD
    {
        #region Atributos

        private readonly PEContexto _peContexto;
        #endregion

        #region Constructores

        public PEListaBD_TO(Motor motor) : base(motor)
        {
            _peContexto = motor.PEContexto;
        }

        #endregion

        #region Métodos públicos

        public IEnumerable<T> ObtenerLista<T>() where T : class
        {
            var lista = _peContexto.Set<T>().ToList();
            return lista;
        }

        public IEnumerable<T> ObtenerLista<T>(System.Linq.Expressions.Expression<Func<T, bool>> filtro) where T : class
        {
            // Because the filter is an expression tree, EF Core translates it into the SQL query
            // instead of filtering in memory.
            var lista = _peContexto.Set<T>().Where(filtro).ToList();
            return lista;
        }

        #endregion
    }
}
