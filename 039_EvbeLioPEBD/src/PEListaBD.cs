/*
 * Reads entity sets through a PELista context built on the Motor given to the constructor. It
 * returns either every row of a type or the rows matching a filter, and each result is loaded into
 * a list before it is returned.
 */
using EvbeLio.PE.BD.Contexto;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PE.BD
{
    public class PEListaBD : BaseBD
    {
        private readonly PELista _contexto;

        /// <summary>
        /// Inicializa la instancia por defecto de la clase
        /// </summary>
        public PEListaBD(Motor motor):base(motor)
        {
            _contexto = new PELista(Motor);
        }

        public IEnumerable<T> ObtenerLista<T>() where T : class
        {
            var tabla = _contexto.Set<T>().ToList();
            return tabla;
        }

        public IEnumerable<T> ObtenerLista<T>(System.Linq.Expressions.Expression<Func<T, bool>> filtro) where T : class
        {
            // The filter is an expression tree, so Where builds it into the database query instead
            // of filtering rows in memory.
            var tabla = _contexto.Set<T>()
                            .Where(filtro)
                            .ToList();
            return tabla;
        }
    }
}
