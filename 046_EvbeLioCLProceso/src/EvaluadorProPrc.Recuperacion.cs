/*
 * Evaluates payroll and pension liquidation functions for the vinculación loaded in this
 * evaluator, returning decimals read from in-memory liquidation tables or from `bdLiq` queries.
 * Most functions memoize their result in `CacheFunciones` under a key made from the function name
 * and its arguments, so a repeated call in the same evaluation returns the stored value and skips
 * any side effects. `PensionValorRecuperacionConcepto` and `PensionValorRecuperacionNeto` both
 * route into `PensionValorRecuperacion`, which prorates historical monthly values over the months
 * between a confirmed retirement and its liquidation. Several sums and the group average compute
 * only when `dNumVinculacion` equals the last `Numvinculacion` in `LastOne`. Other members reload
 * vinculación state for reprocessing, count non-working days between vacation periods, and map
 * clone parameters to the current liquidation dates.
 */
namespace EvbeLio.CL.Proceso
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EvbeLio.CL.BD;
    using EvbeLio.CL.Modelo;
    using EvbeLio.PE.Modelo;
    using EvbeLio.PP.Modelo;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;

    public partial class EvaluadorProPrc : BasePrc
    {
        /// <summary>
        /// Returns the VALOR of the first GALBEDEX novelty whose CODFACTOR matches `codFactor`, or
        /// 0 when the list is null, nothing matches, or an attached embargo rules it out; a null
        /// VALOR also yields 0.
        /// </summary>
        private decimal NovPeriodicaGALBEDEXFactor(string codFactor)
        {
            // A cache hit returns before `_codNovedadGALBEDEX` is assigned, so that field is only
            // set by the first call for a factor.
            string keyCache = "NovPeriodicaGALBEDEXFactor(" + codFactor + ")";
            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }

            decimal resultado = 0;
            if (_novedadGALBEDEXLista != null && _novedadGALBEDEXLista.Exists(x => x.Novedad.CODFACTOR == codFactor))
            {
                var novedad = _novedadGALBEDEXLista.FirstOrDefault(x => x.Novedad.CODFACTOR == codFactor);
                // This flag is true only for a novelty with an embargo whose TIPOVALOR is "F", or
                // whose pension CODTIPOPRESTACION, formatted as a whole number, is in the comma
                // list TipoPrestacionNovEmbNoRetro. Example: list "3,7" and prestación 7 gives
                // "7", which matches.
                bool prestacionEmb = novedad.Embargo != null && (novedad.Novedad.TIPOVALOR == "F" || _infoGeneralPensionados.TipoPrestacionNovEmbNoRetro.Split(',').Contains(this._pensionLiquidacion.Pension.CODTIPOPRESTACION.ToString("#0")));
                // Flagged novelties give 0 when the liquidation ends before the frequency starts;
                // any embargoed novelty also gives 0 when the liquidation ends before
                // FECHAEMBARGO.
                if (prestacionEmb && (dtFechaFinLiq < dtFechaIniFrec)) resultado = 0;
                else if (novedad.Embargo != null
                    && (dtFechaFinLiq < novedad.Embargo.FECHAEMBARGO)) resultado = 0;
                else
                {
                    resultado = novedad.Novedad.VALOR.GetValueOrDefault();
                    // The novelty code is recorded only when its value is actually taken.
                    _codNovedadGALBEDEX = novedad.Novedad.CODNOVPERIODICA;
                }
            }

            CacheFunciones.Add(keyCache, resultado);
            return resultado;
        }

        /// <summary>
        /// Returns 1 only under the pension schema for a pensioner of type 2 who is 18 or older at
        /// `dtFechaIniLiq` and whose parentesco is listed; otherwise 0. The key has no arguments,
        /// so the first result holds for the rest of the evaluation.
        /// </summary>
        private decimal RequiereEscolaridad()
        {
            string keyCache = "RequiereEscolaridad()";
            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }

            decimal resultado = 0;
            if (_infoGeneralPensionados.EsEsquemaPensionados)
            {
                int edad = 0;
                int meses = 0;
                int dias = 0;
                // Only the whole-year part (`edad`) is used below; months and days are filled but
                // not consulted.
                Fecha.DiferenciaAMD(_pensionLiquidacion.Empleado.FECHANACIMIENTO, dtFechaIniLiq, ref edad, ref meses, ref dias);
                // A null CODPARENTESCO becomes 0 and is formatted as "0" before it is compared
                // with the comma-split entries of ParentescosRequiereEscolaridad.
                if (_pensionLiquidacion.Pensionado.CODPENSIONADOTIPO == 2
                    && edad >= 18
                    && ((decimal)this._pensionLiquidacion.Pensionado.CODPARENTESCO.GetValueOrDefault()).ToString("#0").In(this._infoGeneralPensionados.ParentescosRequiereEscolaridad.Split(',')))
                {
                    resultado = 1;
                }
            }

            CacheFunciones.Add(keyCache, resultado);
            return resultado;
        }

        private decimal PensionValorRecuperacionConcepto()
        {
            // The key includes `sCodConcepto` because the non-net computation reads that concept's
            // monthly values; its prefix differs from the net key, so the two variants never share
            // an entry.
            string keyCache = "PensionValorRecuperacion(" + sCodConcepto + ")";
            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }

            decimal resultado = PensionValorRecuperacion(false, 0);
            CacheFunciones.Add(keyCache, resultado);
            return resultado;
        }

        /// <summary>
        /// Cached per concept and mode. An invalid mode throws inside `PensionValorRecuperacion`
        /// before `CacheFunciones.Add`, so nothing is stored for it.
        /// </summary>
        public decimal PensionValorRecuperacionNeto(int modo)
        {
            string keyCache = string.Format("PensionValorRecuperacionNeto({0},{1})", sCodConcepto, modo);
            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }

            decimal resultado = PensionValorRecuperacion(true, modo);
            CacheFunciones.Add(keyCache, resultado);
            return resultado;
        }

        /// <summary>
        /// Outside the pension schema, or when the retirement conditions fail, returns 0. Otherwise
        /// it adds, for each month from the retirement month up to the month before the liquidation
        /// month, the month's historical value prorated by the calendar days covered over the DIASS
        /// days.
        /// </summary>
        private decimal PensionValorRecuperacion(bool aplicarANeto, int modo)
        {
            decimal resultado = 0;
            if (_infoGeneralPensionados.EsEsquemaPensionados)
            {
                if (aplicarANeto)
                {
                    int[] modosValidos = { 1, 2, 3 };
                    // Mode is validated only for the net variant; the concept variant passes 0,
                    // which is never checked.
                    if (!modosValidos.Contains(modo)) throw new ApplicationException(string.Format("El modo {0} no es válido para la función PensionValorRecuperacion. Modos válidos (1: Incluir conceptos. 2: Excluir conceptos. 3: Incluir descuentos.", modo));
                }

                var data = _pensionLiquidacion.Vinculacion;
                bool aplicaRecuperacion = false;
                // LIQPEN_CAURETREC is read as a comma list of decimal cause codes, defaulting to
                // "0"; every entry must parse as a decimal or `decimal.Parse` throws.
                List<decimal> causasRetiroRecuperacion = Motor.LeerConfiguracion2EF("LIQPEN_CAURETREC", "0").Split(',').Select(x => decimal.Parse(x)).ToList();
                // All conditions must hold: both dates present, retirement confirmed with "S", a
                // cause code present and listed, and the retirement date earlier than its
                // liquidation date and in a different calendar month.
                if (data.RETIROFECHA.HasValue && data.RETIROFECHALIQ.HasValue &&
                    data.RETIROCONFIRMADO == "S" && data.CODCAUSARETIRO.HasValue &&
                    data.RETIROFECHA.Value < data.RETIROFECHALIQ.Value && data.RETIROFECHA.Value.Month != data.RETIROFECHALIQ.Value.Month
                    && causasRetiroRecuperacion.Contains(data.CODCAUSARETIRO.Value)
                )
                    aplicaRecuperacion = true;

                if (!aplicaRecuperacion) return 0;

                // The range runs from the first day of the retirement month to the first day of
                // the month before the liquidation month, inclusive. Example: retirement on the
                // 15th of March and liquidation on the 10th of June gives March, April and May.
                DateTime meses_hasta = new DateTime(data.RETIROFECHALIQ.Value.Year, data.RETIROFECHALIQ.Value.Month, 1).AddMonths(-1);
                DateTime meses_desde = new DateTime(data.RETIROFECHA.Value.Year, data.RETIROFECHA.Value.Month, 1);
                for (DateTime mes = meses_desde; mes <= meses_hasta; mes = mes.AddMonths(1))
                {
                    decimal valor, dias_habiles, dias_calculos;
                    if (aplicarANeto)
                    {
                        // Campo alias según el modo:
                        //   Modo 1: Incluir conceptos. Conceptos a incluir asociados al campo alias: LIQPEN_VALREC_CONINC.
                        //   Modo 2: Excluir conceptos. Conceptos a excluir asociados al campo alias: LIQPEN_VALREC_CONEXC.
                        //   Modo 3: Incluir descuentos. Tipos descuentos a incluir asociados al campo alias: LIQPEN_VALREC_DESINC.
                        string CampoAliasNumero = modo == 1 ? "LIQPEN_VALREC_CONINC" : modo == 2 ? "LIQPEN_VALREC_CONEXC" : modo == 3 ? "LIQPEN_VALREC_DESINC" : "";
                        // The net value comes from historical ("H") data, with the selected mode
                        // and its alias field.
                        valor = bdLiq.ValorMesNeto(mes.Year, mes.Month, "H", modo, CampoAliasNumero);
                    }
                    else
                    {
                        valor = bdLiq.ValorMes(this.sCodConcepto, mes.Year, mes.Month, "H");
                    }
                    // The DIASS value for the same month is the denominator of the proration.
                    dias_habiles = bdLiq.ValorMes("DIASS", mes.Year, mes.Month, "H");
                    // Only the retirement month starts at the retirement day; later months start
                    // on day 1. Every period ends on the last day of its month.
                    DateTime _fechaDesdeValRec = mes > this._pensionLiquidacion.Vinculacion.RETIROFECHA.Value ? mes : this._pensionLiquidacion.Vinculacion.RETIROFECHA.Value;
                    DateTime _fechaHastaValRec = new DateTime(_fechaDesdeValRec.Year, _fechaDesdeValRec.Month, DateTime.DaysInMonth(_fechaDesdeValRec.Year, _fechaDesdeValRec.Month));
                    dias_calculos = Fecha.DiferenciaDias(_fechaDesdeValRec, _fechaHastaValRec);
                    // Months with no counted days or zero DIASS are skipped, which also avoids
                    // dividing by zero. Example: value 3000, DIASS 30 and 15 counted days add
                    // 1500.
                    if (dias_calculos > 0 && dias_habiles > 0)
                        resultado += valor * dias_calculos / dias_habiles;
                }
                // A positive total also sets `_claseConceptoPensionado` to "RI"; cached callers
                // return without repeating this.
                if (resultado > 0) this._claseConceptoPensionado = "RI";
            }
            return resultado;
        }

        #region BORRADO Y REPROCESO
        /// <summary>
        /// Reloads the vinculación state needed before deleting or reprocessing: the employee code,
        /// the vinculación row, the entry dates and the latest liquidation date, which becomes both
        /// `dtFechaNomina` and `dtFechaFinLiq`.
        /// </summary>
        public void BorradoyActualizacionVerificarVacacionesDerecho(decimal NumVinculacion, string CodNomina)
        {
            InstanciarObjetos();
            this.dCodEmpleado = bdLiq.ObtenerCodEmpleado(NumVinculacion);
            this.dNumVinculacion = NumVinculacion;
            bdLiq.NumVinculacion = NumVinculacion;
            bdLiq.CargarVinculacion(1, false);
            // Takes the first loaded row, so `CargarVinculacion` must have returned at least one;
            // an empty table throws here.
            this.drVinculacion = (LiquidacionDs.VinculacionRow)(bdLiq.TablaVinculacion.Rows[0]);

            bdLiq.FechaIngreso = this.drVinculacion.FechaIngresoEmpresa;
            bdLiq.CodEmpleado = this.drVinculacion.CodEmpleado;
            this.dtFechaIngreso = this.drVinculacion.FechaIngresoEmpresa;
            this.dtFechaIngresoNomina = this.drVinculacion.FechaIngresoNomina;

            // When there is no previous liquidation, both dates stay at the default `DateTime`.
            dtFechaNomina = new DateTime();
            string estadoPeriodo = "";
            DataTable LastLiq = bdLiq.FechaUltimaLiquidacion();
            if (LastLiq.Rows.Count > 0)
            {
                dtFechaNomina = (DateTime)LastLiq.Rows[0][0];
                estadoPeriodo = (string)LastLiq.Rows[0][1];
            }
            dtFechaFinLiq = dtFechaNomina;
            sCodNomina = CodNomina;
        }
        #endregion

        /// <summary>
        /// Walks the vacation rows in the order returned and measures each gap from the end of the
        /// previous vacation to the start of the next. When `dia31` is true, the result is the
        /// count of 31st days in the last gap that has non-working days. Otherwise it accumulates
        /// non-working days minus 31st days, and a qualifying reset can zero the whole total.
        /// </summary>
        private decimal VacacionesDiasNoHabilEntrePeriodos(bool dia31)
        {
            DateTime fechaIniLocal = new DateTime(); DateTime fechaFinLocal = new DateTime();
            DateTime fechaInicialTmp, fechaFinalTmp = new DateTime(); decimal diasNoHabiles = 0;
            int CodCalendario = (int)bdLiq.CodCalendarioVinculacion();
            int daysIn31 = 0;
            // The query window is widened by five days on each side, so vacations touching the
            // edges of the liquidation are included.
            var fechasTomadas = bdLiq.ObtenerVacacionesTomadasFechasV2(dtFechaIniLiq.AddDays(-5), dtFechaFinLiq.AddDays(5), this.Configuracion.esAnticipado);
            if (fechasTomadas.Rows.Count.Equals(0))
            {
                return 0;
            }
            else
            {
                using (UtilHGBD u = new UtilHGBD(this.Motor))
                {
                    bool primeraVacaFechas = true;
                    foreach (DataRow drow in fechasTomadas.Rows)
                    {
                        if (primeraVacaFechas)
                        {
                            // The first row only seeds the gap start: the later of its fechafin
                            // and the lower bound, which is the first of the liquidation month
                            // when anticipated, or `dtFechaIniLiq` otherwise.
                            fechaIniLocal = Convert.ToDateTime(drow["fechafin"]) > (this.Configuracion.esAnticipado ? new DateTime(this.dtFechaIniLiq.Year, this.dtFechaIniLiq.Month, 1) : this.dtFechaIniLiq) ? Convert.ToDateTime(drow["fechafin"]) : (this.Configuracion.esAnticipado ? new DateTime(this.dtFechaIniLiq.Year, this.dtFechaIniLiq.Month, 1) : this.dtFechaIniLiq);
                            fechaFinLocal = Convert.ToDateTime(drow["fechafin"]);
                        }
                        else
                        {
                            // The gap end is this row's fechaini, capped at `dtFechaFinLiq`.
                            fechaInicialTmp = Convert.ToDateTime(drow["fechaini"]) < this.dtFechaFinLiq ? Convert.ToDateTime(drow["fechaini"]) : this.dtFechaFinLiq;
                            fechaFinalTmp = Convert.ToDateTime(drow["fechaini"]);

                            if (dia31)
                            {
                                // Assignment rather than addition, so each qualifying gap replaces
                                // the value left by earlier ones.
                                if (u.DiasNoHabiles(CodCalendario, fechaIniLocal, fechaInicialTmp) > 0) diasNoHabiles = u.CantidadDia(CodCalendario, fechaIniLocal, fechaInicialTmp, 31, false);
                            }
                            else
                            {
                                diasNoHabiles += u.DiasNoHabiles(CodCalendario, fechaIniLocal, fechaInicialTmp);
                                daysIn31 = u.CantidadDia(CodCalendario, fechaIniLocal, fechaInicialTmp, 31, false);
                                diasNoHabiles -= daysIn31;
                                // Clears the running total, including earlier gaps, when either
                                // edge date is non-working, when the total exceeds the gap length,
                                // or, when anticipated, when this row's FechaLiquidacion lies
                                // outside the current frequency.
                                if (u.EsNoHabil(CodCalendario, fechaFinLocal) || (u.EsNoHabil(CodCalendario, fechaFinalTmp) || diasNoHabiles > Fecha.DiferenciaDias(fechaIniLocal, fechaInicialTmp)) || (this.Configuracion.esAnticipado && !(Convert.ToDateTime(drow["FechaLiquidacion"]) >= this.dtFechaIniFrec && Convert.ToDateTime(drow["FechaLiquidacion"]) <= this.dtFechaFinFrec))) diasNoHabiles = 0;
                            }
                            // The current row's end becomes the start of the next gap.
                            fechaIniLocal = Convert.ToDateTime(drow["fechafin"]) > (this.Configuracion.esAnticipado ? new DateTime(this.dtFechaIniLiq.Year, this.dtFechaIniLiq.Month, 1) : this.dtFechaIniLiq) ? Convert.ToDateTime(drow["fechafin"]) : (this.Configuracion.esAnticipado ? new DateTime(this.dtFechaIniLiq.Year, this.dtFechaIniLiq.Month, 1) : this.dtFechaIniLiq);
                            fechaFinLocal = Convert.ToDateTime(drow["fechafin"]);
                        }
                        primeraVacaFechas = false;
                    }
                }
                return diasNoHabiles;
            }
        }

        private decimal SumaTipoConceptoEmpleado(string TipoConcepto)
        {
            // `LastOne` must have rows: `Last()` throws on an empty sequence, and this lookup runs
            // before the cache check on every call.
            DataRow[] rows = this.LastOne.Select();
            decimal LastNumvinculacion = rows.AsEnumerable().Select(x => x.Field<decimal>("Numvinculacion")).Last();

            string keyCache = string.Format("SumaTipoConceptoEmpleado({0})", TipoConcepto);
            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }

            decimal resultado = 0;
            // Only the last vinculación gets a sum; any other one caches 0.
            if (this.dNumVinculacion.Equals(LastNumvinculacion))
            {
                resultado = bdLiq.SumaTipoConceptoEmpleado(TipoConcepto, this.sCodNomina);
                // Adds the values already present in `TablaFormulacion` for the same type,
                // skipping rows whose Valor is null.
                resultado += bdLiq.TablaFormulacion.Where(f => f.TipoConcepto == TipoConcepto && !f.IsValorNull()).Sum(f => f.Valor);
            }

            CacheFunciones.Add(keyCache, resultado);
            return resultado;
        }

        private decimal SumaIngEmpleado()
        {
            return SumaTipoConceptoEmpleado("I");
        }
        /// <summary>
        /// Under the pension schema, the pension-specific query chooses the payroll code of the
        /// other process.
        /// </summary>
        private string CodNominaOtroProceso(decimal numVinculacion, enumProcesoL proceso, DateTime fechaIniFrec)
        {
            if (this._infoGeneralPensionados.EsEsquemaPensionados) return bdLiq.CodNominaOtroProcesoPen(numVinculacion, proceso, fechaIniFrec);
            return bdLiq.CodNominaOtroProceso(numVinculacion, proceso, fechaIniFrec);
        }

        /// <summary>
        /// Returns 0 unless an occasional novelty exists for the concept. The status list passed to
        /// `ValorCargoFechaOcasional` is 'H','R' for a partial run of a retroactive process,
        /// 'R','E' for a simulation, and 'R' otherwise.
        /// </summary>
        private decimal CargoFechaOcasional(string CodConcepto, string CodAliasNumero)
        {
            decimal resultado = 0;
            string keyCache = string.Format("CargoFechaOcasional({0},{1})", CodConcepto, CodAliasNumero);
            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }

            LiquidacionDs.NovOcasionalDataTable dtNovOcasional = (LiquidacionDs.NovOcasionalDataTable)bdLiq.dsLiquidacion.Tables["NovOcasional"];
            LiquidacionDs.NovOcasionalRow no = bdLiq.TablaNovOcasional.FindByCodConcepto(CodConcepto);

            if (no != null)
            {
                if (this.EsProcesoParcial && this.EsProcesoRetroactivos(this.ProcesoPrincipal.Proceso))
                {
                    // The boolean argument reduces to `iCodProceso == enumProcesoL.PR_CES`.
                    resultado = bdLiq.ValorCargoFechaOcasional("'H','R'", dtFechaIniLiq, dtFechaFinLiq, (iCodProceso == enumProcesoL.PR_CES ? 1 : 0) == 1, no.CodConcepto, CodAliasNumero);
                }
                else
                {
                    resultado = bdLiq.ValorCargoFechaOcasional(this.EsProcesoSimulacion ? "'R','E'" : "'R'", dtFechaIniLiq, dtFechaFinLiq, (iCodProceso == enumProcesoL.PR_CES ? 1 : 0) == 1, no.CodConcepto, CodAliasNumero);
                }
            }

            CacheFunciones.Add(keyCache, resultado);
            return resultado;
        }

        private decimal SumaEmolumentosNominaFechaxEmp(DateTime FechaIni, DateTime FechaFin, string TipoConcepto, string ClaseConcepto, string CondAdicional, string Nomina)
        {
            decimal resultado = 0;
            DataRow[] rows = this.LastOne.Select();
            decimal LastNumvinculacion = rows.AsEnumerable().Select(x => x.Field<decimal>("Numvinculacion")).Last();

            // The key covers all six arguments, so a different date range or condition is a
            // separate entry; only the last vinculación queries, and others cache 0.
            string keyCache = string.Format("SumaEmolumentosFechaNominaEmpleado({0},{1},{2},{3},{4},{5})", FechaIni, FechaFin, TipoConcepto, ClaseConcepto, CondAdicional, Nomina);

            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }
            if (this.dNumVinculacion.Equals(LastNumvinculacion))
                resultado = bdLiq.SumaEmolumentosFechaNominaEmpleado(TipoConcepto, ClaseConcepto, FechaIni, FechaFin, CondAdicional, Nomina);

            CacheFunciones.Add(keyCache, resultado);
            return resultado;
        }

        /// <summary>
        /// Suma de formulas y valores  o sólo valores. 
        /// </summary>
        /// <param name="FechaIni"> Fecha inicial. </param>
        /// <param name="FechaFin">Fecha final. </param>
        /// <param name="TipoConcepto">Tipo de concepto. </param>
        /// <param name="ClaseConcepto">Clase de concepto. </param>
        /// <param name="CondAdicional"> Condición adicional. </param>
        /// <returns cref="decimal">La sumatoria en tipo decimal</returns>
        private decimal SumaNominaFecha(DateTime FechaIni, DateTime FechaFin, string TipoConcepto, string ClaseConcepto, string CondAdicional)
        {
            decimal resultado = 0;

            string keyCache = string.Format("SumaNominaFecha({0},{1},{2},{3},{4})", FechaIni, FechaFin, TipoConcepto, ClaseConcepto, CondAdicional);

            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }

            // Each formula of the requested type that is already calculated adds its value, but
            // only if a Concepto_TCL row matches its concept together with `CondAdicional`. That
            // condition is appended verbatim, so it must be a complete SQL predicate; only the
            // concept code has its quotes doubled.
            List<FormulaLiqDs.FormulacionRow> rows = this.dtFormulas.AsEnumerable().Where(x => (x.Field<string>("TipoConcepto")) == TipoConcepto).ToList();
            decimal valorfs = 0;
            foreach (DataRow drf in rows)
            {
                string CodConcepto = drf["CodConcepto"].ToString();
                if (this.FormulaCalculada(CodConcepto))
                {
                    if (decimal.Parse(Motor.LeerEscalar("Select Count(*) from Concepto_TCL where CodConcepto = '" + CodConcepto.Replace("'", "''") + "' and " + CondAdicional, 0).ToString()) > 0)
                        valorfs += this.FormulaValor(CodConcepto);
                }
            }

            // The database sum for the period, with flag "P", is added to the formula total.
            resultado = valorfs + bdLiq.SumaFechaNomina(TipoConcepto, ClaseConcepto, FechaIni, FechaFin, CondAdicional, "P");

            this.CacheFunciones.Add(keyCache, resultado);
            return resultado;
        }

        /// <summary>
        /// Promedio de un grupo de conceptos en los meses indicados.
        /// </summary>
        /// <returns>Promedio</returns>
        private decimal PromedioGrupoConcepto(string CodConcepto, int MesesAtras, string CodColeccion)
        {
            decimal resultado = 0;
            DataTable Vaca = new DataTable();
            decimal ValorDias = 0;
            decimal SumIng = 0;
            decimal PruebaPromedio = 0;
            decimal valor_PreliquidacionSeparadaFrecuencias = 0;
            DataRow[] rows = this.LastOne.Select();
            decimal LastNumvinculacion = rows.AsEnumerable().Select(x => x.Field<decimal>("Numvinculacion")).Last();
            // The latest RetiroFecha among the last vinculación's rows in `LastOne`; null dates
            // count as the default `DateTime`.
            MaximoRetiroFecha = rows.AsEnumerable().Where(x => x.Field<decimal>("NumVinculacion") == LastNumvinculacion).Max(x => x.Field<object>("RetiroFecha") != null ? x.Field<DateTime>("RetiroFecha") : new DateTime());
            // The average window ends at that retirement date when one exists, otherwise at
            // `dtFechaFinLiq`.
            FechaFinPromedio = MaximoRetiroFecha != new DateTime() ? DateTime.Parse(MaximoRetiroFecha.ToString()) : this.dtFechaFinLiq;
            // The window starts MesesAtras−1 months before its end, clamped to January 1 of the
            // frequency year. Example: MesesAtras 6 and an end on the 20th of September give the
            // 20th of April.
            FechaIniPromedio = (this.FechaFinPromedio.AddMonths(-MesesAtras + 1) < new DateTime(this.dtFechaFinFrec.Year, 1, 1)) ? new DateTime(this.dtFechaFinFrec.Year, 1, 1) : this.FechaFinPromedio.AddMonths(-MesesAtras + 1);

            // These fields and the query are set before the cache check, so a cached call still
            // updates them.
            Vaca = bdLiq.ValorDiasPeriodo(CodConcepto, this.dtFechaIniFrec, this.dtFechaFinFrec);
            DataRow[] dr2 = Vaca.Select();

            string keyCache = string.Format("promgrupoc({0},{1},{2})", CodConcepto.ToString(), MesesAtras.ToString(), CodColeccion);
            if (CacheFunciones.ContainsKey(keyCache))
            {
                return (decimal)CacheFunciones[keyCache];
            }

            // For any other vinculación, the method returns 0 without caching.
            if (this.dNumVinculacion.Equals(LastNumvinculacion))
            {
                // With several rows in `LastOne`, it walks each distinct vinculación found in
                // `Vaca`, accumulating its frequency days until they pass 180.
                if (rows.AsEnumerable().Select(x => x.Field<decimal>("NumVinculacion")).Count() > 1)
                {
                    foreach (decimal Numvinc in Vaca.AsEnumerable().Select(x => x.Field<decimal>("Numvinculacion")).Distinct())
                    {
                        valor_PreliquidacionSeparadaFrecuencias += bdLiq.ValorFechas1(CodConcepto, dtFechaIniFrec, this.dtFechaFinFrec, Numvinc);
                        if (rows.AsEnumerable().Select(x => x.Field<decimal>("NumVinculacion")).Count() < 1) continue;

                        if (valor_PreliquidacionSeparadaFrecuencias > 180)
                        {
                            // If the window holds exactly 180 days for the last vinculación, it
                            // takes those days (raised to 30 when between 0 and 30) and that
                            // income, then stops.
                            if (bdLiq.ValorFechas1(CodConcepto, this.FechaIniPromedio, this.FechaFinPromedio, Numvinc) == 180 && Numvinc.Equals(LastNumvinculacion))
                            {
                                ValorDiasPromedio += bdLiq.ValorFechas1(CodConcepto, this.FechaIniPromedio, this.FechaFinPromedio, Numvinc) < 30 && bdLiq.ValorFechas1(CodConcepto, this.FechaIniPromedio, this.FechaFinPromedio, dNumVinculacion) != 0 ? 30 : bdLiq.ValorFechas1(CodConcepto, this.FechaIniPromedio, this.FechaFinPromedio, dNumVinculacion);
                                IngrtPromedio += bdLiq.SumaFechaNominaEmpleadoGrupoConceptoProm(this.FechaIniPromedio, this.FechaFinPromedio, Numvinc, CodColeccion);
                                break;
                            }
                            // Otherwise it scales the income per day by the distance between the
                            // accumulated days and 180. Example: 150 days so far and 6000 over 60
                            // days give 100 per day, so 30 days add 3000.
                            PruebaPromedio = bdLiq.ValorFechas1(CodConcepto, this.dtFechaIniFrec, this.FechaFinPromedio, Numvinc);
                            ValorDias = bdLiq.SumaFechaNominaEmpleadoGrupoConceptoProm(this.dtFechaIniFrec, this.FechaFinPromedio, Numvinc, CodColeccion);
                            SumIng = ValorDias / PruebaPromedio;
                            PruebaPromedio = (ValorDiasPromedio - 180) * ((ValorDiasPromedio - 180) < 0 ? -1 : 1);
                            SumIng = PruebaPromedio * SumIng;
                            ValorDiasPromedio += PruebaPromedio;
                            IngrtPromedio += SumIng;
                            break;
                        }
                        else
                        {
                            ValorDiasPromedio += bdLiq.ValorFechas1(CodConcepto, this.dtFechaIniFrec, this.FechaFinPromedio, Numvinc);
                            IngrtPromedio += bdLiq.SumaFechaNominaEmpleadoGrupoConceptoProm(this.dtFechaIniFrec, this.FechaFinPromedio, Numvinc, CodColeccion);
                        }
                    }
                }
                else
                {
                    // A single-row case: days above 0 but below 30 are raised to 30 before they
                    // are added.
                    ValorDiasPromedio += bdLiq.ValorFechas1(CodConcepto, this.FechaIniPromedio, this.FechaFinPromedio, dNumVinculacion) < 30 && bdLiq.ValorFechas1(CodConcepto, this.FechaIniPromedio, this.FechaFinPromedio, dNumVinculacion) != 0 ? 30 : bdLiq.ValorFechas1(CodConcepto, this.FechaIniPromedio, this.FechaFinPromedio, dNumVinculacion);
                    IngrtPromedio += bdLiq.SumaFechaNominaEmpleadoGrupoConceptoProm(this.FechaIniPromedio, this.FechaFinPromedio, dNumVinculacion, CodColeccion);
                }

                // With more than 30 days, the result is the income per 30-day month: 9000 over 90
                // days gives 3000. Both branches reset the shared accumulators, which are added to
                // with += on each call.
                if (ValorDiasPromedio > 30)
                {
                    resultado = IngrtPromedio / (ValorDiasPromedio / 30);
                    this.CacheFunciones.Add(keyCache, resultado);
                    IngrtPromedio = 0;
                    ValorDiasPromedio = 0;
                }
                else
                {
                    resultado = this.IngrtPromedio;
                    this.CacheFunciones.Add(keyCache, resultado);
                    IngrtPromedio = 0;
                    ValorDiasPromedio = 0;
                }
            }

            return resultado;
        }

        /// <summary>
        /// Compares the integer code with the decimal CodEsquema of the vinculación detail.
        /// </summary>
        private bool EsCodEsquema(int codEsquema) => ((decimal)codEsquema) == this.drVinculacionDet.CodEsquema;
        /// <summary>
        /// Case-insensitive text comparison with CodSituacionLaboral; `EsCodSituacionLaboral`
        /// performs the same check.
        /// </summary>
        private bool EsSituacionLaboral(string situacion) => situacion.Equals(this.drVinculacionDet.CodSituacionLaboral.ToString(), StringComparison.OrdinalIgnoreCase);
        private bool EsCodSituacionLaboral(string situacion) => situacion.Equals(this.drVinculacionDet.CodSituacionLaboral.ToString(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Replaces `parametrosAsignados` with one entry for each requested name: known names get
        /// the current liquidation values, and unknown ones get `DBNull.Value`. A duplicate name
        /// makes `Dictionary.Add` throw. `liquidacionBaseParaClonar` is read even when
        /// CODNOMINAANTERIOR is not requested.
        /// </summary>
        private void AsignarParametrosClonacion(List<string> parametros, ref ContextoClonacion contexto)
        {
            var cfg = new Dictionary<string, object>()
            {
                { "NUMVINCULACION", this.dNumVinculacion },
                { "CODEMPLEADO", this.dCodEmpleado },
                { "CODNOMINA", this.sCodNomina },
                { "FECHAINILIQ", this.dtFechaIniLiq  },
                { "FECHAFINLIQ", this.dtFechaFinLiq  },
                { "FECHAINIFRE", this.dtFechaIniFrec  },
                { "FECHAFINFRE", this.dtFechaFinFrec },
                { "CODNOMINAANTERIOR", contexto.liquidacionBaseParaClonar.CodNomina }
            };

            contexto.parametrosAsignados = new Dictionary<string, object>();
            foreach (var p in parametros)
            {
                object v = cfg.ContainsKey(p) ? cfg[p] : DBNull.Value;
                contexto.parametrosAsignados.Add(p, v);
            }
        }
    }
}
