using EvbeLio.SS.BD.Contexto;
using EvbeLio.SS.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// Owns its connection and context and disposes them; after Dispose the context is null, so the
    /// instance must not be reused.
    /// </summary>
    public class MesBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Objeto manejar la variable de tipo connection
        /// </summary>
        private IDbConnection _connection;

        /// <summary>
        /// Variable para manejar el context
        /// </summary>
        private BDContextoRecobro _contexto;

        /// <summary>
        /// Variable para saber si es el contexo de humano - El
        /// </summary>
        private bool _esHumanoEl;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="motorBd">objeto que indica el motor de base de datos</param>
        public MesBD(EVROLIN.HG.BD.Motor motorBd) : base(motorBd)
        {
            this._connection = Motor.CrearConnection();
            this._contexto = new BDContextoRecobro(Motor);
            this._esHumanoEl = false;
        }


        public MesBD(EVROLIN.HG.BD.Motor motorBd, bool esHumanoEl) : base(motorBd)
        {
            this._connection = Motor.CrearConnection();
            this._contexto = new BDContextoRecobro(Motor);
            this._esHumanoEl = esHumanoEl;
        }

        /// <summary>
        /// metodo para liberar la memoria
        /// </summary>
        /// <param name="disposing">parametro para indicar si se libera</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._connection.Dispose();
                this._contexto.Dispose();
            }

            this._connection = null;
            this._contexto = null;

            base.Dispose(disposing);
        }


        /// <summary>
        /// Metodo para obtener todos los meses
        /// </summary>
        /// <returns>Listado de meses</returns>
        public async Task<IEnumerable<Mes_MSS>> ObtenerTodos()
        {
            // The whole table is loaded with no ordering, so months come in whatever order the
            // database returns. An empty table yields an empty list, not null.
            return await _contexto.Mes_MSS.ToListAsync();
        }
    }
}
