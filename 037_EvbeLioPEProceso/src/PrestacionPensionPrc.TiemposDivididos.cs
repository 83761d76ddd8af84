/*
 * Converts private-fund and CETIL work histories into consolidated history rows, counts days of
 * service up to a cut-off date, and splits days where periods overlap, writing the shares back
 * through _prestacionPensionBD. ObtenerCantidadDias and CalcularTiemposDivididos can write trace
 * lines to the shared writer _sw, and ObtenerArchivo flushes that writer and returns the backing
 * _ms as a base64 data URI, so it has to run after them for their trace to be included. CETIL
 * history is loaded, trimmed so that no two kept periods overlap, and summed into days by
 * ObtenerDiasCetil. The remaining methods mostly pass through to database or process classes, plus
 * a configuration-driven check that a result code is allowed for a pension state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo.Cetil.Entity;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Proceso;
using System.Xml.Serialization;
using EvbeLio.PP.BD;
using EvbeLio.PP.BD.Contexto;
using FendaNo.Modelo.PE;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionPensionPrc : BasePrc
    {
        public List<HistoriaLabConsolidada_MPP> HistoriaFondoAHistoriaLab(List<HistoriaFondoPrivado_M> listaFondoPrivado)
        {
            // Returns null rather than an empty list when the input is null; each row is flagged
            // EsFondoPrivado and keeps its fund codes and weeks, which ObtenerCantidadDias and
            // CalcularTiemposDivididos read later.
            return listaFondoPrivado?.Select(
                x =>
                    new HistoriaLabConsolidada_MPP
                    {
                        FECHAINI = x.FechaIni,
                        FECHAFIN = x.FechaFin,
                        EsFondoPrivado = true,
                        CodFondoPrivado = x.CodFondoPrivado,
                        CodPensionFondoPrivado = x.CodPensionFondoPrivado,
                        Semanas = x.Semanas
                    }
            ).ToList();
        }

        /// <summary>
        /// Adds up the days of every period up to fechaCorte, visiting periods in start-date order,
        /// and returns 0 for a null or empty list; the input rows are not modified.
        /// </summary>
        public decimal ObtenerCantidadDias(string nombreLista, IEnumerable<HistoriaLabConsolidada_MPP> historiaLista, DateTime fechaCorte, bool generarLog)
        {
            var totalDias = 0;

            if (generarLog)
            {
                _sw.WriteLine();
                _sw.WriteLine($"----- {nombreLista} - FechaCorte {fechaCorte:yyyy-MM-dd} -----");
                _sw.WriteLine();
            }

            if (historiaLista != null && historiaLista.Count() > 0)
            {
                // Fund codes from CodigosFondoColpensiones select the rows whose days come from
                // weeks instead of from dates.
                var codsFondosCol = CodigosFondoColpensiones(Motor);

                foreach (var item in historiaLista.OrderBy(x => x.FECHAINI))
                {
                    // Open-ended periods, and periods ending after the cut-off date, run to the
                    // cut-off date.
                    DateTime fecFin = item.FECHAFIN ?? fechaCorte;
                    fecFin = fecFin > fechaCorte ? fechaCorte : fecFin;
                    int dias;
                    // For those funds the days are weeks times 7, rounded by Convert.ToInt32 to
                    // the nearest integer with halves going to the even value, e.g. 10.5 weeks
                    // gives 73.5 and then 74; other rows use the date difference minus absence
                    // days.
                    if (item.CodFondoPrivado.HasValue && codsFondosCol.Contains(item.CodFondoPrivado.Value))
                        dias = Convert.ToInt32((item.Semanas ?? 0) * 7);
                    else
                        dias = (Fecha.DiferenciaDias(item.FECHAINI, fecFin) - Convert.ToInt32(item.DIASAUSENCIAS ?? 0));
                    // A period starting after the cut-off counts 0, and a negative result, such as
                    // absences larger than the span, is clamped to 0.
                    dias = item.FECHAINI > fechaCorte ? 0 : (dias > 0 ? dias : 0);
                    totalDias += dias;

                    if (generarLog)
                        _sw.WriteLine($"DETALLE - FECHAINI: {item.FECHAINI:yyyy-MM-dd}, FECHAFIN: {fecFin: yyyy-MM-dd}, DIAS: {dias}");
                }

                // The summary line logs the earliest start and the latest end, with open ends
                // shown as the cut-off; these values do not affect the returned total.
                var minFec = historiaLista.Min(x => x.FECHAINI);
                var maxFec = historiaLista.Max(x => x.FECHAFIN ?? fechaCorte);
                var totalAusent = historiaLista.Sum(x => Convert.ToInt32(x.DIASAUSENCIAS ?? 0));

                if (generarLog)
                    _sw.WriteLine($"TOTAL - FECHAINI: {minFec:yyyy-MM-dd}, FECHAFIN: {maxFec: yyyy-MM-dd}, DIAS: {totalDias}");
            }

            return totalDias;
        }

        public void CalcularTiemposDivididos(IEnumerable<HistoriaLabConsolidada_MPP> historiaSED, IEnumerable<HistoriaLabConsolidada_MPP> historiaOtros, DateTime fechaCorte, bool actualizarTiempos = true, bool generarLog = false)
        {
            if (generarLog)
            {
                _sw.WriteLine();
                _sw.WriteLine($"----- Fracciones Compartidas entre SED y Otros - FechaCorte {fechaCorte:yyyy-MM-dd} -----");
                _sw.WriteLine();
            }

            // Open-ended periods in both inputs are closed at fechaCorte in place, so the caller's
            // rows keep this end date after the call.
            foreach (var item in historiaSED.Where(x => !x.FECHAFIN.HasValue))
                item.FECHAFIN = fechaCorte;
            foreach (var item in historiaOtros.Where(x => !x.FECHAFIN.HasValue))
                item.FECHAFIN = fechaCorte;

            var codsFondosCol = CodigosFondoColpensiones(Motor);
            int dias;
            bool itemOtrosIniciaAntes;
            bool esCol;
            // Cross mode is on unless configuration PREOT_HACRUFONPRI is set to something other
            // than "S"; in that mode each other-history period is also compared with the
            // other-history periods not yet visited, and shares are summed per fund and written
            // once at the end.
            bool habDivCruzados = Motor.LeerConfiguracion2("PREOT_HACRUFONPRI", "S") == "S";
            List<HistoriaDiasDivididos_M> listaFondosDividir = new List<HistoriaDiasDivididos_M>();
            List<HistoriaLabConsolidada_MPP> listaSED = historiaSED.ToList();
            List<HistoriaLabConsolidada_MPP> listaOtros = historiaOtros.ToList();

            foreach (var itemOtros in historiaOtros.OrderBy(x => x.FECHAINI))
            {
                // The overlap test is inclusive, so two periods that share only a single day still
                // match.
                var historiaLabRepetida = historiaSED.Where(
                    x => (x.FECHAINI <= itemOtros.FECHAFIN && x.FECHAFIN >= itemOtros.FECHAINI)
                ).ToList();

                if (habDivCruzados)
                {
                    historiaLabRepetida = new List<HistoriaLabConsolidada_MPP>();

                    // Removing the current item before the query keeps it from matching itself,
                    // and because it stays removed, each pair of other-history periods is handled
                    // only once, from the one that starts earlier.
                    listaOtros.Remove(itemOtros);

                    historiaLabRepetida = listaSED.Where(
                        x => (x.FECHAINI <= itemOtros.FECHAFIN && x.FECHAFIN >= itemOtros.FECHAINI)
                    ).Concat(listaOtros.Where(
                        x => (x.FECHAINI <= itemOtros.FECHAFIN && x.FECHAFIN >= itemOtros.FECHAINI)
                    )).ToList();
                }

                foreach (var itemSED in historiaLabRepetida.OrderBy(x => x.FECHAINI))
                {
                    // The missing-code check only runs when there is at least one overlap, so an
                    // other-history row without CodPensionFondoPrivado is tolerated if it overlaps
                    // nothing.
                    if (!itemOtros.CodPensionFondoPrivado.HasValue)
                        throw new ApplicationException("No fue posible actualizar los días compartidos");

                    // The shared span is the later start to the earlier end, capped at the
                    // cut-off; e.g. 2010-01-01..2010-12-31 against 2010-07-01..2011-06-30 gives
                    // 2010-07-01..2010-12-31.
                    DateTime fecIni = itemOtros.FECHAINI > itemSED.FECHAINI ? itemOtros.FECHAINI : itemSED.FECHAINI;
                    DateTime? fecFin = (itemOtros.FECHAFIN < itemSED.FECHAFIN) ? itemOtros.FECHAFIN : itemSED.FECHAFIN;
                    fecFin = fecFin < fechaCorte ? fecFin : fechaCorte;
                    // An overlap that lies wholly after the cut-off date shares no days.
                    if (fecIni > fecFin)
                        continue;
                    // True when the other-history period is not wholly inside the matched period;
                    // only a wholly contained period whose fund is in the code list takes its days
                    // from the stored pension fund record instead of the dates.
                    itemOtrosIniciaAntes = itemOtros.FECHAINI < itemSED.FECHAINI || itemOtros.FECHAFIN > itemSED.FECHAFIN;
                    esCol = !itemOtrosIniciaAntes && itemOtros.CodFondoPrivado.HasValue && codsFondosCol.Contains(itemOtros.CodFondoPrivado.Value);

                    if (esCol)
                    {
                        var pensionOtros = _prestacionPensionBD.SeleccionarPensionFondoPrivado(itemOtros.CodPensionFondoPrivado.Value);
                        if (pensionOtros == null)
                            throw new ApplicationException("No fue posible actualizar los días compartidos. Fondo desconocido");

                        dias = Convert.ToInt32(pensionOtros.DIAS);
                    }
                    else
                    {
                        // A shared span starting on the 31st is counted as starting on the 30th
                        // before the difference is taken.
                        if (fecIni.Day == 31)
                            fecIni = fecIni.AddDays(-1);

                        dias = Fecha.DiferenciaDias(fecIni, fecFin.Value);
                    }

                    // Integer division rounds odd counts down: 181 days give 90 to the
                    // other-history fund, and in cross mode the matched fund gets 181 - 90 = 91,
                    // so both shares add back to dias.
                    int diasDivididos = Convert.ToInt32(dias / 2);

                    if (actualizarTiempos)
                    {
                        if (habDivCruzados)
                        {
                            var fondoPrivado1 = new HistoriaDiasDivididos_M()
                            {
                                CodPensionFondoPrivado = itemOtros.CodPensionFondoPrivado.Value,
                                DiasDivididos = diasDivididos
                            };
                            // Repeated overlaps for the same fund code are summed into a single
                            // entry rather than added twice.
                            var retrievedFondoPrivado1 = listaFondosDividir.FirstOrDefault(x => x.CodPensionFondoPrivado == fondoPrivado1.CodPensionFondoPrivado);
                            if (retrievedFondoPrivado1 != null)
                                retrievedFondoPrivado1.DiasDivididos += fondoPrivado1.DiasDivididos;
                            else
                                listaFondosDividir.Add(fondoPrivado1);

                            // Only a matched row carrying a fund code gets the second share; rows
                            // without one, such as those built by HistoriaCetilAHistoriaLab, get
                            // nothing recorded.
                            if (itemSED.CodPensionFondoPrivado.HasValue)
                            {
                                var fondoPrivado2 = new HistoriaDiasDivididos_M()
                                {
                                    CodPensionFondoPrivado = itemSED.CodPensionFondoPrivado.Value,
                                    DiasDivididos = dias - diasDivididos
                                };
                                var retrievedFondoPrivado2 = listaFondosDividir.FirstOrDefault(x => x.CodPensionFondoPrivado == fondoPrivado2.CodPensionFondoPrivado);
                                if (retrievedFondoPrivado2 != null)
                                    retrievedFondoPrivado2.DiasDivididos += fondoPrivado2.DiasDivididos;
                                else
                                    listaFondosDividir.Add(fondoPrivado2);
                            }
                        }
                        else
                        {
                            // Outside cross mode each overlap is written as soon as it is found,
                            // and only the other-history fund receives a value.
                            _prestacionPensionBD.ActualizarPensionFondoDiasDivididos(itemOtros.CodPensionFondoPrivado.Value, diasDivididos);
                        }
                    }

                    // Trace lines are written even when actualizarTiempos is false, so the split
                    // can be inspected without any database write.
                    if (generarLog)
                        _sw.WriteLine($"DETALLE - FECHAINI: {fecIni:yyyy-MM-dd}, FECHAFIN: {fecFin: yyyy-MM-dd}, DIAS: {dias}, DIAS DIVIDIDOS: {diasDivididos}");
                }
            }

            // Each fund's accumulated total is written once, after all overlaps have been summed.
            if (habDivCruzados && actualizarTiempos && listaFondosDividir.Any())
            {
                foreach (var fondo in listaFondosDividir)
                    _prestacionPensionBD.ActualizarPensionFondoDiasDivididos(fondo.CodPensionFondoPrivado, fondo.DiasDivididos);
            }
        }

        public string ObtenerArchivo(bool generarLog)
        {
            // Returns an empty string when logging is off or either stream is missing.
            if (generarLog && _sw != null && _ms != null)
            {
                // Flushing pushes text still buffered in the writer into _ms before its bytes are
                // copied.
                _sw.Flush();
                var bytes = _ms.ToArray();
                if (bytes != null)
                {
                    // The MIME type is looked up from a .txt file name and placed in front of the
                    // base64 payload to form a data URI.
                    var tipo = FendaNo.Comun.MimeTypes.GetContentType("LogTiempos.txt");
                    return "data:" + tipo + ";base64," + Convert.ToBase64String(bytes, 0, bytes.Length);
                }
            }

            return "";
        }

        /// <summary>
        /// Pass-through to the pension database object held by this class, with no checks of its
        /// own.
        /// </summary>
        internal void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            _prestacionPensionBD.InsertarNotificacionActo(codPrestacion, codActo);
        }

        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _prestacionPensionBD.CargarNotificacionActo(codPrestacion, codActo);
        }

        public static void ValidarEstadoXResultadoPrestacion(Motor motor, decimal codPrestacion, decimal codPrestacionResultado)
        {
            // The check is disabled unless configuration PREPEN_HABESTXRES is exactly "S"; the
            // default "" turns it off.
            var pagina = motor.LeerConfiguracion2("PREPEN_HABESTXRES", "");
            if (pagina != "S")
                return;

            PrestacionPension_MPE prestacionPension;
            using (var bd = new PrestacionPensionBD(motor))
            {
                // A short-lived database object loads the pension only to learn its current state
                // code, which is then checked by ValidarEstadoXResultado.
                prestacionPension = bd.SeleccionarPrestacionPension(codPrestacion);
            }

            ValidarEstadoXResultado(motor, prestacionPension.CODESTADOPRESTACIONPENSION, codPrestacionResultado);
        }

        public static void ValidarEstadoXResultado(Motor motor, decimal codEstadoPrestacion, decimal codPrestacionResultado)
        {            
            string estadoPrestacion;
            using (var bd = new PrestacionPensionBD(motor))
            {
                // The state name is read only so the error message can show it.
                estadoPrestacion = bd.SeleccionarEstadoPrestacion(codEstadoPrestacion).ESTADOPRESTACIONPENSION;
            }

            // Allowed results come from the alias PREESTXRES-{state code}, split on commas and
            // compared as exact text with codPrestacionResultado.ToString(); e.g. "3,5" allows 3
            // and 5, and the default "0" allows only 0.
            var resultadosPermitidos = motor.LeerAliasNumero("PREPENCONF", $"PREESTXRES-{codEstadoPrestacion}", "0").Split(',');
            if (!resultadosPermitidos.Contains(codPrestacionResultado.ToString()))
                throw new ApplicationException("Este resultado no está permitido para el estado actual en el que se encuentra la prestación. Estado: " + estadoPrestacion);
        }

        // actos de notificacion

        public ActoNotifPension_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _prestacionPensionBD.ObtenerNotificacionActo(codPrestacion, codActo);
        }

        public void ActualizarNotificacionActo(ActoNotifPension_MPE modelo)
        {
            _prestacionPensionBD.ActualizarNotificacionActo(modelo);
        }

        public List<ValidarSolicitudPension_M> SeleccionarPensionesXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            return _prestacionPensionBD.SeleccionarPensionesXNotificacion(codEstadoPrestacion, codEstadoNotificacion);
        }

        public void ActualizarPrestacionPensionCuotaParte(decimal codPrestacion, string esCuotaParte)
        {
            _prestacionPensionBD.ActualizarPrestacionPensionCuotaParte(codPrestacion, esCuotaParte);
        }

        /// <summary>
        /// Seleccionar una pensionAsignacionDet por codigo de prestacion y codiogo de pensionAsignacion
        /// </summary>
        /// <param name="codPrestacion">Codigo PrestacionPension</param>
        /// <param name="codPensionAsignacion">codigo de PensionAsignacion</param>
        /// <returns>PensionAsignacionDet_MPE si esta asociada, de lo contrario null</returns>
        public PensionAsignacionDet_MPE SeleccionarPensionAsignacionDet(decimal codPrestacion, decimal codPensionAsignacion)
        {
            // Opens its own PensionRespuestaBD for this one query and disposes it afterwards.
            using (var bd = new PensionRespuestaBD(Motor))
            {
                return bd.SeleccionarPensionAsignacionDet(codPrestacion, codPensionAsignacion);
            }

        }
        /// <summary>
        /// Actualizacion NO TIENE DERECHO de la PrestacionPensionBeneficiario
        /// </summary>
        /// <param name="codPensionBeneficiario">codigo PrestacionPensionBeneficiario</param>
        /// <param name="noTieneDerecho">(S/N)</param>
        public void ActualizarNoTieneDerecho(decimal codPensionBeneficiario, string noTieneDerecho)
        {
            _prestacionPensionBD.ActualizarNoTieneDerecho(codPensionBeneficiario, noTieneDerecho);
        }


        public void GuardarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
        {
            // Delegates to a separately created PrestacionPrc that shares this Motor and is
            // disposed after the call.
            using (var prt = new PrestacionPrc(Motor))
            {
                prt.GuardarPensionAsignacionDte(codPrestacion, codPensionAsignacion, usuario, usuarioAsigna);
            }
        }

        /// <summary>
        /// Carga la heristoria laboral de un afiliado desde CETIL
        /// </summary>
        /// <param name="codEmpleado">Codigo Empleado</param>
        /// <returns>List CetilHistoriaLaboral_MPP</returns>
        public List<CetilHistoriaLaboral_MPP> CargarHistoriaLaboralCetil(decimal codEmpleado)
        {
            using (var bd = new ValidacionInformacionCertificacionPrc(Motor))
            {
                // A null HistorialLaboral is turned into an empty list, so callers can enumerate
                // the result directly.
                var _cetilHistoria = bd.ConsultarHistoriaCetil(codEmpleado);
                return _cetilHistoria.HistorialLaboral ?? new List<CetilHistoriaLaboral_MPP>();
            }
        }

        public List<HistoriaLabConsolidada_MPP> HistoriaCetilAHistoriaLab(List<CetilHistoriaLaboral_MPP> listaCetil)
        {
            // Only the dates are copied; fund codes and flags keep their defaults, so these rows
            // are treated as ordinary date-based periods.
            return listaCetil?.Select(
                x => new HistoriaLabConsolidada_MPP
                {
                    FECHAINI = x.FECHAINI,
                    FECHAFIN = x.FECHAFIN
                }
            ).ToList();
        }

        /// <summary>
        /// Normaliza la historia laboral de CETIL con la fecha de corte que se le pasa, si no hay fecha fin entonces la fecha de corte es la fecha fin, si la fecha fin es superior a la fecha corte entonces la fecha corte es la fecha fin
        /// </summary>
        /// <param name="lista"></param>
        /// <param name="fechaCorte"></param>
        /// <returns></returns>
        public List<CetilHistoriaLaboral_MPP> CargarHistoriaCetilNormalizada(List<CetilHistoriaLaboral_MPP> lista, DateTime fechaCorte)
        {
            DateTime FECHAFIN, FECHAINI;
            List<CetilHistoriaLaboral_MPP> nuevaLista = new List<CetilHistoriaLaboral_MPP>();
            // Periods are visited by start date, and each one is trimmed against the periods
            // already kept, so the result never double-counts a day.
            foreach (var item in lista.OrderBy(x => x.FECHAINI))
            {
                FECHAINI = item.FECHAINI;
                FECHAFIN = item.FECHAFIN ?? fechaCorte;
                FECHAFIN = FECHAFIN > fechaCorte ? fechaCorte : FECHAFIN;
                var listaSuperpuesta = nuevaLista.Where(x => x.FECHAINI <= FECHAFIN && x.FECHAFIN >= FECHAINI).ToList();

                if (listaSuperpuesta != null && listaSuperpuesta.Any())
                {
                    foreach (var item2 in listaSuperpuesta)
                    {
                        // calcular FECHAINI
                        FECHAINI = FECHAINI < item2.FECHAINI ? FECHAINI : (item2.FECHAFIN ?? fechaCorte).AddDays(1);

                        // calcular FECHAFIN
                        FECHAFIN = FECHAFIN > item2.FECHAFIN ? FECHAFIN : item2.FECHAINI.AddDays(-1);
                    }

                    // A period wholly inside a kept one ends up with its start after its end, e.g.
                    // new 2010-03-01..2010-04-30 inside 2010-01-01..2010-12-31 becomes
                    // 2011-01-01..2009-12-31, and is dropped.
                    if (FECHAINI <= FECHAFIN)
                    {
                        CetilHistoriaLaboral_MPP historia = new CetilHistoriaLaboral_MPP
                        {
                            FECHAINI = FECHAINI,
                            FECHAFIN = FECHAFIN
                        };
                        nuevaLista.Add(historia);
                    }
                }
                else
                {
                    nuevaLista.Add(new CetilHistoriaLaboral_MPP
                    {
                        FECHAINI = FECHAINI,
                        FECHAFIN = FECHAFIN
                    });
                }
            }

            var nuevaLista2 = nuevaLista ?? new List<CetilHistoriaLaboral_MPP>();

            return nuevaLista2;
        }

        /// <summary>
        /// Obtener los dias que tiene un empleado en CETIL
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="fechaCorte"></param>
        /// <returns></returns>
        public decimal ObtenerDiasCetil(decimal codEmpleado, DateTime fechaCorte)
        {
            // Sums the day differences of the normalized CETIL periods, so overlapping CETIL
            // periods count each day once and nothing after fechaCorte is counted.
            decimal DIAS = 0;

            var objHisLab = CargarHistoriaLaboralCetil(codEmpleado);
            var objHisLabFec = CargarHistoriaCetilNormalizada(objHisLab, fechaCorte);

            foreach (var itemHistoria in objHisLabFec)
                DIAS += Fecha.DiferenciaDias(itemHistoria.FECHAINI, itemHistoria.FECHAFIN ?? fechaCorte);

            return DIAS;
        }
    }
}
