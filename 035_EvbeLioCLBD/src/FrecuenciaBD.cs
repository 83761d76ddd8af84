/*
 * Reads and writes Frecuencia_TCL rows through insert, update, delete and key-based select
 * commands that the constructor builds once on one shared connection. Each public operation first
 * asks Motor.Seguridad for a permission letter, sets values on the prepared parameters, runs the
 * statement, and records an audit entry. Write operations reload the affected row through dcSel
 * into dsFrecuencia, so the row can be serialized as JSON before and/or after the change. Other
 * methods build a filter command, load projected link records for a frequency, and count payroll
 * processes in state 'P'.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public class FrecuenciaBD : BaseBD
    {
        /// <summary>
        /// Shared dataset whose "Frecuencia_TCL" table is reloaded by every select-based operation
        /// and exposed through DataSource; its "VinculacionDetProyectados" table is filled by
        /// CargarRegProyectados.
        /// </summary>
        public FrecuenciaDs dsFrecuencia;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        IDbCommand dcSelFiltro;
        IDbConnection cnBD;
        IDbDataAdapter daDatos;
        IDbDataAdapter daFiltro;
        public DataSet dsFiltro;

        public FrecuenciaBD(Motor MotorBD)
            : base(MotorBD)
        {


            dsFrecuencia = new FrecuenciaDs();

            // All four commands share this connection. CrearParam returns the placeholder text
            // embedded in each SQL string, and the parameters are created here only once. Later
            // methods only assign values with ValorParam.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // daDatos wraps dcSel, so each CargarDatos call with daDatos uses whatever
            // CodFrecuencia value was last set on dcSel.
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcIns.CommandText = "Insert into Frecuencia_TCL(CodFrecuencia,Frecuencia,Dias,FechaIni,FechaFin,FechaCorte,NumPeriodosMes,EsCalendario" +
                ") values(" + Motor.CrearParam(dcIns, "CodFrecuencia") + "," + Motor.CrearParam(dcIns, "Frecuencia") + "," + Motor.CrearParam(dcIns, "Dias") +
                "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date)
                + "," + Motor.CrearParam(dcIns, "FechaCorte", DbType.Date) + "," + Motor.CrearParam(dcIns, "NumPeriodosMes") + "," + Motor.CrearParam(dcIns, "EsCalendario") + ")";
            dcUpd.CommandText = "Update Frecuencia_TCL set Frecuencia=" + Motor.CrearParam(dcUpd, "Frecuencia") + ",Dias=" + Motor.CrearParam(dcUpd, "Dias") +
                ",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date) + ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date) +
                ",FechaCorte=" + Motor.CrearParam(dcUpd, "FechaCorte", DbType.Date) +
                ",NumPeriodosMes=" + Motor.CrearParam(dcUpd, "NumPeriodosMes") + ",EsCalendario=" + Motor.CrearParam(dcUpd, "EsCalendario") +
                " where CodFrecuencia=" + Motor.CrearParam(dcUpd, "CodFrecuencia");
            dcDel.CommandText = "Delete from Frecuencia_TCL  where CodFrecuencia=" + Motor.CrearParam(dcDel, "CodFrecuencia");
            dcSel.CommandText = "Select CodFrecuencia,Frecuencia,Dias,FechaIni,FechaFin,FechaCorte,NumPeriodosMes,EsCalendario from Frecuencia_TCL  where CodFrecuencia=" + Motor.CrearParam(dcSel, "CodFrecuencia");
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

                cnBD.Dispose();
                dsFrecuencia.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsFrecuencia = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        public void Insertar(decimal CodFrecuencia, string Frecuencia, decimal Dias, DateTime FechaIni, DateTime FechaFin, DateTime FechaCorte, decimal NumPeriodosMes, string EsCalendario)
        {
            // The permission check comes before any parameter is set or SQL runs.
            Motor.Seguridad.Permiso("Frecuencia", "I");

            Motor.ValorParam(dcIns, "CodFrecuencia", CodFrecuencia);
            Motor.ValorParam(dcIns, "Frecuencia", Frecuencia);
            Motor.ValorParam(dcIns, "Dias", Dias);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "FechaCorte", FechaCorte);
            Motor.ValorParam(dcIns, "NumPeriodosMes", NumPeriodosMes);
            Motor.ValorParam(dcIns, "EsCalendario", EsCalendario);
            Motor.EjecutarNoQuery(dcIns);
            // Reloads the inserted row by its key so the audit records the row as stored.
            Motor.ValorParam(dcSel, "CodFrecuencia", CodFrecuencia);
            Motor.CargarDatos(dsFrecuencia, daDatos, "Frecuencia_TCL");
            string Despues = Motor.Auditoria.SerializarJson(dsFrecuencia.Tables["Frecuencia_TCL"]);
            Motor.Auditoria.Pista("CL", "FRECUENCIA", "I", Despues);
        }

        public void Actualizar(decimal CodFrecuencia, string Frecuencia, decimal Dias, DateTime FechaIni, DateTime FechaFin, DateTime FechaCorte, decimal NumPeriodosMes, string EsCalendario)
        {
            Motor.Seguridad.Permiso("Frecuencia", "U");

            Motor.ValorParam(dcUpd, "CodFrecuencia", CodFrecuencia);
            Motor.ValorParam(dcUpd, "Frecuencia", Frecuencia);
            Motor.ValorParam(dcUpd, "Dias", Dias);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "FechaCorte", FechaCorte);
            Motor.ValorParam(dcUpd, "NumPeriodosMes", NumPeriodosMes);
            Motor.ValorParam(dcUpd, "EsCalendario", EsCalendario);
            // The current row is loaded and serialized before the update runs, so the audit
            // receives both the prior and the new state.
            Motor.ValorParam(dcSel, "CodFrecuencia", CodFrecuencia);
            Motor.CargarDatos(dsFrecuencia, daDatos, "Frecuencia_TCL");
            string Antes = Motor.Auditoria.SerializarJson(dsFrecuencia.Tables["Frecuencia_TCL"]);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.ValorParam(dcSel, "CodFrecuencia", CodFrecuencia);
            Motor.CargarDatos(dsFrecuencia, daDatos, "Frecuencia_TCL");
            string Despues = Motor.Auditoria.SerializarJson(dsFrecuencia.Tables["Frecuencia_TCL"]);
            Motor.Auditoria.Pista("CL", "FRECUENCIA", "U", Despues, Antes);

        }

        public void Seleccionar(decimal CodFrecuencia)
        {
            // The audit text for a read is only the key, for example " CodFrecuencia=5", not the
            // loaded data.
            string Pista = " CodFrecuencia=" + CodFrecuencia.ToString();
            Motor.Seguridad.Permiso("Frecuencia", "S");

            Motor.ValorParam(dcSel, "CodFrecuencia", CodFrecuencia);
            Motor.CargarDatos(dsFrecuencia, daDatos, "Frecuencia_TCL");
            Motor.Auditoria.Pista("CL", "FRECUENCIA", "S", Pista);
        }

        public void Borrar(decimal CodFrecuencia)
        {
            Motor.Seguridad.Permiso("Frecuencia", "D");

            Motor.ValorParam(dcDel, "CodFrecuencia", CodFrecuencia);
            // The row is captured before the delete because it can no longer be read afterwards.
            Motor.ValorParam(dcSel, "CodFrecuencia", CodFrecuencia);
            Motor.CargarDatos(dsFrecuencia, daDatos, "Frecuencia_TCL");
            string Antes = Motor.Auditoria.SerializarJson(dsFrecuencia.Tables["Frecuencia_TCL"]);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "FRECUENCIA", "D", Antes);
        }


        /// <summary>
        /// Each non-empty argument adds one " AND ..." condition to the command text. The code and
        /// name use parameters, while both dates are parsed with Fecha.ParseFecha and written as
        /// literals through Motor.Sql.Fecha.
        /// </summary>
        public IDbCommand CargarFiltro(Object CodFrecuencia, Object Frecuencia, Object FechaIni, Object FechaFin)
        {
            using (IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                // An argument counts as empty when its ToString() is "".
                if (CodFrecuencia.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODFRECUENCIA = " + Motor.CrearParam(dcSelFiltro, "CODFRECUENCIA", CodFrecuencia.ToString());

                if (Frecuencia.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Frecuencia.ToString(), "FRECUENCIA", dcSelFiltro);

                if (FechaIni.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND FechaIni >= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni.ToString()).ToShortDateString());

                if (FechaFin.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND FechaFin <=" + Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin.ToString()).ToShortDateString());
                return dcSelFiltro;
            }
        }

        public void CargarRegProyectados(decimal CodFrecuencia, DateTime FechaFinFrecuencia)
        {
            // Selects, for each NumVinculacion, the latest FechaIni among TipoReg=3 detail rows of
            // this frequency that start on or before FechaFinFrecuencia. Example: rows starting on
            // the 10th of one month and the 5th of the next, with an end date at the end of the
            // first month, give the 10th.
            IDbCommand dcSelRegProy = Motor.CrearCommand(cnBD);
            IDbDataAdapter daRegProy = Motor.CrearDataAdapter(dcSelRegProy);
            dcSelRegProy.CommandText = "Select NumVinculacion,max(FechaIni) FechaIni from VinculacionDet_TPP Where TipoReg=3 and " +
                                    "FechaIni<=" + Motor.CrearParam(dcSelRegProy, "FechaFinFrecuencia", DbType.Date) + " and " +
                                    "CodFrecuencia=" + Motor.CrearParam(dcSelRegProy, "CodFrecuencia") + " group by NumVinculacion";
            Motor.ValorParam(dcSelRegProy, "FechaFinFrecuencia", FechaFinFrecuencia);
            Motor.ValorParam(dcSelRegProy, "CodFrecuencia", CodFrecuencia);
            // The result is stored in dsFrecuencia under "VinculacionDetProyectados" and read
            // through DataSourceProyectados.
            Motor.CargarDatos(dsFrecuencia, daRegProy, "VinculacionDetProyectados");
            dcSelRegProy.Dispose();
        }

        public bool EsNominaEnProceso(string Nomina, string CodProceso, decimal CodFrecuencia)
        {
            IDbCommand dcEsNomProc;
            decimal Vacios;

            using (dcEsNomProc = Motor.CrearCommand(cnBD))
            {
                // Nomina is matched as a prefix: the parameter is concatenated with '%', so "NOM"
                // matches any codnomina that starts with NOM. CodProceso is a comma-separated list
                // that ParamsLista expands into one parameter per item.
                dcEsNomProc.CommandText = "Select Count(*) FROM ProcesoLiquidacion_TCL pl, ProcesoLiquidacionDet_TCL pld Where pl.codnomina = pld.codnomina " +
                                          "and pld.codnomina like " + Motor.CrearParam(dcEsNomProc, "Nomina", Nomina) + Motor.Sql.Concat() + "'%' " +
                                          "and pld.codproceso in ( " + ParamsLista(dcEsNomProc, "CodProceso", CodProceso) + ") and pl.estado = 'P' and pld.codfrecuencia = " + Motor.CrearParam(dcEsNomProc, "CodFrecuencia", CodFrecuencia);

                // The scalar result is converted through its string form. The method returns true
                // when at least one matching row exists.
                Vacios = decimal.Parse(Motor.LeerEscalar(dcEsNomProc, "0").ToString());
            }

            if (Vacios > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Splits a comma-separated list into separate parameters named nombre0, nombre1, and so
        /// on, and returns their placeholders joined by commas. Items are trimmed. One pair of
        /// enclosing single quotes is removed and doubled quotes are collapsed. For example, "'A',
        /// 'O''B',C" gives the values A, O'B and C.
        /// </summary>
        private string ParamsLista(IDbCommand dc, string nombre, string lista)
        {
            // A null list becomes "", which still yields one item and so one parameter holding an
            // empty string.
            string[] valores = (lista ?? "").Split(',');
            string[] marcadores = new string[valores.Length];
            for (int i = 0; i < valores.Length; i++)
            {
                string valor = valores[i].Trim();
                if (valor.Length >= 2 && valor.StartsWith("'") && valor.EndsWith("'"))
                    valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
                marcadores[i] = Motor.CrearParam(dc, nombre + i.ToString(), valor);
            }
            return string.Join(",", marcadores);
        }

        /// <summary>
        /// These properties return tables from the datasets by name, so each reflects the most
        /// recent load into that table.
        /// </summary>
        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }
        public DataTable DataSource { get { return dsFrecuencia.Tables["Frecuencia_TCL"]; } }
        public DataTable DataSourceProyectados { get { return dsFrecuencia.Tables["VinculacionDetProyectados"]; } }

    }
}
