/*
 * Supports the review of work-history inconsistencies. It loads filtered lists of inconsistencies,
 * loads the detail of one inconsistency, looks up the state an action assigns, and saves the
 * action and observations chosen for an inconsistency. Each nested list class binds a lookup
 * table, its code column and its text column for selection lists. The filter load and the detail
 * load each build a short-lived command on the shared connection and replace the public dsFiltro
 * dataset, so DataSourceFiltro and DataSourceDatos reflect only the latest load. The update
 * command is built once in the constructor and reused by ActualizarXSecretaria.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;


namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Descripción breve de InconsistenciaHistLabBD.
    /// </summary>
    public class InconsistenciaHistLabBD : BaseBD
    {
        /// <summary>
        /// List over TipoInconsistencia_TPP that shows TipoInconsistencia, keyed by
        /// CodTipoInconsistencia.
        /// </summary>
        public class TipoInconsistenciasLsSel : LsSel
        {
            public TipoInconsistenciasLsSel(Motor MotorBD, bool AgregarItemTodo) :
                base(MotorBD, "TipoInconsistencia_TPP", "CodTipoInconsistencia", "TipoInconsistencia", false)
            {
                // The caller decides whether the list gets an all-items entry.
                base.AgregarItemTodo = AgregarItemTodo;
            }
        }

        public class AccionesSecretariaLsSel : LsSel
        {
            public AccionesSecretariaLsSel(Motor MotorBD, bool AgregarItemTodo) :
                base(MotorBD, "AccionSecretaria_TPP", "CodAccionSecretaria", "AccionSecretaria", false)
            {
                base.AgregarItemTodo = AgregarItemTodo;
                // Orders this list by its code column.
                ColsOrden = "CodAccionSecretaria";
            }
        }

        /// <summary>
        /// List over the novelties stored in InconsistenciaHistLab_TPP, keyed by CodNovedad.
        /// </summary>
        public class NovedadHistLabLsSel : LsSel
        {
            public NovedadHistLabLsSel(Motor MotorBD, bool AgregarItemTodo) :
                base(MotorBD, "InconsistenciaHistLab_TPP", "CodNovedad", "Novedad", false)
            {
                base.AgregarItemTodo = AgregarItemTodo;
            }
        }

        public class NovedadFiltroHistLabLsSel : LsSel
        {
            public NovedadFiltroHistLabLsSel(Motor MotorBD, bool AgregarItemTodo) :
                base(MotorBD, "VinculacionNovedad_TPP", "CodVinculacionNovedad", "VinculacionNovedad", false)
            {
                base.AgregarItemTodo = AgregarItemTodo;
            }
        }

        /// <summary>
        /// Table targeted by the update command.
        /// </summary>
        const string NombreTabla = "InconsistenciaHistLab_TPP";

        /// <summary>
        /// dcSelFiltro and dcConsultar are created and disposed inside each method's using block,
        /// so between calls these fields hold disposed commands.
        /// </summary>
        IDbCommand dcSelFiltro;
        IDbConnection cnBD;
        IDbCommand dcUpd;
        IDbCommand dcConsultar;


        IDbDataAdapter daFiltro;

        /// <summary>
        /// Replaced by a new InconsistenciaHistLabDS on every CargarFiltro or CargarDatos call.
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Crea una instancia de la clase <see cref="InconsistenciaHistLabBD"/>.
        /// </summary>
        public InconsistenciaHistLabBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcUpd = Motor.CrearCommand(cnBD);

            // The parameter named CodInconsistenciaHistoria is bound to the column
            // CodInconsistenciaHistLab, and ActualizarXSecretaria must use that parameter name.
            dcUpd.CommandText = "Update " + NombreTabla + " set CodAccionSecretaria = " + Motor.CrearParam(dcUpd, "CodAccionSecretaria")
                + ",  ObservacionesSecretaria = " + Motor.CrearParam(dcUpd, "ObservacionesSecretaria")
                + ",  Estado = " + Motor.CrearParam(dcUpd, "Estado") + " Where CodInconsistenciaHistLab = "
                + Motor.CrearParam(dcUpd, "CodInconsistenciaHistoria") + "";
        }

        #region IDisposable Members

        //Implementar IDisposable.
        override protected void Dispose(bool disposing)
        {
            // Managed objects are disposed only when disposing is true, and both fields are set to
            // null either way.
            if (disposing)
            {
                if (cnBD != null)
                    cnBD.Dispose();
                if (dcUpd != null)
                    dcUpd.Dispose();
            }
            cnBD = null;
            dcUpd = null;

            base.Dispose(disposing);

        }

        #endregion

        #region Métodos
        public void CargarFiltro(string CodProceso, string CodEmpleado, string FechaReporte, string Estado, string TipoInconsistencia, string Novedad)
        {
            using (dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                dsFiltro = new InconsistenciaHistLabDS(); daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

                // The base query joins the validation view to employees, so only inconsistencies
                // with a matching employee are returned.
                dcSelFiltro.CommandText = "Select vh.CodDepuracionProceso, vh.FechaReporte, vh.CodEmpleado,e.Nombre1,e.Nombre2,e.Apellido1,e.Apellido2, vh.Novedad,vh.TipoInconsistencia, vh.Estado, vh.CodInconsistenciaHistoria " +
                    "From VALIDACIONHISTORIALABORAL_VPP vh,EMPLEADO_TPP e " +
                "Where vh.CodEmpleado=e.CodEmpleado";
                if (CodProceso != "") { dcSelFiltro.CommandText += " and vh.CodDepuracionproceso like " + Motor.CrearParam(dcSelFiltro, "CodProceso", CodProceso); }
                if (CodEmpleado != "") { dcSelFiltro.CommandText += " and vh.CodEmpleado=" + Motor.CrearParam(dcSelFiltro, "CodEmpleado", CodEmpleado); }
                // The date goes through Motor.Sql.Fecha and is written into the SQL text instead
                // of being bound as a parameter.
                if (FechaReporte != "") { dcSelFiltro.CommandText += " and vh.FechaReporte like " + Motor.Sql.Fecha(FechaReporte); }
                if (Estado != "%") { dcSelFiltro.CommandText += " and vh.estado like " + Motor.CrearParam(dcSelFiltro, "Estado", Estado); }
                if (TipoInconsistencia != "(todo)") { dcSelFiltro.CommandText += " and vh.TipoInconsistencia like " + Motor.CrearParam(dcSelFiltro, "TipoInconsistencia", TipoInconsistencia); }
                // The novelty is matched as a substring: "lic" becomes the pattern "%lic%".
                if (Novedad != "(todo)") { dcSelFiltro.CommandText += " and vh.Novedad like " + Motor.CrearParam(dcSelFiltro, "Novedad", "%" + Novedad + "%"); }
                // Loads into the InconsistenciaHistLabFlt table that DataSourceFiltro reads.
                Motor.CargarDatos(dsFiltro, daFiltro, "InconsistenciaHistLabFlt", true);

            }
        }
        /// <summary>
        /// Saves the chosen action, observations and state for one inconsistency, then logs an
        /// update entry.
        /// </summary>
        public void ActualizarXSecretaria(decimal CODINCONSISTENCIAHISTORIA, decimal CODACCIONSECRETARIA, string OBSERVACIONESSECRETARIA, decimal ESTADO)
        {
            string sDescPista = "";
            // The audit text is built from the raw arguments, so an observation of "%" is logged
            // as "%" even though NULL is stored. The state is not included.
            sDescPista = " CodInconsistenciaHistoria=" + CODINCONSISTENCIAHISTORIA.ToString() + " CodAccionSecretaria=" + CODACCIONSECRETARIA.ToString() + " ObservacionesSecretaria=" + OBSERVACIONESSECRETARIA.ToString();
            
            Motor.ValorParam(dcUpd, "CodAccionSecretaria", CODACCIONSECRETARIA);
            // "%" stands for no observation and is stored as NULL.
            if (OBSERVACIONESSECRETARIA == "%")
                Motor.ValorParam(dcUpd, "ObservacionesSecretaria", DBNull.Value);
            else
                Motor.ValorParam(dcUpd, "ObservacionesSecretaria", OBSERVACIONESSECRETARIA);
            Motor.ValorParam(dcUpd, "Estado", ESTADO);
            Motor.ValorParam(dcUpd, "CodInconsistenciaHistoria", CODINCONSISTENCIAHISTORIA);

            Motor.EjecutarNoQuery(dcUpd);

            //Auditoria.
            Motor.Auditoria.Pista("PP", "InconsistenciasHL", "U", sDescPista);
        }

        #endregion

        #region Propiedades

        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["InconsistenciaHistLabFlt"]; }
        }
        #endregion
        #region "GESTION DE INCONSISTENCIAS A SECRETARIA"

        public void CargarDatos(int CodInconsistenciaHistoria)
        {
            using (dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                dsFiltro = new InconsistenciaHistLabDS(); daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

                dcSelFiltro.CommandText = "Select vh.CodTipoInconsistencia, vh.CodNovedad, vh.FechaInicio,vh.FechaFin,vh.CodActoAdmvo,vh.fechaactoadmvo, vh.numactoadmvo,vh.CodUbicacionLaboral, vh.CodDependencia,vh.ObservacionesEmpleado, vh.CodAccionSecretaria, vh.ObservacionesSecretaria,vh.Novedad,vh.AccionSecretaria " +
                    "From VALIDACIONHISTORIALABORAL_VPP vh " +
                "Where vh.CodInconsistenciaHistoria=" + CodInconsistenciaHistoria.ToString();

                // Loads into InconsistenciaHistLabUc, which DataSourceDatos reads; earlier filter
                // results are dropped along with the old dataset.
                Motor.CargarDatos(dsFiltro, daFiltro, "InconsistenciaHistLabUc", true);

            }
        }
        public int ObtenerEstadoInconsistencia(decimal CodAccionSecretaria)
        {
            using (dcConsultar = Motor.CrearCommand(cnBD))
            {
                dcConsultar.CommandText = "Select EstadoAsignado From ACCIONSECRETARIA_TPP Where CODACCIONSECRETARIA=" + CodAccionSecretaria.ToString();
                // The scalar is read back through its string form, and text that is not an integer
                // makes int.Parse throw FormatException.
                return int.Parse(Motor.LeerEscalar(dcConsultar, 0).ToString());
            }
        }
        public DataTable DataSourceDatos
        {
            get { return dsFiltro.Tables["InconsistenciaHistLabUc"]; }
        }


        #endregion






    }
}
