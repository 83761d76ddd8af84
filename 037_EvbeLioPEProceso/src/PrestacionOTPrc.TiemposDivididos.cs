/*
 * Records private-fund periods for a prestación and works out how many days each fund period
 * shares with the employee's SED linkage history. When the crossing mode is on, it also counts
 * days shared with other fund periods, and each overlap is split in half.
 * GuardarHistoriaFondoPrivado saves one period and then calls GuardarDiasDivididos, which loads
 * both histories, reshapes the fund records into HistoriaLabConsolidada_MPP rows and passes them
 * to CalcularTiemposDivididos for the arithmetic and the writes. That calculation can also write a
 * trace to the shared _sw writer, and ObtenerArchivo later returns that trace from _ms as a base64
 * data URI. The remaining members advance a prestación's workflow step and copy
 * SolicitudOTViewModel fields into the CES, PEN and AUX models.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;
using MimeTypes = FendaNo.Comun.MimeTypes;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Saves one fund period, recomputes the divided days for the whole prestación, and, unless
        /// the period is marked as previous, refreshes the cuota-parte flag. fechaCorte is passed
        /// through unchanged to the divided-days calculation.
        /// </summary>
        public void GuardarHistoriaFondoPrivado(HistoriaOTFondoPrivado_M modeloEntrada, DateTime fechaCorte)
        {
            // Equal start and end dates pass this check, so a one-day period is accepted.
            if (modeloEntrada.FechaIni > modeloEntrada.FechaFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final");

            //1. Guardamos el tiempo en el fondo privado
            var fondoPrivado = new PresOTFondoPrivado_MPE
            {
                CODPRESTACION = modeloEntrada.CodPrestacion,
                CODFONDOPRIVADO = modeloEntrada.CodFondoPrivado,
                FECHAINI = modeloEntrada.FechaIni,
                FECHAFIN = modeloEntrada.FechaFin,
                ESPREVIO = modeloEntrada.EsPrevio,
                ORDENADOPORFALLO = modeloEntrada.OrdenadoPorFallo ? "S" : "N",
                SALARIO = modeloEntrada.Salario,
            };


            // Fund codes in this list are recorded by weeks instead of by dates, and
            // CalcularTiemposDivididos checks the same list again.
            var ls = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);

            if (ls.Contains(modeloEntrada.CodFondoPrivado))
            {
                // For these funds the weeks text is mandatory and must be numeric, even though the
                // dates were already validated.
                if (!Validar.EsNumero(modeloEntrada.SemanasStr)) throw new ApplicationException("Debe ingresar las semanas cotizadas para este fondo");

                // The parsed weeks are also written back onto modeloEntrada, so the caller's
                // object leaves this method carrying the numeric value.
                modeloEntrada.Semanas = Convert.ToDecimal(modeloEntrada.SemanasStr);
                fondoPrivado.SEMANAS = modeloEntrada.Semanas;
                // Days come from weeks alone, so 10.5 weeks store DIAS = 73.5 whatever the date
                // range says.
                fondoPrivado.DIAS = DiferenciaSemanas(modeloEntrada.Semanas.Value);
            }
            else
            {
                // Non-listed funds get their day count from the date range instead.
                fondoPrivado.DIAS = Fecha.DiferenciaDias(modeloEntrada.FechaIni, modeloEntrada.FechaFin);
            }
            // The save must come first, because GuardarDiasDivididos reloads the fund history
            // through the data layer rather than reading modeloEntrada.
            _prestacionOTBD.GuardarPensionFondoPrivado(fondoPrivado);

            //2. Calculamos los días divididos
            GuardarDiasDivididos(modeloEntrada.CodPrestacion, fechaCorte);

            //3. Actualizar Pension.

            if (modeloEntrada.EsPrevio != "S")
            {
                // Runs for any EsPrevio other than "S", null included.
                var cuotaParte = EsCuotaParte(modeloEntrada.CodPrestacion);
                ActualizarPrestacionPensionCuotaParte(modeloEntrada.CodPrestacion, cuotaParte);
            }
        }
        /// <summary>
        /// Thin pass-through to the data layer; the flag value is stored as given.
        /// </summary>
        public void ActualizarPrestacionPensionCuotaParte(decimal codPrestacion, string esCuotaParte)
        {
            _prestacionOTBD.ActualizarPrestacionPensionCuotaParte(codPrestacion, esCuotaParte);
        }

        /// <summary>
        /// Converts weeks to days at seven per week with no rounding, e.g. 52 weeks give 364.
        /// </summary>
        private decimal DiferenciaSemanas(decimal semanas)
        {
            return semanas * 7;
        }

        /// <summary>
        /// Rebuilds the divided days for one prestación from stored data and persists them through
        /// CalcularTiemposDivididos with its default flags.
        /// </summary>
        public void GuardarDiasDivididos(decimal codPrestacion, DateTime fechaCorte)
        {
            // The configuration default is "S", so only an explicit "N" turns the recalculation
            // off.
            if (Motor.LeerConfiguracion2("PREPEN_GUADIADIV", "S") == "N") return;
            using (var hclPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                using (var prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    // The prestación info supplies both the employee code and the pension regime
                    // used in the filter below.
                    var prestacion = prestacionPrc.SeleccionarPrestacionInfo(codPrestacion);

                    var historiaSED = hclPrc.SeleccionarListaXEmpleado(prestacion.CODEMPLEADO);

                    // Keeps only linkage rows (ESNOVEDADVINCULACION "S") that are not retirement
                    // records; these are the SED side of every overlap.
                    historiaSED = historiaSED.FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

                    var listaFondoPrivado = CargarHistoriaFondosPrivados(codPrestacion);

                    //Si el regimen es ley 33, no se toma los FPR
                    var regimenLey33 = prestacionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                    // The regime filter below drops only funds whose codes appear in this
                    // CODFONPRIVADO list; other funds stay even under that regime.
                    var fondosprivados = prestacionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                    // A null regime skips the filter, and so does a regime whose code is not in
                    // the list read under LEY33DE1985.
                    if (prestacion.CODREGIMENPENSION.HasValue && regimenLey33.Contains(prestacion.CODREGIMENPENSION.Value))
                        listaFondoPrivado = listaFondoPrivado.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

                    // Fund records are reshaped so both sides share one type, which the overlap
                    // loop needs.
                    CalcularTiemposDivididos(historiaSED, HistoriaFondoAHistoriaLab(listaFondoPrivado), fechaCorte);
                }
            }
        }


        /// <summary>
        /// Splits every overlap between a fund period and a SED period (and, in crossing mode,
        /// between two fund periods) into halves, and stores the fund's half as its divided days.
        /// With actualizarTiempos false nothing is stored, so the run only produces the log when
        /// generarLog is true.
        /// </summary>
        public void CalcularTiemposDivididos(IEnumerable<HistoriaLabConsolidada_MPP> historiaSED,
            IEnumerable<HistoriaLabConsolidada_MPP> historiaOtros, DateTime fechaCorte,
            bool actualizarTiempos = true, bool generarLog = false)
        {
            // The header goes to the shared _sw writer, which ObtenerArchivo later reads back.
            if (generarLog)
            {
                _sw.WriteLine();
                _sw.WriteLine($"----- Fracciones Compartidas entre SED y Otros - FechaCorte {fechaCorte:yyyy-MM-dd} -----");
                _sw.WriteLine();
            }



            // These two loops modify the caller's objects: open periods are closed at fechaCorte
            // so every later comparison and the .Value below have a date.
            foreach (var item in historiaSED.Where(x => !x.FECHAFIN.HasValue)) item.FECHAFIN =fechaCorte;
            foreach (var item in historiaOtros.Where(x => !x.FECHAFIN.HasValue)) item.FECHAFIN = fechaCorte;


            // Fund codes recorded by weeks; a fund in this list that lies wholly inside another
            // period takes its stored DIAS instead of a date difference.
            var ls = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);

            // The initial value is never read; it is overwritten for every overlap before use.
            var sonCompartidos = true;
            // Crossing mode defaults to on and is switched off only by a configuration value other
            // than "S".
            var modo = Motor.LeerConfiguracion2("PREOT_HACRUFONPRI", "S") == "S";
            var lsDiasDivididos = new List<HistoriaDiasDivididos_M>();

            // Working copies, taken after the open dates were filled in, so they hold the same
            // adjusted objects.
            var historiaSEDEnum = historiaSED.ToList();
            var historiaOtrosEnum = historiaOtros.ToList();

            foreach (var itemOtros in historiaOtros.OrderBy(x => x.FECHAINI))
            {
                // Inclusive overlap test: a period ending on the day another starts still counts
                // as overlapping.
                var fondosComunes = historiaSED.Where(x => x.FECHAINI <= itemOtros.FECHAFIN && x.FECHAFIN >= itemOtros.FECHAINI).ToList();

                // In crossing mode the SED-only list is replaced by SED periods plus the fund
                // periods that have not been processed yet.
                if (modo)
                {
                    fondosComunes = new List<HistoriaLabConsolidada_MPP>();
                    // Removing the current period first keeps it from matching itself. Because
                    // earlier periods were already removed, each pair of fund periods is visited
                    // once, from the earlier-starting side.
                    historiaOtrosEnum.Remove(itemOtros);

                    fondosComunes = historiaSEDEnum.Where(x => x.FECHAINI <= itemOtros.FECHAFIN && x.FECHAFIN >= itemOtros.FECHAINI)
                                    .Concat(historiaOtrosEnum.Where(x => x.FECHAINI <= itemOtros.FECHAFIN && x.FECHAFIN >= itemOtros.FECHAINI)).ToList();
                }


                // Overlaps are handled in start order, which affects only the order of log lines
                // and of direct writes.
                foreach (var item in fondosComunes.OrderBy(x => x.FECHAINI))
                {
                    // The check sits inside the loop, so a fund period without a key fails only
                    // when it actually overlaps something.
                    if (!itemOtros.CodPensionFondoPrivado.HasValue)
                        throw new ApplicationException("No fue posible actualizar los días compartidos");

                    // Overlap start is the later of the two starts.
                    var fechaInicio = itemOtros.FECHAINI > item.FECHAINI ? itemOtros.FECHAINI : item.FECHAINI;
                    // Overlap end is the earlier of the two ends, capped at fechaCorte. For
                    // example, fund 2010-01-01..2012-12-31, SED 2011-06-01..2015-01-01 and cut-off
                    // 2012-06-30 give 2011-06-01..2012-06-30.
                    var fechaFinNullable = ((itemOtros.FECHAFIN < item.FECHAFIN) ? itemOtros.FECHAFIN : item.FECHAFIN) <
                                   fechaCorte ? (((itemOtros.FECHAFIN < item.FECHAFIN) ? itemOtros.FECHAFIN : item.FECHAFIN)) :
                                fechaCorte;
                    // Every FECHAFIN was filled at the top, so this value is present here.
                    var fechaFin = fechaFinNullable.Value;
                    // An overlap that lies wholly after the cut-off date shares no days.
                    if (fechaInicio > fechaFin)
                        continue;

                     // False only when the fund period lies wholly inside the other one, i.e. it
                     // starts no earlier and ends no later.
                     sonCompartidos = itemOtros.FECHAINI < item.FECHAINI
                                   || itemOtros.FECHAFIN > item.FECHAFIN;

                    int dias;
                    //Si una de las fechas se tomó de fondo privado, se toma la cantidad de días del fondo privado
                    if (!sonCompartidos && itemOtros.CodFondoPrivado.HasValue && ls.Contains(itemOtros.CodFondoPrivado.Value))
                    {
                        // The stored record is read again so the day count comes from DIAS, which
                        // was weeks*7 when the record was saved.
                        var pension = _prestacionOTBD.SeleccionarPensionFondoPrivado(itemOtros.CodPensionFondoPrivado.Value);
                        if (pension == null)
                            throw new ApplicationException("No fue posible actualizar los días compartidos. Fondo desconocido");

                        // Convert.ToInt32 on a decimal rounds half to even, so 73.5 stored days
                        // become 74.
                        dias = Convert.ToInt32(pension.DIAS);
                    }
                    else
                    {
                        //Solo calcular la diferencia de días si los datos se toman de la historia laboral y no del fondo privado
                        if (fechaInicio.Day == 31) fechaInicio = fechaInicio.AddDays(-1);
                        // Counts the days with the start already moved back from a 31st, so an
                        // overlap starting March 31 is counted from March 30.
                        dias = Fecha.DiferenciaDias(fechaInicio, fechaFin);

                    }

                    // dias / 2 is already integer division, so dt is half rounded down for
                    // positive counts: 365 shared days give dt = 182.
                    int dt = (int)Math.Truncate((decimal)(dias / 2));




                    // When false, the overlap is only measured and optionally logged.
                    if (actualizarTiempos)
                    {

                        // Crossing mode sums halves per fund key in lsDiasDivididos and writes
                        // once at the end, so a fund that overlaps several periods gets their
                        // total.
                        if (modo)
                        {
                            var fondoPrivado = new HistoriaDiasDivididos_M
                            {
                                CodPensionFondoPrivado = itemOtros.CodPensionFondoPrivado.Value,
                                DiasDivididos = dt
                            };

                            // An existing entry for the same fund gets this overlap's half added
                            // instead of a duplicate being created.
                            var fondo1 = lsDiasDivididos.FirstOrDefault(x =>
                                x.CodPensionFondoPrivado == fondoPrivado.CodPensionFondoPrivado);
                            if (fondo1 != null) fondo1.DiasDivididos += fondoPrivado.DiasDivididos;
                            else lsDiasDivididos.Add(fondoPrivado);


                            // Only a matched period that is itself a fund has a key. It receives
                            // the remaining days, so with 365 shared days it gets 183, the odd day
                            // included.
                            if (item.CodPensionFondoPrivado.HasValue)
                            {
                                var fondoPrivado2 = new HistoriaDiasDivididos_M
                                {
                                    CodPensionFondoPrivado = item.CodPensionFondoPrivado.Value,
                                    DiasDivididos = dias - dt
                                };
                                var fondo2 = lsDiasDivididos.FirstOrDefault(x =>
                                    x.CodPensionFondoPrivado == fondoPrivado2.CodPensionFondoPrivado);
                                if (fondo2 != null) fondo2.DiasDivididos += fondoPrivado2.DiasDivididos;
                                else lsDiasDivididos.Add(fondoPrivado2);
                            }
                        }
                        else
                        {
                            // Without crossing mode, each overlap makes its own call with its own
                            // dt and no sum is formed here, and the matched SED side gets nothing.
                            _prestacionOTBD.ActualizarPensionFondoDiasDivididos(itemOtros.CodPensionFondoPrivado.Value, dt);
                        }
                    }

                    // Logged for every overlap, whether or not anything was stored.
                    if (generarLog)
                        _sw.WriteLine(
                            $"DETALLE - FECHAINI: {fechaInicio:yyyy-MM-dd}, FECHAFIN: {fechaFin: yyyy-MM-dd}, DIAS: {dias}, DIAS DIVIDIDOS: {dt}");
                }
            }

            // Only funds that took part in at least one overlap are written; a fund with no
            // overlap is not touched by this call.
            if (modo && actualizarTiempos && lsDiasDivididos.Any())
            {
                foreach (var item in lsDiasDivididos)
                {
                    _prestacionOTBD.ActualizarPensionFondoDiasDivididos(item.CodPensionFondoPrivado, item.DiasDivididos);
                }
            }
        }

        /// <summary>
        /// Returns the accumulated log as a data URI, or an empty string when logging is off or the
        /// writer or stream is missing.
        /// </summary>
        public string ObtenerArchivo(bool generarLog)
        {
            if (generarLog && _sw != null && _ms != null)
            {
                // The flush pushes any buffered text from the writer into _ms before its bytes are
                // copied.
                _sw.Flush();
                var arreglobytes = _ms.ToArray();

                if (arreglobytes != null)
                {
                    // The MIME type is looked up from the fixed file name, so it follows the .txt
                    // extension.
                    var tipoMime = MimeTypes.GetContentType("LogTiempos.txt");
                    return "data:" + tipoMime + ";base64," + Convert.ToBase64String(arreglobytes, 0, arreglobytes.Length);
                }
            }
            return "";
        }
        /// <summary>
        /// Maps fund records into the labor-history shape, marks them EsFondoPrivado and carries
        /// over CodPensionFondoPrivado, which the divided-days loop requires. A null list gives
        /// null.
        /// </summary>
        private List<HistoriaLabConsolidada_MPP> HistoriaFondoAHistoriaLab(List<HistoriaOTFondoPrivado_M> listaFondoPrivado)
        {
            return listaFondoPrivado?.Select(x => new HistoriaLabConsolidada_MPP
            {
                FECHAINI = x.FechaIni,
                FECHAFIN = x.FechaFin,
                EsFondoPrivado = true,
                CodFondoPrivado = x.CodFondoPrivado,
                CodPensionFondoPrivado = x.CodPensionFondoPrivado,
                Semanas = x.Semanas
            })?.ToList();
        }
        /// <summary>
        /// A null fechaDesde is passed on unchanged; how the data layer filters with it lies
        /// outside this class.
        /// </summary>
        public List<HistoriaOTFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return _prestacionOTBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
        }


        /// <summary>
        /// Moves a prestación to the given step state, starting from its newest process record.
        /// </summary>
        public void TransaccionSiguientePaso(decimal codPrestacion, EnumEstadoPaso estadoPaso,
           bool insertarNotificacion = false, decimal? codActo = null, string respuestaNegada = "N")
        {
            PrestacionOTCes_MPE modeloCes = null;
            PrestacionOTPen_MPE modeloPen = null;
            PrestacionOTAux_MPE modeloAux = null;

            var listaProcesoPrestacion = SeleccionarProcesoPrestacion(codPrestacion);
            // A prestación with no process records cannot advance, so the method stops with an
            // error.
            if (listaProcesoPrestacion == null || !listaProcesoPrestacion.Any())
                throw new ApplicationException($"No fue posible cargar el proceso de la prestación {codPrestacion}");

            var prestacionV = SeleccionarPrestacionOT(codPrestacion);

            // Ordering by CODPROCESOPRESTACION and taking the last element picks the highest code.
            var procesoPrestacion = listaProcesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
            var tipoPrestacion = TipoPresXCodTipoPrestacion(prestacionV.CODTIPOPRESTACION);
            // Only the model matching the type code gets created, holding just CODPRESTACION; any
            // other type code leaves all three models null.
            if (tipoPrestacion == "CES") modeloCes = new PrestacionOTCes_MPE { CODPRESTACION = codPrestacion };
            else if (tipoPrestacion == "PEN") modeloPen = new PrestacionOTPen_MPE { CODPRESTACION = codPrestacion };
            else if (tipoPrestacion == "AUX") modeloAux = new PrestacionOTAux_MPE { CODPRESTACION = codPrestacion };

            // The positional booleans are passed to the main overload unchanged; only the
            // notification, act and denial arguments come from this method's caller.
            TransaccionSiguientePaso(modeloCes, modeloPen, modeloAux, procesoPrestacion.CODPROCESOPRESTACION,
                estadoPaso, false, false, false, true, false, false, false, false,
                insertarNotificacion: insertarNotificacion, codActo: codActo, respuestaNegada: respuestaNegada);
        }

        /// <summary>
        /// Follows the same lookup as TransaccionSiguientePaso but always finishes the step with
        /// FinalizarPreviamente, turns notifications off and names the user returned by
        /// ObtenerUsuarioAsignarGALBEDEX.
        /// </summary>
        public void AsignarLiquidacionAFOMAG(decimal codPrestacion)
        {
            PrestacionOTCes_MPE modeloCes = null;
            PrestacionOTPen_MPE modeloPen = null;
            PrestacionOTAux_MPE modeloAux = null;

            using (var prestacionPrc = new PrestacionPrc(Motor))
            {
                var listaProcesoPrestacion = SeleccionarProcesoPrestacion(codPrestacion);
                // Same guard as in TransaccionSiguientePaso: without a process record there is no
                // step to finish.
                if (listaProcesoPrestacion == null || !listaProcesoPrestacion.Any())
                    throw new ApplicationException(
                        $"No fue posible cargar el proceso de la prestación {codPrestacion}");

                var prestacionV = SeleccionarPrestacionOT(codPrestacion);

                var procesoPrestacion = listaProcesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                // The user is looked up before the type check, so the lookup runs whatever type
                // the prestación has.
                var usuarioGALBEDEX = ObtenerUsuarioAsignarGALBEDEX(codPrestacion);
                var tipoPrestacion = TipoPresXCodTipoPrestacion(prestacionV.CODTIPOPRESTACION);
                if (tipoPrestacion == "CES")
                    modeloCes = new PrestacionOTCes_MPE { CODPRESTACION = codPrestacion };
                else if (tipoPrestacion == "PEN")
                    modeloPen = new PrestacionOTPen_MPE { CODPRESTACION = codPrestacion };
                else if (tipoPrestacion == "AUX")
                    modeloAux = new PrestacionOTAux_MPE { CODPRESTACION = codPrestacion };

                TransaccionSiguientePaso(modeloCes, modeloPen, modeloAux, procesoPrestacion.CODPROCESOPRESTACION,
                    EnumEstadoPaso.FinalizarPreviamente, false, false, false, true, false, false, false, false,
                    usuarioGALBEDEX: usuarioGALBEDEX, insertarNotificacion: false, respuestaNegada: "N");
            }
        }

        /// <summary>
        /// Copies the reference, payment and bank fields shared by all request types, plus the two
        /// cesantía-specific codes.
        /// </summary>
        public PrestacionOTCes_MPE ConvertAPrestacionCes(SolicitudOTViewModel solicitud) => new PrestacionOTCes_MPE
        {
            CODPRESTACION = solicitud.CodPrestacion,
            CODPRESTACIONREF = solicitud.CodPrestacionRef,
            NUMERORADICADOREF = solicitud.NumRadicado,
            FECHARADICADOREF = solicitud.FechaRadicado,
            NUMEROACTOREF = solicitud.NumActo,
            FECHAACTOREF = solicitud.FechaActo,
            FECHANOTIFICACIONREF = solicitud.FechaNotificacion,
            FECHAPAGOREF = solicitud.FechaPago,
            VALORPAGOREF = solicitud.ValorPagado,
            CODMOTIVO = solicitud.CodMotivo,
            DESCRIPCION = solicitud.Descripcion,
            NUMCUENTA = solicitud.NumCuenta,
            CODBANCO = solicitud.CodBanco,
            CODCUENTATIPO = solicitud.CodCuentaTipo,
            EMAILALTERNO = solicitud.EmailAlterno,
            CODTIPOCES = solicitud.CodTipoCesantia,
            CODMOTIVOCES = solicitud.CodMotivoCesantia
        };

        /// <summary>
        /// Reads solicitud.Pension, so that object must be present. A non-blank percentage text
        /// takes precedence over the numeric PorcentajeCapacidadLaboral and is parsed by
        /// UtilHG.ObtenerTexto2Decimal.
        /// </summary>
        public PrestacionOTPen_MPE ConvertAPrestacionPen(SolicitudOTViewModel solicitud) => new PrestacionOTPen_MPE
        {
            CODPRESTACION = solicitud.CodPrestacion,
            CODPRESTACIONREF = solicitud.CodPrestacionRef,
            NUMERORADICADOREF = solicitud.NumRadicado,
            FECHARADICADOREF = solicitud.FechaRadicado,
            NUMEROACTOREF = solicitud.NumActo,
            FECHAACTOREF = solicitud.FechaActo,
            FECHANOTIFICACIONREF = solicitud.FechaNotificacion,
            FECHAPAGOREF = solicitud.FechaPago,
            VALORPAGOREF = solicitud.ValorPagado,
            CODMOTIVO = solicitud.CodMotivo,
            DESCRIPCION = solicitud.Descripcion,
            NUMCUENTA = solicitud.NumCuenta,
            CODBANCO = solicitud.CodBanco,
            CODCUENTATIPO = solicitud.CodCuentaTipo,
            EMAILALTERNO = solicitud.EmailAlterno,
            NUMVINCULACIONREF = solicitud.NumVinculacionRef,
            FECHADICTAMEN = solicitud.Pension.FECHADICTAMEN,
            PORCENTAJECAPACIDADLABORAL = !string.IsNullOrWhiteSpace(solicitud.Pension.TxtPorcentajeCapacidadLaboral)
                                                ? UtilHG.ObtenerTexto2Decimal(solicitud.Pension.TxtPorcentajeCapacidadLaboral)
                                                : solicitud.Pension.PorcentajeCapacidadLaboral,
            FECHAESTRUCTURACION = solicitud.Pension.FECHAESTRUCTURACION
        };

        /// <summary>
        /// Copies only the fields shared by all request types, with none specific to AUX.
        /// </summary>
        public PrestacionOTAux_MPE ConvertAPrestacionAux(SolicitudOTViewModel solicitud) => new PrestacionOTAux_MPE
        {
            CODPRESTACION = solicitud.CodPrestacion,
            CODPRESTACIONREF = solicitud.CodPrestacionRef,
            NUMERORADICADOREF = solicitud.NumRadicado,
            FECHARADICADOREF = solicitud.FechaRadicado,
            NUMEROACTOREF = solicitud.NumActo,
            FECHAACTOREF = solicitud.FechaActo,
            FECHANOTIFICACIONREF = solicitud.FechaNotificacion,
            FECHAPAGOREF = solicitud.FechaPago,
            VALORPAGOREF = solicitud.ValorPagado,
            CODMOTIVO = solicitud.CodMotivo,
            DESCRIPCION = solicitud.Descripcion,
            NUMCUENTA = solicitud.NumCuenta,
            CODBANCO = solicitud.CodBanco,
            CODCUENTATIPO = solicitud.CodCuentaTipo,
            EMAILALTERNO = solicitud.EmailAlterno
        };
    }
}
