/*
 * Reads all rows, or only the rows matching a filter, of any entity type mapped in FMContexto and
 * returns them as loaded lists.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.FM
{
    public class FMListaBD : BaseBD
    {
        private readonly FMContexto _contexto;

        /// <summary>
        /// Reuses the context the motor already holds instead of creating one.
        /// </summary>
        public FMListaBD(Motor motor) : base(motor) 
        {
            _contexto = motor.FMContexto;
        }

        /// <summary>
        /// Builds a separate context on the given connection string, apart from the motor's own
        /// one.
        /// </summary>
        public FMListaBD(Motor motor, string cadenaConexion)
            : base(motor)
        {
            _contexto = new FMContexto(motor, cadenaConexion);
        }

        public async Task<IEnumerable<T>> ObtenerListaAsync<T>() where T : class
        {
            List<T> lista = await _contexto.Set<T>().ToListAsync();
            return lista;
        }

        /// <summary>
        /// The filter becomes part of the database query, so only matching rows are loaded.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            List<T> lista = await _contexto.Set<T>().Where(filtro).ToListAsync();
            return lista;
        }
    }
}
