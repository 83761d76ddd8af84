/*
 * Supplies the fallo, manual-factor and OT parts of a benefit liquidation, working on state shared
 * through the instance fields. CargarSimbolosFallo fills the _simbolos table with dates and
 * attaches interest-rate data. The Prestacion* helpers and DiferenciaDiasH memoise results in
 * _funciones, keyed by a signature string. GuardarFactorManual validates and stores manual
 * factors, and ProcesarFactorManual combines a stored factor with an evaluated formula. ObtenerOT
 * classifies the current OT benefit, sets the _esOT* flags and loads its referenced record. The
 * reflection readers resolve column names against whichever record those flags selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using Newtonsoft.Json.Linq;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using PrestacionFactorManualItem_M = EvbeLio.PE.Modelo.PrestacionFactorManualItem_M;
using PrestacionFactorManual_MPE = EvbeLio.PE.Modelo.PrestacionFactorManual_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using Log_M = FendaNo.Modelo.PE.TO.Log_M_TO;
using Fallo_M = EvbeLio.PE.Modelo.Fallo_M;
using TasaBancaria_MPE = EvbeLio.PE.Modelo.TasaBancaria_MPE;
using TasaDTF_MPE = EvbeLio.PE.Modelo.TasaDTF_MPE;
using TablaAjusteDet_MPE = EvbeLio.PE.Modelo.TablaAjusteDet_MPE;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        private const char PREFIJO_SYMBOL = '~';
        private const char PREFIJO_FUNCION = '@';
        private const char PREFIJO_CADENA = '^';
        private const char UNARY_NEG = ':';
        private const string UNARY_NEG_STR = ":";

        private string _codFactor = null;
        private decimal _metodoRedondeo;
        private decimal _decRedondeo;
        private decimal _codEmpleado;
        private decimal _codPrestacion;
        /// <summary>
        /// Set by ObtenerOT from the OT type's CODHOMOLOGO, or 0 when that column is null.
        /// </summary>
        private decimal _codTipoPresOTHom;
        /// <summary>
        /// For CES OT benefits, ObtenerOT sets this from the parent type: 4 gives 3, 5 gives 4 and
        /// 6 gives 5. Any other parent leaves the previous value in place.
        /// </summary>
        private decimal _codTipoPrestacionLiq;
        private decimal? _codTercero;
        private decimal? _codPrestacionRef;

        /// <summary>
        /// Maps symbol names to values. Entries are added with Hashtable.Add, which throws
        /// ArgumentException on a key that is already present, so each symbol set may be loaded
        /// only once per table.
        /// </summary>
        private Hashtable _simbolos;
        /// <summary>
        /// Memo cache of computed decimals keyed by a call signature string, such as
        /// "IndiceInicial(20200315)". Each distinct signature is fetched from the database at most
        /// once per instance.
        /// </summary>
        private Hashtable _funciones;

        private Prestacion_MPE _prestacion;
        private PrestacionInfo_MPE _prestacionInfo;
        private PrestacionPension_MPE _prestacionPension;
        private PrestacionPension_MPE _auxilioPensionAsociada;

        private PrestacionOT_VPE _prestacionOT;
        private PrestacionOTPen_MPE _prestacionOTPen;
        private PrestacionOTAux_MPE _prestacionOTAux;
        private PrestacionOTCes_MPE _prestacionOTCes;
        private PrestacionOTPensionado_M _prestacionPensionadoFallo;

        private Auxilio_MPE _auxilio;
        private AuxilioSolicitanteExterno_MPE _auxilioSolicitanteExterno;

        private Fallo_M _fallo;

        // Se utiliza para el calculo de cesantias y auxilios cesantias
        private bool _esPension;
        private bool _esAuxilio;

        // Se utiliza para el calculo de otras prestaciones
        private bool _esOT;
        /// <summary>
        /// These three flags are set together in ObtenerOT from the OT type code. Configuration
        /// 6425 decides whether a PEN type raises _esOTPen (not "S") or _esOTFalloPen ("S"), so the
        /// two are never both true.
        /// </summary>
        private bool _esOTPen;
        private bool _esOTCes;
        private bool _esOTAux;
        private bool _esFallo;
        private bool _esOTFalloPen;

        private DateTime _fechaFinLiquidacion;
        private DateTime? _fechaRetiro;

        private List<PrestacionFormula_MPE> _formulaLista;
        private List<PrestacionFactorManual_MPE> _prestacionfactorManualLista;
        private PrestacionFormula_MPE _formula;
        private Dictionary<string, int> _conceptosRedondear;
        private List<string> _conceptosAfectadosPorFondosPrivados;
        private int _divisorIPC = 1;

        // Log
        private Log_M _log;
        private MemoryStream _ms;
        private StreamWriter _sw;

        // Para el nuevo calculo de vínculación
        private VinculacionDet_MPP _vinculacionDet;

        // Para recortar el periodo del calculo de cesantias
        private bool _puedeUsarFuncionesCes;
        PrestacionEconomicaPrc _prestacionEconomicaPrc;
        LiquidacionFactorDetalleBD _bdLiquidacionFactorDetalle;

        // Variables Para CESANTIA.RETROACTIVO
        // Variables que especificar los factores para el calculo de cesantia
        private PrestacionEconomica_MPE _prestacionEconomicaCes;
        private LiquidacionFactor_MPE _liquidacionFactorCes;
        private DateTime? _fechaIniLiqCes;
        private DateTime? _fechaFinLiqCes;
        private List<LiqVinculacionDet> _liqVinculacionDetListaCes;
        private List<NovPeriodica_MFM> _novPeriodicaLista;
        private decimal _tiempoServicioCes;
        private LiquidacionPrestacionProcesoBD _liquidacionPrestacionProcesoBD;

        #region Propiedades Fallo
        /// <summary>
        /// Both branches add the same key names. If _esFallo and _esOTFalloPen were both true, the
        /// second Add of FECHAEJECUTORIA would throw. The OT-pension branch adds no FECHAPAGO,
        /// FECHAINISANCIONMORAJUEZ or FECHAINISANCIONMORAFOMAG symbols.
        /// </summary>
        private void CargarSimbolosFallo()
        {
            if (_esFallo)
            {
                // CODPRESTACIONREF must have a value here, because .Value on a null Nullable
                // throws InvalidOperationException before any symbol is added.
                var prestacionCesanRef = _liquidacionPrestacionProcesoBD.ObtenerCesantia(_fallo.PrestacionFallo.CODPRESTACIONREF.Value);

                _simbolos.Add("FECHAEJECUTORIA", _fallo.PrestacionFallo.FECHAEJECUTORIA);
                _simbolos.Add("FECHAADMISION", _fallo.PrestacionFallo.FECHAADMISION);
                // A fixed calendar date, not read from the record, so it is identical for every
                // fallo.
                _simbolos.Add("FECHAENTRADAVIGENCIA", new DateTime(2012, 7, 2));
                _simbolos.Add("FECHASOLICITUDCUMPLIMIENTO", _fallo.PrestacionFallo.FECHASOLICITUDCUMPLIMIENTO);
                _simbolos.Add("FECHAPAGOINTERESES", _fallo.PrestacionFallo.FECHAPAGOLIMINTERES);
                _simbolos.Add("FECHAINISANCIONMORAJUEZ", _fallo.PrestacionFallo.FECHAINISANCIONMORAJUEZ);
                _simbolos.Add("FECHAINISANCIONMORAFOMAG", _fallo.PrestacionFallo.FECHAINISANCIONMORAFOMAG);
                _simbolos.Add("FECHAPAGO", prestacionCesanRef.FECHAPAGO);

                // Interest data is loaded after the symbols, so a missing rate table aborts the
                // load with the fallo symbols already added to _simbolos.
                _fallo.CalculoIntereses = ObtenerCalculoIntereses();
            }

            if (_esOTFalloPen)
            {
                _simbolos.Add("FECHAEJECUTORIA", _prestacionPensionadoFallo.prestacionOTPensionado.FECHAEJECUTORIA);
                _simbolos.Add("FECHAADMISION", _prestacionPensionadoFallo.prestacionOTPensionado.FECHAADMISION);
                _simbolos.Add("FECHAENTRADAVIGENCIA", new DateTime(2012, 7, 2));
                _simbolos.Add("FECHASOLICITUDCUMPLIMIENTO", _prestacionPensionadoFallo.prestacionOTPensionado.FECHASOLICITUDCUMPLIMIENTO);
                _simbolos.Add("FECHAPAGOINTERESES", _prestacionPensionadoFallo.prestacionOTPensionado.FECHAPAGOLIMINTERES);
                _prestacionPensionadoFallo.CalculoIntereses = ObtenerCalculoIntereses();
            }
        }
        /// <summary>
        /// Each of the three lists is required. A null result throws ApplicationException through
        /// the throw expression, while an empty list is accepted and passed on unchanged.
        /// </summary>
        private CalculoIntereses ObtenerCalculoIntereses()
        {
            List<TasaBancaria_MPE> tasasBancarias = _liquidacionPrestacionProcesoBD.SeleccionarTasaBancariaLista() ??
                                                    throw new ApplicationException("No se encontró información de tasa bancaria");

            List<TasaDTF_MPE> tasasDTF = _liquidacionPrestacionProcesoBD.SeleccionarTasaDTFLista() ??
                                         throw new ApplicationException("No se encontró información de tasa DTF");

            var prestacionInteres = _liquidacionPrestacionProcesoBD.SeleccionarSentenciaInteresLista() ??
                                    throw new ApplicationException("No se encontró información de la configuración para calcular intereses");

            return new CalculoIntereses
            {
                TasaBancariaLista = tasasBancarias,
                TasaDTFLista = tasasDTF,
                PrestacionInteresLista = prestacionInteres
            };
        }
        /// <summary>
        /// tipo defaults to "SM", which reads the PrestacionFallo record. "PEN" reads the OT
        /// pensionado record, and any other tag throws.
        /// </summary>
        private dynamic ObtenerPropiedadFallo(string columna, string tipo = "SM")
        {
            switch (tipo)
            {
                case "SM":
                    return ObtenerPropiedadSM(columna);                    
                case "PEN":
                    return ObtenerPropiedadPEN(columna);
                default:
                    throw new ApplicationException("Tipo de propiedad no soportado");
            }
        }
        /// <summary>
        /// Looks up the public property by its exact name, since GetProperty is case-sensitive by
        /// default. It returns the boxed value, so a nullable column that holds null comes back as
        /// null.
        /// </summary>
        private dynamic ObtenerPropiedadPEN(string columna)
        {
            var propiedad = _prestacionPensionadoFallo.prestacionOTPensionado.GetType().GetProperty(columna);
            if (propiedad == null)
                throw new ApplicationException($"No existe una columna de nombre {columna} de la tabla PRESTACIONOTPENSIONADO.");

            return propiedad.GetValue(_prestacionPensionadoFallo.prestacionOTPensionado);
        }
        /// <summary>
        /// Same reflection lookup as ObtenerPropiedadPEN, but against _fallo.PrestacionFallo. An
        /// unknown name throws rather than returning null.
        /// </summary>
        private dynamic ObtenerPropiedadSM(string columna)
        {            
            var propiedad = _fallo.PrestacionFallo.GetType().GetProperty(columna);
            if (propiedad == null)
                throw new ApplicationException($"No existe una columna de nombre {columna} de la tabla PRESTACIONFALLO_TPE.");

            return propiedad.GetValue(_fallo.PrestacionFallo);
        }
        /// <summary>
        /// The key embeds the date as yyyyMMdd, so 15 March 2020 is cached under
        /// "IndiceInicial(20200315)" and each date is queried once. When no adjustment row exists,
        /// 0 is returned and cached, so later calls for that date also give 0 without a new query.
        /// </summary>
        private decimal PrestacionIndiceInicial(DateTime fecha)
        {
            string signature = string.Format("IndiceInicial({0:yyyyMMdd})", fecha);
            decimal indiceInicial = 0;

            if (_funciones.ContainsKey(signature))
                indiceInicial = (decimal)_funciones[signature];
            else
            {
                using (FalloBD falloBD = new FalloBD(Motor))
                {
                    TablaAjusteDet_MPE tablaAjusteDet = falloBD.SeleccionarTablaAjusteDet(fecha);
                    if (tablaAjusteDet != null)
                        indiceInicial = tablaAjusteDet.FACTOR;

                    _funciones.Add(signature, indiceInicial);
                }
            }

            return indiceInicial;
        }
        /// <summary>
        /// The cache key carries no date. The factor found for the first date passed is returned
        /// for every later call in the same instance, whatever fecha is given. As with the initial
        /// index, a missing row yields and caches 0.
        /// </summary>
        private decimal PrestacionIndiceFinal(DateTime fecha)
        {
            string signature = "IndiceFinal()";
            decimal indiceInicial = 0;

            if (_funciones.ContainsKey(signature))
                indiceInicial = (decimal)_funciones[signature];
            else
            {
                using (FalloBD falloBD = new FalloBD(Motor))
                {
                    TablaAjusteDet_MPE tablaAjusteDet = falloBD.SeleccionarTablaAjusteDet(fecha);
                    if (tablaAjusteDet != null)
                        indiceInicial = tablaAjusteDet.FACTOR;

                    _funciones.Add(signature, indiceInicial);
                }
            }

            return indiceInicial;
        }
        /// <summary>
        /// Calls PrestacionCalcularIntereses and returns the largest INTERESACUMULADO among rows of
        /// rate type 1. It returns 0 when the list is null, empty or has no such rows.
        /// </summary>
        private decimal PrestacionInteresAcumuladoDTF(string codConceptoCaso, string codConceptoValor)
        {
            decimal interesAcumulado = 0;

            List<InteresesLiquidacion_MCL> liquidacionIntereses = PrestacionCalcularIntereses(codConceptoCaso, codConceptoValor);

            if (liquidacionIntereses != null && liquidacionIntereses.Any())
            {
                var lst = liquidacionIntereses.Where(x => x.CODTIPOTASA == 1);

                if (lst != null && lst.Count() > 0)
                    interesAcumulado = lst.Max(x => x.INTERESACUMULADO);
            }

            return interesAcumulado;
        }
        /// <summary>
        /// Same pattern restricted to rate type 4. It returns 0 when no row of that type is
        /// produced.
        /// </summary>
        private decimal PrestacionInteresAcumuladoCorriente6Meses(string codConceptoCaso, string codConceptoValor)
        {
            decimal interesAcumulado = 0;

            List<InteresesLiquidacion_MCL> liquidacionIntereses = PrestacionCalcularIntereses(codConceptoCaso, codConceptoValor);

            if (liquidacionIntereses != null && liquidacionIntereses.Any())
            {
                var lst = liquidacionIntereses.Where(x => x.CODTIPOTASA == 4);

                if (lst != null && lst.Count() > 0)
                    interesAcumulado = lst.Max(x => x.INTERESACUMULADO);
            }

            return interesAcumulado;
        }
        /// <summary>
        /// Same pattern restricted to rate type 5. Each call recomputes the full interest list,
        /// because nothing here caches it.
        /// </summary>
        private decimal PrestacionInteresAcumuladoCorriente(string codConceptoCaso, string codConceptoValor)
        {
            decimal interesAcumulado = 0;

            List<InteresesLiquidacion_MCL> liquidacionIntereses = PrestacionCalcularIntereses(codConceptoCaso, codConceptoValor);

            if (liquidacionIntereses != null && liquidacionIntereses.Any())
            {
                var lst = liquidacionIntereses.Where(x => x.CODTIPOTASA == 5);

                if (lst != null && lst.Count() > 0)
                    interesAcumulado = lst.Max(x => x.INTERESACUMULADO);
            }

            return interesAcumulado;
        }
        /// <summary>
        /// Filters on rate type 1, the same code PrestacionInteresAcumuladoDTF uses, and takes the
        /// maximum INTERESACUMULADO.
        /// </summary>
        private decimal PrestacionInteresAcumulado_1_5(string codConceptoCaso, string codConceptoValor)
        {
            decimal interesAcumulado = 0;

            List<InteresesLiquidacion_MCL> liquidacionIntereses = PrestacionCalcularIntereses(codConceptoCaso, codConceptoValor);

            if (liquidacionIntereses != null && liquidacionIntereses.Any())
            {
                var lst = liquidacionIntereses.Where(x => x.CODTIPOTASA == 1);

                if (lst != null && lst.Count() > 0)
                    interesAcumulado = lst.Max(x => x.INTERESACUMULADO);
            }

            return interesAcumulado;
        }
        #endregion

        #region Factor Manual
        /// <summary>
        /// Each code is cut at its first space or '(', so an input such as "F01 (Descripción)" is
        /// stored and checked as "F01". All checks run before the insert, so any failure throws
        /// ApplicationException and nothing is written.
        /// </summary>
        public void GuardarFactorManual(PrestacionFactorManual_MPE prestacionFactor)
        {
            var codfactor = prestacionFactor?.CODFACTOR?.Split(' ', '(')[0];
            var codconcepto = prestacionFactor?.CODCONCEPTO?.Split(' ', '(')[0];
            var codcoleccion = prestacionFactor?.CODCOLECCION?.Split(' ', '(')[0];

            var factor = _liquidacionPrestacionProcesoBD.SeleccionarFactorManual(prestacionFactor.CODPRESTACION, codfactor);
            // A factor may be attached to a given prestación only once. The check uses the trimmed
            // code, so "F01" and "F01 (x)" count as duplicates.
            if (factor != null)
                throw new ApplicationException($"El factor {codfactor} ya se agrego a la prestación");

            if (!_liquidacionPrestacionProcesoBD.ExisteFactor(codfactor))
                throw new ApplicationException($"El factor {codfactor} no existe");

            // Concept and collection are optional. They are validated only when the raw input is
            // non-blank, and the trimmed code is what gets checked.
            if (!string.IsNullOrWhiteSpace(prestacionFactor.CODCONCEPTO) && !_liquidacionPrestacionProcesoBD.ExisteConcepto(codconcepto))
                throw new ApplicationException($"El concepto {codconcepto} no existe");

            if (!string.IsNullOrWhiteSpace(prestacionFactor.CODCOLECCION) && !_liquidacionPrestacionProcesoBD.ExisteColeccion(codcoleccion))
                throw new ApplicationException($"La colección {codcoleccion} no existe");

            _liquidacionPrestacionProcesoBD.InsertarFactorManual(prestacionFactor, codfactor, codconcepto, codcoleccion);
        }
        public void EliminarFactorManual(decimal codprestacion, string codFactor)
        {
            _liquidacionPrestacionProcesoBD.EliminarFactorManual(codprestacion, codFactor);
        }
        public List<PrestacionFactorManual_MPE> CargarFactorManual(decimal codPrestacion)
        {
            return _liquidacionPrestacionProcesoBD.CargarFactorManual(codPrestacion);
        }
        public List<PrestacionFactorManualItem_M> CargarFactorManualViewModel(decimal codPrestacion)
        {
            return _liquidacionPrestacionProcesoBD.CargarFactorManualViewModel(codPrestacion);
        }
        public PrestacionFactorManual_MPE SeleccionarFactorManual(decimal codPrestacion, string codFactor)
        {
            return _liquidacionPrestacionProcesoBD.SeleccionarFactorManual(codPrestacion, codFactor);
        }
        /// <summary>
        /// True only when the loaded manual-factor list has an exact CODFACTOR match. A null list
        /// gives false.
        /// </summary>
        private bool EsFormulaManual(string codFactor)
        {
            var factor = _prestacionfactorManualLista?.FirstOrDefault(x => x.CODFACTOR == codFactor);

            return (factor != null);
        }
        /// <summary>
        /// CODFACTORMANUALTIPOVALOR picks how valor is built: 1 uses the stored VALOR, 2 takes
        /// VALOR percent of the evaluated formula, and 3 sums salary data over concepts.
        /// CODFACTORMANUALTIPOOPERACION then returns valor (1), base plus valor (2) or base minus
        /// valor (3). Example: the formula gives 2,000,000, with TIPOVALOR 2, VALOR 10 and
        /// TIPOOPERACION 2. That makes valor 200,000 and the result 2,200,000.
        /// </summary>
        private decimal ProcesarFactorManual(string codFactor, string formula)
        {
            var factor = _prestacionfactorManualLista?.FirstOrDefault(x => x.CODFACTOR == codFactor);
            if (factor == null)
                    throw new ApplicationException("No fue posible cargar el factor manual " + codFactor);

            decimal valorBase = 0;
            decimal valor = 0;
            // The formula is evaluated only when its result is used: for a percentage value, or
            // for an add or subtract operation. Replace with a fixed or summed value skips
            // DoEvaluate entirely, leaving valorBase at 0.
            if (factor.CODFACTORMANUALTIPOVALOR == 2 || factor.CODFACTORMANUALTIPOOPERACION != 1)
                valorBase = DoEvaluate(formula);

            if (factor.CODFACTORMANUALTIPOVALOR == 1)
                valor = factor.VALOR;
            else if(factor.CODFACTORMANUALTIPOVALOR == 2)
                valor = (valorBase * factor.VALOR) / 100;            
            else if (factor.CODFACTORMANUALTIPOVALOR == 3)
            {
                List<string> listaConcepto = new List<string>();
                // Grouping 1 uses the single CODCONCEPTO and grouping 2 expands the collection
                // into its concepts. Any other grouping, or an empty collection, leaves the list
                // empty, so valor stays 0.
                if (factor.CODFACTORMANUALTIPOAGRUPACION == 1)                
                    listaConcepto = new List<string>() { factor.CODCONCEPTO };

                else if(factor.CODFACTORMANUALTIPOAGRUPACION == 2)
                {
                    List<ColeccionConcepto_MCL> listaColeccionConcepto = _liquidacionPrestacionProcesoBD.SeleccionarColeccionConceptoLista(factor.CODCOLECCION);
                    if (listaColeccionConcepto != null && listaColeccionConcepto.Any())
                        listaConcepto = listaColeccionConcepto.Select(x => x.CODCONCEPTO).ToList();
                }

                foreach (var conceptos in listaConcepto)
                {
                    // Calculation 1 sums salary history between FECHAINI and FECHAFIN and needs
                    // both dates. Calculation 2 adds the last recorded value. Any other
                    // calculation code, or a missing date, adds nothing for that concept.
                    if (factor.CODFACTORMANUALTIPOCALCULO == 1 && factor.FECHAINI != null && factor.FECHAFIN != null)
                    {
                        var historiaSalarialLista = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPension(_codEmpleado, conceptos, factor.FECHAINI.Value, factor.FECHAFIN.Value);
                        valor += historiaSalarialLista != null ? historiaSalarialLista.Sum(x => x.VALOR) : 0;
                    }
                    else if (factor.CODFACTORMANUALTIPOCALCULO == 2)
                    {
                        valor += _liquidacionPrestacionProcesoBD.ObtenerUltimoValorPension(_codEmpleado, conceptos, false);
                    }
                }

                // The percentage applies to the total over all concepts. A sum of 1,500,000 with
                // PORCENTAJE 50 becomes 750,000, and this happens only when APLICARPORCENTAJE is
                // exactly "S".
                if (factor.APLICARPORCENTAJE == "S" && factor.PORCENTAJE != null)
                {
                    valor = (valor * factor.PORCENTAJE.Value) / 100;
                }
            }


            // An operation code outside 1 to 3 yields 0 regardless of the computed values.
            var valorRetorno =
                factor.CODFACTORMANUALTIPOOPERACION == 1 ? valor
                : factor.CODFACTORMANUALTIPOOPERACION == 2 ? valorBase + valor
                : factor.CODFACTORMANUALTIPOOPERACION == 3 ? valorBase - valor
                : 0;

            return valorRetorno;
        }
        /// <summary>
        /// Requires _prestacionOT to be loaded. It resolves the type code and sets the
        /// classification flags, then loads the type-specific OT record. When that record has a
        /// positive CODPRESTACIONREF, it also loads the referenced benefit. For CES this goes
        /// through CargarInfoCesantias, for PEN into _prestacionPension, and for AUX into _auxilio.
        /// </summary>
        private void ObtenerOT()
        {
            var codTipoPres = _liquidacionPrestacionProcesoBD.TipoPresXCodTipoPrestacion(_prestacionOT.CODTIPOPRESTACION);
            // The ?? applies to CODHOMOLOGO only. If SeleccionarTipoPrestacionOT returned null,
            // the property access itself would throw.
            _codTipoPresOTHom = _liquidacionPrestacionProcesoBD.SeleccionarTipoPrestacionOT(_prestacionOT.CODTIPOPRESTACION).CODHOMOLOGO ?? 0;
            _esOTPen = codTipoPres == "PEN" && Motor.LeerConfiguracion(6425, "N") != "S";
            _esOTAux = codTipoPres == "AUX";
            _esOTCes = codTipoPres == "CES";
            _esOTFalloPen = (codTipoPres == "PEN" && Motor.LeerConfiguracion(6425, "N") == "S");

            if (_esOTCes)
            {
                _prestacionOTCes = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionOTCes(_prestacionOT.CODPRESTACION);
                // A null or non-positive reference leaves _codPrestacionRef unchanged and skips
                // loading the referenced cesantía.
                if (_prestacionOTCes.CODPRESTACIONREF.HasValue && _prestacionOTCes.CODPRESTACIONREF.Value > 0)
                {
                    _codPrestacionRef = _prestacionOTCes.CODPRESTACIONREF;

                    CargarInfoCesantias(_codPrestacionRef.Value);
                }
            }
            else if (_esOTPen)
            {
                _prestacionOTPen = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionOTPen(_prestacionOT.CODPRESTACION);
                if (_prestacionOTPen.CODPRESTACIONREF.HasValue && _prestacionOTPen.CODPRESTACIONREF.Value > 0)
                {
                    _codPrestacionRef = _prestacionOTPen.CODPRESTACIONREF;
                    _prestacionPension = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionPension(_codPrestacionRef.Value);
                }
            }
            else if (_esOTAux)
            {
                _prestacionOTAux = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionOTAux(_prestacionOT.CODPRESTACION);
                if (_prestacionOTAux.CODPRESTACIONREF.HasValue && _prestacionOTAux.CODPRESTACIONREF.Value > 0)
                {
                    _codPrestacionRef = _prestacionOTAux.CODPRESTACIONREF;
                    _auxilio = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionAuxilio(_codPrestacionRef.Value);
                }
            }

            if (_esOTCes)
            {
                if (_prestacionOT.CODTIPOPRESTACIONPADRE == 4)
                    _codTipoPrestacionLiq = 3;

                if (_prestacionOT.CODTIPOPRESTACIONPADRE == 5)
                    _codTipoPrestacionLiq = 4;

                if (_prestacionOT.CODTIPOPRESTACIONPADRE == 6)
                    _codTipoPrestacionLiq = 5;
            }

            // The fallo-pension record is looked up by the current _codPrestacion, not by a
            // reference. CargarSimbolosFallo later reads its dates and stores interest data on it.
            if(_esOTFalloPen)
            {
                // Obtenemos la OTPensionado
                _prestacionPensionadoFallo = new PrestacionOTPensionado_M
                {
                    prestacionOTPensionado = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionOTPensionado(_codPrestacion)
                };
                    
            }
        }
        #endregion

        /// <summary>
        /// The key is built with ToShortDateString, which depends on the current culture, and stays
        /// consistent within one run. The day count comes from UtilHGBD.DiferenciaDiasHabiles using
        /// the calendar code of the employee's vinculación. It throws when the prestación has no
        /// NUMVINCULACION.
        /// </summary>
        private decimal DiferenciaDiasH(DateTime fechaIni, DateTime fechaFin)
        {
            var signature = "DiferenciaDiasH(" + fechaIni.ToShortDateString() + "," + fechaFin.ToShortDateString() + ")";
            if (_funciones.ContainsKey(signature))
                return (decimal)_funciones[signature];

            if (!_prestacionInfo.NUMVINCULACION.HasValue)
                throw new ApplicationException("No fue posible identificar el número de vinculación del funcionario");

            var vinculacion = _liquidacionPrestacionProcesoBD.SeleccionarVinculacion(_prestacionInfo.NUMVINCULACION.Value);
            var diferencia = new UtilHGBD(Motor).DiferenciaDiasHabiles(Convert.ToInt32(vinculacion.CODCALENDARIO), fechaIni, fechaFin);
            _funciones.Add(signature, diferencia);
            return diferencia;
        }
        /// <summary>
        /// Accepts "TABLE.COLUMN" or a bare column name. Only the "CESANTIA" prefix is allowed, and
        /// anything after a second dot is ignored. "CESANTIA.VALOR" and "VALOR" therefore both read
        /// VALOR from _prestacionOTCes through ObtenerPropiedad.
        /// </summary>
        private dynamic ObtenerPropiedadOTCesantia(string propiedad)
        {
            string[] p = propiedad.Split('.');
            if (p.Length > 1)
            {
                string tabla = propiedad.Split('.')[0];
                string columna = propiedad.Split('.')[1];

                switch (tabla)
                {
                    case "CESANTIA":
                        return ObtenerPropiedad(_prestacionOTCes, columna);
                    default:
                        throw new ApplicationException($"Función: ObtenerPropiedadOTCesantia. La columna {propiedad} contiene un objeto desconocido");
                }
            }
            else
            {
                return ObtenerPropiedad(_prestacionOTCes, propiedad);
            }
        }
        /// <summary>
        /// Same parsing as ObtenerPropiedadOTCesantia but for the "PENSION" prefix, reading from
        /// _prestacionOTPen. Any other prefix throws ApplicationException naming the full input.
        /// </summary>
        private dynamic ObtenerPropiedadOTPension(string propiedad)
        {
            string[] p = propiedad.Split('.');
            if (p.Length > 1)
            {
                string tabla = propiedad.Split('.')[0];
                string columna = propiedad.Split('.')[1];

                switch (tabla)
                {
                    case "PENSION":
                        return ObtenerPropiedad(_prestacionOTPen, columna);
                    default:
                        throw new ApplicationException($"Función: ObtenerPropiedadOTPension. La columna {propiedad} contiene un objeto desconocido");
                }
            }
            else
            {
                return ObtenerPropiedad(_prestacionOTPen, propiedad);
            }
        }
    }
}
