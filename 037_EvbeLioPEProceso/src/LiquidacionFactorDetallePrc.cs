/*
 * Computes the per-factor liquidation detail of an economic benefit request and stores each factor
 * as a detail row. The public Calcular checks permission and loads the request. It then clears the
 * request's earlier detail, messages and header, writes a new header, and runs the private
 * Calcular. That method loads the factor formulas, the staffing history, the detail record and a
 * table of named symbols, then evaluates each formula in priority order. Formulas are
 * space-separated postfix strings, as InfixToPostfix produces, and DoEvaluate runs them on a
 * stack, calling helper methods whose results are cached per run in _funciones. Each result goes
 * through NomarlizarEInsertarDetalle, which caps embargo-linked factors before inserting them, and
 * later formulas read the stored values of factors that sorted earlier.
 */
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Modelo.PE;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;
using VinculacionDetOtros = FendaNo.Modelo.PE.TO.VinculacionDetOtros_TO;
using ValorPeriodoLog_M = FendaNo.Modelo.PE.TO.ValorPeriodoLog_M_TO;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// All calculation state lives in instance fields that each run overwrites, so one instance
    /// must not run two calculations at the same time.
    /// </summary>
    public class LiquidacionFactorDetallePrc : BasePrc
    {
        /// <summary>
        /// Parser states used by InfixToPostfix: NONE before anything is read, OPERAND after a
        /// value, symbol or closing parenthesis, OPERATOR after a binary operator, opening
        /// parenthesis, comma or function opening, and UNARYOP after a leading sign.
        /// </summary>
        enum EnumState { NONE, OPERAND, OPERATOR, UNARYOP, FUNCTION };

        /// <summary>
        /// Prefixes that InfixToPostfix writes in front of postfix tokens and that DoEvaluate
        /// dispatches on: '~' marks a symbol, '@' marks a function and '^' marks a string literal.
        /// </summary>
        private const char PREFIJO_SYMBOL = '~';
        private const char PREFIJO_FUNCION = '@';
        private const char PREFIJO_CADENA = '^';
        /// <summary>
        /// Unary minus gets its own operator token so that DoEvaluate can tell it apart from binary
        /// '-'; in the postfix text it appears as ':'.
        /// </summary>
        private const char UNARY_NEG = ':';  // Use some unused ASCII char to designate Unary Negation 
        private const string UNARY_NEG_STR = ":";

        /// <summary>
        /// Running total inserted in this run for each embargo code, used to keep one embargo's
        /// discounts within its outstanding balance; PrepararParaGuardar recreates it empty.
        /// </summary>
        private Dictionary<decimal, decimal> _acumuladoEmbargos;
        /// <summary>
        /// Sequence number for the messages NomarlizarEInsertarDetalle writes; it restarts at 1 in
        /// PrepararParaGuardar and is post-incremented on every message.
        /// </summary>
        private decimal _consecutivoMensaje;
        /// <summary>
        /// Code of the factor whose computed value is the base for the percentage limit on embargo
        /// discounts; it is read from configuration and must not be blank.
        /// </summary>
        private string _codFactorReferenciaEmbargos;
        /// <summary>
        /// Sum of all embargo discounts inserted so far in this run across every embargo code; it
        /// is subtracted from the percentage limit before the next embargo factor is capped.
        /// </summary>
        private decimal _valorAcumuladoEmbargos;

        private LiquidacionFactorDetalleBD _bdLiquidacionFactorDetalle;

        private EnumMetodoCalculo _metodoCalculo;
        private string _codFactor;
        private decimal _codPrestacionEconomica;
        private decimal _codEmpleado; // CODPERSONA
        private decimal _codTipoPrestacion;
        private decimal _codTipoFuncionario;
        /// <summary>
        /// Rounding method and number of decimals passed to Util.Redondeo for every formula result
        /// and for the embargo amounts; the constructor sets them to 3 and 1.
        /// </summary>
        private decimal _metodoRedondeo;
        private decimal _decRedondeo;
        /// <summary>
        /// Consecutive number given to each inserted detail row; the public Calcular resets it to 1
        /// and each insert post-increments it.
        /// </summary>
        private decimal _consecutivo;
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        /// <summary>
        /// Liquidation range used by most formula functions; the private Calcular copies it from
        /// _fechaIni and _fechaFin before the symbols are loaded.
        /// </summary>
        private DateTime _fechaIniLiq;
        private DateTime _fechaFinLiq;
        private SolicitarPrestacionDs.PrestacionEconomica_TPEDataTable _dtPrestacionEconomica;
        private TiempoServicioPrc _prcTiempoServicio;
        /// <summary>
        /// Default view of the detail loaded by CargarDetalle, for display by callers.
        /// </summary>
        public DataView Detalle { get; set; }
        /// <summary>
        /// Named values that formulas can reference, keyed by upper-case name; CargarSimbolos fills
        /// it, and the table is cleared first because a duplicate key makes Hashtable.Add throw.
        /// </summary>
        private Hashtable _simbolos;
        /// <summary>
        /// Per-run cache of function results keyed by a text built from the function name and its
        /// arguments, so repeated calls in different formulas hit the database only once; the
        /// private Calcular clears it at the start.
        /// </summary>
        private Hashtable _funciones;
        /// <summary>
        /// Staffing intervals (start, end, base salary) in ascending start order;
        /// ObtenerBasicoPromedio reuses them and loads them itself only when the list is still
        /// empty.
        /// </summary>
        private List<LiqVinculacionDet> _liqVinculacionDetLista;
        private PrestacionEconomica_MPE _prestacionEconomica;
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private List<NovPeriodicaInfo_M> _novPeriodicaLista;
        private VinculacionDet_MPP _vinculacionDet;
        private VinculacionDetOtros _vinculacionDetOtros;
        /// <summary>
        /// Every factor loaded for the current run; symbol lookups in DoEvaluate and the embargo
        /// reference value read the Valor held here.
        /// </summary>
        private List<LiquidacionFactorDetalle_M> _liquidacionLista;
        /// <summary>
        /// Factor currently being evaluated; NomarlizarEInsertarDetalle reads and adjusts its
        /// Valor.
        /// </summary>
        private LiquidacionFactorDetalle_M _liquidacionItem;
        /// <summary>
        /// Year handed to the FNA balance queries and to ActualizarValores, derived from the
        /// liquidation end date.
        /// </summary>
        private int _periodoCalculoFNA;

        /// <summary>
        /// Error text from InfixToPostfix; that method writes it only on failure and does not clear
        /// it on success.
        /// </summary>
        public string m_sErrMsg { get; set; }
        public bool CalculoExitoso { get; set; }
        public string ErrorCalculo { get; set; }

        /// <summary>
        /// Creates the database helper and the PrestacionEconomicaPrc instance that this object
        /// owns and releases in Dispose. It also sizes the symbol and cache tables and fixes
        /// rounding to method 3 with one decimal.
        /// </summary>
        public LiquidacionFactorDetallePrc(Motor motor) : base(motor)
        {
            _bdLiquidacionFactorDetalle = new LiquidacionFactorDetalleBD(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _simbolos = new Hashtable(100);
            _funciones = new Hashtable(100);
            _metodoRedondeo = 3;
            _decRedondeo = 1;
        }

        /// <summary>
        /// Resets the embargo accumulators and the message counter and reads the reference factor
        /// code. Calcular calls it before any factor is evaluated, so a missing configuration stops
        /// every calculation, whether or not an embargo is present.
        /// </summary>
        private void PrepararParaGuardar()
        {
            _acumuladoEmbargos = new Dictionary<decimal, decimal>();
            _valorAcumuladoEmbargos = 0;
            _consecutivoMensaje = 1;

            _codFactorReferenciaEmbargos = Motor.LeerConfiguracion2EF("PELIQCES_FACREF", "");
            if (string.IsNullOrWhiteSpace(_codFactorReferenciaEmbargos))
                throw new ApplicationException("No se ha configurado el factor de referencia para el descuento controlado de embargos");
        }

        /// <summary>
        /// Applies the embargo caps to the current factor's value, inserts the row when the value
        /// stays positive, and returns the value actually stored (0 when nothing is inserted).
        /// Calcular writes that return back into the item, so later formulas that reference this
        /// factor see the capped amount or 0. Zero and negative formula results are never inserted.
        /// </summary>
        private decimal NomarlizarEInsertarDetalle()
        {
            //**** no insertar si valor menor o igual a cero
            if (_liquidacionItem.Valor <= 0)
                return 0;

            // Stays null for factors not tied to an embargo; such factors skip every cap and go
            // straight to the insert.
            decimal? codEmbargo = null;
            if (_liquidacionItem.CodEmbargo.HasValue)
            {
                // The first factor seen for an embargo code starts that embargo's running total at
                // 0, so several factors tied to the same embargo share one running total.
                codEmbargo = _liquidacionItem.CodEmbargo;

                //**** la primera vez lo inicializa
                if (!_acumuladoEmbargos.ContainsKey(_liquidacionItem.CodEmbargo.Value))
                    _acumuladoEmbargos.Add(_liquidacionItem.CodEmbargo.Value, 0);

                //****si el valor total del embargo es mayor cero, se calcula el pendiente
                if (_liquidacionItem.ValorTotal > 0)
                {
                    // Outstanding balance of the embargo: for example, a ValorTotal of 1000 with a
                    // ValorAcumulado of 800 leaves 200. This cap applies only when ValorTotal is
                    // positive.
                    decimal valorPendienteAcumulado = Util.Redondeo(_liquidacionItem.ValorTotal - _liquidacionItem.ValorAcumulado, (int)_metodoRedondeo, _decRedondeo);
                    //**** normalizar para que no se supere el acumulado permitido
                    if (_acumuladoEmbargos[_liquidacionItem.CodEmbargo.Value] + _liquidacionItem.Valor > valorPendienteAcumulado)
                    {
                        // Continuing the example, if 150 is already taken for this embargo in this
                        // run and the formula gives 100, then 250 exceeds 200 and the value is cut
                        // to 200 − 150 = 50.
                        _liquidacionItem.Valor = valorPendienteAcumulado - _acumuladoEmbargos[_liquidacionItem.CodEmbargo.Value];
                        //**** no se puede descontar a pesar de que la formula es mayor a cero
                        if (_liquidacionItem.Valor <= 0)
                        {
                            // The balance is already used up, so a message is recorded and the
                            // factor is skipped without changing any accumulator.
                            InsertarMensaje(_codPrestacionEconomica, _consecutivoMensaje++, _liquidacionItem.CodFactor + ": No se puede insertar el factor porque ya se alcanzo el acumulado del embargo");
                            return 0;
                        }

                        InsertarMensaje(_codPrestacionEconomica, _consecutivoMensaje++, _liquidacionItem.CodFactor + ": Se normaliza el valor para que no supere el acumulado del embargo");
                    }
                }

                //**** normalizar el valor para que no se supere el límite del embargo
                decimal valorReferencia = ObtenerFormulaValor(_codFactorReferenciaEmbargos);
                // The reference factor's value comes from _liquidacionLista, so that factor must
                // sort before every embargo factor; a value of 0, for example one not yet
                // evaluated, stops the run.
                if (valorReferencia <= 0)
                    throw new ApplicationException(string.Format("No se ha encontrado el valor del factor de referencia {0} para el descuento controlado de embargos", _codFactorReferenciaEmbargos));

                // Percentage cap on all embargo discounts: a reference value of 1000 with a
                // PorcentajeLimite of 30 gives 300. A missing percentage counts as 0, so the limit
                // falls to zero or below and the factor is skipped.
                decimal valorLimiteDescuento = Util.Redondeo((valorReferencia * _liquidacionItem.PorcentajeLimite.GetValueOrDefault()) / 100, (int)_metodoRedondeo, _decRedondeo);
                // The discounts already taken for every embargo in this run come off the limit:
                // with 250 already taken, only 50 of the 300 remains, and a formula value of 80 is
                // cut to 50.
                valorLimiteDescuento = valorLimiteDescuento - _valorAcumuladoEmbargos;

                if (_liquidacionItem.Valor > valorLimiteDescuento)
                {
                    _liquidacionItem.Valor = valorLimiteDescuento;
                    if (_liquidacionItem.Valor <= 0)
                    {
                        InsertarMensaje(_codPrestacionEconomica, _consecutivoMensaje++, _liquidacionItem.CodFactor + ": No se puede insertar el factor porque ya se alcanzo el límite de descuentos por embargos");
                        return 0;
                    }

                    InsertarMensaje(_codPrestacionEconomica, _consecutivoMensaje++, _liquidacionItem.CodFactor + ": Se normaliza el valor para que no supere el límite de decuentos por embargos");
                }

                // Both running totals grow only by the amount that is actually inserted, after
                // both caps have been applied.
                _acumuladoEmbargos[_liquidacionItem.CodEmbargo.Value] = _acumuladoEmbargos[_liquidacionItem.CodEmbargo.Value] + _liquidacionItem.Valor;
                _valorAcumuladoEmbargos += _liquidacionItem.Valor;
            }

            // Formatting with "#0" rounds away any fractional part before the code is parsed back
            // to a decimal.
            decimal? codNovPeriodica = _liquidacionItem.CodNovPeriodica.HasValue ? Convert.ToDecimal(_liquidacionItem.CodNovPeriodica.Value.ToString("#0")) : (decimal?)null;
            // The consecutive number is post-incremented, so rows are numbered 1, 2, 3… in the
            // order the factors are evaluated.
            _bdLiquidacionFactorDetalle.Insertar(_codPrestacionEconomica, _liquidacionItem.CodFactor, _codEmpleado, _fechaIniLiq, _fechaFinLiq,
              _liquidacionItem.Valor, _consecutivo++, codNovPeriodica, codEmbargo);

            return _liquidacionItem.Valor;
        }

        /// <summary>
        /// Writes one message row for the request under the given consecutive number;
        /// NomarlizarEInsertarDetalle uses it to report each cap.
        /// </summary>
        public void InsertarMensaje(decimal codPrestacionEconomica, decimal consecutivo, string mensaje)
        {
            _bdLiquidacionFactorDetalle.InsertarMensaje(codPrestacionEconomica, consecutivo, mensaje);
        }

        /// <summary>
        /// Deletes every detail row of the request; the public Calcular calls it before
        /// recalculating.
        /// </summary>
        public void EliminarDetalle(decimal codPrestacionEconomica)
        {
            _bdLiquidacionFactorDetalle.Eliminar(codPrestacionEconomica);
        }

        /// <summary>
        /// Loads the stored detail of the request and exposes it through Detalle.
        /// </summary>
        public void CargarDetalle(decimal codPrestacionEconomica)
        {
            _bdLiquidacionFactorDetalle.CargarDetalle(codPrestacionEconomica);
            Detalle = _bdLiquidacionFactorDetalle.DataSourceDetalle.DefaultView;
        }

        /// <summary>
        /// Entry point for a full recalculation. It returns the string from ActualizarValores on
        /// success. On any exception it records the error, sets CalculoExitoso to false, fills
        /// ErrorCalculo and returns an empty string instead of throwing.
        /// </summary>
        public string Calcular(decimal codPrestacionEconomica, decimal metodoCalculo, DateTime fechaIni, DateTime fechaFin)
        {
            try
            {
                // The permission check runs first, so a caller without permission gets the empty
                // result before any data is read or deleted.
                PrestacionEconomicaPrc.ValidarPermiso(Motor, "GestionarPrestacion", "E");

                using (var prestacionEconomicaPrc = new SolicitarPrestacionPrc(Motor))
                {
                    // Loads the request only to confirm it exists and to copy the employee,
                    // benefit type and official type that select the formulas.
                    prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                    if (!prestacionEconomicaPrc.Existe)
                        throw new ApplicationException(string.Format("No se puede calcular. No existe la solicitud de prestación {0}", codPrestacionEconomica));

                    _codPrestacionEconomica = codPrestacionEconomica;
                    // The numeric method code is cast straight to EnumMetodoCalculo and is later
                    // passed back as a decimal to choose formulas and to fill the CODMETODOCALCULO
                    // symbol.
                    _metodoCalculo = (EnumMetodoCalculo)metodoCalculo;
                    _fechaIni = fechaIni;
                    _fechaFin = fechaFin;

                    _codEmpleado = prestacionEconomicaPrc.CodEmpleado;
                    _codTipoPrestacion = prestacionEconomicaPrc.CodTipoPrestacion;
                    _codTipoFuncionario = prestacionEconomicaPrc.CodTipoFuncionario;
                    // This DataTable backs the prestacioneconomica() formula function, which reads
                    // its first row by column name.
                    _dtPrestacionEconomica =
                    (SolicitarPrestacionDs.PrestacionEconomica_TPEDataTable)prestacionEconomicaPrc.ObtenerDatosPrestacion(codPrestacionEconomica);
                }

                using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    _prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                }

                using (var liquidacionFactorPrc = new LiquidacionFactorPrc(Motor))
                {
                    // Earlier detail, messages and the header are removed before the new header is
                    // inserted, so each run starts from an empty result for this request.
                    EliminarDetalle(codPrestacionEconomica);
                    liquidacionFactorPrc.EliminarMensajes(_codPrestacionEconomica);
                    liquidacionFactorPrc.Eliminar(_codPrestacionEconomica);

                    //Crear registro en la tabla liquidacion factor
                    liquidacionFactorPrc.Insertar(_codPrestacionEconomica, (decimal)_metodoCalculo, _fechaIni, _fechaFin);

                    // Detail numbering restarts for every run, and the stored values of the
                    // request are cleared before factors are inserted again.
                    _consecutivo = 1;
                    _prestacionEconomicaPrc.LimpiarValores(_codPrestacionEconomica);
                }

                // Service time must be loaded before the private Calcular runs, because
                // CargarSimbolos reads it to fill TIEMPOSERVICIO.
                _prcTiempoServicio = new TiempoServicioPrc(Motor);
                _prcTiempoServicio.Seleccionar(_codPrestacionEconomica);

                // CalculoExitoso is set only after every factor has been evaluated and inserted; a
                // failure on any factor jumps to the catch block.
                Calcular();
                CalculoExitoso = true;

                // The inserted rows are read back from the database, so ActualizarValores works
                // with the capped values that were actually stored.
                var liquidacionLista = _bdLiquidacionFactorDetalle.SeleccionarLiquidacionFactorDetalle(_codPrestacionEconomica);
                return _prestacionEconomicaPrc.ActualizarValores(_codPrestacionEconomica, liquidacionLista, _periodoCalculoFNA);
            }
            catch (Exception ex)
            {
                // Errors are logged and turned into state here instead of being rethrown, so
                // callers must check CalculoExitoso and ErrorCalculo.
                UtilHG.EventoCatch(ex);
                CalculoExitoso = false;
                ErrorCalculo = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return "";
            }
        }

        /// <summary>
        /// Loads everything the formulas need, builds one item per formula, then evaluates and
        /// inserts the items in priority order. The order of steps matters: the staffing record
        /// must exist before CargarSimbolos, and the dates must be set before it as well.
        /// </summary>
        private void Calcular()
        {
            //*** prestacion
            _bdLiquidacionFactorDetalle.CargarFormulas(_codTipoPrestacion, _codTipoFuncionario, 1, (decimal)_metodoCalculo);
            // One formula row per factor for the benefit type, official type and calculation
            // method; every row becomes one item in _liquidacionLista.
            var dtFormula = (LiquidacionFactorDs.FormulaPrestacion_TPEDataTable)_bdLiquidacionFactorDetalle.DataSourceFormulacion;

            //**** cargar intervalos de planta para obtener el ultimo básico
            var historiaLaboralLista = _prestacionEconomicaPrc.SeleccionarHistoriaLaboral(_codPrestacionEconomica);

            // The run needs at least one staffing interval flagged "N" that overlaps the range; an
            // interval with no end date counts as still open.
            if (historiaLaboralLista == null || !historiaLaboralLista.Any(x => x.ESNOVEDADVINCULACION == "N" &&
                            x.FECHAINI.Value <= _fechaFin &&
                            (!x.FECHAFIN.HasValue || x.FECHAFIN.GetValueOrDefault() >= _fechaIni)))
                throw new ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " + _fechaIni.ToShortDateString() + " al " + _fechaFin.ToShortDateString());

            // The same filter keeps only overlapping "N" intervals, sorted by start date so that
            // the last entry is the most recent one.
            historiaLaboralLista = historiaLaboralLista
                .Where(x => x.ESNOVEDADVINCULACION == "N" &&
                            x.FECHAINI.Value <= _fechaFin &&
                            (!x.FECHAFIN.HasValue || x.FECHAFIN.GetValueOrDefault() >= _fechaIni))
                .OrderBy(x => x.FECHAINI.Value).ToList();

            // An open-ended interval is closed at _fechaFin, which lets ObtenerBasicoPromedio
            // compare and clip intervals by date.
            _liqVinculacionDetLista = historiaLaboralLista.Select(x => new LiqVinculacionDet
            {
                FECHAINI = x.FECHAINI.Value,
                FECHAFIN = x.FECHAFIN.GetValueOrDefault(_fechaFin),
                BASICO = x.BASICO.GetValueOrDefault(),
                BASICOENCARGO = x.BASICOENCARGO,
            }).ToList();

            //**** cargar detalle de planta 
            var ultimaHistoriaLaboral = historiaLaboralLista.LastOrDefault();
            // The detail record of the latest interval is loaded by vinculación number and detail
            // when both are present, and otherwise by matching its start date.
            if (ultimaHistoriaLaboral.NUMVINCULACION != null && ultimaHistoriaLaboral.VINCULACIONDET != null)
            {
                CargarVinculacionDetalle(ultimaHistoriaLaboral.CODENTIDAD, _prestacionEconomica.CODEMPLEADO, ultimaHistoriaLaboral.NUMVINCULACION.Value, ultimaHistoriaLaboral.VINCULACIONDET.Value);
            }
            else
                CargarVinculacionDetalle(ultimaHistoriaLaboral.CODENTIDAD, _prestacionEconomica.CODEMPLEADO, ultimaHistoriaLaboral.FECHAINI.Value);

            //**** prepara las fechas de calculo. si _fechaFin es 31 de diciembre toma ese año, sino el anterior
            _fechaIniLiq = _fechaIni;
            _fechaFinLiq = _fechaFin;
            // The FNA period is the year of _fechaFinLiq when the liquidation ends on 31 December,
            // and the year before in every other case; an end in mid-year Y gives Y − 1.
            _periodoCalculoFNA = _fechaFinLiq.Month == 12 && _fechaFinLiq.Day == 31 ? _fechaFinLiq.Year : _fechaFinLiq.Year - 1;

            // Both tables are cleared so that symbols and cached function results from an earlier
            // run on this instance cannot leak into this one.
            _simbolos.Clear();
            _funciones.Clear();
            CargarSimbolos();

            // The periodic-novelty list links factors to novelty codes and embargoes; when the
            // service returns nothing, the list stays null and no factor gets an embargo.
            CargarNovPeriodicaLista();
            _liquidacionLista = new List<LiquidacionFactorDetalle_M>();

            foreach (var drFormula in dtFormula)
            {
                // PrioridadDescuento stays null when the formula row has none, and LINQ ordering
                // puts nulls before any value.
                var liquidacionFactorDetalle = new LiquidacionFactorDetalle_M
                {
                    CodFactor = drFormula.CodFactor,
                    Formula = drFormula.Formula,
                    Prioridad = drFormula.Prioridad,
                    PrioridadDescuento = drFormula.IsPrioridadDescuentoNull() ? (decimal?)null : drFormula.PrioridadDescuento
                };

                // The first periodic novelty whose CODFACTOR equals the factor code links to it;
                // factors without a match keep CodNovPeriodica empty.
                var novPeriodica = _novPeriodicaLista?.FirstOrDefault(x => x.NovPeriodica.CODFACTOR == drFormula.CodFactor);
                if (novPeriodica != null)
                    liquidacionFactorDetalle.CodNovPeriodica = novPeriodica.NovPeriodica.CODNOVPERIODICA;

                if (novPeriodica?.Embargo != null)
                {
                    liquidacionFactorDetalle.CodEmbargo = novPeriodica.Embargo.CODEMBARGO;
                    // A missing embargo subtype gives priority 9999 and a null limit percentage; a
                    // null percentage later makes the discount limit non-positive, so the factor
                    // is skipped.
                    liquidacionFactorDetalle.PrioridadEmbargo = novPeriodica.EmbargoSubTipo?.PRIORIDAD ?? 9999;
                    liquidacionFactorDetalle.PrioridadEmbargoFecha = novPeriodica.Embargo.FECHACREACION;
                    liquidacionFactorDetalle.ValorTotal = novPeriodica.Embargo.VALORTOTAL.GetValueOrDefault();
                    liquidacionFactorDetalle.ValorAcumulado = novPeriodica.Embargo.VALORACUMULADO.GetValueOrDefault();
                    liquidacionFactorDetalle.PorcentajeLimite = novPeriodica.EmbargoSubTipo?.PORCENTAJELIMITE;
                }

                _liquidacionLista.Add(liquidacionFactorDetalle);
            }

            // The reference factor configuration is checked after the items are built and before
            // the first evaluation.
            PrepararParaGuardar();

            // Factors run by Prioridad, then PrioridadDescuento, then embargo priority, then
            // embargo creation date, so older embargoes of equal priority are discounted first.
            foreach (var item in _liquidacionLista.OrderBy(x => x.Prioridad).ThenBy(x => x.PrioridadDescuento).ThenBy(x => x.PrioridadEmbargo).ThenBy(x => x.PrioridadEmbargoFecha))
            {
                try
                {
                    _liquidacionItem = item;
                    _codFactor = _liquidacionItem.CodFactor;
                    // The formula text is evaluated as postfix; the raw result is stored on the
                    // item before capping, and the insert step may then replace it.
                    _liquidacionItem.Valor = DoEvaluate(_liquidacionItem.Formula);
                    _liquidacionItem.Valor = NomarlizarEInsertarDetalle();
                }
                catch (Exception ex)
                {
                    // The factor code is added to the message so the failing formula can be
                    // identified; the first failure ends the whole run.
                    throw new Exception("Error al calcular el factor " + _codFactor, ex);
                }
            }
        }

        /// <summary>
        /// Fills _novPeriodicaLista from the request's document type and number through
        /// PrestacionPrc.
        /// </summary>
        private void CargarNovPeriodicaLista()
        {
            //***** Obtenemos la prestacion seleccionada
            var prestacionInformacion = _prestacionEconomicaPrc.SeleccionarPrestacionInformacion(_codPrestacionEconomica);

            using (var prestacionPrc = new PrestacionPrc(Motor))
            {
                var prestacionNovPeriodica = prestacionPrc.CargarPrestacionNovPeriodicaApi(prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO);

                // When the service returns no result, the null-conditional access leaves the list
                // null, and callers guard against that with ?. access.
                _novPeriodicaLista = prestacionNovPeriodica?.NovPeriodicaInfoLista;
            }
        }

        /// <summary>
        /// True for any factor loaded in this run, evaluated or not; a factor that has not been
        /// evaluated yet still counts and yields the Valor it holds at that point.
        /// </summary>
        private bool EsFormulaCalculada(string codFactor)
        {
            var item = _liquidacionLista.FirstOrDefault(x => x.CodFactor == codFactor);

            if (item == null)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Returns the stored value of a factor in this run, or 0 when no factor has that code.
        /// </summary>
        private decimal ObtenerFormulaValor(string codFactor)
        {
            var item = _liquidacionLista.FirstOrDefault(x => x.CodFactor == codFactor);

            return item?.Valor ?? 0;
        }

        /// <summary>
        /// Fills _simbolos from the staffing detail record, configured variables and request data.
        /// It needs _vinculacionDet, _prcTiempoServicio and the liquidation dates to be set
        /// already.
        /// </summary>
        private void CargarSimbolos()
        {
            // These casts require the properties to hold decimals; a null value comes back as 0
            // through ValorDefectoPropiedad.
            var codEsquema = (decimal)ObtenerPropiedadVinculacionDet("CODESQUEMA");
            var numVinculacion = (decimal)ObtenerPropiedadVinculacionDet("NUMVINCULACION");
            // A positive BASICOENCARGO replaces BASICO; for example, an encargo salary of 1200
            // over a base of 1000 gives BASICO = 1200.
            decimal basico = (decimal)ObtenerPropiedadVinculacionDet("BASICOENCARGO") > 0 ? (decimal)ObtenerPropiedadVinculacionDet("BASICOENCARGO") : (decimal)ObtenerPropiedadVinculacionDet("BASICO");
            // The encargo position code, when not empty, replaces the regular position code in the
            // same way.
            string codCargoempresa = !string.IsNullOrEmpty(ObtenerPropiedadVinculacionDet("CODENCARGO").ToString()) ? ObtenerPropiedadVinculacionDet("CODENCARGO").ToString() : ObtenerPropiedadVinculacionDet("CODCARGOEMPRESA").ToString();

            _simbolos.Add("BASICO", basico);
            // These variables are read by the staffing scheme code and valued as of _fechaFinLiq.
            _simbolos.Add("AUMOV", _bdLiquidacionFactorDetalle.ObtenerVariableValor("AUMOV", codEsquema, _fechaFinLiq));
            _simbolos.Add("SUBTA", _bdLiquidacionFactorDetalle.ObtenerVariableValor("SUBTA", codEsquema, _fechaFinLiq));
            _simbolos.Add("PSUBA", _bdLiquidacionFactorDetalle.ObtenerVariableValor("PSUBA", codEsquema, _fechaFinLiq));
            _simbolos.Add("CODCARGOEMPRESA", codCargoempresa);
            // When no service-time record exists, TIEMPOSERVICIO is 0 rather than left out, so
            // formulas that reference it do not fail.
            if (_prcTiempoServicio.Existe)
                _simbolos.Add("TIEMPOSERVICIO", _prcTiempoServicio.TiempoServicio);
            else
                _simbolos.Add("TIEMPOSERVICIO", 0m);
            _simbolos.Add("REGIMENCESANTIAS", _bdLiquidacionFactorDetalle.ObtenerCodRegimenCesantias(numVinculacion));
            _simbolos.Add("REGIMENPENSION", _bdLiquidacionFactorDetalle.ObtenerCodRegimenPension(numVinculacion));
            _simbolos.Add("FECHAINICALCULO", _fechaIni);
            _simbolos.Add("FECHAFINCALCULO", _fechaFin);
            _simbolos.Add("FECHAINILIQ", _fechaIniLiq);
            _simbolos.Add("FECHAFINLIQ", _fechaFinLiq);
            _simbolos.Add("CODMETODOCALCULO", (decimal)_metodoCalculo);
            // For benefit type 34, the requested amount is the sum of the beneficiaries' VALOR, or
            // 0 when there are none; every other type uses the request's own MONTOSOLICITADO, with
            // 0 when it is null.
            if (_prestacionEconomica.CODTIPOPRESTACION == 34) //Electiva Educación
            {
                var beneficiariosLista = _prestacionEconomicaPrc.SeleccionarBeneficiarioLista(_codPrestacionEconomica);

                if (beneficiariosLista != null && beneficiariosLista.Any())
                    _simbolos.Add("MONTOSOLICITADO", beneficiariosLista.Sum(x => x.VALOR));
                else
                    _simbolos.Add("MONTOSOLICITADO", 0m);
            }
            else
            {
                _simbolos.Add("MONTOSOLICITADO", _prestacionEconomica.MONTOSOLICITADO.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Characters allowed after the first letter of a symbol or function name: ASCII letters,
        /// upper-case Ñ, digits, underscore and dot.
        /// </summary>
        private bool IsSymbolChar(char c)
        {
            if ('A' <= c && c <= 'Z' || 'a' <= c && c <= 'z' || "Ñ0123456789_.".IndexOf(c) >= 0)
                return true;
            return false;
        }

        /// <summary>
        /// Higher numbers bind tighter. Unary minus binds tightest, then * / ^, then + -, then the
        /// comparisons, then &amp; |. The comma marker (10), '(' (5) and function tags (0) rank
        /// lowest, so operator popping stops at them and function arguments stay apart.
        /// </summary>
        private int GetPrecedence(string ch)
        {
            if (ch == UNARY_NEG_STR)
                return 35;
            else if (ch == "*" || ch == "/")
                return 30;
            else if (ch == "^")
                return 30;
            else if (ch == "+" || ch == "-")
                return 25;
            else if (ch == "<" || ch == ">" || ch == "<=" || ch == ">=" || ch == "<>" || ch == "=")
                return 20;
            else if (ch == "&" || ch == "|")
                return 15;
            else if (ch == ",")
                return 10;
            else if (ch == "(")
                return 5;
            else
                return 0;
        }

        /// <summary>
        /// Number of arguments each supported function takes, matched without regard to case.
        /// InfixToPostfix rejects any name returning -1, and every name listed here also needs a
        /// case in DoEvaluate.
        /// </summary>
        private int iNumParam(string funcion)
        {
            switch (funcion.ToLower())
            {
                case "novedad":
                case "novedadfomag":
                case "sumafactores":
                case "sumadescuentos":
                case "basicopromedio":
                case "cesantiasanualizadas":
                case "cesantiasfna":
                case "anticipos":
                case "cesantiasfomagaplicadas":
                    // Zero-argument functions must be written with empty parentheses, such as
                    // novedad().
                    return 0;

                case "novocasional":
                case "novperiodica":
                case "novperiodicaultima":
                case "novedadfomagfactor":
                case "vincdet":
                case "sumadescuentosxtipodescuento":
                case "sumadescuentosxtipovalor":
                case "valor":
                case "valorcoleccion":
                case "valorpromedio":
                case "valorpromedioproporcional":
                case "variablevalor":
                case "prestacioneconomica":
                case "ultimovalor":
                case "year":
                case "mes":
                case "dia":
                    return 1;

                case "fechaformato":
                case "tablavalores":
                case "valorpromediotipo":
                case "valorpromediomodo":
                    return 2;

                case "si":
                case "valorfechas":
                case "fecha":
                case "diferenciadias":
                case "fechaatras":
                    return 3;

                case "valorpromediotipofechas":
                    return 5;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Shunting-yard conversion of an infix formula into the space-separated postfix form that
        /// DoEvaluate reads. It returns 0 on success, otherwise the position of the offending
        /// character (the length of the input for errors found at the end), with the reason in
        /// m_sErrMsg. Postfix tokens are appended to whatever sBuffer already holds.
        /// </summary>
        public int InfixToPostfix(string sExpression, ref string sBuffer)
        {
            //Shunting Yard Algorithm
            int iRet = 0, ParenCount;
            string S1;
            char C;
            // Holds pending operators, '(' entries, function tags and the comma markers that count
            // remaining arguments.
            Stack stk = new Stack(30);
            EnumState stateMachine = EnumState.NONE;
            // Counts open '(' and open function calls with arguments; it must return to 0 for the
            // expression to be valid.
            ParenCount = 0;
            for (iRet = 0; iRet < sExpression.Length; iRet++)
            {
                C = sExpression[iRet];
                if (C == '(') // Left Paren
                {
                    // A '(' directly after a value, as in "2(3)", is rejected because there is no
                    // implicit multiplication.
                    if (stateMachine == EnumState.OPERAND)	// Cannot have Left Paren after Operand
                    {
                        m_sErrMsg = "Se espera operador";
                        return iRet;
                    }
                    // We only change state if a Unary Negation preceeded the left
                    // paren.  Otherwise NONE remains NONE and OPERATOR remains OPERATOR
                    if (stateMachine == EnumState.UNARYOP)
                        stateMachine = EnumState.OPERATOR;
                    // A plain '(' goes on the stack and is later discarded by its ')', so it never
                    // appears in the output.
                    stk.Push(C.ToString());
                    ParenCount++;
                }
                else if (C == ')')	// Right Paren
                {
                    // A ')' must close a complete operand, so "()" and "(1+)" are both rejected
                    // here.
                    if (stateMachine != EnumState.OPERAND)	// Right paren must come after operand
                    {
                        m_sErrMsg = "Se espera operando";
                        return iRet;
                    }
                    if (ParenCount == 0)	// must have matching paren pair
                    {
                        m_sErrMsg = "Paréntesis derecho sin correspondiente izquierdo";
                        return iRet;
                    }

                    // Process stack until get matching left paren
                    S1 = (string)stk.Pop();
                    // Operators are moved to the output until the matching '(' or function tag is
                    // reached; both of these rank below every operator.
                    while (S1 != "(" && S1[0] != PREFIJO_FUNCION)
                    {
                        // A comma marker still on the stack means the function got fewer arguments
                        // than iNumParam requires; for example si(a, b) leaves one of its two
                        // markers.
                        if (S1 == ",")
                        {
                            m_sErrMsg = "Faltan parámetros ";
                            return iRet;
                        }

                        sBuffer = sBuffer + S1 + " ";
                        S1 = (string)stk.Pop();
                    }
                    // A function tag closes its call and goes to the output after its arguments,
                    // which gives DoEvaluate the postfix order. A plain '(' is simply dropped.
                    if (S1[0] == PREFIJO_FUNCION)
                        sBuffer = sBuffer + S1 + " ";
                    ParenCount--;
                }
                else if (C == '"')
                {
                    if (stateMachine == EnumState.OPERAND)	// Cannot have prefijo cadena after Operand
                    {
                        m_sErrMsg = "Se espera operador";
                        return iRet;
                    }
                    // A quoted literal becomes one token prefixed with '^'. Spaces and the three
                    // prefix characters inside the quotes are dropped, because DoEvaluate splits
                    // tokens on spaces.
                    S1 = PREFIJO_CADENA.ToString();
                    iRet++;
                    if (iRet >= sExpression.Length)    // S1.e expression terminated
                    {
                        m_sErrMsg = "Se espera \"";
                        return iRet;
                    }
                    C = sExpression[iRet];
                    while (C != '"')
                    {
                        if (C != PREFIJO_SYMBOL && C != PREFIJO_FUNCION && C != PREFIJO_CADENA && C != ' ')
                            S1 = S1 + C;

                        // A string with no closing quote before the end of the input is reported
                        // as an error.
                        if (iRet + 1 >= sExpression.Length)    // S1.e expression terminated
                        {
                            m_sErrMsg = "Se espera \"";
                            return iRet;
                        }

                        iRet++;
                        C = sExpression[iRet];
                    }

                    sBuffer = sBuffer + S1 + " ";
                    stateMachine = EnumState.OPERAND;
                }
                else if (C == '<' || C == '>' || C == '=' || C == '&' || C == '|')
                {	// Relational operator
                    // Comparison and logical operators must follow an operand.
                    if (stateMachine != EnumState.OPERAND)	// Relational must come after operand
                    {
                        m_sErrMsg = "Se espera operando";
                        return iRet;
                    }
                    S1 = C.ToString();
                    // Looks one character ahead to form <=, >= and <>. Any other pair, such as
                    // "=<", is read as two operators, and the second one then fails as a missing
                    // operand.
                    if (iRet + 1 < sExpression.Length)
                    {
                        C = sExpression[iRet + 1];	// Two char check for >=, <=, <>
                        if ((S1[0] == '<' && (C == '>' || C == '=')) || (S1[0] == '>' && C == '='))
                        {
                            S1 += C.ToString();
                            iRet++;
                        }
                    }

                    // Operators of equal or higher precedence are output first, which makes these
                    // operators left-associative.
                    while (stk.Count > 0)
                    {
                        if (GetPrecedence((string)stk.Peek()) < GetPrecedence(S1))
                        {
                            break;
                        }
                        sBuffer = sBuffer + stk.Pop() + " ";
                    }
                    stk.Push(S1);
                    stateMachine = EnumState.OPERATOR;
                }
                else if (C == '+' || C == '-' || C == '*' || C == '/' || C == '^')
                {

                    // After an operand, these characters are binary operators and follow the same
                    // pop-then-push rule.
                    if (stateMachine == EnumState.OPERAND)
                    {  // ± * / ^
                        while (stk.Count > 0)
                        {
                            if (GetPrecedence((string)stk.Peek()) < GetPrecedence(C.ToString()))
                            {
                                break;
                            }
                            sBuffer = sBuffer + stk.Pop() + " ";
                        }

                        stk.Push(C.ToString());
                        stateMachine = EnumState.OPERATOR;
                    }
                    else
                    {
                        // I saw unary Neg and Pos in VB's order of Precedence Section
                        // Hopefully they are in the correct place.

                        if (stateMachine == EnumState.UNARYOP)
                        {
                            m_sErrMsg = "Se espera operando";
                            return iRet;
                        }

                        // A leading '-' pushes the unary marker. A leading '+' is dropped. A
                        // leading '*', '/' or '^' is an error. Two signs in a row, as in "--x",
                        // are also an error.
                        if (C == '-')
                        {
                            stk.Push(UNARY_NEG_STR);
                            stateMachine = EnumState.UNARYOP;
                        }
                        else if (C == '+')
                            stateMachine = EnumState.UNARYOP;
                        else
                        {
                            m_sErrMsg = "Se espera operando";
                            return iRet;
                        }
                    }
                }
                else if (C >= '0' && C <= '9')
                {
                    // A number directly after a value, as in "2 3", is rejected for lack of an
                    // operator.
                    if (stateMachine == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return iRet;
                    }

                    S1 = "";
                    bool bHaveDot = false;
                    // Collects digits and at most one dot; "1.2.3" stops at the second dot.
                    while ((C >= '0' && C <= '9') || C == '.')
                    {
                        if (C == '.')
                        {
                            if (bHaveDot == true)
                            {
                                m_sErrMsg = "Operando contiene múltiples puntos decimales";
                                return iRet;
                            }
                            bHaveDot = true;
                        }

                        S1 = S1 + C;
                        iRet++;
                        if (iRet >= sExpression.Length)		// S1.e expression can end with a number
                            break;
                        C = sExpression[iRet];
                    }
                    // The loop stops one character past the number, so the index is stepped back
                    // and the outer for loop then reads that character.
                    iRet--;
                    if (S1 == ".")
                    {
                        m_sErrMsg = "Operando inválido";
                        return iRet;
                    }
                    sBuffer = sBuffer + S1 + " ";
                    stateMachine = EnumState.OPERAND;
                }
                else if (C <= ' ')	// We treat weird ascii chars as white space
                {
                    // Any character at or below a space, control characters included, is treated
                    // as whitespace, and a run of it is skipped in one pass.
                    while (iRet < (sExpression.Length - 1) && sExpression[iRet + 1] <= ' ') // Throw away additional white space
                        iRet++;
                }
                else if (C == ',')
                {
                    // A comma is valid only after an operand and inside a function call.
                    if (stateMachine != EnumState.OPERAND)	// Comma must come after operand
                    {
                        m_sErrMsg = "Se espera operando";
                        return iRet;
                    }
                    if (stk.Count == 0)	// Commas only appear in functions.
                    {				// Function delimiter must mean Stack not empty
                        m_sErrMsg = "Caracter no valido";
                        return iRet;
                    }

                    // Outputs the current argument's operators and consumes one comma marker, so
                    // each argument is complete in the output before the next begins.
                    S1 = (string)stk.Pop();
                    while (S1 != ",")
                    {
                        // Reaching the function tag or a '(' before a marker means more arguments
                        // than iNumParam allows, or a comma inside plain parentheses.
                        if (S1[0] == PREFIJO_FUNCION || S1[0] == '(')
                        {
                            m_sErrMsg = "Muchos Parametros funcion o falta funcion " + S1.Substring(1);
                            return iRet;
                        }
                        sBuffer = sBuffer + S1 + " ";
                        if (stk.Count == 0)
                        {
                            m_sErrMsg = "Caracter no valido";
                            return iRet;
                        }
                        S1 = (string)stk.Pop();
                    }
                    // After a comma, an operand is expected again.
                    stateMachine = EnumState.OPERATOR;
                }
                else if ((C >= 'A' && C <= 'Z') || (C >= 'a' && C <= 'z'))
                {
                    // A word starting with an ASCII letter is a function when the next non-space
                    // character is '(' and a symbol otherwise.
                    if (stateMachine == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return iRet;
                    }

                    S1 = C.ToString();
                    iRet++;
                    if (iRet < sExpression.Length)			// Process rest of word
                    {
                        C = sExpression[iRet];
                        // Reads the rest of the name; it can contain digits, dots, underscores and
                        // Ñ, but it cannot start with them.
                        while (IsSymbolChar(C) == true)
                        {
                            S1 = S1 + C;
                            iRet++;
                            if (iRet >= sExpression.Length)   // S1.e expression can end with a symbol or function
                                break;
                            C = sExpression[iRet];
                        }
                    }
                    // Spaces between a name and '(' are allowed, so "Si (" is still read as a
                    // function call.
                    while (C == ' ')
                    {
                        iRet++;
                        if (iRet >= sExpression.Length)
                            break;
                        C = sExpression[iRet];
                    }
                    if (C == '(')				// We have a function
                    {
                        int iRet2 = iNumParam(S1);
                        if (iRet2 == -1)
                        {
                            m_sErrMsg = "Función " + S1 + " no soportada";
                            return iRet;
                        }
                        // The function tag keeps the name in its original case; DoEvaluate
                        // lower-cases it before matching.
                        S1 = PREFIJO_FUNCION.ToString() + S1;
                        // A zero-argument call is output at once as an operand. Only whitespace
                        // may stand between its '(' and ')', and ParenCount is not touched.
                        if (iRet2 == 0)	// No arguments for function
                        {
                            iRet++;
                            if (iRet < sExpression.Length)
                            {		// Process rest of test string
                                C = sExpression[iRet];
                                while (C <= ' ')
                                {
                                    if (iRet >= sExpression.Length)
                                        break;
                                    iRet++;
                                    C = sExpression[iRet];
                                }
                            }
                            if (C == ')')
                            {
                                sBuffer = sBuffer + S1 + " ";
                                stateMachine = EnumState.OPERAND;
                            }
                            else
                            {
                                m_sErrMsg = "Se espera )";
                                return iRet;
                            }
                        }
                        else
                        {
                            // The tag takes the place of the opening parenthesis, and N − 1 comma
                            // markers are pushed. For example, si(c, a, b) pushes @si and two
                            // markers, and each comma in the source consumes one of them.
                            ParenCount++;
                            stk.Push(S1);	// Put function tag on the stack
                            stateMachine = EnumState.OPERATOR;
                            for (int i = 1; i < iRet2; i++)
                                stk.Push(",");
                        }
                    }
                    else	// Must be a symbol
                    {
                        // A symbol is output with the '~' prefix. The index steps back so that the
                        // character after the name, already read by the look-ahead, is processed
                        // by the main loop.
                        sBuffer = sBuffer + PREFIJO_SYMBOL + S1 + " ";
                        stateMachine = EnumState.OPERAND;
                        iRet--;
                    }
                }
                else
                {
                    // Characters with no rule, such as ';' or '[', end the conversion.
                    m_sErrMsg = "Caracter no esperado";
                    return iRet;
                }
            }

            // Requirement for valid Expression determined by State Machine
            if (stateMachine == EnumState.OPERATOR || stateMachine == EnumState.UNARYOP)
                m_sErrMsg = "Se espera operando";
            else if (ParenCount > 0)
                m_sErrMsg = "Se espera )";
            else
            {
                // On success the remaining operators are appended in pop order. As an example,
                // "Si(BASICO > 0, BASICO * 2, 0)" becomes "~BASICO 0 > ~BASICO 2 * 0 @Si ".
                while (stk.Count > 0)   // Attach rest of operators
                    sBuffer = sBuffer + stk.Pop() + " ";
                return 0;			// Valid Expression
            }

            return iRet; // Error, Position that causes error in sExpression
        }

        /// <summary>
        /// Evaluates one postfix formula on a stack of boxed values (decimal, DateTime or string)
        /// and returns the top value rounded with Util.Redondeo, or 0 when nothing is left on the
        /// stack. Any failure is rethrown with the current factor code. Only the exception message
        /// is kept, not the inner exception.
        /// </summary>
        private decimal DoEvaluate(string expression)
        {
            decimal banderIndice = 0;
            decimal s10, s20;
            int s1, s2, s3;
            string s5, s6, s7;
            DateTime s15, s16;
            object s13, s14;
            Stack stk = new Stack(30);
            int iEnd;
            int iBegin = 0;
            string szToken = string.Empty;

            // Tokens are taken up to each space, so every token, including the last, must be
            // followed by a space, as InfixToPostfix writes it. A final token with no trailing
            // space is not read.
            iEnd = expression.IndexOf(' '); // Parse by white Space
            try
            {
                while (iEnd >= 0)
                {
                    // Token text is upper-cased first, so symbols, string literals and operators
                    // do not depend on the case used in the formula.
                    szToken = expression.Substring(iBegin, iEnd - iBegin).ToUpper();
                    // A leading digit or dot marks a number, parsed with invariant culture so that
                    // the dot is always the decimal separator.
                    if ("0123456789.".IndexOf(szToken[0]) >= 0) // value
                        stk.Push(decimal.Parse(szToken, System.Globalization.NumberFormatInfo.InvariantInfo));
                    else if (szToken[0] == PREFIJO_CADENA)
                    {
                        // String literals are pushed upper-case, so string comparisons with "="
                        // and "<>" ignore case, and arguments such as "y" or "c" reach the helpers
                        // as "Y" or "C".
                        stk.Push(szToken.Substring(1).ToUpperInvariant());
                    }
                    else if (szToken[0] == PREFIJO_SYMBOL)
                    {
                        szToken = szToken.Substring(1).Trim().ToUpperInvariant();
                        // A factor code is looked up before _simbolos, so a factor that has the
                        // same name as a symbol hides that symbol.
                        if (EsFormulaCalculada(szToken))
                            stk.Push(ObtenerFormulaValor(szToken));
                        else if (_simbolos.ContainsKey(szToken))
                            stk.Push(_simbolos[szToken]);
                        else
                            throw new ApplicationException("Simbolo no existe : " + szToken);
                    }
                    else if (szToken[0] == PREFIJO_FUNCION) // Is a function
                    {
                        // Arguments come off the stack in reverse order: the last argument written
                        // in the formula is popped first.
                        szToken = szToken.Substring(1).ToLower();
                        switch (szToken)  // Built In Functions
                        {

                            case "cesantiasanualizadas":
                                banderIndice = CesantiasAnualizadas();
                                stk.Push(banderIndice);
                                break;

                            case "cesantiasfna":
                                banderIndice = CesantiasFNA();
                                stk.Push(banderIndice);
                                break;

                            case "anticipos":
                                banderIndice = Anticipos();
                                stk.Push(banderIndice);
                                break;

                            case "basicopromedio":
                                banderIndice = BasicoPromedio();
                                stk.Push(banderIndice);
                                break;

                            // fecha(year, month, day) builds a DateTime from three numbers; values
                            // out of range make the DateTime constructor throw.
                            case "fecha":
                                s3 = Convert.ToInt32(stk.Pop());
                                s2 = Convert.ToInt32(stk.Pop());
                                s1 = Convert.ToInt32(stk.Pop());
                                stk.Push(new DateTime(s1, s2, s3));
                                break;

                            // fechaformato(date, "Y" | "M" | "D") returns the year, month or day
                            // as a number.
                            case "fechaformato":
                                s6 = (string)stk.Pop();
                                s15 = (DateTime)stk.Pop();
                                stk.Push(FechaFormato(s15, s6));
                                break;

                            case "novedadfomag":
                                banderIndice = NovedadGalbedex();
                                stk.Push(banderIndice);
                                break;

                            case "novedadfomagfactor":
                                s6 = (string)stk.Pop();
                                banderIndice = NovedadGalbedex(s6);
                                stk.Push(banderIndice);
                                break;

                            case "novperiodica":
                                s6 = (string)stk.Pop();
                                banderIndice = NovPeriodica(s6);
                                stk.Push(banderIndice);
                                break;

                            case "novperiodicaultima":
                                s6 = (string)stk.Pop();
                                banderIndice = NovPeriodicaUltima(s6);
                                stk.Push(banderIndice);
                                break;

                            case "novocasional":
                                s6 = (string)stk.Pop();
                                banderIndice = NovOcasional(s6);
                                stk.Push(banderIndice);
                                break;

                            case "novedad":
                                banderIndice = Novedad();
                                stk.Push(banderIndice);
                                break;

                            // prestacioneconomica("COLUMN") pushes the raw cell from the request's
                            // first row, so the cell's type decides which operators it can be used
                            // with.
                            case "prestacioneconomica":
                                s6 = (string)stk.Pop();
                                stk.Push(_dtPrestacionEconomica.Rows[0][s6]);
                                break;

                            case "valor":
                                s6 = (string)stk.Pop();
                                banderIndice = Valor(s6, _fechaIniLiq, _fechaFinLiq);
                                stk.Push(banderIndice);
                                break;

                            case "valorcoleccion":
                                s6 = (string)stk.Pop();
                                banderIndice = ValorColeccion(s6, _fechaIniLiq, _fechaFinLiq);
                                stk.Push(banderIndice);
                                break;

                            case "valorpromedio":
                                s6 = (string)stk.Pop(); // cod variable
                                banderIndice = ValorPromedio(s6, _fechaIniLiq, _fechaFinLiq, 2, null, null, 1);    //por defecto todo promedio en días
                                stk.Push(banderIndice);
                                break;

                            // valorpromediotipo(concept, type) with type 1 for monthly or 2 for
                            // daily, over the liquidation range; the type is popped first because
                            // it was the last argument.
                            case "valorpromediotipo":
                                banderIndice = (decimal)stk.Pop(); //tipo_promedio 1 meses, 2 días
                                s6 = (string)stk.Pop(); // cod variable
                                banderIndice = ValorPromedio(s6, _fechaIniLiq, _fechaFinLiq, banderIndice, null, null, 1);    //por defecto todo Incluir
                                stk.Push(banderIndice);
                                break;

                            case "valorpromedioproporcional":
                                s6 = (string)stk.Pop();
                                banderIndice = ValorPromedioProporcional(s6, _fechaIniLiq, _fechaFinLiq);
                                stk.Push(banderIndice);
                                break;

                            // valorpromediomodo(concept, mode) pushes the per-month average of the
                            // concept for the year ending at _fechaFinLiq, with each month's value
                            // taken by the given mode.
                            case "valorpromediomodo":
                                banderIndice = (decimal)stk.Pop(); // promedio_modo 1 sumar, 2 promedio, 3 primero, 4 ultimo
                                s6 = (string)stk.Pop(); // cod variable
                                banderIndice = ValorPromedioModo(s6, _fechaFinLiq, Convert.ToInt32(banderIndice));
                                stk.Push(banderIndice);
                                break;

                            // valorfechas(concept, start, end) is like valor() but over explicit
                            // dates; the two dates must be DateTime values, for example from
                            // fecha() or a date symbol.
                            case "valorfechas":
                                s16 = (DateTime)stk.Pop();
                                s15 = (DateTime)stk.Pop();
                                s6 = (string)stk.Pop();
                                banderIndice = Valor(s6, s15, s16);
                                stk.Push(banderIndice);
                                break;

                            // vincdet("PROPERTY") reads a property of the staffing detail record
                            // by its upper-case name, falling back to the additional record.
                            case "vincdet":
                                s6 = (string)stk.Pop();
                                stk.Push(ObtenerPropiedadVinculacionDet(s6.ToUpperInvariant()));
                                break;

                            // si(condition, then, else): both branches are already evaluated
                            // before this point, so an error in the branch not taken, such as a
                            // division by zero, still stops the formula. Any condition other than
                            // 0 picks the "then" value.
                            case "si":
                                s14 = stk.Pop();
                                s13 = stk.Pop();
                                banderIndice = (decimal)stk.Pop();
                                if (banderIndice == 0m)
                                    stk.Push(s14);
                                else
                                    stk.Push(s13);
                                break;

                            case "sumafactores":
                                banderIndice = SumaFactores();
                                stk.Push(banderIndice);
                                break;

                            case "sumadescuentos":
                                banderIndice = SumaDescuentos();
                                stk.Push(banderIndice);
                                break;

                            case "sumadescuentosxtipodescuento":
                                banderIndice = (decimal)stk.Pop();
                                banderIndice = SumaDescuentosXTipoDescuento(banderIndice);
                                stk.Push(banderIndice);
                                break;

                            case "sumadescuentosxtipovalor":
                                s6 = stk.Pop().ToString();
                                banderIndice = SumaDescuentosXTipoValor(s6);
                                stk.Push(banderIndice);
                                break;

                            // tablavalores(group, element): a null or DBNull argument counts as
                            // "0" before the values are turned into text for ValorGrupo.
                            case "tablavalores":
                                object valorf = stk.Pop();
                                object valorg = stk.Pop();
                                if (valorg == null || valorg == DBNull.Value) valorg = "0";
                                if (valorf == null || valorf == DBNull.Value) valorf = "0";
                                s6 = valorg.ToString();
                                s7 = valorf.ToString();
                                banderIndice = ValorGrupo(s6, s7, _fechaFinLiq);
                                stk.Push(banderIndice);
                                break;

                            case "variablevalor":
                                s6 = stk.Pop().ToString();
                                banderIndice = VariableValor(s6);
                                stk.Push(banderIndice);
                                break;

                            case "ultimovalor":
                                s6 = (string)stk.Pop();
                                banderIndice = UltimoValor(s6);
                                stk.Push(banderIndice);
                                break;

                            case "year":
                                s15 = (DateTime)stk.Pop();
                                stk.Push((decimal)s15.Year);
                                break;

                            case "mes":
                                s15 = (DateTime)stk.Pop();
                                stk.Push((decimal)s15.Month);
                                break;

                            case "dia":
                                s15 = (DateTime)stk.Pop();
                                stk.Push((decimal)s15.Day);
                                break;

                            // diferenciadias(start, end, "C" | "D") counts calendar days with "C"
                            // and base-30 days with "D"; any other code throws.
                            case "diferenciadias":
                                s6 = (string)stk.Pop();
                                s16 = (DateTime)stk.Pop();
                                s15 = (DateTime)stk.Pop();
                                if (s6.ToUpperInvariant() == "C")
                                    s1 = Fecha.DiferenciaDiasCorrientes(s15, s16);
                                else if (s6.ToUpperInvariant() == "D")
                                    s1 = Fecha.DiferenciaDias(s15, s16);
                                else
                                    throw new ApplicationException("La función DiferenciaDias requiere que el parámetro TIPO tenga los valores C o D, para días corrientes ó días base 30 respectivamente");

                                stk.Push(Convert.ToDecimal(s1));
                                break;

                            // fechaatras(date, unit, quantity) goes back from a date; FechaAtras
                            // checks the unit and requires a positive quantity.
                            case "fechaatras":
                                banderIndice = (decimal)stk.Pop();
                                s6 = (string)stk.Pop();
                                s15 = (DateTime)stk.Pop();
                                stk.Push(FechaAtras(s15, s6, Convert.ToInt32(banderIndice)));
                                break;

                            // valorpromediotipofechas(concept, type, start, end, mode) averages
                            // over the liquidation range. The explicit dates either replace that
                            // range (mode 1) or go to the query as an excluded period (mode 2).
                            case "valorpromediotipofechas":
                                s10 = (decimal)stk.Pop();
                                s16 = (DateTime)stk.Pop();
                                s15 = (DateTime)stk.Pop();
                                banderIndice = (decimal)stk.Pop();
                                s6 = (string)stk.Pop();
                                banderIndice = ValorPromedio(s6, _fechaIniLiq, _fechaFinLiq, banderIndice, s15, s16, s10);
                                stk.Push(banderIndice);
                                break;

                            case "cesantiasfomagaplicadas":
                                stk.Push(CesantiasGALBEDEXAplicadas());
                                break;

                            default:
                                throw new ApplicationException("Función no soportada: " + szToken);
                        }
                    }
                    else switch (szToken)   // decimal Operation, each of 2 operands
                        {
                            // Addition and multiplication pop their operands in either order
                            // because the result is the same; both casts require decimals.
                            case "+":
                                stk.Push((decimal)stk.Pop() + (decimal)stk.Pop());
                                break;

                            // The right operand is on top of the stack, so it is popped first; "5
                            // 3 -" gives 2.
                            case "-":
                                s20 = (decimal)stk.Pop();
                                s10 = (decimal)stk.Pop();
                                stk.Push(s10 - s20);
                                break;

                            case "*":
                                stk.Push((decimal)stk.Pop() * (decimal)stk.Pop());
                                break;

                            // Division by zero throws before dividing, and the quotient is rounded
                            // to 10 decimal places.
                            case "/":
                                s20 = (decimal)stk.Pop();
                                s10 = (decimal)stk.Pop();
                                if (s20 == 0m)
                                    throw new ApplicationException("Division por cero");
                                stk.Push(decimal.Round(s10 / s20, 10));
                                break;

                            // Converts both operands to long and applies bitwise exclusive or, so
                            // any fractional parts are discarded.
                            case "^":	// Xor
                                s20 = (decimal)stk.Pop();
                                s10 = (decimal)stk.Pop();
                                stk.Push((decimal)((long)s10 ^ (long)s20));
                                break;

                            // Unary negation takes a single operand.
                            case ":":	// Negation
                                stk.Push((decimal)-(decimal)stk.Pop());
                                break;

                            // The type of the right operand chooses the comparison: two DateTime
                            // values compare as dates, and everything else is cast to decimal.
                            // Mixing types throws. The result is 1 for true and 0 for false.
                            case "<":
                                s14 = stk.Pop();
                                s13 = stk.Pop();
                                switch (s14.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        s15 = (DateTime)s14;
                                        s16 = (DateTime)s13;
                                        stk.Push(s16 < s15 ? (decimal)1 : (decimal)0);
                                        break;

                                    default:
                                        s20 = (decimal)s14;
                                        s10 = (decimal)s13;
                                        stk.Push(s10 < s20 ? (decimal)1 : (decimal)0);
                                        break;
                                }
                                break;

                            case ">":
                                s14 = stk.Pop();
                                s13 = stk.Pop();
                                switch (s14.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        s15 = (DateTime)s14;
                                        s16 = (DateTime)s13;
                                        stk.Push(s16 > s15 ? (decimal)1 : (decimal)0);
                                        break;

                                    default:
                                        s20 = (decimal)s14;
                                        s10 = (decimal)s13;
                                        stk.Push(s10 > s20 ? (decimal)1 : (decimal)0);
                                        break;
                                }
                                break;

                            case "<=":
                                s14 = stk.Pop();
                                s13 = stk.Pop();
                                switch (s14.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        s15 = (DateTime)s14;
                                        s16 = (DateTime)s13;
                                        stk.Push(s16 <= s15 ? (decimal)1 : (decimal)0);
                                        break;

                                    default:
                                        s20 = (decimal)s14;
                                        s10 = (decimal)s13;
                                        stk.Push(s10 <= s20 ? (decimal)1 : (decimal)0);
                                        break;
                                }
                                break;

                            case ">=":
                                s14 = stk.Pop();
                                s13 = stk.Pop();
                                switch (s14.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        s15 = (DateTime)s14;
                                        s16 = (DateTime)s13;
                                        stk.Push(s16 >= s15 ? (decimal)1 : (decimal)0);
                                        break;

                                    default:
                                        s20 = (decimal)s14;
                                        s10 = (decimal)s13;
                                        stk.Push(s10 >= s20 ? (decimal)1 : (decimal)0);
                                        break;
                                }
                                break;

                            // Only = and <> also compare strings, so "<" and its variants between
                            // strings throw.
                            case "<>":
                                s14 = stk.Pop();
                                s13 = stk.Pop();
                                switch (s14.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        s15 = (DateTime)s14;
                                        s16 = (DateTime)s13;
                                        stk.Push(s16 != s15 ? (decimal)1 : (decimal)0);
                                        break;

                                    case "System.String":
                                        s5 = s14.ToString();
                                        s7 = s13.ToString();
                                        stk.Push(s7 != s5 ? (decimal)1 : (decimal)0);
                                        break;

                                    default:
                                        s20 = (decimal)s14;
                                        s10 = (decimal)s13;
                                        stk.Push(s10 != s20 ? (decimal)1 : (decimal)0);
                                        break;
                                }
                                break;

                            case "=":
                                s14 = stk.Pop();
                                s13 = stk.Pop();
                                switch (s14.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        s15 = (DateTime)s14;
                                        s16 = (DateTime)s13;
                                        stk.Push(s16 == s15 ? (decimal)1 : (decimal)0);
                                        break;

                                    case "System.String":
                                        s5 = s14.ToString();
                                        s7 = s13.ToString();
                                        stk.Push(s7 == s5 ? (decimal)1 : (decimal)0);
                                        break;

                                    default:
                                        s20 = (decimal)s14;
                                        s10 = (decimal)s13;
                                        stk.Push(s10 == s20 ? (decimal)1 : (decimal)0);
                                        break;
                                }
                                break;

                            // Logical and and or treat any non-zero value as true and push 1 or 0.
                            case "&":	// And
                                s20 = (decimal)stk.Pop();
                                s10 = (decimal)stk.Pop();
                                if (s20 == 0m || s10 == 0m)
                                    stk.Push((decimal)0);
                                else
                                    stk.Push((decimal)1);
                                break;

                            case "|":	// Or
                                s20 = (decimal)stk.Pop();
                                s10 = (decimal)stk.Pop();
                                if (s20 == 0m && s10 == 0m)
                                    stk.Push((decimal)0);
                                else
                                    stk.Push((decimal)1);
                                break;

                            // Any other token, for example one that InfixToPostfix would not
                            // produce, stops the evaluation.
                            default:
                                throw new ApplicationException("Token incorrecto " + szToken);
                        }
                    iBegin = iEnd + 1;
                    iEnd = expression.IndexOf(' ', iBegin);
                }

                szToken = string.Empty;
                decimal valorFinal = 0;
                // The top value is cast to decimal, so a formula that ends on a date or a string
                // fails here.
                if (stk.Count > 0)
                    valorFinal = Util.Redondeo((decimal)stk.Pop(), (int)_metodoRedondeo, _decRedondeo);

                return valorFinal;
            }
            catch (Exception ex)
            {
                throw new Exception("Error evaluando la formula del factor " + _codFactor + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Value of a periodic novelty concept for the employee within the liquidation range,
        /// cached by concept code.
        /// </summary>
        private decimal NovPeriodica(string codConcepto)
        {
            string szToken = string.Format("NovPeriodica({0})", codConcepto);
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerValorNovPeriodica(_codEmpleado, codConcepto, _fechaIniLiq, _fechaFinLiq);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        private decimal NovPeriodicaUltima(string codConcepto)
        {
            string szToken = string.Format("NovPeriodicaUltima({0})", codConcepto);
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerValorNovPeriodicaUltima(_codEmpleado, codConcepto, _fechaFinLiq);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        private decimal NovOcasional(string codConcepto)
        {
            string szToken = string.Format("NovOcasional({0})", codConcepto);
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerValorNovOcasional(_codEmpleado, codConcepto, _fechaIniLiq, _fechaFinLiq);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Novelty value for the factor currently being evaluated, so the same formula text gives
        /// different results for different factors; the cache key includes the factor code.
        /// </summary>
        private decimal Novedad()
        {
            string szToken = string.Format("Novedad({0})", _codFactor);
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerValorNovedad(_codEmpleado, _codFactor, _fechaIniLiq, _fechaFinLiq);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Concept value for the employee between two dates. The dates are part of the cache key in
        /// short-date form, so valor() and valorfechas() over the same range share one entry.
        /// </summary>
        private decimal Valor(string codConcepto, DateTime fechaIni, DateTime fechaFin)
        {
            string szToken = string.Format("Valor({0}, {1}, {2})", codConcepto, fechaIni.ToShortDateString(), fechaFin.ToShortDateString());
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerValor(_codEmpleado, codConcepto, fechaIni, fechaFin);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Value of a collection over the twelve months that end at the request's own FECHAFIN when
        /// it has one, and at fechaFin otherwise. fechaIni affects only the cache key.
        /// </summary>
        private decimal ValorColeccion(string codColeccion, DateTime fechaIni, DateTime fechaFin)
        {
            string szToken = string.Format("ValorColeccion({0}, {1}, {2})", codColeccion, fechaIni.ToShortDateString(), fechaFin.ToShortDateString());
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                DateTime fechaFinColeccion = _prestacionEconomica.FECHAFIN.GetValueOrDefault(fechaFin);
                // The end moves to the last day of its month; one day later, minus twelve months,
                // gives the first day of the same month a year earlier, which covers twelve whole
                // months.
                fechaFinColeccion = new DateTime(fechaFinColeccion.Year, fechaFinColeccion.Month, DateTime.DaysInMonth(fechaFinColeccion.Year, fechaFinColeccion.Month));
                DateTime fechaIniColeccion = fechaFinColeccion.AddDays(1).AddMonths(-12);
                m1 = _bdLiquidacionFactorDetalle.ObtenerValorColeccion(_codEmpleado, codColeccion, fechaIniColeccion, fechaFinColeccion);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Modo de inclusión, Incluir = 1, Excluir = 2
        /// </summary>
        /// <param name="codConcepto"></param>
        /// <param name="fechaIni"></param>
        /// <param name="fechaFin"></param>
        /// <param name="tipoPromedio"></param>
        /// <param name="fechaIniIncluirExcluir"></param>
        /// <param name="fechaFinIncluirExcluir"></param>
        /// <param name="incluirExcluir"></param>
        /// <returns></returns>
        private decimal ValorPromedio(string codConcepto, DateTime fechaIni, DateTime fechaFin, decimal tipoPromedio, DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = 1)
        {
            // Checks both codes, then dispatches to the monthly or daily average and caches the
            // result under a key built from every argument.
            if (tipoPromedio != 1 && tipoPromedio != 2)
            {
                throw new ApplicationException("Tipo de promedio desconocido");
            }

            if (incluirExcluir != 1 && incluirExcluir != 2)
                throw new ApplicationException("El parámetro Incluir/Excluir tiene un valor desconocido. Debe ser 1 para incluir ó 2 para excluir");

            // Missing optional dates print as empty parts of the key, so calls with and without
            // explicit dates get separate cache entries.
            string szToken = string.Format(string.Format("ValorPromedio({0}, {1}, {2}, {3}, {4}, {5}, {6})", codConcepto, fechaIni.ToShortDateString(), fechaFin.ToShortDateString(), tipoPromedio, fechaIniIncluirExcluir.HasValue ? fechaIniIncluirExcluir.GetValueOrDefault().ToShortDateString() : null, fechaFinIncluirExcluir.HasValue ? fechaFinIncluirExcluir.GetValueOrDefault().ToShortDateString() : null, incluirExcluir));
            decimal promedio;
            if (_funciones.ContainsKey(szToken))
                promedio = (decimal)_funciones[szToken];
            else
            {
                if (tipoPromedio == 1)
                {
                    promedio = ValorPromedioMes(codConcepto, fechaIni, fechaFin, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir);
                }
                else
                {
                    promedio = ValorPromedioDia(codConcepto, fechaIni, fechaFin, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir);
                }
                _funciones.Add(szToken, promedio);
            }
            return promedio;
        }

        /// <summary>
        /// Monthly average ending at the last complete month. It compares the last month with three
        /// months and falls back to twelve months when those two results differ.
        /// </summary>
        private decimal ValorPromedioMes(string codConcepto, DateTime fechaIni, DateTime fechaFin, DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = 1)
        {
            // In mode 1, the explicit dates replace the range; in mode 2 they are passed on to the
            // query separately.
            if (incluirExcluir == 1)
            {
                if (fechaIniIncluirExcluir.HasValue)
                    fechaIni = fechaIniIncluirExcluir.Value;

                if (fechaFinIncluirExcluir.HasValue)
                    fechaFin = fechaFinIncluirExcluir.Value;
            }

            DateTime fechaIniUltimoMes;
            // When fechaFin is not a month end, the last complete month is the previous one; for
            // example, day 15 of a month uses the end of the month before.
            if (fechaFin == new DateTime(fechaFin.Year, fechaFin.Month, DateTime.DaysInMonth(fechaFin.Year, fechaFin.Month)))
                fechaIniUltimoMes = fechaFin;
            else
            {
                fechaIniUltimoMes = fechaFin.AddMonths(-1);
                fechaIniUltimoMes = new DateTime(fechaIniUltimoMes.Year, fechaIniUltimoMes.Month, DateTime.DaysInMonth(fechaIniUltimoMes.Year, fechaIniUltimoMes.Month));
            }

            // Explicit dates reach the query only in mode 2; otherwise the query gets nulls.
            DateTime? fechaIniIncluir = incluirExcluir == 2 && fechaIniIncluirExcluir.HasValue ? fechaIniIncluirExcluir.Value : (DateTime?)null;
            DateTime? fechaFinIncluir = incluirExcluir == 2 && fechaFinIncluirExcluir.HasValue ? fechaFinIncluirExcluir.Value : (DateTime?)null;
            decimal total = _bdLiquidacionFactorDetalle.PromedioValorFechaUltimo(_codEmpleado, codConcepto, "H", new DateTime(fechaIniUltimoMes.Year, fechaIniUltimoMes.Month, 1), fechaIniUltimoMes, fechaIniIncluir, fechaFinIncluir);

            // From a last month ending on day 31 of month M, adding one day and going back three
            // months starts on day 1 of month M − 2, so the window covers three whole months.
            DateTime fecha3Meses = fechaIniUltimoMes.AddDays(1).AddMonths(-3);
            decimal promedio = _bdLiquidacionFactorDetalle.PromedioValorFechaUltimo(_codEmpleado, codConcepto, "H", fecha3Meses, fechaIniUltimoMes, fechaIniIncluir, fechaFinIncluir);

            // The twelve-month result is used only when the three-month result differs from the
            // last month alone.
            if (promedio != total)
            {
                DateTime fecha12Meses = fechaIniUltimoMes.AddDays(1).AddMonths(-12);
                promedio = _bdLiquidacionFactorDetalle.PromedioValorFechaUltimo(_codEmpleado, codConcepto, "H", fecha12Meses, fechaIniUltimoMes, fechaIniIncluir, fechaFinIncluir);
            }
            return promedio;
        }

        /// <summary>
        /// Daily-prorated average walked month by month backwards over up to thirteen months from
        /// the month of fechaFinLiq. It returns the first value seen when the first three months'
        /// entries average to that value. Otherwise it returns the sum of each period's value ×
        /// days / 360 within the liquidation range.
        /// </summary>
        private decimal ValorPromedioDia(string codConcepto, DateTime fechaIniLiq, DateTime fechaFinLiq, DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = 1)
        {
            if (incluirExcluir == 1)
            {
                if (fechaIniIncluirExcluir.HasValue)
                    fechaIniLiq = fechaIniIncluirExcluir.Value;

                if (fechaFinIncluirExcluir.HasValue)
                    fechaFinLiq = fechaFinIncluirExcluir.Value;
            }

            DataTable dt;
            bool banderPrimeraVuelta = true;
            bool banderTieneLiq = true;
            decimal promedio = 0;
            List<decimal> promedioVariacionLista = new List<decimal>();
            int banderParar = 0;
            int semaforo = 0;

            DateTime fechaIni;
            DateTime fechaFin;
            DateTime? fechaIniIncluir = incluirExcluir == 2 && fechaIniIncluirExcluir.HasValue ? fechaIniIncluirExcluir.Value : (DateTime?)null;
            DateTime? fechaFinIncluir = incluirExcluir == 2 && fechaFinIncluirExcluir.HasValue ? fechaFinIncluirExcluir.Value : (DateTime?)null;
            // True when the liquidation ends on the last day of its month; only a partial final
            // month checks for an existing liquidation.
            bool esFechaFinLiq30 = fechaFinLiq == new DateTime(fechaFinLiq.Year, fechaFinLiq.Month, DateTime.DaysInMonth(fechaFinLiq.Year, fechaFinLiq.Month));

            // The walk starts at the first day of the end month and stops after the same month one
            // year earlier, which is thirteen monthly steps at most.
            DateTime fechaIni12Meses = new DateTime(fechaFinLiq.Year, fechaFinLiq.Month, 1).AddMonths(-12);

            DateTime fecha = new DateTime(fechaFinLiq.Year, fechaFinLiq.Month, 1);

            while (fecha >= fechaIni12Meses)
            {
                semaforo = semaforo + 1;
                // Guards against an endless loop; the month walk itself stops well before 120
                // steps.
                if (semaforo > 120) throw new ApplicationException("Posible ciclo infinito. Función: ValorPromedioDia(1)");
                banderParar = banderParar + 1;
                fechaIni = fecha;
                fechaFin = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

                if (banderPrimeraVuelta && !esFechaFinLiq30)
                {
                    banderTieneLiq = _bdLiquidacionFactorDetalle.TieneLiquidacion(_codEmpleado, "H", fechaIni, fechaFin, fechaIniIncluir, fechaFinIncluir);

                    // With no payroll in the partial final month, the month before is queried
                    // instead, and its periods are later clipped to the range shifted one month
                    // back.
                    if (!banderTieneLiq)
                    {
                        var fechaFinTemp = new DateTime(fechaIni.AddMonths(-1).Year, fechaIni.AddMonths(-1).Month, 1);
                        var fechaFinTemp2 = new DateTime(fechaFinTemp.Year, fechaFinTemp.Month, DateTime.DaysInMonth(fechaFinTemp.Year, fechaFinTemp.Month));
                        dt = _bdLiquidacionFactorDetalle.PromedioValorFechaLista(_codEmpleado, codConcepto, "H", fechaFinTemp, fechaFinTemp2, fechaIniIncluir, fechaFinIncluir);
                    }
                    else
                    {
                        dt = _bdLiquidacionFactorDetalle.PromedioValorFechaLista(_codEmpleado, codConcepto, "H", fechaIni, fechaFin, fechaIniIncluir, fechaFinIncluir);
                    }
                }
                else
                {
                    dt = _bdLiquidacionFactorDetalle.PromedioValorFechaLista(_codEmpleado, codConcepto, "H", fechaIni, fechaFin, fechaIniIncluir, fechaFinIncluir);
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    int semaforo2 = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        semaforo2 = semaforo2 + 1;
                        if (semaforo2 > 120) throw new ApplicationException("Posible ciclo infinito. Función: ValorPromedioDia(2)");
                        DateTime fechaIniPromedio = (DateTime)dt.Rows[i]["FECHAINI"];
                        DateTime fechaFinPromedio = (DateTime)dt.Rows[i]["FECHA"];
                        decimal valor = (decimal)dt.Rows[i]["VALOR"];

                        // Periods ending after the liquidation end are ignored.
                        if (fechaFinPromedio > fechaFinLiq) continue;

                        if (banderPrimeraVuelta && !banderTieneLiq)
                        {
                            fechaIniPromedio = fechaIniPromedio < fechaIniLiq.AddMonths(-1) ? fechaIniLiq.AddMonths(-1) : fechaIniPromedio;
                            fechaFinPromedio = fechaFinPromedio > fechaFinLiq.AddMonths(-1) ? fechaFinLiq.AddMonths(-1) : fechaFinPromedio;
                        }
                        else
                        {
                            // Clipping to the liquidation range means periods wholly before
                            // fechaIniLiq end up with start after end and add nothing.
                            fechaIniPromedio = fechaIniPromedio < fechaIniLiq ? fechaIniLiq : fechaIniPromedio;
                            fechaFinPromedio = fechaFinPromedio > fechaFinLiq ? fechaFinLiq : fechaFinPromedio;
                        }

                        decimal diasVariacion;
                        decimal valorVariacion;
                        if (fechaIniPromedio <= fechaFinPromedio)
                        {
                            diasVariacion = Fecha.DiferenciaDias(fechaIniPromedio, fechaFinPromedio);
                            // Each period adds value × days / 360; for example, 100 over 30 base
                            // days adds 100 × 30 / 360 ≈ 8.33, so twelve full months of 100 add up
                            // to 100.
                            valorVariacion = valor * diasVariacion / 360;
                            promedio = promedio + valorVariacion;
                        }
                        else
                        {
                            diasVariacion = 0;
                            valorVariacion = 0;
                        }

                        if (banderParar <= 3)
                        {
                            // Scaling back by 360 / days gives the value of the period itself (0
                            // when no days are left), which is what the stability test compares.
                            decimal promedioVar = diasVariacion > 0 ? valorVariacion * 360 / diasVariacion : 0;
                            promedioVariacionLista.Add(promedioVar);
                        }
                    }
                }
                else
                {
                    // A month with no rows among the first three adds a 0 entry, so a gap breaks
                    // the stability test.
                    if (banderParar <= 3)
                    {
                        promedioVariacionLista.Add(0);
                    }
                }

                banderPrimeraVuelta = false;
                fecha = fecha.AddMonths(-1);

                if (banderParar == 3)
                {
                    if (!promedioVariacionLista.Any())
                    {
                        promedio = 0;
                        break;
                    }
                    else
                    {
                        // Entries of 100, 100, 100 average 100, which equals the first, so 100 is
                        // returned at once. Entries of 100, 100, 90 continue the walk and return
                        // the prorated sum.
                        if (promedioVariacionLista.Average() == promedioVariacionLista.FirstOrDefault())
                        {
                            promedio = promedioVariacionLista.FirstOrDefault();
                            break;
                        }
                    }
                }
            }
            return promedio;

        }

        /// <summary>
        /// Like ValorPromedioMes but using PromedioValorFechaSuma and no explicit dates: the last
        /// month's result is kept when the three-month result equals it, and the twelve-month
        /// result is used otherwise. The result is cached by concept and range.
        /// </summary>
        private decimal ValorPromedioProporcional(string codConcepto, DateTime fechaIni, DateTime fechaFin)
        {
            string szToken = string.Format("ValorPromedioProporcional({0}, {1}, {2})", codConcepto, fechaIni.ToShortDateString(), fechaFin.ToShortDateString());
            decimal promedio;
            if (_funciones.ContainsKey(szToken))
                promedio = (decimal)_funciones[szToken];
            else
            {

                DateTime? fechaIniUltimoMes;
                decimal primerPromedio;
                DateTime fechaIni3Meses;
                decimal promedio3;

                // A fechaFin that is not a month end falls back to the end of the previous month,
                // so a partial month is left out.
                if (fechaFin == new DateTime(fechaFin.Year, fechaFin.Month, DateTime.DaysInMonth(fechaFin.Year, fechaFin.Month)))
                    fechaIniUltimoMes = fechaFin;
                else
                {
                    fechaIniUltimoMes = fechaFin.AddMonths(-1);
                    fechaIniUltimoMes = new DateTime(fechaIniUltimoMes.Value.Year, fechaIniUltimoMes.Value.Month, DateTime.DaysInMonth(fechaIniUltimoMes.Value.Year, fechaIniUltimoMes.Value.Month));
                }

                primerPromedio = _bdLiquidacionFactorDetalle.PromedioValorFechaSuma(_codEmpleado, codConcepto, "H", new DateTime(fechaIniUltimoMes.Value.Year, fechaIniUltimoMes.Value.Month, 1), fechaIniUltimoMes.Value);

                fechaIni3Meses = fechaIniUltimoMes.Value.AddDays(1).AddMonths(-3);
                promedio3 = _bdLiquidacionFactorDetalle.PromedioValorFechaSuma(_codEmpleado, codConcepto, "H", fechaIni3Meses, fechaIniUltimoMes.Value);

                if (promedio3 == primerPromedio)
                    promedio = primerPromedio;
                else
                {
                    fechaIni3Meses = fechaIniUltimoMes.Value.AddDays(1).AddMonths(-12);

                    promedio3 = _bdLiquidacionFactorDetalle.PromedioValorFechaSuma(_codEmpleado, codConcepto, "H", fechaIni3Meses, fechaIniUltimoMes.Value);
                    promedio = promedio3;
                }
                _funciones.Add(szToken, promedio);
            }
            return promedio;
        }

        /*
        Busca en la planilla de liquidación los valores de un concepto, agrupa por meses y con base a este periodo
        calcula el promedio según la siguiente lógica:
        - Rango de fecha de un año hasta la fecha final de la liquidación
        - Si no encuentra valores en el último mes toma los del mes anterior
        Sin importar el promedio_modo siempre devuelve el valor por mes en la propiedad Valor30, esto para efectos prácticos.
        El parámetro promedio_modo indica como se toman los valores mensuales del promedio.
         */
        public decimal ValorPromedioModo(string codConcepto, DateTime fechaFinLiq, int promedioModo)
        {
            // The date is part of the key in yyyyMMdd form, so results for different end dates are
            // cached apart.
            string szToken = string.Format(string.Format("ValorPromedioModo({0},{1:yyyyMMdd},{2})", codConcepto, fechaFinLiq, promedioModo));
            if (_funciones.ContainsKey(szToken))
                return (decimal)_funciones[szToken];

            // The range starts one day after the same date a year earlier. If that lands on day 31
            // or on 29 February, it moves one more day, so a day-30 end that yields day 31 starts
            // on the 1st of the next month.
            var fechaIniLiq = fechaFinLiq.AddYears(-1).AddDays(1);
            if (fechaIniLiq.Day == 31 || (fechaIniLiq.Month == 2 && fechaIniLiq.Day == 29))
                fechaIniLiq = fechaIniLiq.AddDays(1);

            // Rows are fetched up to the end of the month of fechaFinLiq, even when the
            // liquidation ends earlier within that month.
            var valorConceptoFraccionLista = _bdLiquidacionFactorDetalle.ValorConceptoLista(_codEmpleado, codConcepto, "H", fechaIniLiq, new DateTime(fechaFinLiq.Year, fechaFinLiq.Month, DateTime.DaysInMonth(fechaFinLiq.Year, fechaFinLiq.Month)));
            var valorConceptoLista = new List<ValorPeriodoFactor_M>();
            decimal promedio = 0;

            //***** Reglas para promedio de días
            string promedioDiasRegla = "";

            // When no rows exist, the result is 0, the log may still be written, and that 0 is
            // cached.
            if (valorConceptoFraccionLista != null && valorConceptoFraccionLista.Any())
            {
                var fechaTemp = fechaIniLiq;

                int semaforo1 = 0;
                // One period per month from the range start to the month before the end month's
                // last day, which is normally twelve or thirteen periods.
                while (fechaTemp < new DateTime(fechaFinLiq.Year, fechaFinLiq.Month, DateTime.DaysInMonth(fechaFinLiq.Year, fechaFinLiq.Month)))
                {
                    semaforo1 = semaforo1 + 1;
                    if (semaforo1 > 120) throw new ApplicationException("Posible ciclo infinito. Función: ValorPromedioModo");

                    var valorConceptoTemp = new ValorPeriodoFactor_M();

                    var filtro = valorConceptoFraccionLista.Where(x => x.Fecha.ToString("yyyyMM") == fechaTemp.ToString("yyyyMM")).ToList();
                    // The first period starts at the range start, and later ones start on the 1st
                    // of their month.
                    valorConceptoTemp.FechaIni = fechaIniLiq > new DateTime(fechaTemp.Year, fechaTemp.Month, 1) ? fechaIniLiq : new DateTime(fechaTemp.Year, fechaTemp.Month, 1);
                    valorConceptoTemp.Fecha = filtro != null && filtro.Any() ? filtro.Max(x => x.Fecha) : new DateTime(fechaTemp.Year, fechaTemp.Month, DateTime.DaysInMonth(fechaTemp.Year, fechaTemp.Month));
                    // Each period ends at the month end, or at fechaFinLiq in the final month, and
                    // this date is what decides the period's day count.
                    valorConceptoTemp.Fecha = fechaFinLiq < new DateTime(fechaTemp.Year, fechaTemp.Month, DateTime.DaysInMonth(fechaTemp.Year, fechaTemp.Month)) ? fechaFinLiq : new DateTime(fechaTemp.Year, fechaTemp.Month, DateTime.DaysInMonth(fechaTemp.Year, fechaTemp.Month));
                    // A full month counts 30 days here, so a full month's Valor equals its
                    // Valor30.
                    valorConceptoTemp.Dias = Fecha.DiferenciaDias(valorConceptoTemp.FechaIni, valorConceptoTemp.Fecha);

                    //******* Busca en el mes anterior cuando es el último mes y no hay registros
                    if (fechaTemp.AddMonths(1) > fechaFinLiq && (filtro == null || !filtro.Any()))
                        filtro = valorConceptoFraccionLista.Where(x => x.Fecha.ToString("yyyyMM") == fechaTemp.AddMonths(-1).ToString("yyyyMM")).ToList();

                    // The final month falls back to the previous month's rows when it has none. A
                    // month with no rows gets 0, which pulls the average down.
                    if (filtro != null && filtro.Any())
                    {
                        valorConceptoTemp.Valor30 = ObtenerValorModo(filtro, promedioModo);
                        // Prorates the monthly figure by days: a Valor30 of 300 over 10 days gives
                        // 100.
                        valorConceptoTemp.Valor = valorConceptoTemp.Valor30 * valorConceptoTemp.Dias / 30;
                    }
                    else
                    {
                        valorConceptoTemp.Valor30 = 0;
                        valorConceptoTemp.Valor = 0;
                    }
                    valorConceptoLista.Add(valorConceptoTemp);
                    fechaTemp = fechaTemp.AddMonths(1);
                }

                //****** Si los últimos 3 valores mensuales son iguales => promedio = ultimo mes, sino aplicar la formula para el promedio días
                var ultimoValor30 = valorConceptoLista.LastOrDefault().Valor30;
                // When the last three monthly figures are equal and positive, that figure is the
                // result; for example, 500, 500, 500 gives 500.
                if (ultimoValor30 > 0 && ultimoValor30 == valorConceptoLista[valorConceptoLista.Count() - 2].Valor30 && ultimoValor30 == valorConceptoLista[valorConceptoLista.Count() - 3].Valor30)
                    promedio = ultimoValor30;
                else
                {
                    //************ Por defecto realiza el promedio de los valores por días
                    promedioDiasRegla = Motor.LeerAliasNumero("PREECOCONF", "LIQMODTIPPRO", "2");
                    // Setting "1" averages the unprorated monthly figures of the last twelve
                    // periods. Any other setting, "2" by default, averages the day-prorated values
                    // of every period.
                    if (promedioDiasRegla == "1")
                        promedio = valorConceptoLista.Skip(Math.Max(0, valorConceptoLista.Count() - 12)).Average(x => x.Valor30);
                    else
                        promedio = valorConceptoLista.Average(x => x.Valor);
                }
            }

            //**** Log del promedio modo
            bool logReglaPreCes = PrestacionEconomicaPrc.ConfiguracionPrestacion(Motor, "REGLOG", "N") == "S";
            // Logging is switched on by the REGLOG setting "S" and records each period and the
            // result as JSON.
            if (logReglaPreCes)
            {
                const string formatoFecha = "yyyy-MM-dd";
                var valorPeriodoLog = new ValorPeriodoLog_M
                {
                    FechaIniLiq = fechaIniLiq.ToString(formatoFecha),
                    FechaFinLiq = fechaFinLiq.ToString(formatoFecha),
                    ValorPeriodoLista = valorConceptoLista.Select(x => string.Format("FI={0}, F={1}, D={2}, V30={3}, V={4}",
                    x.FechaIni.ToString(formatoFecha), x.Fecha.ToString(formatoFecha), x.Dias, x.Valor30, x.Valor)).ToList(),
                    Resultado = promedio
                };
                EscribirLog("PRECES_" + szToken, valorPeriodoLog);
            }

            _funciones.Add(szToken, promedio);
            return promedio;
        }

        /// <summary>
        /// Reduces one month's rows to a single figure by the mode code: sum, average, first, last,
        /// minimum or maximum. Any other code throws. First and last follow the order in which the
        /// query returned the rows.
        /// </summary>
        private decimal ObtenerValorModo(List<ValorPeriodoFactor_M> valorConceptoFraccionLista, int promedioModo)
        {
            switch ((EnumPELiqPromedioModo)promedioModo)
            {
                case EnumPELiqPromedioModo.MENSUAL_SUMAR: return valorConceptoFraccionLista.Sum(x => x.Valor);
                case EnumPELiqPromedioModo.MENSUAL_PROMEDIO: return valorConceptoFraccionLista.Average(x => x.Valor);
                case EnumPELiqPromedioModo.MENSUAL_PRIMERO: return valorConceptoFraccionLista.FirstOrDefault().Valor;
                case EnumPELiqPromedioModo.MENSUAL_ULTIMO: return valorConceptoFraccionLista.LastOrDefault().Valor;
                case EnumPELiqPromedioModo.MENSUAL_MINIMO: return valorConceptoFraccionLista.Min(x => x.Valor);
                case EnumPELiqPromedioModo.MENSUAL_MAXIMO: return valorConceptoFraccionLista.Max(x => x.Valor);
                default: throw new ApplicationException(String.Format("Tipo de promedio desconocido: {0}", promedioModo));
            }
        }

        /// <summary>
        /// Serializes a value to JSON, cuts it to its first 2000 characters and writes it under the
        /// given group; every exception is ignored so that logging cannot stop a calculation.
        /// </summary>
        private void EscribirLog<T>(string grupo, T valor)
        {
            try
            {
                var valorJson = Newtonsoft.Json.JsonConvert.SerializeObject(valor);
                if (valorJson.Length > 2000)
                    valorJson = valorJson.Substring(0, 2000);

                _bdLiquidacionFactorDetalle.EscribirLog(grupo, valorJson);
            }
            catch { }
        }

        /// <summary>
        /// Sum of the request's factors from the database, cached for the run, so later calls in
        /// the same run get the first result even if the data changed in between.
        /// </summary>
        private decimal SumaFactores()
        {
            string szToken = string.Format("SumaFactores()");
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerSumaFactores(_codPrestacionEconomica);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Sum of the request's discounts, cached for the run on the same terms as SumaFactores.
        /// </summary>
        private decimal SumaDescuentos()
        {
            string szToken = string.Format("SumaDescuentos()");
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerSumaDescuentos(_codPrestacionEconomica);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Discount sum for one discount type code, cached per code.
        /// </summary>
        private decimal SumaDescuentosXTipoDescuento(decimal codTipoDescuento)
        {
            string szToken = string.Format("SumaDescuentosXTipoDescuento({0})", codTipoDescuento);
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerSumaDescuentosXTipoDescuento(_codPrestacionEconomica, codTipoDescuento);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Discount sum for one value-type text, cached per text; string arguments arrive
        /// upper-case from DoEvaluate.
        /// </summary>
        private decimal SumaDescuentosXTipoValor(string tipoValor)
        {
            string szToken = "SumaDescuentosXTipoValor(" + tipoValor + ")";
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerSumaDescuentosXTipoValor(_codPrestacionEconomica, tipoValor);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Value of a configured variable for the staffing scheme of the detail record as of
        /// _fechaFinLiq, cached per variable code.
        /// </summary>
        private decimal VariableValor(string codVariable)
        {
            string szToken = "VariableValor(" + codVariable + ")";
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ObtenerVariableValor(codVariable, (decimal)ObtenerPropiedadVinculacionDet("CODESQUEMA"), _fechaFinLiq);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Codes are matched case-sensitively, but formula literals are already upper-case, so "y"
        /// in a formula works.
        /// </summary>
        private decimal FechaFormato(DateTime fecha, string formato)
        {
            switch (formato)
            {
                case "Y":
                    return Convert.ToDecimal(fecha.ToString("yyyy"));

                case "M":
                    return Convert.ToDecimal(fecha.ToString("MM"));

                case "D":
                    return Convert.ToDecimal(fecha.ToString("dd"));
                default:
                    throw new ApplicationException("Función FechaFormato: Formato no soportado");
            }
        }

        /// <summary>
        /// Exposes only the average from ObtenerBasicoPromedio over the liquidation range, cached
        /// for the run.
        /// </summary>
        private decimal BasicoPromedio()
        {
            string szToken = "BasicoPromedio()";
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                Tuple<decimal, IEnumerable<LiqVinculacionDet>> basicoPromedioResultado = ObtenerBasicoPromedio(_codPrestacionEconomica, _fechaIniLiq, _fechaFinLiq);

                m1 = basicoPromedioResultado.Item1;
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Average base salary ending at fechaFin. When the simple average of the intervals
        /// touching the last three months equals the latest interval's salary, that salary is
        /// returned. Otherwise it returns a day-weighted average over twelve months. The second
        /// tuple item holds the intervals that were used.
        /// </summary>
        public Tuple<decimal, IEnumerable<LiqVinculacionDet>> ObtenerBasicoPromedio(decimal codPrestacionEconomica, DateTime fechaIni, DateTime fechaFin)
        {
            decimal basicoPromedio = 0;
            IEnumerable<LiqVinculacionDet> liqVinculacionDetResultado;

            // Outside a run, the intervals are loaded from the history with the given dates.
            // Inside a run, the list from Calcular is reused as it is.
            if (_liqVinculacionDetLista == null || !_liqVinculacionDetLista.Any())
            {
                //**** cargar intervalos de planta para obtener el ultimo básico
                var historiaLaboralLista = _prestacionEconomicaPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);

                if (historiaLaboralLista == null || !historiaLaboralLista.Any(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI.Value <= fechaFin &&
                    (!x.FECHAFIN.HasValue || x.FECHAFIN.GetValueOrDefault() >= fechaIni)))
                    throw new ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " + fechaIni.ToShortDateString() + " al " + fechaFin.ToShortDateString());

                historiaLaboralLista = historiaLaboralLista
                    .Where(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI.Value <= fechaFin &&
                    (!x.FECHAFIN.HasValue || x.FECHAFIN.GetValueOrDefault() >= fechaIni))
                    .OrderBy(x => x.FECHAINI.Value).ToList();

                _liqVinculacionDetLista = historiaLaboralLista.Select(x => new LiqVinculacionDet
                {
                    FECHAINI = x.FECHAINI.Value,
                    FECHAFIN = x.FECHAFIN.GetValueOrDefault(fechaFin),
                    BASICO = x.BASICO.GetValueOrDefault(),
                    BASICOENCARGO = x.BASICOENCARGO
                }).ToList();
            }

            // For a fechaFin on day 30 of a month, three months back plus one day gives day 31 of
            // the month three before, or the nearest valid day.
            DateTime fechaIni90Dias = fechaFin.AddMonths(-3).AddDays(1);
            liqVinculacionDetResultado = _liqVinculacionDetLista.Where(x => x.FECHAINI <= fechaFin && x.FECHAFIN >= fechaIni90Dias);

            if (liqVinculacionDetResultado == null || !liqVinculacionDetResultado.Any())
                throw new ApplicationException("No se encontró información de los ultimos 3 meses");

            // The latest salary comes from the whole list, not just the three-month window.
            decimal ultimoBASICO = _liqVinculacionDetLista.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;
            // The average is not weighted by days: intervals of 1000 and 1200 average 1100,
            // whatever their lengths.
            basicoPromedio = liqVinculacionDetResultado.Average(x => x.BASICO);

            if (basicoPromedio == ultimoBASICO)
                basicoPromedio = ultimoBASICO;
            else
            {
                //Intervalos de planta del año 
                DateTime fechaIni360Dias = fechaFin.AddMonths(-12).AddDays(1);
                // Intervals that overlap the twelve months ending at fechaFin; they are clipped to
                // those bounds below.
                IEnumerable<LiqVinculacionDet> planta360 = _liqVinculacionDetLista.Where(x => x.FECHAINI <= fechaFin && x.FECHAFIN >= fechaIni360Dias);

                if (planta360 == null || !planta360.Any())
                    throw new ApplicationException("No se encontró información de los ultimos 12 meses");

                //Se forma una lista con los intervalos, los básicos y los dias del año dentro del intervalo
                var intervaloBasico = planta360.Select(x => new
                {
                    FECHAINI = x.FECHAINI < fechaIni360Dias ? fechaIni360Dias : x.FECHAINI,
                    FECHAFIN = x.FECHAFIN > fechaFin ? fechaFin : x.FECHAFIN,
                    BASICO = x.BASICO
                });

                // Weighted by base-30 days: 180 days at 1000 and 180 at 1200 sum to 6000 + 7200 =
                // 13200, and 30 × 13200 / 360 = 1100.
                basicoPromedio = 0;
                //se realiza la diferencia en dias del intervalo y se multiplica por el basico para obtener el valor por el número de días
                //luego se divide entre 30 para tener un mes de 30 dias y no afectar el básico promedio. Luego se cuentan los días.
                //Al final del ciclo se divide el básico (30días * básico) entre los días para que d el valor proporcional promedio
                int certificacion;
                int dias = 0;

                foreach (var item in intervaloBasico)
                {
                    certificacion = Fecha.DiferenciaDias(item.FECHAINI, item.FECHAFIN);
                    basicoPromedio = basicoPromedio + (certificacion * item.BASICO / 30);
                    dias = dias + certificacion;
                }

                // Intervals with no counted days give 0 instead of a division by zero.
                if (dias != 0) basicoPromedio = (30 * basicoPromedio / dias);
                else basicoPromedio = 0;

                liqVinculacionDetResultado = planta360;
            }

            return new Tuple<decimal, IEnumerable<LiqVinculacionDet>>(basicoPromedio, liqVinculacionDetResultado);
        }

        /// <summary>
        /// The concept's value on its latest date within the liquidation range, or 0 when there is
        /// none; cached per concept.
        /// </summary>
        private decimal UltimoValor(string codConcepto)
        {
            string szToken = "UltimoValor(" + codConcepto + ")";
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                //Valor de lo ultima liquidacion non cesantia
                DateTime? s1 = _bdLiquidacionFactorDetalle.UltimaFecha(_codEmpleado, codConcepto, _fechaIniLiq, _fechaFinLiq, "H");
                if (s1.HasValue)
                    m1 = _bdLiquidacionFactorDetalle.ValorFecha(_codEmpleado, codConcepto, "H", s1.Value);
                else
                    m1 = 0;
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Same lookup as the one-argument form, over explicit dates and without caching.
        /// </summary>
        private decimal UltimoValor(string codConcepto, DateTime fechaIni, DateTime fechaFin)
        {
            decimal valor = 0;

            DateTime? s1 = _bdLiquidacionFactorDetalle.UltimaFecha(_codEmpleado, codConcepto, fechaIni, fechaFin, "H");

            if (s1.HasValue)
                valor = _bdLiquidacionFactorDetalle.ValorFecha(_codEmpleado, codConcepto, "H", s1.Value);

            return valor;
        }

        /// <summary>
        /// Total of the employee's cesantías payments from CargarPagosCesantias2, with 0 when
        /// nothing is returned; cached for the run.
        /// </summary>
        private decimal CesantiasAnualizadas()
        {
            string szToken = "CesantiasAnualizadas()";
            decimal valorTotalCesantias;
            if (_funciones.ContainsKey(szToken))
                valorTotalCesantias = (decimal)_funciones[szToken];
            else
            {
                var pagosCesantias = _prestacionEconomicaPrc.CargarPagosCesantias2(_prestacionEconomica.CODEMPLEADO);
                valorTotalCesantias = pagosCesantias?.TotalCesantias ?? 0;
                _funciones.Add(szToken, valorTotalCesantias);
            }
            return valorTotalCesantias;
        }

        /// <summary>
        /// Sum of the VALOR of the employee's earlier anticipos, with null amounts counted as 0;
        /// cached for the run.
        /// </summary>
        private decimal Anticipos()
        {
            string szToken = "Anticipos()";
            decimal valorTotalAnticipos;
            if (_funciones.ContainsKey(szToken))
                valorTotalAnticipos = (decimal)_funciones[szToken];
            else
            {
                var anticiposLista = _prestacionEconomicaPrc.CargarAnticipos2(_prestacionEconomica.CODEMPLEADO, _codPrestacionEconomica);
                valorTotalAnticipos = anticiposLista != null ? anticiposLista.Sum(x => x.PrestacionEconomica_MPE.VALOR.GetValueOrDefault()) : 0;
                _funciones.Add(szToken, valorTotalAnticipos);
            }
            return valorTotalAnticipos;
        }

        /// <summary>
        /// VALOR of the first periodic novelty linked to the given factor, or 0 when there is none
        /// or the list is null; cached per factor.
        /// </summary>
        private decimal NovedadGalbedex(string codFactor)
        {
            string szToken = "NovedadGalbedex(" + codFactor + ")";
            decimal m1 = 0;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                var novPeriodica = _novPeriodicaLista?.FirstOrDefault(x => x.NovPeriodica.CODFACTOR == codFactor);
                if (novPeriodica != null)
                    m1 = novPeriodica.NovPeriodica.VALOR.GetValueOrDefault();

                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// The zero-argument formula function uses the factor currently being evaluated.
        /// </summary>
        private decimal NovedadGalbedex()
        {
            return NovedadGalbedex(_codFactor);
        }

        /// <summary>
        /// FNA balance of the request for _periodoCalculoFNA, with 0 when it is null; cached for
        /// the run.
        /// </summary>
        private decimal CesantiasFNA()
        {
            string szToken = "CesantiasFNA()";
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _prestacionEconomicaPrc.SaldoFNA(_prestacionEconomica.CODPRESTACIONECONOMICA, _periodoCalculoFNA, true).GetValueOrDefault();
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Value of an element in a value group as of the given date, cached per group, element and
        /// date.
        /// </summary>
        private decimal ValorGrupo(string grupo, string elemento, DateTime fecha)
        {
            string szToken = string.Format("ValorGrupo({0}, {1}, {2:yyyyMMdd})", grupo, elemento, fecha);
            decimal m1;
            if (_funciones.ContainsKey(szToken))
                m1 = (decimal)_funciones[szToken];
            else
            {
                m1 = _bdLiquidacionFactorDetalle.ValorGrupo(grupo, elemento, fecha);
                _funciones.Add(szToken, m1);
            }
            return m1;
        }

        /// <summary>
        /// Calcular la fecha que es retrocede la cantidad dada en una unidad especificada.
        /// </summary>
        /// <param name="fecha">Fecha.</param>
        /// <param name="unidad">"D":día, "M":Mes, "A":Año.</param>
        /// <param name="cantidad">Cantidad de tiempo.</param>
        /// <returns></returns>
        public DateTime FechaAtras(DateTime fecha, string unidad, int cantidad)
        {
            // The quantity must be positive and the unit must be exactly "A", "M" or "D"; formula
            // literals arrive upper-case, so lower-case units still work.
            if (cantidad <= 0)
                throw new ApplicationException("Función FechaAtras: la cantidad de tiempo debe ser mayor a cero");

            if (unidad != "A" && unidad != "M" && unidad != "D")
                throw new ApplicationException("Función FechaAtras: la unidad de tiempo debe ser A (años), M (meses) o D (días)");

            switch (unidad)
            {
                case "A":
                    // Going back in years or months then adds one day, so the result starts a span
                    // that ends on the given date: one month back from day 20 gives day 21 of the
                    // month before.
                    return fecha.AddYears(cantidad * -1).AddDays(1);
                case "M":
                    return fecha.AddMonths(cantidad * -1).AddDays(1);
                case "D":
                    // Going back in days subtracts without the extra day.
                    return fecha.AddDays(cantidad * -1);
            }

            return fecha;
        }

        /// <summary>
        /// Finds the entity's active connection, opens a separate Motor on it with the current
        /// user, and returns every detail record and additional record of the employee from that
        /// database.
        /// </summary>
        private Tuple<List<VinculacionDet_MPP>, List<VinculacionDetOtros>> CargarVinculacionDetalle(decimal codEntidad, decimal codEmpleado)
        {
            //recuperando los datos de conexión de la entidad
            Conexion_MH conexionMH;
            using (var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                var entidadLista = procesoPrestacionPrc.CargarEntidades();
                var conexionLista = procesoPrestacionPrc.CargarConexiones();

                // Both a missing entity and the lack of an active connection for it stop the run
                // with a message.
                var entidad = entidadLista.FirstOrDefault(x => x.CODENTIDAD == codEntidad);

                if (entidad == null)
                    throw new ApplicationException(string.Format("No fue posible encontrar la entidad con código {0}", codEntidad));

                conexionMH = conexionLista.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION && x.ACTIVA == "S");

                if (conexionMH == null)
                    throw new ApplicationException(@"No fue posible encontrar la conexion con código " + entidad.CODCONEXION);
            }

            string usuarioBD = conexionMH.USUARIOBD;
            // The stored password is passed through SeguridadBD.Desencriptar before the connection
            // certificate is built.
            string claveBD = SeguridadBD.Desencriptar(conexionMH.CLAVEBD, "ENCRYPTION_KEY_PLACEHOLDER");
            string cadenaConexion = conexionMH.CADENACONEXION;
            int tipoBD = Convert.ToInt32(conexionMH.TIPOBD);
            int proveedorBD = Convert.ToInt32(conexionMH.PROVEEDORBD);
            Certificado certificado = new Certificado(usuarioBD, claveBD, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, conexionMH.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
            Motor motor = new Motor(certificado);
            // The new connection acts as the user of the current Motor.
            motor.Certificado.Usuario = Motor.Certificado.Usuario;

            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(motor))
            using (LiquidacionFactorDetalleBD liquidacionFactorBD = new LiquidacionFactorDetalleBD(motor))
            {
                var vinculacionDetLista = vinculacionDetBD.SeleccionarModeloPorCodEmpleado(codEmpleado);
                var vinculacionDetOtrosLista = liquidacionFactorBD.CargarVinculacionDetOtros(codEmpleado);
                return new Tuple<List<VinculacionDet_MPP>, List<VinculacionDetOtros>>(vinculacionDetLista, vinculacionDetOtrosLista);
            }
        }

        /// <summary>
        /// Selects the detail record with the given vinculación number and detail. Only a missing
        /// main record raises an error; the additional record is looked up the same way.
        /// </summary>
        private void CargarVinculacionDetalle(decimal codEntidad, decimal codEmpleado, decimal numVinculacion, decimal vinculacionDet)
        {
            var vinculacionDetResultado = CargarVinculacionDetalle(codEntidad, codEmpleado);

            _vinculacionDet = vinculacionDetResultado.Item1.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.VINCULACIONDET == vinculacionDet);
            _vinculacionDetOtros = vinculacionDetResultado.Item2.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.VINCULACIONDET == vinculacionDet);

            if (_vinculacionDet == null)
                throw new ApplicationException(string.Format("No fue posible encontrar el registro de planta del docente {0} con número de vinculación {1}, detalle {2}", codEmpleado, numVinculacion, vinculacionDet));
        }

        /// <summary>
        /// Selects the first record of TIPOREG 1 or 2 whose start date equals the interval start
        /// exactly.
        /// </summary>
        private void CargarVinculacionDetalle(decimal codEntidad, decimal codEmpleado, DateTime fechaIni)
        {
            var vinculacionDetResultado = CargarVinculacionDetalle(codEntidad, codEmpleado);

            _vinculacionDet = vinculacionDetResultado.Item1.FirstOrDefault(x => x.FECHAINI.HasValue &&
            (x.TIPOREG == 1 || x.TIPOREG == 2) && x.FECHAINI == fechaIni);
            _vinculacionDetOtros = vinculacionDetResultado.Item2.FirstOrDefault(x => x.FECHAINI.HasValue &&
            (x.TIPOREG == 1 || x.TIPOREG == 2) && x.FECHAINI == fechaIni);

            if (_vinculacionDet == null)
                throw new ApplicationException(string.Format("No fue posible encontrar el registro de planta del docente {0} con fecha inicial {1}", codEmpleado, fechaIni.ToShortDateString()));
        }

        /// <summary>
        /// Reads a property by exact, case-sensitive name from the detail record and falls back to
        /// the additional record when the main record has no such property. A null value is
        /// replaced by a type default.
        /// </summary>
        private object ObtenerPropiedadVinculacionDet(string propiedad)
        {
            Type type = _vinculacionDet.GetType();
            System.Reflection.PropertyInfo propiedadInfo = type.GetProperty(propiedad);
            if (propiedadInfo != null)
            {
                object valor = propiedadInfo.GetValue(_vinculacionDet);
                if (valor == null) return ValorDefectoPropiedad(propiedadInfo);
                else return valor;
            }
            else
                return ObtenerPropiedadVinculacionDetOtros(propiedad);
        }

        /// <summary>
        /// Same lookup on the additional record; a name found on neither record throws.
        /// </summary>
        private object ObtenerPropiedadVinculacionDetOtros(string propiedad)
        {
            Type type = _vinculacionDetOtros.GetType();
            System.Reflection.PropertyInfo propiedadInfo = type.GetProperty(propiedad);
            if (propiedadInfo != null)
            {
                object valor = propiedadInfo.GetValue(_vinculacionDetOtros);
                if (valor == null) return ValorDefectoPropiedad(propiedadInfo);
                else return valor;
            }
            else
                throw new ApplicationException("No existe una columna de nombre " + propiedad + ".");
        }

        /// <summary>
        /// Picks a default by the type's full name, so nullable types count too: decimals give 0,
        /// DateTime gives a fixed early date and strings give empty text. Any other type throws.
        /// </summary>
        private static object ValorDefectoPropiedad(System.Reflection.PropertyInfo propiedad)
        {
            if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("DECIMAL"))
                return 0m;
            else if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("DATETIME"))
                return new DateTime(1900, 1, 1);
            else if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("STRING"))
                return string.Empty;
            else
                throw new ApplicationException("No se puede identificar el valor por defecto de la propiedad " + propiedad.Name + ".");
        }

        /// <summary>
        /// Value of the factor configured under setting 6153 minus the FNA balance, with a floor of
        /// 0: 1000 against 300 gives 700, and 200 against 300 gives 0. That factor must sort
        /// earlier so it holds its value.
        /// </summary>
        private decimal CesantiasGALBEDEXAplicadas()
        {
            string szToken = "CesantiasGALBEDEXAplicadas()";
            decimal saldoAplicar;
            if (_funciones.ContainsKey(szToken))
                saldoAplicar = (decimal)_funciones[szToken];
            else
            {
                var codFactorPrestacion = Motor.LeerConfiguracion(6153, "");

                if (string.IsNullOrWhiteSpace(codFactorPrestacion))
                    throw new ApplicationException("No se ha configurado el factor que refleja el valor de la prestación. Consulte con su proveedor");

                if (!EsFormulaCalculada(codFactorPrestacion))
                    throw new ApplicationException("El factor que refleja el valor de la prestación no se ha calculado.");

                var valorPrestacion = ObtenerFormulaValor(codFactorPrestacion);

                if (valorPrestacion > 0)
                {
                    var valorFna = _prestacionEconomicaPrc.SaldoFNA(_prestacionEconomica.CODPRESTACIONECONOMICA, _periodoCalculoFNA, true).GetValueOrDefault();
                    decimal valorPrestacionCalculado = valorPrestacion > valorFna ? valorPrestacion - valorFna : 0;
                    saldoAplicar = valorPrestacionCalculado;
                }
                else
                    saldoAplicar = 0;

                _funciones.Add(szToken, saldoAplicar);
            }
            return saldoAplicar;
        }

        /// <summary>
        /// Releases the helpers created in the constructor only when disposing, then clears both
        /// references in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bdLiquidacionFactorDetalle.Dispose();
                _prestacionEconomicaPrc.Dispose();
            }

            _bdLiquidacionFactorDetalle = null;
            _prestacionEconomicaPrc = null;

            base.Dispose(disposing);
        }
    }
}
