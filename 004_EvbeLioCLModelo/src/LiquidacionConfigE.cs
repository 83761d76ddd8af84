/*
 * Bundles settings read by other code: limits, message strings, concept codes, rounding values,
 * flags and two DataTables. Almost every value is fixed once the 27-argument constructor runs,
 * because most properties have only a getter over a private field. The exceptions are
 * dValorMaximo, dDecRedondeo and dDecRedondeoVac, which have setters, and _sMetodoVacAnualOMensual
 * and _dDecRedondeoVac, which are public fields.
 */
using System.Data;

namespace EvbeLio.CL.Modelo
{
    public class LiquidacionConfigE
    {
        /// <summary>
        /// Backing field with no access modifier, so it is private. It can still change after
        /// construction through the public setter below.
        /// </summary>
        decimal _dValorMaximo;
        public decimal dValorMaximo
        {
            set { _dValorMaximo = value; }
            get { return _dValorMaximo; }
        }

        /// <summary>
        /// A public field, so code can change it directly even though the property over it has no
        /// setter.
        /// </summary>
        public string _sMetodoVacAnualOMensual;
        public string sMetodoVacAnualOMensual
        {
            get { return _sMetodoVacAnualOMensual; }
        }

        /// <summary>
        /// Holds the array reference passed to the constructor, not a copy. Changes the caller
        /// makes to the array, or that a reader makes through the getter, show up for every holder
        /// of this object.
        /// </summary>
        private string[] _Palabra;
        public string[] Palabra
        {
            get { return _Palabra; }
        }

        private bool _bAplicarDobleLimite;
        public bool bAplicarDobleLimite
        {
            get { return _bAplicarDobleLimite; }
        }

        /// <summary>
        /// Kept as a string, not a DateTime, so any parsing or format check is left to whoever
        /// reads it.
        /// </summary>
        private string _sFechaAplicacionLimite;
        public string sFechaAplicacionLimite
        {
            get { return _sFechaAplicacionLimite; }
        }

        private string _sMensajeNeto;
        public string sMensajeNeto
        {
            get { return _sMensajeNeto; }
        }

        private string _sNoPropConcepto;
        public string sNoPropConcepto
        {
            get { return _sNoPropConcepto; }
        }

        private string _sSumaEgresos;
        public string sSumaEgresos
        {
            get { return _sSumaEgresos; }
        }

        private bool _bVacacionesAnticiparPago;
        public bool bVacacionesAnticiparPago
        {
            get { return _bVacacionesAnticiparPago; }
        }

        private decimal _NumDiasNoJustificados;
        public decimal NumDiasNoJustificados
        {
            get { return _NumDiasNoJustificados; }
        }

        private bool _bBorrarVacDerecho;
        public bool bBorrarVacDerecho
        {
            get { return _bBorrarVacDerecho; }
        }

        /// <summary>
        /// The only int setting, while day counts such as NumDiasNoJustificados and
        /// dDiasConfigurados are decimals.
        /// </summary>
        private int _iPeriodosAtras;
        public int iPeriodosAtras
        {
            get { return _iPeriodosAtras; }
        }

        private decimal _dDiasConfigurados;
        public decimal dDiasConfigurados
        {
            get { return _dDiasConfigurados; }
        }

        private bool _esAnticipado;
        public bool esAnticipado
        {
            get { return _esAnticipado; }
        }

        /// <summary>
        /// bValidaDia31 and bContarDia31 are separate flags, each set on its own by the
        /// constructor.
        /// </summary>
        private bool _bValidaDia31;
        public bool bValidaDia31
        {
            get { return _bValidaDia31; }
        }


        private bool _bContarDia31;
        public bool bContarDia31
        {
            get { return _bContarDia31; }
        }

        private string _sConceptoDiasTP;
        public string sConceptoDiasTP
        {
            get { return _sConceptoDiasTP; }
        }

        private string _sConceptoValorTP;
        public string sConceptoValorTP
        {
            get { return _sConceptoValorTP; }
        }

        private string _sConceptoTiempoServicio;
        public string sConceptoTiempoServicio
        {
            get { return _sConceptoTiempoServicio; }
        }

        /// <summary>
        /// Like dValorMaximo, this has a setter, so it can be adjusted after the object is built.
        /// </summary>
        decimal _dDecRedondeo;
        public decimal dDecRedondeo
        {
            get { return _dDecRedondeo; }
            set { _dDecRedondeo = value; }
        }

        /// <summary>
        /// Public field behind a property that also has a setter, giving two ways to write the same
        /// value.
        /// </summary>
        public decimal _dDecRedondeoVac;
        public decimal dDecRedondeoVac
        {
            get { return _dDecRedondeoVac; }
            set { _dDecRedondeoVac = value; }
        }

        /// <summary>
        /// Stores the table reference given to the constructor. Rows added or removed through it
        /// are visible to every reader, and the same holds for the table below.
        /// </summary>
        private DataTable _dtConceptosSumTiempoServicio;
        public DataTable dtConceptosSumTiempoServicio
        {
            get { return _dtConceptosSumTiempoServicio; }
        }

        private DataTable _dtConceptosReiTiempoServicio;
        public DataTable dtConceptosReiTiempoServicio
        {
            get { return _dtConceptosReiTiempoServicio; }
        }


        private bool _bEstadoPorFormula;
        public bool bEstadoPorFormula
        {
            get { return _bEstadoPorFormula; }
        }

        /// <summary>
        /// These three control settings are strings, not bools, and the class places no limit on
        /// their text.
        /// </summary>
        private string _esCtrlLiqInact;
        public string esCtrlLiqInact
        {
            get { return _esCtrlLiqInact; }
        }

        private string _esCtrlLiqInactRestric;
        public string esCtrlLiqInactRestric
        {
            get { return _esCtrlLiqInactRestric; }
        }

        private string _esCtrlValidaLimiteValorNovPer;
        public string esCtrlValidaLimiteValorNovPer
        {
            get { return _esCtrlValidaLimiteValorNovPer; }
        }

      
        /// <summary>
        /// Copies each argument into its matching field in parameter order, with no checks. Null
        /// strings, arrays or tables are stored as given and only surface when a reader uses them.
        /// </summary>
        public LiquidacionConfigE(decimal dValorMaximo, string sMetodoVacAnualOMensual, string[] Palabra, bool bAplicarDobleLimite,
                                  string sFechaAplicacionLimite, string sMensajeNeto, string sNoPropConcepto, string sSumaEgresos,
                                  bool bVacacionesAnticiparPago, decimal NumDiasNoJustificados, bool bBorrarVacDerecho, int iPeriodosAtras,
                                  decimal dDiasConfigurados, bool esAnticipado, bool bValidaDia31, bool bContarDia31, string sConceptoDiasTP,
                                  string sConceptoValorTP, string sConceptoTiempoServicio, decimal dDecRedondeo, decimal dDecRedondeoVac,
                                  DataTable dtConceptosSumTiempoServicio, DataTable dtConceptosReiTiempoServicio, bool bEstadoPorFormula, string esCtrlLiqInact, string esCtrlLiqInactRestric, string esCtrlValidaLimiteValorNovPer)
        {
            _dValorMaximo = dValorMaximo;
            _sMetodoVacAnualOMensual = sMetodoVacAnualOMensual;
            _Palabra = Palabra;
            _bAplicarDobleLimite = bAplicarDobleLimite;
            _sFechaAplicacionLimite = sFechaAplicacionLimite;
            _sMensajeNeto = sMensajeNeto;
            _sNoPropConcepto = sNoPropConcepto;
            _sSumaEgresos = sSumaEgresos;
            _bVacacionesAnticiparPago = bVacacionesAnticiparPago;
            _NumDiasNoJustificados = NumDiasNoJustificados;
            _bBorrarVacDerecho = bBorrarVacDerecho;
            _iPeriodosAtras = iPeriodosAtras;
            _dDiasConfigurados = dDiasConfigurados;
            _esAnticipado = esAnticipado;
            _bValidaDia31 = bValidaDia31;
            _bContarDia31 = bContarDia31;
            _sConceptoDiasTP = sConceptoDiasTP;
            _sConceptoValorTP = sConceptoValorTP;
            _sConceptoTiempoServicio = sConceptoTiempoServicio;
            _dDecRedondeo = dDecRedondeo;
            _dDecRedondeoVac = dDecRedondeoVac;
            _dtConceptosSumTiempoServicio = dtConceptosSumTiempoServicio;
            _dtConceptosReiTiempoServicio = dtConceptosReiTiempoServicio;
            _bEstadoPorFormula = bEstadoPorFormula;
            _esCtrlLiqInact = esCtrlLiqInact;
            _esCtrlLiqInactRestric = esCtrlLiqInactRestric;
            _esCtrlValidaLimiteValorNovPer = esCtrlValidaLimiteValorNovPer;
        }

        /// <summary>
        /// Leaves every field at its default: null for strings, the array and the tables, false for
        /// flags, 0 for numbers. Only the settable members can be filled in afterwards.
        /// </summary>
        public LiquidacionConfigE()
        {

        }
    }
}
