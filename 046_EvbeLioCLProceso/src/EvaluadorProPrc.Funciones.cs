/*
 * This partial class holds the helper functions that payroll formulas call while the liquidation
 * evaluator runs. They count days for periodic novelties, vacations and working days, work out
 * balances and non-deductible limits, read scheme variables, and write error messages. Their input
 * comes from the tables loaded in bdLiq and from fields this class shares: the liquidation dates
 * (dtFechaIniLiq, dtFechaFinLiq), the frequency dates, the hire and retirement dates, and the
 * process codes. Many functions store their result in CacheFunciones under a key built from the
 * function name and its arguments, so a repeated call returns the first result. Because entries
 * are added with Add, each of these functions checks for the key before storing.
 * NovPeriodicaDias30 also adds or updates detail lines in _liquidacionDetLista, and several
 * functions change branch when the process is a partial retroactive or a reliquidation.
 */
#region 0.1 USING

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;


#endregion

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        #region 0.2 ATRIBUTOS

        // dtFechaRetiro stands in EvaluadorProPrc.cs

        #endregion

        #region 1.0 FUNCIONES

        private decimal NovPeriodicaDias30(string CodConcepto)
        {
            // Sums the days of every periodic-novelty row for the concept, from the row's start to
            // its end, or to the liquidation end when FechaFin is null. Each row's own count is
            // also stored as a "VN" detail line for the liquidation end date.
            DateTime dtFechaFin;
            decimal rt = 0;
            // The key holds only the concept code, so a later call for the same concept returns
            // the stored sum without rebuilding the detail lines.
            string sFuncion = "NovPeriodicaDias30(" + CodConcepto + ")";

            if (CacheFunciones.ContainsKey(sFuncion))
            {
                return (decimal)CacheFunciones[sFuncion];
            }

            LiquidacionDs.NovPeriodicaDias30DataTable dtNpDias30 = bdLiq.TablaNovPeriodicaDias30;
            if (dtNpDias30.Rows.Count > 0)
            {
                foreach(LiquidacionDs.NovPeriodicaDias30Row drNovPer in dtNpDias30.AsEnumerable().Where(x => x.CodConcepto == CodConcepto)){
                    // After the loop, this field holds the start ticks of the last matching row
                    // processed, or keeps its earlier value when no row matches.
                    lPrioridadDescuento2 = drNovPer.FechaIni.Ticks;
                    dtFechaFin = drNovPer.IsNull("FechaFin") ? dtFechaFinLiq : drNovPer.FechaFin;
                    decimal retorno;
                    // si el concepto va hasta el fin del mes y se encuentra en el mes retirado uno el día
                    // esto para temas de vaciones anticipadas no se compute los días
                    if (CodConcepto.EndsWith("31") && drNovPer.FechaIni.Day == 31 && drNovPer.FechaIni.Date == dtFechaFin.Date)
                    {

                        // Handles a concept code ending in "31" whose novelty both starts and ends
                        // on day 31. The count is end plus one day minus start: a row from 31 Jan
                        // to 31 Jan gives (1 Feb - 31 Jan).Days = 1.
                        retorno = (dtFechaFin.AddDays(1) - drNovPer.FechaIni).Days;
                        rt += retorno;
                    }
                    else
                    {
                        // Every other row takes its day count from DiferenciaDiasFraccion2 over
                        // the row's start and its end, which falls back to dtFechaFinLiq when
                        // FechaFin is null.
                        retorno = DiferenciaDiasFraccion2(drNovPer.FechaIni, dtFechaFin);
                        rt += retorno;
                    }
                    
                    // The new sequence is the list size plus one at the moment the row is
                    // processed. The post-increment in the initializer changes only this local.
                    Int32 iSecuenciaC = _liquidacionDetLista.Count + 1;

                    // A detail already present for the same concept, novelty row and period end has
                    // its value overwritten rather than being added a second time.
                    LiquidacionDet_MCL _liquidacionDet = _liquidacionDetLista.FirstOrDefault(x => x.CODCONCEPTO == CodConcepto && x.FECHA == dtFechaFinLiq && x.SECUENCIANOVPERIODICA == drNovPer.SecuenciaNovPeriodica);
                    if (_liquidacionDet != null)
                        _liquidacionDet.VALOR = retorno;
                    else
                    {
                        _liquidacionDet = new LiquidacionDet_MCL()
                        {
                            NUMVINCULACION = dNumVinculacion,
                            CODCONCEPTO = CodConcepto,
                            FECHA = dtFechaFinLiq,
                            CODPROCEDENCIA = (decimal)iCodProcedencia,
                            CODNOMINA = sCodNomina,
                            CLASECONCEPTO = "VN",
                            SECUENCIA = iSecuenciaC++,
                            CODPROCESO = (decimal)iCodProceso,
                            SECUENCIANOVPERIODICA = drNovPer.SecuenciaNovPeriodica,
                            VALOR = retorno,
                        };

                        _liquidacionDetLista.Add(_liquidacionDet);
                    }


                }
            }

            // Rows are added only after the cache check at the top has missed, so Add cannot meet
            // an existing key here. A concept with no rows caches 0.
            CacheFunciones.Add(sFuncion, rt);
            return rt;

        }

        /// <summary>
        /// Returns 1 when the liquidation should include the last day of the month, 0 otherwise.
        /// The checks run in order and the first that applies decides.
        /// </summary>
        private int UltimoDia()
        {
            // If the liquidation starts after the frequency ends, the result is 0 whatever the
            // other flags say.
            if (dtFechaIniLiq > dtFechaFinFrec)
            {
                return 0;
            }

            if (dtFechaFinLiq.Day == EVROLIN.HG.Comun.Fecha.UltimoDia(dtFechaFinLiq))
            {
                //ultimo dia de liquidacion del mes
                return 1;
            }

            if (bLiqDef)
            {
                //si es final la liquidacion, siempre liquida el ultimo dia
                //del mes
                return 1;
            }

            // With the "S" setting, a period ending on the 30th of a 31-day month counts as
            // reaching month end. For example, 30 Jan returns 1.
            if (UltimoDiaLiquidacion == "S")
            {
                if (dtFechaFinLiq.Day == 30 && System.DateTime.DaysInMonth(dtFechaFinLiq.Year, dtFechaFinLiq.Month) == 31)
                    return 1;
            }

            // A partial retroactive process whose period ends before month end still counts the
            // last day.
            if (dtFechaFinLiq.Day < EVROLIN.HG.Comun.Fecha.UltimoDia(dtFechaFinLiq) &&
                (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
            {
                return 1;
            }
            return 0;
        }

        private DateTime FechaIniVacBase()
        {
            return bdLiq.FechaIniVacBase();
        } //FechaIniVacBase

        /// <summary>
        /// Turns the shared flag into 0 or 1 so formulas can use it as a number.
        /// </summary>
        private int UltimoDiaLiq()
        {
            if (bUltimoDiaLiq)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Counts working days in a range. The start is moved up to the hire date, and in a final
        /// liquidation the end is pulled back to the retirement date. The month-end adjustments are
        /// then applied, and the non-working days of the vinculación's calendar are subtracted.
        /// </summary>
        private decimal DiasHabiles(DateTime FechaIni, DateTime FechaFin)
        {
            DateTime dFecIni = (FechaIni < dtFechaIngreso) ? dtFechaIngreso : FechaIni;
            DateTime dFecFin = (bLiqDef) ? ((FechaFin < dtFechaRetiro) ? FechaFin : dtFechaRetiro) : FechaFin;

            decimal cod = bdLiq.CodCalendarioVinculacion();
            decimal Dias = EVROLIN.HG.Comun.Fecha.DiferenciaDias(dFecIni, dFecFin);

            // An end on day 31 adds one day to the count from DiferenciaDias.
            if (dFecFin.Day == 31)
                Dias = Dias + 1;

            // The February adjustments apply only when the range is more than one date. Ending on
            // 28 Feb subtracts 2 and ending on 29 Feb subtracts 1, before the non-working days are
            // taken off.
            if (dFecIni != dFecFin)
            {
                if (dFecFin.Day == 28 && dFecFin.Month == 2)
                    Dias = Dias - 2;
                if (dFecFin.Day == 29 && dFecFin.Month == 2)
                    Dias = Dias - 1;
            }

            decimal diasNoHabiles;

            // The UtilHGBD helper is created for this one query and disposed when the using block
            // ends.
            using (EVROLIN.HG.BD.UtilHGBD Du = new EVROLIN.HG.BD.UtilHGBD(Motor))
            {
                diasNoHabiles = Du.DiasNoHabiles(cod, dFecIni, dFecFin);
            }
            return (Dias - diasNoHabiles);

        }

        /// <summary>
        /// Same counting as DiasHabiles, but the range is not limited by the hire or retirement
        /// date. DiasFraccionNovedadPeriodica uses it in mode 3 after clamping the range to the
        /// liquidation period.
        /// </summary>
        private decimal DiasHabilesSinAcotar(DateTime FechaIni, DateTime FechaFin)
        {
            DateTime dFecIni = FechaIni;
            DateTime dFecFin = FechaFin;

            decimal cod = bdLiq.CodCalendarioVinculacion();
            decimal Dias = EVROLIN.HG.Comun.Fecha.DiferenciaDias(dFecIni, dFecFin);

            if (dFecFin.Day == 31)
                Dias = Dias + 1;

            if (dFecIni != dFecFin)
            {
                if (dFecFin.Day == 28 && dFecFin.Month == 2)
                    Dias = Dias - 2;
                if (dFecFin.Day == 29 && dFecFin.Month == 2)
                    Dias = Dias - 1;
            }

            decimal diasNoHabiles;

            using (EVROLIN.HG.BD.UtilHGBD Du = new EVROLIN.HG.BD.UtilHGBD(Motor))
            {
                diasNoHabiles = Du.DiasNoHabiles(cod, dFecIni, dFecFin);
            }
            return (Dias - diasNoHabiles);

        }


        /// <summary>
        /// Counts the unpaid days of a periodic novelty, from its start to the day before the
        /// current frequency begins. Modo chooses how days are counted, and retroactive cesantías,
        /// pension or salary-structure processes are rejected with an exception.
        /// </summary>
        private decimal DiasSinPagoNovedadPeriodica(int Modo, string sCodConcepto, string sCodConceptoNovP)
        {
            if ((iCodProceso == enumProcesoL.RetroactivoNominaCesantias ||
                iCodProceso == enumProcesoL.RetroactivoNominaPension ||
                iCodProceso == enumProcesoL.RetroactivoEstructuraSalarial))
                throw new ApplicationException("No se puede usar la función DiasSinPago() en procesos de Retroactivo: " + sCodConcepto + ".");


            string key = string.Format("diassinpagonovp({0},{1},{2})", Modo, sCodConcepto, sCodConceptoNovP);

            if (CacheFunciones.ContainsKey(key))
            {
                return (decimal)CacheFunciones[key];
            }
            DateTime dtFechaIni;
            decimal dRta = 0;

            dtFechaIni = FechaIniNovPeriodica(sCodConceptoNovP);

            // The date 1 Jan 1900 returned by FechaIniNovPeriodica means the novelty has no start.
            // Zero is cached and returned.
            if (dtFechaIni.Equals(DateTime.Parse("01/01/1900")))
            {
                CacheFunciones.Add(key, dRta);
                return dRta;
            }

            // FechaIng is the day before the frequency starts and closes every range counted
            // below.
            DateTime FechaIng = dtFechaIniFrec.AddDays(-1);

            //Si no tiene novedad, o la fecha de inicio de la novedad es posterior a la fecha de fin de vaciones, retorna cero
            if (!(EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso)) || EsProcesoReliquidaciones(ProcesoPrincipal.Proceso))
            {
                // In normal runs and reliquidations the result is zero in two cases: the concept
                // already has a value between the novelty start and FechaIng, or the novelty
                // starts after FechaIng.
                if (bdLiq.ValorFechas(sCodConcepto, dtFechaIni, FechaIng) != 0 || dtFechaIni > FechaIng)
                {
                    CacheFunciones.Add(key, dRta);
                    return dRta;
                }
            }
            else
            {
                // In partial retroactive runs the result is zero unless the history holds this
                // concept dated between the novelty start and the frequency end.
                if (!LiquidacionHistorica.Exists(x => x.CodConcepto == sCodConcepto && dtFechaIni <= x.Fecha && dtFechaFinFrec >= x.Fecha))
                {
                    CacheFunciones.Add(key, decimal.Zero);
                    return decimal.Zero;
                }
            }


            //Si es un pago mensual
            switch (Modo)
            {
                case 1:
                    dRta = EVROLIN.HG.Comun.Fecha.DiferenciaDias(dtFechaIni, FechaIng);
                    break;
                case 2:
                    // Mode 2 adds one to DateDiff so both end dates count as days.
                    dRta = EVROLIN.HG.Comun.Fecha.DateDiff("d", dtFechaIni, FechaIng) + 1;
                    break;
                case 3:
                    // Mode 3 counts working days and applies the hire and retirement limits of
                    // DiasHabiles.
                    dRta = DiasHabiles(dtFechaIni, FechaIng);
                    break;
                default:
                    // Any other Modo throws, and nothing is cached for the key.
                    throw new ApplicationException("Modo no válido: " + Modo.ToString() + " en funcion DiasSinPago().");
            }

            CacheFunciones.Add(key, dRta);
            return dRta;

        }

        /// <summary>
        /// Counts the days of a periodic novelty that fall inside the liquidation period. For
        /// example, a novelty from 10 Jan to 20 Feb in a 1–31 Jan liquidation is counted from 10 to
        /// 31 Jan.
        /// </summary>
        private decimal DiasFraccionNovedadPeriodica(int Modo, string sCodConcepto, string sCodConceptoNovP)
        {
            if ((iCodProceso == enumProcesoL.RetroactivoNominaCesantias ||
                iCodProceso == enumProcesoL.RetroactivoNominaPension ||
                iCodProceso == enumProcesoL.RetroactivoEstructuraSalarial))
                throw new ApplicationException("No se puede usar la función DiasFraccionNovP() en procesos de Retroactivo: " + sCodConcepto + ".");

            string key = string.Format("diasfraccionnovp({0},{1},{2})", Modo, sCodConcepto, sCodConceptoNovP);

            if (CacheFunciones.ContainsKey(key))
            {
                return (decimal)CacheFunciones[key];
            }
            DateTime dtFechaFin;
            decimal dRta = 0;

            DateTime dtFechaIni = FechaIniNovPeriodica(sCodConceptoNovP);

            if (dtFechaIni.Equals(DateTime.Parse("01/01/1900")))
            {
                CacheFunciones.Add(key, dRta);
                return dRta;
            }

            // The start is raised to the liquidation start. The sentinel check above runs first,
            // so a missing start is never clamped into a real date.
            if (dtFechaIni < dtFechaIniLiq)
                dtFechaIni = dtFechaIniLiq;

            dtFechaFin = FechaFinNovPeriodica(sCodConceptoNovP);
            //Si Fecha es cero o mayor a ultimo dia de frecuencia

            if (dtFechaFin.Equals(DateTime.Parse("01/01/1900")) || dtFechaFin > dtFechaFinLiq)
                dtFechaFin = dtFechaFinLiq;

            //Para Procesos de Retroactivo
            if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
            {
                // For partial retroactive processes, the concept must appear in the history within
                // the clamped range. Otherwise zero is cached.
                if (!LiquidacionHistorica.Exists(x => x.CodConcepto == sCodConcepto && dtFechaIni <= x.Fecha && dtFechaFin >= x.Fecha))
                {
                    CacheFunciones.Add(key, dRta);
                    return dRta;
                }
            }

            //Si es un pago mensual
            switch (Modo)
            {
                case 1:
                    dRta = EVROLIN.HG.Comun.Fecha.DiferenciaDias(dtFechaIni, dtFechaFin);
                    break;
                case 2:
                    dRta = EVROLIN.HG.Comun.Fecha.DateDiff("d", dtFechaIni, dtFechaFin) + 1;
                    break;
                case 3:
                    // Mode 3 uses the unclamped working-day count, because the range is already
                    // limited to the liquidation period.
                    dRta = DiasHabilesSinAcotar(dtFechaIni, dtFechaFin);
                    break;
                default:
                    throw new ApplicationException("Modo no válido: " + Modo.ToString() + " en funcion DiasFraccionNovP().");
            }

            CacheFunciones.Add(key, dRta);
            return dRta;

        }

        /// <summary>
        /// Reads a column of a scheme variable for dCodEsquema over the liquidation dates. The key
        /// leaves out the scheme and the dates, so a cached value is returned even if those fields
        /// change while the cache holds it.
        /// </summary>
        private object VariableEsquemaColumna(string CodVariable, string Columna)
        {
            object rt;
            string key = string.Format("variableesquema({0},{1})", CodVariable, Columna);

            if (CacheFunciones.ContainsKey(key))
            {
                return CacheFunciones[key];
            }
            rt = bdLiq.VariableEsquemaColumna(CodVariable, Columna, dCodEsquema, dtFechaIniLiq, dtFechaFinLiq);
            CacheFunciones.Add(key, rt);

            return rt;
        }

        /// <summary>
        /// Returns Valor, or ValorDefecto when Valor is null or DBNull, converted by TipoDato in
        /// any letter case: "F" to date, "N" to decimal, "C" to string. Throws when both values are
        /// missing or the type letter is unknown.
        /// </summary>
        private object SiNulo(object Valor, object ValorDefecto, string TipoDato)
        {
            object r = null;

            try
            {
                if (Valor != null && Valor != DBNull.Value)
                    r = Valor;
                else if (ValorDefecto != null && ValorDefecto != DBNull.Value)
                    r = ValorDefecto;
                else
                    throw new ApplicationException("El valor por defecto NO puede ser nulo");
                switch (TipoDato.ToUpper())
                {
                    case "F":
                        return DateTime.Parse(r.ToString());
                    case "N":
                        return decimal.Parse(r.ToString());
                    case "C":
                        return r.ToString();
                    default:
                        throw new ApplicationException("NO es un tipo de dato conocido");
                }
            }
            catch (ApplicationException a)
            {
                // The method's own ApplicationException messages are rethrown unchanged. Parse
                // failures fall to the generic branch below.
                throw new ApplicationException(a.Message);
            }
            catch (Exception)
            {
                // The message says "fecha" only for type "F" and "numero" for any other type.
                throw new ApplicationException("El valor " + r + " NO se puede convertir a " + ((TipoDato.ToUpper() == "F") ? "fecha" : "numero"));
            }
        }

        /// <summary>
        /// Returns the last day of the pay period that contains Fecha, based on the frequency's
        /// days. A 30-day frequency gives month end. A 15-day frequency gives the 15th for days up
        /// to 15, otherwise month end, so 20 Feb 2023 gives 28 Feb 2023. Other day counts throw.
        /// </summary>
        private DateTime UltimoDiaFrecuencia(DateTime Fecha)
        {

            decimal dDiasFrecuencia = bdLiq.DiasFrecuencia(drVincDetActual.CodFrecuencia);

            if (dDiasFrecuencia == 30)
            {
                return new DateTime(Fecha.Year, Fecha.Month, DateTime.DaysInMonth(Fecha.Year, Fecha.Month));
            }

            if (dDiasFrecuencia == 15)
            {
                if (Fecha.Day <= 15)
                {
                    return new DateTime(Fecha.Year, Fecha.Month, Decimal.ToInt32(dDiasFrecuencia));
                }

                return new DateTime(Fecha.Year, Fecha.Month, DateTime.DaysInMonth(Fecha.Year, Fecha.Month));
            }

            throw new ApplicationException("La frecuencia de pago tiene mal definidos los dias");

        }

        private decimal IncBas(string CodVinculacionNovedad)
        {
            DateTime dtFechaIni;
            // The window runs back Configuracion.iPeriodosAtras years from the frequency end. The
            // current sCodConcepto is passed along with the novelty code.
            dtFechaIni = dtFechaFinFrec.AddYears(Configuracion.iPeriodosAtras * -1);

            return bdLiq.IncBas(dtFechaIni, dtFechaFinFrec, sCodConcepto, CodVinculacionNovedad);
        }

        /// <summary>
        /// Counts the vacation days taken within the liquidation period. It returns zero when
        /// VacacionesInformacion finds no vacation.
        /// </summary>
        private decimal VacacionesDiasTomados()
        {
            bool flg;
            int codCalendario;
            string tipoDias = "";
            DateTime fIni = new DateTime(1900, 1, 1);
            DateTime fFin = new DateTime(1900, 1, 1);

            flg = bdLiq.VacacionesInformacion(dtFechaIniLiq, dtFechaFinLiq, ref tipoDias, ref fIni, ref fFin);

            if (!flg)
                return decimal.Zero;

            // Only the start is raised to the liquidation start. The end is used as
            // VacacionesInformacion returned it.
            fIni = (fIni > dtFechaIniLiq) ? fIni : dtFechaIniLiq;

            // "H" counts working days on the vinculación's calendar, "C" counts calendar days with
            // both ends included, and "D" uses DiferenciaDias. Any other type throws.
            if (tipoDias == "H")
            {
                codCalendario = Decimal.ToInt32(bdLiq.CodCalendarioVinculacion());

                using (EVROLIN.HG.BD.UtilHGBD Du = new EVROLIN.HG.BD.UtilHGBD(Motor))
                {

                    return Du.DiferenciaDiasHabiles(codCalendario, fIni, fFin);
                }
            }
            else if (tipoDias == "C")
                return EVROLIN.HG.Comun.Fecha.DateDiff("D", fIni, fFin) + 1;
            else if (tipoDias == "D")
                return EVROLIN.HG.Comun.Fecha.DiferenciaDias(fIni, fFin);
            else
                throw new ApplicationException("El tipo de dias de vacaciones no es soportado. Metodo VacacionesDiasTomados");
        }

        /// <summary>
        /// Prorates the retirement quota by the days from the subscription start to retirement over
        /// the configured days. For example, a quota of 1,000,000 with 180 days and 360 configured
        /// gives 500,000.
        /// </summary>
        private object CupoRetiro()
        {
            decimal dias;
            string key = "cuporetiro";

            DateTime fsus = bdLiq.ObtenerFechaInicialSuscripcion(dtFechaRetiro);
            decimal cupoRet = bdLiq.ObtenerCupoProporcionalEmpleado(dtFechaRetiro); //cupo  ReconocimientoHonorario
            dias = EVROLIN.HG.Comun.Fecha.DiferenciaDias(fsus, dtFechaRetiro);

            if (CacheFunciones.ContainsKey(key))
            {
                return CacheFunciones[key];
            }

            object retorno = cupoRet * dias / Configuracion.dDiasConfigurados;
            CacheFunciones.Add(key, retorno);

            return retorno;
        }//CupoRetiro

        /// <summary>
        /// Returns the days from the subscription start to the retirement date. When no
        /// subscription date exists (the 1 Jan 1900 value), the result is zero and is cached.
        /// </summary>
        private decimal DifDiasSusRet()
        {
            string key = "difdiassusret";

            DateTime fsus;
            decimal dRta = 0;
            fsus = bdLiq.ObtenerFechaInicialSuscripcion(dtFechaRetiro);

            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            if (fsus != DateTime.Parse("01/01/1900"))
                dRta = Decimal.Parse(EVROLIN.HG.Comun.Fecha.DiferenciaDias(fsus, dtFechaRetiro).ToString());

            CacheFunciones.Add(key, dRta);
            return dRta;

        }

        /// <summary>
        /// Returns the benefits already paid between the subscription start and retirement, plus
        /// the values of the benefit concepts in the current liquidation.
        /// </summary>
        private decimal CalcularValorPagoBeneficios()
        {
            decimal beneficios = 0;
            decimal rt = 0;
            string key = "valorpagobeneficios";
            DateTime fsus;

            fsus = bdLiq.ObtenerFechaInicialSuscripcion(dtFechaRetiro);

            rt = bdLiq.ObtenerVlrPagadoBeneficios(fsus, dtFechaRetiro);

            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            beneficios = 0;
            // This call fills TablaConceptoPagoBeneficio for the retirement date before the loop
            // reads it.
            bdLiq.ObtenerConceptoPagoBeneficio(dtFechaRetiro);
            foreach (LiquidacionDs.ConceptoPagoBeneficioRow drFila in bdLiq.TablaConceptoPagoBeneficio)
            {
                FormulaLiqDs.FormulacionRow drConcepto = dtFormulas.FindByCodConcepto(drFila.ctopagobeneficio);
                // Each benefit concept must already be calculated in this run. If one is not, the
                // method throws, so formula priority must place those concepts earlier.
                if (FormulaCalculada(drConcepto.CodConcepto))
                    beneficios = beneficios + drConcepto.Valor;
                else
                    throw new ApplicationException("Error en ValorPagoBeneficio: No se puede verificar el valor del concepto en liquidacion actual. Revise prioridad de " + drFila.ctopagobeneficio);
            }

            beneficios = beneficios + rt;
            CacheFunciones.Add(key, beneficios);
            return beneficios;

        }

        private string ObtenerConceptoSaldo()
        {
            string key = "conceptosaldo";

            if (CacheFunciones.ContainsKey(key))
                return (string)CacheFunciones[key];

            // The balance concept is read for the liquidation end date and kept for the rest of
            // the cached run.
            string rt = bdLiq.ObtenerConceptoSaldo(dtFechaFinLiq);

            CacheFunciones.Add(key, rt);

            return rt;

        }

        /// <summary>
        /// A concept has a balance only when SaldoConcepto holds a key for it.
        /// </summary>
        private bool ManejaSaldo(string CodConcepto)
        {
            if (SaldoConcepto.ContainsKey(CodConcepto))
                return true;

            return false;
        }

        /// <summary>
        /// Returns what remains of a periodic novelty: total minus (accumulated plus the amount
        /// already taken in this run). For example, total 1000, accumulated 600 and 100 taken gives
        /// 300.
        /// </summary>
        private decimal Saldo(string CodConcepto)
        {
            if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso) && !EsProcesoReliquidaciones(ProcesoPrincipal.Proceso))
            {
                // In partial retroactive runs that are not reliquidations, the function is not
                // allowed. An error is recorded and zero is returned instead of throwing.
                Errores.Add(new ErrorEval("P", dCodEmpleado, CodConcepto, dCodEsquema, iCodFormulaGrupo,
                    "La función de liquidación \"saldo\" no esta soportada en el proceso de retroactivos"));
                return decimal.Zero;
            }

            LiquidacionDs.NovPeriodicaDataTable tabla = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];

            LiquidacionDs.NovPeriodicaRow drNov = tabla.FindByCodConcepto(CodConcepto);

            if (drNov == null)
                return decimal.Zero;


            if (drNov.IsValorAcumuladoNull() || drNov.IsValorTotalNull())
                return decimal.Zero;

            // An accumulated value above the total records a warning and gives zero, so no
            // negative balance is returned.
            if (drNov.ValorAcumulado > drNov.ValorTotal)
            {
                Errores.Add(new ErrorEval("P", dCodEmpleado, CodConcepto, dCodEsquema, iCodFormulaGrupo, "Precaucion, El Valor acumulado es mayor al valor total "));
                return decimal.Zero;
            }

            return drNov.ValorTotal - (drNov.ValorAcumulado + (decimal)SaldoConcepto[CodConcepto]);
        }

        /// <summary>
        /// For a libranza concept, a missing novelty row throws. For any other concept it returns
        /// default(DateTime), which ConfigurarLimiteND treats as no date.
        /// </summary>
        private DateTime FechaRadicacionNovPeriodica(string CodConcepto)
        {
            LiquidacionDs.NovPeriodicaDataTable tabla = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            LiquidacionDs.NovPeriodicaRow drNov = tabla.FindByCodConcepto(CodConcepto);
            if (EsConceptoLibranza(CodConcepto))
            {
                if (drNov == null)
                    throw new Exception(string.Format("Error al invocar la funcion FechaRadicacionNovPeriodica. No existe NovPeriodica para {0}", CodConcepto));

                return drNov.FechaRadicacion;
            }
            else
            {
                if (drNov == null)
                    return new DateTime();
                else
                    return drNov.FechaRadicacion;
            }
        }



        private DateTime FechaCreacionNovOcasional(string CodConcepto)
        {
            LiquidacionDs.NovOcasionalDataTable tabla = (LiquidacionDs.NovOcasionalDataTable)bdLiq.dsLiquidacion.Tables["NovOcasional"];
            LiquidacionDs.NovOcasionalRow drOcasional = tabla.FindByCodConcepto(CodConcepto);

            if (drOcasional == null)
                return new DateTime();

            // The creation date is returned only outside the three retroactive processes and only
            // when EsLimiteNoDeducibleARecalc is set. Otherwise the result is default(DateTime).
            if (
                    iCodProceso != enumProcesoL.RetroactivoNominaCesantias &&
                    iCodProceso != enumProcesoL.RetroactivoNominaPension &&
                    iCodProceso != enumProcesoL.RetroactivoEstructuraSalarial &&
                    EsLimiteNoDeducibleARecalc
               )
                return drOcasional.FECHACREACION;

            return new DateTime();
        }

        /// <summary>
        /// Caps the value at the remaining balance for concepts that manage one. For example, a
        /// value of 500 with 300 left gives 300, and other concepts pass through unchanged.
        /// </summary>
        private decimal VerificarSaldo(string CodConcepto, decimal ValorActual)
        {
            if (!ManejaSaldo(CodConcepto))

                return ValorActual;


            return Math.Min(Saldo(CodConcepto), ValorActual);
        }

        private bool EsConceptoLibranza(string CodConcepto)
        {
            LiquidacionDs.NovPeriodicaDataTable tabla = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            LiquidacionDs.NovPeriodicaRow drNov = tabla.FindByCodConcepto(CodConcepto);
            if (drNov != null)
            {
                // A concept counts as libranza when its novelty row exists and
                // DescuentoLibranzaTipo is anything other than "N".
                return (drNov.DescuentoLibranzaTipo != "N");
            }
            else
                return false;
        }

        /// <summary>
        /// Adds up vacation days for each vacation range, with the range clamped to the liquidation
        /// period. diasHabiles true adds working days and false adds non-working days.
        /// </summary>
        private decimal VacacionesTomadasDiasMes(bool diasHabiles)
        {
            DateTime fIni;
            DateTime fFin;
            decimal cantDias = decimal.Zero;
            int codCalendario = Decimal.ToInt32(bdLiq.CodCalendarioVinculacion());
            int valorFuncion = 0;

            Dictionary<DateTime, DateTime> dicVacaciones = bdLiq.ObtenerVacacionesTomadasFechas(dtFechaIniLiq, dtFechaFinLiq, Configuracion.esAnticipado);

            // Setting 6549, which defaults to "N", makes each range also subtract the count of
            // 31st days that CantidadDia reports for that range.
            bool TomarDias31 = Motor.LeerConfiguracion(6549, "N") == "S";

            if (dicVacaciones.Count.Equals(0))
                return decimal.Zero;


            using (EVROLIN.HG.BD.UtilHGBD Lc = new EVROLIN.HG.BD.UtilHGBD(Motor))
            {
                foreach (KeyValuePair<DateTime, DateTime> vac in dicVacaciones)
                {
                    fIni = (vac.Key > dtFechaIniLiq) ? vac.Key : dtFechaIniLiq;
                    fFin = (vac.Value < dtFechaFinLiq) ? vac.Value : dtFechaFinLiq;

                    if (diasHabiles)
                    {

                        cantDias += Lc.DiferenciaDiasHabiles(codCalendario, fIni, fFin);

                        if (TomarDias31)
                        {
                            valorFuncion = Lc.CantidadDia(codCalendario, fIni, fFin, 31, true);
                            cantDias -= valorFuncion;
                        }

                    }
                    else
                    {

                        cantDias += Lc.DiasNoHabiles(codCalendario, fIni, fFin);

                        if (TomarDias31)
                        {
                            valorFuncion = Lc.CantidadDia(codCalendario, fIni, fFin, 31, false);
                            cantDias -= valorFuncion;

                        }

                    }
                }
            }
            
            return cantDias;
        }

        /// <summary>
        /// Works like VacacionesTomadasDiasMes but reads its ranges from the V1 query. The 31st-day
        /// subtraction uses bValidaDia31 for working days and bContarDia31 for non-working days
        /// instead of setting 6549.
        /// </summary>
        private decimal VacacionesTomadasDiasMesV1(bool diasHabiles)
        {
            DateTime fIni;
            DateTime fFin;
            decimal cantDias = decimal.Zero;
            int codCalendario = Decimal.ToInt32(bdLiq.CodCalendarioVinculacion());
            int valorFuncion = 0;

            Dictionary<DateTime, DateTime> dicVacaciones = bdLiq.ObtenerVacacionesTomadasFechasV1(dtFechaIniLiq, dtFechaFinLiq, Configuracion.esAnticipado);

            if (dicVacaciones.Count.Equals(0))
                return decimal.Zero;


            using (EVROLIN.HG.BD.UtilHGBD Du = new EVROLIN.HG.BD.UtilHGBD(Motor))
            {
                foreach (KeyValuePair<DateTime, DateTime> vac in dicVacaciones)
                {
                    fIni = (vac.Key > dtFechaIniLiq) ? vac.Key : dtFechaIniLiq;
                    fFin = (vac.Value < dtFechaFinLiq) ? vac.Value : dtFechaFinLiq;

                    if (diasHabiles)
                    {

                        cantDias = cantDias + Du.DiferenciaDiasHabiles(codCalendario, fIni, fFin);

                        if (Configuracion.bValidaDia31)
                        {
                            valorFuncion = Du.CantidadDia(codCalendario, fIni, fFin, 31, true);
                            cantDias = cantDias - valorFuncion;
                        }

                    }
                    else
                    {

                        cantDias = cantDias + Du.DiasNoHabiles(codCalendario, fIni, fFin);

                        if (Configuracion.bContarDia31)
                        {
                            valorFuncion = Du.CantidadDia(codCalendario, fIni, fFin, 31, false);
                            cantDias = cantDias - valorFuncion;

                        }

                    }
                }
            }
            return cantDias;
        }




        /// <summary>
        /// When double limits are enabled, parses the configured date into dtFechaAplicacionLimite.
        /// This must run before the overload below compares novelty dates against that field. It
        /// returns the flag.
        /// </summary>
        private Boolean ConfigurarLimiteND()
        {
            if (Configuracion.bAplicarDobleLimite)
            {
                try
                {
                    dtFechaAplicacionLimite = EVROLIN.HG.Comun.Convertir.FechaNeutralALocal(Configuracion.sFechaAplicacionLimite);
                }
                catch
                {
                    throw new ApplicationException(
                        string.Format("Error convirtiendo {0} (yyyy/MM/dd) a fecha para Aplicacion Limite",
                            dtFechaAplicacionLimite));
                }
            }

            return Configuracion.bAplicarDobleLimite;
        }

        /// <summary>
        /// In every path a libranza concept gets limnd2 and any other concept gets limnd. The
        /// double-limit branch only adds a check: when a novelty was filed or created after the
        /// application date, the chosen limit must not be -1.
        /// </summary>
        private decimal ConfigurarLimiteND(Boolean aplicaDobleLimite, String codConcepto, decimal limnd, decimal limnd2)
        {
            if (aplicaDobleLimite)
            {
                if (EsConceptoLibranza(codConcepto))
                {
                    // The comparisons with new DateTime() leave out the no-date values returned by
                    // the two date helpers. A novelty without dates falls through to the default
                    // choice.
                    if ((FechaRadicacionNovPeriodica(codConcepto) > dtFechaAplicacionLimite && FechaRadicacionNovPeriodica(codConcepto) != new DateTime()) ||
                        (FechaCreacionNovOcasional(codConcepto) > dtFechaAplicacionLimite && FechaCreacionNovOcasional(codConcepto) != new DateTime()))
                    {
                        if (limnd2 == -1)
                            throw new ApplicationException("");
                        return limnd2;
                    }
                }
                else
                {
                    if (EsLimiteNoDeducibleARecalc && (
                        (FechaRadicacionNovPeriodica(codConcepto) > dtFechaAplicacionLimite && FechaRadicacionNovPeriodica(codConcepto) != new DateTime()) ||
                        (FechaCreacionNovOcasional(codConcepto) > dtFechaAplicacionLimite && FechaCreacionNovOcasional(codConcepto) != new DateTime())))
                    {
                        if (limnd == -1)
                            throw new ApplicationException("");
                        return limnd;
                    }
                }
            }

            if (EsConceptoLibranza(codConcepto))
                return (limnd2);
            else
                return limnd;
        }


        /// <summary>
        /// Picks the table set "LIQUIDACIONPROYECTADA_TCL" for projected pensioner payrolls and
        /// "LIQUIDACION_TCL" otherwise. It queries with its own LiquidacionBD, which hides the
        /// bdLiq field and is disposed afterwards, and returns the first row or null.
        /// </summary>
        public LiquidacionDs.InformacionNominaRow SeleccionarInformacionNomina(decimal Numvinculacion, decimal VinculacionDet, string CodNomina,
                                                       string CodCentroCosto, string CodDependencia,
                                                       decimal CodNivelContratacion, string CodCargoEmpresa)
        {
            string tip = "LIQUIDACION_TCL";
            using (PensionLiquidacionPrc pensionLiqPrc = new PensionLiquidacionPrc(Motor))
            {
                if (pensionLiqPrc.EsNominaProyectadaPensionados(Numvinculacion, CodNomina))
                    tip = "LIQUIDACIONPROYECTADA_TCL";
            }

            using (LiquidacionBD bdLiq = new LiquidacionBD(Motor, tip))
            {
                bdLiq.SeleccionarInformacionNomina(Numvinculacion, VinculacionDet, CodNomina, CodCentroCosto, CodDependencia, CodNivelContratacion, CodCargoEmpresa);
                return bdLiq.InformacionNomina.FirstOrDefault();
            }
        }

        /// <summary>
        /// This set includes fondo corte and both reliquidations. EsProcesoReliquidaciones is a
        /// subset of it, so callers combine the two to tell plain retroactives apart.
        /// </summary>
        private bool EsProcesoRetroactivos(enumProcesoL proceso)
        {
            return proceso == enumProcesoL.RetroactivoNominaCesantias ||
                    proceso == enumProcesoL.RetroactivoNominaPension ||
                    proceso == enumProcesoL.RetroactivoEstructuraSalarial ||
                    proceso == enumProcesoL.FondoCorte ||
                    proceso == enumProcesoL.ReliquidacionNominaNormal ||
                    proceso == enumProcesoL.ReliquidacionNominaLiquidacionDefinitiva;

        }

        private bool EsProcesoReliquidaciones(enumProcesoL proceso)
        {
            return proceso == enumProcesoL.ReliquidacionNominaNormal ||
                    proceso == enumProcesoL.ReliquidacionNominaLiquidacionDefinitiva;
        }

        private bool EsProcesoReliquidacionLiqDef(enumProcesoL proceso)
        {
            return proceso == enumProcesoL.ReliquidacionNominaLiquidacionDefinitiva;
        }


        #endregion 1.0 FUNCIONES

        /// <summary>
        /// Logs the exception text prefixed with the current concept and token in brackets. A
        /// partial process files it under the main process and payroll, with its own payroll as the
        /// last argument. The sequence number comes from MaxSecuenciaMensaje each time.
        /// </summary>
        public void InsertarMensaje(Exception ex)
        {

            if (EsProcesoParcial)
                bdLiq.InsertarMensaje(ProcesoPrincipal.Proceso, bdLiq.MaxSecuenciaMensaje(ProcesoPrincipal.Proceso, ProcesoPrincipal.CodNomina), "E", "[" + sCodConcepto + "][" + sToken + "]" + ex.Message, ProcesoPrincipal.CodNomina, sCodNomina);
            else
                bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "E", "[" + sCodConcepto + "][" + sToken + "]" + ex.Message, sCodNomina, "");
        }

        /// <summary>
        /// utilizado para guardar los mensajes que antes se guardaban con InsertarMensaje(ex)
        /// </summary>
        public void InsertarMensaje(String tipo, String mensaje)
        {

            // Uses the same routing as the overload above, but the caller supplies the message
            // type and text.
            if (EsProcesoParcial)
                bdLiq.InsertarMensaje(ProcesoPrincipal.Proceso, bdLiq.MaxSecuenciaMensaje(ProcesoPrincipal.Proceso, ProcesoPrincipal.CodNomina), tipo, mensaje, ProcesoPrincipal.CodNomina, sCodNomina);
            else
                bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), tipo, mensaje, sCodNomina, "");
        }


        #region 3.0 FUNCIONES DE NOMINA FILIAL

        /// <summary>
        /// Returns the basic salary recorded on the occasional novelty for the concept, or zero
        /// when no row exists.
        /// </summary>
        private decimal BasicoEncargoNovOcasional(string codConcepto)
        {
            //variables
            decimal rta;

            //inicializar
            rta = decimal.Zero;

            //validar fila
            LiquidacionDs.NovOcasionalRow drNov = bdLiq.TablaNovOcasional.FindByCodConcepto(codConcepto);
            if (drNov != null)
                rta = drNov.BasicoXNovedad;

            //retorno
            return rta;
        }

        /// <summary>
        /// Returns the hourly grade recorded on the occasional novelty for the concept, or zero
        /// when no row exists.
        /// </summary>
        private decimal GradoHoraNovOcasional(string codConcepto)
        {
            //variables
            decimal rta;

            //inicializar
            rta = decimal.Zero;

            //validar fila
            LiquidacionDs.NovOcasionalRow drNov = bdLiq.TablaNovOcasional.FindByCodConcepto(codConcepto);
            if (drNov != null)
                rta = drNov.GradoHoraXNovedad;

            //retorno
            return rta;
        }
        #endregion
    }

}
