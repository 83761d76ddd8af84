/*
 * Reads entity sets from the PE context taken from the Motor passed in. It returns either every
 * row of a type or only the rows that match a caller's predicate.
 */
using FendaNo.BD.Contexto;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace FendaNo.BD.PE
{
    public class PEListaBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public PEListaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public async Task<IEnumerable<T>> ObtenerListaAsync<T>() where T : class
        {
            List<T> lista = await _contexto.Set<T>().ToListAsync();
            return lista;
        }

        /// <summary>
        /// The predicate is applied before ToListAsync, so only matching rows are materialized.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            List<T> lista = await _contexto.Set<T>().Where(filtro).ToListAsync();
            return lista;
        }
    }
}
