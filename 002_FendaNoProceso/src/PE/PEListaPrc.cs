/*
 * Serves generic list reads by forwarding them to a PEListaBD built from the same Motor as the
 * base class. Results come back unchanged.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using System.Linq.Expressions;

namespace FendaNo.Proceso.PE
{
    public class PEListaPrc : BasePrc
    {
        private readonly PEListaBD _listaBD;
        public PEListaPrc(Motor motor) : base(motor)
        {
            _listaBD = new PEListaBD(motor);
        }

        public async Task<IEnumerable<T>> ObtenerListaAsync<T>() where T : class
        {
            return await _listaBD.ObtenerListaAsync<T>();
        }

        /// <summary>
        /// Only rows of T matching the filter expression are returned.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            return await _listaBD.ObtenerListaAsync<T>(filtro);
        }
    }
}
