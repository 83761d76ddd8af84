/*
 * Loads an employee's employment links (vinculaciones) through an entity context, each with its
 * most recent detail. Each constructor opens a connection and a context from the given Motor, and
 * Dispose releases both and nulls them, so the instance must not be used afterwards. The query
 * method runs two database reads and matches the results in memory.
 */
using EvbeLio.SS.BD.Contexto;
using EvbeLio.SS.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using System.Data.SqlClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using EvbeLio.HG.Modelo;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// Clase de acceso a datos de vinculaciones del empleado
    /// </summary>
    public class VinculacionEmpleadoBD : BaseBD
    {
        /// <summary>
        /// Variable para la conexion
        /// </summary>
        IDbConnection _connection;

        /// <summary>
        /// Variable de contexto
        /// </summary>
        BDContextoRecobro _contexto;

        /// <summary>
        /// Defaults to false and is set only by the two-argument constructor.
        /// </summary>
        bool _esHumanoEl = false;

        /// <summary>
        /// Constructor base
        /// </summary>
        /// <param name="motorBd">Motor de base de datos como parametro</param>
        public VinculacionEmpleadoBD(Motor motorBd)
            : base(motorBd)
        {
            _connection = this.Motor.CrearConnection();
            _contexto = new BDContextoRecobro(this.Motor);
        }

        /// <summary>
        /// Constructor base
        /// </summary>
        /// <param name="motorBd">Motor de base de datos como parametro</param>
        public VinculacionEmpleadoBD(Motor motorBd, bool esHumanoEl)
            : base(motorBd)
        {
            _connection = this.Motor.CrearConnection();
            _contexto = new BDContextoRecobro(this.Motor);
            _esHumanoEl = esHumanoEl;
        }

        /// <summary>
        /// Dispose de la clase
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both resources are released only on an explicit Dispose, but the fields are
                // nulled in either case.
                _connection.Dispose();
                _contexto.Dispose();
            }
            _connection = null;
            _contexto = null;
            base.Dispose(disposing);
        }        
        public async Task<List<Vinculacion_MSS>> ObtenerVinculacionesPorEmpleado(decimal codigoEmpleado)
        {
            var vinculaciones = await _contexto.Vinculacion_MSS.Where(x => x.CODEMPLEADO == codigoEmpleado).ToListAsync();

            // A single query fetches every type 1 or 2 detail row for the employee, paired with
            // its labour situation, so the loop below needs no further database calls.
            var detalles = await _contexto.VinculacionDetalle_MSS.Join(_contexto.SituacionLaboral_MSS, v => v.CODSITUACIONLABORAL, s => s.CODSITUACIONLABORAL, (v, s) => new { v, s })
                     .Where(x => x.v.CODEMPLEADO == codigoEmpleado && (x.v.TIPOREG == 1 || x.v.TIPOREG == 2)).ToListAsync();

            foreach(var item in vinculaciones)
            {

                // If a link has two matching details, the one with the later FECHAINI is attached.
                // A link with no type 1 or 2 detail is skipped and returned unchanged.
                var detalle = detalles.Where(x => x.v.NUMVINCULACION == item.NUMVINCULACION).OrderByDescending(x => x.v.FECHAINI).FirstOrDefault();
                if(detalle == null)
                {
                    continue;
                }
                item.VinculacionDetalle = detalle.v;
                // The situation row is attached to the chosen detail, so callers can read it as
                // VinculacionDetalle.SituacionLaboral.
                item.VinculacionDetalle.SituacionLaboral = detalle.s;
            }

            return vinculaciones;

        }
    }
}
