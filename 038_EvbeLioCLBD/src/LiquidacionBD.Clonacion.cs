/*
 * Clones liquidation data for one vinculación from a base nomina into a target nomina, and sums
 * liquidation and novelty values for an employee. ConsultaBaseParaClonacion finds the base nomina,
 * and its result is passed to ClonarLiquidacion. ClonarLiquidacion deletes the target's rows and
 * copies the base rows in one transaction, building its INSERT ... SELECT lists from
 * TraerCamposTabla. The clonation and lookup commands are cached in the shared _liquidacionClonar
 * dictionary and reused on later calls, and every command runs on cnBD through Motor. The sum
 * methods take the employee and vinculación from the dCodEmpleado and dNumVinculacion fields
 * rather than from arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Replaces the target nomina's rows for one vinculación with copies of the base nomina's
        /// rows. It returns true after commit and otherwise rethrows. liquidacionBaseParaClonar
        /// must be non-null because its CodNomina is read for each insert, and
        /// ConsultaBaseParaClonacion returns null when no base qualifies.
        /// </summary>
        public bool ClonarLiquidacion(decimal numVinculacion, string codNomina, decimal codProcesoLiquidacionDet, DateTime fechaIniLiq, DateTime fechaFinLiq, LiquidacionBaseParaClonar_M liquidacionBaseParaClonar)
        {
            try
            {
                // One transaction covers all four deletes and all three inserts, so a failure at
                // any step rolls back the earlier ones and leaves the target nomina as it was.
                Motor.BeginTransaction();

                IDbCommand cmdLiquidacionMensajeBorrar;
                // Each command is built once per key in _liquidacionClonar and reused on later
                // calls. Its parameters are created together with its text, so later calls only
                // assign values. Keys must stay distinct across every command stored in the
                // dictionary, including "BASE" from ConsultaBaseParaClonacion.
                if (!_liquidacionClonar.ContainsKey("LIQUIDACIONMENSAJE_BORRAR"))
                {
                    cmdLiquidacionMensajeBorrar = Motor.CrearCommand(cnBD);
                    cmdLiquidacionMensajeBorrar.CommandText = "DELETE FROM LIQUIDACIONMENSAJE_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(cmdLiquidacionMensajeBorrar, "numVinculacion") + " AND CODNOMINA = " + Motor.CrearParam(cmdLiquidacionMensajeBorrar, "codNomina");
                    _liquidacionClonar.Add("LIQUIDACIONMENSAJE_BORRAR", cmdLiquidacionMensajeBorrar);
                }
                else
                {
                    cmdLiquidacionMensajeBorrar = _liquidacionClonar["LIQUIDACIONMENSAJE_BORRAR"];
                }

                // Values are assigned on every call because the cached command keeps the previous
                // call's values until overwritten.
                Motor.ValorParam(cmdLiquidacionMensajeBorrar, "numVinculacion", numVinculacion);
                Motor.ValorParam(cmdLiquidacionMensajeBorrar, "codNomina", codNomina);

                // Target rows are removed before the copies below are inserted, so cloning into
                // the same nomina twice replaces its data instead of adding a second copy.
                Motor.EjecutarNoQuery(cmdLiquidacionMensajeBorrar);

                IDbCommand cmdLiquidacionBorrar;
                if (!_liquidacionClonar.ContainsKey("LIQUIDACION_BORRAR"))
                {
                    cmdLiquidacionBorrar = Motor.CrearCommand(cnBD);
                    cmdLiquidacionBorrar.CommandText = "DELETE FROM LIQUIDACION_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(cmdLiquidacionBorrar, "numVinculacion") + " AND CODNOMINA = " + Motor.CrearParam(cmdLiquidacionBorrar, "codNomina");
                    _liquidacionClonar.Add("LIQUIDACION_BORRAR", cmdLiquidacionBorrar);
                }
                else
                {
                    cmdLiquidacionBorrar = _liquidacionClonar["LIQUIDACION_BORRAR"];
                }

                Motor.ValorParam(cmdLiquidacionBorrar, "numVinculacion", numVinculacion);
                Motor.ValorParam(cmdLiquidacionBorrar, "codNomina", codNomina);

                Motor.EjecutarNoQuery(cmdLiquidacionBorrar);

                // Unlike the other deletes, this one also filters on codProcesoLiquidacionDet, so
                // process rows of other details under the same nomina stay in place.
                IDbCommand cmdLiquidacionBaseProcesoBorrar;
                if (!_liquidacionClonar.ContainsKey("LIQUIDACIONBASEPROCESO_BORRAR"))
                {
                    cmdLiquidacionBaseProcesoBorrar = Motor.CrearCommand(cnBD);
                    cmdLiquidacionBaseProcesoBorrar.CommandText = "DELETE FROM LIQUIDACIONBASEPROCESO_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(cmdLiquidacionBaseProcesoBorrar, "numVinculacion") +
                        " AND CODNOMINA = " + Motor.CrearParam(cmdLiquidacionBaseProcesoBorrar, "codNomina") + " AND CODPROCESOLIQUIDACIONDET = " + Motor.CrearParam(cmdLiquidacionBaseProcesoBorrar, "codProcesoLiquidacionDet");
                    _liquidacionClonar.Add("LIQUIDACIONBASEPROCESO_BORRAR", cmdLiquidacionBaseProcesoBorrar);
                }
                else
                {
                    cmdLiquidacionBaseProcesoBorrar = _liquidacionClonar["LIQUIDACIONBASEPROCESO_BORRAR"];
                }

                Motor.ValorParam(cmdLiquidacionBaseProcesoBorrar, "numVinculacion", numVinculacion);
                Motor.ValorParam(cmdLiquidacionBaseProcesoBorrar, "codNomina", codNomina);
                Motor.ValorParam(cmdLiquidacionBaseProcesoBorrar, "codProcesoLiquidacionDet", codProcesoLiquidacionDet);

                Motor.EjecutarNoQuery(cmdLiquidacionBaseProcesoBorrar);

                IDbCommand cmdLiquidacionBaseBorrar;
                if (!_liquidacionClonar.ContainsKey("LIQUIDACIONBASE_BORRAR"))
                {
                    cmdLiquidacionBaseBorrar = Motor.CrearCommand(cnBD);
                    cmdLiquidacionBaseBorrar.CommandText = "DELETE FROM LIQUIDACIONBASE_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(cmdLiquidacionBaseBorrar, "numVinculacion") + " AND CODNOMINA = " + Motor.CrearParam(cmdLiquidacionBaseBorrar, "codNomina");
                    _liquidacionClonar.Add("LIQUIDACIONBASE_BORRAR", cmdLiquidacionBaseBorrar);
                }
                else
                {
                    cmdLiquidacionBaseBorrar = _liquidacionClonar["LIQUIDACIONBASE_BORRAR"];
                }

                Motor.ValorParam(cmdLiquidacionBaseBorrar, "numVinculacion", numVinculacion);
                Motor.ValorParam(cmdLiquidacionBaseBorrar, "codNomina", codNomina);

                Motor.EjecutarNoQuery(cmdLiquidacionBaseBorrar);

                // The copy is an INSERT ... SELECT from the same table. The select list holds
                // every column in COLUMN_ID order, so it lines up positionally with the table's
                // columns without naming them in the INSERT.
                IDbCommand cmdLiquidacionBase;
                if (!_liquidacionClonar.ContainsKey("LIQUIDACIONBASE"))
                {
                    cmdLiquidacionBase = Motor.CrearCommand(cnBD);
                    List<string> campos = TraerCamposTabla("LIQUIDACIONBASE_TCL");
                    // Wrapping the list in commas makes each Replace match a whole column name
                    // only. Example: columns NUMVINCULACION, CODNOMINA, FECHAINI give
                    // ",NUMVINCULACION,CODNOMINA,FECHAINI,", which becomes ",NUMVINCULACION,"
                    // followed by the CODNOMINA and FECHAINI parameter markers. A column such as
                    // CODNOMINABASE would not match ",CODNOMINA,".
                    string camposSelect = "," + string.Join(",", campos) + ",";
                    // Each replaced column receives a parameter value in the copy, while every
                    // other column is copied unchanged from the base rows. Each Replace keeps its
                    // trailing comma, so the next pattern still matches an adjacent column.
                    camposSelect = camposSelect.Replace(",CODNOMINA,", "," + Motor.CrearParam(cmdLiquidacionBase, "CODNOMINA") + ",").Replace(",FECHAINI,", "," + Motor.CrearParam(cmdLiquidacionBase, "FECHAINI") + ",").Replace(",FECHAFIN,", "," + Motor.CrearParam(cmdLiquidacionBase, "FECHAFIN") + ",").Replace(",FECHADO,", "," + Motor.CrearParam(cmdLiquidacionBase, "FECHADO") + ",").Replace(",ESTADO,", "," + Motor.CrearParam(cmdLiquidacionBase, "ESTADO") + ",").Replace(",LIQUIDACIONCLONADA,", "," + Motor.CrearParam(cmdLiquidacionBase, "LIQUIDACIONCLONADA") + ",");
                    // Strips only the wrapper commas added above, so the list is valid SQL again.
                    camposSelect = camposSelect.TrimStart(',').TrimEnd(',');
                    // Rows are read from the base nomina through CODNOMINABASE and written under
                    // the target codNomina, which the CODNOMINA column receives through its
                    // parameter.
                    cmdLiquidacionBase.CommandText = "INSERT INTO LIQUIDACIONBASE_TCL SELECT " + camposSelect + " FROM LIQUIDACIONBASE_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(cmdLiquidacionBase, "NUMVINCULACION") + " AND CODNOMINA = " + Motor.CrearParam(cmdLiquidacionBase, "CODNOMINABASE");
                    _liquidacionClonar.Add("LIQUIDACIONBASE", cmdLiquidacionBase);
                }
                else
                {
                    cmdLiquidacionBase = _liquidacionClonar["LIQUIDACIONBASE"];
                }

                Motor.ValorParam(cmdLiquidacionBase, "NUMVINCULACION", numVinculacion);
                Motor.ValorParam(cmdLiquidacionBase, "CODNOMINA", codNomina);
                // Example: with base nomina N1 and target N2, the rows of N1 for this vinculación
                // are copied as rows of N2. They carry the new period dates, the current time in
                // FECHADO, ESTADO "P" and LIQUIDACIONCLONADA "S".
                Motor.ValorParam(cmdLiquidacionBase, "CODNOMINABASE", liquidacionBaseParaClonar.CodNomina);
                Motor.ValorParam(cmdLiquidacionBase, "FECHAINI", fechaIniLiq);
                Motor.ValorParam(cmdLiquidacionBase, "FECHAFIN", fechaFinLiq);
                // DateTime.Now is read on each call, so every clone is stamped with its own
                // execution time.
                Motor.ValorParam(cmdLiquidacionBase, "FECHADO", DateTime.Now);
                Motor.ValorParam(cmdLiquidacionBase, "ESTADO", "P");
                Motor.ValorParam(cmdLiquidacionBase, "LIQUIDACIONCLONADA", "S");

                Motor.EjecutarNoQuery(cmdLiquidacionBase);

                IDbCommand cmdLiquidacionBaseProceso;
                if (!_liquidacionClonar.ContainsKey("LIQUIDACIONBASEPROCESO"))
                {
                    cmdLiquidacionBaseProceso = Motor.CrearCommand(cnBD);
                    List<string> camposBaseProceso = TraerCamposTabla("LIQUIDACIONBASEPROCESO_TCL");
                    string selectBaseProceso = "," + string.Join(",", camposBaseProceso) + ",";
                    // Uses the same column substitution as for LIQUIDACIONBASE_TCL, but only the
                    // nomina and the three dates are substituted. An ESTADO column, if present, is
                    // copied unchanged.
                    selectBaseProceso = selectBaseProceso.Replace(",CODNOMINA,", "," + Motor.CrearParam(cmdLiquidacionBaseProceso, "CODNOMINA") + ",").Replace(",FECHAINI,", "," + Motor.CrearParam(cmdLiquidacionBaseProceso, "FECHAINI") + ",").Replace(",FECHAFIN,", "," + Motor.CrearParam(cmdLiquidacionBaseProceso, "FECHAFIN") + ",").Replace(",FECHADO,", "," + Motor.CrearParam(cmdLiquidacionBaseProceso, "FECHADO") + ",");
                    selectBaseProceso = selectBaseProceso.TrimStart(',').TrimEnd(',');
                    // The source filter includes codProcesoLiquidacionDet, matching the delete
                    // above, so only that detail's process rows are cloned.
                    cmdLiquidacionBaseProceso.CommandText = "INSERT INTO LIQUIDACIONBASEPROCESO_TCL SELECT " + selectBaseProceso + " FROM LIQUIDACIONBASEPROCESO_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(cmdLiquidacionBaseProceso, "numVinculacion") +
                                                            " AND CODNOMINA = " + Motor.CrearParam(cmdLiquidacionBaseProceso, "codNominaBase") + " AND CODPROCESOLIQUIDACIONDET = " + Motor.CrearParam(cmdLiquidacionBaseProceso, "codProcesoLiquidacionDet");
                    _liquidacionClonar.Add("LIQUIDACIONBASEPROCESO", cmdLiquidacionBaseProceso);
                }
                else
                {
                    cmdLiquidacionBaseProceso = _liquidacionClonar["LIQUIDACIONBASEPROCESO"];
                }

                Motor.ValorParam(cmdLiquidacionBaseProceso, "NUMVINCULACION", numVinculacion);
                Motor.ValorParam(cmdLiquidacionBaseProceso, "CODNOMINA", codNomina);
                Motor.ValorParam(cmdLiquidacionBaseProceso, "CODNOMINABASE", liquidacionBaseParaClonar.CodNomina);
                Motor.ValorParam(cmdLiquidacionBaseProceso, "CODPROCESOLIQUIDACIONDET", codProcesoLiquidacionDet);
                Motor.ValorParam(cmdLiquidacionBaseProceso, "FECHAINI", fechaIniLiq);
                Motor.ValorParam(cmdLiquidacionBaseProceso, "FECHAFIN", fechaFinLiq);
                Motor.ValorParam(cmdLiquidacionBaseProceso, "FECHADO", DateTime.Now);

                Motor.EjecutarNoQuery(cmdLiquidacionBaseProceso);

                IDbCommand cmdLiquidacion;
                if (!_liquidacionClonar.ContainsKey("LIQUIDACION"))
                {
                    cmdLiquidacion = Motor.CrearCommand(cnBD);
                    List<string> camposLiquidacion = TraerCamposTabla("LIQUIDACION_TCL");
                    string selectLiquidacion = "," + string.Join(",", camposLiquidacion) + ",";
                    // FECHA and FECHANOMINA both receive fechaFinLiq and FECHAINI receives
                    // fechaIniLiq. Any FECHAFIN column is copied unchanged from the base rows
                    // because it is not substituted here.
                    selectLiquidacion = selectLiquidacion.Replace(",CODNOMINA,", "," + Motor.CrearParam(cmdLiquidacion, "CODNOMINA") + ",").Replace(",FECHA,", "," + Motor.CrearParam(cmdLiquidacion, "FECHA") + ",").Replace(",FECHAINI,", "," + Motor.CrearParam(cmdLiquidacion, "FECHAINI") + ",").Replace(",FECHANOMINA,", "," + Motor.CrearParam(cmdLiquidacion, "FECHANOMINA") + ",").Replace(",ESTADO,", "," + Motor.CrearParam(cmdLiquidacion, "ESTADO") + ",");
                    selectLiquidacion = selectLiquidacion.TrimStart(',').TrimEnd(',');
                    cmdLiquidacion.CommandText = "INSERT INTO LIQUIDACION_TCL SELECT " + selectLiquidacion + " FROM LIQUIDACION_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(cmdLiquidacion, "numVinculacion") +
                                                        " AND CODNOMINA = " + Motor.CrearParam(cmdLiquidacion, "codNominaBase");
                    _liquidacionClonar.Add("LIQUIDACION", cmdLiquidacion);
                }
                else
                {
                    cmdLiquidacion = _liquidacionClonar["LIQUIDACION"];
                }

                Motor.ValorParam(cmdLiquidacion, "NUMVINCULACION", numVinculacion);
                Motor.ValorParam(cmdLiquidacion, "CODNOMINA", codNomina);
                Motor.ValorParam(cmdLiquidacion, "CODNOMINABASE", liquidacionBaseParaClonar.CodNomina);
                Motor.ValorParam(cmdLiquidacion, "FECHA", fechaFinLiq);
                Motor.ValorParam(cmdLiquidacion, "FECHAINI", fechaIniLiq);
                Motor.ValorParam(cmdLiquidacion, "FECHANOMINA", fechaFinLiq);
                Motor.ValorParam(cmdLiquidacion, "ESTADO", "P");

                Motor.EjecutarNoQuery(cmdLiquidacion);

                // The commit happens only after the last insert, so true is returned only when all
                // seven statements succeeded.
                Motor.CommitTransaction();
                return true;
            }
            catch
            {
                // Rolls back only while a transaction is still open. throw; then rethrows the
                // original exception with its stack trace intact.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Finds the base nomina to clone from for a vinculación and returns its NumVinculacion and
        /// CodNomina, or null when none qualifies. Unlike ClonarLiquidacion, it opens and closes
        /// cnBD itself.
        /// </summary>
        public LiquidacionBaseParaClonar_M ConsultaBaseParaClonacion(decimal numVinculacion)
        {
            try
            {
                IDbCommand cmdBasePrestacion;
                if (!_liquidacionClonar.ContainsKey("BASE"))
                {
                    cmdBasePrestacion = Motor.CrearCommand(cnBD);
                    // The inner query keeps process rows with CODPROCESO 1 whose base header has
                    // ESTADO 'H', sorted by CODNOMINA descending. The outer ROWNUM = 1 then takes
                    // the first of them, the highest CODNOMINA. The sort must sit in the subquery
                    // because Oracle assigns ROWNUM before ORDER BY at the same query level.
                    cmdBasePrestacion.CommandText = "SELECT T.NUMVINCULACION, T.CODNOMINA FROM (" +
                        " SELECT LBP.NUMVINCULACION, LBP.CODNOMINA " +
                        " FROM LIQUIDACIONBASEPROCESO_TCL LBP " +
                        " INNER JOIN LIQUIDACIONBASE_TCL LB ON LBP.NUMVINCULACION = LB.NUMVINCULACION AND LBP.CODNOMINA = LB.CODNOMINA " +
                        " WHERE LBP.NUMVINCULACION = " + Motor.CrearParam(cmdBasePrestacion, "numVinculacion") +
                        " AND LBP.CODPROCESO = 1 " +
                        " AND LB.ESTADO = 'H' " +
                        " ORDER BY LBP.CODNOMINA DESC " +
                        " ) T WHERE ROWNUM = 1";

                    _liquidacionClonar.Add("BASE", cmdBasePrestacion);
                }
                else
                {
                    cmdBasePrestacion = _liquidacionClonar["BASE"];
                }

                Motor.ValorParam(cmdBasePrestacion, "numVinculacion", numVinculacion);
                // The connection is opened here and closed in finally, whether or not a row is
                // found.
                cnBD.Open();

                using (IDataReader drBasePrestacion = cmdBasePrestacion.ExecuteReader())
                {
                    if (drBasePrestacion.Read())
                    {
                        LiquidacionBaseParaClonar_M liquidacionBaseParaClonar = new LiquidacionBaseParaClonar_M();

                        liquidacionBaseParaClonar.NumVinculacion    = drBasePrestacion.GetDecimal(0);
                        // CodNomina is read as text. ClonarLiquidacion binds this value as
                        // CODNOMINABASE to select its source rows.
                        liquidacionBaseParaClonar.CodNomina         = drBasePrestacion.GetString(1);
                        return liquidacionBaseParaClonar;
                    }

                    return null;
                }
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Returns the column names of a table in the current Oracle schema in COLUMN_ID order, or
        /// null when the name matches no table. The comparison is exact, so callers pass the
        /// uppercase name the dictionary stores for unquoted identifiers.
        /// </summary>
        public List<string> TraerCamposTabla(string tabla)
        {
            try
            {
                using (IDbCommand cmdLiquidacionBase = Motor.CrearCommand(cnBD))
                {
                    cmdLiquidacionBase.CommandText = "SELECT COLUMN_NAME FROM USER_TAB_COLUMNS WHERE TABLE_NAME = " + Motor.CrearParam(cmdLiquidacionBase, "tabla", tabla) + " ORDER BY COLUMN_ID";
                    cnBD.Open();

                    using (IDataReader drLiquidacionBase = cmdLiquidacionBase.ExecuteReader())
                    {
                        List<string> campos = new List<string>();

                        while (drLiquidacionBase.Read())
                        {
                            campos.Add(drLiquidacionBase.GetString(0));
                        }

                        // Returns null rather than an empty list. In ClonarLiquidacion,
                        // string.Join would then throw ArgumentNullException and the clone would
                        // be rolled back.
                        return campos.Count > 0 ? campos : null;
                    }
                }
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Suma el valor de los tipos de conceptos para un empleado
        /// </summary>
        /// <param name="TipoConcepto">Tipo de Concepto a Sumar</param>
        public decimal SumaTipoConceptoEmpleado(string TipoConcepto, string CodNomina)
        {
            //Declaración de variables
            IDbCommand cmdborrar;

            // Sums ValorSigno() over _tablaLiquidacion rows for one nomina and concept type. The
            // employee comes from the dCodEmpleado field rather than from an argument.
            using (cmdborrar = Motor.CrearCommand(cnBD))
            {
                cmdborrar.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where CodEmpleado =" + Motor.CrearParam(cmdborrar, "CodEmpleado") + " and CodNomina=" + Motor.CrearParam(cmdborrar, "CodNomina") + " and TipoConcepto =" + Motor.CrearParam(cmdborrar, "TipoConcepto");
                Motor.ValorParam(cmdborrar, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(cmdborrar, "CodNomina", CodNomina);
                Motor.ValorParam(cmdborrar, "TipoConcepto", TipoConcepto);
                // decimal.Zero is passed as LeerEscalar's default, and the cast requires the
                // returned value to be a boxed decimal.
                return (decimal)Motor.LeerEscalar(cmdborrar, decimal.Zero);
            }
        }       

        //Valor cargos Ocacionales asociados a la fecha
        public decimal ValorCargoFechaOcasional(string InEstado, DateTime FechaIni, DateTime FechaFin, bool bVacsIndep, string CodConcepto, string CodAliasNumero)
        {
            //Declaración de variables
            IDbCommand cmdNovOcacional;
            // Sums occasional-novelty VALOR for the vinculación in dNumVinculacion, with
            // FECHALIQUIDACION between FechaIni and FechaFin inclusive, class 'VN' and the given
            // concept. Only novelties whose cargo at the occurrence date is listed under alias
            // CodAliasNumero count.
            using (cmdNovOcacional = Motor.CrearCommand(cnBD))
            {
                // InEstado is placed in the IN list as written, so it must already be a
                // comma-separated list of SQL literals such as "'A','B'". The correlated subquery
                // takes the latest FECHAINI among TIPOREG 1 or 2 rows whose range covers
                // FECHAOCURRENCIA, with a null FECHAFIN counting as open-ended. The cargo checked
                // is CODENCARGO when set, else CODCARGOEMPRESA.
                cmdNovOcacional.CommandText = "SELECT SUM(NO.VALOR)" +
                    "\r\n                    FROM  NOVOCASIONAL_TCL NO" +
                    "\r\n                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = NO.NUMVINCULACION" +
                    "\r\n                    LEFT JOIN VACACIONESTOMADAS_TCL VT ON VT.NUMVINCULACION = NO.NUMVINCULACION AND NO.ORIGEN = 3 AND VT.PROCESO = NO.DETORIGEN" +
                    "\r\n                    WHERE NO.NUMVINCULACION = " + Motor.CrearParam(cmdNovOcacional, "NumVinculacion") +
                    "\r\n                    AND NO.FECHALIQUIDACION BETWEEN " + Motor.CrearParam(cmdNovOcacional, "FechaIni", DbType.Date) + " AND " + Motor.CrearParam(cmdNovOcacional, "FechaFin", DbType.Date) +
                    "\r\n                    AND NO.ESTADO IN(" + InEstado + ")" +
                    "\r\n                    AND NO.CODCONCEPTO = " + Motor.CrearParam(cmdNovOcacional, "CodConcepto") +
                    "\r\n                    AND NO.CLASECONCEPTO = 'VN'" +
                    "\r\n                    AND VD.FECHAINI IS NOT NULL" +
                    "\r\n                    AND VD.TIPOREG IN (1, 2)" +
                    "\r\n                    AND VD.FECHAINI = (SELECT MAX(V2.FECHAINI) FROM VINCULACIONDET_TPP V2" +
                    "\r\n                        WHERE V2.NUMVINCULACION = VD.NUMVINCULACION" +
                    "\r\n                        AND V2.FECHAINI IS NOT NULL" +
                    "\r\n                        AND V2.TIPOREG IN (1, 2)" +
                    "\r\n                        AND V2.FECHAINI <= NO.FECHAOCURRENCIA" +
                    "\r\n                        AND (V2.FECHAFIN >= NO.FECHAOCURRENCIA OR V2.FECHAFIN IS NULL)" +
                    "\r\n                    )" +
                    "\r\n                    AND CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO =" + Motor.CrearParam(cmdNovOcacional, "CodAliasNumero") + ")";

                // VT matches only novelties with ORIGEN 3 whose DETORIGEN equals a vacation
                // PROCESO, and other novelties get null VT columns. With bVacsIndep, unmatched
                // novelties and matches with DESLIGAR 'S' are summed. Without it, rows whose
                // DESLIGAR is null, which includes unmatched ones, or 'N' are summed.
                if (bVacsIndep)
                    cmdNovOcacional.CommandText += "AND (VT.PROCESO IS NULL OR (VT.PROCESO IS NOT NULL AND VT.DESLIGAR IS NOT NULL AND VT.DESLIGAR = 'S'))";
                else
                    cmdNovOcacional.CommandText += "AND (VT.DESLIGAR IS NULL OR VT.DESLIGAR = 'N')";

                Motor.ValorParam(cmdNovOcacional, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(cmdNovOcacional, "FechaIni", FechaIni);
                Motor.ValorParam(cmdNovOcacional, "FechaFin", FechaFin);
                Motor.ValorParam(cmdNovOcacional, "CodAliasNumero", CodAliasNumero);
                Motor.ValorParam(cmdNovOcacional, "CodConcepto", CodConcepto);


                // The scalar goes through ToString and decimal.Parse, so the default 0 yields 0
                // and the parse follows the current culture.
                decimal SumaOcacional = decimal.Parse(Motor.LeerEscalar(cmdNovOcacional, 0).ToString());

                return SumaOcacional;
            }

        }

        /// <summary>
        /// Suma  Emolumentos con fecha de nomina y concepto a sumar y condicion adicional a la composicion del salario
        /// </summary>
        /// <param name="TipoConcepto">Tipo de Concepto a Sumar</param>
        public decimal SumaEmolumentosFechaNominaEmpleado(string TipoConcepto, string ClaseConcepto, DateTime FechaIni, DateTime FechaFin, string CondAdicional, string Nomina)
        {
            //Declaración de variables
            IDbCommand cmdSalarioEmp;
            decimal SumEmolumentos = 0;

            using (cmdSalarioEmp = Motor.CrearCommand(cnBD))
            {
                // Sums rows in state 'H' for the employee in dCodEmpleado, joined to
                // Vinculacion_TPP on both vinculación and employee, so only rows whose vinculación
                // belongs to that employee count.
                cmdSalarioEmp.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " L, Vinculacion_TPP v where v.Numvinculacion = L.NumVinculacion And v.CodEmpleado = L.Codempleado and l.Estado = 'H' And v.CodEmpleado=" + Motor.CrearParam(cmdSalarioEmp, "CodEmpleado");
                cmdSalarioEmp.CommandText += " and L.TipoConcepto=" + Motor.CrearParam(cmdSalarioEmp, "TipoConcepto");

                // The ClaseConcepto filter and its value below use the same test, so the parameter
                // exists only when the filter does. A null or empty ClaseConcepto includes every
                // class.
                if (!string.IsNullOrEmpty(ClaseConcepto))
                    cmdSalarioEmp.CommandText += " and L.ClaseConcepto=" + Motor.CrearParam(cmdSalarioEmp, "ClaseConcepto");

                // Nomina is a prefix because the bound value is Nomina + "%": Nomina "AB" matches
                // AB, AB01 and ABX. The date range is inclusive on both ends.
                cmdSalarioEmp.CommandText += " and L.CodNomina like " + Motor.CrearParam(cmdSalarioEmp, "CodNominaLike") + " and l.Fecha between " + Motor.CrearParam(cmdSalarioEmp, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(cmdSalarioEmp, "FechaFin", DbType.Date);
                // CondAdicional is a raw SQL condition over Concepto_TCL columns inside an EXISTS,
                // and only an empty string skips it.
                if (CondAdicional != "")
                    cmdSalarioEmp.CommandText += " and exists (Select * from Concepto_TCL where L.CodConcepto = Concepto_TCL.CodConcepto and " + CondAdicional + ")";

                Motor.ValorParam(cmdSalarioEmp, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(cmdSalarioEmp, "TipoConcepto", TipoConcepto);

                if (!string.IsNullOrEmpty(ClaseConcepto))
                    Motor.ValorParam(cmdSalarioEmp, "ClaseConcepto", ClaseConcepto);

                Motor.ValorParam(cmdSalarioEmp, "CodNominaLike", Nomina + "%");
                Motor.ValorParam(cmdSalarioEmp, "FechaIni", FechaIni);
                Motor.ValorParam(cmdSalarioEmp, "FechaFin", FechaFin);

                SumEmolumentos = (decimal)Motor.LeerEscalar(cmdSalarioEmp, decimal.Zero);

                return SumEmolumentos;
            }
        }

        /// <summary>
        /// Suma los valores de los conceptos de una colección para una vinculación entre fechas
        /// </summary>
        public decimal SumaFechaNominaEmpleadoGrupoConceptoProm(DateTime FechaIni, DateTime FechaFin, decimal NumVinculacion, string CodColeccion)
        {

            //Declaración de variables
            IDbCommand cmdSalarioEmp;
            decimal SumaFechasGrupo = 0;


            using (cmdSalarioEmp = Motor.CrearCommand(cnBD))
            {
                // Sums ValorSigno() for the employee in dCodEmpleado, restricted to one
                // vinculación, to concepts in collection CodColeccion and to Fecha between the
                // dates inclusive. Unlike SumaEmolumentosFechaNominaEmpleado, it has no Estado or
                // nomina filter.
                cmdSalarioEmp.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " L, Vinculacion_TPP v where v.Numvinculacion = L.NumVinculacion And v.CodEmpleado = L.Codempleado And v.CodEmpleado=" + Motor.CrearParam(cmdSalarioEmp, "CodEmpleado");
                cmdSalarioEmp.CommandText += " and l.numvinculacion= " + Motor.CrearParam(cmdSalarioEmp, "NumVinculacion");
                cmdSalarioEmp.CommandText += " and L.CodConcepto in (Select CodConcepto from ColeccionConcepto_TCL where CodColeccion = " + Motor.CrearParam(cmdSalarioEmp, "CodColeccion") + ") ";

                cmdSalarioEmp.CommandText += " and Fecha between " + Motor.CrearParam(cmdSalarioEmp, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(cmdSalarioEmp, "FechaFin", DbType.Date);

                Motor.ValorParam(cmdSalarioEmp, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(cmdSalarioEmp, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(cmdSalarioEmp, "CodColeccion", CodColeccion);
                Motor.ValorParam(cmdSalarioEmp, "FechaIni", FechaIni);
                Motor.ValorParam(cmdSalarioEmp, "FechaFin", FechaFin);

                SumaFechasGrupo = (decimal)Motor.LeerEscalar(cmdSalarioEmp, decimal.Zero);

                return SumaFechasGrupo;

            }
        }

        /// <summary>
        /// Replaces only the first occurrence of buscar, using the culture-sensitive
        /// string.IndexOf(string). Example: texto "a,b,a", buscar "a" and reemplazo "x" give
        /// "x,b,a". When buscar is absent, texto is returned unchanged. An empty buscar matches at
        /// position 0, so reemplazo is prepended.
        /// </summary>
        internal static string ReemplazarPrimero(string texto, string buscar, string reemplazo)
        {
            int posicion = texto.IndexOf(buscar);
            if (posicion < 0)
                return texto;

            return texto.Substring(0, posicion) + reemplazo + texto.Substring(posicion + buscar.Length);
        }
    }
}
