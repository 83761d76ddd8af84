/*
 * Lists, adds, changes and deletes the verification rows of one employee study in
 * AcademicaVerificacion_TPP, where a row is identified by CodEmpleado, Consecutivo and Fecha. The
 * constructor opens one connection that every command of the instance shares. The two-key delete
 * is prepared once and reused with new parameter values on each call. Listing, insert, update and
 * the dated delete each build a command per call and dispose it afterwards. Dispose releases the
 * shared connection and the prepared command.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// Verificaciones de un estudio del empleado (AcademicaVerificacion_TPP): AcademicaFltUC las borra con el estudio.
    /// </summary>
    public class AcademicaVerificacionBD : BaseBD
    {
        /// <summary>
        /// Built once with parameter placeholders and no values. Borrar(CodEmpleado, Consecutivo)
        /// fills them on each call, using the same parameter names given here.
        /// </summary>
        private IDbCommand dcDel;
        /// <summary>
        /// Shared by dcDel and by every command created in the methods below.
        /// </summary>
        private IDbConnection cnBD;

        // Constructor
        public AcademicaVerificacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcDel = Motor.CrearCommand(cnBD);
            // This CrearParam call passes only a name and no value, so the statement is ready but
            // holds no values until Borrar sets them.
            dcDel.CommandText = "Delete from AcademicaVerificacion_TPP where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") +
                " and Consecutivo=" + Motor.CrearParam(dcDel, "Consecutivo");
        }

        /// <summary>
        /// The fields are cleared even when disposing is false, so after this call any method would
        /// work with a null connection or command.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcDel.Dispose();
            }
            cnBD = null;
            dcDel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Removes every verification of the study whatever its Fecha. For example, employee 10
        /// with study 3 and three dated checks loses all three rows.
        /// </summary>
        public void Borrar(decimal CodEmpleado, decimal Consecutivo)
        {
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "Consecutivo", Consecutivo);
            Motor.EjecutarNoQuery(dcDel);
        }
    

        /// <summary>
        /// Verificaciones del estudio, la más reciente primero.
        /// </summary>
        public AcademicaVerificacionDs.AcademicaVerificacion_TPPDataTable CargarFiltro(decimal CodEmpleado, decimal Consecutivo)
        {
            // Returns a new standalone table on each call, empty when the study has no checks, and
            // not added to an AcademicaVerificacionDs.
            var tabla = new AcademicaVerificacionDs.AcademicaVerificacion_TPPDataTable();
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, Fecha, Medio, Observaciones from AcademicaVerificacion_TPP where CodEmpleado="
                    + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado) + " and Consecutivo=" + Motor.CrearParam(dcSel, "Consecutivo", Consecutivo) + " order by Fecha desc";
                Motor.CargarDatos(tabla, dcSel);
            }
            return tabla;
        }

        public void Insertar(decimal CodEmpleado, decimal Consecutivo, decimal CodAcademicaEstadoVerifica, string Medio, string Observaciones, DateTime Fecha)
        {
            using (IDbCommand dcIns = Motor.CrearCommand(cnBD))
            {
                // Blank or whitespace-only Observaciones are written as DBNull, so after a reload
                // IsObservacionesNull returns true instead of an empty string. Medio is passed as
                // given.
                dcIns.CommandText = "Insert into AcademicaVerificacion_TPP (CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, Fecha, Medio, Observaciones) Values("
                    + Motor.CrearParam(dcIns, "CodEmpleado", CodEmpleado) + "," + Motor.CrearParam(dcIns, "Consecutivo", Consecutivo) + ","
                    + Motor.CrearParam(dcIns, "CodAcademicaEstadoVerifica", CodAcademicaEstadoVerifica) + "," + Motor.CrearParam(dcIns, "Fecha", Fecha) + ","
                    + Motor.CrearParam(dcIns, "Medio", Medio) + "," + Motor.CrearParam(dcIns, "Observaciones", string.IsNullOrWhiteSpace(Observaciones) ? (object)DBNull.Value : Observaciones) + ")";
                Motor.EjecutarNoQuery(dcIns);
            }
        }

        /// <summary>
        /// Finds the row by all three keys, including Fecha, which is matched exactly and cannot be
        /// changed here. Changing a date takes the dated Borrar followed by Insertar. If no row
        /// matches, nothing changes, and the affected-row count is not checked here.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal Consecutivo, decimal CodAcademicaEstadoVerifica, string Medio, string Observaciones, DateTime Fecha)
        {
            using (IDbCommand dcUpd = Motor.CrearCommand(cnBD))
            {
                dcUpd.CommandText = "Update AcademicaVerificacion_TPP set CodAcademicaEstadoVerifica=" + Motor.CrearParam(dcUpd, "CodAcademicaEstadoVerifica", CodAcademicaEstadoVerifica)
                    + ", Medio=" + Motor.CrearParam(dcUpd, "Medio", Medio)
                    + ", Observaciones=" + Motor.CrearParam(dcUpd, "Observaciones", string.IsNullOrWhiteSpace(Observaciones) ? (object)DBNull.Value : Observaciones)
                    + " where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado", CodEmpleado) + " and Consecutivo=" + Motor.CrearParam(dcUpd, "Consecutivo", Consecutivo)
                    + " and Fecha=" + Motor.CrearParam(dcUpd, "Fecha", Fecha);
                Motor.EjecutarNoQuery(dcUpd);
            }
        }

        /// <summary>
        /// Deletes only the check whose Fecha equals the given value exactly, time part included.
        /// Other checks of the same study stay.
        /// </summary>
        public void Borrar(decimal CodEmpleado, decimal Consecutivo, DateTime Fecha)
        {
            using (IDbCommand dcBor = Motor.CrearCommand(cnBD))
            {
                dcBor.CommandText = "Delete from AcademicaVerificacion_TPP where CodEmpleado=" + Motor.CrearParam(dcBor, "CodEmpleado", CodEmpleado)
                    + " and Consecutivo=" + Motor.CrearParam(dcBor, "Consecutivo", Consecutivo) + " and Fecha=" + Motor.CrearParam(dcBor, "Fecha", Fecha);
                Motor.EjecutarNoQuery(dcBor);
            }
        }
    }
}
