/*
 * Builds and runs one SQL aggregation that totals liquidated payroll values for a single employee,
 * grouped by UGPP concept collection, for one year and month. Filter values reach the query in two
 * ways: the scheme group, provenance group, date range, year and month are rendered as SQL
 * literals through Motor.Sql, while the cost centre prefix and the employee document are bound
 * parameters created while the text is built and given values afterwards. The rows are loaded into
 * a DataSet table named SentenciaPrincipal, which is returned after the using block releases the
 * command and connection.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public partial class UgppArchivoV5 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Returns one row per employee document, collection, year and month, where VALOR is the
        /// summed value cast to an integer and A and B are the year and month converted to text.
        /// CodEmpleado is compared with EM.NUMDOCUMENTO, and the CODEMPLEADO column returned is
        /// that document number cast to decimal, not the internal employee code. If no table named
        /// SentenciaPrincipal is present after loading, the name lookup on Tables returns null.
        /// </summary>
        DataTable PrepararSentencia(decimal Esquema, decimal Procedencias, DateTime PeriodoIni, DateTime PeriodoFin, string CentroCosto, string CodEmpleado, decimal Anio, decimal Mes)
        {
                DataSet cmpDatos = new DataSet();
                IDbDataAdapter cmpT;
                IDbCommand cmdContratosNomina;
                IDbConnection dbConnectionContratosNomina;

                using (dbConnectionContratosNomina = Motor.CrearConnection())
                using (cmdContratosNomina = Motor.CrearCommand(dbConnectionContratosNomina))
                {
                    // The inner query groups by document, concept, value, collection, year, month
                    // and day, so rows repeated by the joins collapse to one before the outer
                    // query sums them: a collection with two active children yields each
                    // liquidation row twice, and the inner GROUP BY counts it once. The joins to
                    // COLECCION_TH as TP and TPG keep only collections that have an active child
                    // which itself has an active child; the alias list, the 'S' flags and
                    // cuentatipo 'D' narrow the accounts further.
                    cmdContratosNomina.CommandText =
                             
                            " SELECT \r\n"
                         +   "                                     TEMP.CODEMPLEADO,\r\n"
                         +   "                                     TEMP.COLECCION,\r\n"
                         +   "                                     cast(SUM(TEMP.VALOR) as int) as VALOR, "+ Motor.Sql.ConvChar("(TEMP.A )")+" A, "+ Motor.Sql.ConvChar("(TEMP.B)")+" B \r\n"
                         +   "                                     FROM (       \r\n"
                         +   "                                     SELECT                                      \r\n"
                         +   "                                     cast(EM.NUMDOCUMENTO as decimal) CODEMPLEADO,\r\n"
                         +   "                                     L.CODCONCEPTO,\r\n"
                         +   "                                     CO.COLECCION,\r\n"
                         +   "                                    L.VALOR VALOR,\r\n"
                         +   "                                    "+ Motor.Sql.DatePart("L.FECHA", "year")+" AS A,\r\n"
                         +   "                                    "+ Motor.Sql.DatePart("L.FECHA", "month")+" AS B\r\n"
                                     + "                                    FROM cuentascontables_tcl ca       \r\n"
                                     + "                                     INNER JOIN cuentaconcepto_tcl ct on ct.codcuenta = ca.codcuenta       \r\n"
                                     + "                                     INNER JOIN coleccionconcepto_tcl cc on  cc.codconcepto = ct.codconcepto       \r\n"
                                     + "                                     INNER JOIN Coleccion_th co on cc.codcoleccion = co.codcoleccion       \r\n"
                                     + "                                     INNER JOIN COLECCION_TH TP ON TP.CODPADRE = CO.CODCOLECCION       \r\n"
                                     + "                                     INNER JOIN COLECCION_TH TPG ON TPG.CODPADRE = TP.CODCOLECCION     \r\n"
                                     + "                                     INNER JOIN LIQUIDACION_TCL L ON L.CODCONCEPTO = CT.CODCONCEPTO\r\n"
                                     + "                                     INNER JOIN EMPLEADO_TPP EM ON l.codempleado = EM.CODEMPLEADO\r\n"
                                     + "                                     INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA\r\n"
                                     + "                                     INNER JOIN ESQUEMAGRUPODET_TCL GED ON GED.CODESQUEMA = L.CODESQUEMA\r\n"
                                     + "                                      WHERE co.COLECCIONALIAS IN ('UGPPV2','UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP041VACTIEM','UGPP042VACDIVIG','UGPP043VACDI','UGPP03BENAD','UGPPCOMIS','UGPPHORAEXTM','UGPPLIQDEFVACDI','UGPP03OTROPAG','UGPPSALESPEC','UGPPVIATIC')  \r\n"
                                     + "                                     and l.FECHA between " + Motor.Sql.Fecha(PeriodoIni) + " AND " + Motor.Sql.Fecha(PeriodoFin) + "\r\n"
                                     + "                                     AND  GPD.CODGRUPOPROCEDENCIA =" + Motor.Sql.Numero(Procedencias) + "\r\n"
                                     + "                                     AND  GED.CODESQUEMAGRUPO = " + Motor.Sql.Numero(Esquema) + "\r\n"
                                     + "                                     and   L.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdContratosNomina, "CentroCosto") + Motor.Sql.Concat() + " '%' \r\n"
                                     + "                                     and EM.NUMDOCUMENTO = " + Motor.CrearParam(cmdContratosNomina, "CodEmpleado") + "  \r\n"
                                     + "                                     and  " + Motor.Sql.DatePart("L.FECHA", "year") + " = " + Motor.Sql.Numero(Anio) + "\r\n"
                                     + "                                     and  " + Motor.Sql.DatePart("L.FECHA", "month") + " = " + Motor.Sql.Numero(Mes) + "\r\n"
                                     + "                                     AND   co.ACTIVO = 'S'       \r\n"
                                     + "                                     AND   TP.ACTIVO = 'S'       \r\n"
                                     + "                                     AND   TPG.ACTIVO = 'S'      \r\n"
                                     + "                                     AND   ct.cuentatipo = 'D'  \r\n"
                                     + "                                     group by   EM.NUMDOCUMENTO,\r\n"
                                     + "                                     L.CODCONCEPTO, L.VALOR, " + Motor.Sql.DatePart("L.FECHA", "year") + ", CO.COLECCION,\r\n"
                                     + "                                    " + Motor.Sql.DatePart("L.FECHA", "month") + ", " + Motor.Sql.DatePart("L.FECHA", "day") + ") TEMP    \r\n"
                                     + "                                     GROUP BY  TEMP.CODEMPLEADO, \r\n" 
                                     + "                                     TEMP.COLECCION, TEMP.A, TEMP.B";
                    // The CrearParam calls inside the command text already registered CentroCosto
                    // and CodEmpleado on this command, so their values must be set here, before
                    // loading. A null argument is sent as DBNull; CentroCosto is matched as a
                    // prefix by appending '%', so an empty value matches every non-null cost
                    // centre code.
                    Motor.ValorParam(cmdContratosNomina, "CentroCosto", (object)CentroCosto ?? DBNull.Value);
                    Motor.ValorParam(cmdContratosNomina, "CodEmpleado", (object)CodEmpleado ?? DBNull.Value);
                    dbConnectionContratosNomina.Open();
                    cmpT = Motor.CrearDataAdapter(cmdContratosNomina);
                    // Loads the result under the name SentenciaPrincipal, which the return
                    // statement reads back. Because the date range and the separate year and month
                    // tests must all hold, an Anio and Mes lying outside PeriodoIni to PeriodoFin
                    // give an empty table.
                    Motor.CargarDatos(cmpDatos, cmpT, "SentenciaPrincipal");

                    cmdContratosNomina.Dispose();
                    dbConnectionContratosNomina.Close();
            }
            return cmpDatos.Tables["SentenciaPrincipal"];
        }
    }
}
