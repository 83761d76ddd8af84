/*
 * Reads payroll novelty data for one vinculación from the database: salary readjustments,
 * occasional and periodic novelties, scheme variables, function definitions and vacation periods.
 * Most loaders build a command on the class's shared connection cnBD, take the vinculación from
 * the dNumVinculacion field and the concept group from sFormulacionCodConceptoGrupo, bind the date
 * range as named parameters, and have Motor.CargarDatos fill a named table in dsLiquidacion or
 * TablaVacacionesTomar, so those fields must be set before the calls. State filters (Estado,
 * InEstado) are pasted straight into SQL IN lists, so callers pass already-quoted lists such as
 * "'R'". A few methods open their own connection and return a fresh DataTable, a scalar or a flag
 * instead of touching shared state.
 */
using System;
using System.Collections;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Objeto para agrupar el manejo de los datos de Liquidación
    /// </summary>
    /// 
    public partial class LiquidacionBD : BaseBD
    {
        /// <summary>
        /// Permite cargar los datos de la función
        /// </summary>
        /// <param name="CodFuncion"></param>
        /// <param name="CadenaInvocar"></param>
        /// <param name="ValorDefecto"></param>
        /// <param name="TipoCampo"></param>
        public void FuncionCargar(string CodFuncion, ref string CadenaInvocar, ref string ValorDefecto, ref string TipoCampo)
        {
            // Holds the not-found message so the exception is raised only after the finally block
            // has closed the connection.
            string Error = "";

            using (dcFuncionCargar = Motor.CrearCommand(cnBD))
            {
                // CrearParam returns the placeholder text for the query and registers the
                // parameter; its value is bound by name on the next line.
                dcFuncionCargar.CommandText = "Select CadenaInvocar,ValorDefecto,TipoCampo from Funcion_TCL where CodFuncion=" + Motor.CrearParam(dcFuncionCargar, "CodFuncion");
                Motor.ValorParam(dcFuncionCargar, "CodFuncion", CodFuncion);
            }

            // The reader needs an open connection; the finally block closes it even when the read
            // or a cast throws.
            cnBD.Open();
            try
            {
                //si encuentra pone el campo en no calculado
                IDataReader dr = Motor.CrearDataReader(dcFuncionCargar);
                // Only the first matching row is read; any further rows for the same CodFuncion
                // are ignored.
                if (dr.Read())
                {
                    // CadenaInvocar and TipoCampo are cast without a null check, so a NULL in
                    // either column throws InvalidCastException; only ValorDefecto is guarded.
                    CadenaInvocar = (string)dr["CadenaInvocar"];
                    TipoCampo = (string)dr["TipoCampo"];
                    // Reset so that a value passed in by the caller through ref does not survive
                    // when the column is NULL.
                    ValorDefecto = "";
                    if (dr["ValorDefecto"] != DBNull.Value) ValorDefecto = (string)dr["ValorDefecto"];
                }
                else
                    Error = "Funcion " + CodFuncion + " no ha sido definida";
                dr.Close(); dr.Dispose();
            }
            finally
            {
                cnBD.Close();
            }
            // Example: if CodFuncion "F1" has no row, this throws "Funcion F1 no ha sido definida"
            // and the ref arguments keep the caller's values.
            if (Error != "")
                throw new ApplicationException(Error);
        }

        /// <summary>
        /// Insert-or-replace: Hashtable.Add throws on a duplicate key, so an existing key is
        /// removed first and the last value written wins, which CargarVariables relies on for its
        /// ordering.
        /// </summary>
        private void TablaAgregar(Hashtable Tabla, string Clave, decimal Valor)
        {
            if (Tabla.Contains(Clave)) Tabla.Remove(Clave);
            Tabla.Add(Clave, Valor);
        }


        /// <summary>
        /// Carga los salarios por reajuste saláriales
        /// </summary>
        /// <param name="Estado"></param>
        public void CargarNovReajuste(string Estado, DateTime FechaIni, DateTime FechaFin)
        {

            using (dcCargarNovReajuste = Motor.CrearCommand(cnBD))
            {
                // Estado is inserted as an IN list, rows are filtered by liquidation date, and
                // only concept classes RJ and RI are kept.
                dcCargarNovReajuste.CommandText =
                    "Select NO.CodConcepto,NO.ClaseConcepto,NO.FechaOcurrencia,Valor,TipoConcepto,PrioridadDescuento,Ajustable,PuedeCambiarTipo from Concepto_TCL C,NovOcasional_TCL NO where C.CodConcepto=NO.CodConcepto and NumVinculacion=" + Motor.CrearParam(dcCargarNovReajuste, "NumVinculacion") +
                    " and FechaLiquidacion between " + Motor.CrearParam(dcCargarNovReajuste, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(dcCargarNovReajuste, "FechaFin", DbType.Date) +
                    " and Estado in (" + Estado + ") and NO.ClaseConcepto in ('RJ','RI')";
                Motor.ValorParam(dcCargarNovReajuste, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarNovReajuste, "FechaIni", FechaIni);
                Motor.ValorParam(dcCargarNovReajuste, "FechaFin", FechaFin);
            }
            // The result lands in the shared NovReajuste table, the same table
            // CargarNovReajusteRetro fills.
            Motor.CargarDatos(dsLiquidacion.Tables["NovReajuste"], dcCargarNovReajuste);
        }

        /// <summary>
        /// Runs on its own connection rather than cnBD and returns the concept codes belonging to
        /// the collection COLECCION; the result table name is only a label inside the local
        /// DataSet.
        /// </summary>
        public DataTable CargarConceptoaExcluirIng(string COLECCION)
        {
            DataSet ds = new DataSet();
            IDbDataAdapter da;

            using (IDbConnection cnBD1 = Motor.CrearConnection())
            {
                using (IDbCommand dcSel = Motor.CrearCommand(cnBD1))
                {
                    // The collection code is quoted as a literal by Motor.Sql.Cadena instead of
                    // being bound as a parameter.
                    dcSel.CommandText = " SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION=" + Motor.Sql.Cadena(COLECCION);                               

                    cnBD1.Open();
                    da = Motor.CrearDataAdapter(dcSel);
                    Motor.CargarDatos(ds, da, "ColeccionConceptosFoneca");

                    dcSel.Dispose();
                    cnBD1.Close();
                }
            }
            // The table comes from a DataSet local to this call, so it is independent of
            // dsLiquidacion.
            return ds.Tables["ColeccionConceptosFoneca"];
        }

        /// <summary>
        /// Devuelve las vinculaciones que aparecen en un módulo
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        /// <returns></returns>
        public DataTable VinculacionesListado(decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin)
        {

            DataSet ds = new DataSet();
            IDbDataAdapter da;

            // This local cnBD hides the class field, so the query runs on a separate connection
            // and leaves the shared one untouched.
            using (IDbConnection cnBD = Motor.CrearConnection())

            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // For each vinculación of the employee, joins the detail row with the latest
                // FechaIni among rows that are not TipoReg 4 and start on or before FechaFin, and
                // that are still open at FechaIni, or whose retirement liquidation date is on or
                // after FechaIni, or that retired before FechaIni but have a liquidation row in
                // _tablaLiquidacion inside the period with a process other than 10. TOP 1 is added
                // for SqlClient and ROWNUM=1 for OracleClient, so the EXISTS probe stops at one
                // row on either provider.
                dcSel.CommandText = $@"Select V.NumVinculacion NumVinculacion, V.RetiroFechaLiq retirofecha, V.FechaIngresoEmpresa FechaIngresoEmpresa, v.codempleado CodEmpleado from Vinculacion_TPP V,VinculacionDet_TPP VD
                     where V.NumVinculacion = VD.NumVinculacion
                     and VD.FechaIni is not null 
                     and VD.FechaIni=(Select Max(FechaIni) from VinculacionDet_TPP VD2
                                      where V.NumVinculacion = VD2.NumVinculacion
                                            and VD2.TipoReg!=4 and VD2.FechaIni<={Motor.Sql.Fecha(FechaFin)}
                                            and ( (VD2.FechaFin is null or VD2.FechaFin>={Motor.Sql.Fecha(FechaIni)} OR (V.RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHALIQ >= { Motor.Sql.Fecha(FechaIni)})) OR (V.RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHALIQ < {Motor.Sql.Fecha(FechaIni)} AND EXISTS(SELECT { (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.SqlClient ? " TOP 1 " : string.Empty) } 1 FROM { _tablaLiquidacion } L WHERE L.CODEMPLEADO=VD2.CODEMPLEADO AND L.NUMVINCULACION=VD2.NUMVINCULACION AND L.CODPROCESO != 10 AND L.FECHALIQUIDACION BETWEEN {Motor.Sql.Fecha(FechaIni)} AND { Motor.Sql.Fecha(FechaFin) }{ (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient ? $" AND ROWNUM=1 " : string.Empty) }))" + " )" + $@"
                                      )   and V.CodEmpleado ={Motor.Sql.Numero(CodEmpleado)}";
                // Appended after the WHERE text so rows come out grouped by vinculación and then
                // by company entry date.
                dcSel.CommandText += " order by VD.NumVinculacion, V.FechaIngresoEmpresa";
                cnBD.Open();
                da = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(ds, da, "VinculacionListadoPromedio");
                dcSel.Dispose();
                cnBD.Close();
            }

            return ds.Tables["VinculacionListadoPromedio"];
        }

        /// <summary>
        /// Carga los salarios por reajustes retroactivos
        /// </summary>
        /// <param name="Estado"></param>
        public void CargarNovReajusteRetro(string Estado, DateTime FechaIni, DateTime FechaFin)
        {
            // Unlike CargarNovReajuste, this filters by occurrence date instead of liquidation
            // date, and Estado is bound as a single parameter value, so the caller passes one
            // unquoted state rather than a list.
            using (dcCargarNovReajuste2 = Motor.CrearCommand(cnBD))
            {
                dcCargarNovReajuste2.CommandText =
                    "Select NO.CodConcepto,NO.ClaseConcepto,NO.FechaOcurrencia,Valor,TipoConcepto,PrioridadDescuento,Ajustable,PuedeCambiarTipo from Concepto_TCL C,NovOcasional_TCL NO where C.CodConcepto=NO.CodConcepto and NumVinculacion=" + Motor.CrearParam(dcCargarNovReajuste2, "NumVinculacion") +
                    " and FECHAOCURRENCIA between " + Motor.CrearParam(dcCargarNovReajuste2, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(dcCargarNovReajuste2, "FechaFin", DbType.Date) +
                    " and Estado=" + Motor.CrearParam(dcCargarNovReajuste2, "Estado") + " and NO.ClaseConcepto in ('RJ','RI')";
                Motor.ValorParam(dcCargarNovReajuste2, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarNovReajuste2, "FechaIni", FechaIni);
                Motor.ValorParam(dcCargarNovReajuste2, "FechaFin", FechaFin);
                Motor.ValorParam(dcCargarNovReajuste2, "Estado", Estado);
            }
            // Fills the same NovReajuste table as CargarNovReajuste.
            Motor.CargarDatos(dsLiquidacion.Tables["NovReajuste"], dcCargarNovReajuste2);
        }
        /// <summary>
        /// Suma el total de novedades periodicas suspendidas por embargos cambios de posición
        /// </summary>
        /// <returns></returns>
        /// 
        public decimal ValorNovPeriodicaSuspendida(decimal dNumVinculacion)
        {
            // Adds up accumulated values of suspended periodic novelties (NULL counted as 0) while
            // the vinculación has a suspended embargo; the liquidation rows are limited to its
            // highest CodNomina. All three tables are matched only by the vinculación number,
            // which is written into the text as a literal.
            string strSql = "select " +
                "  sum(case when NP.ValorAcumulado is null then 0 else NP.ValorAcumulado end) valacum " +
                "from " +
                "  NOVPERIODICA_TCL NP, Embargo_TCL EMB," + _tablaLiquidacion + @" LQ
    where " +
                "    NP.origen = '2' " + //Sólo se tienen en cuenta los procesos de cambio de posición
                "    and NP.NumVinculacion =" + dNumVinculacion.ToString() +
                "    and EMB.NumVinculacion =" + dNumVinculacion.ToString() +
                "    and LQ.NumVinculacion =" + dNumVinculacion.ToString() +
                "    and EMB.Estado = 'S' " +
                "    and NP.Estado = 'S' " +
                "    and LQ.CodNomina = (select max(codnomina) from " + _tablaLiquidacion + @" where numvinculacion =" + dNumVinculacion.ToString() + ")";
            decimal dValor = Convert.ToDecimal(Motor.LeerEscalar(strSql, 0));
            return dValor;
        }

        /// <summary>
        /// Carga los conceptos de Novedad Ocasional en un dataset
        /// </summary>
        /// <param name="InEstado"></param>
        public void CargarNovOcasional(string InEstado, DateTime FechaIni, DateTime FechaFin, bool bVacsIndep, bool EsReliquidacion = false)
        {

            // Sums occasional novelties per concept of the current concept group, and also per
            // creation date when EsLimNDRecalc is set. That flag is tested again before GROUP BY
            // so the selected and grouped columns stay in step.
            using (dcCargarNovOcasional = Motor.CrearCommand(cnBD))
            {
                dcCargarNovOcasional.CommandText = "SELECT NO.CODCONCEPTO,";

                if (EsLimNDRecalc)
                    dcCargarNovOcasional.CommandText += "NO.FECHACREACION,";

                // BASICOXNOVEDAD multiplies each novelty value by the basic salary in force on its
                // occurrence date, using BASICOENCARGO when positive; GRADOHORAXNOVEDAD multiplies
                // it by the HORAEXTRAXGRADO variable for the grade, or by 0 when none matches.
                // Example: values 2 and 3 with salaries 1000 and 1200 give VALOR 5 and
                // BASICOXNOVEDAD 2*1000 + 3*1200 = 5600.
                dcCargarNovOcasional.CommandText += @"SUM(NO.VALOR) VALOR
                    , SUM(CASE WHEN VD.BASICOENCARGO IS NOT NULL AND VD.BASICOENCARGO > 0 THEN VD.BASICOENCARGO ELSE VD.BASICO END * NO.VALOR) BASICOXNOVEDAD
                    , SUM(CASE WHEN VE.VALOR IS NOT NULL THEN VE.VALOR ELSE 0 END * NO.VALOR) GRADOHORAXNOVEDAD
                    FROM  NOVOCASIONAL_TCL NO
                    INNER JOIN CONCEPTOGRUPODET_TCL CG ON NO.CODCONCEPTO = CG.CODCONCEPTO
                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = NO.NUMVINCULACION
                    LEFT JOIN VACACIONESTOMADAS_TCL VT ON VT.NUMVINCULACION = NO.NUMVINCULACION AND NO.ORIGEN = 3 AND VT.PROCESO = NO.DETORIGEN
                    LEFT JOIN (
                        SELECT AN.CODENTRADA GRADO, VE.CODESQUEMA, MAX(VE.VALOR) VALOR
                        FROM VARIABLEESQUEMA_TCL VE
                        INNER JOIN ALIASNUMERODET_TH AN ON AN.CODSALIDA = VE.CODVARIABLE
                        WHERE AN.CODALIASNUMERO = 'HORAEXTRAXGRADO'
                        AND VE.FECHAINI <= " + Motor.CrearParam(dcCargarNovOcasional, "FechaFin", DbType.Date) + @"
                        AND (VE.FECHAFIN >= " + Motor.NombreParam("FechaFin") + @" OR VE.FECHAFIN IS NULL)
                        GROUP BY AN.CODENTRADA, VE.CODESQUEMA
                    ) VE
                        ON VE.GRADO = CASE WHEN VD.GRADOENCARGO IS NOT NULL THEN VD.GRADOENCARGO ELSE VD.GRADO END
                        AND (VE.CODESQUEMA = VD.CODESQUEMA OR VE.CODESQUEMA IS NULL)
                    WHERE NO.NUMVINCULACION = " + Motor.CrearParam(dcCargarNovOcasional, "NumVinculacion") + @"
                    AND CG.CODCONCEPTOGRUPO = " + Motor.CrearParam(dcCargarNovOcasional, "CodConceptoGrupo") + @"
                    AND NO.FECHALIQUIDACION BETWEEN " + Motor.CrearParam(dcCargarNovOcasional, "FechaIni", DbType.Date) + @" AND " + Motor.NombreParam("FechaFin") + @"
                    AND NO.ESTADO IN(" + InEstado + @")
                    AND NO.CLASECONCEPTO = 'VN'
                    AND VD.FECHAINI IS NOT NULL
                    AND VD.TIPOREG IN (1, 2)
                    AND VD.FECHAINI = (SELECT MAX(V2.FECHAINI) FROM VINCULACIONDET_TPP V2
                        WHERE V2.NUMVINCULACION = VD.NUMVINCULACION
                        AND V2.FECHAINI IS NOT NULL
                        AND V2.TIPOREG IN (1, 2)
                        AND V2.FECHAINI <= NO.FECHAOCURRENCIA
                        AND (V2.FECHAFIN >= NO.FECHAOCURRENCIA OR V2.FECHAFIN IS NULL)
                    )";
                // Vacation rows join only for novelties of ORIGEN 3. With bVacsIndep, novelties
                // are kept if they have no vacation or a vacation marked DESLIGAR 'S'; otherwise
                // novelties tied to a DESLIGAR 'S' vacation are left out.
                if (bVacsIndep)

                    dcCargarNovOcasional.CommandText += "AND (VT.PROCESO IS NULL OR (VT.PROCESO IS NOT NULL AND VT.DESLIGAR IS NOT NULL AND VT.DESLIGAR = 'S'))";
                else
                    dcCargarNovOcasional.CommandText += "AND (VT.DESLIGAR IS NULL OR VT.DESLIGAR = 'N')";
                dcCargarNovOcasional.CommandText += "GROUP BY NO.CODCONCEPTO";

                if (EsLimNDRecalc)
                    dcCargarNovOcasional.CommandText += ",NO.FECHACREACION";

                // Parameters are bound after the whole text is built, and CodConceptoGrupo comes
                // from the sFormulacionCodConceptoGrupo field.
                Motor.ValorParam(dcCargarNovOcasional, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarNovOcasional, "CodConceptoGrupo", sFormulacionCodConceptoGrupo);
                Motor.ValorParam(dcCargarNovOcasional, "FechaIni", FechaIni);
                Motor.ValorParam(dcCargarNovOcasional, "FechaFin", FechaFin);
                Motor.CargarDatos(dsLiquidacion.Tables["NovOcasional"], dcCargarNovOcasional);
            }
        }

        /// <summary>
        /// Carga los conceptos periodicos en un dataset
        /// </summary>
        /// <param name="InEstado"></param>
        public void CargarNovPeriodica(string InEstado, DateTime FechaIni, DateTime FechaFin, bool bVacsIndep, DateTime? fechaFinalValidar = default(DateTime?), DataTable fechasVacacionesAnticipadas = null)
        {
            // DateTime.MinValue is treated like null, so either value switches off the deduction
            // end-date filter below.
            if (fechaFinalValidar == DateTime.MinValue) fechaFinalValidar = null;
            using (dcCargarNovPeriodica = Motor.CrearCommand(cnBD))
            {
                // Selects periodic novelties whose span overlaps the period: they start on or
                // before FechaFin and end on or after FechaIni, or have no end. Example: for a
                // period of days 1 to 30, a novelty running from day 25 to day 40 is loaded.
                dcCargarNovPeriodica.CommandText = $@"
                SELECT
                        NP.CODCONCEPTO,
                        NP.VALOR,
                        NP.FECHAINI,
                        NP.FECHAFIN,
                        NP.VALORTOTAL,
                        NP.VALORACUMULADO,
                        NP.ESTADO,
                        NP.FECHARADICACION, 
                        C.DESCUENTOLIBRANZATIPO,
                        NP.SECUENCIANOVPERIODICA
                FROM NOVPERIODICA_TCL NP
                INNER JOIN CONCEPTOGRUPODET_TCL CG ON CG.CODCONCEPTO = NP.CODCONCEPTO
                INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = NP.CODCONCEPTO
                LEFT JOIN VACACIONESTOMADAS_TCL VT ON VT.NUMVINCULACION = NP.NUMVINCULACION AND
                                                        NP.ORIGEN = 3 AND
                                                        VT.PROCESO = NP.DETORIGEN
                WHERE NP.NUMVINCULACION = {Motor.CrearParam(dcCargarNovPeriodica, "NumVinculacion")}
                        AND CG.CODCONCEPTOGRUPO = {Motor.CrearParam(dcCargarNovPeriodica, "CodConceptoGrupo")}
                        AND NP.FECHAINI <= {Motor.CrearParam(dcCargarNovPeriodica, "FechaFin", DbType.Date)}
                        AND (NP.FECHAFIN >= {Motor.CrearParam(dcCargarNovPeriodica, "FechaIni", DbType.Date)} OR NP.FECHAFIN IS NULL)
                        AND NP.ESTADO IN ({InEstado})
                        AND (C.FUNCIONNOVEDAD IN ('N') OR C.FUNCIONNOVEDAD IS NULL)";
                // The vacation filter works as in CargarNovOcasional; VT joins only for novelties
                // of ORIGEN 3.
                if (bVacsIndep)
                {
                    dcCargarNovPeriodica.CommandText += $@"
                              AND (VT.PROCESO IS NULL OR (VT.PROCESO IS NOT NULL AND VT.DESLIGAR IS NOT NULL AND VT.DESLIGAR = 'S'))";
                }
                else
                {
                    dcCargarNovPeriodica.CommandText += $@"
                              AND (VT.DESLIGAR IS NULL OR VT.DESLIGAR = 'N')";
                }

                // Deduction concepts (TIPOCONCEPTO 'D') are kept only if they are open-ended or
                // end strictly after fechaFinalValidar; other concept types pass unchanged.
                if (fechaFinalValidar != null)
                {
                    dcCargarNovPeriodica.CommandText += $@"
                        AND (C.TIPOCONCEPTO <> 'D' OR (NP.FECHAFIN IS NULL OR NP.FECHAFIN > { Motor.Sql.Fecha(fechaFinalValidar.Value) }))";
                }

                // Adds one ANDed condition per row of fechasVacacionesAnticipadas, so a
                // vacation-linked novelty survives only if its vacation lies entirely outside
                // every FECHAINI to FECHA range. Both columns are cast straight to DateTime, so a
                // NULL there throws.
                if (fechasVacacionesAnticipadas != null && fechasVacacionesAnticipadas.Rows.Count > 0)
                {
                    for (int i = 0; i < fechasVacacionesAnticipadas.Rows.Count; i++)
                    {
                        DataRow drAnt = fechasVacacionesAnticipadas.Rows[i];
                        dcCargarNovPeriodica.CommandText += $@"
                            AND (VT.PROCESO IS NULL OR (VT.PROCESO IS NOT NULL AND (VT.FECHAINI > { Motor.Sql.Fecha((DateTime)drAnt["FECHA"]) } OR VT.FECHAFIN < { Motor.Sql.Fecha((DateTime)drAnt["FECHAINI"]) })))";
                    }
                }

                Motor.ValorParam(dcCargarNovPeriodica, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarNovPeriodica, "CodConceptoGrupo", sFormulacionCodConceptoGrupo);
                Motor.ValorParam(dcCargarNovPeriodica, "FechaIni", FechaIni);
                Motor.ValorParam(dcCargarNovPeriodica, "FechaFin", FechaFin);
                // Fills the shared NovPeriodica table that the CodEsquema overload also fills.
                Motor.CargarDatos(dsLiquidacion.Tables["NovPeriodica"], dcCargarNovPeriodica);
            }
        }

        /// <summary>
        /// Carga los conceptos de Novedad Ocasional en un mismo esquema en un dataset
        /// </summary>
        /// <param name="InEstado"></param>
        public void CargarNovOcasional(string InEstado, DateTime FechaIni, DateTime FechaFin, decimal CodEsquema)
        {
            // Variant by scheme: loads occasional novelties whose concept has a formula with
            // TipoRetAct R or L in one of the scheme's formula groups, with no concept-group or
            // vacation filter.
            using (dcCargarNovOcasional2 = Motor.CrearCommand(cnBD))
            {
                // The two zero columns keep the same column set as the other overload, which fills
                // the same NovOcasional table.
                dcCargarNovOcasional2.CommandText =
                    "Select NO.CodConcepto, sum(Valor) Valor, " + 
                    Motor.Sql.ConvNumber("0") + " BASICOXNOVEDAD, " + 
                    Motor.Sql.ConvNumber("0") + " GRADOHORAXNOVEDAD " + 
                    "from NovOcasional_TCL NO " +
                    "where Exists(Select * from Formula_TCL F,EsquemaFormulaGrupo_TCL EFG Where F.CodFormulaGrupo = EFG.CodFormulaGrupo and NO.CodConcepto = F.CodConcepto and EFG.CodEsquema = " +
                    Motor.CrearParam(dcCargarNovOcasional2, "CodEsquema") + " and F.TipoRetAct in('R', 'L')) " +
                    " and NO.NumVinculacion=" + Motor.CrearParam(dcCargarNovOcasional2, "NumVinculacion") +
                    " and NO.FechaLiquidacion between " + Motor.CrearParam(dcCargarNovOcasional2, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(dcCargarNovOcasional2, "FechaFin", DbType.Date) +
                    " and NO.Estado in(" + InEstado + ") and NO.ClaseConcepto='VN'"
                    + " group by NO.CodConcepto";
                Motor.ValorParam(dcCargarNovOcasional2, "CodEsquema", CodEsquema);
                Motor.ValorParam(dcCargarNovOcasional2, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarNovOcasional2, "FechaIni", FechaIni);
                Motor.ValorParam(dcCargarNovOcasional2, "FechaFin", FechaFin);
                Motor.CargarDatos(dsLiquidacion.Tables["NovOcasional"], dcCargarNovOcasional2);
            }
        }

        /// <summary>
        /// Carga los conceptos periodicos de un mismo esquema en un dataset
        /// </summary>
        /// <param name="InEstado"></param>
        public void CargarNovPeriodica(string InEstado, DateTime FechaIni, DateTime FechaFin, decimal CodEsquema)
        {
            // Variant by scheme for periodic novelties: same overlap and FuncionNovedad rules, but
            // without ESTADO, DESCUENTOLIBRANZATIPO, SECUENCIANOVPERIODICA and the vacation
            // filters.
            using (dcCargarNovPeriodica2 = Motor.CrearCommand(cnBD))
            {
                dcCargarNovPeriodica2.CommandText =
                    "SELECT np.CodConcepto, np.Valor, np.FechaIni, np.FechaFin, np.ValorTotal, np.ValorAcumulado, np.FechaRadicacion FROM NovPeriodica_TCL np, Concepto_TCL c " +
                    "WHERE c.CodConcepto = np.CodConcepto AND EXISTS (  SELECT 'X' FROM Formula_TCL F, EsquemaFormulaGrupo_TCL EFG  WHERE F.CodFormulaGrupo = EFG.CodFormulaGrupo  " +
                    "AND NP.CodConcepto = F.CodConcepto  AND EFG.CodEsquema = " + Motor.CrearParam(dcCargarNovPeriodica2, "CodEsquema") +
                    "  AND F.TipoRetAct in('R', 'L') ) AND np.NumVinculacion = " + Motor.CrearParam(dcCargarNovPeriodica2, "NumVinculacion") +
                    " AND np.FechaIni <=" + Motor.CrearParam(dcCargarNovPeriodica2, "FechaFin", DbType.Date) + " AND (np.FechaFin >=" + Motor.CrearParam(dcCargarNovPeriodica2, "FechaIni", DbType.Date) +
                    " OR np.FechaFin IS null) AND np.Estado in (" + InEstado + ") AND (c.FuncionNovedad IN ('N') OR c.FuncionNovedad IS null)";
                Motor.ValorParam(dcCargarNovPeriodica2, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarNovPeriodica2, "CodEsquema", CodEsquema);
                Motor.ValorParam(dcCargarNovPeriodica2, "FechaIni", FechaIni);
                Motor.ValorParam(dcCargarNovPeriodica2, "FechaFin", FechaFin);
                Motor.CargarDatos(dsLiquidacion.Tables["NovPeriodica"], dcCargarNovPeriodica2);
            }
        }

        /// <summary>
        /// Carga los datos de las variables en una tabla hash, en donde la clave es el código de la variable
        /// </summary>
        /// <returns></returns>
        public void CargarVariables(Hashtable Tabla, DateTime Fecha, decimal CodEsquema)
        {
            IDataReader dr;

            using (dcCargarVariables = Motor.CrearCommand(cnBD))
            {
                // Loads the variables in force on Fecha for the scheme and those with no scheme.
                // Ordering by CodEsquema with NULL as 0 puts the general rows first, so for
                // positive scheme codes TablaAgregar lets the scheme values overwrite them.
                // Example: VAR1 general 10 and scheme 12 leaves 12 in the table.
                dcCargarVariables.CommandText =
                    "Select CodVariable,Valor from VariableEsquema_TCL where FechaIni " +
                    " <=" + Motor.CrearParam(dcCargarVariables, "Fecha", DbType.Date) + " and (FechaFin " +
                    " >=" + Motor.NombreParam("Fecha") + " or FechaFin is null) and (CodEsquema=" + Motor.CrearParam(dcCargarVariables, "CodEsquema") + " or CodEsquema is null)" +
                    " order by " + Motor.Sql.SiNulo("CodEsquema", "0");
                Motor.ValorParam(dcCargarVariables, "CodEsquema", CodEsquema);
                Motor.ValorParam(dcCargarVariables, "Fecha", Fecha);
            }

            cnBD.Open();
            try
            {
                dr = Motor.CrearDataReader(dcCargarVariables);
                while (dr.Read())
                {
                    // Keys are upper-cased, so lookups must use upper-case codes; a NULL Valor
                    // makes GetDecimal throw.
                    TablaAgregar(Tabla, dr.GetString(0).ToUpper(), dr.GetDecimal(1));
                }
                dr.Close(); dr.Dispose();
            }
            finally
            {
                cnBD.Close();
            }
        }


        /// <summary>
        /// Revisa si un concepto se encuentra registrado en la liquidacion det
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <param name="codNomina"></param>
        /// <param name="fecha"></param>
        /// <param name="codConcepto"></param>
        /// <returns></returns>
        public bool ValidacionConceptoLiquidacionDet(decimal numVinculacion, string codNomina, DateTime fecha, string codConcepto)
        {
            // Returns false when the concept already has a row for that vinculación, payroll and
            // date, and true when it does not.
            string indicador = string.Empty;

            using (System.Data.IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = $@"SELECT 'X' FROM LIQUIDACIONDET_TCL WHERE NUMVINCULACION = {numVinculacion} AND CODCONCEPTO = {Motor.Sql.Cadena(codConcepto)} AND FECHA = {Motor.Sql.Fecha(fecha)} AND CODNOMINA = {Motor.Sql.Cadena(codNomina)}";
                // The single space passed with the command is the fallback value; any result other
                // than "X" counts as not found.
                indicador = Motor.LeerEscalar(dcSel, " ").ToString();
                if (indicador == "X")
                    return false;
                else
                    return true;

            }
        }


        /// <summary>
        /// Loads the vacation periods of type T that overlap the range into TablaVacacionesTomar.
        /// Estado is pasted as a literal, so its default "'R'" carries its own quotes.
        /// </summary>
        public void CargarVacacionesTomarDiasEfectivamenteLaborados(DateTime FechaIni, DateTime FechaFin, bool bVacsIndep, string Estado = "'R'")
        {
            using (dcSelVacacionesTomar = Motor.CrearCommand(cnBD))
            {
                dcSelVacacionesTomar.CommandText = $@"
                    SELECT  VTD.FECHAINI,
                            VTD.FECHAFIN
                    FROM VACACIONESTOMADAS_TCL VT,
                    VACACIONESTOMADASDET_TCL VTD
                    WHERE   VT.NUMVINCULACION = VTD.NUMVINCULACION
                            AND VT.PROCESO = VTD.PROCESO
                            AND TIPODISFRUTE = 'T'
                            AND VT.ESTADO= {Estado}
                            AND VT.NUMVINCULACION = {Motor.CrearParam(dcSelVacacionesTomar, "NumVinculacion")}
							AND VTD.FECHAINI <= {Motor.CrearParam(dcSelVacacionesTomar, "FechaFin")}
							AND VTD.FECHAFIN >= {Motor.CrearParam(dcSelVacacionesTomar, "FechaIni")}";
                // Here VT is always present, so bVacsIndep picks only DESLIGAR 'S' vacations, and
                // otherwise only those not marked 'S'.
                if (bVacsIndep)
                {
                    dcSelVacacionesTomar.CommandText += $@"
							AND (VT.DESLIGAR IS NOT NULL AND VT.DESLIGAR = 'S')";
                }
                else
                {
                    dcSelVacacionesTomar.CommandText += $@"
							AND (VT.DESLIGAR IS NULL OR VT.DESLIGAR = 'N')";
                }
                Motor.ValorParam(dcSelVacacionesTomar, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSelVacacionesTomar, "FechaIni", FechaIni);
                Motor.ValorParam(dcSelVacacionesTomar, "FechaFin", FechaFin);
                // The date parameters are created without DbType.Date, unlike the other loaders.
                Motor.CargarDatos(TablaVacacionesTomar, dcSelVacacionesTomar);

            }
        }
    }
}
