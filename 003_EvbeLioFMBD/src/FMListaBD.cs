using EVROLIN.HG.BD;
using EvbeLio.FM.BD.Contexto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Capa de acceso a datos de los fondos mutuos
    /// </summary>
    public class FMListaBD : BaseBD
    {
        #region Propiedades

        private readonly FMLista _contexto;

        #endregion

        #region Constructor

        /// <summary>
        /// Capa de acceso a datos de los fondos mutuos
        /// </summary>
        /// <param name="motor">Motor de conexión de la base de datos</param>
        public FMListaBD(Motor motor)
            : base(motor)
        {
            // One context serves every call, so entities read earlier stay tracked and come back
            // as the same objects.
            this._contexto = new FMLista(this.Motor);
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Obtener la lista de la entidad a consultar
        /// </summary>
        /// <typeparam name="T">Entidad a obtener</typeparam>
        /// <returns>Lista de la entidad</returns>
        public IEnumerable<T> ObtenerLista<T>() where T : class
        {
            // ToList runs the query at once; an empty table gives an empty list.
            var lista = this._contexto.Set<T>().ToList();

            return lista;
        }

        /// <summary>
        /// Obtener la lista de la entidad a consultar
        /// </summary>
        /// <typeparam name="T">Entidad a obtener</typeparam>
        /// <param name="filtro">Filtro de la consulta</param>
        /// <returns>Lista de la entidad consultada</returns>
        public IEnumerable<T> ObtenerLista<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            // The filter becomes SQL; members the provider cannot translate fail when ToList runs.
            var lista = this._contexto.Set<T>().Where(filtro).ToList();

            return lista;
        }

        #endregion
    }
}
