/*
 * Maintains employee point records by subcategory through PuntoEmpleadoBD: inserts, updates and
 * deletes, plus lookups for whether a category handles points and for a subcategory's points
 * total, maximum, concept and point type. Most calls go through the bdPuntoEmpleado field, which
 * the constructor creates and Dispose releases, while Eliminar and CargarFiltro each create their
 * own PuntoEmpleadoBD from Motor.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using System;
using System.Data;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Clase que implementa los procesos de PuntoEmpleado
    /// </summary>
    public class PuntoEmpleadoPrc : BasePrc
    {
        /// <summary>
        /// Backing field para bdPuntoEmpleado
        /// </summary>
        private PuntoEmpleadoBD bdPuntoEmpleado;

        /// <summary>
        /// Constructor que inicializa la conexión
        /// </summary>
        /// <param name="MotorBD">Motor de la Base de Datos</param>
        public PuntoEmpleadoPrc(Motor MotorBD) : base(MotorBD)
        {
            bdPuntoEmpleado = new PuntoEmpleadoBD(MotorBD);
        }

        /// <summary>
        /// Libera todos los recursos manejados utilizados por esta clase
        /// </summary>
        /// <param name="disposing">Indica si los recursos manejados deberan ser liberados</param>
        protected override void Dispose(bool disposing)
        {
            // Managed disposal releases the field's data-access object, and it is nulled on either
            // path before base cleanup, so later calls through the field fail.
            if (disposing)
            {
                bdPuntoEmpleado.Dispose();
            }
            bdPuntoEmpleado = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// A record is identified by employee, subcategory and assignment date; the other values
        /// are typed object and are passed to the data layer unchanged, which handles their
        /// conversion.
        /// </summary>
        public void Insertar(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion, object FechaAplicacion, object Puntos, object Descripcion, object Pendiente, object FechaActoAdministrativo, object NumActoAdministrativo, object CodConcepto, object TipoPunto, object PuntoTotal, object CodActoAdministrativo)
        {
            bdPuntoEmpleado.Insertar(CodEmpleado, CodSubCategoriaPunto, FechaAsignacion, FechaAplicacion, Puntos, Descripcion, Pendiente, FechaActoAdministrativo, NumActoAdministrativo, CodConcepto, TipoPunto, PuntoTotal, CodActoAdministrativo);
        }

        /// <summary>
        /// Takes the same key and value list as Insertar and forwards it unchanged to the update.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion, object FechaAplicacion, object Puntos, object Descripcion, object Pendiente, object FechaActoAdministrativo, object NumActoAdministrativo, object CodConcepto, object TipoPunto, object PuntoTotal, object CodActoAdministrativo)
        {
            bdPuntoEmpleado.Actualizar(CodEmpleado, CodSubCategoriaPunto, FechaAsignacion, FechaAplicacion, Puntos, Descripcion, Pendiente, FechaActoAdministrativo, NumActoAdministrativo, CodConcepto, TipoPunto, PuntoTotal, CodActoAdministrativo);
        }

        /// <summary>
        /// Borrar datos de acuerdo a parametros nulos y no nulos
        /// </summary>
        public void Eliminar(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion)
        {
            // Uses a separate PuntoEmpleadoBD scoped to this call and disposed by the using block;
            // the local name shadows the field, which this method does not touch.
            using (PuntoEmpleadoBD bdPuntoEmpleado = new PuntoEmpleadoBD(Motor))
            {
                bdPuntoEmpleado.Borrar(CodEmpleado, CodSubCategoriaPunto, FechaAsignacion);
            }
        }

        public bool ManejaPuntos(decimal CodCategoriaPunto)
        {
            return bdPuntoEmpleado.ManejaPuntos(CodCategoriaPunto);
        }

        /// <summary>
        /// The total is computed by the data layer for one employee within one subcategory.
        /// </summary>
        public decimal SumaPuntos(decimal CodEmpleado, decimal CodSubCategoriaPunto)
        {
            return bdPuntoEmpleado.SumaPuntos(CodEmpleado, CodSubCategoriaPunto);
        }

        /// <summary>
        /// The maximum comes back as a string, not a number.
        /// </summary>
        public string MaximoPuntos(decimal CodSubCategoriaPunto)
        {
            return bdPuntoEmpleado.MaximoPuntos(CodSubCategoriaPunto);
        }

        public string Concepto(decimal CodSubCategoriaPunto)
        {
            return bdPuntoEmpleado.Concepto(CodSubCategoriaPunto);
        }

        public string ObtenerTipoPunto(decimal CodSubCategoriaPunto)
        {
            return bdPuntoEmpleado.ObtenerTipoPunto(CodSubCategoriaPunto);
        }

        public IDbCommand CargarFiltro(string CodEmpleado, string CodCategoriaPunto, string CodSubCategoriaPunto, string FechaAsignacion)
        {
            // Takes every filter value as a string and builds a new PuntoEmpleadoBD instead of
            // using the field. This method does not dispose it, and the caller receives the
            // command it produces.
            PuntoEmpleadoBD bdPuntoEmpleado = new PuntoEmpleadoBD(Motor);
            return bdPuntoEmpleado.CargarFiltro(CodEmpleado, CodCategoriaPunto, CodSubCategoriaPunto, FechaAsignacion);
        }
    }
}
