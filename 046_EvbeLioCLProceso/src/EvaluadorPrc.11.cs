/*
 * Helper functions for the payroll formula evaluator, in the partial EvaluadorPrc class, that
 * count days of periodic novelties, vacations and working days, read schema variables, cap
 * periodic discounts by their balance and choose deduction limits. They share class state: the
 * liquidation and frequency dates, the hire and retirement dates, the data access object bdLiq and
 * the CacheFunciones dictionary. Many functions cache their result under a key built from the
 * function name and its arguments, and check the cache before adding, so repeated calls in one
 * evaluation reuse the value. IniciarConfiguraciones fills the flags and numbers that several of
 * these methods read, such as bValidaDia31, bContarDia31, esAnticipado, iPeriodosAtras and
 * dDiasConfigurados.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorPrc : BasePrc
    {
        /// <summary>
        /// Sums the days of every NovPeriodicaDias30 row whose CodConcepto matches, returning 0
        /// when the table is empty or nothing matches. It also sets lPrioridadDescuento2 to the
        /// FechaIni ticks of each matching row, so after the loop it holds the ticks of the last
        /// matching row in table order.
        /// </summary>
        private decimal NovPeriodicaDias30(string CodConcepto)
        {
            LiquidacionDs.NovPeriodicaDias30DataTable dt;
            LiquidacionDs.NovPeriodicaDias30Row dr;
            decimal iDias;
            DateTime FechaFin;
            decimal iTotalDias = 0;
            dt = bdLiq.TablaNovPeriodicaDias30;
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dr = (LiquidacionDs.NovPeriodicaDias30Row)dt.Rows[i];
                    if (dr.CodConcepto == CodConcepto)
                    {
                        lPrioridadDescuento2 = dr.FechaIni.Ticks;
                        // The column is checked by name because reading the typed FechaFin
                        // property of a null cell throws; an open row is counted up to the
                        // liquidation end date dtFechaFinLiq.
                        FechaFin = dr.IsNull("FechaFin") ? dtFechaFinLiq : dr.FechaFin;
                        // A concept ending in "31" whose row starts and ends on day 31 counts as
                        // one day, added to the running total.
                        if ((CodConcepto.EndsWith("31") & dr.FechaIni.Day == 31) && dr.FechaIni.Date == FechaFin.Date)
                            iTotalDias += (decimal)(FechaFin.AddDays(1) - dr.FechaIni).Days;
                        else
                        {
                            // Every other matching row is measured by DiferenciaDiasFraccion2 from
                            // its start to its end, or to the substituted end date when FechaFin
                            // is null.
                            iDias = DiferenciaDiasFraccion2(dr.FechaIni, FechaFin);
                            iTotalDias += iDias;
                        }
                    }
                }
            }
            return iTotalDias;
        }

        /// <summary>
        /// Returns 1 when dtFechaFinLiq falls on the day that Fecha.UltimoDia gives for its month,
        /// or when bLiqDef is set, and 0 otherwise.
        /// </summary>
        private int UltimoDia()
        {
            if (dtFechaFinLiq.Day == Fecha.UltimoDia((DateTime)dtFechaFinLiq))
                return 1;
            else if (bLiqDef)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// The cast throws if bdLiq.FechaIniVacBase() does not yield a date.
        /// </summary>
        private DateTime FechaIniVacBase()
        {
            return (DateTime)bdLiq.FechaIniVacBase();
        }
        /// <summary>
        /// Turns the bUltimoDiaLiq flag into 1 or 0 so it can be used as a number.
        /// </summary>
        private int UltimoDiaLiq()
        {
            return (bUltimoDiaLiq ? 1 : 0);
        }

        /// <summary>
        /// Counts working days bounded by the employment: the start is raised to dtFechaIngreso,
        /// and only in a definitive liquidation (bLiqDef) the end is lowered to dtFechaRetiro. The
        /// raw count from Fecha.DiferenciaDias is adjusted for month ends, then the non-working
        /// days that DiasNoHabiles finds in the vinculation's calendar are subtracted.
        /// </summary>
        private decimal DiasHabiles(DateTime FechaIni, DateTime FechaFin)
        {
            decimal iCodCalendario;
            decimal iDiferenciaDias;
            decimal iDiasNoHabiles;
            DateTime dtFechaInicial = FechaIni < dtFechaIngreso ? dtFechaIngreso : FechaIni;
            DateTime dtFechaFinal = bLiqDef ? (FechaFin < dtFechaRetiro ? FechaFin : dtFechaRetiro) : FechaFin;

            iCodCalendario = bdLiq.CodCalendarioVinculacion();
            iDiferenciaDias = (decimal)Fecha.DiferenciaDias(dtFechaInicial, dtFechaFinal);

            // An end date on day 31 adds one day to the raw count.
            if (dtFechaFinal.Day == 31)
                iDiferenciaDias = iDiferenciaDias + 1;

            // The February adjustments are skipped when start and end are the same date, so a
            // one-day range keeps its raw count.
            if (dtFechaInicial != dtFechaFinal)
            {
                // Only day and month are checked: an end on 28 February subtracts 2 even in a leap
                // year, and an end on 29 February subtracts 1.
                if (dtFechaFinal.Day == 28 && dtFechaFinal.Month == 2)
                    iDiferenciaDias = iDiferenciaDias - 2;

                if (dtFechaFinal.Day == 29 && dtFechaFinal.Month == 2)
                    iDiferenciaDias = iDiferenciaDias - 1;
            }

            // A UtilHGBD is opened on Motor for this one query and disposed by the using block.
            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            {
                iDiasNoHabiles = bdUtilHG.DiasNoHabiles(iCodCalendario, dtFechaInicial, dtFechaFinal);
            }
            // No lower bound is applied to the difference.
            return iDiferenciaDias - iDiasNoHabiles;
        }

        /// <summary>
        /// Same steps as DiasHabiles, but the dates are used as given, with no clamping to the hire
        /// or retirement date; DiasFraccionNovedadPeriodica calls it after clamping to the
        /// liquidation period itself.
        /// </summary>
        private decimal DiasHabilesSinAcotar(DateTime FechaIni, DateTime FechaFin)
        {
            decimal iCodCalendario;
            decimal iDiferenciaDias;
            decimal iDiasNoHabiles;
            DateTime dtFechaInicial = FechaIni;
            DateTime dtFechaFinal = FechaFin;

            iCodCalendario = bdLiq.CodCalendarioVinculacion();
            iDiferenciaDias = (decimal)Fecha.DiferenciaDias(dtFechaInicial, dtFechaFinal);
            if (dtFechaFinal.Day == 31)
                iDiferenciaDias = iDiferenciaDias + 1;
            if (dtFechaInicial != dtFechaFinal)
            {
                if (dtFechaFinal.Day == 28 && dtFechaFinal.Month == 2)
                    iDiferenciaDias = iDiferenciaDias - 2;
                if (dtFechaFinal.Day == 29 && dtFechaFinal.Month == 2)
                    iDiferenciaDias = iDiferenciaDias - 1;
            }

            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            {
                iDiasNoHabiles = bdUtilHG.DiasNoHabiles(iCodCalendario, dtFechaInicial, dtFechaFinal);
            }
            return iDiferenciaDias - iDiasNoHabiles;
        }

        /// <summary>
        /// Counts days of a periodic novelty that fall before the current frequency, from the
        /// novelty's start to the day before dtFechaIniFrec. Modo 1 uses Fecha.DiferenciaDias, 2
        /// counts calendar days with both ends included, 3 counts working days through DiasHabiles.
        /// It returns 0 when the novelty has no start date, when bdLiq.ValorFechas reports a
        /// nonzero value for the concept over that span, or when the novelty starts after that
        /// span.
        /// </summary>
        private decimal DiasSinPagoNovedadPeriodica(int Modo, string sCodConcepto, string sCodConceptoNovP)
        {
            // The process-type check runs before the cache lookup, so these process types never
            // get a cached value.
            if (iCodProceso == enumProcesoL.InterrupcionMasivaIBC ||
			    iCodProceso == enumProcesoL.Normal||
                                iCodProceso == enumProcesoL.Certificado)
                throw new ApplicationException(
                    "No se puede usar la función DiasSinPago() en procesos de Retroactivo: " + sCodConcepto + ".");

            // The key holds the mode and both concept codes, so each combination is computed once
            // and then read from the cache.
            string IndClave = "diassinpagonovp(" + Modo + "," + sCodConcepto + "," + sCodConceptoNovP + ")";
            if (CacheFunciones.ContainsKey(IndClave))
                return (decimal)CacheFunciones[IndClave];

            decimal iDias = 0;
            DateTime FechaInicialConcepto = FechaIniNovPeriodica(sCodConceptoNovP);
            // A start equal to 1 January 1900 is treated as no novelty; the zero is cached so the
            // lookup is not repeated.
            if (FechaInicialConcepto.Equals(DateTime.Parse("01/01/1900")))
            {
                CacheFunciones.Add(IndClave, iDias);
                return iDias;
            }

            // FechaAnterior is the last day before the current frequency; for example, with
            // dtFechaIniFrec on 16 March the span ends on 15 March.
            DateTime FechaAnterior = dtFechaIniFrec.AddDays(-1);
            decimal yaProcesado = bdLiq.ValorFechas(sCodConcepto, FechaInicialConcepto, FechaAnterior);

            // A start equal to FechaAnterior still passes this check and is counted.
            if (yaProcesado != 0 || FechaInicialConcepto > FechaAnterior)
            {
                CacheFunciones.Add(IndClave, iDias);
                return iDias;
            }

            switch (Modo)
            {
                case 1:
                    iDias = Fecha.DiferenciaDias(FechaInicialConcepto, FechaAnterior);
                    break;
                case 2:
                    // The +1 includes both the first and the last day in the count.
                    iDias = Fecha.DateDiff("d", FechaInicialConcepto.Date, FechaAnterior.Date) + 1;
                    break;
                case 3:
                    // Going through DiasHabiles also clamps the span to the hire date and, in a
                    // definitive liquidation, to the retirement date.
                    iDias = DiasHabiles(FechaInicialConcepto, FechaAnterior);
                    break;
                // An unknown mode throws before anything is cached.
                default:
                    throw new ApplicationException("Modo no válido: " + Modo.ToString() + " en funcion DiasSinPago().");
            }
            CacheFunciones.Add(IndClave, iDias);
            return iDias;
        }

        /// <summary>
        /// Counts the days of a periodic novelty that fall inside the liquidation period: its start
        /// is raised to dtFechaIniLiq and its end lowered to dtFechaFinLiq, and a missing end (1
        /// January 1900) is read as running to dtFechaFinLiq. The modes match
        /// DiasSinPagoNovedadPeriodica, except that mode 3 uses DiasHabilesSinAcotar. For example,
        /// a novelty from 10 February to 20 April in a liquidation of 1 to 31 March is counted over
        /// 1 to 31 March.
        /// </summary>
        private decimal DiasFraccionNovedadPeriodica(int Modo, string sCodConcepto, string sCodConceptoNovP)
        {
            if (iCodProceso == enumProcesoL.InterrupcionMasivaIBC ||
			    iCodProceso == enumProcesoL.Normal||
                                iCodProceso == enumProcesoL.Certificado)
                throw new ApplicationException(
                    "No se puede usar la función DiasFraccionNovP() en procesos de Retroactivo: " + sCodConcepto + ".");

            string IndClave = "diasfraccionnovp(" + Modo + "," + sCodConcepto + "," + sCodConceptoNovP + ")";
            if (CacheFunciones.ContainsKey(IndClave))
                return (decimal)CacheFunciones[IndClave];

            decimal iDias = 0;
            DateTime FechaInicialConcepto = FechaIniNovPeriodica(sCodConceptoNovP);

            // With no start date the zero is cached and the end date is never read.
            if (FechaInicialConcepto.Equals(DateTime.Parse("01/01/1900")))
            {
                CacheFunciones.Add(IndClave, iDias);
                return iDias;
            }

            if (FechaInicialConcepto < dtFechaIniLiq)
                FechaInicialConcepto = dtFechaIniLiq;

            DateTime FechaFinalConcepto = FechaFinNovPeriodica(sCodConceptoNovP);
            if (FechaFinalConcepto.Equals(DateTime.Parse("01/01/1900")) || FechaFinalConcepto > dtFechaFinLiq)
                FechaFinalConcepto = dtFechaFinLiq;
            switch (Modo)
            {
                case 1:
                    iDias = Fecha.DiferenciaDias(FechaInicialConcepto, FechaFinalConcepto);
                    break;
                case 2:
                    iDias = Fecha.DateDiff("d", FechaInicialConcepto.Date, FechaFinalConcepto.Date) + 1;
                    break;
                case 3:
                    iDias = DiasHabilesSinAcotar(FechaInicialConcepto, FechaFinalConcepto);
                    break;
                default:
                    throw new ApplicationException(
                        "Modo no válido: " + Modo.ToString() + " en funcion DiasFraccionNovP().");
            }
            CacheFunciones.Add(IndClave, iDias);
            return iDias;
        }

        /// <summary>
        /// Reads one column of a schema variable for dCodEsquema over the liquidation period and
        /// caches the raw object, so a null or DBNull result is cached and returned too. The key
        /// holds only the variable and column codes, not the schema or the dates.
        /// </summary>
        private Object VariableEsquemaColumna(string CodVariable, string Columna)
        {
            Object objValor;
            string IndClave = "variableesquema(" + CodVariable + "," + Columna + ")";

            if (CacheFunciones.ContainsKey(IndClave))
                return CacheFunciones[IndClave];

            objValor = bdLiq.VariableEsquemaColumna(CodVariable, (string)Columna, dCodEsquema, dtFechaIniLiq,
                dtFechaFinLiq);

            CacheFunciones.Add(IndClave, objValor);

            return objValor;
        }

        /// <summary>
        /// Returns Valor, or ValorDefecto when Valor is null or DBNull, converted by the
        /// case-insensitive TipoDato: F parses a DateTime and N a decimal, both from the value's
        /// text under the current culture, and C returns the text. Both values missing, or an
        /// unknown type code, throws.
        /// </summary>
        private object SiNulo(object Valor, object ValorDefecto, string TipoDato)
        {
            object microsoftUCValor = null;

            try
            {
                if (Valor != null && Valor != DBNull.Value)
                {
                    microsoftUCValor = Valor;
                }
                else if (ValorDefecto != null && ValorDefecto != DBNull.Value)
                {
                    microsoftUCValor = ValorDefecto;
                }
                else throw new ApplicationException("El valor por defecto NO puede ser nulo");

                switch (TipoDato.ToUpper())
                {
                    case "F":
                        return DateTime.Parse(microsoftUCValor.ToString());
                    case "N":
                        return decimal.Parse(microsoftUCValor.ToString());
                    case "C":
                        return microsoftUCValor.ToString();
                    default:
                        throw new ApplicationException("NO es un tipo de dato conocido");
                }
            }
            catch (ApplicationException ex)
            {
                // Its own ApplicationExceptions are rethrown with the same message, so they reach
                // the caller unchanged instead of being reported as conversion errors.
                throw new ApplicationException(ex.Message);
            }
            catch (Exception)
            {
                // Any other failure, such as a FormatException from Parse, becomes a message
                // naming the value and the target type: "fecha" for F and "numero" for anything
                // else.
                throw new ApplicationException("El valor " + (microsoftUCValor != null
                    ? microsoftUCValor.ToString()
                    : null) + " NO se puede convertir a " +
                                               (TipoDato.ToUpper() == "F" ? "fecha" : "numero"));
            }
        }

        /// <summary>
        /// Returns the last day of the pay period containing the given date for the current
        /// vinculation's frequency. A 30-day frequency gives the month end; a 15-day frequency
        /// gives the 15th up to day 15 and the month end after it, so 20 February 2024 gives 29
        /// February and 10 February gives 15 February. Other day counts throw, and the time of day
        /// is dropped. Inside this method Fecha is the parameter, not the date helper class.
        /// </summary>
        private DateTime UltimoDiaFrecuencia(DateTime Fecha)
        {
            decimal iDiasFrecuencia = bdLiq.DiasFrecuencia(drVincDetActual.CodFrecuencia);
            if (iDiasFrecuencia == 30)
                return new DateTime(Fecha.Year, Fecha.Month, DateTime.DaysInMonth(Fecha.Year, Fecha.Month));
            else if (iDiasFrecuencia == 15)
            {
                if (Fecha.Day <= 15)
                    return new DateTime(Fecha.Year, Fecha.Month, (int)iDiasFrecuencia);
                else
                    return new DateTime(Fecha.Year, Fecha.Month, DateTime.DaysInMonth(Fecha.Year, Fecha.Month));
            }
            else
                throw new ApplicationException("La frecuencia de pago tiene mal definidos los dias");
        }

        /// <summary>
        /// Looks back iPeriodosAtras years from dtFechaFinFrec and passes that span, the
        /// sCodConcepto field and the given vinculation novelty code to bdLiq.IncBas; with
        /// iPeriodosAtras at 2, a frequency ending 31 March 2024 queries from 31 March 2022.
        /// </summary>
        private decimal IncBas(string CodVinculacionNovedad)
        {
            DateTime FechaInicialIncBas = dtFechaFinFrec.AddYears(iPeriodosAtras * -1);
            return bdLiq.IncBas(FechaInicialIncBas, dtFechaFinFrec, sCodConcepto, CodVinculacionNovedad);
        }

        /// <summary>
        /// Counts vacation days taken in the liquidation period. VacacionesInformacion tells
        /// whether there are vacations and fills the day type, the start (FechaSus) and the return
        /// date (FechaRei) through ref arguments. Only the start is raised to dtFechaIniLiq. Type H
        /// counts working days in the vinculation's calendar, C counts calendar days with both ends
        /// included, D uses Fecha.DiferenciaDias, and any other type throws.
        /// </summary>
        private decimal VacacionesDiasTomados()
        {
            bool tieneVac;
            int iCalendario;
            string TipoDias = "";
            // These 1900 dates are only initial values for the ref arguments.
            DateTime FechaSus = new DateTime(1900, 1, 1);
            DateTime FechaRei = new DateTime(1900, 1, 1);

            tieneVac = bdLiq.VacacionesInformacion(dtFechaIniLiq, dtFechaFinLiq, ref TipoDias, ref FechaSus, ref FechaRei);
            if (!tieneVac)
                return 0;

            FechaSus = FechaSus > dtFechaIniLiq ? FechaSus : dtFechaIniLiq;
            if (TipoDias == "H")
            {
                iCalendario = (int)bdLiq.CodCalendarioVinculacion();
                using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
                {
                    return bdUtilHG.DiferenciaDiasHabiles(iCalendario, FechaSus, FechaRei);
                }
            }
            else if (TipoDias == "C")
            {
                return Fecha.DateDiff("D", FechaSus, FechaRei) + 1;
            }
            else if (TipoDias == "D")
            {
                return Fecha.DiferenciaDias(FechaSus, FechaRei);
            }
            else
                throw new ApplicationException("El tipo de dias de vacaciones no es soportado. Metodo VacacionesDiasTomados");
        }

        /// <summary>
        /// Prorates the accumulated proportional quota to the retirement date as quota × days from
        /// subscription start to dtFechaRetiro ÷ dDiasConfigurados; a quota of 1200 over 180 days
        /// with 360 configured gives 600. The result is cached under a fixed key, but the two bdLiq
        /// queries and the day count run before the cache check on each call. A dDiasConfigurados
        /// of 0 makes the decimal division throw DivideByZeroException.
        /// </summary>
        private Object CupoRetiro()
        {
            decimal dDias;
            string IndClave = "cuporetiro";
            DateTime dtFechaSusVac = bdLiq.ObtenerFechaInicialSuscripcion(dtFechaRetiro);
            decimal dCupoProporcionalAcum = bdLiq.ObtenerCupoProporcionalEmpleado(dtFechaRetiro);
            dDias = Fecha.DiferenciaDias(dtFechaSusVac, dtFechaRetiro);
            if (CacheFunciones.ContainsKey(IndClave))
                return CacheFunciones[IndClave];
            else
            {
                Object objValor = ((decimal)dCupoProporcionalAcum * dDias / dDiasConfigurados);
                CacheFunciones.Add(IndClave, objValor);
                return objValor;
            }
        }

        /// <summary>
        /// Returns the days from subscription start to dtFechaRetiro, cached under a fixed key; a
        /// start of 1 January 1900 gives 0, which is cached too. The decimal comes from parsing the
        /// text of the DiferenciaDias result.
        /// </summary>
        private decimal DifDiasSusRet()
        {
            string IndClave = "difdiassusret";
            DateTime dtFechaSus;
            decimal dDifDias = 0;
            dtFechaSus = bdLiq.ObtenerFechaInicialSuscripcion(dtFechaRetiro);
            if (CacheFunciones.ContainsKey(IndClave))
                return (decimal)CacheFunciones[IndClave];
            else
            {
                if (dtFechaSus != DateTime.Parse("01/01/1900"))
                    dDifDias = decimal.Parse(Fecha.DiferenciaDias(dtFechaSus, dtFechaRetiro).ToString());

                CacheFunciones.Add(IndClave, dDifDias);
                return dDifDias;
            }
        }

        /// <summary>
        /// Sums the benefit payments: the amount already paid between the subscription start and
        /// dtFechaRetiro, plus the current value of each concept listed in
        /// TablaConceptoPagoBeneficio. Each listed concept must already have its formula calculated
        /// in this evaluation, so its formula must be evaluated before this one; otherwise an error
        /// naming the concept is thrown and nothing is cached.
        /// </summary>
        private decimal CalcularValorPagoBeneficios()
        {
            decimal Total = 0, Total2;
            Total2 = 0;
            string IndClave = "valorpagobeneficios";
            DateTime dtFechaSus = bdLiq.ObtenerFechaInicialSuscripcion(dtFechaRetiro);
            Total2 = bdLiq.ObtenerVlrPagadoBeneficios(dtFechaSus, dtFechaRetiro);

            if (CacheFunciones.ContainsKey(IndClave))
                return (decimal)CacheFunciones[IndClave];
            else
            {
                Total = 0;
                // This call fills TablaConceptoPagoBeneficio, which the loop below reads, so it
                // must come first.
                bdLiq.ObtenerConceptoPagoBeneficio(dtFechaRetiro);
                FormulaLiqDs.FormulacionRow dr;
                foreach (LiquidacionDs.ConceptoPagoBeneficioRow dr2 in bdLiq.TablaConceptoPagoBeneficio)
                {
                    dr = dtFormulas.FindByCodConcepto(dr2.ctopagobeneficio);
                    if (FormulaCalculada(dr.CodConcepto))
                        Total = Total + dr.Valor;
                    else
                        throw new ApplicationException(
                            "Error en ValorPagoBeneficio: No se puede verificar el valor del concepto en liquidacion actual. Revise prioridad de " +
                            dr2.ctopagobeneficio);
                }
                Total = Total + Total2;
                CacheFunciones.Add(IndClave, Total);
                return Total;
            }
        }

        /// <summary>
        /// Reads the balance concept code for the liquidation end date once and caches it.
        /// </summary>
        private string ObtenerConceptoSaldo()
        {
            string IndClave = "conceptosaldo";

            if (CacheFunciones.ContainsKey(IndClave))
                return (string)CacheFunciones[IndClave];
            else
            {
                string Saldo = bdLiq.ObtenerConceptoSaldo(dtFechaFinLiq);
                CacheFunciones.Add(IndClave, Saldo);
                return Saldo;
            }
        }

        /// <summary>
        /// A concept has balance handling when SaldoConcepto has an entry for it, whatever that
        /// entry holds.
        /// </summary>
        private bool ManejaSaldo(string CodConcepto)
        {
            if (SaldoConcepto.ContainsKey(CodConcepto))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Remaining balance of a periodic novelty: ValorTotal minus ValorAcumulado minus the
        /// amount held in SaldoConcepto; a total of 1000, 600 accumulated and 150 held leave 250.
        /// Returns 0 when there is no row or either value is null, and also when the accumulated
        /// value exceeds the total, after adding a P warning to Errores.
        /// </summary>
        private decimal Saldo(string CodConcepto)
        {
            LiquidacionDs.NovPeriodicaDataTable dt = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            LiquidacionDs.NovPeriodicaRow dr = dt.FindByCodConcepto(CodConcepto);
            if (dr == null)
                return 0;
            else if (dr.IsValorAcumuladoNull() || dr.IsValorTotalNull())
                return 0;
            else if (dr.ValorAcumulado > dr.ValorTotal)
            {
                Errores.Add(new ErrorEval("P", dCodEmpleado, CodConcepto, dCodEsquema, iCodFormulaGrupo, "Precaucion, El Valor acumulado es mayor al valor total "));
                return 0;
            }
            else
                return (dr.ValorTotal - (dr.ValorAcumulado + (decimal)SaldoConcepto[CodConcepto]));
        }

        /// <summary>
        /// Returns the filing date of the concept's periodic novelty, and throws when the concept
        /// has no NovPeriodica row.
        /// </summary>
        private DateTime FechaRadicacionNovPeriodica(string CodConcepto)
        {
            LiquidacionDs.NovPeriodicaDataTable dt = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            LiquidacionDs.NovPeriodicaRow dr = dt.FindByCodConcepto(CodConcepto);
            if (dr == null)
                throw new Exception(string.Format("Error al invocar la funcion FechaRadicacionNovPeriodica. No existe NovPeriodica para {0}", CodConcepto));
            else
                return dr.FechaRadicacion;
        }

        /// <summary>
        /// Caps the value at the remaining balance for concepts with balance handling; other
        /// concepts pass through. A value of 300 with a balance of 250 gives 250, and a balance of
        /// 0 from any of Saldo's zero cases gives 0 for a positive value.
        /// </summary>
        private decimal VerificarSaldo(string CodConcepto, decimal ValorActual)
        {
            if (!ManejaSaldo(CodConcepto))
                return ValorActual;
            else
                return Math.Min(Saldo(CodConcepto), ValorActual);
        }

        /// <summary>
        /// True only when the concept has a NovPeriodica row whose DescuentoLibranzaTipo is not N;
        /// no row gives false.
        /// </summary>
        private bool EsConceptoLibranza(string CodConcepto)
        {
            LiquidacionDs.NovPeriodicaDataTable dt = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            LiquidacionDs.NovPeriodicaRow dr = dt.FindByCodConcepto(CodConcepto);
            if (dr != null)
            {
                return dr.DescuentoLibranzaTipo != "N";
            }
            return false;
        }

        /// <summary>
        /// Adds up vacation days within the liquidation period over every span from
        /// ObtenerVacacionesTomadasFechas (key as start, value as end), each clamped to
        /// dtFechaIniLiq and dtFechaFinLiq. With diasHabiles it adds working days and, when
        /// bValidaDia31 is set, subtracts the days 31 that CantidadDia reports with its flag true.
        /// Without it, it adds DiasNoHabiles and, when bContarDia31 is set, subtracts the days 31
        /// reported with the flag false. One UtilHGBD serves all spans and is disposed in the
        /// finally block.
        /// </summary>
        private decimal VacacionesTomadasDiasMes(bool diasHabiles)
        {
            DateTime FechaIni;
            DateTime FechaFin;
            decimal diasActual = 0;
            int CodCalendario = (int)bdLiq.CodCalendarioVinculacion();
            int cantDia31Excluido = 0;
            var fechasTomadas = bdLiq.ObtenerVacacionesTomadasFechas(dtFechaIniLiq, dtFechaFinLiq,
                esAnticipado);
            // With no spans it returns 0 without opening a UtilHGBD.
            if (!fechasTomadas.Count.Equals(0))
            {
                UtilHGBD bdUtilHG = new UtilHGBD(Motor);
                try
                {
                    foreach (var fecha in fechasTomadas)
                    {
                        FechaIni = fecha.Key > dtFechaIniLiq ? fecha.Key : dtFechaIniLiq;
                        FechaFin = fecha.Value < dtFechaFinLiq ? fecha.Value : dtFechaFinLiq;

                        if (diasHabiles)
                        {
                            diasActual = diasActual + bdUtilHG.DiferenciaDiasHabiles(CodCalendario, FechaIni, FechaFin);
                            if (bValidaDia31)
                            {
                                cantDia31Excluido = bdUtilHG.CantidadDia(CodCalendario, FechaIni, FechaFin, 31, true);
                                diasActual = diasActual - cantDia31Excluido;
                            }
                        }
                        else
                        {
                            diasActual = diasActual +
                                         bdUtilHG.DiasNoHabiles(CodCalendario, FechaIni, FechaFin);
                            if (bContarDia31)
                            {
                                cantDia31Excluido = bdUtilHG.CantidadDia(CodCalendario, FechaIni, FechaFin, 31, false);
                                diasActual = diasActual - cantDia31Excluido;
                            }
                        }
                    }
                }
                finally
                {
                    if (bdUtilHG != null) bdUtilHG.Dispose();
                }

                return diasActual;
            }

            return 0;
        }

        /// <summary>
        /// When the double limit is enabled, converts sFechaAplicacionLimite (yyyy/MM/dd) into
        /// dtFechaAplicacionLimite, which the overload below compares against filing dates. A
        /// conversion failure is rethrown with the text in the message. Returns whether the double
        /// limit applies.
        /// </summary>
        private bool ConfigurarLimiteND()
        {
            if (bAplicarDobleLimite)
            {
                try
                {
                    dtFechaAplicacionLimite = Convertir.FechaNeutralALocal(sFechaAplicacionLimite);
                }
                catch
                {
                    throw new ApplicationException(string.Format(
                        "Error convirtiendo {0} (yyyy/MM/dd) a fecha para Aplicacion Limite",
                        sFechaAplicacionLimite));
                }
            }
            return bAplicarDobleLimite;
        }

        /// <summary>
        /// Returns limnd2 only when the double limit applies, the concept is a libranza concept and
        /// its novelty was filed after dtFechaAplicacionLimite; a filing on that exact date, or any
        /// other case, gets limnd. In the limnd2 case a value of -1 throws instead of being
        /// returned. EsConceptoLibranza being true means the NovPeriodica row exists, so
        /// FechaRadicacionNovPeriodica cannot hit its missing-row error here.
        /// </summary>
        private decimal ConfigurarLimiteND(bool aplicaDobleLimite, string codConcepto, decimal limnd, decimal limnd2)
        {
            if (aplicaDobleLimite)
            {
                if (EsConceptoLibranza(codConcepto))
                {
                    if (FechaRadicacionNovPeriodica(codConcepto) > dtFechaAplicacionLimite)
                    {
                        if (limnd2 == -1)
                            throw new ApplicationException("");
                        else
                            return limnd2;
                    }
                }
            }
            return limnd;
        }

        /// <summary>
        /// Metodo para seleccionar una informaion nomina
        /// </summary>
        /// <param name="Numvinculacion">Numero de vinculacion</param>
        /// <param name="VinculacionDet">Vinculacion det</param>
        /// <param name="CodNomina">Codigo Nomina</param>
        /// <param name="CodCentroCosto">Codigo centro de costo</param>
        /// <param name="CodDependencia">Codigo dependencia</param>
        /// <param name="CodNivelContratacion">Codigo de nivel contratacion</param>
        /// <param name="CodCargoEmpresa">Codigo cargo por empresa</param>
        /// <returns>La informacion nomina</returns>
        public LiquidacionDs.InformacionNominaRow SeleccionarInformacionNomina(decimal Numvinculacion,
            decimal VinculacionDet, string CodNomina, string CodCentroCosto, string CodDependencia,
            decimal CodNivelContratacion, string CodCargoEmpresa)
        {
            // This local LiquidacionBD hides the bdLiq field and is disposed on return; the result
            // is the first InformacionNomina row, or null when the query finds none.
            using (LiquidacionBD bdLiq = new LiquidacionBD(Motor))
            {
                bdLiq.SeleccionarInformacionNomina(Numvinculacion, VinculacionDet, CodNomina, CodCentroCosto, CodDependencia, CodNivelContratacion, CodCargoEmpresa);

                LiquidacionDs.InformacionNominaRow drInfNom = bdLiq.InformacionNomina.FirstOrDefault();
                return drInfNom;
            }
        }

        /// <summary>
        /// Iniciar las variables de configuracion
        /// </summary>
        public void IniciarConfiguraciones()
        {
            dValorMaximo = decimal.Parse(Motor.LeerConfiguracion(1163, "1000000000").ToString());
            sMetodoVacAnualOMensual = Motor.LeerConfiguracion(6049, "S");
            // Palabra holds the comma-separated parts of setting 6101; with the fallback it is the
            // one element N.
            Palabra = Motor.LeerConfiguracion(6101, "N").Split(',');

            // The double-limit flag and its date text are used by ConfigurarLimiteND.
            bAplicarDobleLimite = Motor.LeerConfiguracion(1225, "N").Equals("S", StringComparison.OrdinalIgnoreCase);
            sFechaAplicacionLimite = Motor.LeerConfiguracion(1224, "2000/01/01");

            sMensajeNeto = Motor.LeerConfiguracion(6098, "Precaucion. Empleado liquidado en neto cero (0)");
            sNoPropConcepto = Motor.LeerConfiguracion(122, "");
            sSumaEgresos = Motor.LeerConfiguracion(6131, "N");
            bVacacionesAnticiparPago = Motor.LeerConfiguracion(137, "S").Equals("S", StringComparison.OrdinalIgnoreCase);
            // int.Parse and decimal.Parse throw on a non-numeric setting, which stops the
            // configuration at that point.
            NumDiasNoJustificados = int.Parse(Motor.LeerConfiguracion(6143, "1"));
            // bBorrarVacDerecho is true when setting 6049 is N, the same setting that fills
            // sMetodoVacAnualOMensual.
            bBorrarVacDerecho = Motor.LeerConfiguracion(6049, "S").Equals("N", StringComparison.OrdinalIgnoreCase);
            iPeriodosAtras = int.Parse(Motor.LeerConfiguracion(1035, "2"));
            dDiasConfigurados = decimal.Parse(Motor.LeerConfiguracion(1067, "360"));
            // esAnticipado reads the same setting as bVacacionesAnticiparPago and holds the same
            // value; VacacionesTomadasDiasMes passes it to ObtenerVacacionesTomadasFechas.
            esAnticipado = Motor.LeerConfiguracion(137, "S").
                Equals("S", StringComparison.OrdinalIgnoreCase);
            // bValidaDia31 and bContarDia31 are true when their settings are N, switching on the
            // day-31 subtraction in VacacionesTomadasDiasMes for working and non-working counts.
            bValidaDia31 = Motor.LeerConfiguracion(6129, "S").
                Equals("N", StringComparison.OrdinalIgnoreCase);
            bContarDia31 = Motor.LeerConfiguracion(6130, "S").
                Equals("N", StringComparison.OrdinalIgnoreCase);
            sConceptoDiasTP = Motor.LeerConfiguracion(6176, CS_DIASL);
            sConceptoValorTP = Motor.LeerConfiguracion(6177, "APTTER");
            sConceptoTiempoServicio = Motor.LeerConfiguracion(6213, "TIESER");

            // A vacation rounding of 0 takes the general rounding, which is copied before the
            // negative check. So with 1101 at -1 and 6066 at 0, both first become -1 and then both
            // become 2; with 1101 at 3 and 6066 at 9, the vacation rounding ends at 3.
            dDecRedondeo = int.Parse(Motor.LeerConfiguracion(1101, "0").ToString()).Equals(0)
                ? 0
                : int.Parse(Motor.LeerConfiguracion(1101, "0").ToString());
            dDecRedondeoVac = int.Parse(Motor.LeerConfiguracion(6066, "0").ToString()).Equals(0)
                ? dDecRedondeo
                : int.Parse(Motor.LeerConfiguracion(6066, "0").ToString());

            if (dDecRedondeo < 0)
                dDecRedondeo = 2;

            if (dDecRedondeoVac < 0)
                dDecRedondeoVac = 2;

            if (dDecRedondeoVac > 7)
                dDecRedondeoVac = dDecRedondeo;

            // Both service-time concept tables are loaded through the bdLiq field, so that field
            // must already be set when this runs.
            dtConceptosSumTiempoServicio = bdLiq.CargarConceptosSumTiempoServicio();
            dtConceptosReiTiempoServicio = bdLiq.CargarConceptosReiTiempoServicio();
        }
    }
}
