using System;
using System.Collections;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using System.Data;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Procesos para liquidar en la base de datos de la empresa
    /// </summary>
    public partial class EvaluadorProPrc : BasePrc
    {
        #region Constructor

        /// <summary>
        /// Constructor del generador de los procesos de liquidación
        /// </summary>
        /// <param name="Motor">Motor de la base de datos actual</param>
        /// <param name="Configuracion">Tiene la configuración de la liquidación, indica que prefijo, si es manual, o totales e informáticos.</param>
        /// <param name="HGCacheFormularion">Contiene a las fórmulas compiladas, para que no las busque a la db, sino aún archivo, de tal manera que se ahorre en instancias de db.</param>
        public EvaluadorProPrc(Motor Motor, LiquidacionConfigE Configuracion, Dictionary<string, FormulaLiqDs.FormulacionDataTable> HGCacheFormularion)
            : base(Motor)
        {
            this.Configuracion = Configuracion;
            this.CacheFunciones = new Hashtable(30);
            this.Simbolos = new Hashtable(100);
            this.Funciones = new Hashtable(100);
            this.Errores = new ArrayList();
            this.htColeccionConcepto = new Hashtable();
            this.bdLiq = new LiquidacionBD(Motor);
            this._tablaLiquidacion = "LIQUIDACION_TCL";
            this.HGCacheFormulacion = HGCacheFormularion;
            this.LiquidaInteresesCesantias = false;
            this.EsFiltroFechaLiq = false;
            // InstanciarObjetos reads from bdLiq, so it must run after bdLiq is created.
            InstanciarObjetos();

            // Configuration 1301 is read only in this constructor. Instances built with an
            // explicit table leave UltimoDiaLiquidacion null, and LiquidaInteresesCesantias and
            // EsFiltroFechaLiq at their defaults.
            this.UltimoDiaLiquidacion = Motor.LeerConfiguracion(1301, "N");
            this._pensionLiquidacionPrc = new PensionLiquidacionPrc(Motor);
        }

        public EvaluadorProPrc(Motor Motor, LiquidacionConfigE Configuracion, Dictionary<string, FormulaLiqDs.FormulacionDataTable> HGCacheFormularion, string tablaLiquidacion)
            : base(Motor)
        {
            this.Configuracion = Configuracion;
            this.CacheFunciones = new Hashtable(30);
            this.Simbolos = new Hashtable(100);
            this.Funciones = new Hashtable(100);
            this.Errores = new ArrayList();
            this.htColeccionConcepto = new Hashtable();
            this.bdLiq = new LiquidacionBD(Motor, tablaLiquidacion);
            this._tablaLiquidacion = tablaLiquidacion;
            this.HGCacheFormulacion = HGCacheFormularion;
            InstanciarObjetos();
            this._pensionLiquidacionPrc = new PensionLiquidacionPrc(Motor);
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// A partir de que fecha desea procesar, y mientras no existan registros en la tabla de nomina, el va retrocediendo según la 
        /// frecuencia, mientras queden registros pendientes por liquidar.  01-abr-2005
        /// </summary>
        public DateTime dtFechaNomina { get; set; }

        /// <summary>
        /// Envolvente
        /// </summary>
        public LiquidacionBD bdLiq { get; set; }

        /// <summary>
        /// Periodo nomina
        /// </summary>
        public DateTime dtFechaIniFrec { get; set; }

        /// <summary>
        /// Fecha de fin de la frecuencia
        /// </summary>
        public DateTime dtFechaFinFrec { get; set; }

        /// <summary>
        /// Código de la procedencia de las nominas a procesar, si es primaria, secundaria, retroactivo
        /// </summary>
        public enumProcedenciaL iCodProcedencia { get; set; }

        /// <summary>
        /// Tiene el código de la frecuencia a procesar en el sistema, para que puda afectar la liquidación.
        /// </summary>
        public object oCodFrecuencia { get; set; }

        /// <summary>
        /// Se envía el código del esquema a liquidar.  22-Jun-2005
        /// </summary>
        public decimal dCodEsquema { get; set; }

        /// <summary>
        /// El código del concepto, cuando en forma manual se desea liquidar un concepto en particular
        /// </summary>
        public string sCodConcepto { get; set; }

        /// <summary>
        /// Código del grupo de concepto a procesar. -22-Jun-2005
        /// </summary>
        public decimal iCodFormulaGrupo { get; set; }

        /// <summary>
        /// El contrato que se va a Liquidar.  22-Jun-2005
        /// </summary>
        public decimal dVinculacionDet { get; set; }

        /// <summary>
        /// Registro vinculaciondet que se está liquidando.
        /// </summary>
        public LiquidacionDs.VinculacionDetRow drVinculacionDet { get; set; }

        /// <summary>
        /// Número de la vinculacion
        /// </summary>
        public decimal dNumVinculacion { get; set; }

        /// <summary>
        /// Contiene el tipo de opcion de la liquidación a realizar, masivo, persona, vinculación, unica fraccion.  22-Jun-2005
        /// </summary>
        public string sProcOpcion { get; set; }

        /// <summary>
        /// Tiene la lista prefijada a procesar en caso de ser masivo
        /// </summary>
        public string sProcLista { get; set; }

        /// <summary>
        /// Código nómina a liquidar
        /// </summary>
        public string sCodNomina { get; set; }

        /// <summary>
        /// Código nómina histórica
        /// </summary>
        public string sCodNominaHist { get; set; }

        /// <summary>
        /// 0=Primero, 1=Continuar
        /// </summary>
        public int iIniciarEn { get; set; }

        /// <summary>
        /// True=Erroneos
        /// </summary>
        public bool bErroneos { get; set; }

        /// <summary>
        /// El código del proceso en ejecución.  18-Je-2005
        /// </summary>
        public int iCodProcesoLiquidacionDet { get; set; }

        /// <summary>
        /// El código del tipo de proceso de liquidacion por Individuo o por Vinculación.
        /// </summary>
        public long lCodProcesoEstado { get; set; }

        /// <summary>
        /// El código del proceso Liquidación, por defecto es por Definitiva, pero puede ser de Reliquidación, Despeje, etc.
        /// </summary>
        public enumProcesoL iCodProceso { get; set; }
        
        /// <summary>
        /// Periodo Nomina en el que se va a liquidar si aplica.
        /// </summary>
        public string sNominaRef { get; set; }

        /// <summary>
        /// Definen el limite de la diferencia para retroactivos por reliquidaciones.
        /// </summary>
        public decimal dLimiteDiferenciaRetroactivo { get; set; }

        /// <summary>
        /// Lista que contiene la molécula .
        /// </summary>
        public DataTable dtCargoMatriz  { get; set; }
        #endregion

        #region Campos calculados

        /// <summary>
        /// Retorna el contrato que se está liquidando
        /// </summary>
        public decimal dCodEmpleado
        {
            get { return _codEmpleado; }
            set { _codEmpleado = value; }
        }

        /// <summary>
        /// Retorna el objeto vinculación en proceso.
        /// </summary>
        public LiquidacionDs.VinculacionRow drVinculacion { get; set; }

        /// <summary>
        /// Retorna el objeto del pensionado en proceso.
        /// </summary>
        public LiquidacionDs.PensionadoRow drPensionado { get; set; }
        
        /// <summary>
        /// Fecha desde la que se comienzan a procesar los registros
        /// </summary>
        public DateTime dtFechaIngreso { get; set; }

        /// <summary>
        /// Fecha inicial del periodo de contrato en nomina
        /// </summary>
        public DateTime dtFechaIngresoNomina { get; set; }

        /// <summary>
        /// Fecha de corte a la cual se desean liquidar los registros, para que no lea los registros posteriores.  22-Jun-2005
        /// </summary>
        public object oFechaCorte { get; set; }

        /// <summary>
        /// Define el código del concepto grupo a procesar, para saber de cual debe leer
        /// </summary>
        public object oCodConceptoGrupo { get; set; }

        /// <summary>
        /// Referencia para saber si es una instancia de uno dos, o tres hilos
        /// </summary>
        public ConfiguracionProceso ProcesoPrincipal { get; set; }

        #endregion

        #region Campos

        private LiquidacionConfigE Configuracion;
        private Dictionary<string, FormulaLiqDs.FormulacionDataTable> HGCacheFormulacion;
        private bool bPropRetroactivo;
        private bool bAcumularSaldo;
        private decimal dPropRetroactivo;
        private ProcesoEstadoPrc prcProcesoEstado;
        private bool bCancelarProceso;
        private string sToken;
        public int iErrorLiq;
        public string m_sErrMsg;
        private Hashtable CacheFunciones;
        private Hashtable Simbolos;
        private Hashtable Funciones;
        private Hashtable SaldoConcepto;
        private FormulaLiqDs.FormulacionDataTable dtFormulas;
        private LiquidacionDs.LiqFraccionDataTable dtLiqFraccion;
        private DateTime dtFechaIniRetroactivo;
        private decimal dPorcCargo;
        private decimal dPorcEncargo;
        private decimal dPorcCargoParcial;
        private decimal dPorcEncargoParcial;
        private bool bEncargo;
        private decimal dTotalIngresos;
        private decimal dTotalEgresos;
        private decimal dLimND2;
        private decimal dLimiteRevisar;
        private Hashtable htColeccionConcepto;
        private LiquidacionDs.LiquidacionDataTable dtLiq;
        private DateTime dtFechaIniLiq;
        private DateTime dtFechaFinLiq;
        private DateTime dtFechaRetiro;
        private DateTime dtFechaAplicacionLimite;
        private DateTime dtInicio;
        private DateTime dtFechaNominaHist;
        private DateTime dFechaOcurrencia;
        private decimal dNumVincAnt;
        private decimal dRefNumvinculacion;
        private DateTime dtFechaCorte;
        private DateTime dtFechaConcepto;
        private LiquidacionDs.VinculacionDetRow drVincDetActual;
        private LiquidacionDs.ContratoRow drContrato;
        private decimal dMultiplicador;
        private decimal dAplicaRedondeo;
        private string _tablaLiquidacion;
        private PensionLiquidacionPrc _pensionLiquidacionPrc;
        private string _claseConceptoPensionado;
        private decimal _codEmpleadoIni;
        private decimal _codEmpleadoFin;
        private Dictionary<string, ConceptoLiquidadoInfo_M> _conceptoLiquidadoInfoLista;
        private decimal? _codNovedadGALBEDEX;
        private Dictionary<decimal, bool> _liquidacionPaso;
        private Dictionary<decimal, Tuple<LiquidacionCondicion_M, List<string>>> _liquidacionCondicion;
        private Dictionary<string, string> _conceptoNoEvaluarDic;
        private Dictionary<string, string> _conceptoTope;
        private string UltimoDiaLiquidacion;
        private decimal _codEmpleado = 0;

        //Para saber en que fecha se vence el periodo del limiteNodeducible, y para cuando se reinicia el contador
        public decimal dLimND { get; set; }

        /// <summary>
        /// Arreglo de errores de retorno
        /// </summary>
        public ArrayList Errores { get; set; }
        private List<EvbeLio.CL.Modelo.LiquidacionDet_MCL> _liquidacionDetLista { get; set; }

        public bool EsLimiteNoDeducibleARecalc { get; set; }
        public bool EsExcluirIngresos { get; set; }
        public bool EsFiltroFechaLiq { get; set; }
        public string codConceptoInsolvencia { get; set; }
        public string liquidacionInsolvencia { get; set; }
        public bool EsInsolvente { get; set; }
        public string[] conceptosExcentosInsolvencia { get; set; }
        private bool blnConceptoExcento { get; set; }

        private bool _esProcesoParcial = false;

        /// <summary>
        /// Indica si el proceso de liquidación es parcial, se caracteriza por tener novedades que aplican por rango de fechas
        /// </summary>
        public bool EsProcesoParcial
        {
            get { return _esProcesoParcial; }
            set { _esProcesoParcial = value; }
        }
        private string sFormulasCargadas = "";
        private DateTime dtFechaFinMax = new DateTime(); //Fecha para determinar la fecha fin maxima del la ultima vinculacion ya liquidada, para determinar si la fecha corte definida en la orden esta dentro de los periodos liquidados
        private int iSecMensaje = 1;
        /// <summary>
        /// Indica el código del tipo del registro del log
        /// </summary>
        public int iSec { get; set; }
        /// <summary>
        /// Indica si se deben liquidar los intereses sobre cesantñia
        /// </summary>
        public bool LiquidaInteresesCesantias { get; set; }
        private decimal dCodVacacionesMetodoActual = 0;
        private decimal dDiasPeriodoActual = 0;
        private decimal dDiasMinPeriodoActual = 0;
        private decimal dMetodoRedondeo = 5;
        private decimal dMetodoRedondeoAnterior = 5;
        private decimal dDecRedondeoAnterior = 0;
        private DateTime dtFechaMinLiq = new DateTime(1900, 1, 1);
        private DateTime dtFechaMaxLiq = new DateTime(1900, 1, 1);
        private string sFuncionNovedad = null; //PARA SABER QUE FUNCION LEER PARA LOS CONCEPTOS TEMPORALES
        private bool bLiqDef = false; //Para identificar el proceso de liquidación Definitivas
        private bool bLiqDefAtrasada = false; //Para identificar Nominas Atrasadas Liquidaciones Definitivas
        private bool bLiqDefDiasNeg = false; //Para no Acumular los dias negativos
        private bool bRetiroDesligar = false; //Para identificar si la novedad de retiro es para desligar
        private bool bUltimoDiaLiq = false; //Para identificar el proceso de liquidacion de fracciones ConfigE.BaseLiqFraccion
        private long lPrioridadDescuento2 = 0;
        /// <summary>
        /// Prioridad por la que se le cobra se le cobra a un concepto que genero error al prorratear.
        /// </summary>
        public decimal dPrioridadDescuentoError { get; set; } = 1;
        private bool bHayReajuste = false;
        private decimal ValorDiasPromedio = 0;
        private DateTime FechaFinPromedio = new DateTime();
        private DateTime FechaIniPromedio = new DateTime();
        private decimal IngrtPromedio = 0;
        /// <summary>
        /// Indica si el proceso de liquidación es en la base de datos en simulación
        /// </summary>
        public bool EsProcesoSimulacion { get; set; } = false;
        /// <summary>
        /// Indica si la liquidacion se inicia por estado o formula
        /// </summary>
        public bool bEstadoPorFormula { get; set; } = false;
        public decimal CodEmpleadoAnt = 0;
        public DataTable LastOne = new DataTable();
        /// <summary>
        /// Define el código del concepto grupo a procesar, para saber de cual debe leer.
        /// Se usa solo cuando la funcion especifica a evaluar corresponde a esa pergunta INFORMACION_FORMULAS
        /// </summary>
        public string sCodConceptoGrupo { get; set; } = "";
        //guardar el retiro de la fracción
        private DateTime MaximoRetiroFecha = new DateTime();
        private decimal bCodEmpleado = 0;
        private int iLog = 0;
        private string sCodCosteoProceso = "";
        private string sCodConceptoBasePorcentaje = "";
        public bool bInactivos = false;
        public List<ConceptoLog> ConceptosLog { get; set; } = new List<ConceptoLog>();
        /// <summary>
        /// Clase para manejar la reliquidación por vinculación.
        /// </summary>
        public RetroactivoVinculacion RetroactivoVinculacion { get; set; } = new RetroactivoVinculacion();

        public List<ConceptoNoAplica> ConceptosNoAplica { get; set; } = new List<ConceptoNoAplica>();

        private decimal dValorTotalTP = 0;
        private decimal dCodEmpleadoTP = 0;
        private decimal dDiasTiempoServicio = 0;
        private decimal dDiasRTiempoServicio = 0;
        private decimal dCodEmpleadoTiempoServicio = 0;
        public bool NominaProcesada { get; set; } = false;
        private int diasDescansoRemunerado = 0;
        public List<LiquidacionConcepto> LiquidacionHistorica { get; set; } = new List<LiquidacionConcepto>();
        public ReliquidacionVinculacion ReliquidacionVinculacion { get; set; } = new ReliquidacionVinculacion();
        private Modelo.InfoGeneralPensionados_M _infoGeneralPensionados = new Modelo.InfoGeneralPensionados_M();
        /// <summary>
        /// Líquidación de pensión
        /// </summary>
        private Modelo.PensionLiquidacion_M _pensionLiquidacion = null;
        /// <summary>
        /// Lista de novedades del pensionado para GALBEDEX
        /// </summary>
        private List<NovedadGALBEDEX_M> _novedadGALBEDEXLista = new List<NovedadGALBEDEX_M>();
        /// <summary>
        /// Lista de acumulado de valor de embargos
        /// </summary>
        private Dictionary<decimal, decimal> _acumuladoEmbargos = new Dictionary<decimal, decimal>();
        /// <summary>
        /// Valor de acumulado de embargos, se resetea al cambio de embargo
        /// </summary>
        private decimal _valorAcumuladoEmbargos = 0;
        private bool _aplicaLiquidacionPaso = false;
        private bool _aplicaLiquidacionCondicion = false;
        private bool _aplicaEvaluarConceptosEspecificos = false;
        public DataTable ConceptosExcluir = new DataTable();

        #endregion

        #region Métodos

        /// <summary>
        /// Método inicializa el proceso de liquidación para el que se indicó en las variables de ámbito del objeto del manejo de errores.
        /// </summary>
        /// <param name="Opcion">La opcion a seguir para el proceso de liquidación.</param>
        /// <param name="Lista">El nombre de la tabla con la lista a procesar.</param>
        /// <param name="CodNomina">El tipo de nomina que se está procesando.</param>
        /// <param name="CodProcesoLiquidacionDet">El identificador del proceso de liquidación en ejecución.</param>
        /// <param name="IniciarEn">Cuando es la primera vez de inicio del proceso, o se está continuando.</param>
        /// <param name="Erroneos">Para definir si debe buscar solo los erroneos en la lista.</param>
        /// <param name="lCodProceso">El identificador del registro en la db del procesamiento por proceso, si ya se ha cargado antes, y solo se desea continuar.</param>
        /// <param name="dtFechaIniFrec">Tiene la fecha de inicio de la frecuencia que se indico en el menú del programa (solo aplica para informáticos).</param>
        /// <param name="dtFechaFinFrec">Tiene la fecha de fin de la frecuencia que se indico en el menú del programa (solo aplica para informáticos).</param>
        /// <param name="iCodProcedencia">Indica la procedencia de la liquidación (nomina o auxilares)</param>
        /// <param name="iCodProceso">El tipo de proceso de liquidacion.</param>
        /// <param name="bEstadoPorFormula">Define si es por estado o por fórmula (solo aplica en liquidación), para saber como genero los estados.</param>
        /// <param name="lCodProcesoEstado">Si no es por fórmula, esta propiedad es mandato el valor de cual liquidacion bus ea a procesar.</param>
        /// <param name="dPrioridadDescuentoError">Si es efectivo, es prioridad 2, pero esta propiedad es enviada desde la interfaz, pues es una prioridad a seleccionar por el usuario.</param>
        /// <param name="sCodConceptoGrupo">Código del concepto de referencia para generar las liquidaciones por fórmulas.</param>
        /// <param name="oCodFrecuencia">La frecuencia a procesar que se selecciono en la interfaz.</param>
        /// <param name="oFechaCorte">La fecha de corte a procesar que se selecciono en la interfaz.</param>
        /// <param name="oCodConceptoGrupo">El concepto grupo que se selecciono en la interfaz.</param>
        /// <param name="dtCargoMatriz">Indica las moleculas de cargo que se tienen que leer</param>
        /// <param name="esProcesoSimulacion">Indica las si al liquidación es simulación</param>
        /// <returns>El identificador del registro del procesamiento por proceso.</returns>
        public long IniciarLiquidarProceso(string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn,
            bool Erroneos, long lCodProceso, DateTime dtFechaIniFrec, DateTime dtFechaFinFrec, enumProcedenciaL iCodProcedencia,
            enumProcesoL iCodProceso, bool bEstadoPorFormula, long lCodProcesoEstado, decimal dPrioridadDescuentoError,
            string sCodConceptoGrupo, object oCodFrecuencia, object oFechaCorte, object oCodConceptoGrupo, DataTable dtCargoMatriz, bool esProcesoSimulacion = false)
        {
            // The permission check comes before any state is assigned.
            Motor.Seguridad.Permiso("Liquidar", "E");// L=leer, C=consultar, I= insertar, E=eliminar

            sProcOpcion = Opcion;
            sProcLista = Lista;
            sCodNomina = CodNomina;
            iIniciarEn = IniciarEn;
            bErroneos = Erroneos;
            iCodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            lCodProcesoEstado = lCodProceso; //Codigo de donde continuar si es continuación

            this.dtFechaIniFrec = dtFechaIniFrec;
            this.dtFechaFinFrec = dtFechaFinFrec;
            this.iCodProcedencia = iCodProcedencia;
            this.iCodProceso = iCodProceso;
            this.bEstadoPorFormula = bEstadoPorFormula;
            // This overwrites the lCodProceso value assigned above. The method therefore returns
            // the lCodProcesoEstado argument.
            this.lCodProcesoEstado = lCodProcesoEstado;
            this.dPrioridadDescuentoError = dPrioridadDescuentoError;
            this.sCodConceptoGrupo = sCodConceptoGrupo;
            //Se ha adicionado en el momento de liquidar o evaluar las novedades.
            this.oCodFrecuencia = oCodFrecuencia;
            this.oFechaCorte = oFechaCorte;
            this.oCodConceptoGrupo = oCodConceptoGrupo;
            this.dtCargoMatriz = dtCargoMatriz;
            EsProcesoSimulacion = esProcesoSimulacion;

            // The process-state helper is created once and reused on later calls.
            if (prcProcesoEstado == null) prcProcesoEstado = new ProcesoEstadoPrc(this.Motor);

            //Se cargan los conceptos a registrar en el log
            using (LiquidarReliquidacionBD LR = new LiquidarReliquidacionBD(this.Motor))
            {
                // The log concept list is replaced on every call, not merged.
                ConceptosLog = LR.ConceptosLog();
            }
            return lCodProcesoEstado;
        }

        public long IniciarLiquidarProceso(string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn,
            bool Erroneos, long lCodProceso, DateTime dtFechaIniFrec, DateTime dtFechaFinFrec, enumProcedenciaL iCodProcedencia,
            enumProcesoL iCodProceso, bool bEstadoPorFormula, long lCodProcesoEstado, decimal dPrioridadDescuentoError,
            string sCodConceptoGrupo, object oCodFrecuencia, object oFechaCorte, object oCodConceptoGrupo, DataTable dtCargoMatriz, decimal codEmpleadoIni, decimal codEmpleadoFin, bool esProcesoSimulacion = false)
        {
            Motor.Seguridad.Permiso("Liquidar", "E");// L=leer, C=consultar, I= insertar, E=eliminar

            sProcOpcion = Opcion;
            sProcLista = Lista;
            sCodNomina = CodNomina;
            iIniciarEn = IniciarEn;
            bErroneos = Erroneos;
            iCodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            lCodProcesoEstado = lCodProceso; //Codigo de donde continuar si es continuación

            this.dtFechaIniFrec = dtFechaIniFrec;
            this.dtFechaFinFrec = dtFechaFinFrec;
            this.iCodProcedencia = iCodProcedencia;
            this.iCodProceso = iCodProceso;
            this.bEstadoPorFormula = bEstadoPorFormula;
            this.lCodProcesoEstado = lCodProcesoEstado;
            this.dPrioridadDescuentoError = dPrioridadDescuentoError;
            this.sCodConceptoGrupo = sCodConceptoGrupo;
            //Se ha adicionado en el momento de liquidar o evaluar las novedades.
            this.oCodFrecuencia = oCodFrecuencia;
            this.oFechaCorte = oFechaCorte;
            this.oCodConceptoGrupo = oCodConceptoGrupo;
            this.dtCargoMatriz = dtCargoMatriz;
            // The employee code range is kept only by this overload. The other overload leaves the
            // previous values in place.
            _codEmpleadoIni = codEmpleadoIni;
            _codEmpleadoFin = codEmpleadoFin;
            EsProcesoSimulacion = esProcesoSimulacion;

            if (prcProcesoEstado == null) prcProcesoEstado = new ProcesoEstadoPrc(this.Motor);

            //Se cargan los conceptos a registrar en el log
            using (LiquidarReliquidacionBD LR = new LiquidarReliquidacionBD(this.Motor))
            {
                ConceptosLog = LR.ConceptosLog();
            }

            return lCodProcesoEstado;
        }

        /// <summary>
        /// Instancea los datatables globales para hacerlos disponibles para el objeto.
        /// </summary>
        public void InstanciarObjetos()
        {
            bdLiq.InstanciarObjetos();
            // These fields point at bdLiq's own tables, so they must be refreshed whenever bdLiq
            // is replaced. The cast fails if the "Liquidacion" table has another type.
            dtFormulas = bdLiq.TablaFormulacion;
            dtLiqFraccion = bdLiq.TablaLiqFraccion;
            this.dtLiq = (LiquidacionDs.LiquidacionDataTable)bdLiq.dsLiquidacion.Tables["Liquidacion"];
        }

        /// <summary>
        /// Destructor de la clase.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The database wrapper and formula table are disposed only on explicit disposal. The
            // references are dropped in both cases.
            if (disposing)
            {
                bdLiq.Dispose();
                dtFormulas.Dispose();
            }
            bdLiq = null;
            dtFormulas = null;
            base.Dispose(disposing);
        }

        private void IniciarLiquidacionBase()
        {
        }

        /// <summary>
        /// Prepares one vinculación for liquidation: it resets totals, picks the current contract
        /// detail, refuses a parallel run, and records or updates the base liquidation row.
        /// </summary>
        public void IniciarLiquidarVinculacion()
        {
            dTotalIngresos = 0;
            dTotalEgresos = 0;
            dLimND = 0;
            dLimND2 = 0;

            //Arreglo para saber que valores de cada concepto han sido sumados
            SaldoConcepto = new Hashtable(100);

            //Localiza el detalle de la vinculación vigente a la fecha fin de la frecuencia
            for (int i = bdLiq.TablaVinculacionDet.Rows.Count - 1; i >= 0; i--)
            {
                // Scanning from the last row stops at the first detail starting on or before the
                // frequency end date. This is the one in force only if rows are ordered by
                // ascending FechaIni. If no row qualifies, row 0 is left selected. If the table is
                // empty, the previous value is kept and may be null when used below.
                drVincDetActual = bdLiq.TablaVinculacionDet[i];
                if (drVincDetActual.FechaIni <= dtFechaFinFrec) break;
            }

            //Si ya existe el mismo proceso, significa que ya hay otro hilo liquidando por contrato, por lo tanto, no hay que crearlo
            object oIniciado = null;
            object oFinalizado = null;
            object oMensaje = null;
            DateTime dFec1x = new DateTime(1900, 1, 1);
            DateTime dFec2x = new DateTime(1900, 1, 1);

            //Contador, si retorna 1, es porque no ha sido procesado aun, y procesado es >1
            decimal dContadorBase = bdLiq.ContadorLiquidacionBase(sCodNomina, dNumVinculacion, ref dFec1x, ref dFec2x);
            if (dContadorBase != 0)
            {
                System.TimeSpan tsm = dFec2x - dFec1x;
                // dtInicio is set before the parallel-run check, so it is updated even when the
                // check throws.
                dtInicio = System.DateTime.Now;
                // A base record whose two stored timestamps are within 10 seconds of each other is
                // taken as a liquidation of this vinculación that is still running in another
                // thread. The run is then refused. If the lookup leaves both dates at their
                // 1900-01-01 defaults, the difference is 0 and the run is refused as well.
                if (Math.Abs(tsm.TotalSeconds) <= 10) throw new ApplicationException("Existe otra liquidacion de vinculacion en proceso");
            }

            //Localiza que informe de cuenta bancaria tiene el contrato en la fecha actual para respaldar a futuro, en caso de cambio en el maestro.  31-ago-2006
            if (dtFechaFinLiq > System.DateTime.MinValue) bdLiq.InformacionBancaria(dtFechaFinLiq, ref oIniciado, ref oFinalizado, ref oMensaje);
            //Si no se encontró información a la fecha, la lee sin fecha.
            if (oIniciado == System.DBNull.Value || oIniciado == null) bdLiq.InformacionBancaria(ref oIniciado, ref oFinalizado, ref oMensaje);

            // After the increment, a value of 1 means no base record existed for this payroll and
            // vinculación, so one is inserted. Any higher value is stored as the new counter on
            // the existing record. The bank information passed is first looked up at the
            // liquidation end date; if nothing is found there, it is read without a date.
            dContadorBase++;
            if (dContadorBase == 1)
            {
                // Status "E" marks a simulation run and "P" a normal one. The same rule is used in
                // both update calls.
                bdLiq.InsertarLiquidacionBase(sCodNomina, dNumVinculacion, drVincDetActual.VinculacionDet,
                    dtFechaIniFrec, dtFechaFinFrec, EsProcesoSimulacion ? "E" : "P", oIniciado, oFinalizado, oMensaje, System.DBNull.Value, System.DBNull.Value);
            }
            else
            {
                // When a DEFINITIVA process already exists for this payroll and this run is of
                // another kind, the update does not pass this run's frequency dates.
                if (bdLiq.ExisteProcesoLiquidacionDet(sCodNomina, enumProcesoL.DEFINITIVA) == true && iCodProceso != enumProcesoL.DEFINITIVA)
                    bdLiq.ActualizarLiquidacionBase(sCodNomina, dNumVinculacion, drVincDetActual.VinculacionDet, EsProcesoSimulacion ? "E" : "P", oIniciado, oFinalizado, oMensaje, dContadorBase);
                else
                    bdLiq.ActualizarLiquidacionBase(sCodNomina, dNumVinculacion, drVincDetActual.VinculacionDet,
                        dtFechaIniFrec, dtFechaFinFrec, EsProcesoSimulacion ? "E" : "P", oIniciado, oFinalizado, oMensaje, dContadorBase);
            }
        }

        private void IniciarLiquidarFraccion(bool LimpiarErrores)
        {
            // Cached results, symbols and functions are discarded for each fraction so that no
            // value carries over from the previous one. Errors survive only when LimpiarErrores is
            // false.
            CacheFunciones.Clear();
            Simbolos.Clear();
            Funciones.Clear();
            if (LimpiarErrores) Errores.Clear();
            if(_infoGeneralPensionados.EsEsquemaPensionados)
            {
                // For the pension schema, the accumulated garnishment total restarts with each
                // fraction. A missing reference concept stops the process before any evaluation.
                _valorAcumuladoEmbargos = 0;
                if (string.IsNullOrWhiteSpace(_infoGeneralPensionados.CodConceptoReferenciaEmbargos)) throw new ApplicationException("No se ha configurado el factor de referencia para el descuento controlado de embargos");
            }
            
        }
        private void IniciarLiquidarFraccion()
        {
            IniciarLiquidarFraccion(true);
        }

        /// <summary>
        /// Rutina que limpia los simbolos de totales e informáticos, pero no funciones
        /// </summary>
        public void LimpiarSimbolos()
        {
            Simbolos.Clear();
        }

        /// <summary>
        /// Método que carga en la tabla de fórmulas de la liquidación los campos que se eliminan para actualizar la siguiente
        /// nomina, tales como el valor, cenvalor, valorhist y cenvalorhist.
        /// </summary>
        private void IniciarFormulas()
        {
            for (int i = 0; i < bdLiq.TablaFormulacion.Count; i++)
            {
                FormulaLiqDs.FormulacionRow dr = (FormulaLiqDs.FormulacionRow)bdLiq.TablaFormulacion.Rows[i];
                // Values from the previous payroll are cleared so that the next payroll starts
                // without them.
                dr.SetValorNull();
                dr.SetValorHistNull();
                dr.SetNovOcasionalNull();
                dr.SetNovPeriodicaNull();
                // For review and simulator runs, type "I" concepts lose their deduction priority
                // and type "D" priorities become positive.
                if (iCodProceso == enumProcesoL.REVISIONNOVEDADES || iCodProceso == enumProcesoL.REVISIONNOVEDADESCONGELADOS 
                    || iCodProceso == enumProcesoL.SIMULADOR)
                {
                    if (dr.TipoConcepto == "I" && dr.PrioridadDescuento != 0) dr.PrioridadDescuento = 0;
                    if (dr.TipoConcepto == "D" && dr.PrioridadDescuento != 0) dr.PrioridadDescuento = Math.Abs(dr.PrioridadDescuento);
                }
            }
        }

        /// <summary>
        /// Constantes para limites de Novedades Periodicas
        /// </summary>
        private const string CS_VACNS = "VACNS";
        private const string CS_VACDI = "VACDI";
        private const string CS_VACEX = "VACEX";
        private const string CS_VACED = "VACED";
        private const string CS_VTDP = "VTDP";
        private const string CS_VNPD = "VNPD";
        private const string CS_VNPT = "VNPT";
        private const string CS_DIASL = "DIASL";
        private const string CS_LIMND = "LIMND";
        private const string CS_LIMND2 = "LIMND2";
        private const string CS_PACON = "PACON";
        private const string CS_DIASC = "DIASC";
        private const string CS_DNLAB = "DNLAB";

        private const string CS_VAINS = "VAINS";

        /// <summary>
        /// Calcula la clave para el valor hallado en el concepto
        /// </summary>
        /// <param name="CodConcepto">Código del concepto</param>
        /// <param name="Fecha">Fecha del valor</param>
        /// <param name="CodProcedencia">Código de la procedencia</param>
        /// <param name="CodNomina">Código de la nómina</param>
        /// <param name="Valor">Valor del concepto</param>
        /// <returns>Retorna una cadena de 10 caracteres</returns>
        public string ClaveLiquidacion(string CodConcepto, DateTime Fecha, enumProcedenciaL CodProcedencia, string CodNomina, decimal Valor)
        {
            // Changing this constant, the modulo, the offset or any padding rule below changes
            // every key. A key computed before such a change would no longer match one computed
            // after it.
            const string sPalabra = "CLAVE00000";
            const char chMagica = (char)33;
            string ResultClave = "";
            string VecNumVinc = dNumVinculacion.ToString().PadRight(10).Substring(0, 10);
            // Only the first ten characters of this concatenation reach the key. CodConcepto must
            // not be null, or the call fails here.
            string VecCodConcepto = CodConcepto + CodConcepto.PadRight(10).Substring(0, 10);
            // The date is formatted with the current culture, so the same date can give a
            // different key under another culture setting.
            string VecFecha = Fecha.ToString().PadRight(10).Substring(0, 10);
            string VecCodProcedencia = CodProcedencia.ToString().PadRight(10).Substring(0, 10);
            // CodNomina must not be null. An empty code becomes ten spaces.
            string VecCodNomina = CodNomina.PadRight(10).Substring(0, 10);
            // The value is right-aligned with PadLeft, unlike the other fields. When its text is
            // longer than ten characters, only its leading ten characters count.
            string VecValor = Valor.ToString().PadLeft(10).Substring(0, 10);

            for (int i = 0; i <= 9; i++)
            {
                // Each of the ten output characters XORs the character codes at the same position
                // in the seven inputs. It then takes the result modulo 93 and adds 33, so every
                // character falls between code 33 and code 125. For example, an XOR result of 200
                // gives 200 % 93 = 14, and 14 + 33 = 47, which is '/'. The key therefore always
                // has exactly ten printable characters.
                ResultClave = ResultClave + Convert.ToChar((((((((sPalabra[i] ^ VecNumVinc[i]) ^ VecCodConcepto[i]) ^ VecFecha[i]) ^ VecCodProcedencia[i]) ^ VecCodNomina[i]) ^ VecValor[i]) % 93) + chMagica);
            }
            return ResultClave;
        }

        const char PREFIJO_SYMBOL = '~';
        const char PREFIJO_FUNCION = '@';
        const char PREFIJO_CADENA = '^';
        const char UNARY_NEG = ':';
        const string UNARY_NEG_STR = ":";
        private int _erroresClonacion = 0;
        

        private decimal VacacionesMetodoDiasPeriodo(decimal CodVacacionesMetodo)
        {
            // This is a one-entry cache keyed by method code. Since it starts at code 0 with 0
            // days, a code of 0 returns 0 without a query.
            if (dCodVacacionesMetodoActual == CodVacacionesMetodo) return dDiasPeriodoActual;//Si es el mismo registro, no lo vuelve a leer
            dDiasPeriodoActual = bdLiq.VacacionesMetodoDiasPeriodo(CodVacacionesMetodo);
            dCodVacacionesMetodoActual = CodVacacionesMetodo;
            return dDiasPeriodoActual;
        }

        private decimal VacacionesMetodoDiasMinPeriodo(decimal CodVacacionesMetodo)
        {
            // The minimum is always read from the database. The cached method code is updated
            // here together with its period days.
            dDiasMinPeriodoActual = bdLiq.VacacionesMetodoDiasMinPeriodo(CodVacacionesMetodo);
            VacacionesMetodoDiasPeriodo(CodVacacionesMetodo);
            return dDiasMinPeriodoActual;
        }

        /// <summary>
        /// Calcula la fecha fin del periodo de vacaciones
        /// </summary>
        /// <param name="FechaIni">Fecha inicial para calcular en 360</param>
        /// <param name="DiasPeriodo">Dias de vacaciones a tomar en periodo</param>
        /// <param name="FechaIniCS_DNLAB">Fecha inicial para buscar los días no laborados, si no se indica se usa la fecha inicial</param>
        /// <returns>La Fecha Final del periodo</returns>
        public DateTime CalcularFechaFin(DateTime FechaIni, decimal DiasPeriodo, DateTime FechaIniCS_DNLAB = default(DateTime))
        {
            DateTime FechaFin;
            //Fecha Inicial al sumarle los días del período da la fecha final
            DateTime dqFechaIni = FechaIni;
            // The cast truncates fractional days, so 15.5 days are added as 15. The same applies
            // to the unworked-day total below.
            FechaFin = EVROLIN.HG.Comun.Fecha.SumaDias30(FechaIni, (int)DiasPeriodo);

            //Si el período toma días no laborados, entonces la fecha final debe incrementarse.
            decimal dTotDiasNoLaborados = bdLiq.ValorFechasIni(CS_DNLAB,
                FechaIniCS_DNLAB != default(DateTime) ? FechaIniCS_DNLAB : dqFechaIni, FechaFin);
            // Unworked days found inside the period push the end date forward by that many days.
            // Each later pass looks for unworked days only in the newly added stretch, so no day
            // is counted twice. The loop ends when a stretch holds none or a non-positive total.
            while (dTotDiasNoLaborados > 0)
            {
                // The extension starts the day after the current end, which keeps the ranges
                // checked in each pass from overlapping.
                dqFechaIni = FechaFin.AddDays(1);
                FechaFin = EVROLIN.HG.Comun.Fecha.SumaDias30(dqFechaIni, (int)dTotDiasNoLaborados);
                dTotDiasNoLaborados = bdLiq.SumaConceptoDesde(CS_DNLAB, dqFechaIni, FechaFin);
            }
            return FechaFin;
        }

        private void VerificarVacacionesDerecho(decimal ValorDNLab)
        {
            decimal iCodVacacionesMetodo;
            decimal iCodVacacion;
            decimal inDias;
            decimal dnDiasDerecho = 0;
            object onPerdidoDerecho = null;
            object odFechaPago = null;

            iCodVacacionesMetodo = drVinculacion.CodVacacionesMetodo;
            // A vinculación without a vacation method, or whose method has no positive period
            // length, gets no entitlement periods.
            if (iCodVacacionesMetodo == 0) return;//Si no tiene método de vacaciones no hace nada

            inDias = VacacionesMetodoDiasPeriodo(iCodVacacionesMetodo);
            if (inDias <= 0) return;//Si el método de vacaciones no aplica, no hace nada.

            iCodVacacion = bdLiq.VacacionesUltimoPerido(dNumVinculacion);
            DateTime odFechaIni;
            if (iCodVacacion != 0) //Si existe un derecho, entonces
            {
                bdLiq.CargarVacacionesDerecho(dNumVinculacion, iCodVacacion);
                LiquidacionDs.VacacionesDerechoRow drVacaDerecho = (LiquidacionDs.VacacionesDerechoRow)bdLiq.TablaVacacionesDerecho.Rows[0];
                // A period still in state "P" has its end date cleared in the database and in the
                // row, so that it is recalculated against the current unworked days.
                if (drVacaDerecho.Estado == "P")
                {
                    bdLiq.ActualizarVacacionesDerecho(dNumVinculacion, iCodVacacion, System.DBNull.Value, System.DBNull.Value);
                    drVacaDerecho.SetFechaFinNull();
                }
                if (drVacaDerecho.IsFechaFinNull())      //Si la fecha fin no esta definida
                    if (EVROLIN.HG.Comun.Fecha.SumaDias30(drVacaDerecho.FechaIni, (int)inDias) <= dtFechaFinLiq)
                    {
                        DateTime FechaFin = CalcularFechaFin(drVacaDerecho.FechaIni, inDias);
                        if (FechaFin <= dtFechaFinLiq)
                        {
                            drVacaDerecho.FechaFin = FechaFin;
                            bdLiq.ActualizarVacacionesDerecho(dNumVinculacion, iCodVacacion, FechaFin, System.DBNull.Value);
                        }
                    }
                // An open last period blocks generating any further periods.
                if (drVacaDerecho.IsFechaFinNull()) return; //Si la fecha fin no se ha definido no continua
                odFechaIni = drVacaDerecho.FechaFin.AddDays(1);
                // Entitlement days keep accumulating from the last stored period, so later period
                // numbers continue from it.
                dnDiasDerecho = drVacaDerecho.AcumuladoDiasL;
            }
            else   //Si no existe ningún derecho genera los posibles periodos de todos los derechos.
                odFechaIni = drVinculacion.FechaIngresoEmpresa;

            bool bFinalizar = false;
            while (!bFinalizar)
            {
                // This cheap check skips the database queries of CalcularFechaFin. If the period
                // would already end after the liquidation end without counting unworked days, it
                // cannot fit once they are added.
                if (EVROLIN.HG.Comun.Fecha.SumaDias30(odFechaIni, (int)inDias) > dtFechaFinLiq) return; //Si el rango de ingreso + los dias del periodo da una fecha mayor a la fecha de liquidación, no es necesario calcular novedades para ese periodo.
                DateTime FechaFin = CalcularFechaFin(odFechaIni, inDias);
                if (FechaFin <= dtFechaFinLiq)
                {
                    // Period codes are generated by incrementing the last one, so they are assumed
                    // to be consecutive per vinculación.
                    iCodVacacion++;
                    dnDiasDerecho += inDias;
                    // The cumulative entitlement days divided by 360 give the period number used
                    // to look up the rule. For example, with 360 days per period, the third
                    // generated period gives 1080 / 360 = 3.
                    decimal dnPeriodo = dnDiasDerecho / 360; //360
                    bdLiq.VacacionesDiasDerecho(iCodVacacionesMetodo, dnPeriodo, ref onPerdidoDerecho, ref odFechaPago);
                    // A period number with no configured entitlement stops the whole liquidation
                    // rather than inserting an incomplete period.
                    if (onPerdidoDerecho == System.DBNull.Value) throw new ApplicationException("No se encuentran dias derecho para metodo vacaciones = " + iCodVacacionesMetodo + " y Periodo=" + dnPeriodo);//Si los días de derecho no están llena entonces será descanso         
                    // The lookup results are cast directly, so the entitlement must come back as a
                    // decimal and the payment date as a string. New periods are always inserted
                    // with state "P".
                    bdLiq.InsertarVacacionesDerecho(dNumVinculacion, iCodVacacion, iCodVacacionesMetodo, (decimal)onPerdidoDerecho, (string)odFechaPago, odFechaIni, FechaFin, "P", dnDiasDerecho, System.DBNull.Value);
                    // Periods are contiguous: each new one starts the day after the previous end.
                    odFechaIni = FechaFin.AddDays(1);
                }
                else bFinalizar = true;
            }
        }
        #endregion
    }
}
