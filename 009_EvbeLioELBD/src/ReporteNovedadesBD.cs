/*
 * Runs read-only queries for the "Reporte Novedades" module: employee position, current
 * dependencies and link data, alias entries, absence and overtime concept names, the latest
 * payroll period start, and occasional-novelty sums, counts and listings. Each public method
 * follows the same path: it replaces dtDatos, opens a connection and command through Motor, builds
 * the SQL with values bound by Motor.CrearParam, fills the table with Motor.CargarDatos, and
 * writes an audit trail entry holding the JSON of the result. The fields cnBD, dcSel and dtDatos
 * are shared by every method and reassigned on each call.
 */
using System.Data;
using System.Text;
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
    public class ReporteNovedadesBD : BaseBD
    {
        /// <summary>
        /// Reassigned by each method's using block and disposed when it ends, so between calls
        /// these fields hold disposed objects.
        /// </summary>
        IDbConnection cnBD;
        IDbCommand dcSel;
        /// <summary>
        /// Passed with sModulo to every audit entry as the application and module identifiers.
        /// </summary>
        private const string sAplicacion = "EL";
        private const string sModulo = "Reporte Novedades";
        /// <summary>
        /// Each call replaces this table, and the method returns that same instance.
        /// </summary>
        private DataTable dtDatos = null;

        public ReporteNovedadesBD(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Returns at most one row: the position code from the active employee's TIPOREG 2 link
        /// details, taking the first row after ordering by FECHAFIN descending.
        /// </summary>
        public DataTable ConsultaCargoEmpleado(string sCodEmpleado)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                // ROWNUM is assigned before ORDER BY, so sorting happens in the subquery and the
                // outer filter keeps the top row. Oracle sorts NULLs first in DESC order, so a
                // detail with no FECHAFIN wins over dated ones.
                dcSel.CommandText = "SELECT RC.CODCARGOEMPRESA FROM ( SELECT VD.CODCARGOEMPRESA FROM EMPLEADO_TPP EP INNER JOIN VINCULACIONDET_TPP VD ON EP.CODEMPLEADO = VD.CODEMPLEADO WHERE EP.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", sCodEmpleado) + " AND VD.TIPOREG = 2 AND EP.ACTIVO = 'S' ORDER BY FECHAFIN DESC) RC WHERE ROWNUM < 2";

                Motor.CargarDatos(dtDatos, dcSel);

                // decimal.Parse runs after the query: a non-numeric code such as "A12" throws
                // FormatException, and null throws ArgumentNullException, so no audit entry is
                // written.
                Motor.Auditoria.Pista(decimal.Parse(sCodEmpleado), sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// Returns every CODENTRADA that the alias header and its details map to the given output
        /// code, so there can be zero, one or several rows.
        /// </summary>
        public DataTable ConsultaAlias(string sCodAliasNumero, string sCodSalida)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT AD.CODENTRADA FROM ALIASNUMERO_TH AN INNER JOIN ALIASNUMERODET_TH AD ON AN.CODALIASNUMERO = AD.CODALIASNUMERO WHERE AN.CODALIASNUMERO = " + Motor.CrearParam(dcSel, "sCodAliasNumero", sCodAliasNumero) + " and AD.CODSALIDA = " + Motor.CrearParam(dcSel, "sCodSalida", sCodSalida);
                Motor.CargarDatos(dtDatos, dcSel);

                // Uses the audit overload without an employee code, because no employee is
                // involved.
                Motor.Auditoria.Pista(sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// Only active subtypes match, so an inactive or unknown code gives an empty table.
        /// </summary>
        public DataTable ConsultaTipoAusencia(string sCodigoAusencia)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT A.AUSENCIASUBTIPO from AUSENCIASUBTIPO_TSS A WHERE A.CODAUSENCIASUBTIPO =  " + Motor.CrearParam(dcSel, "sCodigoAusencia", sCodigoAusencia) + " AND A.ACTIVA = 'S'";
                Motor.CargarDatos(dtDatos, dcSel);

                Motor.Auditoria.Pista(sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// Looks up the concept name by code with no active-state filter.
        /// </summary>
        public DataTable ConsultaTipoHoraExtra(string sCodigoConcepto)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT C.CONCEPTO FROM CONCEPTO_TCL C WHERE C.CODCONCEPTO = " + Motor.CrearParam(dcSel, "sCodigoConcepto", sCodigoConcepto);
                Motor.CargarDatos(dtDatos, dcSel);

                Motor.Auditoria.Pista(sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// Returns one row per current link of the active employee. A link is current when FECHAINI
        /// is on or before now and FECHAFIN is null or on or after now, so several current links
        /// give several rows.
        /// </summary>
        public DataTable ConsultaLstDependeciasEmpleado(string sCodEmpleado)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "select      DP.CODDEPENDENCIA from EMPLEADO_TPP ET INNER JOIN VINCULACIONDET_TPP  V ON V.CODEMPLEADO = ET.CODEMPLEADO INNER JOIN  DEPENDENCIA_TEO DP  ON DP.CODDEPENDENCIA = V.CODDEPENDENCIA  WHERE ET.CODEMPLEADO = " + Motor.CrearParam(dcSel, "sCodEmpleado", sCodEmpleado) + " AND V.TIPOREG = '2' AND ET.ACTIVO = 'S' AND V.FECHAINI <= SYSDATE AND(V.FECHAFIN IS NULL OR V.FECHAFIN >= SYSDATE)";
                Motor.CargarDatos(dtDatos, dcSel);

                Motor.Auditoria.Pista(decimal.Parse(sCodEmpleado), sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// One row per current link, like ConsultaLstDependeciasEmpleado. The LEFT JOIN keeps a
        /// link whose position has no compensatory entry, and LIMITEHORAS is then null.
        /// </summary>
        public DataTable ConsultaEmpleado(string sCodEmpleado)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select ET.CodEmpleado,ET.Nombre1,ET.Nombre2,ET.Apellido1,ET.Apellido2,ET.CodProfesion,ET.NumDocumento,ET.CodEstadoEmpleado,ET.CodTipoDocumento,ET.Activo,V.NUMVINCULACION,V.CODCARGOEMPRESA,CC.LIMITEHORAS from Empleado_TPP ET INNER JOIN VINCULACIONDET_TPP V ON V.CodEmpleado = ET.CodEmpleado LEFT JOIN COMPENSATORIOCARGOEMPRESA_TCL CC ON CC.CODCARGOEMPRESA = V.CODCARGOEMPRESA where ET.ACTIVO = 'S' and ET.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado", sCodEmpleado) + " AND V.FECHAINI <= SYSDATE AND(V.FECHAFIN IS NULL OR V.FECHAFIN >= SYSDATE)";
                Motor.CargarDatos(dtDatos, dcSel);

                Motor.Auditoria.Pista(decimal.Parse(sCodEmpleado), sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// Finds the latest FECHAINI among the frequencies of process '1' details that belong to
        /// payrolls with the given state.
        /// </summary>
        public DataTable ConsultaFechaLiquidacion(string sEstado)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                // ROWNUM <= 1 returns at most one row. The table is empty when no process has the
                // given state.
                dcSel.CommandText = "select RE.FECHAINI FROM ( select f.FECHAINI from procesoliquidacion_tcl p, procesoliquidaciondet_tcl pd, frecuencia_tcl f where p.codnomina = pd.codnomina and pd.codfrecuencia = F.CODFRECUENCIA and p.estado = " + Motor.CrearParam(dcSel, "sEstado", sEstado) + " and pd.codproceso = '1' ORDER BY f.FECHAINI desc) RE WHERE ROWNUM <= 1";
                Motor.CargarDatos(dtDatos, dcSel);

                Motor.Auditoria.Pista(sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// sFechaOcurrencia must be a month in MM/YYYY form, because it is compared with
        /// FECHAOCURRENCIA truncated and formatted the same way. With values 100 and 50 in that
        /// month, the result is one row holding 150.
        /// </summary>
        public DataTable ConsultarValorConceptoFecha(string sNumVinculalcion, string sCodConcepto, string sFechaOcurrencia)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                // The GROUP BY uses the same month expression as the filter, so at most one group
                // exists. With no matching rows the table is empty rather than holding a null sum.
                dcSel.CommandText = "SELECT SUM(VALOR)  FROM NOVOCASIONAL_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(dcSel, "sNumVinculalcion", sNumVinculalcion) + " AND CODCONCEPTO = " + Motor.CrearParam(dcSel, "sCodConcepto", sCodConcepto) + " AND " + Motor.Sql.ConvChar(Motor.Sql.TruncDate("FECHAOCURRENCIA"), "MM/YYYY") + " = " + Motor.CrearParam(dcSel, "sFechaOcurrencia", sFechaOcurrencia) + " GROUP BY " + Motor.Sql.ConvChar(Motor.Sql.TruncDate("FECHAOCURRENCIA"), "MM/YYYY");
                Motor.CargarDatos(dtDatos, dcSel);

                Motor.Auditoria.Pista(sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// COUNT always gives exactly one row. A value of 0 means no novelty period of the link
        /// covers the date, and both BETWEEN ends are inclusive.
        /// </summary>
        public DataTable ValidarAusenciaNumVinculacion(string sNumVinculalcion, string sFechaOcurrencia)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                // TO_DATE has no format here, so the string must match the session's default date
                // format. A period with a null FECHAFIN never matches.
                dcSel.CommandText = "Select COUNT(0) from NovVinculacion_TPP NV WHERE NV.NUMVINCULACION = " + Motor.CrearParam(dcSel, "sNumVinculalcion", sNumVinculalcion) + " AND TO_DATE(" + Motor.CrearParam(dcSel, "sFechaOcurrencia", sFechaOcurrencia) + ") BETWEEN NV.FECHAINI AND NV.FECHAFIN";
                Motor.CargarDatos(dtDatos, dcSel);

                Motor.Auditoria.Pista(sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }

        /// <summary>
        /// Lists occasional novelties of origin 30 for the link, newest occurrence first. The
        /// concept filter is optional.
        /// </summary>
        public DataTable ConsultaNovedadesHoraExtra(string sNumVinculalcion, string sCodConcepto)
        {
            dtDatos = new DataTable();
            using (cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                StringBuilder query = new StringBuilder();
                query.Append("SELECT " +
                    "codconcepto as SubTipo " +
                    ",valor " +
                    ",fechaocurrencia, " +
                    "fechaliquidacion " +
                    $"FROM NOVOCASIONAL_TCL WHERE ORIGEN = 30 AND " +
                    $"NUMVINCULACION = {Motor.CrearParam(dcSel, "sNumVinculalcion", sNumVinculalcion)}");

                // A null or empty concept skips this filter and returns every concept. The
                // parameter is created only when the filter is added.
                if (!string.IsNullOrEmpty(sCodConcepto))
                {
                    query.Append($" AND CODCONCEPTO = {Motor.CrearParam(dcSel, "sCodConcepto", sCodConcepto)}");
                }

                // The leading spaces keep ORDER BY apart from whichever clause was appended last.
                query.Append("  ORDER BY FECHAOCURRENCIA DESC");
                dcSel.CommandText = query.ToString();

                Motor.CargarDatos(dtDatos, dcSel);

                Motor.Auditoria.Pista(sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
            }
            return dtDatos;
        }
    }
}
