/*
 * Reads and sums payroll and pension liquidation data from the database for the employee and
 * vinculación held in the class fields dCodEmpleado, dNumVinculacion and NumVinculacion. Most
 * methods build SQL through Motor and run it on the shared connection cnBD, opening and closing it
 * themselves; FechaUltimaLiquidacion opens its own connection instead.
 * ObtenerRangosParaDividirLiquidacion turns a filter option and a comma-separated list into SQL
 * parameters through ParametrosLista, then cuts the matching pensioners into numbered blocks.
 * CargarLiquidacionCondicion loads condition queries, and EjecutarLiquidacionCondicion prepares
 * each one once, keeps it in _liquidacionCondicion by code and reruns it with new parameter
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        /// <summary>
        /// Works in two queries. The first finds the start date of the type 'D' vacation process
        /// that an interrupted vacation points to, through a received periodic novelty of origin 3
        /// for sConcepto. The second sums the signed value of sConceptoBase over the whole calendar
        /// month holding that date.
        /// </summary>
        public decimal ValorBaseVacacionesInicialInterrOAplaz(string sConcepto, string sConceptoBase, DateTime dFechaIniLiq, DateTime dFechaFinLiq)
        {
            using (IDbCommand dcValVacInterrOAplazadas = Motor.CrearCommand(cnBD))
            {// Recuperar la fecha de corte del pago de vacaciones menores a un mes 
                dcValVacInterrOAplazadas.CommandText = @" SELECT VTO.FECHAINI
                        FROM NOVPERIODICA_TCL N
                        INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = N.NUMVINCULACION
                        INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = N.CODCONCEPTO
                        INNER JOIN VACACIONESTOMADAS_TCL VT ON VT.NUMVINCULACION = N.NUMVINCULACION AND
                                                                N.ORIGEN = 3 AND
                                                                VT.PROCESO = N.DETORIGEN
						INNER JOIN VACACIONESTOMADASDET_TCL vdt on vdt.numvinculacion = vt.numvinculacion and vt.proceso = vdt.proceso
                        INNER JOIN VACACIONESTOMADASDET_TCL vdto ON vdto.NUMVINCULACION = vdt.NUMVINCULACION AND vdto.PERIODO = vdt.PERIODO
                        INNER JOIN VACACIONESTOMADAS_TCL VTO ON VTO.NUMVINCULACION = vdto.NUMVINCULACION AND VTO.PROCESO = vdto.PROCESO AND VTO.TIPO = 'D'
                        INNER JOIN VACACIONESINTERRUMPIDAS_TCL VI ON VI.NUMVINCULACION =  VTO.NUMVINCULACION and VI.PROCESOREF = VTO.PROCESO
                        WHERE N.NUMVINCULACION = " + Motor.CrearParam(dcValVacInterrOAplazadas, "NumVinculacion", NumVinculacion) + @"
                                AND N.FECHAINI <= " + Motor.CrearParam(dcValVacInterrOAplazadas, "FechaFin", dFechaFinLiq) + @"
                                AND (N.FECHAFIN >= " + Motor.CrearParam(dcValVacInterrOAplazadas, "FechaIni", dFechaIniLiq) + @" OR N.FECHAFIN IS null)
                                AND N.ESTADO IN ('R')
								AND C.CODCONCEPTO = " + Motor.CrearParam(dcValVacInterrOAplazadas, "CodConcepto", sConcepto) + @"
								and vt.tipo = 'I'
                                AND C.FUNCIONNOVEDAD IN ('D')
								  AND (VT.DESLIGAR IS NULL OR VT.DESLIGAR = 'N')";

                // The empty-string default and the blank check below make the method return 0
                // without running the second query when no cut date is found.
                String sFechaFinVacInter = Motor.LeerEscalar(dcValVacInterrOAplazadas, "").ToString();
                if (string.IsNullOrWhiteSpace(sFechaFinVacInter)) return 0;


                // The found date is parsed back from its text and widened to a full month. A date
                // in February of a leap year gives day 1 to day 29, and one in April gives day 1
                // to day 30.
                DateTime dFechaIniLiqVac = new DateTime(DateTime.Parse(sFechaFinVacInter).Year, DateTime.Parse(sFechaFinVacInter).Month, 1);
                DateTime dFechaFinLiqVac = new DateTime(DateTime.Parse(sFechaFinVacInter).Year, DateTime.Parse(sFechaFinVacInter).Month, DateTime.DaysInMonth(DateTime.Parse(sFechaFinVacInter).Year, DateTime.Parse(sFechaFinVacInter).Month));
                // dcValorBaseVacIni is a class field, not a local. The using block disposes it
                // once the sum is read.
                using (dcValorBaseVacIni = Motor.CrearCommand(cnBD))
                {
                    // BETWEEN includes both ends, so rows dated on the first and the last day of
                    // the month are both summed.
                    dcValorBaseVacIni.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where "
                        + " CodEmpleado =" + Motor.CrearParam(dcValorBaseVacIni, "CodEmpleado") + " and "
                        + " NumVinculacion=" + Motor.CrearParam(dcValorBaseVacIni, "NumVinculacion") + " and "
                        + " CodConcepto=" + Motor.CrearParam(dcValorBaseVacIni, "CodConcepto") + " and "
                        + " Fecha between " + Motor.CrearParam(dcValorBaseVacIni, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(dcValorBaseVacIni, "FechaFin", DbType.Date);

                    Motor.ValorParam(dcValorBaseVacIni, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(dcValorBaseVacIni, "NumVinculacion", dNumVinculacion);
                    // The sum is taken for sConceptoBase, not for the concept sConcepto that
                    // located the cut date.
                    Motor.ValorParam(dcValorBaseVacIni, "CodConcepto", sConceptoBase);
                    Motor.ValorParam(dcValorBaseVacIni, "FechaIni", dFechaIniLiqVac);
                    Motor.ValorParam(dcValorBaseVacIni, "FechaFin", dFechaFinLiqVac);

                    // 0m is passed as the default for an empty result.
                    return (decimal)Motor.LeerEscalar(dcValorBaseVacIni, 0m);
                }
            }
        }

        /// <summary>
        /// Filters pensioner rows of TIPOREG 2 by the chosen option, numbers them 1..n in
        /// employee-code order and returns blocks of dividirEn rows. Each block carries its first
        /// and last number and employee code. With 10 rows and dividirEn 4, GRUPOS yields 1–4 and
        /// 5–8, and GRUPOSULTIMO yields 9–10 from the remainder 2. With 8 rows the remainder is 0
        /// and only the two full blocks come back. The SQL has no ORDER BY over the UNION, so the
        /// list order is not fixed.
        /// </summary>
        public List<LiquidacionRango_M> ObtenerRangosParaDividirLiquidacion(decimal dividirEn, String opcion, String lista)
        {
            List<LiquidacionRango_M> lstRangos = new List<LiquidacionRango_M>();
            IDbCommand dcConsultaBase;
            try
            {
                using (dcConsultaBase = Motor.CrearCommand(cnBD))
                {
                    String pCondicion = "";
                    String pCondicionNoCoordinador = "";
                    // Any opcion not listed here adds no filter, so every pensioner passing the
                    // coordinator rule below is split.
                    switch (opcion)
                    {
                        // "Empleado" and "Retiro" fall through to the same employee-code filter.
                        case "Empleado":
                        case "Retiro":
                            pCondicion += " AND V.CODEMPLEADO IN (" + ParametrosLista(dcConsultaBase, lista) + ")";
                            break;
                        case "Esquema":
                            pCondicion += " AND VD.CODESQUEMA IN (" + ParametrosLista(dcConsultaBase, lista) + ")";
                            break;
                        case "CentroCosto":
                            pCondicion += " AND VD.CODCENTROCOSTO IN (" + ParametrosLista(dcConsultaBase, lista) + ")";
                            break;
                        case "Cargo":
                            pCondicion += " AND EXISTS ( SELECT * FROM CARGOEMPRESA_TPP CE WHERE VD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA AND CE.CODCARGO IN (" + ParametrosLista(dcConsultaBase, lista) + ") )";
                            break;
                        case "Sucursal":
                            pCondicion += " AND VD.CODSUCURSAL IN (" + ParametrosLista(dcConsultaBase, lista) + ")";
                            break;
                        case "Usuario":
                            pCondicion += " AND P.USUARIOASIGNADO IN (" + ParametrosLista(dcConsultaBase, lista) + ")";
                            break;
                        case "NuevosPensionados":
                            pCondicion += " AND PE.CODESTADOPENSIONADO IN (" + ParametrosLista(dcConsultaBase, lista) + ")";
                            break;
                        case "Lista":
                            // "Lista" treats the values as list codes and takes the employee codes
                            // stored in those lists' detail rows.
                            pCondicion += " AND V.CODEMPLEADO IN ( SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + ParametrosLista(dcConsultaBase, lista) + ") )";
                            break;
                    }


                    // A user who is not a liquidation coordinator loses pensioners in state 1
                    // unless the pension is assigned to that user. Both values are written into
                    // the SQL as literals rather than parameters.
                    if (!PensionLiquidacionBD.EsCoordinadorLiquidacion(Motor))
                    {
                        pCondicionNoCoordinador = " AND ( PE.CODESTADOPENSIONADO <> " + Motor.Sql.Numero(1) + " OR P.USUARIOASIGNADO = " + Motor.Sql.Cadena(Motor.Certificado.Usuario) + " )";
                    }

                    // ROWNUM is taken in the outer select, after the inner ORDER BY has run, so
                    // the numbers follow employee-code order. MOD and ROWNUM are Oracle syntax.
                    dcConsultaBase.CommandText = @"
WITH
    DATOS AS (
        SELECT ROWNUM CONSECUTIVO, VD.CODEMPLEADO FROM (
        SELECT VD.CODEMPLEADO
        FROM VINCULACIONDET_TPP VD
        INNER JOIN VINCULACION_TPP V ON VD.NUMVINCULACION = V.NUMVINCULACION
        INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION
        INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION
        WHERE VD.TIPOREG = 2" + pCondicion + pCondicionNoCoordinador + @"
        ORDER BY VD.CODEMPLEADO ) VD
    ),
    ULTIMO AS (
        SELECT MAX(CONSECUTIVO) CONSECUTIVO, MAX(CODEMPLEADO) CODEMPLEADO, MOD(MAX(CONSECUTIVO), " + Motor.CrearParam(dcConsultaBase, "dividirEn", dividirEn) + @") RESIDUO
        FROM DATOS
    ),
    GRUPOS AS (
        SELECT T1.CONSECUTIVO CONSECUTIVOINI, T2.CONSECUTIVO CONSECUTIVOFIN, T1.CODEMPLEADO CODEMPLEADOINI, T2.CODEMPLEADO CODEMPLEADOFIN
        FROM DATOS T2
        INNER JOIN DATOS T1 ON T1.CONSECUTIVO = (T2.CONSECUTIVO - " + Motor.CrearParam(dcConsultaBase, "dividirEnMenosUno", dividirEn - 1) + @")
        WHERE MOD(T2.CONSECUTIVO, " + Motor.NombreParam("dividirEn") + @") = 0
    ),
    GRUPOSULTIMO AS (
        SELECT T1.CONSECUTIVO CONSECUTIVOINI, T2.CONSECUTIVO CONSECUTIVOFIN, T1.CODEMPLEADO CODEMPLEADOINI, T2.CODEMPLEADO CODEMPLEADOFIN
        FROM ULTIMO T2
        INNER JOIN DATOS T1 ON T1.CONSECUTIVO = (T2.CONSECUTIVO - RESIDUO + 1)
        WHERE RESIDUO > 0
    )
SELECT * FROM GRUPOS UNION SELECT * FROM GRUPOSULTIMO";
                    // cnBD is opened before the reader is built, and the finally block closes it
                    // only when it is still open.
                    cnBD.Open();
                    using (IDataReader dr = Motor.CrearDataReader(dcConsultaBase))
                    {
                        while (dr.Read())
                        {
                            // Columns are read by position, matching the column order of GRUPOS
                            // and GRUPOSULTIMO.
                            lstRangos.Add(new LiquidacionRango_M()
                            {
                                CONSECUTIVOINI = dr.GetDecimal(0),
                                CONSECUTIVOFIN = dr.GetDecimal(1),
                                CODEMPLEADOINI = dr.GetDecimal(2),
                                CODEMPLEADOFIN = dr.GetDecimal(3),
                            });
                        }
                    }
                }
            }
            catch { throw; }
            finally { if (cnBD.State.Equals(ConnectionState.Open)) cnBD.Close(); }
            return lstRangos;
        }

        /// <summary>
        /// Parses a comma-separated list into command parameters named lista0, lista1… and returns
        /// their SQL names joined by ", " for use inside IN (...). Quoted items become string
        /// parameters, with '' standing for one quote. Other items must parse as invariant
        /// decimals. "10, 'A''B', -3.5" gives three parameters: 10, A'B and -3.5. A null or empty
        /// list, a trailing comma or an unterminated quote throws ArgumentException.
        /// </summary>
        private string ParametrosLista(IDbCommand dc, string lista)
        {
            List<string> nombres = new List<string>();
            string texto = lista ?? string.Empty;
            int pos = 0;
            while (true)
            {
                while (pos < texto.Length && char.IsWhiteSpace(texto[pos])) pos++;
                // Names come from the count of items parsed so far, so they are unique within one
                // call.
                string nombre = "lista" + nombres.Count;
                if (pos < texto.Length && texto[pos] == '\'')
                {
                    StringBuilder sb = new StringBuilder();
                    pos++;
                    while (true)
                    {
                        // Reaching the end of the text inside a quote means the item was never
                        // closed.
                        if (pos >= texto.Length) throw new ArgumentException("lista");
                        if (texto[pos] == '\'')
                        {
                            // A doubled quote inside a quoted item adds one literal quote and
                            // scanning goes on.
                            if (pos + 1 < texto.Length && texto[pos + 1] == '\'') { sb.Append('\''); pos += 2; continue; }
                            pos++;
                            break;
                        }
                        sb.Append(texto[pos++]);
                    }
                    nombres.Add(Motor.CrearParam(dc, nombre, sb.ToString()));
                }
                else
                {
                    // An unquoted item runs up to the next comma or to the end of the text. Only a
                    // sign and a decimal point are allowed, so "1,000" is read as two items and
                    // "1e3" is rejected.
                    int fin = texto.IndexOf(',', pos);
                    if (fin < 0) fin = texto.Length;
                    decimal numero;
                    if (!decimal.TryParse(texto.Substring(pos, fin - pos).Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out numero))
                        throw new ArgumentException("lista");
                    nombres.Add(Motor.CrearParam(dc, nombre, numero));
                    pos = fin;
                }
                while (pos < texto.Length && char.IsWhiteSpace(texto[pos])) pos++;
                if (pos >= texto.Length) break;
                // After an item, only whitespace and a comma may follow. Text such as 'a' b is
                // rejected here.
                if (texto[pos] != ',') throw new ArgumentException("lista");
                pos++;
            }
            return string.Join(", ", nombres);
        }

        /// <summary>
        /// Returns the valoractual of the most recent pension increase row for the employee, from
        /// January 1 of FechaIni's year up to FechaFin. Negative results are turned into 0.
        /// </summary>
        public decimal AumentoMesada(DateTime FechaIni, DateTime FechaFin)
        {
            decimal aumento;
            aumento = new decimal();

            DataTable dtAM = new DataTable();
            using (dcAumentoMesada = Motor.CrearCommand(cnBD))
            {
                dcAumentoMesada.CommandText = "Select am.valoractual, am.Fecha, am.Periodo, am.Año,am.acciontipo,p.escompartida,p.fechaefectividad from AumentoMesada_TPP am inner join pensionado_tpp p on p.codempleado = am.codempleado and p.numvinculacion = am.numvinculacion where am.CodEmpleado="
                                                + Motor.CrearParam(dcAumentoMesada, "CodEmpleado") + " and am.NumVinculacion=" + Motor.CrearParam(dcAumentoMesada, "NumVinculacion")
                                                + " and (Fecha  >=" + Motor.CrearParam(dcAumentoMesada, "FechaIni", DbType.Date) + " and Fecha  <=" + Motor.CrearParam(dcAumentoMesada, "FechaFin", DbType.Date) + " )";

                Motor.ValorParam(dcAumentoMesada, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcAumentoMesada, "NumVinculacion", dNumVinculacion);
                // The lower bound is moved to January 1. A FechaIni in June still picks up
                // increases dated earlier that year.
                Motor.ValorParam(dcAumentoMesada, "FechaIni", new DateTime(FechaIni.Year, 1, 1));
                Motor.ValorParam(dcAumentoMesada, "FechaFin", FechaFin);
            }


            // cnBD is opened here, and the finally block closes it after the rows are loaded.
            cnBD.Open();
            try
            {
                dtAM = Motor.CargarDatos(dcAumentoMesada);

                // Rows are grouped by shared flag and effective date. The query joins to a single
                // pensionado per row, so normally there is one group.
                var groups = dtAM.AsEnumerable().GroupBy(row => new
                {
                    EsCompartida = row.Field<string>("escompartida"),
                    FechaEfectividad = row.Field<DateTime?>("fechaefectividad")
                });

                // Each group overwrites aumento, so the last group enumerated decides the value.
                foreach (var group in groups)
                {
                    // For a shared pension already in effect at FechaIni, the latest 'R' row is
                    // used. Otherwise the latest 'I' row is used. A null FechaEfectividad makes
                    // the comparison false and leads to the 'I' branch. Both searches look at the
                    // whole table, not only the group.
                    if (group.Key.EsCompartida == "S" && FechaIni >= group.Key.FechaEfectividad)
                    {
                        // OrderByDescending on Fecha followed by FirstOrDefault picks the row with
                        // the latest date. If none matches, aumento is reset to zero.
                        var maxDate = dtAM.AsEnumerable()
                           .Where(row => row.Field<string>("acciontipo") == "R")
                           .OrderByDescending(row => row.Field<DateTime>("Fecha"))
                           .FirstOrDefault();

                        if (maxDate != null)
                            aumento = maxDate.Field<decimal>("valoractual");
                        else
                            aumento = new decimal();
                    }
                    else
                    {
                        var maxDate = dtAM.AsEnumerable()
                       .Where(row => row.Field<string>("acciontipo") == "I")
                       .OrderByDescending(row => row.Field<DateTime>("Fecha"))
                       .FirstOrDefault();

                        if (maxDate != null)
                            aumento = maxDate.Field<decimal>("valoractual");
                        else
                            aumento = new decimal();
                    }
                }

                // Any 'C' or 'A' row overrides the result above, and the latest of those rows
                // wins.
                if (dtAM.Select("acciontipo = 'C' or acciontipo = 'A'").Length > 0)
                {
                    List<string> valoresParaIn = new List<string>() { "C", "A" };
                    var maxDate = dtAM.AsEnumerable()
                    .Where(row => valoresParaIn.Contains(row.Field<string>("acciontipo")))
                    .OrderByDescending(row => row.Field<DateTime>("Fecha"))
                    .FirstOrDefault();
                    if (maxDate != null)
                        aumento = maxDate.Field<decimal>("valoractual");
                    else
                        aumento = new decimal();
                }

                dtAM.Dispose();
            }
            finally
            {
                cnBD.Close();
            }

            // A value of −5 comes back as 0.
            decimal aumentoActual = aumento < 0 ? 0 : aumento;
            return aumentoActual;
        }

        /// <summary>
        /// Looks up the SGP and RP concept codes mapped to CodConcepto. Only mappings whose
        /// formulas belong to a formula group of schema Esquemas count. When no row matches, both
        /// ref arguments keep the caller's values. When several rows match, only the first one read
        /// is used.
        /// </summary>
        public void DatosConceptoAreaLiquidacion(string CodConcepto, ref string CodConceptoSGP, ref string CodConceptoRP, decimal Esquemas)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = " SELECT CA.CODCONCEPTOSGP,  CA.CODCONCEPTORP " +
                                 " FROM ConceptoAreaLiquidacion_TCL CA INNER JOIN Formula_TCL F ON (F.CODCONCEPTO = CA.CODCONCEPTOSGP OR F.CODCONCEPTO = CA.CODCONCEPTORP) " +
                                 " INNER JOIN EsquemaFormulaGrupo_TCL EF ON EF.CODFORMULAGRUPO = F.CODFORMULAGRUPO " +
                                 " WHERE CA.CodConcepto = " + Motor.CrearParam(dc, "CodConcepto") + " AND EF.CODESQUEMA = " + Motor.CrearParam(dc, "Esquemas") +
                                 " GROUP BY CA.CODCONCEPTOSGP,  CA.CODCONCEPTORP";

                Motor.ValorParam(dc, "CodConcepto", CodConcepto);
                Motor.ValorParam(dc, "Esquemas", Esquemas);

                cnBD.Open();
                try
                {
                    IDataReader dr = Motor.CrearDataReader(dc);
                    if (dr.Read())
                    {
                        // A null column comes through ToString as an empty string, which
                        // overwrites the caller's value.
                        CodConceptoSGP = dr["CodConceptoSgp"].ToString();
                        CodConceptoRP = dr["CodConceptoRp"].ToString();
                    }
                    dr.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
        }

        /// <summary>
        /// Returns a table named "Listado" holding the date and nómina code of the employee's
        /// latest 'VN' class liquidation row. It runs on a connection of its own, so cnBD is never
        /// touched.
        /// </summary>
        public DataTable FechaUltimaLiquidacion()
        {
            DataSet dsFormula = new DataSet();
            using (IDbConnection cnFormula = Motor.CrearConnection())
            {
                using (IDbCommand dcFormula = Motor.CrearCommand(cnFormula))
                {
                    // SQL Server style providers get TOP 1, while Oracle gets a rownum = 1 filter,
                    // because the two dialects limit rows differently.
                    dcFormula.CommandText = "Select " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "" : " TOP 1 ") +
                        " FECHA, CODNOMINA  from LIQUIDACION_TCL where CodEmpleado=" + Motor.CrearParam(dcFormula, "CodEmpleado") +
                        " and NumVinculacion=" + Motor.CrearParam(dcFormula, "NumVinculacion") + " and ClaseConcepto = 'VN'" + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " AND rownum=1 " : "") + "  ORDER BY FECHA DESC";
                    Motor.ValorParam(dcFormula, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(dcFormula, "NumVinculacion", dNumVinculacion);
                    cnFormula.Open();
                    IDbDataAdapter daFormula = Motor.CrearDataAdapter(dcFormula);
                    Motor.CargarDatos(dsFormula, daFormula, "Listado");
                    dcFormula.Dispose();
                    cnFormula.Close();
                }
            }


            return dsFormula.Tables["Listado"];
        }

        /// <summary>
        /// Permite Obtener las vacaciones que ha tomado un pensionado en un periodo determinado
        /// </summary>
        public DataTable ObtenerVacacionesTomadasFechasV2(DateTime fechaIni, DateTime fechaFin, bool esAnticipado)
        {
            // The finally block closes cnBD only if it was left open. The command is built on that
            // shared connection.
            try
            {
                DataTable dtVacaciones = new DataTable();
                using (IDbCommand dcVacaciones = Motor.CrearCommand(cnBD))
                {
                    // The date test keeps every detail period that overlaps fechaIni–fechaFin,
                    // ends included. A period from the 28th to the 3rd of the next month matches a
                    // month-long range starting on the 1st. Only TIPODISFRUTE 'T' rows count.
                    dcVacaciones.CommandText = "SELECT vd.fechaini, vd.fechafin, vt.fechaliquidacion, vt.estado FROM VacacionesTomadas_TCL vt " +
                        " inner join VacacionesTomadasdet_TCL vd on vt.NUMVINCULACION=vd.NUMVINCULACION AND vt.PROCESO = vd.PROCESO WHERE vd.fechaini <= " + Motor.CrearParam(dcVacaciones, "FechaFin", DbType.DateTime) + " " +
                        "AND vd.fechafin >= " + Motor.CrearParam(dcVacaciones, "FechaIni", DbType.DateTime) + " AND vt.numvinculacion = " + Motor.CrearParam(dcVacaciones, "NumVinculacion") +
                        " AND vd.TIPODISFRUTE = 'T'";

                    // GROUP BY over every selected column drops duplicate rows, and the result is
                    // ordered by period start.
                    dcVacaciones.CommandText += " GROUP BY vd.fechaini, vd.fechafin, vt.fechaliquidacion,vt.estado Order by vd.fechaini";

                    Motor.ValorParam(dcVacaciones, "FechaIni", fechaIni);
                    Motor.ValorParam(dcVacaciones, "FechaFin", fechaFin);
                    Motor.ValorParam(dcVacaciones, "NumVinculacion", dNumVinculacion);
                   
                    dtVacaciones = Motor.CargarDatos(dcVacaciones);
                }

                return dtVacaciones;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (cnBD.State.Equals(ConnectionState.Open)) 
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Returns, as text, the column named by sInformacionCampo from an absence row of the
        /// vinculación that started on or before dFechaFinLiq. An empty sInformacionCampo returns
        /// an empty string without querying, and so does a query with no rows.
        /// </summary>
        public string SecuenciaIncapacidad(string sColeccionConcepto, DateTime dFechaIniLiq, DateTime dFechaFinLiq, string sInformacionCampo)
        {
            //Esta función permitira traer el valor de SECUENCIAAUSENCIA de la consulta dependiendo del parametro informacioncampo
            //Este método será llamado desde el propio concepto y se traera el valor de acuerdo a la cuestion.

            string sInformacionCampoTexto = string.Empty;
            if (!string.IsNullOrEmpty(sInformacionCampo))
            {
                using (IDbCommand dc = Motor.CrearCommand(cnBD))
                {
                    // The computed value replaces FECHAOCURRENCIA in the result: the last day of
                    // the month before the occurrence. An occurrence in mid-March reads as the
                    // last day of February. sInformacionCampo must name a result column, or the
                    // DataRow indexer throws.
                    dc.CommandText = string.Format(@"SELECT SECUENCIAAUSENCIA, ESPRORROGA, {0} FECHAOCURRENCIA,  PRORROGASECUENCIA 
                            FROM AUSENCIA_TSS WHERE NUMVINCULACION = {1} AND FECHAINICIO <= {2}
                            ORDER BY SECUENCIAAUSENCIA DESC", Motor.Sql.Last_day(Motor.Sql.FechaAddMonths("FECHAOCURRENCIA", -1)), Motor.CrearParam(dc, "NumVinculacion", NumVinculacion), Motor.CrearParam(dc, "FechaFin", DbType.DateTime));
                    Motor.ValorParam(dc, "FechaFin", dFechaFinLiq);

                    DataTable dtAuciencia = Motor.CargarDatos(dc);
                    // Rows are walked from the highest sequence down. Each row looks for the row
                    // whose SECUENCIAAUSENCIA equals its own PRORROGASECUENCIA.
                    foreach (DataRow row in dtAuciencia.Rows)
                    {
                        DataRow filaActual = dtAuciencia.AsEnumerable().FirstOrDefault(rr => rr["SECUENCIAAUSENCIA"].ToString() == row["PRORROGASECUENCIA"].ToString());
                        // No such row means this absence is the one reported. A null
                        // PRORROGASECUENCIA reads as an empty string and normally matches nothing.
                        if (filaActual == null)
                        {
                            sInformacionCampoTexto = row[sInformacionCampo].ToString();
                            break;
                        }
                        else if (filaActual["ESPRORROGA"].ToString() != "S" || string.IsNullOrEmpty(filaActual["PRORROGASECUENCIA"].ToString()))
                        {
                            // When the referenced row is not itself an extension, or has no
                            // reference of its own, that row is reported. Say 3 extends 2 and 2
                            // extends 1: row 3 is skipped because 2 is an extension pointing at 1,
                            // and then row 2 reports row 1.
                            sInformacionCampoTexto = filaActual[sInformacionCampo].ToString();
                            break;
                        }
                    }
                }
            }

            return sInformacionCampoTexto;
        }

        /// <summary>
        /// Returns the Origen of the periodic novelty that matches concept, both exact dates and
        /// sequence for the current vinculación, or 0 when none matches. The join to
        /// VINCULACION_TPP only requires the vinculación row to exist.
        /// </summary>
        public decimal NovPeriodicaOrigen(string CodConcepto, DateTime FechaIni, DateTime FechaFin, decimal SecuenciaNovPeriodica)
        {
            using (dcNovPeriodicaValor = Motor.CrearCommand(cnBD))
            {
                dcNovPeriodicaValor.CommandText = "Select np.Origen from NovPeriodica_TCL NP INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=NP.NUMVINCULACION " +
                                                    " where NP.NumVinculacion=" + Motor.CrearParam(dcNovPeriodicaValor, "NumVinculacion") +
                                                    " and NP.CodConcepto=" + Motor.CrearParam(dcNovPeriodicaValor, "CodConcepto") +
                                                    " and NP.FechaIni  =" + Motor.CrearParam(dcNovPeriodicaValor, "FechaIni", DbType.Date) +
                                                    " and NP.FechaFin  = " + Motor.CrearParam(dcNovPeriodicaValor, "FechaFin", DbType.Date) +
                                                    " and NP.secuenciaNovPeriodica = " + Motor.CrearParam(dcNovPeriodicaValor, "SecuenciaNovPeriodica");

                Motor.ValorParam(dcNovPeriodicaValor, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcNovPeriodicaValor, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcNovPeriodicaValor, "FechaIni", FechaIni);
                Motor.ValorParam(dcNovPeriodicaValor, "FechaFin", FechaFin);
                Motor.ValorParam(dcNovPeriodicaValor, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);
                return (decimal)Motor.LeerEscalar(dcNovPeriodicaValor, 0m);
            }
        }

        /// <summary>
        /// Este método carga los pasos de liquidación indicando si cada paso se ignora. Si existen datos retorna el diccionario
        /// de lo contrario retorna null.
        /// </summary>
        /// <returns>Retorna el diccionario con los datos obtenidos o null</returns>
        public Dictionary<decimal, bool> CargarLiquidacionPaso()
        {
            try
            {
                using (var dcLiquidacionPaso = Motor.CrearCommand(cnBD))
                {
                    // Each CODLIQUIDACIONPASO must be unique, since Dictionary.Add throws on a
                    // repeated key. Only an IGNORARPASO of exactly "S" maps to true.
                    dcLiquidacionPaso.CommandText = "SELECT CODLIQUIDACIONPASO, IGNORARPASO FROM LIQUIDACIONPASO_TCL";

                    cnBD.Open();
                    using (var dr = dcLiquidacionPaso.ExecuteReader())
                    {
                        var lstCargaData = new Dictionary<decimal, bool>();
                        while (dr.Read())
                        {
                            lstCargaData.Add(dr.GetDecimal(0), dr.GetString(1) == "S");
                        }

                        return lstCargaData.Count > 0 ? lstCargaData : null;
                    }
                }
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Loads the active condition queries in ORDEN order, keyed by CODLIQUIDACIONCONDICION. A
        /// null ORIGEN is kept as null. The method returns null rather than an empty dictionary
        /// when none are active, and a repeated code makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<decimal, LiquidacionCondicion_M> CargarLiquidacionCondicion()
        {
            try
            {
                using (var dcLiquidacionCondicion = Motor.CrearCommand(cnBD))
                {
                    dcLiquidacionCondicion.CommandText = "SELECT CODLIQUIDACIONCONDICION, CONSULTA, ORIGEN FROM LIQUIDACIONCONDICION_TCL WHERE ACTIVA = 'S' ORDER BY ORDEN";

                    cnBD.Open();
                    using (var dr = dcLiquidacionCondicion.ExecuteReader())
                    {
                        var lstCargaData = new Dictionary<decimal, LiquidacionCondicion_M>();
                        while (dr.Read())
                        {
                            lstCargaData.Add(dr.GetDecimal(0), new LiquidacionCondicion_M { Consulta = dr.GetString(1), Origen = !dr.IsDBNull(2) ? dr.GetString(2) : null });
                        }

                        return lstCargaData.Count > 0 ? lstCargaData : null;
                    }
                }
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        public bool EjecutarLiquidacionCondicion(decimal codConsulta, String consulta, Dictionary<String, Object> parametros)
        {
            IDbCommand dcLiquidacionCondicion;
            // The cache is keyed by code only, so a different query text passed later under the
            // same code is never rebuilt.
            if (!_liquidacionCondicion.ContainsKey(codConsulta))
            {
                dcLiquidacionCondicion = Motor.CrearCommand(cnBD);
                dcLiquidacionCondicion.CommandText = consulta;
                foreach (KeyValuePair<String, Object> item in parametros)
                {
                    if (dcLiquidacionCondicion.CommandText.Contains("@" + item.Key + "@"))
                    {
                        dcLiquidacionCondicion.CommandText = ReemplazarPrimero(dcLiquidacionCondicion.CommandText, "@" + item.Key + "@", Motor.CrearParam(dcLiquidacionCondicion, item.Key));
                        if (dcLiquidacionCondicion.CommandText.Contains("@" + item.Key + "@"))
                        {
                            dcLiquidacionCondicion.CommandText = dcLiquidacionCondicion.CommandText.Replace("@" + item.Key + "@", Motor.NombreParam(item.Key));
                        }
                    }
                }
                _liquidacionCondicion.Add(codConsulta, dcLiquidacionCondicion);
            }
            else
            {
                dcLiquidacionCondicion = _liquidacionCondicion[codConsulta];
            }
            // Values are bound on every call, so later calls must use the same keys that the first
            // call turned into parameters.
            foreach (KeyValuePair<String, Object> item in parametros)
            {
                Motor.ValorParam(dcLiquidacionCondicion, item.Key, item.Value);
            }
            Object rta = Motor.LeerEscalar(dcLiquidacionCondicion);
            return rta != null;
        }
    }
}
