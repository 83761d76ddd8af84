/*
 * Reads and writes NovIncapacidad_TCL rows keyed by the pair NumVinculacion and Secuencia. The
 * constructor opens one connection and prepares four parameterised commands, so Insertar,
 * Actualizar, Borrar and Seleccionar only set parameter values by name, run the statement and
 * write an audit trail entry. The three writes check the table permission and then the
 * per-vinculacion permission; Seleccionar checks only the table permission and fills the private
 * dataset read through DataSource. CargarFiltro runs a joined search into a second dataset read
 * through DataSourceFiltro. The validation helpers run one-off scalar queries on the same
 * connection.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class NovIncapacidadBD : BaseBD
    {
        /// <summary>
        /// Filled by Seleccionar and read through DataSource; it lives as long as this object and
        /// is released in Dispose.
        /// </summary>
        private NovIncapacidadDs dsNovIncapacidad;
        /// <summary>
        /// The SQL of all four commands is fixed in the constructor, so each later call only
        /// assigns parameter values.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel;
        private IDbConnection cnBD;
        /// <summary>
        /// Bound to dcSel, so loading through it runs the select with whatever NumVinculacion and
        /// Secuencia were last assigned.
        /// </summary>
        private IDbDataAdapter daDatos;

        public NovIncapacidadBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsNovIncapacidad = new NovIncapacidadDs();
            // This single connection is shared by every command, including the temporary ones
            // built in the filter and validation methods.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            // Motor.CrearParam adds a parameter to the command and returns the placeholder text
            // spliced into the SQL; the names used here must match those later passed to
            // Motor.ValorParam. FechaIni and FechaLiquidacion are declared as DbType.Date, the
            // rest use CrearParam's default type.
            dcIns.CommandText = "Insert into NovIncapacidad_TCL(NumVinculacion,Secuencia,CodConcepto,FechaIni,CodDiagnosticoTipo,NumeroDias,Estado, CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,FechaLiquidacion) values(" + Motor.CrearParam(dcIns, "NumVinculacion") + "," + Motor.CrearParam(dcIns, "Secuencia") + "," + Motor.CrearParam(dcIns, "CodConcepto") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcIns, "CodDiagnosticoTipo") + "," + Motor.CrearParam(dcIns, "NumeroDias") + "," + Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + Motor.CrearParam(dcIns, "ActoAdministrativoFecha") + "," + Motor.CrearParam(dcIns, "ActoAdministrativoNumero") + "," + Motor.CrearParam(dcIns, "FechaLiquidacion", DbType.Date) + ")";
            // The key columns appear only in the WHERE clause, so an update never changes
            // NumVinculacion or Secuencia, and a key pair that matches no row changes nothing in
            // the table.
            dcUpd.CommandText = "Update NovIncapacidad_TCL set CodConcepto=" + Motor.CrearParam(dcUpd, "CodConcepto") + ",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni") + ",CodDiagnosticoTipo=" + Motor.CrearParam(dcUpd, "CodDiagnosticoTipo") + ",NumeroDias=" + Motor.CrearParam(dcUpd, "NumeroDias") + ",Estado=" + Motor.CrearParam(dcUpd, "Estado") + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ",ActoAdministrativoFecha=" + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha") + ",ActoAdministrativoNumero=" + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") + ",FechaLiquidacion=" + Motor.CrearParam(dcUpd, "FechaLiquidacion") + " where NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion") + " And Secuencia=" + Motor.CrearParam(dcUpd, "Secuencia") + "";
            dcDel.CommandText = "Delete from NovIncapacidad_TCL  where NumVinculacion=" + Motor.CrearParam(dcDel, "NumVinculacion") + " And Secuencia=" + Motor.CrearParam(dcDel, "Secuencia") + "";
            // Also returns FechaInsercion, a column the insert never supplies.
            dcSel.CommandText = "Select NumVinculacion,Secuencia,CodConcepto,FechaIni,CodDiagnosticoTipo,NumeroDias,Estado, CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,FechaLiquidacion,FechaInsercion from NovIncapacidad_TCL  where NumVinculacion=" + Motor.CrearParam(dcSel, "NumVinculacion") + " And Secuencia=" + Motor.CrearParam(dcSel, "Secuencia") + "";
        }

        protected override void Dispose(bool disposing)
        {
            // Managed objects are disposed only on the explicit disposing path; the references are
            // cleared on both paths before the base class runs.
            if (disposing)
            {
                cnBD.Dispose();
                dsNovIncapacidad.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsNovIncapacidad = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        public void Insertar(decimal NumVinculacion, decimal Secuencia, string CodConcepto, DateTime FechaIni, string CodDiagnosticoTipo, decimal NumeroDias, string Estado, Object CodActoAdministrativo, Object ActoAdministrativoFecha, Object ActoAdministrativoNumero, DateTime FechaLiquidacion)
        {
            // Calls ToString on every argument, so a null string or object argument throws a
            // NullReferenceException here, before any permission check or write.
            string Observacion = " NumVinculacion=" + NumVinculacion.ToString() + " Secuencia=" + Secuencia.ToString() + " CodConcepto=" + CodConcepto.ToString() + " FechaIni=" + FechaIni.ToString() + " CodDiagnosticoTipo=" + CodDiagnosticoTipo.ToString() + " NumeroDias=" + NumeroDias.ToString() + " Estado=" + Estado.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() + " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString() + " FechaLiquidacion=" + FechaLiquidacion.ToString();
            // Both permission checks come before any parameter is set or the statement runs: first
            // the table-level "I" right, then the right over this NumVinculacion.
            Motor.Seguridad.Permiso("NovIncapacidad", "I");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "Secuencia", Secuencia);
            Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "CodDiagnosticoTipo", CodDiagnosticoTipo);
            Motor.ValorParam(dcIns, "NumeroDias", NumeroDias);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "FechaLiquidacion", FechaLiquidacion);
            // The audit entry is written only after EjecutarNoQuery returns, so if execution
            // throws, no "I" trail entry is recorded.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "NovIncapacidad", "I", Observacion);
        }

        /// <summary>
        /// Same sequence as Insertar with the "U" right; FechaLiquidacion is an object here, so the
        /// caller can pass a value other than a DateTime.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, decimal Secuencia, string CodConcepto, DateTime FechaIni, string CodDiagnosticoTipo, decimal NumeroDias, string Estado, Object CodActoAdministrativo, Object ActoAdministrativoFecha, Object ActoAdministrativoNumero, object FechaLiquidacion)
        {
            string Observacion = " NumVinculacion=" + NumVinculacion.ToString() + " Secuencia=" + Secuencia.ToString() + " CodConcepto=" + CodConcepto.ToString() + " FechaIni=" + FechaIni.ToString() + " CodDiagnosticoTipo=" + CodDiagnosticoTipo.ToString() + " NumeroDias=" + NumeroDias.ToString() + " Estado=" + Estado.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() + " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString() + " FechaLiquidacion=" + FechaLiquidacion.ToString();
            // Table-level "U" right first, then the per-vinculacion right, both before the update
            // runs.
            Motor.Seguridad.Permiso("NovIncapacidad", "U");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "CodDiagnosticoTipo", CodDiagnosticoTipo);
            Motor.ValorParam(dcUpd, "NumeroDias", NumeroDias);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcUpd, "FechaLiquidacion", FechaLiquidacion);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "NovIncapacidad", "U", Observacion);
        }

        /// <summary>
        /// Checks only the table-level "S" right, with no per-vinculacion check, then loads
        /// matching rows into the NovIncapacidad_TCL table of dsNovIncapacidad for DataSource.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, decimal Secuencia)
        {
            string Observacion = " NumVinculacion=" + NumVinculacion.ToString() + " Secuencia=" + Secuencia.ToString();
            Motor.Seguridad.Permiso("NovIncapacidad", "S");
            Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSel, "Secuencia", Secuencia);
            Motor.CargarDatos(dsNovIncapacidad, daDatos, "NovIncapacidad_TCL");
            Motor.Auditoria.Pista("CL", "NovIncapacidad", "S", Observacion);
        }

        /// <summary>
        /// Deletes the single key pair after the "D" right and the per-vinculacion check; the trail
        /// entry follows the delete.
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal Secuencia)
        {
            string Observacion = " NumVinculacion=" + NumVinculacion.ToString() + " Secuencia=" + Secuencia.ToString();
            Motor.Seguridad.Permiso("NovIncapacidad", "D");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDel, "Secuencia", Secuencia);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "NovIncapacidad", "D", Observacion);
        }

        public DataTable DataSource
        {
            get
            {
                // Returns the table that Seleccionar loads, looked up by name in the dataset.
                return dsNovIncapacidad.Tables["NovIncapacidad_TCL"];
            }
        }

        public void CargarFiltro(object NumVinculacion, object CodConcepto, object FechaIni, object CodDiagnosticoTipo, object Estado)
        {
            string SqlStr;
            string SqlWhere = "";
            string SqlAnd = " Where ";
            // The base query already holds a WHERE clause for the joins, so every filter added
            // below must start with And.
            SqlStr = "Select A.NumVinculacion, Vinculacion, Secuencia, Concepto, FechaIni, DiagnosticoTipo, NumeroDias, Estado, FechaLiquidacion, A.CodConcepto "
                + " From NovIncapacidad_TCL A, Concepto_TCL B, DiagnosticoTipo_TCL C, Vinculacion_VIPP V"
                + " Where A.CodConcepto=B.CodConcepto and A.CodDiagnosticoTipo=C.CodDiagnosticoTipo and A.NumVinculacion = V.NumVinculacion";
            // Overrides the initial " Where " for that reason.
            SqlAnd = " And ";
            // Assigns rather than appends because SqlWhere is still empty at this point.
            if (NumVinculacion.ToString() != "") { SqlWhere = SqlAnd + "A.NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()) + ""; SqlAnd = " And "; }
            if (CodConcepto.ToString() != "") { SqlWhere = SqlWhere + SqlAnd + "A.CodConcepto=" + Motor.Sql.Cadena(CodConcepto.ToString()) + ""; SqlAnd = " And "; }
            if (FechaIni.ToString() != "") { SqlWhere = SqlWhere + SqlAnd + "FechaIni=" + Motor.Sql.Fecha(FechaIni.ToString()) + ""; SqlAnd = " And "; }
            if (CodDiagnosticoTipo.ToString() != "") { SqlWhere = SqlWhere + SqlAnd + "C.CodDiagnosticoTipo=" + Motor.Sql.Numero(CodDiagnosticoTipo.ToString()) + ""; SqlAnd = " And "; }
            // Appends its own " and " instead of using SqlAnd.
            if (!Estado.ToString().Equals("(todo)")) { SqlWhere = SqlWhere + " and Estado =" + Motor.Sql.Cadena(Estado.ToString()); }

            // A new command, dataset and adapter are created on each call and kept in fields.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new NovIncapacidadFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = SqlStr + SqlWhere;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro",true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Builds a command on the shared connection whose CommandText holds only condition
        /// fragments, each beginning " and ", and returns it unexecuted, so the caller owns and
        /// disposes it. Values go in as parameters, except FechaIni, which is formatted into the
        /// text by Motor.Sql.Fecha.
        /// </summary>
        public IDbCommand CargarFiltroII(object NumVinculacion, object CodConcepto, object FechaIni, object CodDiagnosticoTipo, object Estado)
        {
            IDbCommand dcSelFiltro;
            dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (NumVinculacion.ToString() != "") { dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and NumVinculacion=" + Motor.CrearParam(dcSelFiltro, "NumVinculacion", NumVinculacion); }
                if (CodConcepto.ToString() != "") { dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and CodConcepto=" + Motor.CrearParam(dcSelFiltro, "CodConcepto", CodConcepto.ToString()); }
                if (FechaIni.ToString() != "") { dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and FechaIni=" + Motor.Sql.Fecha(FechaIni.ToString()); }
                if (CodDiagnosticoTipo.ToString() != "") { dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and CodDiagnosticoTipo=" + Motor.CrearParam(dcSelFiltro, "CodDiagnosticoTipo", CodDiagnosticoTipo.ToString()); }
                if (!Estado.ToString().Equals("(todo)")) { dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and Estado =" + Motor.CrearParam(dcSelFiltro, "Estado", Estado.ToString()); }
            }
            return dcSelFiltro;
        }

        public DataTable DataSourceFiltro
        {
            get
            {
                // dsFiltro is assigned only in CargarFiltro, so reading this before that method
                // has run throws a NullReferenceException.
                return dsFiltro.Tables["Filtro"];
            }
        }

        private NovIncapacidadFltDs dsFiltro;
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;

        #region Validaciones de Formulario
        /// <summary>
        /// Returns true when the vinculacion already has a row with the same liquidation date, or
        /// one whose day span overlaps the new span. Stored rows cover FechaIni through
        /// FechaIni+(NumeroDias-1), and two spans overlap when each starts no later than the other
        /// ends.
        /// </summary>
        public bool ValidaExisteIncapacidad(decimal NumVinculacion, DateTime FechaIni, DateTime FechaLiq, decimal NumeroDias)
        {
            IDbCommand dcTmp = Motor.CrearCommand(cnBD);
            try
            {
                // Makes the new span inclusive: 3 days starting on day D end on day D+2, not D+3.
                // Zero days is left at 0, so the span is just FechaIni.
                if (NumeroDias > 0)
                    NumeroDias = NumeroDias - 1;

                DateTime FechaFin = FechaIni.AddDays(Convert.ToDouble(NumeroDias));

                dcTmp.CommandText = "Select Count(*) from NovIncapacidad_TCL where NumVinculacion=" + NumVinculacion.ToString() + " and (FechaLiquidacion =" + Motor.Sql.Fecha(FechaLiq) + " or (FechaIni<=" + Motor.Sql.Fecha(FechaFin) + " and FechaIni+(NumeroDias-1) >= " + Motor.Sql.Fecha(FechaIni) + "))";
                // LeerEscalar's result is turned into text and parsed as a decimal; only zero
                // means no match.
                decimal Cantidad = decimal.Parse(Motor.LeerEscalar(dcTmp).ToString());
                if (Cantidad == 0)
                    return false;
                return true;
            }
            finally
            {
                // Runs on both the success and exception paths so the temporary command is always
                // released.
                if (dcTmp != null)
                    dcTmp.Dispose();
            }
        }

        /// <summary>
        /// Edit-time check: leaves out the row with the given Secuencia, then reports a conflict
        /// when another row of the vinculacion has the same liquidation date, or the same concept
        /// and the same start date.
        /// </summary>
        public bool ValidaExisteIncapacidad(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, DateTime FechaLiq, decimal Secuencia)
        {
            IDbCommand dcTmp = Motor.CrearCommand(cnBD);
            try
            {
                dcTmp.CommandText = "Select Count(*) from NovIncapacidad_TCL where NumVinculacion=" + NumVinculacion.ToString() + " and Secuencia<>" + Motor.Sql.Numero(Secuencia) + " and (FechaLiquidacion =" + Motor.Sql.Fecha(FechaLiq) + " or (CodConcepto=" + Motor.Sql.Cadena(CodConcepto) + " and FechaIni =" + Motor.Sql.Fecha(FechaIni) + "))";
                decimal Cantidad = decimal.Parse(Motor.LeerEscalar(dcTmp).ToString());
                if (Cantidad == 0)
                    return false;
                return true;
            }
            finally
            {
                if (dcTmp != null)
                    dcTmp.Dispose();
            }
        }

        /// <summary>
        /// Returns the concept name only when the code is active, marked as a novedad and of type
        /// 'N', cast to string from LeerEscalar's result.
        /// </summary>
        public string ValidaConceptoNovIncapacidad(string CodConcepto)
        {
            using (IDbCommand dcTmp = Motor.CrearCommand(cnBD))
            {
                dcTmp.CommandText = "Select Concepto From Concepto_TCL Where CodConcepto =" + Motor.CrearParam(dcTmp, "CodConcepto", CodConcepto) + " and Activo = 'S'  and EsNovedad='S' and TipoConcepto='N'";
                string result = (string)Motor.LeerEscalar(dcTmp, "");
                return result;
            }
        }

        /// <summary>
        /// Returns the diagnosis type name for the code, with no further filter on the row.
        /// </summary>
        public string ValidaTipoDiagnostico(string CodDiagnosticoTipo)
        {
            using (IDbCommand dcTmp = Motor.CrearCommand(cnBD))
            {
                dcTmp.CommandText = "Select DiagnosticoTipo From DiagnosticoTipo_TCL  Where CodDiagnosticoTipo = " + Motor.CrearParam(dcTmp, "CodDiagnosticoTipo", CodDiagnosticoTipo);
                string result = (string)Motor.LeerEscalar(dcTmp, "");
                return result;
            }
        }
        #endregion Validaciones de Formulario
    }
}
