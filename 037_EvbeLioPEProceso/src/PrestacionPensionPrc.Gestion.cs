/*
 * Supports pension benefit management. It builds the assignment filter and bulk-assigns
 * responsible users. It derives a basic salary from the labor history, checks whether an action is
 * allowed by comparing the benefit state with configured lists, and names and records support
 * files for shared quotas. It also totals and splits service days and computes a month-by-month
 * prorated average of a salary concept. Many methods read comma-separated state codes from
 * configuration through ObtenerArrayDecimal, and all persistence goes through the shared
 * _prestacionPensionBD and Motor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PE.BD.Contexto;
using static EvbeLio.PE.BD.PrestacionPensionBD;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using HistoriaSalConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaSalConsolidada_MPP;
using PEFiltroReparto = EvbeLio.PE.Modelo.PEFiltroReparto;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>Procesos de prestación y pensión.</summary>
    public partial class PrestacionPensionPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Loads the "PREPENCUOPAR" mail template through a ProcesoPrestacionPrc that is disposed
        /// on return, and throws instead of returning null, so callers can use the result without a
        /// null check.
        /// </summary>
        private CorreoPlantilla_MH ObtenerCorreoPlantillaCuotaParte()
        {
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                var plantilla = procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREPENCUOPAR");
                if (plantilla == null)
                    throw new ApplicationException("No pudo cargar la plantilla PREPENCUOPAR para el envío de correo");

                return plantilla;
            }

        }

        /// <summary>
        /// Actualiza el total detallado de dias por parte de los fondos privados
        /// </summary>
        public void ActualizarPensionDiasFondosPrivados(decimal codPrestacion, decimal? totalDiasPrivados)
        {
            // Passes the day total through unchanged, so a null total reaches the data layer as
            // null.
            _prestacionPensionBD.ActualizarPensionDiasFondosPrivados(codPrestacion, totalDiasPrivados, null);
        }

        /// <summary>
        /// Actualiza el estado de una prestacion
        /// </summary>
        public void ActualizarEstadoPrestacionPension(decimal codPrestacion, decimal codEstadoPension)
        {
            // Only the benefit code and the new state are filled in the model, so the data layer
            // receives just those two values.
            _prestacionPensionBD.ActualizarEstadoPrestacionPension(new FendaNo.Modelo.PE.PrestacionPension_MPE { CODPRESTACION = codPrestacion, CODESTADOPRESTACIONPENSION = codEstadoPension }, null);
        }

        /// <summary>
        /// Requires the "S" permission on "PensionAsignacion" before any query, and returns its
        /// result by filling filtro.FiltroLista in place.
        /// </summary>
        public void CargarFiltroReparto(PEFiltroReparto filtro)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PensionAsignacion", "S");

            // The reparto state list (default "0", giving {0}) is copied into the filter before
            // the query, so the query is restricted to those states.
            decimal[] estadosLimiteReparto = ObtenerArrayDecimal("PREPENLIFIESRE", "0");

            decimal[] estadosValDoc = ObtenerArrayDecimal("ESTVALDOC", "2");

            decimal[] estadosMedLegal = ObtenerArrayDecimal("ESTSUSTAN", "3");

            filtro.ListaEstadoReparto = estadosLimiteReparto.ToList();

            var lista = _prestacionPensionBD.CargarFiltroReparto(filtro);

            // Obtiene el usuario responsable
            lista.ForEach(item =>
            {
                // For rows whose state is in the ESTVALDOC list (default {2}), the responsible
                // user and its inactive flag are replaced by the document-validation user. Other
                // rows keep the values the query returned.
                if (estadosValDoc.Contains(item.CodEstadoPrestacion))
                {
                    item.UsuarioAsignado = item.UsuarioValDoc;
                    item.UsuarioAsignadoInactivo = item.UsuarioValDocInactivo;
                }
            });

            filtro.FiltroLista = lista;
        }

        /// <summary>
        /// Requires the "U" permission even when the list is empty. Each benefit is then handled on
        /// its own, one after another.
        /// </summary>
        public void AsignarMasivo(List<decimal> prestaciones, string usuarioAsig)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PensionAsignacion", "U");

            decimal[] estadosSolicitud = ObtenerArrayDecimal("ESTVALDOC", "0");

            foreach (var codPrestacion in prestaciones)
            {
                var pension = SeleccionarPrestacionPension(codPrestacion);


                // Assignment type 1 is used when the benefit's current state is in the ESTVALDOC
                // list (default {0}), and type 2 otherwise.
                decimal codTipoAsignacion = estadosSolicitud.Contains(pension.CODESTADOPRESTACIONPENSION) ? 1 : 2;

                var asignacionDetalle = _prestacionPensionBD.SeleccionarAsignacionDetalle(codPrestacion, codTipoAsignacion);

                // Works as an upsert on the (benefit, type) pair: it inserts when no detail exists
                // and updates otherwise, recording the current certificate user as the one who
                // made the change.
                if (asignacionDetalle == null)
                {
                    _prestacionPensionBD.InsertarPensionAsignacionDte(codPrestacion, codTipoAsignacion, usuarioAsig, Motor.Certificado.Usuario);
                }
                else
                {
                    _prestacionPensionBD.ActualizarPensionAsignacionDte(codPrestacion, codTipoAsignacion, usuarioAsig, Motor.Certificado.Usuario);
                }
            }
        }

        /// <summary>
        /// Seleccciona la historia salarial de un empleado consolidada por liquidaciones nóminas, nóminas y liquidaciones contrato
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarial(decimal codEmpleado)
        {
            // Delegates straight to the data layer; the consolidation is done there.
            return _prestacionPensionBD.SeleccionarHistoriaSalarial(codEmpleado);
        }

        /// <summary>
        /// Seleccciona la historia laboral de un empleado consolidada por liquidaciones nóminas, nóminas y liquidaciones contrato
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(decimal codEmpleado)
        {
            return _prestacionPensionBD.SeleccionarHistoriaLaboral(codEmpleado);
        }

        /// <summary>
        /// Obtiene el básico promedio de un empleado dado una fecha y el número de meses a mirar
        /// </summary>
        public Tuple<decimal, IEnumerable<LiqVinculacionPreDet>> ObtenerBasicoPromedio(decimal codEmpleado, DateTime fechaCorte)
        {
            decimal res = default(decimal);
            IEnumerable<LiqVinculacionPreDet> res2 = default(IEnumerable<LiqVinculacionPreDet>);

            var historiaLab = SeleccionarHistoriaLaboral(codEmpleado);

            // The window length in months comes from MESESBASIPRO, defaulting to 12.
            decimal mesesBasico = Convert.ToDecimal(ConfiguracionPrestacionPension(Motor, "MESESBASIPRO", "12"));

            // Open-ended records run to fechaCorte, so fechaFin is fechaCorte when any record is
            // open or none has an end date, and otherwise the latest end date.
            DateTime fechaFin = historiaLab.Any(x => x.FECHAFIN == null) ? fechaCorte : historiaLab.Max(x => x.FECHAFIN) ?? fechaCorte;

            // Example: with fechaFin 30/06/2020 and 12 months, AddMonths(-12) gives 30/06/2019,
            // and adding one day gives 01/07/2019, so the window covers exactly twelve months.
            DateTime fechaIni = fechaFin.AddMonths(Convert.ToInt32(mesesBasico * -1)).AddDays(1);

            // At least one non-novelty record ("N") must overlap the window; records with no end
            // date count as open to DateTime.MaxValue. Otherwise it throws with the window dates
            // in the message.
            if (historiaLab == null || !historiaLab.Any(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI <= fechaFin && (x.FECHAFIN ?? DateTime.MaxValue) >= fechaIni))
            {
                throw new ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " + fechaIni.ToShortDateString() + " al " + fechaFin.ToShortDateString());
            }

            // Keeps only the overlapping non-novelty records, ordered by start date.
            historiaLab = historiaLab.Where(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI <= fechaFin && (x.FECHAFIN ?? DateTime.MaxValue) >= fechaIni).OrderBy(x => x.FECHAINI).ToList();

            List<LiqVinculacionPreDet> salarios = historiaLab.Select(x => new LiqVinculacionPreDet
            {
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN ?? fechaCorte,
                BASICO = x.BASICO,
                BASICOENCARGO = x.BASICOENCARGO
            }).ToList();

            // The first tuple item is the BASICO of the record with the latest start date.
            decimal basicoUlt = salarios.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;

            decimal basicoProm = salarios.Average(x => x.BASICO);

            res = basicoUlt;
            res2 = salarios;

            // Returns that basic salary together with the periods used, so callers can show the
            // detail behind the value.
            return new Tuple<decimal, IEnumerable<LiqVinculacionPreDet>>(res, res2);

        }


        /// <summary>
        /// Obtiene el estado de liquidación según el estado de prestación en que esta lo cual es una validación algo complicada dada la lógica de los procesos
        /// aprobación y anulación
        /// </summary>
        public decimal ObtenerEstadoPensionXEstado(decimal codEstadoPrestacion)
        {
            // States 1, 4 and 5 all map to 2; any other state is returned unchanged, so 4 becomes
            // 2 and 3 stays 3.
            if (decimal.One == codEstadoPrestacion) //está tramitada, debería aprobarse
                codEstadoPrestacion = 2; // aprobar
            else if (4 == codEstadoPrestacion) //está rechazada, debería estar aprobada para que esté en reliquidación
                codEstadoPrestacion = 2; // aprobar
            else if (5 == codEstadoPrestacion) //está en reliquidación, debería estar aprobada para que esté en reliquidación
                codEstadoPrestacion = 2; // aprobar

            return codEstadoPrestacion;

        }

        /// <summary>
        /// Nuevo nombre para el archivo a subir.
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacion, string codFondo)
        {
            // Only the text after the last '.' is kept. Example: "acta.final.pdf" with code 15 and
            // fund "7" gives "PRE-PEN15-CP7.pdf". A name with no dot is used whole as the
            // extension.
            var ext = nombreActual.Split('.');

            var exten = ext[ext.Length - 1];

            return $"PRE-PEN{codPrestacion}-CP{codFondo}.{exten}";
        }

        /// <summary>
        /// Se guarda en la BD el archivo a quien se le envía la solicitud del calculo y le dan de su parte
        /// </summary>
        public void GuardarDocumento(decimal codPrestacion, decimal codFondo, string nombreActual, string nuevoNombre, string ruta)
        {
            // Loads the shared-quota record for this fund and benefit, overwrites only its three
            // support fields, and saves it back.
            var cp = ObtenerCuotasPartesPension(codFondo, codPrestacion);

            cp.SOPORTENOMBRE = nuevoNombre;
            cp.SOPORTENOMBREORIGINAL = nombreActual;
            cp.SOPORTERUTA = ruta;

            _prestacionPensionBD.GuardarDocumentoCuotaParte(cp);
        }

        /// <summary>
        /// Parse una variable de configuración en array de decimales
        /// </summary>
        public decimal[] ObtenerArrayDecimal(string valor, string valorDefecto = "")
        {
            // The value is read through ConfiguracionPrestacionPension, and valorDefecto applies
            // when the key is not set.
            var valorConf = ConfiguracionPrestacionPension(Motor, valor, valorDefecto);

            // An empty or null value gives an empty array, so Contains checks against it are
            // always false.
            if (string.IsNullOrEmpty(valorConf)) return new decimal[] { };

            // Each comma-separated piece is parsed with decimal.Parse, so a piece that is not a
            // number throws FormatException. Example: "1,4,5" gives {1,4,5}.
            return valorConf.Split(',').Select(decimal.Parse).ToArray();
        }

        /// <summary>
        /// Guarda el total de dias calculados de planta con y sin traslados
        /// </summary>
        public void GuardarDiasTotal(decimal codEmpleado, decimal codPrestacion, DateTime fechaCorte, decimal codTipoPension)
        {
            // Calcula el total de dias
            int diasTotal = ObtenerDiasTotal(codEmpleado, codPrestacion, null, true, true, true, fechaCorte);

            // Guarda el total en la tabla
            _prestacionPensionBD.GuardarDiasTotal(codPrestacion, diasTotal);

            // Runs after the total has been saved, splitting the same days by company type.
            GuardarDiasDivididos(codPrestacion, fechaCorte, codTipoPension);
        }

        /// <summary>
        /// Guarda el calculo de dias totales divididos por tipo de empresa.
        /// </summary>
        public void GuardarDiasDivididos(decimal codPrestacion, DateTime fechaCorte, decimal codTipoPension)
        {
            // Setting PREPEN_GUADIADIV to "N" turns the split off; any other value, including the
            // default "S", runs it.
            if (Motor.LeerConfiguracion2("PREPEN_GUADIADIV", "S") == "N") return;

            using (HistoriaLabConsolidadaPrc historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                PrestacionInfo_MPE prestacion = SeleccionarPrestacionInfo(codPrestacion);

                // Unlike ObtenerBasicoPromedio, this keeps the novelty rows ("S") and excludes
                // retirement novelties.
                List<HistoriaLabConsolidada_MPP> listaHistPla = historiaLabPrc
                    .SeleccionarListaXEmpleado(prestacion.CODEMPLEADO, null)
                        .FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);



                List<HistoriaFondoPrivado_M> lisHistFon = CargarHistoriaFondosPrivados(codPrestacion, null);

                decimal[] codLey33 = ObtenerArrayDecimal("LEY33DE1985", "202");
                decimal[] fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", "");

                // For regimes in the LEY33DE1985 list (default {202}), private-fund history whose
                // fund is in CODFONPRIVADO is dropped. When CODFONPRIVADO is empty, nothing is
                // dropped.
                if (prestacion.CODREGIMENPENSION != null && codLey33.Contains(prestacion.CODREGIMENPENSION.Value))
                    lisHistFon = lisHistFon.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

                // The private-fund history is converted to the labor-history shape so both lists
                // can be passed to the same calculation.
                CalcularTiemposDivididos(listaHistPla, HistoriaFondoAHistoriaLab(lisHistFon), fechaCorte, true, false);
            }
        }

        /// <summary>
        /// Metodo que valida si la prestación ejecuta alguna accion con base al estado actual
        /// </summary>
        public static void ValidarAccionXPrestacion(Motor motor, decimal codPrestacion, string codAccion)
        {
            // The local function opens a data context scoped to this one lookup and disposes it as
            // soon as the benefit is read.
            PrestacionPension_MPE GetCreatePrestacion()
            {
                using (var bd = new PrestacionPensionBD(motor))
                {

                    return bd.SeleccionarPrestacionPension(codPrestacion, null);
                }

            }

            var pension = GetCreatePrestacion();

            // The check is delegated with the benefit's current state, so both entry points apply
            // the same rule.
            ValidarAccionXEstado(motor, pension.CODESTADOPRESTACIONPENSION, codAccion);

        }

        /// <summary>
        /// Metodo que valida si el estado de prestación ejecuta alguna acción
        /// </summary>
        public static void ValidarAccionXEstado(Motor motor, decimal codEstadoPrestacion, string codAccion)
        {
            EstadoPrestacionPension_MPE estado()
            {
                using (var bd = new PrestacionPensionBD(motor))
                {

                    return bd.SeleccionarEstadoPrestacion(codEstadoPrestacion);
                }

            }

            var estadoPension = estado();
            // The allowed states are the comma list stored under alias PREPENCONF for the action
            // code, defaulting to "0".
            var listaSolicitudPermitidos = motor.LeerAliasNumero("PREPENCONF", codAccion, "0").Split(',');

            // The state is matched as text against each list piece. The message uses ?. so a
            // missing state record still produces the exception.
            if (!listaSolicitudPermitidos.Contains(codEstadoPrestacion.ToString()))
                throw new ApplicationException("Esta acción no esta permitida para el estado actual en el que se encuentra la prestación. Estado: " + estadoPension?.ESTADOPRESTACIONPENSION);

        }

        public void TransaccionSiguientePaso(
           decimal codPrestacion,
           EnumEstadoPaso estadoPaso,
           bool insertarNotificacion = false,
           decimal? codActo = null,
           bool asociarActoYProceso = false,
           string respuestaNegada = "N")
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                using (ProcesoPrestacionPensionPrc proceso = new ProcesoPrestacionPensionPrc(Motor))
                {
                    List<FendaNo.Modelo.PE.ProcesoPrestacionPension_MPE> resProceso = proceso.SeleccionarProcesoPrestacion(codPrestacion);
                    // A benefit must have at least one process, or the transition stops with an
                    // exception.
                    if (resProceso == null || !resProceso.Any())
                        throw new ApplicationException($"No fue posible cargar el proceso de la prestación {codPrestacion}");

                    // The latest process is the one with the highest process code, not the latest
                    // date.
                    FendaNo.Modelo.PE.ProcesoPrestacionPension_MPE procesoLast = resProceso.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();

                    // Only the benefit code is set, and this model is what the next-step
                    // transaction receives.
                    FendaNo.Modelo.PE.PrestacionPension_MPE prestacion = new FendaNo.Modelo.PE.PrestacionPension_MPE
                    {
                        CODPRESTACION = codPrestacion
                    };

                    // The remaining flags are fixed here; only the notification, act, act/process
                    // association and denial arguments are passed through from the caller.
                    prestacionPrc.TransaccionSiguientePaso(
                   prestacion,
                   procesoLast.CODPROCESOPRESTACIONPENSION,
                   estadoPaso,
                   true,
                   false,
                   false,
                   false,
                   false,
                   false,
                   null,
                   null,
                   null,
                   null,
                   null,
                   insertarNotificacion,
                   codActo,
                   asociarActoYProceso,
                   null,
                   respuestaNegada);
                }

            }
        }

        /// <summary>
        /// Obtiene el valor promedio de un concepto por número de meses hacia atrás iniciando en el mes final operando con la fórmula del promedio de prima
        /// </summary>
        /// <param name="mesesAtras">Número de meses hacía atrás basandose en la fechaFin</param>
        /// <param name="fechaFin">Mes final</param>
        /// <param name="completarDiasConPago">Si es false no toma dias anteriores al mes inicial del filtro</param>
        private List<ValorPeriodoFactor_M> ValorPromedioDias(decimal codEmpleado, string codConcepto, int mesesAtras, DateTime fechaFin, bool completarDiasConPago, DateTime? fechaIniMinima = null, int? diasBasePeriodo = null, List<HistoriaSalConsolidada_MPP> valorConceptoListaLocal = null, List<ValorPeriodoFactor_M> valorPromedioListaBase = null, bool tomarUltimoDelMes = false)
        {
            // Example: with fechaFin 30/08/2021 and mesesAtras 1, AddMonths(-1) gives 30/07/2021,
            // and adding one day gives 31/07/2021.
            DateTime fechaIniPromedio = fechaFin.AddMonths(mesesAtras * -1).AddDays(1);

            // A start on day 31 or on 29 February moves one day later, so the 31/07/2021 above
            // becomes 01/08/2021.
            if (fechaIniPromedio.Day == 31 || (fechaIniPromedio.Month == 2 && fechaIniPromedio.Day == 29))
                fechaIniPromedio = fechaIniPromedio.AddDays(1);


            // Uses the last day of fechaFin's month as the cutoff for the salary query.
            DateTime fechaFinPromedio = new DateTime(fechaFin.Year, fechaFin.Month, DateTime.DaysInMonth(fechaFin.Year, fechaFin.Month));

            // A list passed in valorConceptoListaLocal is used instead of querying the database.
            var listaSal = valorConceptoListaLocal ?? _prestacionPensionBD
                .SeleccionarHistoriaSalarialPension(codEmpleado, codConcepto, null, fechaFinPromedio);

            List<ValorPeriodoFactor_M> valorPromedioLista = new List<ValorPeriodoFactor_M>();

            if (listaSal != null && listaSal.Any())
            {
                var valorPromedioListaHelp = new List<ValorPeriodoFactor_M>();



                // The loop starts at the first of fechaFin's month and moves back one month per
                // pass.
                DateTime fechaTemp = new DateTime(fechaFinPromedio.Year, fechaFinPromedio.Month, 1);

                int contador = 0;
                int diasTemp = 0;
                // The base is 30 days per month (6 months gives 180) unless diasBasePeriodo
                // overrides it. Every prorated value is divided by this base.
                int diasBase = (30 * mesesAtras);

                if (diasBasePeriodo != null)
                    diasBase = diasBasePeriodo.Value;

                while (true)
                {
                    // Rows are grouped by the month of FECHAFIN. The month value is the sum of the
                    // rows, or, with tomarUltimoDelMes, the last row's value in list order.
                    var reg = listaSal
                        .GroupBy(x => x.FECHAFIN.ToString("yyyyMM"))//agrupar por mes contable
                        .Select(x => new
                        {
                            FechaIni = x.Min(y => y.FECHAINI),
                            Fecha = x.Max(y => y.FECHAFIN),
                            Valor = tomarUltimoDelMes ? x.LastOrDefault().VALOR : x.Sum(y => y.VALOR)// el último salario para el caso de los factores salariales
                        })
                        .FirstOrDefault(x => x.Fecha.ToString("yyyyMM") == fechaTemp.ToString("yyyyMM"));

                    ValorPeriodoFactor_M res = new ValorPeriodoFactor_M();

                    var fechaIniReal = new DateTime(fechaTemp.Year, fechaTemp.Month, 1);

                    res.FechaIni = fechaIniReal;

                    // When not completing days, the first month of the window starts at the window
                    // start rather than on day 1.
                    if (!completarDiasConPago)
                        res.FechaIni = fechaIniPromedio > res.FechaIni ? fechaIniPromedio : res.FechaIni;

                    res.Fecha = new DateTime(fechaTemp.Year, fechaTemp.Month, DateTime.DaysInMonth(fechaTemp.Year, fechaTemp.Month));

                    // The period end is the month end, clipped to fechaFin for the current month.
                    res.Fecha = fechaFin < res.Fecha ? fechaFin : res.Fecha;

                    if (reg != null)
                    {
                        if (valorPromedioListaBase == null)
                        {
                            // Takes the overlap between the salary record's dates and the period.
                            DateTime _fechaIni = reg.FechaIni > res.FechaIni ? reg.FechaIni : res.FechaIni;
                            DateTime _fechaFin = reg.Fecha < res.Fecha ? reg.Fecha : res.Fecha;

                            diasTemp = EVROLIN.HG.Comun.Fecha.DiferenciaDias(_fechaIni, _fechaFin);

                            // A month with no overlap is skipped without adding an entry, but it
                            // still counts toward the 1200-pass limit.
                            if (diasTemp <= 0)
                            {
                                fechaTemp = fechaTemp.AddMonths(-1);
                                if (++contador > (12 * 100)) return new List<ValorPeriodoFactor_M>();
                                continue; //-->
                            }

                            // When completing days, a month that would push the total past the
                            // base is trimmed. Example: base 180 with 170 days already gathered
                            // and 30 new days gives 170+30-180+1 = 21, so the period starts on the
                            // 21st and the days are recomputed.
                            if (completarDiasConPago && (valorPromedioLista.Sum(x => x.Dias) + diasTemp) > diasBase)
                            {
                                int diaAjusteTemp = valorPromedioLista.Sum(x => x.Dias) + diasTemp - diasBase + 1;
                                _fechaIni = new DateTime(fechaTemp.Year, fechaTemp.Month, diaAjusteTemp);
                                diasTemp = EVROLIN.HG.Comun.Fecha.DiferenciaDias(_fechaIni, _fechaFin);

                                if (diasTemp <= 0)
                                {
                                    fechaTemp = fechaTemp.AddMonths(-1);
                                    if (++contador > (12 * 100)) return new List<ValorPeriodoFactor_M>();
                                    continue; //-->
                                }

                                res.FechaIni = _fechaIni > res.FechaIni ? _fechaIni : res.FechaIni;
                            }

                        }
                        else
                        {
                            // With a base list, that list's dates and day count for the same month
                            // are reused, so the result lines up with an earlier calculation.
                            var regFr = valorPromedioListaBase
                                .GroupBy(x => x.Fecha.ToString("yyyyMM"))//agrupar por mes contable
                                .Select(x => new ValorPeriodoFactor_M
                                {

                                    FechaIni = x.Min(y => y.FechaIni),
                                    Fecha = x.Max(y => y.Fecha),
                                    Dias = x.Sum(y => y.Dias)
                                })
                                .FirstOrDefault(x => x.Fecha.ToString("yyyyMM") == fechaTemp.ToString("yyyyMM"));


                            res.FechaIni = regFr.FechaIni;
                            res.Fecha = regFr.Fecha;
                            diasTemp = regFr.Dias;
                        }


                        res.Dias = diasTemp;
                        res.ValorFraccion = reg.Valor;
                        // Example: 900,000 × 30 days / 180 base gives 150,000 for the month.
                        res.Valor = (reg.Valor * diasTemp) / diasBase;



                    }

                    // Months with no salary record are still added, keeping their default day
                    // count and value.
                    valorPromedioLista.Add(res);

                    // When completing days, the loop stops once the total reaches the base.
                    // Otherwise, with no minimum date, it stops once the previous month falls
                    // before the window's start month.
                    if ((completarDiasConPago && valorPromedioLista.Sum(x => x.Dias) >= diasBase) || (!completarDiasConPago && (fechaIniMinima == null) && new DateTime(fechaIniPromedio.Year, fechaIniPromedio.Month, 1) > new DateTime(fechaTemp.Year, fechaTemp.Month, 1).AddMonths(-1)))
                        break;
                    else if (fechaIniMinima != null && new DateTime(fechaIniMinima.Value.Year, fechaIniMinima.Value.Month, 1) > new DateTime(fechaTemp.Year, fechaTemp.Month, 1).AddMonths(-1))//-->con esta condiación no importa el limite de meses
                        break;

                    fechaTemp = fechaTemp.AddMonths(-1);
                    contador++;//se hace control de contador para evitar enciclar

                    // After more than 1200 passes (100 years), the whole result is discarded and
                    // an empty list is returned.
                    if (contador > (12 * 100)) return new List<ValorPeriodoFactor_M>();

                }


            }

            // Entries run from the latest month backwards. The list is empty when there are no
            // salary rows.
            return valorPromedioLista;
        }
    }
}
