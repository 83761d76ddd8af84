/*
 * Looks up and adds rows of the employee grade history table. Seleccionar reads one row through a
 * short-lived PPContexto query. Insertar writes through the connection opened in the constructor
 * in three steps: it asks Motor.Seguridad for insert permission, runs a parameterized insert of
 * all seventeen columns, then writes an audit trail entry through Motor.Auditoria. Dispose
 * releases that connection.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.GE.Modelo;
using EvbeLio.PP.BD.Contexto;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// Historia de escalafón del empleado (ESCALAFONHISTORIA_TGE): la consulta y la inserción que usa la portabilidad (017 PortabilidadPrc).
    /// </summary>
    public class EscalafonHistoriaBD : BaseBD
    {
        /// <summary>
        /// Used only by the insert commands; Seleccionar goes through its own context instead.
        /// </summary>
        private IDbConnection cnBD;

        public EscalafonHistoriaBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// The field is cleared after it is released, so any later Insertar would get a null
        /// connection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                cnBD.Dispose();
            cnBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// La fila del empleado con el consecutivo del modelo, o null si no existe.
        /// </summary>
        public EscalafonHistoria_MGE Seleccionar(EscalafonHistoria_MGE modelo)
        {
            // Each call uses a new context that is disposed on return. FirstOrDefault runs inside
            // the using block, so the row is loaded before disposal. modelo must not be null,
            // because its fields build the filter.
            using (var contexto = new PPContexto(Motor))
            {
                return contexto.EscalafonHistoria_MGE.FirstOrDefault(x => x.CODEMPLEADO == modelo.CODEMPLEADO && x.CONSECUTIVO == modelo.CONSECUTIVO);
            }
        }

        public void Insertar(decimal CodEmpleado, string Grado, decimal Consecutivo, decimal CodEnteEvaluador, string NumResolucion, DateTime FechaResolucion, decimal CreditosRemanentes,
            DateTime FechaIni, object FechaFin, string Origen, string DetOrigen, object Obs, DateTime FechaCreacion, object CodGradoAnterior, object FechaRadicacion,
            object FechaCumplioRequisitos, object FechaInicialRetroactivo)
        {
            // The permission check runs before the command is built, so it comes ahead of any
            // write.
            Motor.Seguridad.Permiso("EscalafonHistoria", "I");
            using (IDbCommand dcIns = Motor.CrearCommand(cnBD))
            {
                // Parameters typed object, such as FechaFin, Obs or CodGradoAnterior, are handed
                // to CrearParam as given, so the caller decides what to store for an empty column,
                // for example DBNull.Value.
                dcIns.CommandText = "Insert into EscalafonHistoria_TGE (CodEmpleado, Grado, Consecutivo, CodEnteEvaluador, NumResolucion, FechaResolucion, CreditosRemanentes, FechaIni, FechaFin, "
                    + "Origen, DetOrigen, Obs, FechaCreacion, CodGradoAnterior, FechaRadicacion, FechaCumplioRequisitos, FechaInicialRetroactivo) Values("
                    + Motor.CrearParam(dcIns, "CodEmpleado", CodEmpleado) + "," + Motor.CrearParam(dcIns, "Grado", Grado) + ","
                    + Motor.CrearParam(dcIns, "Consecutivo", Consecutivo) + "," + Motor.CrearParam(dcIns, "CodEnteEvaluador", CodEnteEvaluador) + ","
                    + Motor.CrearParam(dcIns, "NumResolucion", NumResolucion) + "," + Motor.CrearParam(dcIns, "FechaResolucion", FechaResolucion) + ","
                    + Motor.CrearParam(dcIns, "CreditosRemanentes", CreditosRemanentes) + "," + Motor.CrearParam(dcIns, "FechaIni", FechaIni) + ","
                    + Motor.CrearParam(dcIns, "FechaFin", FechaFin) + "," + Motor.CrearParam(dcIns, "Origen", Origen) + ","
                    + Motor.CrearParam(dcIns, "DetOrigen", DetOrigen) + "," + Motor.CrearParam(dcIns, "Obs", Obs) + ","
                    + Motor.CrearParam(dcIns, "FechaCreacion", FechaCreacion) + "," + Motor.CrearParam(dcIns, "CodGradoAnterior", CodGradoAnterior) + ","
                    + Motor.CrearParam(dcIns, "FechaRadicacion", FechaRadicacion) + "," + Motor.CrearParam(dcIns, "FechaCumplioRequisitos", FechaCumplioRequisitos) + ","
                    + Motor.CrearParam(dcIns, "FechaInicialRetroactivo", FechaInicialRetroactivo) + ")";
                Motor.EjecutarNoQuery(dcIns);
            }
            // Runs only after EjecutarNoQuery returns, so an insert that throws leaves no trail
            // entry. Example: CodEmpleado 10, Grado "A" and Consecutivo 2 produce the detail
            // "CodEmpleado=10 Grado=A Consecutivo=2".
            Motor.Auditoria.Pista("GE", "EscalafonHistoria", "I", "CodEmpleado=" + CodEmpleado.ToString() + " Grado=" + Grado + " Consecutivo=" + Consecutivo.ToString());
        }
    }
}
