/*
 * Reads and writes the rows behind one economic benefit's factor settlement, and answers the
 * payroll, employment-record, novelty and discount lookups that its formulas need. Most reads
 * share one select command and one data adapter, so each method clears the old parameters,
 * rebuilds the SQL text and then either fills a named table of the shared dataset or reads one
 * scalar. The Cargar methods have to run before the matching DataSource property is read, because
 * those properties only hand back what the last load put into the dataset. Inserts reuse two
 * commands whose parameters are created once in the constructor, so callers only supply values. A
 * separate Entity Framework context serves the LINQ and raw-SQL list queries, and Dispose releases
 * both stacks.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;
using LinqKit;
using FendaNo.Modelo.PE.PEParticular;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;
using VinculacionDetOtros = FendaNo.Modelo.PE.TO.VinculacionDetOtros_TO;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Mixes two data-access styles on one Motor: ADO.NET commands for the SQL-built reads and
    /// writes, and an EF context for typed list queries.
    /// </summary>
    public class LiquidacionFactorDetalleBD : BaseBD
    {
        /// <summary>
        /// Typed dataset that receives every Cargar load; the DataSource properties read its tables
        /// back by name.
        /// </summary>
        LiquidacionFactorDs dsLiquidacionFactor;
        /// <summary>
        /// Single connection shared by all four field commands and by the commands created locally
        /// in the using blocks.
        /// </summary>
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcInsMen;
        /// <summary>
        /// Shared select command. Almost every read overwrites its text and parameters, so two
        /// reads cannot be prepared side by side on this object.
        /// </summary>
        IDbCommand dcSel;
        IDbCommand dcDel;
        /// <summary>
        /// Adapter bound to dcSel in the constructor, so it runs whatever SQL dcSel holds at the
        /// moment CargarDatos is called.
        /// </summary>
        IDbDataAdapter daDatos;
        /// <summary>
        /// EF context built on the same Motor; it is used only by the LINQ and SqlQuery methods and
        /// is disposed in Dispose.
        /// </summary>
        EvbeLio.PE.BD.Contexto.BDContextoPrestacionesEconomicas _contexto;

        public LiquidacionFactorDetalleBD(Motor motor) : base(motor)
        {
            // The context is created before the ADO.NET objects, and Dispose releases it first.
            _contexto = new EvbeLio.PE.BD.Contexto.BDContextoPrestacionesEconomicas(this.Motor);

            dsLiquidacionFactor = new LiquidacionFactorDs();
            // All four commands below are created on this connection, so they share its state and
            // its lifetime.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsMen = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);

            // The adapter wraps dcSel itself rather than a copy, so each later change to
            // dcSel.CommandText changes what the adapter fills.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // CrearParam both registers a parameter on dcIns and returns the placeholder text
            // spliced into the VALUES list. Because this runs once, Insertar only assigns values
            // by name and never rebuilds the statement.
            dcIns.CommandText = "INSERT INTO LiquidacionFactorDetalle_TPE (codprestacioneconomica, codfactor, codempleado, fechaini, fechafin, valor, consecutivo, codnovperiodica, valorcalculado) VALUES (" +
                Motor.CrearParam(dcIns, "CodPrestacionEconomica") + ", " +
                Motor.CrearParam(dcIns, "CodFactor") + ", " +
                Motor.CrearParam(dcIns, "CodEmpleado") + ", " +
                Motor.CrearParam(dcIns, "FechaIni") + ", " +
                Motor.CrearParam(dcIns, "FechaFin") + ", " +
                Motor.CrearParam(dcIns, "Valor") + ", " +
                Motor.CrearParam(dcIns, "Consecutivo") + ", " +
                Motor.CrearParam(dcIns, "CodNovPeriodica") + ", " +
                Motor.CrearParam(dcIns, "ValorCalculado") + ")";

            // Message insert prepared the same way: three parameters created once here and filled
            // on each InsertarMensaje call.
            dcInsMen.CommandText = "INSERT INTO LIQUIDACIONFACTORMENSAJE_TPE (CODPRESTACIONECONOMICA, CONSECUTIVO, MENSAJE) VALUES (" +
                Motor.CrearParam(dcInsMen, "codPrestacionEconomica") + ", " +
                Motor.CrearParam(dcInsMen, "consecutivo") + ", " +
                Motor.CrearParam(dcInsMen, "mensaje") + ")";
        }

        /// <summary>
        /// Writes one detail row with ValorCalculado set to NULL and records no audit trail. The
        /// overload below also takes the calculated value and does log the insert.
        /// </summary>
        public void Insertar(decimal codPrestacionEconomica, string codFactor, decimal codEmpleado, DateTime fechaIni, DateTime fechaFin, decimal valor, decimal consecutivo, decimal? codNovPeriodica)
        {
            // Every parameter is reassigned on each call, because dcIns keeps the values from the
            // previous insert.
            Motor.ValorParam(dcIns, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.ValorParam(dcIns, "CodFactor", codFactor);
            Motor.ValorParam(dcIns, "CodEmpleado", codEmpleado);
            Motor.ValorParam(dcIns, "FechaIni", fechaIni);
            Motor.ValorParam(dcIns, "FechaFin", fechaFin);
            Motor.ValorParam(dcIns, "Valor", valor);
            Motor.ValorParam(dcIns, "Consecutivo", consecutivo);

            // The value goes through Convert.ToInt32, which rounds a decimal to the nearest
            // integer with ties to even: 12.5 becomes 12, 13.5 becomes 14 and 7.2 becomes 7. A
            // value outside the Int32 range throws OverflowException. A missing value is stored as
            // DBNull.
            if (codNovPeriodica.HasValue)
                Motor.ValorParam(dcIns, "CodNovPeriodica", Convert.ToDecimal(Convert.ToInt32(codNovPeriodica.Value)));
            else
                Motor.ValorParam(dcIns, "CodNovPeriodica", DBNull.Value);

            // Explicit DBNull so that a ValorCalculado left over from an earlier call through the
            // other overload is not written again.
            Motor.ValorParam(dcIns, "ValorCalculado", DBNull.Value);

            // Runs synchronously on the shared connection. Any transaction handling belongs to
            // Motor and the caller.
            Motor.EjecutarNoQuery(dcIns);
        }

        /// <summary>
        /// Full insert. Both nullable arguments become DBNull when empty, and after the row is
        /// written an audit entry is recorded.
        /// </summary>
        public void Insertar(decimal codPrestacionEconomica, string codFactor, decimal codEmpleado, DateTime fechaIni, DateTime fechaFin, decimal valor, decimal consecutivo, decimal? codNovPeriodica, decimal? valorCalculado)
        {
            Motor.ValorParam(dcIns, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.ValorParam(dcIns, "CodFactor", codFactor);
            Motor.ValorParam(dcIns, "CodEmpleado", codEmpleado);
            Motor.ValorParam(dcIns, "FechaIni", fechaIni);
            Motor.ValorParam(dcIns, "FechaFin", fechaFin);
            Motor.ValorParam(dcIns, "Valor", valor);
            Motor.ValorParam(dcIns, "Consecutivo", consecutivo);

            // Unlike the overload above, the decimal is passed through unchanged, so fractional
            // codes are not rounded here.
            if (codNovPeriodica.HasValue)
                Motor.ValorParam(dcIns, "CodNovPeriodica", codNovPeriodica.Value);
            else
                Motor.ValorParam(dcIns, "CodNovPeriodica", DBNull.Value);

            if (valorCalculado.HasValue)
                Motor.ValorParam(dcIns, "ValorCalculado", valorCalculado.Value);
            else
                Motor.ValorParam(dcIns, "ValorCalculado", DBNull.Value);

            // The insert runs before the audit entry is built. If it throws, no audit entry is
            // written.
            Motor.EjecutarNoQuery(dcIns);

            // Anonymous object whose property names come from the argument names, so renaming a
            // parameter changes the keys in the serialized audit JSON.
            var oPista = new
            {
                codPrestacionEconomica,
                codFactor,
                codEmpleado,
                fechaIni,
                fechaFin,
                valor,
                consecutivo,
                codNovPeriodica,
                valorCalculado,
            };

            // The arguments are serialized as JSON and filed under the fixed module, entity and
            // "I" operation tags that follow.
            string pista = Motor.Auditoria.SerializarObjetoJson(oPista);
            Motor.Auditoria.Pista("PE", "LiquidacionFactorDetalle", "I", pista);
        }

        /// <summary>
        /// Adds a message row keyed by benefit and sequence number, reusing the parameters prepared
        /// in the constructor.
        /// </summary>
        public void InsertarMensaje(decimal codPrestacionEconomica, decimal consecutivo, string mensaje)
        {
            Motor.ValorParam(dcInsMen, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.ValorParam(dcInsMen, "Consecutivo", consecutivo);
            Motor.ValorParam(dcInsMen, "Mensaje", mensaje);

            Motor.EjecutarNoQuery(dcInsMen);
        }

        /// <summary>
        /// Removes every detail row of the given benefit in a single statement. Calling it for a
        /// benefit with no rows simply affects nothing.
        /// </summary>
        public void Eliminar(decimal codPrestacionEconomica)
        {
            // Parameters must be cleared first, because CrearParam on the next line appends a new
            // parameter on every call.
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM LiquidacionFactorDetalle_TPE WHERE codprestacioneconomica = " + Motor.CrearParam(dcDel, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.EjecutarNoQuery(dcDel);
        }

        /// <summary>
        /// Loads the benefit's detail rows together with each factor's name into the
        /// LiquidacionFactorDetalle_TPE table that DataSourceDetalle exposes.
        /// </summary>
        public void CargarDetalle(decimal codPrestacionEconomica)
        {
            dcSel.Parameters.Clear();
            // The inner join drops detail rows whose factor code is missing from Factor_TPE. Rows
            // are ordered by the factor's configured order, then by its name.
            dcSel.CommandText = "SELECT f.codfactor, f.factor, lfd.fechaini, lfd.fechafin, lfd.valor " +
                "FROM LiquidacionFactorDetalle_TPE lfd " +
                " INNER JOIN Factor_TPE f ON lfd.codfactor = f.codfactor " +
                "WHERE lfd.codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica) +
                " ORDER BY f.orden, f.factor";

            Motor.CargarDatos(dsLiquidacionFactor, daDatos, "LiquidacionFactorDetalle_TPE");
        }

        /// <summary>
        /// Loads the employee's basic salary and scheme from the employment detail rows with the
        /// latest start date, into the InformacionEmpleado table.
        /// </summary>
        public void CargarInformacionEmpleado(decimal codEmpleado)
        {
            dcSel.Parameters.Clear();
            // The correlated subquery finds the latest fechaini among tiporeg 1 and 2 rows of the
            // same employee. If several rows share that date, every one of them is loaded.
            dcSel.CommandText = "SELECT vd.codempleado, vd.basico, vd.codEsquema " +
                "FROM VinculacionDet_TPP vd " +
                "WHERE vd.tiporeg IN (1, 2) " +
                "AND vd.codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado) + " " +
                "AND vd.fechaini = (" +
                "  SELECT MAX(vd2.fechaini) FROM VinculacionDet_TPP vd2 " +
                "  WHERE vd2.codempleado = vd.codempleado " +
                "  AND vd2.tiporeg IN (1, 2) " +
                ")";

            Motor.CargarDatos(dsLiquidacionFactor, daDatos, "InformacionEmpleado");
        }

        /// <summary>
        /// Loads the base payroll runs of the employee whose start date falls in the inclusive
        /// range, into the LiquidacionBase table read by DataSourceLiquidacionBase.
        /// </summary>
        public void CargarLiquidacionBase(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            dcSel.Parameters.Clear();
            // Only runs with estado 'H' whose payroll is tied to process 1 in
            // ProcesoLiquidacionDet_TCL qualify. A payroll linked to that process more than once
            // returns duplicate rows.
            dcSel.CommandText = "SELECT lb.numvinculacion, lb.vinculaciondet, lb.fechaini, lb.fechafin, lb.codnomina " +
                "FROM LiquidacionBase_TCL lb " +
                "INNER JOIN Vinculacion_TPP v ON lb.numvinculacion = v.numvinculacion " +
                "INNER JOIN ProcesoLiquidacionDet_TCL pld ON lb.codnomina = pld.codnomina " +
                "WHERE v.codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado) +
                " AND lb.estado = 'H' " +
                "AND pld.codproceso = 1 " +
                "AND lb.fechaini BETWEEN " + Motor.CrearParam(dcSel, "FechaIni", fechaIni) + " AND " + Motor.CrearParam(dcSel, "fechaFin", fechaFin);

            Motor.CargarDatos(dsLiquidacionFactor, daDatos, "LiquidacionBase");
        }

        /// <summary>
        /// Builds the shared column list for the employment-detail loads, preferring the
        /// acting-assignment columns over the regular ones.
        /// </summary>
        private string ColumnasVinculacionDet()
        {
            // Fallback rules: basico uses basicoencargo unless it is NULL or 0 (basico 1000 with
            // basicoencargo 0 gives 1000; with 1500 it gives 1500); grado uses gradoencargo, then
            // grado, then the literal 'NTG'; cost centre, dependency and company position fall
            // back the same way. Every column uses alias vd, and the trailing C.CODCARGO needs a
            // FROM clause that defines alias C, as CargarVinculacionDet does.
            string script = "vd.numvinculacion, " +
                "vd.vinculaciondet, " +
                "CASE WHEN vd.basicoencargo IS NULL THEN vd.basico WHEN vd.basicoencargo = 0 THEN vd.basico ELSE vd.basicoencargo END basico, " +
                "vd.codesquema, " +

                "CASE WHEN vd.codencargo IS NULL THEN vd.codcargoempresa" +
                "                    ELSE vd.codencargo	END codcargoempresa,  " +

                "CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo " +
                "WHEN vd.grado IS NOT NULL THEN vd.grado " +
                "ELSE 'NTG' END grado, " +

                "vd.codnivelcontratacion, " +

                "CASE WHEN vd.codcentrocostoencargo IS NULL THEN vd.codcentrocosto " +
                "ELSE vd.codcentrocostoencargo END codcentrocosto, " +
                "vd.codsituacionlaboral, vd.codvinculacionnovedad, vd.codvinculaciontipo, " +

                "CASE WHEN vd.coddependenciaencargo IS NULL THEN vd.coddependencia " +
                "ELSE vd.coddependenciaencargo END coddependencia, C.CODCARGO ";

            return script;
        }

        /// <summary>
        /// Loads into the VinculacionDet table the employment detail rows with the latest start
        /// date among those overlapping the requested period.
        /// </summary>
        public void CargarVinculacionDet(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {

            dcSel.Parameters.Clear();
            // The CARGOEMPRESA join uses the same acting-or-regular choice as the codcargoempresa
            // column, and the CARGO join supplies alias C for ColumnasVinculacionDet. Records with
            // no matching position are dropped by the inner joins.
            dcSel.CommandText = "SELECT vd.fechaini, vd.fechafin, " +
                ColumnasVinculacionDet() +
                " FROM VinculacionDet_TPP vd INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA =CASE WHEN VD.CODENCARGO IS NULL THEN VD.CODCARGOEMPRESA ELSE VD.CODENCARGO	END INNER JOIN CARGO_TPP C ON C.CODCARGO=CE.CODCARGO " +
                "WHERE vd.codempleado = " + Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                " AND vd.tiporeg IN (1, 2) " +
                "AND vd.fechaini IS NOT NULL " +
                "AND vd.fechaini = (" +
                "  SELECT MAX(v2.fechaini) FROM VinculacionDet_TPP v2 " +
                "  WHERE v2.codempleado = vd.codempleado " +
                "  AND v2.tiporeg IN (1, 2) " +
                "  AND v2.fechaini IS NOT NULL " +
                "  AND v2.fechaini <= " + Motor.CrearParam(dcSel, "fechaFin", fechaFin) +
                "  AND (v2.fechafin >= " + Motor.CrearParam(dcSel, "fechaIni", fechaIni) + " OR v2.fechafin IS NULL) " +
                ")";

            Motor.CargarDatos(dsLiquidacionFactor, daDatos, "VinculacionDet");
        }

        /// <summary>
        /// Loads one row for each distinct computed end date of the employee's overlapping records,
        /// ordered by start date, into the same VinculacionDet table that CargarVinculacionDet
        /// fills.
        /// </summary>
        public void CargarVinculacionDetVariaciones(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {

            dcSel.Parameters.Clear();
            // The end date shown is not vd.fechafin. It is computed by the database function
            // CertificadoPrestacionFechaFin, prefixed with the owner schema. The fechaFin
            // parameter is created inside this select expression, and every later mention of it
            // reuses that parameter through NombreParam.
            dcSel.CommandText = "SELECT vd.fechaini, " +
                Motor.Sql.Owner() + "CertificadoPrestacionFechaFin(vd.codempleado, vd.fechaini, " + Motor.CrearParam(dcSel, "fechaFin", fechaFin) + ") fechafin, " +
                ColumnasVinculacionDet() +
                " FROM VinculacionDet_TPP vd " +
                "WHERE vd.codempleado = " + Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                " AND vd.tiporeg IN (1, 2) " +
                "AND vd.fechaini <= " + Motor.NombreParam("fechaFin") +
                " AND (vd.fechafin >= " + Motor.CrearParam(dcSel, "fechaIni", fechaIni) + " OR vd.fechafin IS NULL) " +
                "AND NOT EXISTS (" +
                "  SELECT 1 FROM VinculacionDet_TPP v2 " +
                "  WHERE v2.codempleado = vd.codempleado " +
                "  AND v2.tiporeg IN (1, 2) " +
                "  AND v2.fechaini <= " + Motor.NombreParam("fechaFin") + " " +
                "  AND (v2.fechafin >= " + Motor.NombreParam("fechaIni") + " OR v2.fechafin IS NULL) " +
                "  AND " + Motor.Sql.Owner() + "CertificadoPrestacionFechaFin(v2.codempleado, v2.fechaini, " + Motor.NombreParam("fechaFin") + ") = " +
                "      " + Motor.Sql.Owner() + "CertificadoPrestacionFechaFin(vd.codempleado, vd.fechaini, " + Motor.NombreParam("fechaFin") + ") " +
                "  AND v2.fechaini < vd.fechaini" +
                ") " +
                "ORDER BY vd.fechaini";

            Motor.CargarDatos(dsLiquidacionFactor, daDatos, "VinculacionDet");
        }

        /// <summary>
        /// Loads the formulas for a benefit type's parent type, employee type, factor type and
        /// calculation method into FormulaPrestacion_TPE, ordered by priority.
        /// </summary>
        public void CargarFormulas(decimal codTipoPrestacion, decimal codTipoFuncionario, decimal codFactorTipo, decimal codMetodoCalculo)
        {
            dcSel.Parameters.Clear();
            // NULL valor, 0 valorpromedio and NULL codNovPeriodica are constants that give the
            // loaded table columns no query fills, so later code can write its results into them.
            dcSel.CommandText = "SELECT fp.codfactor, fp.formula, NULL valor, 0 valorpromedio, codtipopromedio, NULL codNovPeriodica, fp.prioridad, fp.prioridaddescuento " +
                "FROM FormulaPrestacion_TPE fp " +
                "INNER JOIN Factor_TPE f ON fp.codfactor = f.codfactor " +
                "INNER JOIN FactorXMetodoCalculo_TPE fmc ON f.codfactor = fmc.codfactor " +
                "INNER JOIN TIPOPRESTACION_TPE TP ON TP.CODTIPOPRESTACIONPADRE = FP.CODTIPOPRESTACION "+
                "WHERE TP.CODTIPOPRESTACION = " + Motor.CrearParam(dcSel, "CodTipoPrestacion", codTipoPrestacion) +
                " AND fp.codtipofuncionario = " + Motor.CrearParam(dcSel, "CodTipoFuncionario", codTipoFuncionario) +
                " AND f.codfactortipo = " + Motor.CrearParam(dcSel, "codFactorTipo", codFactorTipo) +
                " AND fmc.codmetodocalculo = " + Motor.CrearParam(dcSel, "codMetodoCalculo", codMetodoCalculo) +
                " ORDER BY prioridad";

            Motor.CargarDatos(dsLiquidacionFactor, daDatos, "FormulaPrestacion_TPE");
        }

        /// <summary>
        /// Same load without the calculation-method filter, matching formulas stored directly under
        /// the given benefit type rather than its parent.
        /// </summary>
        public void CargarFormulas(decimal codTipoPrestacion, decimal codTipoFuncionario, decimal codFactorTipo)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT fp.codfactor, fp.formula, NULL valor, 0 valorpromedio, codtipopromedio, NULL codNovPeriodica, fp.prioridad, fp.prioridaddescuento " +
                "FROM FormulaPrestacion_TPE fp " +
                "INNER JOIN Factor_TPE f ON fp.codfactor = f.codfactor " +
                "WHERE fp.codtipoprestacion = " + Motor.CrearParam(dcSel, "CodTipoPrestacion", codTipoPrestacion) +
                " AND fp.codtipofuncionario = " + Motor.CrearParam(dcSel, "CodTipoFuncionario", codTipoFuncionario) +
                " AND f.codfactortipo = " + Motor.CrearParam(dcSel, "codFactorTipo", codFactorTipo) +
                " ORDER BY prioridad";

            Motor.CargarDatos(dsLiquidacionFactor, daDatos, "FormulaPrestacion_TPE");
        }

        /// <summary>
        /// Returns the net amount of one payroll concept for the employee between two dates
        /// inclusive, counting only rows with estado 'H'.
        /// </summary>
        public decimal ObtenerValor(decimal codEmpleado, string codConcepto, DateTime fechaIni, DateTime fechaFin)
        {
            dcSel.Parameters.Clear();
            // Rows of class 'RI' are subtracted and all other classes are added: VN 500 plus RI
            // 200 gives 300.
            dcSel.CommandText = "SELECT SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) " +
                "FROM LIQUIDACION_TCL L " +
                "INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION " +
                "WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                " AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "codConcepto", codConcepto) +
                " AND L.FECHA BETWEEN " + Motor.CrearParam(dcSel, "fechaIni", fechaIni) + " AND " + Motor.CrearParam(dcSel, "fechaFin", fechaFin) +
                " AND L.ESTADO = 'H'";

            // SUM yields NULL when no row matches, so the result for an empty range depends on how
            // LeerEscalar applies the 0 it is given before Convert.ToDecimal runs.
            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Returns the net amount of every concept belonging to a concept collection over the
        /// inclusive date range, with the same RI sign rule.
        /// </summary>
        public decimal ObtenerValorColeccion(decimal codEmpleado, string codColeccion, DateTime fechaIni, DateTime fechaFin)
        {
            dcSel.Parameters.Clear();
            // The collection code is embedded as a quoted literal built by Motor.Sql.Cadena, not
            // bound as a parameter. The concept match sits in the WHERE clause. No ESTADO filter
            // is applied, so rows in any state are summed.
            dcSel.CommandText = "SELECT SUM(l.valor * (CASE l.claseconcepto WHEN 'RI' THEN -1 ELSE 1 END)) " +
                "FROM Liquidacion_TCL l " +
                "INNER JOIN Vinculacion_TPP v ON l.numvinculacion = v.numvinculacion " +
                "INNER JOIN ColeccionConcepto_TCL cc ON cc.codcoleccion = " + Motor.Sql.Cadena(codColeccion) +
                " WHERE v.codempleado = " + Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                " AND l.codconcepto = cc.codconcepto " +
                "AND l.fecha BETWEEN " + Motor.CrearParam(dcSel, "fechaIni", fechaIni) + " AND " + Motor.CrearParam(dcSel, "fechaFin", fechaFin);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Returns the employee's latest payroll date among rows whose payroll belongs to an 'H'
        /// base run of process 1.
        /// </summary>
        public DateTime ObtenerUltimaFechaLiquidacion(decimal codEmpleado)
        {
            dcSel.Parameters.Clear();
            // The join on both numvinculacion and codNomina ties each payroll row to its own base
            // run, not to any base run of the same contract.
            dcSel.CommandText = "SELECT MAX(l.fecha) " +
                "FROM Liquidacion_TCL l " +
                "INNER JOIN Vinculacion_TPP v ON l.numvinculacion = v.numvinculacion " +
                "INNER JOIN LiquidacionBase_TCL lb ON l.numvinculacion = lb.numvinculacion and l.codNomina = lb.codNomina " +
                "INNER JOIN ProcesoLiquidacionDet_TCL pld ON lb.codnomina = pld.codnomina " +
                "WHERE v.codempleado = " + Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                " AND lb.estado = 'H' " +
                "AND pld.codproceso = 1";

            // DateTime.MinValue is handed to LeerEscalar, and callers comparing against it should
            // expect that value when no payroll is found.
            return Convert.ToDateTime(Motor.LeerEscalar(dcSel, DateTime.MinValue));
        }

        /// <summary>
        /// Sums the periodic-novelty values behind the employee's 'VN' payroll rows of one concept
        /// dated within the range.
        /// </summary>
        public decimal ObtenerValorNovPeriodica(decimal codEmpleado, string codConcepto, DateTime fechaIni, DateTime fechaFin)
        {
            dcSel.Parameters.Clear();
            // A novelty is counted once for each payroll row whose date falls inside its validity
            // window. A novelty worth 100 that stays valid across three monthly payroll rows
            // contributes 300.
            dcSel.CommandText = "SELECT SUM(np.valor) " +
                "FROM Liquidacion_TCL l " +
                "INNER JOIN Vinculacion_TPP v ON l.numvinculacion = v.numvinculacion " +
                "INNER JOIN NovPeriodica_TCL np ON l.numvinculacion = np.numvinculacion AND l.codconcepto = np.codconcepto " +
                "WHERE np.fechaini<= l.FECHA and( np.fechafin is null or np.fechafin >= l.FECHA)  and l.claseconcepto = 'VN' and v.codempleado = " + Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                " AND l.codconcepto = " + Motor.CrearParam(dcSel, "codConcepto", codConcepto) +
                " AND l.fecha BETWEEN " + Motor.CrearParam(dcSel, "fechaIni", fechaIni) + " AND " + Motor.CrearParam(dcSel, "fechaFin", fechaFin);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Returns the value of the employee's periodic novelty for a concept that is in force on
        /// fechaFin.
        /// </summary>
        public decimal ObtenerValorNovPeriodicaUltima(decimal codEmpleado, string codConcepto, DateTime fechaFin)
        {
            dcSel.Parameters.Clear();

            // The values are formatted straight into the SQL text through string.Format, using
            // Motor.Sql helpers for the text and date literals, and the employee code is written
            // with decimal.ToString.
            dcSel.CommandText = string.Format(@"SELECT NP.VALOR
                FROM NOVPERIODICA_TCL NP
                INNER JOIN VINCULACION_TPP V ON NP.numvinculacion = V.NUMVINCULACION
                WHERE V.CODEMPLEADO = {0}
                AND NP.CODCONCEPTO = {1}
                AND NP.FECHAINI <= {2}
                AND (NP.FECHAFIN >= {3} OR NP.FECHAFIN IS NULL)
                ORDER BY NP.FECHAINI DESC", codEmpleado, Motor.Sql.Cadena(codConcepto), Motor.Sql.Fecha(fechaFin), Motor.Sql.Fecha(fechaFin));

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0.0M));
        }

        /// <summary>
        /// Sums occasional novelties attached to the employee's 'VN' payroll rows of one concept
        /// dated within the range.
        /// </summary>
        public decimal ObtenerValorNovOcasional(decimal codEmpleado, string codConcepto, DateTime fechaIni, DateTime fechaFin)
        {
            dcSel.Parameters.Clear();
            // A novelty matches only if its settlement date lies between that payroll row's
            // fechaini and fecha, and its class equals the row's class or is NULL. Like the
            // periodic version, it is counted once per matching payroll row.
            dcSel.CommandText = "SELECT SUM(no.valor) " +
                "FROM Liquidacion_TCL l " +
                "INNER JOIN Vinculacion_TPP v ON l.numvinculacion = v.numvinculacion " +
                "INNER JOIN NovOcasional_TCL no ON l.numvinculacion = no.numvinculacion AND l.codconcepto = no.codconcepto " +
                "WHERE l.claseconcepto = 'VN' AND no.fechaliquidacion BETWEEN l.fechaini AND l.fecha AND (no.claseconcepto = l.claseconcepto OR no.claseconcepto is null) AND v.codempleado = " + Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                " AND l.codconcepto = " + Motor.CrearParam(dcSel, "codConcepto", codConcepto) +
                " AND l.fecha BETWEEN " + Motor.CrearParam(dcSel, "fechaIni", fechaIni) + " AND " + Motor.CrearParam(dcSel, "fechaFin", fechaFin);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Sums the entries recorded in Novedad_TPE for one employee and factor between the two
        /// dates inclusive. No payroll tables are involved.
        /// </summary>
        public decimal ObtenerValorNovedad(decimal codEmpleado, string codFactor, DateTime fechaIni, DateTime fechaFin)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT SUM(valor) " +
                "FROM Novedad_TPE " +
                "WHERE codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado) +
                " AND codfactor = " + Motor.CrearParam(dcSel, "CodFactor", codFactor) +
                " AND fecha BETWEEN " + Motor.CrearParam(dcSel, "FechaIni", fechaIni) + " AND " + Motor.CrearParam(dcSel, "FechaFin", fechaFin);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Totals the stored detail values of the benefit whose factor type is 1.
        /// </summary>
        public decimal ObtenerSumaFactores(decimal codPrestacionEconomica)
        {
            // A local command shadows the dcSel field, so this read leaves the shared command's
            // text and parameters untouched, and the using block disposes it afterwards.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT SUM(lfd.valor) " +
                    " FROM LIQUIDACIONFACTORDETALLE_TPE lfd " +
                    " INNER JOIN Factor_TPE f ON lfd.codfactor = f.codfactor " +
                    " WHERE lfd.codprestacioneconomica = " + Motor.CrearParam(dcSel, "codPrestacionEconomica", codPrestacionEconomica) +
                    " AND f.codfactortipo = 1";

                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
            }
        }

        /// <summary>
        /// Totals all discount rows recorded for the benefit, on a throwaway command like
        /// ObtenerSumaFactores.
        /// </summary>
        public decimal ObtenerSumaDescuentos(decimal codPrestacionEconomica)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT SUM(valor) FROM DescuentosPrestacion_TPE " +
                    "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);

                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
            }
        }

        /// <summary>
        /// Same total restricted to one discount type.
        /// </summary>
        public decimal ObtenerSumaDescuentosXTipoDescuento(decimal codPrestacionEconomica, decimal codTipoDescuento)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT SUM(valor) FROM DescuentosPrestacion_TPE " +
                    "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica) +
                    " AND codtipodescuento = " + Motor.CrearParam(dcSel, "CodTipoDescuento", codTipoDescuento);

                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
            }
        }

        /// <summary>
        /// Same total restricted to one value-type code, compared as text.
        /// </summary>
        public decimal ObtenerSumaDescuentosXTipoValor(decimal codPrestacionEconomica, string tipoValor)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT SUM(valor) FROM DescuentosPrestacion_TPE " +
                    "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica) +
                    " AND tipovalor = " + Motor.CrearParam(dcSel, "TipoValor", tipoValor);

                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
            }
        }

        /// <summary>
        /// Reads the severance-regime code of the teaching record linked to the contract number.
        /// The value is converted with Convert.ToDecimal, so a non-numeric code throws.
        /// </summary>
        public decimal ObtenerCodRegimenCesantias(decimal numVinculacion)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " SELECT CODREGIMENCESANTIASFG FROM Docente_TPP WHERE numvinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", numVinculacion);

                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
            }
        }

        /// <summary>
        /// Reads the pension-regime code from the same teaching record, in the same way as
        /// ObtenerCodRegimenCesantias.
        /// </summary>
        public decimal ObtenerCodRegimenPension(decimal numVinculacion)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " SELECT codregimenpension FROM Docente_TPP WHERE numvinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", numVinculacion);

                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
            }
        }

        /// <summary>
        /// Reads a variable's value in force on the given date for the scheme, where a row with
        /// NULL codesquema matches every scheme.
        /// </summary>
        public decimal ObtenerVariableValor(string codVariable, decimal codEsquema, DateTime fecha)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // CrearParam creates Fecha once, and NombreParam reuses the same parameter for the
                // fechafin test, so the date is bound a single time.
                dcSel.CommandText = "SELECT valor FROM VariableEsquema_TCL WHERE codvariable = " + Motor.CrearParam(dcSel, "CodVariable", codVariable) +
                    " AND (codesquema = " + Motor.CrearParam(dcSel, "CodEsquema", codEsquema) + " OR codesquema IS NULL)" +
                    " AND fechaini <= " + Motor.CrearParam(dcSel, "Fecha", fecha) + " AND (fechafin >= " + Motor.NombreParam("Fecha") + " OR fechafin IS NULL)";

                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
            }
        }

        /// <summary>
        /// Returns, in a new DataTable, every tiporeg 1 or 2 employment detail row overlapping the
        /// period, ordered by start date, with the raw basico and basicoencargo columns and without
        /// the fallbacks of ColumnasVinculacionDet.
        /// </summary>
        public DataTable CargarVinculacionDetTodos(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            DataTable dt = new DataTable();
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT FECHAINI, FECHAFIN, BASICO, BASICOENCARGO FROM VINCULACIONDET_TPP WHERE CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                    " AND FECHAINI IS NOT NULL AND TIPOREG IN (1, 2) AND FECHAINI <= " + Motor.CrearParam(dcSel, "FECHAFIN", fechaFin) +
                    " AND (FECHAFIN >= " + Motor.CrearParam(dcSel, "FECHAINI", fechaIni) + " OR FECHAFIN IS NULL) ORDER BY FECHAINI";
                // The table is filled before the using block ends, so returning it after the
                // command is disposed is fine. Each call produces an independent table, not part
                // of the shared dataset.
                Motor.CargarDatos(dt, dcSel);
                return dt;
            }
        }

        /// <summary>
        /// Returns the latest payroll date for a concept and state from fechaIni onward, or null
        /// when nothing matches.
        /// </summary>
        public DateTime? UltimaFecha(decimal codEmpleado, string codConcepto, DateTime fechaIni, DateTime fechaFin, string estado)
        {
            dcSel.Parameters.Clear();
            // The upper bound fechaFin applies only to contracts without a confirmed retirement.
            // For a contract with RETIROFECHA set and RETIROCONFIRMADO 'S', payroll rows after
            // fechaFin also count.
            dcSel.CommandText = "SELECT MAX(FECHA) " +
                "FROM LIQUIDACION_TCL l " +
                "INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION " +
                "WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                " AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "CODCONCEPTO", codConcepto) +
                " AND L.FECHA >= " + Motor.CrearParam(dcSel, "FECHAINI", fechaIni) +
                " AND ((V.RETIROFECHA IS NOT NULL AND V.RETIROCONFIRMADO = 'S') OR L.FECHA <= " + Motor.CrearParam(dcSel, "FECHAFIN", fechaFin) + ")" +
                " AND L.ESTADO = " + Motor.CrearParam(dcSel, "ESTADO", estado);

            object valor = Motor.LeerEscalar(dcSel);
            // MAX returns a NULL row when nothing matches, so both null and DBNull are checked
            // before converting.
            if (valor != null && valor != DBNull.Value)
                return Convert.ToDateTime(valor);

            return null;
        }

        /// <summary>
        /// Net amount of one concept and state paid on exactly the given date, with RI rows
        /// subtracted.
        /// </summary>
        public decimal ValorFecha(decimal codEmpleado, string codConcepto, string estado, DateTime fecha)
        {
            dcSel.Parameters.Clear();
            // Equality on L.FECHA means the stored date must match the argument exactly, time part
            // included.
            dcSel.CommandText = "SELECT SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) " +
                "FROM LIQUIDACION_TCL L " +
                "INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION " +
                "WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                " AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "CODCONCEPTO", codConcepto) +
                " AND L.ESTADO = " + Motor.CrearParam(dcSel, "ESTADO", estado) +
                " AND L.FECHA = " + Motor.CrearParam(dcSel, "FECHA", fecha);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Same net amount over an inclusive date range instead of a single date.
        /// </summary>
        public decimal ValorFecha(decimal codEmpleado, string codConcepto, string estado, DateTime fechaIni, DateTime fechaFin)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) " +
                "FROM LIQUIDACION_TCL L " +
                "INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION " +
                "WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                " AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "CODCONCEPTO", codConcepto) +
                " AND L.ESTADO = " + Motor.CrearParam(dcSel, "ESTADO", estado) +
                " AND L.FECHA BETWEEN " + Motor.CrearParam(dcSel, "FECHAINI", fechaIni) + " AND " + Motor.CrearParam(dcSel, "FECHAFIN", fechaFin);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Averages the monthly net amounts of a concept, where each month counts only the rows
        /// dated on its last payroll date. Months whose dates fall in the optional exclusion window
        /// are left out.
        /// </summary>
        public decimal PromedioValorFechaUltimo(decimal codEmpleado, string codConcepto, string estado, DateTime fechaIni, DateTime fechaFin, DateTime? fechaIniExcluir = null, DateTime? fechaFinExcluir = null)
        {
            DataTable dt = new DataTable();
            dcSel.Parameters.Clear();
            // The inner query groups by the yyyyMM text of FECHA, giving one net total per month.
            // The outer query adds those totals up and counts the months.
            dcSel.CommandText = "SELECT SUM(L.VALOR) VALOR, COUNT(1) CANTIDAD " +
                "FROM (" +
                " SELECT " + Motor.Sql.ConvCharConFormato1("L.FECHA", "yyyyMM") + " PERIODO, SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) VALOR " +
                " FROM LIQUIDACION_TCL L " +
                " INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION " +
                " WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                " AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "CODCONCEPTO", codConcepto) +
                " AND L.ESTADO = " + Motor.CrearParam(dcSel, "ESTADO", estado) +
                " AND L.FECHA BETWEEN " + Motor.CrearParam(dcSel, "FECHAINI", fechaIni) + " AND " + Motor.CrearParam(dcSel, "FECHAFIN", fechaFin);

            // The exclusion applies only when both bounds are supplied; if one is missing, no
            // exclusion is applied at all.
            if (fechaIniExcluir != null && fechaFinExcluir != null)
            {
                dcSel.CommandText += " AND (L.FECHA < " + Motor.CrearParam(dcSel, "FECHAINIEXCLUIR", fechaIniExcluir.Value) + " OR L.FECHA > " + Motor.CrearParam(dcSel, "FECHAFINEXCLUIR", fechaFinExcluir.Value) + ")";
            }

            // The correlated MAX picks each month's last date over every row of that employee,
            // concept and state, without the range or exclusion filters. A month whose last date
            // is excluded therefore drops out entirely instead of falling back to an earlier date.
            dcSel.CommandText +=
                " AND L.FECHA = (" +
                "  SELECT MAX(L2.FECHA)" +
                "  FROM LIQUIDACION_TCL L2" +
                "  INNER JOIN VINCULACION_TPP V2 ON L2.NUMVINCULACION = V2.NUMVINCULACION" +
                "  WHERE V2.CODEMPLEADO = V.CODEMPLEADO" +
                "  AND L2.CODCONCEPTO = L.CODCONCEPTO" +
                "  AND L2.ESTADO = L.ESTADO" +
                "  AND " + Motor.Sql.ConvCharConFormato1("L2.FECHA", "yyyyMM") + " = " + Motor.Sql.ConvCharConFormato1("L.FECHA", "yyyyMM") + " " +
                " ) GROUP BY " + Motor.Sql.ConvCharConFormato1("L.FECHA", "yyyyMM") + " ) L";

            Motor.CargarDatos(dt, dcSel);

            // With no matching rows, COUNT gives 0 and SUM gives NULL, so these checks send the
            // method to the 0 return below.
            if (dt.Rows.Count > 0)
            {
                if (!dt.Rows[0].IsNull("VALOR") && !dt.Rows[0].IsNull("CANTIDAD"))
                {
                    if ((decimal)dt.Rows[0]["CANTIDAD"] > 0.0M)
                    {
                        decimal valor = (decimal)dt.Rows[0]["VALOR"];
                        decimal cantidad = (decimal)dt.Rows[0]["CANTIDAD"];

                        // Decimal.Round rounds to a whole number with ties to even. Monthly totals
                        // of 100, 200 and 250 give 550 / 3 = 183.33, which is returned as 183, and
                        // an average of 2.5 is returned as 2.
                        return Decimal.Round(valor / cantidad);
                    }
                }
            }

            return 0.0M;
        }

        /// <summary>
        /// Returns the raw per-period net amounts of a concept and state, one row for each FECHAINI
        /// and FECHA pair, with no averaging and no guaranteed order.
        /// </summary>
        public DataTable PromedioValorFechaLista(decimal codEmpleado, string codConcepto, string estado, DateTime fechaIni, DateTime fechaFin, DateTime? fechaIniExcluir = null, DateTime? fechaFinExcluir = null)
        {
            DataTable dt = new DataTable();
            dcSel.Parameters.Clear();
            dcSel.CommandText = @"SELECT L.FECHAINI, L.FECHA, SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) VALOR
                FROM LIQUIDACION_TCL L
                INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION
                WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) + @"
                AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "CODCONCEPTO", codConcepto) + @"
                AND L.ESTADO = " + Motor.CrearParam(dcSel, "ESTADO", estado) + @"
                AND L.FECHA BETWEEN " + Motor.CrearParam(dcSel, "FECHAINI", fechaIni) + " AND " + Motor.CrearParam(dcSel, "FECHAFIN", fechaFin);

            // As in PromedioValorFechaUltimo, the exclusion window is used only when both bounds
            // are given.
            if (fechaIniExcluir != null && fechaFinExcluir != null)
            {
                dcSel.CommandText += " AND (L.FECHA < " + Motor.CrearParam(dcSel, "FECHAINIEXCLUIR", fechaIniExcluir.Value) + " OR L.FECHA > " + Motor.CrearParam(dcSel, "FECHAFINEXCLUIR", fechaFinExcluir.Value) + ")";
            }

            // Grouping by both columns keeps separate rows for payroll entries that share a
            // payment date but have different period starts.
            dcSel.CommandText += " GROUP BY L.FECHAINI, L.FECHA";

            Motor.CargarDatos(dt, dcSel);

            return dt;
        }

        /// <summary>
        /// Averages the monthly net totals of a concept and state, summing every date in each
        /// month. Unlike PromedioValorFechaUltimo, it does not keep only the last date and has no
        /// exclusion window.
        /// </summary>
        public decimal PromedioValorFechaSuma(decimal codEmpleado, string codConcepto, string estado, DateTime fechaIni, DateTime fechaFin)
        {
            DataTable dt = new DataTable();
            dcSel.Parameters.Clear();
            // If one month has two payroll dates of 80 and 20 and another has 150, the months
            // total 100 and 150, so the average is 125.
            dcSel.CommandText = "SELECT SUM(L.VALOR) VALOR, COUNT(1) CANTIDAD " +
                "FROM (" +
                " SELECT " + Motor.Sql.ConvCharConFormato1("L.FECHA", "yyyyMM") + " PERIODO, SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) VALOR " +
                " FROM LIQUIDACION_TCL L " +
                " INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION " +
                " WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                " AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "CODCONCEPTO", codConcepto) +
                " AND L.ESTADO = " + Motor.CrearParam(dcSel, "ESTADO", estado) +
                " AND L.FECHA BETWEEN " + Motor.CrearParam(dcSel, "FECHAINI", fechaIni) + " AND " + Motor.CrearParam(dcSel, "FECHAFIN", fechaFin) +
                " GROUP BY " + Motor.Sql.ConvCharConFormato1("L.FECHA", "yyyyMM") + " ) L";

            Motor.CargarDatos(dt, dcSel);

            if (dt.Rows.Count > 0)
            {
                if (!dt.Rows[0].IsNull("VALOR") && !dt.Rows[0].IsNull("CANTIDAD"))
                {
                    if ((decimal)dt.Rows[0]["CANTIDAD"] > 0.0M)
                    {
                        decimal valor = (decimal)dt.Rows[0]["VALOR"];
                        decimal cantidad = (decimal)dt.Rows[0]["CANTIDAD"];

                        // Rounded to a whole number with ties to even, the same way as
                        // PromedioValorFechaUltimo.
                        return Decimal.Round(valor / cantidad);
                    }
                }
            }
            return 0.0M;
        }

        /// <summary>
        /// Returns one value per payroll date for a concept and state, ordered by date, built from
        /// two differently aggregated branches.
        /// </summary>
        public List<ValorPeriodoFactor_M> ValorConceptoLista(decimal codEmpleado, string codConcepto, string estado, DateTime fechaIni, DateTime fechaFin)
        {
            DataTable dt = new DataTable();
            dcSel.Parameters.Clear();
            // For each date, 'VN' rows contribute their largest single value rather than their
            // sum, while 'RJ' and 'RI' rows contribute a net sum with RI negative. VN rows of 100
            // and 100, RJ 30 and RI 10 on one date give 100 + 20 = 120. Rows of any other class
            // are ignored.
            dcSel.CommandText = @"SELECT T.FECHA, SUM(T.VALOR) VALOR
                FROM (
                    SELECT L.FECHA, MAX(L.VALOR) VALOR
                    FROM LIQUIDACION_TCL L
                    INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION
                    WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) + @"
                    AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "CODCONCEPTO", codConcepto) + @"
                    AND L.ESTADO = " + Motor.CrearParam(dcSel, "ESTADO", estado) + @"
                    AND L.FECHA BETWEEN " + Motor.CrearParam(dcSel, "FECHAINI", fechaIni) + " AND " + Motor.CrearParam(dcSel, "FECHAFIN", fechaFin) + @"
                    AND L.CLASECONCEPTO = 'VN'
                    GROUP BY L.FECHA
                    UNION ALL
                    SELECT L.FECHA, SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) VALOR
                    FROM LIQUIDACION_TCL L
                    INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION
                    WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) + @"
                    AND L.CODCONCEPTO = " + Motor.CrearParam(dcSel, "CODCONCEPTO", codConcepto) + @"
                    AND L.ESTADO = " + Motor.CrearParam(dcSel, "ESTADO", estado) + @"
                    AND L.FECHA BETWEEN " + Motor.CrearParam(dcSel, "FECHAINI", fechaIni) + " AND " + Motor.CrearParam(dcSel, "FECHAFIN", fechaFin) + @"
                    AND L.CLASECONCEPTO IN ('RJ', 'RI')
                    GROUP BY L.FECHA
                ) T
                GROUP BY T.FECHA
                ORDER BY T.FECHA";

            Motor.CargarDatos(dt, dcSel);

            List<ValorPeriodoFactor_M> valorPeriodoFactorM = new List<ValorPeriodoFactor_M>();

            // An empty result simply yields an empty list. The casts expect FECHA and VALOR to be
            // non-null and of type DateTime and decimal.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    valorPeriodoFactorM.Add(new ValorPeriodoFactor_M()
                    {
                        Fecha = (DateTime)dt.Rows[i]["FECHA"],
                        Valor = (decimal)dt.Rows[i]["VALOR"],
                    });
                }
            }

            return valorPeriodoFactorM;
        }

        /// <summary>
        /// Reports whether the employee has any payroll row in the given state within the range,
        /// for any concept, outside the optional exclusion window.
        /// </summary>
        public bool TieneLiquidacion(decimal codEmpleado, string estado, DateTime fechaIni, DateTime fechaFin, DateTime? fechaIniExcluir = null, DateTime? fechaFinExcluir = null)
        {
            dcSel.Parameters.Clear();

            // The query returns the literal 1 once per matching row, so a single-value read yields
            // 1 when at least one row exists.
            dcSel.CommandText = $@"SELECT {Motor.Sql.Numero(1)}
                FROM LIQUIDACION_TCL L
                INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION
                WHERE V.CODEMPLEADO = {Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado)}
                AND L.ESTADO = {Motor.CrearParam(dcSel, "ESTADO", estado)}
                AND L.FECHA BETWEEN {Motor.CrearParam(dcSel, "FECHAINI", fechaIni)} AND {Motor.CrearParam(dcSel, "FECHAFIN", fechaFin)}";

            if (fechaIniExcluir != null && fechaFinExcluir != null)
            {
                dcSel.CommandText += " AND (L.FECHA < " + Motor.CrearParam(dcSel, "FECHAINIEXCLUIR", fechaIniExcluir.Value) + " OR L.FECHA > " + Motor.CrearParam(dcSel, "FECHAFINEXCLUIR", fechaFinExcluir.Value) + ")";
            }

            // The value goes through Convert.ToInt32 and then Convert.ToBoolean, so 1 becomes true
            // and 0 becomes false.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSel, 0)));
        }

        /// <summary>
        /// Totals the severance payments of one value type made to the employee who owns the given
        /// benefit.
        /// </summary>
        public decimal ValorPagoCesantia(decimal codPrestacionEconomica, decimal codTipoValorCesantia)
        {
            dcSel.Parameters.Clear();

            // The join matches on employee only, so payments from every one of that employee's
            // records count, not just those tied to this benefit.
            dcSel.CommandText = $@"SELECT SUM(PC.VALOR) VALOR
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN PAGOCESANTIA_TCL PC ON PC.CODEMPLEADO = PE.CODEMPLEADO
                WHERE PE.CODPRESTACIONECONOMICA = {Motor.CrearParam(dcSel, "CODPRESTACIONECONOMICA", codPrestacionEconomica)}
                AND PC.CODTIPOVALORCESANTIA = {Motor.CrearParam(dcSel, "CODTIPOVALORCESANTIA", codTipoValorCesantia)}";

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0.0M));
        }
        /// <summary>
        /// Entity Framework version of the severance total that takes the employee code directly.
        /// No matching rows give 0.
        /// </summary>
        public decimal ValorPagoCesantia2(decimal codEmpleado, decimal codTipoValorCesantia)
        {
            // ToList runs the query right away, and the sum is then computed in memory over the
            // loaded entities.
            var lista = _contexto.PagoCesantia_MCL.Where(pc => pc.CODEMPLEADO == codEmpleado && pc.CODTIPOVALORCESANTIA == codTipoValorCesantia).ToList();

            if (lista != null && lista.Any())
                return lista.Sum(x => x.VALOR);
            else
                return 0;
        }

        /// <summary>
        /// Totals the values of the employee's other benefits that have reached a final state and
        /// whose type and procedure codes are in the given lists.
        /// </summary>
        public decimal ValorAnticipo(decimal codPrestacionEconomica, List<decimal> tipoPrestacionLista, List<decimal> tipoTramiteLista)
        {
            dcSel.Parameters.Clear();

            // The self-join on PE2 gathers every other benefit of the same employee, and the
            // current one is excluded by code.
            dcSel.CommandText = $@"SELECT SUM(PE2.VALOR) VALOR
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN PRESTACIONECONOMICA_TPE PE2 ON PE2.CODEMPLEADO = PE.CODEMPLEADO AND PE2.CODPRESTACIONECONOMICA <> PE.CODPRESTACIONECONOMICA
                INNER JOIN ESTADOPRESTACION_TPE EP ON EP.CODESTADOPRESTACION = PE2.CODESTADOPRESTACION" +
                $" WHERE PE.CODPRESTACIONECONOMICA = {codPrestacionEconomica}" +
                $" AND PE2.CODTIPOPRESTACION IN ({string.Join(",", tipoPrestacionLista)}) AND EP.ESESTADOFINAL = 'S' " +
                $" AND PE2.CODTIPOTRAMITE IN ({string.Join(",", tipoTramiteLista)})";

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// LINQ version of the advance total that takes the employee and the current benefit
        /// separately.
        /// </summary>
        public decimal ValorAnticipo(decimal codEmpleado, decimal codPrestacionEconomicaActual, List<decimal> tipoPrestacionLista, List<decimal> tipoTramiteLista)
        {
            // Contains on the in-memory lists is translated by EF into an IN condition against the
            // type and procedure codes.
            var lista = (from pe in _contexto.PrestacionEconomica_MPE
                         join ep in _contexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION

                         where pe.CODEMPLEADO == codEmpleado
                              && pe.CODPRESTACIONECONOMICA != codPrestacionEconomicaActual
                              && ep.ESESTADOFINAL == "S"
                              && tipoPrestacionLista.Contains(pe.CODTIPOPRESTACION)
                              && tipoTramiteLista.Contains(pe.CODTIPOTRAMITE)
                         select pe).ToList();

            // A benefit with a NULL VALOR adds 0 to the sum.
            if (lista != null && lista.Any())
                return lista.Sum(x => x.VALOR ?? 0);
            else
                return 0;
        }

        /// <summary>
        /// Sums the registered ('R') periodic novelties of the active affiliate whose document
        /// matches the benefit's information record, limited to factors flagged APLICAPECESANTIAS
        /// 'S'.
        /// </summary>
        public decimal NovedadGalbedex(decimal codPrestacionEconomica, string codFactor = "")
        {
            dcSel.Parameters.Clear();

            // The affiliate is found by document type and number from PRESTACIONINFORMACION_TPE,
            // so a benefit without such a record returns no rows.
            dcSel.CommandText = $@"SELECT SUM(NP.VALOR) VALOR
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN PRESTACIONINFORMACION_TPE PI ON PI.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
                INNER JOIN AFILIADO_TFM AF ON AF.CODTIPODOCUMENTO = PI.CODTIPODOCUMENTO AND AF.NUMERODOCUMENTO = PI.NUMDOCUMENTO AND AF.ACTIVO = '1'
                INNER JOIN NOVPERIODICA_TFM NP ON NP.CODAFILIADO = AF.CODAFILIADO
                INNER JOIN FACTOR_TFM F ON F.CODFACTOR = NP.CODFACTOR" +
                $" WHERE PE.CODPRESTACIONECONOMICA = {codPrestacionEconomica}" +
                " AND F.APLICAPECESANTIAS = 'S' AND NP.ESTADO = 'R'";

            // When codFactor is blank or empty, as with the default "", every eligible factor is
            // summed. Otherwise the factor is added as a quoted literal built by Motor.Sql.Cadena.
            if (!string.IsNullOrWhiteSpace(codFactor))
                dcSel.CommandText += " AND NP.CODFACTOR = " + Motor.Sql.Cadena(codFactor);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Same sum looked up directly from the document type and number, without a benefit record.
        /// </summary>
        public decimal NovedadGalbedex(decimal codTipoDocumento, string numeroDocumento, string codFactor = "")
        {
            dcSel.Parameters.Clear();

            // The document type is written into the SQL text, while the document number is bound
            // as a parameter.
            dcSel.CommandText = $@"
                SELECT SUM(NP.VALOR) VALOR
                FROM AFILIADO_TFM AF
                INNER JOIN NOVPERIODICA_TFM NP ON NP.CODAFILIADO = AF.CODAFILIADO
                INNER JOIN FACTOR_TFM F ON F.CODFACTOR = NP.CODFACTOR
                WHERE AF.CODTIPODOCUMENTO = {codTipoDocumento}
                AND AF.NUMERODOCUMENTO = {Motor.CrearParam(dcSel, "NUMERODOCUMENTO", numeroDocumento)}
                AND AF.ACTIVO = '1'
                AND F.APLICAPECESANTIAS = 'S'
                AND NP.ESTADO = 'R'";

            if (!string.IsNullOrWhiteSpace(codFactor))
                dcSel.CommandText += " AND NP.CODFACTOR = " + Motor.Sql.Cadena(codFactor);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Returns the value for a group and element that is in force on the given date.
        /// </summary>
        public decimal ValorGrupo(string grupo, string elemento, DateTime fecha)
        {
            dcSel.Parameters.Clear();
            // FECHAINI and FECHAFIN are both compared against one Fecha parameter, which
            // CrearParam creates and NombreParam reuses. An open FECHAFIN counts as still in
            // force.
            dcSel.CommandText = "SELECT VALOR FROM VALORGRUPO_TCL WHERE GRUPO = " + Motor.CrearParam(dcSel, "Grupo", grupo) +
                " AND ELEMENTO = " + Motor.CrearParam(dcSel, "Elemento", elemento) +
                " AND FECHAINI <=" + Motor.CrearParam(dcSel, "Fecha", fecha) +
                " AND (FECHAFIN >=" + Motor.NombreParam("Fecha") + " OR FECHAFIN IS NULL)";

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0M));
        }

        /// <summary>
        /// Replaces the log entry for a group, so after each call the group holds only the value
        /// just written.
        /// </summary>
        public void EscribirLog(string grupo, string valor)
        {
            // A local command is used, so this write leaves the shared select command untouched.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // The delete runs first, so repeated calls for the same group do not pile up rows.
                dcSel.CommandText = "DELETE FROM LIQUIDACIONLOG_TPE WHERE GRUPO = " + Motor.CrearParam(dcSel, "Grupo", grupo);
                Motor.EjecutarNoQuery(dcSel);

                // The Grupo parameter created for the delete stays on the command and is
                // referenced again by name. The VALUES list has no column names, so it relies on
                // the table's column order.
                dcSel.CommandText = "INSERT INTO LIQUIDACIONLOG_TPE VALUES (" + Motor.NombreParam("Grupo") + ", " + Motor.CrearParam(dcSel, "Valor", valor) + ")";
                Motor.EjecutarNoQuery(dcSel);
            }
        }

        /// <summary>
        /// Exposes the formulas loaded by CargarFormulas. The cast to the typed table throws if the
        /// dataset ever holds some other table under that name.
        /// </summary>
        public DataTable DataSourceFormulacion
        {
            get { return (LiquidacionFactorDs.FormulaPrestacion_TPEDataTable)dsLiquidacionFactor.Tables["FormulaPrestacion_TPE"]; }
        }

        /// <summary>
        /// Exposes the details loaded by CargarDetalle as a plain DataTable.
        /// </summary>
        public DataTable DataSourceDetalle
        {
            get { return dsLiquidacionFactor.Tables["LiquidacionFactorDetalle_TPE"]; }
        }

        /// <summary>
        /// Exposes whichever of CargarVinculacionDet or CargarVinculacionDetVariaciones last filled
        /// the VinculacionDet table.
        /// </summary>
        public DataTable DataSourceVinculacionDet
        {
            get { return (LiquidacionFactorDs.VinculacionDetDataTable)dsLiquidacionFactor.Tables["VinculacionDet"]; }
        }

        /// <summary>
        /// Exposes the base payroll runs loaded by CargarLiquidacionBase.
        /// </summary>
        public DataTable DataSourceLiquidacionBase
        {
            get { return (LiquidacionFactorDs.LiquidacionBaseDataTable)dsLiquidacionFactor.Tables["LiquidacionBase"]; }
        }

        /// <summary>
        /// Returns every detail entity of the benefit through EF. No match gives an empty list.
        /// </summary>
        public List<LiquidacionFactorDetalle_MPE> SeleccionarLiquidacionFactorDetalle(decimal codPrestacionEconomica)
        {
            return _contexto.LiquidacionFactorDetalle_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
        }

        /// <summary>
        /// Returns the benefit's settlement header entity, or null when none exists.
        /// </summary>
        public LiquidacionFactor_MPE SeleccionarLiquidacionFactor(decimal codPrestacionEconomica)
        {
            return _contexto.LiquidacionFactor_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Lists all of the employee's detail records with their resolved position, whatever their
        /// tiporeg, unlike the tiporeg-filtered loads above.
        /// </summary>
        public List<VinculacionDetOtros> CargarVinculacionDetOtros(decimal codEmpleado)
        {
           
            // CrearParamEF adds each value to this list and returns its placeholder, and the list
            // is then passed to SqlQuery as the parameter array.
            List<object> parametrosSql = new List<object>();

            // The position join again picks the acting position when CODENCARGO is set, so records
            // without a matching CARGO row are left out.
            string queryOtros = "SELECT VD.NUMVINCULACION, VD.VINCULACIONDET, VD.FECHAINI, VD.TIPOREG, C.CODCARGO " +
                "FROM VINCULACIONDET_TPP VD INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA =CASE WHEN VD.CODENCARGO IS NULL THEN VD.CODCARGOEMPRESA ELSE VD.CODENCARGO	END INNER JOIN CARGO_TPP C ON C.CODCARGO=CE.CODCARGO " +
                "WHERE VD.CODEMPLEADO = " + Motor.CrearParamEF(parametrosSql, codEmpleado);

            // SqlQuery maps the result columns by name onto the properties of the result type.
            return _contexto.Database.SqlQuery<VinculacionDetOtros>(queryOtros, parametrosSql.ToArray()).ToList();
        }

        /// <summary>
        /// Same projection for a single detail record identified by contract number and detail
        /// number.
        /// </summary>
        public List<VinculacionDetOtros> CargarVinculacionDetOtros(decimal numVinculacion, decimal vinculacionDet)
        {
            List<object> parametrosSql = new List<object>();

            string queryOtros = "SELECT VD.NUMVINCULACION, VD.VINCULACIONDET, VD.FECHAINI, VD.TIPOREG, C.CODCARGO " +
                "FROM VINCULACIONDET_TPP VD INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA =CASE WHEN VD.CODENCARGO IS NULL THEN VD.CODCARGOEMPRESA ELSE VD.CODENCARGO	END INNER JOIN CARGO_TPP C ON C.CODCARGO=CE.CODCARGO " +
                "WHERE VD.NUMVINCULACION = " + Motor.CrearParamEF(parametrosSql, numVinculacion) +
                " AND VD.VINCULACIONDET = " + Motor.CrearParamEF(parametrosSql, vinculacionDet);

            return _contexto.Database.SqlQuery<VinculacionDetOtros>(queryOtros, parametrosSql.ToArray()).ToList();
        }

        /// <summary>
        /// Releases the context, dataset, connection and the four field commands when called from
        /// Dispose, then clears the references in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context is disposed before the ADO.NET objects. Both are built on the same
                // Motor, but they hold separate resources.
                _contexto.Dispose();

                dsLiquidacionFactor.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcInsMen.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }

            // References are set to null even on the finalizer path, so a method called after
            // disposal fails with a NullReferenceException instead of using closed objects.
            _contexto = null;

            dsLiquidacionFactor = null;
            cnBD = null;
            dcIns = null;
            dcInsMen = null;
            dcSel = null;
            dcDel = null;

            // The base class gets its own cleanup last, after this class's resources are released.
            base.Dispose(disposing);
        }
    }
}
