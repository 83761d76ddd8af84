using EvbeLio.SS.BD.Contexto;
using EvbeLio.SS.Modelo;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// Owns the connection and context it creates and releases both in Dispose, so an instance must
    /// not be used after disposal.
    /// </summary>
    public class FondoPorEmpeladoBD : EVROLIN.HG.BD.BaseBD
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
        /// Variable para conocer si es Humano 
        /// </summary>
        private bool _esHumanoEl;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="motorBd">objeto que indica el motor de base de datos</param>

        public FondoPorEmpeladoBD(EVROLIN.HG.BD.Motor motorBd) : base(motorBd)
        {
            this._connection = Motor.CrearConnection();
            this._contexto = new BDContextoRecobro(Motor);
            this._esHumanoEl = false;
        }

        public FondoPorEmpeladoBD(EVROLIN.HG.BD.Motor motorBd, bool esHumanoEl) : base(motorBd)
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
            // Only a managed dispose releases the connection and context; the fields are cleared
            // in both cases.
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
        /// Metodo para obtener el fondo por empelado vigente a una fecha
        /// </summary>
        /// <param name="codEmpleado">codigo del empleado</param>
        /// <param name="fechaOcurrencia">fecha de ocurrencia</param>
        /// <param name="codFondoTipo">codigo del tipo de fondo</param>
        /// <returns></returns>
        public async Task<FondoPorEmpleadoModelView> ObtenerFondoDeSaludPorEmpleadoPorFecha(decimal codEmpleado, DateTime fechaOcurrencia, decimal codFondoTipo)

        {
            // Affiliation dates are cut to the day, so an affiliation at 14:00 on the event date
            // still counts. A null end date means still affiliated. The end date is inclusive only
            // if fechaOcurrencia has no time part. The inner join drops records with no matching
            // Tercero row. When ranges overlap, the latest affiliation wins, and no match yields
            // null.
            return await (from a in _contexto.FondoPorEmpleado_MSS
                          join b in _contexto.Tercero_MSS on a.CODFONDO equals b.CODTERCERO
                          where  a.CODEMPLEADO == codEmpleado &&
                                 DbFunctions.TruncateTime(a.FECHAAFILIACION) <= fechaOcurrencia &&
                                (a.FECHADESAFILIACION == null || DbFunctions.TruncateTime(a.FECHADESAFILIACION) >= fechaOcurrencia) &&
                                a.CODFONDOTIPO == codFondoTipo
                          orderby a.FECHAAFILIACION descending
                          select new FondoPorEmpleadoModelView
                          {

                              CODEMPLEADO = a.CODEMPLEADO,
                              CODFONDO = a.CODFONDO,
                              CODFONDOTIPO = a.CODFONDOTIPO,
                              FECHAAFILIACION = a.FECHAAFILIACION,
                              FECHADESAFILIACION = a.FECHADESAFILIACION,
                              FECHAEFECTIVA = a.FECHAEFECTIVA,
                              NOVEDADTIPO = a.NOVEDADTIPO,
                              TERCERO = b.TERCERO,
                              NIT=b.NIT
                              
                          }).FirstOrDefaultAsync();
        }
    }
}
