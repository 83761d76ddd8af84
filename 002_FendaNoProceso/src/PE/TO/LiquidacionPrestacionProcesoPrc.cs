/*
 * Holds the working state for liquidating a benefit, and copies a benefit's current liquidation
 * into its history. The constructor builds the database object and a PrestacionEconomicaPrc on the
 * same Motor, and sets up two hashtables and default rounding values. GuardarLiquidacionHistoria
 * reads the current liquidation through that database object and passes it back to the same object
 * with a motive, so both steps go through one connection engine.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using FendaNo.BD.PE.TO;

namespace FendaNo.Proceso.PE.TO {
    public class LiquidacionPrestacionProcesoPrc : BasePrc {
        #region Campos privados

        public bool CalculoExitoso { get; set; }
        public string m_sErrMsg { get; set; }
        public string ErrorCalculo { get; set; }
        private string _codFactor;

		/// <summary>
		/// Rounding settings start at method 3 and 1 decimal in the constructor; no other
		/// assignment appears in this class.
		/// </summary>
		private decimal _metodoRedondeo;
		private decimal _decRedondeo;

		private decimal _codEmpleado;
		private decimal _codPrestacion;
		private decimal _codTipoPresOTHom;
		private decimal _codTipoPrestacionLiq;
		private decimal? _codTercero;
		private decimal? _codPrestacionRef;
		private System.Collections.Hashtable _simbolos;
		private System.Collections.Hashtable _funciones;
		private Prestacion_MPE_TO _prestacion;
		private PrestacionInfo_MPE_TO _prestacionInfo;
		private PrestacionPension_MPE_TO _prestacionPension;
		private PrestacionPension_MPE_TO _auxilioPensionAsociada;
		private PrestacionOT_VPE_TO _prestacionOT;
		private PrestacionOTPen_MPE_TO _prestacionOTPen;
		private PrestacionOTAux_MPE_TO _prestacionOTAux;
		private PrestacionOTCes_MPE_TO _prestacionOTCes;
		private Auxilio_MPE_TO _auxilio;
		private AuxilioSolicitanteExterno_MPE_TO _auxilioSolicitanteExterno;

		private bool _esPension;
		private bool _esAuxilio;
		private bool _esOT;
		private bool _esOTPen;
		private bool _esOTCes;
		private bool _esOTAux;
		private DateTime _fechaFinLiquidacion;
		private DateTime? _fechaRetiro;
		private Dictionary<string, int> _conceptosRedondear;
		private List<string> _conceptosAfectadosPorFondosPrivados;
		private int _divisorIPC;

		private Log_M_TO _log;
		MemoryStream _ms;
		StreamWriter _sw;

		private VinculacionDet_MPP_TO _vinculacionDet;
		private bool _puedeUsarFuncionesCes;
		private PrestacionEconomicaPrc _prestacionEconomicaPrc;
		private PrestacionEconomica_MPE_TO _prestacionEconomicaCes;
		private DateTime? _fechaIniLiqCes;
		private DateTime? _fechaFinLiqCes;
		private List<LiqVinculacionDet_TO> _liqVinculacionDetListaCes;
		private decimal _tiempoServicioCes;

		private LiquidacionPrestacionProcesoBD_TO _liquidacionPrestacionProcesoBD;

		#endregion
		#region Constructores

		/// <summary>
		/// Every helper is built on the Motor passed here, so they share the base class's database
		/// engine. Both hashtables start with room for 100 entries and grow past that.
		/// </summary>
		public LiquidacionPrestacionProcesoPrc(FendaNo.BD.Motor motor) : base(motor) {
			_liquidacionPrestacionProcesoBD = new LiquidacionPrestacionProcesoBD_TO(motor);
			_prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
			_simbolos = new System.Collections.Hashtable(100);
			_funciones = new System.Collections.Hashtable(100);
			_metodoRedondeo = 3;
			_decRedondeo = 1;
		}

        #endregion
        #region Métodos privados

		/// <summary>
		/// Makes two separate reads for codPrestacion, the current liquidation record and the
		/// current liquidation list, then stores both as history together with motivo. Both reads
		/// finish before the write starts.
		/// </summary>
		public void GuardarLiquidacionHistoria(decimal codPrestacion, EnumPreLiquidacionMotivo_TO motivo) {


			Modelo.PE.PrestacionLiquidacion_MPE prestacionLiquidacion = _liquidacionPrestacionProcesoBD.SeleccionarLiquidacionActual(codPrestacion);
			var prestacionLiquidacionLista = _liquidacionPrestacionProcesoBD.SeleccionarLiquidacionActualLista(codPrestacion);
			// The motive is passed as the enum's numeric value converted to decimal.
			_liquidacionPrestacionProcesoBD.GuardarLiquidacionHistoria(codPrestacion, prestacionLiquidacion, prestacionLiquidacionLista, (decimal)motivo);
		}

		/// <summary>
		/// Five named states, starting from NONE, for tracking what the last processed item was.
		/// </summary>
		private enum EnumState {
			NONE,
			OPERAND, OPERATOR,
			UNARYOP, FUNCTION
        };
		/// <summary>
		/// Single-character markers. UNARY_NEG_STR holds the same ':' as UNARY_NEG, in string form.
		/// </summary>
		private const char PREFIJO_SYMBOL = '~';
		private const char PREFIJO_FUNCION = '@';
		private const char PREFIJO_CADENA = '^';
		private const char UNARY_NEG = ':';
		private const string UNARY_NEG_STR = ":";

		#endregion
	}
}
