/*
 * Evaluation functions for a liquidation formula evaluator, each turning a formula call into a
 * decimal, or a string for Sexo. Most get their value by querying bdLiq or by reading the
 * in-memory formulation table. Most store the result in the shared CacheFunciones dictionary under
 * a key built from the function name and its formatted arguments, so a repeated call with the same
 * arguments returns the first result without a new query. Several read the evaluator's shared
 * state: employee, vinculación, frequency and liquidation dates, Configuracion and Simbolos. Some
 * write fields back, such as the averaging accumulators, dtFechaConcepto, lPrioridadDescuento2 and
 * the third-part running total. Functions that read formula values need those concepts to be
 * calculated first, and a null value raises an error naming the concept.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.BD;


namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        #region Funciones_Evaluacion

        /// <summary>
        /// Cached lookup of the average basic salary for MesesAtras months up to FechaCorte. The
        /// key holds both arguments, formatted with DateTime's default ToString, so dates differing
        /// only in time of day get separate entries.
        /// </summary>
        private decimal BasicoPromedio(DateTime FechaCorte, int MesesAtras)
        {
            decimal valor;
            String clavehash = String.Format("BasicoPromedio({0},{1})", FechaCorte, MesesAtras);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.BasicoPromedio(FechaCorte, MesesAtras);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Same cache-then-query pattern as BasicoPromedio, but over an explicit date range instead
        /// of a month count.
        /// </summary>
        private decimal BasicoPromedioFecha(DateTime FechaIni, DateTime FechaFin)
        {
            decimal valor;
            String clavehash = String.Format("BasicoPromedioFecha({0}, {1})", FechaIni, FechaFin);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.BasicoPromedioFecha(FechaIni, FechaFin);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Counts occurrences of a weekday code between two dates using the shared utility, with no
        /// absence filtering; compare ContadorDiaFechaEfectiva below.
        /// </summary>
        private decimal ContadorDiaFecha(DateTime FechaIni, DateTime FechaFin, String Dia)
        {
            decimal valor;
            String clavehash = String.Format("ContadorDiaFecha({0}, {1}, {2})", FechaIni, FechaFin, Dia);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];
            valor = EVROLIN.HG.Proceso.UtilHGPrc.ContadorDiaFecha(FechaIni, FechaFin, Dia);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Blank or whitespace TipoAportante short-circuits to 0, and that result is not added to
        /// the cache, so only nonblank aportante types are memoized.
        /// </summary>
        private decimal ColFam(String Entidad, DateTime FechaIni, DateTime FechaFin, string TipoAportante)
        {
            decimal valor;
            String clavehash = String.Format("colfam({0}, {1}, {2}, {3})", Entidad, FechaIni, FechaFin, TipoAportante);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];
            if (String.IsNullOrWhiteSpace(TipoAportante))
                valor = 0;
            else
            {
                valor = this.bdLiq.SumaColFam(Entidad, FechaIni, FechaFin, TipoAportante);
                CacheFunciones.Add(clavehash, valor);
            }
            return valor;
        }

        /// <summary>
        /// Cached average of a periodic novelty for a concept over MesesAtras months back from
        /// FechaCorte.
        /// </summary>
        private decimal PromNovPer(String CodConcepto, DateTime FechaCorte, int MesesAtras)
        {
            decimal valor;

            String clavehash = String.Format("PromNovPer({0},{1},{2})", CodConcepto, FechaCorte, MesesAtras);
            if (this.CacheFunciones.ContainsKey(clavehash))
                return (decimal)this.CacheFunciones[clavehash];

            valor = this.bdLiq.NovPerPromedio(CodConcepto, FechaCorte, MesesAtras);
            this.CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Despite the name, the value comes from bdLiq.ValorFechas with a month count, cached per
        /// concept, cut date and month count.
        /// </summary>
        private Decimal Suma(String CodConcepto, DateTime FechaCorte, int MesesAtras)
        {
            decimal valor;

            String clavehash = String.Format("Suma({0},{1},{2})", CodConcepto, FechaCorte, MesesAtras);
            if (this.CacheFunciones.ContainsKey(clavehash))
                return (decimal)this.CacheFunciones[clavehash];

            valor = this.bdLiq.ValorFechas(CodConcepto, FechaCorte, MesesAtras);
            this.CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// The database call takes the concept type and class first, then the dates, so the
        /// arguments are reordered here; the trailing empty string is passed as a fixed extra
        /// argument.
        /// </summary>
        private decimal SumaHistNominaFecha(DateTime FechaIni, DateTime FechaFin, String TipoConcepto,
             String ClaseConcepto, String CondAdicional)
        {
            decimal valor;
            String clavehash = String.Format("SumaHistNominaFecha({0},{1},{2},{3},{4})", FechaIni, FechaFin,
                TipoConcepto, ClaseConcepto, CondAdicional);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];
            valor = this.bdLiq.SumaFechaNomina(TipoConcepto, ClaseConcepto, FechaIni, FechaFin, CondAdicional, "");
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Per-employee variant of SumaHistNominaFecha, same key shape with a different prefix so
        /// the two never share cache entries.
        /// </summary>
        private decimal SumaHistNominaFechaxEmp(DateTime FechaIni, DateTime FechaFin, String TipoConcepto,
             String ClaseConcepto, String CondAdicional)
        {
            decimal valor;
            String clavehash = String.Format("SumaHistNominaFechaxEmp({0},{1},{2},{3},{4})", FechaIni, FechaFin,
                TipoConcepto, ClaseConcepto, CondAdicional);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];
            valor = this.bdLiq.SumaFechaNominaEmpleado(TipoConcepto, ClaseConcepto, FechaIni, FechaFin, CondAdicional);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Computes a monthly income average for a concept over the last vinculación, combining
        /// days from ValorFechas1 with payroll income from SumaFechaNominaEmpleadoProm. It sets
        /// MaximoRetiroFecha, FechaFinPromedio and FechaIniPromedio on every call, even on a cache
        /// hit, because the cache check comes after them. If dNumVinculacion is not the last
        /// vinculación in LastOne, nothing is cached and 0 is returned.
        /// </summary>
        private Decimal PromedioIngConcepto(String CodConcepto, int MesesAtras)
        {
            decimal valor = 0;
            decimal valor1 = 0;
            decimal DiasHistorico = 0;
            DataTable ValorDiasPeriodo = new DataTable();
            decimal dDiasPeriodo = 0;
            decimal dIngresoDia = 0;
            decimal dIngresoPeriodo = 0;
            decimal dIngresoAjuste = 0;
            DataRow[] drs = LastOne.Select(); DataRow[] drs1; String clavehash;
            // The last row of LastOne decides which vinculación counts as current; row order in
            // LastOne therefore matters.
            decimal LastNumvinculacion = drs.AsEnumerable().Select(x => x.Field<decimal>("Numvinculacion")).Last();
            // Latest retirement date among rows of that vinculación; a null RetiroFecha maps to
            // default(DateTime), so with no retirement the maximum stays at that default.
            MaximoRetiroFecha = drs.AsEnumerable().Where(x => x.Field<decimal>("NumVinculacion") == LastNumvinculacion)
                .Select(x => x.Field<object>("RetiroFecha") != null ? x.Field<DateTime>("RetiroFecha") : new DateTime())
                .Max();
            // With a retirement date the average ends there; otherwise it ends at the liquidation
            // end date.
            FechaFinPromedio = MaximoRetiroFecha != new DateTime() ? DateTime.Parse(MaximoRetiroFecha.ToString()) : dtFechaFinLiq;
            // The window starts MesesAtras-1 months before the end, but never before January 1 of
            // the frequency end year. Example: with MesesAtras 6 and an end in March, five months
            // back lands in the prior year, so the start is clamped to January 1.
            FechaIniPromedio =
                FechaFinPromedio.AddMonths(-MesesAtras + 1) < new DateTime(dtFechaFinFrec.Year, 1, 1) ?
                new DateTime(dtFechaFinFrec.Year, 1, 1)
                :
                FechaFinPromedio.AddMonths(-MesesAtras + 1);
            // Rows with days per vinculación in the current frequency window; their distinct
            // Numvinculacion values drive the loop below.
            ValorDiasPeriodo = this.bdLiq.ValorDiasPeriodo(CodConcepto, dtFechaIniFrec, dtFechaFinFrec);
            drs1 = ValorDiasPeriodo.Select();
            // The key holds only the concept and month count, not the dates computed above.
            clavehash = String.Format("Promingc({0},{1})"
          , CodConcepto.ToString(), MesesAtras.ToString());
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            if (dNumVinculacion.Equals(LastNumvinculacion))
            {
                // More than one row in LastOne takes the multi-vinculación path; otherwise only
                // the current vinculación's window is used.
                if (drs.AsEnumerable().Select(x => x.Field<decimal>("NumVinculacion")).Count() > 1)
                {
                    foreach (decimal d in ValorDiasPeriodo.AsEnumerable().Select(x => x.Field<decimal>("Numvinculacion")).Distinct())
                    {
                        // DiasHistorico accumulates days across vinculaciones in frequency order
                        // until it passes 180.
                        DiasHistorico += this.bdLiq.ValorFechas1(CodConcepto, dtFechaIniFrec, dtFechaFinFrec, d);

                        if (drs.AsEnumerable().Select(x => x.Field<decimal>("NumVinculacion")).Count() >= 1)
                        {
                            if (DiasHistorico > 180)
                            {
                                // When the current vinculación alone fills exactly 180 days in the
                                // averaging window, its days and income replace the partial
                                // build-up and the loop ends.
                                if (this.bdLiq.ValorFechas1(CodConcepto, FechaIniPromedio, FechaFinPromedio, d) == 180 &&
                                    d.Equals(LastNumvinculacion))
                                {
                                    // A nonzero day count below 30 is raised to 30, so a short
                                    // period is treated as one full month. Here d equals
                                    // LastNumvinculacion, which equals dNumVinculacion, so both
                                    // lookups query the same vinculación.
                                    valor1 = this.bdLiq.ValorFechas1(CodConcepto, FechaIniPromedio, FechaFinPromedio, d) < 30 && this.bdLiq.ValorFechas1(CodConcepto, FechaIniPromedio, FechaFinPromedio, dNumVinculacion) != 0 ?
                                        30 : this.bdLiq.ValorFechas1(CodConcepto, FechaIniPromedio, FechaFinPromedio, dNumVinculacion);
                                    ValorDiasPromedio = ValorDiasPromedio + valor1;
                                    // Ingreso Promedio Nomina  
                                    IngrtPromedio = IngrtPromedio + this.bdLiq.SumaFechaNominaEmpleadoProm(FechaIniPromedio, FechaFinPromedio, d);
                                    break;
                                }

                                // Past 180 days the income of this vinculación is spread per day
                                // so an adjustment can be prorated.
                                dDiasPeriodo = this.bdLiq.ValorFechas1(CodConcepto, dtFechaIniFrec, FechaFinPromedio, d);

                                dIngresoPeriodo = this.bdLiq.SumaFechaNominaEmpleadoProm(dtFechaIniFrec, FechaFinPromedio, d);
                                dIngresoDia = dIngresoPeriodo / dDiasPeriodo;

                                // Absolute gap between accumulated days and 180. Example: 150 days
                                // accumulated gives 30; at a daily income of 20,000 the adjustment
                                // adds 600,000 and the days become 180.
                                dDiasPeriodo = (ValorDiasPromedio - 180) * (((ValorDiasPromedio - 180) < 0) ? -1 : 1);
                                dIngresoAjuste = dDiasPeriodo * dIngresoDia;

                                ValorDiasPromedio = ValorDiasPromedio + dDiasPeriodo;

                                IngrtPromedio = IngrtPromedio + dIngresoAjuste;
                                break;
                            }

                            // Below 180 days the whole frequency-window days and income of this
                            // vinculación are added and the loop continues.
                            ValorDiasPromedio = ValorDiasPromedio + this.bdLiq.ValorFechas1(CodConcepto, dtFechaIniFrec, FechaFinPromedio, d);

                            IngrtPromedio = IngrtPromedio + this.bdLiq.SumaFechaNominaEmpleadoProm(dtFechaIniFrec, FechaFinPromedio, d);
                        }
                    }
                }
                else
                {
                    // Single-vinculación case: same 30-day floor for short nonzero periods, then
                    // the window's income is added.
                    valor1 = (this.bdLiq.ValorFechas1(CodConcepto, FechaIniPromedio, FechaFinPromedio, dNumVinculacion) < 30 && this.bdLiq.ValorFechas1(CodConcepto, FechaIniPromedio, FechaFinPromedio, dNumVinculacion) != 0 ?
                    30 : this.bdLiq.ValorFechas1(CodConcepto, FechaIniPromedio, FechaFinPromedio, dNumVinculacion));
                    ValorDiasPromedio = ValorDiasPromedio + valor1;

                    IngrtPromedio = IngrtPromedio + this.bdLiq.SumaFechaNominaEmpleadoProm(FechaIniPromedio, FechaFinPromedio, dNumVinculacion);
                }


                // Over 30 days the income is scaled to a 30-day month. Example: 6,000,000 over 180
                // days divides by 6, giving 1,000,000. With 30 days or fewer the total income is
                // returned as it stands.
                if (ValorDiasPromedio > 30)
                {
                    valor = IngrtPromedio / (ValorDiasPromedio / 30);
                    CacheFunciones.Add(clavehash, valor);
                    // The accumulators are fields, so they are reset to zero after each computed
                    // result to keep the next concept from inheriting them.
                    IngrtPromedio = 0; ValorDiasPromedio = 0;
                }
                else
                {
                    valor = IngrtPromedio;
                    CacheFunciones.Add(clavehash, valor);
                    IngrtPromedio = 0; ValorDiasPromedio = 0;
                }

            }

            return (decimal)valor;
        }
        /// <summary>
        /// FechaIni arrives as a string, and the query also receives the liquidation dates from
        /// fields; those dates are not part of the cache key.
        /// </summary>
        private decimal InfoAdicional(String CodInfoAdicional, String FechaIni)
        {
            decimal valor;
            String clavehash = String.Format("InfoAdicional({0}, {1})", CodInfoAdicional, FechaIni);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.InfoAdicional(CodInfoAdicional, FechaIni, dtFechaIniLiq, dtFechaFinLiq);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }
        /// <summary>
        /// Sums payroll history between two payroll codes instead of dates; the database call again
        /// takes type and class first.
        /// </summary>
        private decimal SumaHistNomina(String NominaIni, String NominaFin, String TipoConcepto,
             String ClaseConcepto, String CondAdicional)
        {
            decimal valor;
            String clavehash = String.Format("SumaHistNomina({0}, {1}, {2}, {3}, {4})", NominaIni, NominaFin,
                TipoConcepto, ClaseConcepto, CondAdicional);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];
            valor = this.bdLiq.SumaHistNomina(TipoConcepto, ClaseConcepto, NominaIni, NominaFin, CondAdicional);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }
        /// <summary>
        /// Date-bounded payroll history sum with its own key prefix, separate from
        /// SumaHistNominaFecha.
        /// </summary>
        private decimal SumaHNominaFecha(DateTime FechaIni, DateTime FechaFin, String TipoConcepto,
             String ClaseConcepto, String CondAdicional)
        {
            decimal valor;
            String clavehash = String.Format("SumaHNominaFecha({0}, {1}, {2}, {3}, {4})", FechaIni, FechaFin,
                TipoConcepto, ClaseConcepto, CondAdicional);

            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.SumaHNominaFecha(TipoConcepto, ClaseConcepto, FechaIni, FechaFin, CondAdicional);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }
        /// <summary>
        /// Cached employee sum for a concept and class over a date range.
        /// </summary>
        private decimal SumaEmpFecha(string CodConcepto, string ClaseConcepto, DateTime FechaIni, DateTime FechaFin)
        {
            decimal valor;
            String clavehash = String.Format("SumaEmpFecha({0}, {1}, {2}, {3})", CodConcepto, ClaseConcepto, FechaIni, FechaFin);

            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.SumaEmpFecha(CodConcepto, ClaseConcepto, FechaIni, FechaFin);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }
        /// <summary>
        /// The key includes the evaluator's current payroll code, so the same concept and dates
        /// under another payroll get separate entries.
        /// </summary>
        private decimal SumaNominaConcepto(string CodConcepto, DateTime FechaFinActual, DateTime FechaFinMax)
        {
            decimal valor;
            object valor1 = 0;
            String clavehash = String.Format("SumaNominaConcepto({0}, {1}, {2}, {3})", CodConcepto, this.sCodNomina, FechaFinActual, FechaFinMax);

            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];
            // Only when the current period is the last one is the concept's current formula value
            // passed in; otherwise 0 is passed.
            if (FechaFinActual.Equals(FechaFinMax))
                valor1 = FormulaValor(CodConcepto);
            valor = this.bdLiq.SumaNominaConcepto(CodConcepto, this.sCodNomina, FechaFinActual, FechaFinMax, Convert.ToDecimal(valor1));
            // On that last period dtFechaConcepto is moved to the frequency end date as a side
            // effect.
            if (FechaFinActual.Equals(FechaFinMax))
                dtFechaConcepto = dtFechaFinFrec;
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Cached retention-table percentage for a date and taxable base; the decimal base is
        /// formatted into the key, so each distinct base gets its own entry.
        /// </summary>
        private decimal PorcTablaRetencion(DateTime Fecha, decimal Base)
        {
            decimal valor;
            String clavehash = String.Format("PorcTablaRetencion({0},{1})", Fecha, Base);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.PorcTablaRetencion(Fecha, Base);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Cached value of an element in a parameter group as of a date, read from
        /// bdLiq.ValorGrupo.
        /// </summary>
        private decimal TablaValores(String Grupo, String Elemento, DateTime Fecha)
        {
            decimal valor;
            String clavehash = String.Format("TablaValores({0},{1},{2})", Grupo, Elemento, Fecha);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.ValorGrupo(Grupo, Elemento, Fecha);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// A fixed key with no arguments, so the first result is reused for as long as the cache
        /// lives.
        /// </summary>
        private String Sexo()
        {
            String valor;
            String clavehash = "Sexo";
            if (CacheFunciones.ContainsKey(clavehash))
                return (String)CacheFunciones[clavehash];

            valor = this.bdLiq.Sexo();
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Cached periodic novelty value for a concept as of a date.
        /// </summary>
        private decimal NovPer(String CodConcepto, DateTime Fecha)
        {
            decimal valor;
            String clavehash = String.Format("NovPer({0},{1})", CodConcepto, Fecha);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.NovPeriodicaValor(CodConcepto, Fecha);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Cached result of the retention procedure for a date.
        /// </summary>
        private decimal ProcRteFte(DateTime Fecha)
        {
            decimal valor;
            String clavehash = String.Format("ProcRteFte({0})", Fecha);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = this.bdLiq.ProcedimientoRteFte(Fecha);
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Sums Valor over every formulation row of the given type. A row of that type with a null
        /// Valor throws, so all such concepts must be computed before this runs. After the first
        /// call the total is taken from the cache.
        /// </summary>
        private decimal SumaTipoConcepto(String TipoConcepto)
        {
            decimal valor;
            String clavehash = String.Format("SumaTipoConcepto({0})", TipoConcepto);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            valor = 0;
            foreach (EvbeLio.CL.BD.FormulaLiqDs.FormulacionRow fr in bdLiq.TablaFormulacion)
            {
                if (fr.TipoConcepto == TipoConcepto)
                {
                    if (fr.IsValorNull())
                        throw new System.ApplicationException("Error en SumaTipoConcepto. Revise prioridad de " + fr.CodConcepto);
                    valor = valor + fr.Valor;
                }
            }
            CacheFunciones.Add(clavehash, valor);
            return valor;
        }

        /// <summary>
        /// Sums deductions that fit under the non-deductible limit. Deductions are taken in
        /// priority order, and each is accepted only if income minus the accepted total and this
        /// deduction stays at or above the limit for that concept. Skipping one does not stop later
        /// ones. Example: income 1000, limit 400, deductions 300, 400, 200 gives accept 300 (700
        /// left), skip 400 (300 left), accept 200 (500 left), total 500.
        /// </summary>
        private decimal SumaEgresos()
        {
            String clavehash = String.Format("SumaEgresos()");
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            decimal valorIng;
            decimal valorEgrEstPub = 0;
            Boolean isDescuentoNombre = ConfigurarLimiteND();
            decimal LIMND;
            decimal LIMND2;

            // LIMND is required and must already be calculated; LIMND2 is optional and falls back
            // to -1.
            if (FormulaCalculada(CS_LIMND))
                LIMND = FormulaValor(CS_LIMND);
            else
                throw new System.ApplicationException("Error en SumaEgresos. Revise prioridad de LIMND");

            if (FormulaCalculada(CS_LIMND2))
                LIMND2 = FormulaValor(CS_LIMND2);
            else
                LIMND2 = -1;




            valorIng = SumaTipoConcepto("I");
            // Rows of type D ordered by prioridaddescuento then prioridaddescuento2; this order
            // decides which deductions fit first.
            DataView dvFormula = new DataView(this.bdLiq.TablaFormulacion, "tipoconcepto = 'D'", "prioridaddescuento, prioridaddescuento2", DataViewRowState.CurrentRows);
            FormulaLiqDs.FormulacionRow frow;
            for (int i = 0; i < dvFormula.Count; i++)
            {
                frow = (FormulaLiqDs.FormulacionRow)dvFormula[i].Row;
                if (frow.IsValorNull())
                    throw new System.ApplicationException("Error en SumaEgresos. Revise prioridad de " + frow.CodConcepto);

                // The limit is recomputed per concept from the configuration flag and both limits,
                // and stored in the dLimiteRevisar field.
                dLimiteRevisar = ConfigurarLimiteND(isDescuentoNombre, frow.CodConcepto, LIMND, LIMND2);


                if ((valorIng - (valorEgrEstPub + frow.Valor)) >= dLimiteRevisar)
                    valorEgrEstPub = valorEgrEstPub + frow.Valor;
            }
            CacheFunciones.Add(clavehash, valorEgrEstPub);
            return valorEgrEstPub;

        }

        private decimal SumaIng()
        {
            return SumaTipoConcepto("I");
        }

        /// <summary>
        /// A configuration value of "N", in any case, selects the limited deduction sum; any other
        /// value sums all D concepts without limits.
        /// </summary>
        private decimal SumaEgr()
        {
            if (this.Configuracion.sSumaEgresos.Equals("N", StringComparison.OrdinalIgnoreCase))
                return SumaEgresos();
            else
                return SumaTipoConcepto("D");
        }

        /// <summary>
        /// Returns the occasional novelty's value for the concept, or 0 when none exists; this
        /// result is not cached.
        /// </summary>
        private decimal NovOcasional(string CodConcepto)
        {
            decimal nValorOcasional = 0;

            DataTable tablaNovOcasional = (LiquidacionDs.NovOcasionalDataTable)bdLiq.dsLiquidacion.Tables["NovOcasional"];

            LiquidacionDs.NovOcasionalRow drNovOcasional = bdLiq.TablaNovOcasional.FindByCodConcepto(CodConcepto);

            if (drNovOcasional != null)
            {
                // Outside recalculation and batch liquidation, and only when the non-deductible
                // limit is to be recalculated, the novelty's creation ticks become the secondary
                // deduction priority.
                if (iCodProceso != enumProcesoL.RecalcularLiquidacion &&
                    iCodProceso != enumProcesoL.LiquidacionLote &&
                    iCodProceso != enumProcesoL.LiquidacionLoteDefinitiva
                    && EsLimiteNoDeducibleARecalc)
                    lPrioridadDescuento2 = drNovOcasional.FECHACREACION.Ticks;

                if (drNovOcasional != null)
                {
                    nValorOcasional = drNovOcasional.Valor;
                }


            }
            return nValorOcasional;
        }

        /// <summary>
        /// Counts days in the inclusive range that fall on the given weekday and are not absence or
        /// vacation. An unknown day code throws, and a start after the end yields 0. Example:
        /// Mondays over two full weeks with one Monday on vacation gives 1.
        /// </summary>
        public decimal ContadorDiaFechaEfectiva(DateTime FechaIni, DateTime FechaFin, String Dia)
        {
            String clavehash = String.Format("ContadorDiaFechaEfectiva({0},{1},{2})", FechaIni, FechaFin, Dia);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            DateTime dtIterador;
            decimal ContadorDias = 0;

            DayOfWeek enumDiaDeseado;

            switch (Dia)
            {
                case "L": enumDiaDeseado = DayOfWeek.Monday; break;
                case "M": enumDiaDeseado = DayOfWeek.Tuesday; break;
                case "MI": enumDiaDeseado = DayOfWeek.Wednesday; break;
                case "J": enumDiaDeseado = DayOfWeek.Thursday; break;
                case "V": enumDiaDeseado = DayOfWeek.Friday; break;
                case "S": enumDiaDeseado = DayOfWeek.Saturday; break;
                case "D": enumDiaDeseado = DayOfWeek.Sunday; break;
                default: throw new System.ApplicationException("Variable Dia invalida. ContadorDiaFecha");
            }

            dtIterador = FechaIni;
            while (dtIterador <= FechaFin)
            {
                if (dtIterador.DayOfWeek == enumDiaDeseado)
                {
                    if (!EsAusenciaoVacaciones(dtIterador))
                        ContadorDias++;//Suma
                }
                dtIterador = dtIterador.AddDays(1);
            }
            CacheFunciones.Add(clavehash, ContadorDias);
            return ContadorDias;
        }

        /// <summary>
        /// Counts inclusive days that are neither absence or vacation nor non-working in calendar
        /// CodCalendario, checking one day at a time.
        /// </summary>
        public decimal DiasHabilesCalendario(DateTime FechaIni, DateTime FechaFin, decimal CodCalendario)
        {
            String clavehash = String.Format("DiasHabilesCalendario({0},{1},{2})", FechaIni, FechaFin, CodCalendario);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            DateTime dtIterador;
            decimal ContadorDias = 0;

            dtIterador = FechaIni;
            while (dtIterador <= FechaFin)
            {
                if (!EsAusenciaoVacaciones(dtIterador))
                    if (!this.EsDiaNoHabilCalendario(dtIterador, CodCalendario))
                        ContadorDias++;//Suma                
                dtIterador = dtIterador.AddDays(1);
            }

            CacheFunciones.Add(clavehash, ContadorDias);
            return ContadorDias;
        }

        /// <summary>
        /// When the control flag is "S", caps a periodic novelty so that accumulated, liquidated,
        /// other linked concepts and this value do not exceed the first row's ValorTotal. A
        /// ValorTotal of 0 or less means no cap.
        /// </summary>
        public decimal LimiteNovPeriodica(string sCodConcepto, decimal dValor)
        {
            String clavehash = String.Format("novperlimitevalortotal({0})", sCodConcepto);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            if (Configuracion.esCtrlValidaLimiteValorNovPer.Equals("S"))
            {
                LiquidacionDs.NovPeriodicaValoresDataTable drCargarLimiteNovPer =
               this.bdLiq.CargarLimiteNovPeriodica(sCodConcepto, dNumVinculacion);

                if (drCargarLimiteNovPer != null)
                    if (drCargarLimiteNovPer.Rows.Count > 0)
                    {
                        if (drCargarLimiteNovPer[0].ValorTotal > 0)
                        {
                            decimal valorTotal = drCargarLimiteNovPer[0].ValorTotal;
                            decimal valorAcumulado = drCargarLimiteNovPer[0].ValorAcumulado;
                            decimal valorOtraNovedad = 0;
                            decimal valorNovLiquida = drCargarLimiteNovPer[0].ValorLiquidacion;

                            for (int i = 0; i < drCargarLimiteNovPer.Rows.Count; i++)
                            {

                                // Other concepts in the result, compared case-insensitively, add
                                // their current formula values, so they must already be
                                // calculated.
                                if (drCargarLimiteNovPer[i].CodConcepto != null)
                                    if (String.Compare(
                                        drCargarLimiteNovPer[i].CodConcepto,
                                        sCodConcepto,
                                        true) != 0)
                                        valorOtraNovedad = valorOtraNovedad +
                                                       FormulaValor(drCargarLimiteNovPer[i].CodConcepto);
                            }

                            // Example: total 1000, accumulated 600, others 100, liquidated 0 and a
                            // requested 500 add up to 1200, so the value becomes 1000 - 700 = 300.
                            if (valorAcumulado + dValor + valorOtraNovedad + valorNovLiquida
                              >= valorTotal)
                                dValor = valorTotal - (valorAcumulado + valorOtraNovedad + valorNovLiquida);

                            // A result already past the total is floored at 0 rather than going
                            // negative.
                            if (dValor < 0)
                                dValor = 0;

                        }
                    }
            }
            return dValor;
        }

        /// <summary>
        /// Monthly average of a concept from history plus current values, divided by history plus
        /// current days, then times 30. Example: 900,000 over 90 days gives 10,000 a day, so
        /// 300,000. Zero or negative days return 0.
        /// </summary>
        private decimal PromConcepto(String CodConcepto, string CodConceptoDias, DateTime FechaIni, DateTime FechaFin)
        {
            String clavehash = String.Format("PromConcepto({0},{1},{2},{3})", CodConcepto, CodConceptoDias, FechaIni, FechaFin);
            if (CacheFunciones.ContainsKey(clavehash))
                return (decimal)CacheFunciones[clavehash];

            Decimal vhistorico = this.bdLiq.ValorFechas(CodConcepto, FechaIni, FechaFin) + this.ValorActual(CodConcepto);
            Decimal dhistorico = this.bdLiq.ValorFechas(CodConceptoDias, FechaIni, FechaFin) + this.ValorActual(CodConceptoDias);

            if (dhistorico > 0)
            {
                decimal dPromDia = vhistorico / dhistorico;
                dPromDia = dPromDia * 30;
                return dPromDia;
            }
            return 0;
        }

        /// <summary>
        /// The date parameters share names with the evaluator's fields and hide them, so the
        /// caller's dates are the ones passed to the query.
        /// </summary>
        public decimal IngresoBaseCotizaVac(string CodConcepto, string CodColeccion, DateTime dtFechaIniLiq, DateTime dtFechaFinLiq)
        {
            decimal decIngresoBaseCotizacion = 0;

            decIngresoBaseCotizacion = this.bdLiq.ValorBaseCotizacionVacaciones(
                  CodConcepto
                  , CodColeccion
                  , dtFechaIniLiq
                  , dtFechaFinLiq
                  );

            return decIngresoBaseCotizacion;
        }

        /// <summary>
        /// Same as IngresoBaseCotizaVac but for incapacity periods, with no caching.
        /// </summary>
        public decimal IngresoBaseCotizaIncap(string CodConcepto, string CodColeccion, DateTime dtFechaIniLiq, DateTime dtFechaFinLiq)
        {
            decimal decIngresoBaseCotizacion = 0;

            decIngresoBaseCotizacion = this.bdLiq.ValorBaseCotizacionIncapacidades(
                   CodConcepto
                  , CodColeccion
                  , dtFechaIniLiq
                  , dtFechaFinLiq
                  );

            return decIngresoBaseCotizacion;
        }

        /// <summary>
        /// In a definitive liquidation this returns 0 and skips the cache; otherwise it converts
        /// the current vacation days into a number of periods for the vinculación.
        /// </summary>
        private decimal VacacionesNumeroPeriodos(DateTime FechaFin)
        {
            if (!bLiqDef)
            {
                String clavehash = String.Format("pvnpt({0})", FechaFin);
                if (CacheFunciones.ContainsKey(clavehash))
                    return (decimal)CacheFunciones[clavehash];
                decimal DiasCor = this.DiasCorrientesVacaciones(FechaFin);
                decimal valor = this.bdLiq.VacacionesNumeroPeriodos(this.dNumVinculacion, DiasCor);
                CacheFunciones.Add(clavehash, valor);
                return valor;
            }
            else return 0;
        }
        /// <summary>
        /// Prorates the basic salary, preferring BASICOENCARGO over BASICO and using 0 if neither
        /// symbol exists. It divides by the frequency's day difference and multiplies by the DIASL
        /// value. Example: 3,000,000 over a 30-day difference with 15 days gives 1,500,000.
        /// </summary>
        public decimal ValorPromedioBasico()
        {
            decimal basi = 0m;
            decimal ValorBasico = this.Simbolos.ContainsKey("BASICOENCARGO")
                                   ? decimal.Parse(Simbolos["BASICOENCARGO"].ToString())
                                   : this.Simbolos.ContainsKey("BASICO")
                                   ? decimal.Parse(Simbolos["BASICO"].ToString()) : 0m;
            basi = ValorBasico / EVROLIN.HG.Comun.Fecha.DiferenciaDias(dtFechaIniFrec, dtFechaFinFrec) * FormulaValor(CS_DIASL);
            return basi;
        }

        /// <summary>
        /// Pays a third of the basic salary at ingress, prorated by days and capped across calls.
        /// The running total dValorTotalTP resets when the employee changes, so calls for one
        /// employee must come together.
        /// </summary>
        public decimal AfiliacionTerceraParte()
        {
            if (dCodEmpleadoTP != dCodEmpleado)
            {
                dCodEmpleadoTP = dCodEmpleado;
                dValorTotalTP = 0;
            }


            decimal dValorTercerasPartes = 0;
            decimal dValorAcumTercerasPartes = 0;
            decimal dValorBasicoTP = bdLiq.BasicoXFechaInicio(dCodEmpleado, dtFechaIngreso);
            decimal dValorTopeTerceraParte = dValorBasicoTP / 3;

            DateTime Fecha = Convert.ToDateTime(dtFechaIngreso);
            dValorAcumTercerasPartes = bdLiq.ValidarPagosTerceraParte(dCodEmpleado, Fecha.Year.ToString(), Configuracion.sConceptoValorTP);

            // Nothing is paid when payroll ingress is after the frequency end and no payments are
            // accumulated, or when the ingress year is before the year preceding the frequency
            // start.
            if (dtFechaIngresoNomina > dtFechaFinFrec && dValorAcumTercerasPartes <= 0)
                return 0;

            if (Fecha.Year < dtFechaIniFrec.AddYears(-1).Year)
                return 0;

            // A positive running total replaces the stored accumulation with that total; otherwise
            // the stored accumulation stays as it is.
            dValorAcumTercerasPartes += (dValorTotalTP > 0 ? dValorTotalTP - dValorAcumTercerasPartes : dValorTotalTP);

            if (dValorAcumTercerasPartes >= dValorTopeTerceraParte)
                return 0;

            // Example: basic 900,000 gives a cap of 300,000; 15 days gives 150,000, and with
            // 200,000 already accumulated this is cut to 100,000.
            dValorTercerasPartes = (dValorTopeTerceraParte / 30) * FormulaValor(Configuracion.sConceptoDiasTP);


            if (dValorTercerasPartes + dValorAcumTercerasPartes >= dValorTopeTerceraParte)
                dValorTercerasPartes = dValorTopeTerceraParte - dValorAcumTercerasPartes;

            dValorTotalTP += dValorTercerasPartes;

            return dValorTercerasPartes;
        }
        /// <summary>
        /// Returns 1 if the cargo matrix lists the concept for this vinculación, else 0. The lookup
        /// tries in order an exact company cargo, then a blank company cargo with a matching cargo,
        /// then both blank with a matching cargo type. The first level that matches wins.
        /// </summary>
        private decimal CargoMatriz(object CodConcepto)
        {
            var match = dtCargoMatriz.Rows.Cast<DataRow>()
                    .Where(row => row["CODCONCEPTO"].ToString() == CodConcepto.ToString() &&
                                 row["CODCARGOEMPRESA"].ToString() == drVinculacionDet.CodCargoEmpresa &&
                                 row["CODCARGO"].ToString() != null && row["CODCARGOTIPO"].ToString() != null);

            if (match.Count() == 0)
                match = dtCargoMatriz.Rows.Cast<DataRow>()
                .Where(row => row["CODCONCEPTO"].ToString() == (CodConcepto.ToString()) &&
                              String.IsNullOrEmpty(row["CODCARGOEMPRESA"].ToString()) &&
                              row["CODCARGO"].ToString() == drVinculacionDet.CodCargo);

            
            if (match.Count() == 0)
                match = dtCargoMatriz.Rows.Cast<DataRow>()
                .Where(row => row["CODCONCEPTO"].ToString() == (CodConcepto.ToString()) &&
                              String.IsNullOrEmpty(row["CODCARGOEMPRESA"].ToString()) &&
                              String.IsNullOrEmpty(row["CODCARGO"].ToString()) && row["CODCARGOTIPO"].ToString() == drVinculacionDet.CodCargoTipo);

            return match.Count() > 0 ? 1 : 0;
        }
        #endregion
    }
}
