using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Proceso de negocio para el cálculo de liquidación de prestaciones.
    /// Implementa funciones para la evaluación de fórmulas en el cálculo de prestaciones laborales.
    /// </summary>
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        #region " FUNCIONES PARA EVALUACION DE FORMULAS "

        /// <summary>
        /// Obtiene propiedad de otros trámites auxiliares.
        /// </summary>
        /// <param name="propiedad">Nombre de la propiedad</param>
        /// <returns>Valor de la propiedad</returns>
        private object ObtenerPropiedadOTAuxilio(string propiedad)
        {
            var propiedades = propiedad.Split('.');
            // "AUXILIO.X" and a plain "X" both read from _prestacionOTAux; any other prefix fails.
            // Only the first two dot-separated parts are used.
            if (propiedades.Length > 1)
            {
                string objeto = propiedad.Split('.')[0];
                string objetoPropiedad = propiedad.Split('.')[1];
                switch (objeto)
                {
                    case "AUXILIO":
                        return ObtenerPropiedad(_prestacionOTAux, objetoPropiedad);
                    default:
                        throw new ApplicationException("Función: ObtenerPropiedadOTAuxilio. La columna " + propiedad + " contiene un objeto desconocido");
                }
            }
            else
            {
                return ObtenerPropiedad(_prestacionOTAux, propiedad);
            }
        }

        // Función para sumar días de acuerdo a las reglas del ministerio del trabajo.
        // Los días deben ser mayores a cero.
        private DateTime SumaDias30(DateTime fecha, int Dias)
        {
            int Meses = 0;

            // Zero or negative counts are rejected before any adjustment, so every caller gets at
            // least the start date back.
            if (Dias < 1) throw new ApplicationException("Funcion SumaDias30. Dias debe ser >0");

            // A start on the 31st moves to the 1st of the next month and uses up one day, so the
            // 31st never counts on its own. 31 January plus 1 day gives 31 January, and plus 2
            // days gives 1 February.
            if (fecha.Day == 31)
            {
                fecha = fecha.AddDays(1);
                Dias--;
            }

            // Converts the start day into days already used in its 30-day month. A start on the
            // 30th, or on the last day of a shorter month, counts as a full month less one day;
            // any other day d counts as d - 1. The start date is therefore the first counted day:
            // 15 January plus 10 days gives 24 January.
            if (fecha.Day >= 30 || fecha.Day == Fecha.UltimoDia(fecha)) Dias += (Fecha.UltimoDia(fecha) < 30 ? Fecha.UltimoDia(fecha) : 30) - 1;
            else Dias += fecha.Day - 1;

            // Whole 30-day months are applied with AddMonths, and the remainder (0 to 29) is
            // counted from the 1st of the target month. A remainder of 0 makes AddDays(-1) step
            // back to the previous month's last day, so 1 January plus 30 days gives 31 January.
            Meses = Math.DivRem(Dias, 30, out int nulo);

            Dias -= (Meses * 30);
            fecha = fecha.AddMonths(Meses);
            fecha = new DateTime(fecha.Year, fecha.Month, 1);

            // A remainder longer than the target month is clamped to its last day. For example, 29
            // days left that land in a 28-day February end on 28 February.
            if (Dias == 30 || Dias > Fecha.UltimoDia(fecha)) Dias = Fecha.UltimoDia(fecha);

            fecha = fecha.AddDays(Dias - 1);

            return fecha;
        }

        /// <summary>
        /// Obtiene la fecha cuando el empleado presentó recurso.
        /// </summary>
        /// <returns>Fecha de presentación del recurso</returns>
        private DateTime? SeleccionarFechaRecurso()
        {
            // Both checks run before any query, so a prestación without a reference fails even
            // outside cesantías.
            if (!_codPrestacionRef.HasValue) throw new ApplicationException("Prestación sin Referencia.");

            if (!_esOTCes) throw new ApplicationException("Función FechaPresentoRecurso Solo aplica para Cesantías");

            return _liquidacionPrestacionProcesoBD.SeleccionarFechaProcesoCesantias(_codPrestacionRef.Value, (int)PrestacionProcesoRegla.PresentoRecurso);
        }

        /// <summary>
        /// Suma días hábiles a una fecha según el calendario del empleado.
        /// </summary>
        /// <param name="fechaIni">Fecha inicial</param>
        /// <param name="DiasHabiles">Días hábiles a sumar</param>
        /// <returns>Fecha resultado</returns>
        private DateTime SumaDiasHabiles(DateTime fechaIni, int DiasHabiles)
        {
            // The cache key includes the date as short-date text, so equal dates always map to the
            // same entry within one run.
            string cadenaFuncion = "SumaDiasHabiles(" + fechaIni.ToShortDateString() + "," + DiasHabiles.ToString() + ")";

            // Si ya habíamos ejecutado la función y el resultado lo tenemos guardado en el hash
            if (_funciones.ContainsKey(cadenaFuncion))
            {
                return (DateTime)_funciones[cadenaFuncion];
            }
            else
            {
                // The working-day calendar comes from the employee's vinculación, so one is
                // required.
                if (!_prestacionInfo.NUMVINCULACION.HasValue) throw new ApplicationException("No fue posible identificar el número de vinculación del funcionario");
                Vinculacion_MPP vinculacion = _liquidacionPrestacionProcesoBD.SeleccionarVinculacion(_prestacionInfo.NUMVINCULACION.Value);
                UtilHGBD utilHGBD = new UtilHGBD(Motor);
                // CODCALENDARIO is converted to int for the calendar lookup.
                DateTime fechaFinal = utilHGBD.SumaDiasHabiles(Convert.ToInt32(vinculacion.CODCALENDARIO), fechaIni, DiasHabiles);
                _funciones.Add(cadenaFuncion, fechaFinal);
                return fechaFinal;
            }
        }

        /// <summary>
        /// Obtiene la fecha de retiro del empleado.
        /// </summary>
        /// <returns>Fecha de retiro o null si no aplica</returns>
        public DateTime? ObtenerFechaRetiro()
        {
            return _liquidacionPrestacionProcesoBD.ObtenerFechaRetiro(_codPrestacion);
        }

        /// <summary>
        /// Obtiene la fecha de emisión del acto administrativo.
        /// </summary>
        /// <returns>Fecha del acto administrativo</returns>
        private DateTime? FechaEmisionAA()
        {
            if (!_codPrestacionRef.HasValue) throw new ApplicationException("Prestación sin Referencia.");

            if (!_esOTCes) throw new ApplicationException("Función FechaEmisionAA Solo aplica para Cesantías");
            // Unlike FechaNotificaRecurso and SeleccionarFechaRecurso, this lookup passes two
            // process rules.
            return _liquidacionPrestacionProcesoBD.SeleccionarFechaProcesoCesantias(_codPrestacionRef.Value, (int)PrestacionProcesoRegla.PresentoRecurso, (int)PrestacionProcesoRegla.ResolucionSolicitud);
        }

        /// <summary>
        /// Obtiene la fecha de notificación del recurso.
        /// </summary>
        /// <returns>Fecha de notificación</returns>
        private DateTime? FechaNotificaRecurso()
        {
            if (!_codPrestacionRef.HasValue) throw new ApplicationException("Prestación sin Referencia.");

            if (!_esOTCes) throw new ApplicationException("Función FechaNotificaRecurso Solo aplica para Cesantías");
            return _liquidacionPrestacionProcesoBD.SeleccionarFechaProcesoCesantias(_codPrestacionRef.Value, (int)PrestacionProcesoRegla.NotificaResolucion);
        }

        /// <summary>
        /// Calcula los días cotizados en una fecha específica.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="fechaCorte">Fecha de corte (nullable)</param>
        /// <returns>Días cotizados</returns>
        private decimal CalcularDiasCotizadosFecha(decimal codEmpleado, DateTime? fechaCorte = null)
        {
            if (!_esOTPen) throw new ApplicationException("Función CalcularDiasCotizadosFecha. Solo aplica para Otros Trámites");

            // Times are reloaded only while the total is missing. Once it is present the stored
            // value is returned, and fechaCorte has no effect on later calls.
            if (_prestacionOTPen.DIASARETIROTOTAL == null)
            {
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    prestacionOTPrc.RecargarTiempos(_codPrestacion, (decimal)_codPrestacionRef, false, false, fechaCorte, true);
                    _prestacionOTPen = prestacionOTPrc.SeleccionarPrestacionPen(_codPrestacion);
                }
            }

            // If the reload still leaves the total empty, the result is 0.
            return _prestacionOTPen.DIASARETIROTOTAL.GetValueOrDefault();
        }
        #endregion

        /// <summary>
        /// Obtiene la lista de factores filtrados por colección.
        /// </summary>
        /// <param name="codColeccion">Código de la colección a filtrar.</param>
        /// <returns>Lista de factores disponibles en el formato "CODFACTOR (FACTOR)".</returns>
        public List<string> ListaFactores(string codColeccion)
        {
            return _liquidacionPrestacionProcesoBD.ListaFactores(codColeccion)
                .Select(x => x.CODFACTOR + " (" + x.FACTOR + ")")
                .ToList();
        }

        /// <summary>
        /// Obtiene la lista completa de conceptos disponibles.
        /// </summary>
        /// <returns>Lista de conceptos en el formato "CODCONCEPTO (CONCEPTO)".</returns>
        public List<string> ListaConceptos()
        {
            return _liquidacionPrestacionProcesoBD.ListaConceptos()
                .Select(x => x.CODCONCEPTO + " (" + x.CONCEPTO + ")")
                .ToList();
        }

        /// <summary>
        /// Obtiene la lista completa de colecciones disponibles.
        /// </summary>
        /// <returns>Lista de colecciones en el formato "CODCOLECCION (COLECCION)".</returns>
        public List<string> ListaColecciones()
        {
            return _liquidacionPrestacionProcesoBD.ListaColecciones()
                .Select(x => x.CODCOLECCION + " (" + x.COLECCION + ")")
                .ToList();
        }

        #region Métodos para Calcular en Cesantías
        /// <summary>
        /// Carga información de negocio para cálculos de cesantías.
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        public void CargarInfoCesantias(decimal codPrestacionEconomica)
        {
            try
            {
                using (LiquidacionFactorDetalleBD ejecutarSqlBD = new LiquidacionFactorDetalleBD(Motor))
                {
                    // Obtener la prestación_eco
                    _prestacionEconomicaCes = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

                    // Si no está la prestación_eco, no tiene sentido seguir
                    if (_prestacionEconomicaCes == null) return;

                    // Obtener la liquidacion_factor
                    _liquidacionFactorCes = ejecutarSqlBD.SeleccionarLiquidacionFactor(codPrestacionEconomica);

                    // Si no está la liquidacion_factor, no tiene sentido seguir
                    if (_liquidacionFactorCes == null) return;

                    // Iniciar con la info de L.F.
                    _fechaIniLiqCes = _liquidacionFactorCes.FECHAINI;
                    _fechaFinLiqCes = _liquidacionFactorCes.FECHAFIN;

                    List<HistoriaLaboral_MPE> historiaLaboralLista = _prestacionEconomicaPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);

                    // Only records with ESNOVEDADVINCULACION "N" that overlap the liquidation
                    // range count. A record with no end date is open and overlaps whenever it
                    // starts on or before the range end.
                    if (historiaLaboralLista == null || !historiaLaboralLista.Any(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI.Value <= _fechaFinLiqCes && (x.FECHAFIN.HasValue ? x.FECHAFIN >= _fechaIniLiqCes : true))) throw new ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " + _fechaIniLiqCes.Value.ToShortDateString() + " al " + _fechaFinLiqCes.Value.ToShortDateString());

                    historiaLaboralLista = historiaLaboralLista.Where(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI.Value <= _fechaFinLiqCes && (x.FECHAFIN.HasValue ? x.FECHAFIN >= _fechaIniLiqCes : true)).OrderBy(x => x.FECHAINI.Value).ToList();

                    // An open record is closed at the liquidation end date, so the later averages
                    // always see a bounded period.
                    _liqVinculacionDetListaCes = historiaLaboralLista.Select(x => new LiqVinculacionDet
                    {
                        FECHAINI = x.FECHAINI.Value,
                        FECHAFIN = x.FECHAFIN.HasValue ? x.FECHAFIN.Value : _fechaFinLiqCes.Value,
                        BASICO = x.BASICO.GetValueOrDefault(),
                        BASICOENCARGO = x.BASICOENCARGO
                    }).ToList();

                    // Cargamos la lista de novedades periódicas
                    CargarNovPeriodicaListaCesantias();

                    using (TiempoServicioPrc tiempoServicioPrc = new TiempoServicioPrc(Motor))
                    {
                        // Service time defaults to 0 when no record exists for the reference.
                        tiempoServicioPrc.Seleccionar(_codPrestacionRef.Value);
                        _tiempoServicioCes = tiempoServicioPrc.Existe ? tiempoServicioPrc.TiempoServicio : 0;
                    }

                    // Set only after every load succeeds. The early returns above leave it as it
                    // was, and while it is false the cesantías formula functions return 0.
                    _puedeUsarFuncionesCes = (_fechaIniLiqCes != null && _fechaFinLiqCes != null);
                }
            }
            catch(Exception ex)
            {
                // Any failure, including the missing-planta error, is rethrown as a single
                // ApplicationException. Only the message text of the cause is kept.
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error cargando la información de cesantías: " + mensaje);
            }
        }

        /// <summary>
        /// Carga novedades periódicas para cesantías.
        /// </summary>
        private void CargarNovPeriodicaListaCesantias()
        {
            PrestacionInformacion_MPE prestacionInformacion = _prestacionEconomicaPrc.SeleccionarPrestacionInformacion(_codPrestacionRef.Value);

            string usaBDFOMAG = System.Configuration.ConfigurationManager.AppSettings["UsaBDFOMAG"];

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                PrestacionNovPeriodica_M prestacionNovPeriodicaApi = prestacionPrc.CargarPrestacionNovPeriodicaApi(prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO, _codPrestacionRef.Value);
                _novPeriodicaLista = prestacionNovPeriodicaApi?.NovPeriodicaLista;
            }
        }

        /// <summary>
        /// Carga símbolos específicos para cálculos de cesantías.
        /// </summary>
        private void CargarSimbolosCesantias()
        {
            if (_puedeUsarFuncionesCes)
            {
                // The three symbols are defined in both branches, so formulas can always refer to
                // them. Without loaded data they hold DateTime.MinValue and zeros.
                _simbolos.Add("CESANTIASFECHAFINLIQ", (DateTime)_fechaFinLiqCes);

                // For this type the requested amount is the sum of the beneficiaries' VALOR, or 0
                // when there are none; other types use MONTOSOLICITADO.
                if (_prestacionEconomicaCes.CODTIPOPRESTACION == (decimal)EnumPrestacionTipo.CesantiasAdministradasMagisterio)
                {
                    List<BeneficiarioEducacion> _listaBeneficiarios = _prestacionEconomicaPrc.SeleccionarBeneficiarioLista(_codPrestacionRef.Value);

                    if (_listaBeneficiarios != null && _listaBeneficiarios.Any())
                        _simbolos.Add("CESANTIASMONTOSOLICITADO", _listaBeneficiarios.Sum(x => x.VALOR));
                    else
                        _simbolos.Add("CESANTIASMONTOSOLICITADO", 0m);
                }
                else
                {
                    _simbolos.Add("CESANTIASMONTOSOLICITADO", _prestacionEconomicaCes.MONTOSOLICITADO.GetValueOrDefault());
                }

                _simbolos.Add("CESANTIASTIEMPOSERVICIO", _tiempoServicioCes);
            }
            else
            {
                _simbolos.Add("CESANTIASFECHAFINLIQ", new DateTime(0001, 1, 1));
                _simbolos.Add("CESANTIASMONTOSOLICITADO", 0m);
                _simbolos.Add("CESANTIASTIEMPOSERVICIO", 0m);
            }
        }

        /// <summary>
        /// Calcula el total de anticipos por cesantías.
        /// </summary>
        /// <returns>Total de anticipos</returns>
        private decimal CesantiasAnticipos()
        {
            string cadenaFuncion = "CesantiasAnticipos()";
            decimal resultado;
            if (_funciones.ContainsKey(cadenaFuncion))
            {
                resultado = (decimal)_funciones[cadenaFuncion];
            }
            else
            {
                if (!_puedeUsarFuncionesCes)
                {
                    resultado = 0;
                }
                else
                {
                    using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                    {
                        List<Anticipo> listaAnticipos = prestacionEconomicaPrc.CargarAnticipos2(this._codEmpleado, (decimal)_codPrestacionRef);
                        // A null list or a null VALOR adds 0. As in the other cesantías functions,
                        // the unloaded-state zero is not cached.
                        resultado = listaAnticipos != null ? listaAnticipos.Sum(x => x.PrestacionEconomica_MPE.VALOR.GetValueOrDefault()) : 0;
                        _funciones.Add(cadenaFuncion, resultado);
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Calcula el básico promedio según las reglas del Ministerio del Trabajo.
        /// Obtiene los últimos 3 meses o 12 meses dependiendo de la variabilidad del básico.
        /// </summary>
        /// <returns>Básico promedio.</returns>
        private decimal CesantiasBasicoPromedio()
        {
            string cadenaFuncion = "CesantiasBasicoPromedio()";
            if (_funciones.ContainsKey(cadenaFuncion))
            {
                return (decimal)_funciones[cadenaFuncion];
            }

            if (!_puedeUsarFuncionesCes) return 0;

            decimal resultado;

            Tuple<decimal, IEnumerable<LiqVinculacionDet>> resultadoBasicoPromedio = ObtenerBasicoPromedio((decimal)_codPrestacionRef, _fechaIniLiqCes.Value, _fechaFinLiqCes.Value);

            resultado = resultadoBasicoPromedio.Item1;

            _funciones.Add(cadenaFuncion, resultado);

            return resultado;
        }

        /// <summary>
        /// Obtiene básico promedio y lista de vinculaciones para cesantías.
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de prestación económica</param>
        /// <param name="fechaIni">Fecha inicial</param>
        /// <param name="fechaFin">Fecha final</param>
        /// <returns>Tupla con básico promedio y lista de vinculaciones</returns>
        public Tuple<decimal, IEnumerable<LiqVinculacionDet>> ObtenerBasicoPromedio(decimal codPrestacionEconomica, DateTime fechaIni, DateTime fechaFin)
        {
            decimal resultado = 0;
            IEnumerable<LiqVinculacionDet> resultadoLiqVinculacionDet;

            // Once the list is loaded, here or in CargarInfoCesantias, every later call reuses it.
            // The arguments then only filter it, and open-ended records keep the end date of the
            // first load.
            if (_liqVinculacionDetListaCes == null || !_liqVinculacionDetListaCes.Any())
            {
                List<HistoriaLaboral_MPE> historiaLaboralLista = _prestacionEconomicaPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);

                if (historiaLaboralLista == null || !historiaLaboralLista.Any(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI.Value <= fechaFin && (x.FECHAFIN.HasValue ? x.FECHAFIN >= fechaIni : true))) throw new ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " + fechaIni.ToShortDateString() + " al " + fechaFin.ToShortDateString());

                historiaLaboralLista = historiaLaboralLista.Where(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI.Value <= fechaFin && (x.FECHAFIN.HasValue ? x.FECHAFIN >= fechaIni : true)).OrderBy(x => x.FECHAINI.Value).ToList();

                _liqVinculacionDetListaCes = historiaLaboralLista.Select(x => new LiqVinculacionDet
                {
                    FECHAINI = x.FECHAINI.Value,
                    FECHAFIN = x.FECHAFIN.HasValue ? x.FECHAFIN.Value : fechaFin,
                    BASICO = x.BASICO.GetValueOrDefault(),
                    BASICOENCARGO = x.BASICOENCARGO
                }).ToList();
            }

            // Window of 3 calendar months ending on fechaFin: 31 December gives 1 October. Unlike
            // ValorPromedioMes, fechaFin is not moved back to a closed month.
            DateTime fechaIni90Dias = fechaFin.AddMonths(-3).AddDays(1);
            IEnumerable<LiqVinculacionDet> liqVinculacionDetLista90Dias = _liqVinculacionDetListaCes.Where(x => x.FECHAINI <= fechaFin && x.FECHAFIN >= fechaIni90Dias);

            if (liqVinculacionDetLista90Dias == null || !liqVinculacionDetLista90Dias.Any()) throw new ApplicationException("No se encontró información de los ultimos 3 meses");

            // Latest record by start date across the whole list, not only the 3-month window. The
            // window check above guarantees the list is non-empty.
            decimal basicoUltRegistro = _liqVinculacionDetListaCes.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;

            decimal promedio90 = liqVinculacionDetLista90Dias.Average(x => x.BASICO);

            // The 3-month mean is taken per record, not per day. It equals the latest salary only
            // when every record in the window has that salary. Records of 1000 and 1000 give 1000
            // directly; records of 900 and 1000 fall through to the 12-month day-weighted average.
            if (promedio90 == basicoUltRegistro)
            {
                resultado = basicoUltRegistro;
                resultadoLiqVinculacionDet = liqVinculacionDetLista90Dias;
            }
            else
            {
                DateTime fechaIni360Dias = fechaFin.AddMonths(-12).AddDays(1);
                IEnumerable< LiqVinculacionDet> liqVinculacionDetLista360Dias = _liqVinculacionDetListaCes.Where(x => x.FECHAINI <= fechaFin && x.FECHAFIN >= fechaIni360Dias);

                if (liqVinculacionDetLista360Dias == null || !liqVinculacionDetLista360Dias.Any()) throw new ApplicationException("No se encontró información de los ultimos 12 meses");

                // Each record is clipped to the 12-month window so that only days inside it weigh
                // in the average.
                var dataAlgoritmo = liqVinculacionDetLista360Dias.Select(x => new { FECHAINI = (x.FECHAINI < fechaIni360Dias ? fechaIni360Dias : x.FECHAINI), FECHAFIN = (x.FECHAFIN > fechaFin ? fechaFin : x.FECHAFIN), x.BASICO });

                decimal sumador = 0;
                int dias = 0;
                int cantidadDias = 0;

                foreach (var x in dataAlgoritmo) {
                    dias = Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN);
                    // Day-weighted average expressed as a 30-day month. 120 days at 900 and 240
                    // days at 1200 give a sum of 3600 + 9600 = 13200 over 360 days, so 30 * 13200
                    // / 360 = 1100.
                    sumador += (dias * x.BASICO / 30);
                    cantidadDias += dias;
                }

                // If the clipped records add up to no days, the result is 0 and no division takes
                // place.
                if (cantidadDias != 0)
                {
                    resultado = 30 * sumador / cantidadDias;
                }
                else
                {
                    resultado = 0;
                }

                resultadoLiqVinculacionDet = liqVinculacionDetLista360Dias;
            }

            return new Tuple<decimal, IEnumerable<LiqVinculacionDet>>(resultado, resultadoLiqVinculacionDet);
        }

        /// <summary>
        /// Calcula el promedio salarial pagado en un concepto para cesantías.
        /// </summary>
        /// <param name="codConcepto">Código del concepto</param>
        /// <param name="tipoPromedio">Tipo de promedio (1=Mensual, 2=Diario)</param>
        /// <param name="fechaIniIncluirExcluir">Fecha inicio para inclusión/exclusión</param>
        /// <param name="fechaFinIncluirExcluir">Fecha fin para inclusión/exclusión</param>
        /// <param name="incluirExcluir">1=Incluir, 2=Excluir</param>
        /// <returns>Promedio salarial</returns>
        private decimal CesantiasValorPromedio(string codConcepto, decimal tipoPromedio, DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = 1)
        {
            // Only 1 (monthly) and 2 (daily) are accepted; any other value fails before the cache
            // is consulted.
            if (tipoPromedio != 1 && tipoPromedio != 2)
            {
                throw new ApplicationException("Tipo de promedio desconocido");
            }

            if (incluirExcluir != 1 && incluirExcluir != 2)
            {
                throw new ApplicationException("El parámetro Incluir/Excluir tiene un valor desconocido. Debe ser 1 para incluir ó 2 para excluir");
            }

            // The key carries all five arguments, so each concept, mode and date range is cached
            // separately. Absent dates appear as empty text.
            string cadenaFuncion = string.Format(string.Format("CesantiasValorPromedio({0}, {1}, {2}, {3}, {4})", codConcepto, tipoPromedio, fechaIniIncluirExcluir?.ToShortDateString(), fechaFinIncluirExcluir?.ToShortDateString(), incluirExcluir));
            decimal resultado;

            if (_funciones.ContainsKey(cadenaFuncion))
            {
                resultado = (decimal)_funciones[cadenaFuncion];
            }
            else
            {
                // The zero returned without loaded data is not cached, so a later call after
                // loading computes the real value.
                if (!_puedeUsarFuncionesCes) return 0;

                DateTime fechaIni = (DateTime)_fechaIniLiqCes;
                DateTime fechaFin = (DateTime)_fechaFinLiqCes;

                if (tipoPromedio == 1) {
                    resultado = ValorPromedioMes(codConcepto, fechaIni, fechaFin, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir);
                }
                else {
                    resultado = ValorPromedioDia(codConcepto, fechaIni, fechaFin, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir);
                }_funciones.Add(cadenaFuncion, resultado);
            }

            return resultado;
        }

        /// <summary>
        /// Calcula promedio salarial por meses para cesantías.
        /// </summary>
        /// <param name="codConcepto">Código del concepto</param>
        /// <param name="fechaIni">Fecha inicial</param>
        /// <param name="fechaFin">Fecha final</param>
        /// <param name="fechaIniIncluirExcluir">Fecha inicio para inclusión/exclusión</param>
        /// <param name="fechaFinIncluirExcluir">Fecha fin para inclusión/exclusión</param>
        /// <param name="incluirExcluir">1=Incluir, 2=Excluir</param>
        /// <returns>Promedio mensual</returns>
        private decimal ValorPromedioMes(string codConcepto, DateTime fechaIni, DateTime fechaFin, DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = 1)
        {
            // In include mode the given dates replace the liquidation range. In exclude mode the
            // range is kept and the dates are passed to the query as a window to leave out.
            if (incluirExcluir == 1 && fechaIniIncluirExcluir != null) fechaIni = (DateTime)fechaIniIncluirExcluir;
            if (incluirExcluir == 1 && fechaFinIncluirExcluir != null) fechaFin = (DateTime)fechaFinIncluirExcluir;

            // Determinamos la fecha final del último mes cerrado
            DateTime fechaFinCerrado;
            // Last closed month. An end date of 15 May uses 30 April; an end date of 31 May is
            // already closed and stays.
            if (fechaFin == new DateTime(fechaFin.Year, fechaFin.Month, DateTime.DaysInMonth(fechaFin.Year, fechaFin.Month)))
            {
                fechaFinCerrado = fechaFin;
            }
            else
            {
                fechaFinCerrado = fechaFin.AddMonths(-1);
                fechaFinCerrado = new DateTime(fechaFinCerrado.Year, fechaFinCerrado.Month, DateTime.DaysInMonth(fechaFinCerrado.Year, fechaFinCerrado.Month));
            }

            DateTime? fechaIniExcluir = (incluirExcluir == (decimal)EnumAccionTipo.Excluir && fechaIniIncluirExcluir != null) ? fechaIniIncluirExcluir.Value : (DateTime?)null;
            DateTime? fechaFinExcluir = (incluirExcluir == (decimal)EnumAccionTipo.Excluir && fechaFinIncluirExcluir != null) ? fechaFinIncluirExcluir.Value : (DateTime?)null;

            // Procedemos a realizar el promedio de los valores pagados en el último mes cerrado
            decimal resultado;
            // Average for the last closed month only. The 3-month average is compared against it
            // to decide whether paid amounts were stable.
            resultado = _bdLiquidacionFactorDetalle.PromedioValorFechaUltimo(this._codEmpleado, codConcepto, "H", new DateTime(fechaFinCerrado.Year, fechaFinCerrado.Month, 1), fechaFinCerrado, fechaIniExcluir, fechaFinExcluir);

            // Obtenemos la primera fecha de los últimos 3 meses cerrados
            DateTime fechaIni90Dias = fechaFinCerrado.AddDays(1).AddMonths(-3);

            // Procedemos a realizar el promedio de los valores pagados en los últimos 3 meses
            decimal promedio90 = _bdLiquidacionFactorDetalle.PromedioValorFechaUltimo(this._codEmpleado, codConcepto, "H", fechaIni90Dias, fechaFinCerrado, fechaIniExcluir, fechaFinExcluir);

            // Si el promedio de los últimos 3 meses es diferente al promedio del último mes, Obtendremos el promedio de los últimos 12 meses
            if (promedio90 != resultado)
            {
                // Obtenemos la primera fecha de los últimos 12 meses cerrados
                DateTime fechaIni360Dias = fechaFinCerrado.AddDays(1).AddMonths(-12);

                // Procedemos a realizar el promedio de los valores pagados en los últimos 12 meses
                resultado = _bdLiquidacionFactorDetalle.PromedioValorFechaUltimo(this._codEmpleado, codConcepto, "H", fechaIni360Dias, fechaFinCerrado, fechaIniExcluir, fechaFinExcluir);
            }

            return resultado;
        }
        #endregion
    }
}
