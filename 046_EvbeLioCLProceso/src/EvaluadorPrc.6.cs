/*
 * Holds the on-demand functions that payroll formulas call while an evaluation runs. Most of them
 * memoize their result in the shared CacheFunciones dictionary, under a string key built from the
 * function name and its arguments. On a cache miss they query bdLiq, or sum rows already held in
 * its tables: TablaFormulacion, NovOcasional, NovPeriodica, NovReajuste, Ausencias and
 * VacacionesTomar. Several functions read values of formulas computed earlier, such as CS_LIMND,
 * CS_DIASL or concepts named in @VRCON tokens, so those formulas must be evaluated first or the
 * call throws. EjecutarFuncion builds each configured function's SQL once through
 * PreParsingFuncion by replacing @ tokens with current values, then runs it through bdLiq.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using static EvbeLio.CL.BD.FormulaLiqDs;
using static EvbeLio.CL.BD.LiquidacionDs;
using EvbeLio.PE.Modelo;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region FUNCIONES
        //Funciones bajo demanda
        private decimal SumaHistNomina(string NominaIni, string NominaFin, string TipoConcepto, string ClaseConcepto, string CondAdicional)
        {
            decimal dValor;
            string Indice;

            // The key is the function name plus every argument, formatted with the current
            // culture, so each distinct argument combination gets its own cache entry.
            Indice = string.Format("SumaHistNomina({0}, {1}, {2}, {3}, {4})", NominaIni, NominaFin, TipoConcepto, ClaseConcepto, CondAdicional);

            // A cache hit unboxes the stored object; each key prefix stores only one type, so the
            // cast matches what the miss path added.
            if (CacheFunciones.ContainsKey(Indice))
                return (decimal)CacheFunciones[Indice];

            // -- Llama a BD --
            dValor = bdLiq.SumaHistNomina(TipoConcepto, ClaseConcepto, NominaIni, NominaFin, CondAdicional);
            // Add is reached only after ContainsKey returned false for this key, so it does not
            // hit the duplicate-key exception in sequential use.
            CacheFunciones.Add(Indice, dValor);
            return dValor;
        }

        private decimal SumaHNominaFecha(DateTime FechaIni, DateTime FechaFin, string TipoConcepto, string ClaseConcepto, string CondAdicional)
        {
            decimal dValor;
            string Indice;

            // DateTime arguments enter the key through their default string form, which includes
            // the time of day, so the same date with different times caches separately.
            Indice = string.Format("SumaHNominaFecha({0}, {1}, {2}, {3}, {4})", FechaIni, FechaFin, TipoConcepto, ClaseConcepto, CondAdicional);

            if (CacheFunciones.ContainsKey(Indice))
                return (decimal)CacheFunciones[Indice];

            // -- Llama a BD --
            dValor = bdLiq.SumaHNominaFecha(TipoConcepto, ClaseConcepto, FechaIni, FechaFin, CondAdicional);
            CacheFunciones.Add(Indice, dValor);
            return dValor;
        }

        private decimal SumaEmpFecha(string CodConcepto, string ClaseConcepto, DateTime FechaIni, DateTime FechaFin)
        {
            decimal dValor;
            string Indice;

            // The argument order given to bdLiq.SumaEmpFecha matches this method's parameters,
            // unlike SumaHistNomina, where the type and class come first.
            Indice = string.Format("SumaEmpFecha({0}, {1}, {2}, {3})", CodConcepto, ClaseConcepto, FechaIni, FechaFin);
            if (CacheFunciones.ContainsKey(Indice))
                return (decimal)CacheFunciones[Indice];

            dValor = bdLiq.SumaEmpFecha(CodConcepto, ClaseConcepto, FechaIni, FechaFin);
            CacheFunciones.Add(Indice, dValor);
            return dValor;
        }

        private decimal PorcTablaRetencion(DateTime Fecha, decimal Base)
        {
            decimal dValor;
            // Each distinct Base amount gets its own key, so the retention percentage is fetched
            // once per date and base pair.
            string sIndice = string.Format("PorcTablaRetencion({0},{1})", Fecha, Base);
            if (CacheFunciones.ContainsKey(sIndice)) return (decimal)CacheFunciones[sIndice];
            dValor = bdLiq.PorcTablaRetencion(Fecha, Base);
            CacheFunciones.Add(sIndice, dValor);
            return dValor;
        }

        private decimal TablaValores(string Grupo, string Elemento, DateTime Fecha)
        {
            decimal dValor;
            // Values come from bdLiq.ValorGrupo for the group and element in force at Fecha,
            // memoized per combination.
            string sIndice = string.Format("TablaValores({0},{1},{2})", Grupo, Elemento, Fecha);
            if (CacheFunciones.ContainsKey(sIndice)) return (decimal)CacheFunciones[sIndice];
            dValor = bdLiq.ValorGrupo(Grupo, Elemento, Fecha);
            CacheFunciones.Add(sIndice, dValor);
            return dValor;
        }

        private string Sexo()
        {
            string sValor;
            string sIndice;
            // The key has no arguments, so the first answer from bdLiq.Sexo is reused for as long
            // as the cache entry lives; this is the only entry here stored as a string.
            sIndice = "Sexo";
            if (CacheFunciones.ContainsKey(sIndice)) return (string)CacheFunciones[sIndice];
            sValor = bdLiq.Sexo();
            CacheFunciones.Add(sIndice, sValor);
            return sValor;
        }

        private decimal NovPer(string CodConcepto, DateTime Fecha)
        {
            decimal dValor;
            // Periodic novelty value of a concept at a date, fetched from bdLiq.NovPeriodicaValor
            // and memoized per concept and date.
            string sIndice = string.Format("NovPer({0},{1})", CodConcepto, Fecha);
            if (CacheFunciones.ContainsKey(sIndice)) return (decimal)CacheFunciones[sIndice];
            dValor = bdLiq.NovPeriodicaValor(CodConcepto, Fecha);
            CacheFunciones.Add(sIndice, dValor);
            return dValor;
        }

        private decimal ProcRteFte(DateTime Fecha)
        {
            decimal dValor;
            // Memoized per date; the number comes from bdLiq.ProcedimientoRteFte.
            string sIndice = string.Format("ProcRteFte({0})", Fecha);
            if (CacheFunciones.ContainsKey(sIndice)) return (decimal)CacheFunciones[sIndice];
            dValor = bdLiq.ProcedimientoRteFte(Fecha);
            CacheFunciones.Add(sIndice, dValor);
            return dValor;
        }

        private decimal SumaTipoConcepto(string TipoConcepto)
        {
            decimal dValor;
            string sIndice = string.Format("SumaTipoConcepto({0})", TipoConcepto);

            // Buscar en cache
            if (CacheFunciones.ContainsKey(sIndice))
                return (decimal)CacheFunciones[sIndice];

            // Recuperar de tablas
            dValor = 0;
            // Scans every formulation row and sums Valor for rows whose TipoConcepto matches
            // exactly (case-sensitive). For example, income rows of 100 and 50 give 150.
            foreach (FormulacionRow drConcepto in bdLiq.TablaFormulacion)
            {
                if (drConcepto.TipoConcepto == TipoConcepto)
                {
                    // A null Valor means that concept is not computed yet, so the sum throws
                    // instead of caching an incomplete total.
                    if (drConcepto.IsValorNull())
                        throw new ApplicationException("Error en SumaTipoConcepto. Revise prioridad de " + drConcepto.CodConcepto);
                    dValor += drConcepto.Valor;
                }
            }

            CacheFunciones.Add(sIndice, dValor);
            return dValor;
        }

        private decimal SumaEgresos()
        {
            // Unlike SumaTipoConcepto("D"), this total drops deductions that would push net pay
            // under the configured limit.
            string sIndice = string.Format("SumaEgresos()");
            // Buscar en cache
            if (CacheFunciones.ContainsKey(sIndice))
                return (decimal)CacheFunciones[sIndice];

            decimal dSumaEgresos;
            dSumaEgresos = decimal.Zero;
            decimal dSumaIngresos;
            // inicializar controles para limite
            bool bControlDescCreciente = this.ConfigurarLimiteND();
            decimal dLimiteND;
            // CS_LIMND must already be calculated or the method throws. CS_LIMND2 is optional and
            // stays at -1 when not calculated.
            decimal dLimND2 = decimal.MinusOne;
            if (FormulaCalculada(CS_LIMND)) dLimiteND = FormulaValor(CS_LIMND); else throw new ApplicationException("Error en SumaEgresos. Revise prioridad de " + CS_LIMND);
            if (FormulaCalculada(CS_LIMND2)) dLimND2 = FormulaValor(CS_LIMND2);
            // Also throws if any income concept still has a null value.
            dSumaIngresos = SumaTipoConcepto("I");
            // Ordenar por prioridad
            DataView objView1 = new DataView((DataTable)bdLiq.TablaFormulacion, "tipoconcepto = 'D'", "prioridaddescuento, prioridaddescuento2", DataViewRowState.CurrentRows);
            FormulacionRow drConcepto1;
            for (int i = 0; i < objView1.Count; i++)
            {
                drConcepto1 = (FormulacionRow)objView1[i].Row;
                if (drConcepto1.IsValorNull())
                    throw new ApplicationException("Error en SumaEgresos. Revise prioridad de " + drConcepto1.CodConcepto);

                // The limit for this concept is recomputed for each row and stored in the
                // dLimiteRevisar field.
                dLimiteRevisar = ConfigurarLimiteND(bControlDescCreciente, drConcepto1.CodConcepto, dLimiteND, dLimND2);
                // A deduction is accepted only if net pay after adding it stays at or above the
                // limit; a rejected one is skipped, and later ones can still fit. With income
                // 1000, limit 300 and deductions 500, 300, 100: 500 is accepted (net 500), 300 is
                // rejected (net 200), 100 is accepted (net 400), total 600.
                if (dSumaIngresos - (dSumaEgresos + drConcepto1.Valor) >= dLimiteRevisar)
                    dSumaEgresos += drConcepto1.Valor;
            }

            // The limited total is memoized under a fixed key, so later calls reuse it.
            CacheFunciones.Add(sIndice, dSumaEgresos);
            return dSumaEgresos;
        }

        private decimal SumaIng()
        {
            // Same result as SumaTipoConcepto("I"), including its exception on uncomputed income
            // concepts.
            return SumaTipoConcepto("I");
        }

        private decimal SumaEgr()
        {
            // sSumaEgresos equal to "N" in any letter case selects the limit-aware total; any
            // other value sums every deduction unconditionally.
            if (sSumaEgresos.Equals("N", StringComparison.OrdinalIgnoreCase))
                return SumaEgresos();
            return SumaTipoConcepto("D");
        }

        private decimal NovOcasional(string CodConcepto)
        {
            decimal dValorResult;
            dValorResult = 0;

            // Listado de novedades ocasionales
            NovOcasionalDataTable dtNovOcas = (NovOcasionalDataTable)(object)bdLiq.dsLiquidacion.Tables["NovOcasional"];
            // Looks the row up by its CodConcepto key; a concept with no occasional novelty yields
            // 0. The result is not memoized.
            NovOcasionalRow drNovOcas = bdLiq.TablaNovOcasional.FindByCodConcepto(CodConcepto);
            if (drNovOcas != null)
            {
                dValorResult = drNovOcas.Valor;
            }

            return dValorResult;
        }

        /// <summary>
        /// Dia tipo Lunes, Martes, Miercoles, Jueves, Viernes, Sabado, Domingo
        /// </summary>
        public decimal ContadorDiaFechaEfectiva(DateTime FechaIni, DateTime FechaFin, string Dia)
        {
            // Counts the days in the inclusive range that fall on the requested weekday and are
            // not inside an absence or vacation.
            string sIndice = string.Format("ContadorDiaFechaEfectiva({0},{1},{2})", FechaIni, FechaFin, Dia);
            if (CacheFunciones.ContainsKey(sIndice))
                return (decimal)CacheFunciones[sIndice];

            DateTime dtAux;
            decimal dValor;
            dValor = 0;
            DayOfWeek DiaSemana;

            // Codes are case-sensitive: "M" is Tuesday and "MI" is Wednesday. Any other code
            // throws.
            switch (Dia)
            {
                case "L":
                    DiaSemana = DayOfWeek.Monday;
                    break;
                case "M":
                    DiaSemana = DayOfWeek.Tuesday;
                    break;
                case "MI":
                    DiaSemana = DayOfWeek.Wednesday;
                    break;
                case "J":
                    DiaSemana = DayOfWeek.Thursday;
                    break;
                case "V":
                    DiaSemana = DayOfWeek.Friday;
                    break;
                case "S":
                    DiaSemana = DayOfWeek.Saturday;
                    break;
                case "D":
                    DiaSemana = DayOfWeek.Sunday;
                    break;
                default:
                    throw new ApplicationException("Variable Dia invalida. ContadorDiaFecha");
            }

            // The range is inclusive and steps one whole day at a time, keeping FechaIni's time of
            // day; FechaIni after FechaFin gives 0. For a 14-day range with two Mondays, one
            // inside an absence, "L" returns 1.
            for (dtAux = FechaIni; dtAux <= FechaFin; dtAux = dtAux.AddDays(1))
            {
                if (dtAux.DayOfWeek == DiaSemana)
                {
                    // verificar que no sea ausencia, vacaciones
                    if (!EsAusenciaoVacaciones(dtAux))
                        dValor++;
                }
            }

            CacheFunciones.Add(sIndice, dValor);
            return dValor;
        }

        /// <summary>
        /// Dias habiles dentro del calendario en determinada fecha
        /// </summary>
        public decimal DiasHabilesCalendario(DateTime FechaIni, DateTime FechaFin, decimal CodCalendario)
        {
            // Working days are the days in the inclusive range that are neither absence or
            // vacation days nor non-working days of calendar CodCalendario.
            string sIndice = string.Format("DiasHabilesCalendario({0},{1},{2})", FechaIni, FechaFin, CodCalendario);
            if (CacheFunciones.ContainsKey(sIndice))
                return (decimal)CacheFunciones[sIndice];

            DateTime dtAux;
            decimal dValor;
            dValor = 0;

            // EsAusenciaoVacaciones is checked first, so EsDiaNoHabilCalendario and its calendar
            // load run only for days not already excluded.
            for (dtAux = FechaIni; dtAux <= FechaFin; dtAux = dtAux.AddDays(1))
            {
                // verificar que no sea ausencia, vacaciones
                if (!EsAusenciaoVacaciones(dtAux))
                {
                    // verificar que no sea dia no habil
                    if (!EsDiaNoHabilCalendario(dtAux, CodCalendario))
                        dValor++;
                }
            }

            CacheFunciones.Add(sIndice, dValor);
            return dValor;
        }

        /// <summary>
        /// Limite de novedades periodicas cuando la fecha radicacion esta entre el periodo de novedad periodica
        /// </summary>
        public decimal LimiteNovPeriodica(string sCodConcepto, decimal dValor)
        {
            // Caps a periodic novelty so that, together with what has already been paid and other
            // linked novelties, it does not pass the stored total.
            string sIndice = string.Format("novperlimitevalortotal({0})", sCodConcepto);
            if (CacheFunciones.ContainsKey(sIndice))
                return (decimal)CacheFunciones[sIndice];

            // Only the exact flag "S" applies the cap; otherwise dValor comes back unchanged.
            if (esCtrlValidaLimiteValorNovPer.Equals("S"))
            {
                NovPeriodicaValoresDataTable DtValoresLimite = bdLiq.CargarLimiteNovPeriodica(sCodConcepto, dNumVinculacion);
                // With no limit rows, dValor is returned as given. The totals are read from the
                // first row only.
                if (DtValoresLimite != null && DtValoresLimite.Rows.Count > 0)
                {
                    // A ValorTotal of zero or less means there is no cap.
                    if (DtValoresLimite[0].ValorTotal > decimal.Zero)
                    {
                        decimal dLimiteValor = DtValoresLimite[0].ValorTotal;
                        decimal dValorAcumulado = DtValoresLimite[0].ValorAcumulado;
                        decimal dValorOtrasNovedades = decimal.Zero;
                        decimal dvalorLiquidacion = DtValoresLimite[0].ValorLiquidacion;
                        // Current formula values of the other listed concepts count toward the
                        // cap. Rows with a null code, and the concept itself compared without
                        // case, are skipped.
                        for (int j = 0; j < DtValoresLimite.Rows.Count; j++)
                        {
                            if (DtValoresLimite[j].CodConcepto != null && string.Compare(DtValoresLimite[j].CodConcepto, sCodConcepto, true) != 0)
                                dValorOtrasNovedades += this.FormulaValor(DtValoresLimite[j].CodConcepto);
                        }

                        // With limit 1000, accumulated 600, other novelties 100, liquidation 0 and
                        // a requested 500, the sum 1200 reaches 1000, so dValor becomes 1000 - 700
                        // = 300.
                        if ((dValorAcumulado + dValor + dValorOtrasNovedades + dvalorLiquidacion) >= dLimiteValor)
                        {                            
                            dValor = (dLimiteValor - (dValorAcumulado + dValorOtrasNovedades + dvalorLiquidacion));
                        }

                        // If earlier amounts already exceed the limit, the subtraction goes
                        // negative and is clamped to 0.
                        if (dValor < decimal.Zero)
                            dValor = decimal.Zero;
                    }
                }
            }

            return dValor;
        }


        /// <summary>
        /// Hallar el promedio de ingresos del concepto que recibe como parametro
        /// </summary>
        private decimal PromConcepto(string CodConcepto, string CodConceptoDias, DateTime FechaIni, DateTime FechaFin)
        {
            // Averages a concept over a date range: the stored history plus the current value,
            // divided by the same total of a days concept, scaled to 30 days.
            string sIndice = string.Format("PromConcepto({0},{1},{2},{3})", CodConcepto, CodConceptoDias, FechaIni, FechaFin);
            if (CacheFunciones.ContainsKey(sIndice))
                return (decimal)CacheFunciones[sIndice];

            //acumulado de la base
            decimal dValorConcepto = bdLiq.ValorFechas(CodConcepto, FechaIni, FechaFin) + ValorActual(CodConcepto);
            //acumulado de dias correspondientes a las fechas
            decimal dValorDias = bdLiq.ValorFechas(CodConceptoDias, FechaIni, FechaFin) + ValorActual(CodConceptoDias);
            //El promedio es el valor del concepto dividido por el valor de los dias, multiplicado por 30
            if (dValorDias > decimal.Zero)
            {
                // For 3000 accumulated over 60 days: 3000 / 60 * 30 = 1500. Days of zero or less
                // return 0 instead of dividing.
                decimal result =  dValorConcepto / dValorDias;
                result = result * 30;
                return result;
            }
            else
                return decimal.Zero;
        }

        /// <summary>
        /// Hallar el promedio de ingresos del concepto que recibe como parametro
        /// para vacaciones con pagos antes
        /// </summary>
        public decimal IngresoBaseCotizaVac(string CodConcepto, string CodColeccion, DateTime dtFechaIniLiq, DateTime dtFechaFinLiq)
        {
            decimal resultado = 0;
            // Delegates directly to bdLiq with no memoizing, so each call queries again.
            resultado = bdLiq.ValorBaseCotizacionVacaciones(CodConcepto, CodColeccion, dtFechaIniLiq, dtFechaFinLiq);

            return resultado;

        }

        /// <summary>
        /// Hallar el promedio de ingresos del concepto que recibe como parametro
        /// para incapacidades con pagos antes
        /// </summary>
        public decimal IngresoBaseCotizaIncap(string CodConcepto, string CodColeccion, DateTime dtFechaIniLiq, DateTime dtFechaFinLiq)
        {
            decimal resultado = 0;
            // Same direct delegation as IngresoBaseCotizaVac, using the incapacity query.
            resultado = bdLiq.ValorBaseCotizacionIncapacidades(CodConcepto, CodColeccion, dtFechaIniLiq, dtFechaFinLiq);

            return resultado;

        }

        private decimal VacacionesNumeroPeriodos(DateTime FechaFin)
        {
            // When bLiqDef is set, the result is always 0 and no query is made.
            if (!bLiqDef)
            {
                // The key is built from FechaFin alone.
                string sIndice = string.Format("pvnpt({0})", FechaFin);
                if (CacheFunciones.ContainsKey(sIndice))
                    return (decimal)CacheFunciones[sIndice];

                //Calcula la cantidad de dias corridos desde la fecha inicio liquidacion vinculacion hasta la fecha fin pasada por parametro
                decimal dDiasCorridos = DiasCorrientesVacaciones(FechaFin);
                // Days from DiasCorrientesVacaciones are turned into a number of vacation periods
                // by bdLiq for the current dNumVinculacion.
                decimal result = bdLiq.VacacionesNumeroPeriodos(dNumVinculacion, dDiasCorridos);

                CacheFunciones.Add(sIndice, result);

                return result;
            }
            else
            {
                return decimal.Zero;
            }
        }

        public decimal ValorPromedioBasico()
        {
            decimal dValor;
            dValor = decimal.Zero;

            // BASICOENCARGO takes precedence over BASICO, and 0 is used when neither symbol
            // exists; the symbol's text is parsed with the current culture.
            decimal dBasico = Simbolos.ContainsKey("BASICOENCARGO") ? decimal.Parse(Simbolos["BASICOENCARGO"].ToString()) :
                              Simbolos.ContainsKey("BASICO") ? decimal.Parse(Simbolos["BASICO"].ToString()) : decimal.Zero;
            // Daily basic over the frequency period, times the CS_DIASL days. Basic 3000 over 30
            // days with 15 days gives 1500. A zero day difference throws DivideByZeroException.
            dValor = dBasico / (decimal)Fecha.DiferenciaDias(dtFechaIniFrec, dtFechaFinFrec) * FormulaValor(CS_DIASL);

            return dValor;


        }

        /// <summary>
        /// Metodo que retorna el valor de afiliacion a terceras partes
        /// </summary>        
        public decimal AfiliacionTerceraParte()
        {
            // dCodEmpleadoTP and dValorTotalTP persist between calls and reset when the employee
            // changes, so amounts granted earlier in this run count toward the cap.
            if (dCodEmpleadoTP != dCodEmpleado)
            {
                dCodEmpleadoTP = dCodEmpleado;
                dValorTotalTP = decimal.Zero;
            }

            decimal dValor;
            dValor = decimal.Zero;
            decimal dValorConcepto;

            decimal dBasico = Simbolos.ContainsKey("BASICO") ? decimal.Parse(Simbolos["BASICO"].ToString()) : decimal.Zero;
            // The cap is one third of BASICO, or 0 when that symbol is missing.
            decimal dValorBasico = dBasico / 3;

            // Prior payments are looked up by the first four characters of sCodNomina; a shorter
            // code makes Substring throw.
            decimal dValorPagosAnteriores = bdLiq.ValidarPagosTerceraParte(dCodEmpleado, sCodNomina.Substring(0, 4), sConceptoValorTP);


            // Returns 0 when the payroll entry date is outside the frequency period and nothing
            // has been paid before.
            if (!(dtFechaIngresoNomina >= dtFechaIniFrec
            && dtFechaIngresoNomina <= dtFechaFinFrec)
            && dValorPagosAnteriores <= decimal.Zero)
                return decimal.Zero;

            // p + (t - p) equals t, so when this run has already granted something, that running
            // total replaces the stored payments; otherwise the stored payments are used. For
            // example, p 200 and t 300 give 300.
            dValorPagosAnteriores += dValorTotalTP > decimal.Zero ?
                dValorTotalTP - dValorPagosAnteriores : dValorTotalTP;

            // Once the third of basic is reached, nothing more is paid.
            if (dValorPagosAnteriores >= dValorBasico)
                return decimal.Zero;


            // Daily third of basic times the days concept. With basic 3000 the cap is 1000, and 15
            // days give 500; with 700 already paid this becomes 1000 - 700 = 300 below.
            dValorConcepto = dValorBasico / 30 * FormulaValor(sConceptoDiasTP);

            if (dValorConcepto + dValorPagosAnteriores >= dValorBasico)
                dValorConcepto = dValorBasico - dValorPagosAnteriores;

            // The granted amount is added to the running total that the next call for this
            // employee checks.
            dValorTotalTP += dValorConcepto;

            return dValorConcepto;
        }

        private decimal CargoMatriz(object CodConcepto)
        {
            // Three-step match on the cargo matrix: concept plus the employee's company post, then
            // rows without a company post matching the post, then rows without either matching the
            // post type. It returns 1 when any step matches and 0 otherwise.
            IEnumerable<DataRow> res_es = dtCargoMatriz.Rows.Cast<DataRow>()
            .Where(row => row["CODCONCEPTO"].ToString() == CodConcepto.ToString() &&
            row["CODCARGOEMPRESA"].ToString() == drVinculacionDet.CodCargoEmpresa &&
            row["CODCARGO"].ToString() != null &&
            row["CODCARGOTIPO"].ToString() != null);

            // Fallback steps run only when the previous one found nothing, so a more specific row
            // wins.
            if (res_es.Count() == 0)
            {
                res_es = dtCargoMatriz.Rows.Cast<DataRow>()
                    .Where(row => row["CODCONCEPTO"].ToString() == CodConcepto.ToString() &&
                    row.IsNull("CODCARGOEMPRESA") &&
                    row["CODCARGO"].ToString() == drVinculacionDet.CodCargo);

            }

            if (res_es.Count() == 0)
            {
                res_es = dtCargoMatriz.Rows.Cast<DataRow>()
                   .Where(row => row["CODCONCEPTO"].ToString() == CodConcepto.ToString() &&
                   row.IsNull("CODCARGOEMPRESA") &&
                   row.IsNull("CODCARGO") &&
                   row["CODCARGOTIPO"].ToString() == drVinculacionDet.CodCargoTipo);

            }


            return res_es.Count() > 0 ? 1 : 0;
        }

        public decimal TiempoElraLiaeriodo()
        {
            // dCodEmpleadoTiempoServicio, dDiasTiempoServicio and dDiasRTiempoServicio carry state
            // across calls and reset when the employee changes.
            if (dCodEmpleadoTiempoServicio != dCodEmpleado)
            {
                dCodEmpleadoTiempoServicio = dCodEmpleado;
                dDiasTiempoServicio = decimal.Zero;
                dDiasRTiempoServicio = decimal.Zero;
            }

            decimal dValor;
            dValor = decimal.Zero;

            // Stored history for the service-time concept plus this run's occasional novelty for
            // it.
            decimal dValorAcumulado = bdLiq.ObtenerValorHistorico(dCodEmpleado, sConceptoTiempoServicio);
            decimal dNovedadActual = NovOcasional(sConceptoTiempoServicio);


            // Sums the computed values of formulas listed in dtConceptosSumTiempoServicio; null
            // values count as 0, and a code listed twice is counted twice.
            decimal dTotalEntra = dtFormulas.Join(dtConceptosSumTiempoServicio.AsEnumerable(),
            df => df.CodConcepto,
            cc => cc.Field<string>("CODCONCEPTO"),
            (df, cc) => df.IsValorNull() ? decimal.Zero : df.Valor).Sum();

            // Same join over dtConceptosReiTiempoServicio, giving the days that restart the count.
            decimal dTotalSale = dtFormulas.Join(dtConceptosReiTiempoServicio.AsEnumerable(),
            df => df.CodConcepto,
            cc => cc.Field<string>("CODCONCEPTO"),
            (df, cc) => df.IsValorNull() ? decimal.Zero : df.Valor).Sum();

            // Any positive restart total clears the running days, remembers the restart and
            // returns 0.
            if (dTotalSale > decimal.Zero)
            {
                dDiasTiempoServicio = 0;
                dDiasRTiempoServicio = dTotalSale;
            }
            else
            {
                dDiasTiempoServicio += dTotalEntra;
                // After a restart earlier in this run for the same employee, history and novelty
                // are ignored, so only days accumulated since then count.
                if (dDiasRTiempoServicio > decimal.Zero)
                {
                    dNovedadActual = 0;
                    dValorAcumulado = 0;
                }
                // At 360 or more, dDiasTiempoServicio keeps only the excess, and that excess is
                // returned. With history 300, novelty 20 and 50 days, the total of 370 leaves
                // 10 days and returns 10.
                if (dValorAcumulado + dNovedadActual + dDiasTiempoServicio >= 360)
                {
                    dDiasTiempoServicio = dValorAcumulado + dNovedadActual + dDiasTiempoServicio - 360;
                    dValor = dDiasTiempoServicio;
                }
                else
                {
                    // Below 360 the full total is returned, and the field keeps only this run's
                    // accumulated days.
                    dValor = dValorAcumulado + dNovedadActual + dDiasTiempoServicio;
                }
            }
            return dValor;
        }

        public bool EsAusenciaoVacaciones(DateTime Fecha)
        {
            // Bounds are inclusive and compared as full DateTime values; the first absence or
            // vacation that covers Fecha returns true.
            foreach (AusenciasRow drAus in bdLiq.Ausencias)
            {
                if (drAus.FechaInicio <= Fecha && drAus.FechaFin >= Fecha)
                    return true;
            }
            foreach (VacacionesTomarRow drVac in bdLiq.TablaVacacionesTomar)
            {
                if (drVac.FechaIni <= Fecha && drVac.FechaFin >= Fecha)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Valida si existe dia no habil en el calendario de la ubicacion del empleado
        /// </summary>
        public bool EsDiaNoHabilCalendario(DateTime Fecha, decimal CodCalendario)
        {
            // The calendar is loaded on every call before scanning, and dates must match exactly,
            // including the time.
            bdLiq.CargarDiaNoHabilCalendario(CodCalendario);
            foreach (CalendarioRow drCal in bdLiq.Calendario)
            {
                if (Fecha == drCal.FechaNoHabil)
                    return true;
            }
            return false;
        }

        private decimal NovPeriodica(string CodConcepto)
        {
            NovPeriodicaDataTable dtNovPeriodica = (NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            // The lookup uses the CodConcepto key; a missing concept returns 0 and leaves
            // lPrioridadDescuento2 unchanged.
            NovPeriodicaRow drNovPeriodica = dtNovPeriodica.FindByCodConcepto(CodConcepto);
            if (drNovPeriodica != null)
            {
                lPrioridadDescuento2 = drNovPeriodica.FechaRadicacion.Ticks;  //La fecha radicacion es el segundo condicional del sort de los valores de egreso a revisar
                // A row with Estado "S" still sets lPrioridadDescuento2 but contributes 0.
                if (drNovPeriodica.Estado != "S")
                {
                    return drNovPeriodica.Valor;
                }
                else
                {
                    return decimal.Zero;
                }
            }
            else
                return decimal.Zero;
        }

        private DateTime FechaIniNovPeriodica(string CodConcepto)
        {
            NovPeriodicaDataTable dtNovPeriodica = (NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            // With no row, the fixed sentinel date below is returned instead of null.
            NovPeriodicaRow drNovPeriodica = dtNovPeriodica.FindByCodConcepto(CodConcepto);
            if (drNovPeriodica != null)
            {
                return drNovPeriodica.FechaIni;
            }
            else
                return new DateTime(1900, 1, 1);
        }

        private DateTime FechaFinNovPeriodica(string CodConcepto)
        {
            NovPeriodicaDataTable dtNovPeriodica = (NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            NovPeriodicaRow drNovPeriodica = dtNovPeriodica.FindByCodConcepto(CodConcepto);
            if (drNovPeriodica != null)
            {
                // A row with a null FechaFin gets the same sentinel as a missing row.
                if (!drNovPeriodica.IsFechaFinNull())
                    return drNovPeriodica.FechaFin;
            }
            return new DateTime(1900, 1, 1);
        }

        private decimal Novedad(string CodConcepto)
        {
            decimal dValorNovPeriodica;
            dValorNovPeriodica = 0;
            // When sFuncionNovedad is "D", the periodic part comes from NovPeriodicaDias30 instead
            // of the raw value; the occasional value is always added.
            if (sFuncionNovedad == "D")
                dValorNovPeriodica = NovPeriodicaDias30(CodConcepto);
            else
                dValorNovPeriodica = NovPeriodica(CodConcepto);
            return NovOcasional(CodConcepto) + dValorNovPeriodica;
        }

        private decimal SumaNominaHist(string CodNomina, string CodColeccion)
        {
            decimal dValor;
            string Indice;

            // Memoized per payroll and collection; the value comes from
            // bdLiq.SumaNominaHistValorIni.
            Indice = string.Format("SumaNominaHist({0},{1})", CodNomina, CodColeccion);

            if (CacheFunciones.ContainsKey(Indice))
                return (decimal)CacheFunciones[Indice];

            dValor = bdLiq.SumaNominaHistValorIni(CodNomina, CodColeccion);
            CacheFunciones.Add(Indice, dValor);
            return dValor;
        }

        private decimal BasicoCargo(DateTime FechaIniLiq, DateTime FechaFinLiq, string CodCargo)
        {
            decimal dValor;
            string Indice;

            // The key holds the dates and CodCargo, so each date range for a post is cached
            // separately.
            Indice = string.Format("BasicoCargo({0},{1},{2})", FechaIniLiq, FechaFinLiq, CodCargo);

            if (CacheFunciones.ContainsKey(Indice))
                return (decimal)CacheFunciones[Indice];

            // bdLiq.BasicoCargo takes the post first, then the dates.
            dValor = bdLiq.BasicoCargo(CodCargo, FechaIniLiq, FechaFinLiq);
            CacheFunciones.Add(Indice, dValor);
            return dValor;
        }

        private decimal SumaReajusteGrupo(string CodColeccion, string TipoConcepto, bool Incluir)
        {
            NovReajusteDataTable dtNovReajuste;
            NovReajusteRow drNovReajuste;
            DataView objView;
            string sCondicion = "";
            decimal dSuma;
            dSuma = 0;

            // Debug.Assert only checks in debug builds; elsewhere any other type simply filters
            // rows by that value.
            System.Diagnostics.Debug.Assert(TipoConcepto == "I" || TipoConcepto == "D",
                "Error en SumaReajusteGrupo. TipoConcepto debe ser (I)ngreso o (D)educcion");
            string Indice = string.Format("SumaReajusteGrupo({0},{1},{2})", CodColeccion, TipoConcepto, Incluir);
            if (CacheFunciones.ContainsKey(Indice))
                return (decimal)CacheFunciones[Indice];

            dtNovReajuste = (NovReajusteDataTable)bdLiq.dsLiquidacion.Tables["NovReajuste"];
            // CargarColeccionConcepto returns the list for the IN clause; an empty list drops the
            // concept filter, so every row of the type is summed.
            sCondicion = CargarColeccionConcepto(CodColeccion);
            // The else pairs with if (Incluir): Incluir keeps the collection's concepts, and false
            // excludes them.
            if (sCondicion != "")
                if (Incluir)
                    sCondicion = " and CodConcepto  in(" + sCondicion + ")";
                else
                    sCondicion = " and CodConcepto not in(" + sCondicion + ")";

            // The final filter reads, for example, "TipoConcepto = 'I'  and CodConcepto  in(...)".
            sCondicion = string.Format("TipoConcepto = '{0}' ", TipoConcepto) + sCondicion;

            // The filter runs as a DataView RowFilter over the current rows, and their Valor
            // fields are added up.
            objView = new DataView((DataTable)dtNovReajuste, sCondicion, "", DataViewRowState.CurrentRows);
            for (int i = 0; i < objView.Count; i++)
            {
                drNovReajuste = (NovReajusteRow)objView[i].Row;
                dSuma += drNovReajuste.Valor;

            }

            return dSuma;
        }


        private decimal SumaGrupo(string CodColeccion, string TipoConcepto, bool Incluir)
        {
            string sCondicion = "";
            decimal dSuma;
            dSuma = 0;

            System.Diagnostics.Debug.Assert(TipoConcepto == "I" || TipoConcepto == "D",
                "Error en SumaReajusteGrupo. TipoConcepto debe ser (I)ngreso o (D)educcion");
            // The filter is built the same way as in SumaReajusteGrupo, but over the formulation
            // rows, and it throws when a matched concept has no value yet.
            string Indice = string.Format("SumaGrupo({0},{1},{2})", CodColeccion, TipoConcepto, Incluir);
            if (CacheFunciones.ContainsKey(Indice))
                return (decimal)CacheFunciones[Indice];

            FormulacionDataTable dtFormulacion;
            FormulacionRow drFormulacion;
            dtFormulacion = bdLiq.TablaFormulacion;
            sCondicion = CargarColeccionConcepto(CodColeccion);
            if (sCondicion != "")
                if (Incluir)
                    sCondicion = " and CodConcepto  in(" + sCondicion + ")";
                else
                    sCondicion = " and CodConcepto not in(" + sCondicion + ")";

            sCondicion = string.Format("TipoConcepto = '{0}' ", TipoConcepto) + sCondicion;

            DataView objView = new DataView((DataTable)dtFormulacion, sCondicion, "", DataViewRowState.CurrentRows);
            for (int i = 0; i < objView.Count; i++)
            {
                drFormulacion = (FormulacionRow)objView[i].Row;
                if (drFormulacion.IsValorNull())
                    throw new ApplicationException("Error en SumaGrupo. Revise prioridad de " + drFormulacion.CodConcepto);
                dSuma += drFormulacion.Valor;

            }
            return dSuma;
        }


        private decimal VariableFecha(string CodVariable, DateTime Fecha)
        {
            decimal dValor;
            string Indice;

            Indice = string.Format("VariableFecha({0},{1})", CodVariable, Fecha);

            if (CacheFunciones.ContainsKey(Indice))
                return (decimal)CacheFunciones[Indice];

            // Memoized per variable and date; the value comes from bdLiq.VariableFecha.
            dValor = bdLiq.VariableFecha(CodVariable, Fecha);
            CacheFunciones.Add(Indice, dValor);
            return dValor;
        }

        private object EjecutarFuncion(string CodFuncion)
        {
            // The definition is loaded on first use. SQL is built only while ComandoSql is empty,
            // so values substituted at that point are reused as long as it stays non-empty.
            if (!Funciones.ContainsKey(CodFuncion))
                CargarFuncion(CodFuncion);
            if (((Funcion)Funciones[CodFuncion]).ComandoSql == "")
                PreParsingFuncion(CodFuncion);
            Funcion funct = (Funcion)Funciones[CodFuncion];
            // The stored default value and field type go to bdLiq along with the SQL.
            return bdLiq.FuncionEjecutar(CodFuncion, funct.ComandoSql, funct.ValorDefecto, funct.TipoCampo);

        }

        private void PreParsingFuncion(string CodFuncion)
        {
            string sLinea;
            string sCampo;

            int i;
            int j;
            string[] vCampos;
            string sComando;

            sComando = "";
            // Copies CadenaInvocar, replacing each six-character @ tag: @CDEMP and @NMVNC stand
            // alone, and the others run to the next '@' with ':'-separated fields. For example,
            // "@VRCON:X@" splits into VRCON and X, and X's formula value is inserted.
            string strFn1 = ((Funcion)Funciones[CodFuncion]).CadenaInvocar;
            for (i = 0; i < strFn1.Length + 1; i++)
            {
                j = strFn1.IndexOf("@", i);
                if (j == -1)
                {
                    break;
                }
                sComando += strFn1.Substring(i, j - i);
                // Fewer than six characters after an '@' make Substring throw.
                sCampo = strFn1.Substring(j, 6);

                // An unrecognized tag appends nothing; with j unchanged, scanning resumes after
                // the '@' and the tag's text is copied as plain text.
                switch (sCampo)
                {
                    case "@CDEMP":
                        sComando += dCodEmpleado.ToString();
                        j += 6;
                        break;
                    case "@NMVNC":
                        sComando += dNumVinculacion.ToString();
                        j += 6;
                        break;
                    case "@VRCON":
                        int pos2 = strFn1.IndexOf("@", j + 1);
                        // If the closing '@' is missing, pos2 is -1 and Substring throws.
                        vCampos = strFn1.Substring(j + 1, pos2 - j - 1).Split(new[] { ':' });
                        sLinea = vCampos[1].ToUpper();
                        // The concept must already be calculated in this evaluation, or the
                        // function throws naming both.
                        if (FormulaCalculada(sLinea))
                            sComando += Motor.Sql.Numero(FormulaValor(sLinea));
                        else
                            throw new ApplicationException("Concepto " + sLinea + " no existe o no ha sido calculado, en funcion " + CodFuncion);
                        j = pos2;
                        break;
                    case "@VRVAR":
                        int pos1 = strFn1.IndexOf("@", j + 1);
                        vCampos = strFn1.Substring(j + 1, pos1 - j - 1).Split(new[] { ':' });
                        sLinea = vCampos[1].ToUpper();
                        if (!Simbolos.ContainsKey(sLinea))
                            throw new ApplicationException("Simbolo " + sLinea + " no existe calculando funcion " + CodFuncion);
                        // The third field picks the literal type: S text, F date, N number. Any
                        // other letter appends nothing, and an N symbol must hold a string or the
                        // cast throws.
                        switch (vCampos[2])
                        {
                            case "S":
                                sComando += Motor.Sql.Cadena((string)Simbolos[sLinea]);
                                break;
                            case "F":
                                sComando += Motor.Sql.Fecha((DateTime)Simbolos[sLinea]);
                                break;
                            case "N":
                                sComando += Motor.Sql.Numero((string)Simbolos[sLinea]);
                                break;
                        }
                        j = pos1;
                        break;
                    case "@VRNUM":
                        int pos5 = strFn1.IndexOf("@", j + 1);
                        vCampos = strFn1.Substring(j + 1, pos5 - j - 1).Split(new[] { ':' });
                        sLinea = vCampos[1];
                        sComando += Motor.Sql.Numero(sLinea);
                        j = pos5;
                        break;
                    case "@VRCAR":
                        int pos4 = strFn1.IndexOf("@", j + 1);
                        vCampos = strFn1.Substring(j + 1, pos4 - j - 1).Split(new[] { ':' });
                        sLinea = vCampos[1];
                        sComando += Motor.Sql.Cadena(sLinea);
                        j = pos4;
                        break;
                    case "@VRFCH":
                        int pos3 = strFn1.IndexOf("@", j + 1);
                        vCampos = strFn1.Substring(j + 1, pos3 - j - 1).Split(new[] { ':' });
                        sLinea = vCampos[1];
                        // The literal is read as eight digits: year, then month, then day.
                        DateTime dtFech = new DateTime(int.Parse(sLinea.Substring(0, 4)), int.Parse(sLinea.Substring(4, 2)), int.Parse(sLinea.Substring(6, 2)));
                        sComando += Motor.Sql.Fecha(dtFech);
                        j = pos3;
                        break;
                }
                // j is now past a standalone tag or on a closing '@'. The loop's increment moves
                // one more character before the next search.
                i = j;
            }

            // Text after the last token is copied as is, and the finished command is stored for
            // reuse.
            if (i < strFn1.Length)
                sComando += strFn1.Substring(i);
            ((Funcion)Funciones[CodFuncion]).ComandoSql = sComando;
        }



        #endregion
    }
}
