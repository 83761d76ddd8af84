namespace EvbeLio.CL.Proceso
{
    #region Espacio de nombres

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using EVROLIN.HG.Comun;
    using BD;

    #endregion

    /// <summary>
    /// Clase liquidación del proceso
    /// </summary>
    public class LiquidarRetroactivoVinculacionPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Variables globales

        private EvaluadorProPrc _evaluadorProPrc;
        private LiquidarRetroactivoBD _liquidarRetroactivoBD;
        
        /// <summary>
        /// Fecha inicial de corte de la nomina procesada
        /// </summary>
        private DateTime _fechaIniProceso;

        /// <summary>
        /// Conceptos y valores liquidados en la nomina procesada
        /// </summary>
        private List<Modelo.LiquidacionConcepto> _liquidacionHistorica;

        /// <summary>
        /// Datos del retroactivo de la vinculación a procesar
        /// </summary>
        private Modelo.RetroactivoVinculacion _retroactivoVinculacion;

        /// <summary>
        /// Fecha inicial desde la que se calcula el retroactivo
        /// </summary>
        private DateTime _fechaIniRetroactivo;

        /// <summary>
        /// Acumulador total ingresos del retroactivo
        /// </summary>
        private decimal _totalIngresos;

        /// <summary>
        /// Acumulador total egresos del retroactivo
        /// </summary>
        private decimal _totalEgresos;
        #endregion

        #region Constructores

        /// <summary>
        /// Crea una nueva instancia del proceso de liquidación
        /// </summary>
        /// <param name="motor">Motor de base de datos</param>
        /// <param name="configuracion">Información de configuración del cálculo</param>
        /// <param name="HGCacheFormularion">Fórmulas</param>
        /// <param name="tablaLiquidacion">Conexión al insertar en liquidación y liquidaciónRetroactivo</param>
        public LiquidarRetroactivoVinculacionPrc(EVROLIN.HG.BD.Motor motor, Modelo.LiquidacionConfigE configuracion, Dictionary<string, FormulaLiqDs.FormulacionDataTable> HGCacheFormularion, string tablaLiquidacion)
            : base(motor)
        {
            // Both helpers are created and owned here and released in Dispose.
            _evaluadorProPrc = new EvaluadorProPrc(motor, configuracion, HGCacheFormularion, tablaLiquidacion);
            _liquidarRetroactivoBD = new LiquidarRetroactivoBD(motor);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Libera los recursos del proceso
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The helpers are disposed only on explicit disposal. The references are dropped
            // either way.
            if (disposing)
            {
                _evaluadorProPrc.Dispose();
                _liquidarRetroactivoBD.Dispose();
            }
            _evaluadorProPrc = null;
            _liquidarRetroactivoBD = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Métodos Publicos

        /// <summary>
        /// Calcula el retroactivo de una vinculación recorriendo los procesos de liquidación del periodo
        /// </summary>
        /// <param name="configuracionProcesoPrincipal">Configuración del proceso principal</param>
        /// <param name="retroactivoVinculacion"></param>
        /// <param name="mesesAtras">Meses que se validan hacia atras para retroactivo ( Sumando con los meses del corte)</param>
        /// <param name="guardarAgrupandoValores">Valor que indica si se agrupan los valores al guardar en la tabla de retroactivos de vinculación</param>
        /// <returns>Cantidad de liquidaciones erróneas</returns>
        public int EjecutarRetroactivoVinculacion(ConfiguracionProceso configuracionProcesoPrincipal, Modelo.RetroactivoVinculacion retroactivoVinculacion, int mesesAtras, bool guardarAgrupandoValores)
        {
            // This stays 0 or becomes 1. The first exception ends the whole run, including the
            // processes that remain.
            int liqErroneos = 0;
            try
            {
                _evaluadorProPrc.CargarInformacionGeneralPensionados(configuracionProcesoPrincipal.InfoGeneralPensionados);

                DateTime fechaIni = retroactivoVinculacion.FechaIni;
                // When Fecha.DiferenciaDias to the month's last day is zero or less, the start
                // moves forward one day. The new date is written back into retroactivoVinculacion,
                // so _fechaIniRetroactivo and every later query use it. Example: 31 March becomes
                // 1 April, and the retroactive month becomes April.
                bool DdialibreTrue = Fecha.DiferenciaDias(fechaIni, new DateTime(fechaIni.Year, fechaIni.Month, DateTime.DaysInMonth(fechaIni.Year, fechaIni.Month))) <= 0;
                if (DdialibreTrue) retroactivoVinculacion.FechaIni = retroactivoVinculacion.FechaIni.AddDays(1);

                _evaluadorProPrc.bdLiq.NumVinculacion = retroactivoVinculacion.NumVinculacion;
                _evaluadorProPrc.iCodProceso = configuracionProcesoPrincipal.Proceso;
                _evaluadorProPrc.sCodNomina = configuracionProcesoPrincipal.CodNomina;
                // The contract state is read once and later compared with 1 when a deduction does
                // not fit.
                retroactivoVinculacion.CodVinculacionEstado = _liquidarRetroactivoBD.ObtenerCodVinculacionEstado(retroactivoVinculacion.NumVinculacion);

                // These must be set before BorrarLiquidacionRetroactivo, CargarProcesosLiquidacion
                // and IniciarRetroactivoVinculacion, which all read them.
                _retroactivoVinculacion = retroactivoVinculacion;
                _evaluadorProPrc.RetroactivoVinculacion = retroactivoVinculacion;
                // This is the first day of the start month, after any shift above. For example, 15
                // Jan gives 1 Jan.
                _fechaIniRetroactivo = new DateTime(retroactivoVinculacion.FechaIni.Year, retroactivoVinculacion.FechaIni.Month, 1);

                decimal contretroactivo = _liquidarRetroactivoBD.ObtenerConteoretroactivo(retroactivoVinculacion.NumVinculacion, retroactivoVinculacion.FechaIni);
                // One matching record passes. Two or more stop the run before anything is deleted.
                if (contretroactivo >= 2) throw new ApplicationException("Esta vinculación existe en otra liquidación en proceso");

                // Earlier retroactive results of this contract are deleted before
                // CargarProcesosLiquidacion copies history into the retroactive table.
                BorrarLiquidacionRetroactivo();
                List<ConfiguracionProceso> procesosLiquidacion = CargarProcesosLiquidacion(configuracionProcesoPrincipal, mesesAtras);
                _evaluadorProPrc.ConceptosLog = _liquidarRetroactivoBD.ConceptosLog();

                // This runs once with the principal configuration. Its FechaCorte must hold a
                // DateTime for the casts inside.
                IniciarRetroactivoVinculacion(configuracionProcesoPrincipal);

                // Cargar conceptos que no se deben aplicar en el retroactivo por grupo de concepto
                System.Data.DataTable dtConceptosNoAplica = _liquidarRetroactivoBD.ConceptosNoAplica();
                // When the table is empty, ConceptosNoAplica is left as the evaluator already has
                // it.
                if (dtConceptosNoAplica.Rows.Count > 0)
                {
                    List<Modelo.ConceptoNoAplica> ConceptosNoAplica = dtConceptosNoAplica.AsEnumerable().Select(x => new Modelo.ConceptoNoAplica
                    {
                        CodConcepto = x["codconcepto"].ToString(),
                        ClaseConcepto = x["claseconcepto"].ToString()
                    }).ToList();

                    _evaluadorProPrc.ConceptosNoAplica = ConceptosNoAplica;
                }

                // The totals are reset once per run, not per process. The check in
                // GuardarRetroactivoVinculacionAgrupado therefore compares each deduction with the
                // income accumulated over every period saved so far in this run.
                _totalIngresos = 0;
                _totalEgresos = 0;

                List<ConfiguracionProcesoOrden> procesosLiquidacionOrdenados = ObtenerProcesosOrdenados(procesosLiquidacion);

                foreach (ConfiguracionProcesoOrden itemProceso in procesosLiquidacionOrdenados)
                {
                    IniciarRetroactivoVinculacionProceso(itemProceso.ConfiguracionProceso);

                    _evaluadorProPrc.LiquidarVinculacionSimple(retroactivoVinculacion.NumVinculacion, itemProceso.ConfiguracionProceso.CodNomina);

                    //Guardar el resultado de la liquidación solo si se tiene estado HECHO
                    if (_evaluadorProPrc.NominaProcesada)
                    {
                        // A FLE run with Guardar false (the first of two FLE runs in a period) is
                        // calculated but not saved. Status "H" is still stored below for any
                        // processed payroll, whether or not its rows were saved.
                        if(itemProceso.Guardar) GuardarRetroactivoVinculacion(guardarAgrupandoValores);
                        _liquidarRetroactivoBD.ActualizarEstadoLiquidacionRetroactivo(retroactivoVinculacion.NumVinculacion, itemProceso.ConfiguracionProceso.CodNomina, (decimal)((int)itemProceso.ConfiguracionProceso.Proceso), "H");
                    }
                }
            }
            catch (Exception ex)
            {
                liqErroneos++;
                _evaluadorProPrc.InsertarMensaje(ex);
            }

            return liqErroneos;
        }

        /// <summary>
        /// Ordenamiento de las nominas de cada proceso por periodo de menor a mayor. En cada periodo, si hay varios procesos, primero se carga la flexibilización sin guardarla,
        /// despues los demás procesos, luego la flexibilización guardando su resultado y por ultimo el proceso RL.
        /// </summary>
        /// <param name="procesosLiquidacion"></param>
        /// <returns>El listados de procesos en el orden establecido</returns>
        public List<ConfiguracionProcesoOrden> ObtenerProcesosOrdenados(List<ConfiguracionProceso> procesosLiquidacion)
        {
            List<ConfiguracionProcesoOrden> procesos = new List<ConfiguracionProcesoOrden>();
            // The period key is the first six characters of CodNomina, sorted as text. Every
            // CodNomina needs at least six characters, or Substring throws. Example: a period with
            // FLE, A, B and RL runs FLE (not saved), A, B, FLE (saved), RL.
            var periodos = procesosLiquidacion.Select(x => x.CodNomina.Substring(0, 6)).Distinct().OrderBy(x => x);

            foreach (string periodo in periodos)
            {
                var procesosPeriodo = procesosLiquidacion.Where(x => x.CodNomina.Substring(0, 6) == periodo);
                
                // The unsaved FLE pre-run happens only when the period has more than one process.
                // A lone FLE runs once and is saved.
                if (procesosPeriodo.Count() > 1)
                {
                    ConfiguracionProceso flex = procesosPeriodo.FirstOrDefault(x => x.Proceso == enumProcesoL.FLE);
                    if (flex != null) procesos.Add(new ConfiguracionProcesoOrden(false, flex));
                }

                List<ConfiguracionProceso> procesosNoFlex = procesosPeriodo.Where(x => x.Proceso != enumProcesoL.FLE && x.Proceso != enumProcesoL.RL).ToList();

                if (procesosNoFlex != null && procesosNoFlex.Count > 0)
                    procesos.AddRange(procesosNoFlex.Select(x => new ConfiguracionProcesoOrden(true, x)));

                ConfiguracionProceso flexibilizacion = procesosPeriodo.FirstOrDefault(x => x.Proceso == enumProcesoL.FLE);
                if (flexibilizacion != null) procesos.Add(new ConfiguracionProcesoOrden(true, flexibilizacion));

                // Only the first FLE and the first RL of each period are taken. Further processes
                // of those types are not added.
                ConfiguracionProceso retroactivoLabores = procesosPeriodo.FirstOrDefault(x => x.Proceso == enumProcesoL.RL);
                if (retroactivoLabores != null) procesos.Add(new ConfiguracionProcesoOrden(true, retroactivoLabores));

            }

            return procesos;
        }

        #region Métodos privados

        /// <summary>
        /// Instancia la configuración general del proceso de retroactivos de vinculación y realiza limpieza de históricos
        /// </summary>
        /// <param name="configuracionProcesoPrincipal">Configuración del Proceso Principal</param>
        /// <param name="mesesAtras">Meses que se validan hacia atras para retroactivo ( Sumando con los meses del corte)</param>
        /// <returns>Se retorna el listado de procesos del periodo retroactivo</returns>
        private List<ConfiguracionProceso> CargarProcesosLiquidacion(ConfiguracionProceso configuracionProcesoPrincipal, int mesesAtras)
        {
            // Fecha inicial del proceso que comenzo en fecha mas antigua a la del retroactivo
            _fechaIniProceso = _liquidarRetroactivoBD.ObtenerFechaIniProceso(_retroactivoVinculacion.NumVinculacion, _fechaIniRetroactivo, _retroactivoVinculacion.FechaFin);

            // DateTime.MinValue means no process was found in the retroactive window.
            if (_fechaIniProceso == DateTime.MinValue) throw new ApplicationException(@"Error obteniendo fecha minima de proceso de liquidación en el rango de fechas del retroactivo");

            // If the earliest process starts after the retroactive end, the retroactive start date
            // is used instead.
            _fechaIniProceso = _fechaIniProceso > _retroactivoVinculacion.FechaFin ? _retroactivoVinculacion.FechaIni : _fechaIniProceso;

            System.Data.DataTable dt = CargarProcesosLiquidacion(_fechaIniProceso, _retroactivoVinculacion.NumVinculacion, _fechaIniRetroactivo, _retroactivoVinculacion.FechaFin);

            List<ConfiguracionProceso> listaProcesos = new List<ConfiguracionProceso>();

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                // Each historic process inherits the principal options but keeps its own payroll,
                // cut date, frequency and concept group. NominaRef is its own payroll, and
                // EsProcesoParcial is always true. FechaCorte and CodConceptoGrupo stay as raw
                // column values and are cast later.
                listaProcesos.Add(new ConfiguracionProceso
                {
                    Opcion = configuracionProcesoPrincipal.Opcion,
                    Lista = configuracionProcesoPrincipal.Lista,
                    CodNomina = dt.Rows[j]["codnomina"].ToString(),
                    IniciarEn = configuracionProcesoPrincipal.IniciarEn,
                    Erroneos = configuracionProcesoPrincipal.Erroneos,
                    CodProcesoLiquidacionDet = Convert.ToInt32(dt.Rows[j]["codprocesoliquidaciondet"]),
                    CodProceso = configuracionProcesoPrincipal.CodProceso,
                    Proceso = (enumProcesoL)Convert.ToInt32(dt.Rows[j]["codproceso"]),
                    CodFrecuencia = dt.Rows[j]["codfrecuencia"],
                    FechaCorte = dt.Rows[j]["fechacorte"],
                    CodConceptoGrupo = dt.Rows[j]["codconceptogrupo"],
                    PrioridadDescuentoError = configuracionProcesoPrincipal.PrioridadDescuentoError,
                    EstadoPorFormula = configuracionProcesoPrincipal.EstadoPorFormula,
                    NominaRef = dt.Rows[j]["codnomina"].ToString(),
                    EsProcesoParcial = true,
                    ProcesoPrincipal = configuracionProcesoPrincipal
                });

            }

            // This is thrown before the copy, so nothing is copied when no process is found.
            if (listaProcesos.Count == 0) throw new ApplicationException("No se encuentran procesos de liquidación historicos para la vinculación");

            // Fecha inicial del histórico que se copia a la liquidación retroactiva
            DateTime fechaIncialHistorico = Fecha.MesesAtras(_fechaIniRetroactivo, mesesAtras + 1, DateTime.MinValue);
            // History is copied from fechaIncialHistorico, which is computed from mesesAtras + 1,
            // together with the process start and the retroactive start month.
            _liquidarRetroactivoBD.CopiarALiquidacionRetroactivo(_retroactivoVinculacion.NumVinculacion, fechaIncialHistorico, _fechaIniProceso, _fechaIniRetroactivo);

            return listaProcesos;
        }

        /// <summary>
        /// Carga los procesos que fueron iniciados luego de una fecha específica, o los procesos en los que se encuentra la vinculación en un tiempo especifico
        /// </summary>
        /// <param name="fechaIniProceso"></param>
        /// <param name="numVinculacion"></param>
        /// <param name="fechaIniRetroactivos"></param>
        /// <param name="fechaFinRetroactivos"></param>
        /// <returns>Datos del tipo: DataTable, con los procesos de liquidación </returns>
        public System.Data.DataTable CargarProcesosLiquidacion(DateTime fechaIniProceso, decimal numVinculacion, DateTime fechaIniRetroactivos, DateTime fechaFinRetroactivos)
        {
            System.Data.DataTable dt = _liquidarRetroactivoBD.CargarProcesosLiquidacion(fechaIniProceso, numVinculacion, fechaIniRetroactivos, fechaFinRetroactivos);

            return dt;
        }

        /// <summary>
        /// Realiza la eliminación de registros de la vinculación a procesar en _retroactivoVinculacion
        /// que fueron calculados en un proceso retroactivo anterior
        /// </summary>
        public void BorrarLiquidacionRetroactivo()
        {
            _liquidarRetroactivoBD.BorrarLiquidacionRetroactivo(_retroactivoVinculacion.NumVinculacion);
        }

        /// <summary>
        /// Metodo que cargar la configuración inicial del proceso del retroactivo de vinculacion
        /// </summary>
        public void IniciarRetroactivoVinculacion(ConfiguracionProceso configuracionProceso)
        {
            _evaluadorProPrc.InstanciarObjetos();
            _evaluadorProPrc.dNumVinculacion = _retroactivoVinculacion.NumVinculacion;
            _evaluadorProPrc.sProcOpcion = configuracionProceso.Opcion;
            _evaluadorProPrc.sProcLista = configuracionProceso.Lista;
            _evaluadorProPrc.sCodNomina = configuracionProceso.CodNomina;
            _evaluadorProPrc.iIniciarEn = configuracionProceso.IniciarEn;
            _evaluadorProPrc.bErroneos = configuracionProceso.Erroneos;
            _evaluadorProPrc.iCodProcesoLiquidacionDet = configuracionProceso.CodProcesoLiquidacionDet;
            _evaluadorProPrc.lCodProcesoEstado = configuracionProceso.CodProceso;
            _evaluadorProPrc.iCodProceso = configuracionProceso.Proceso;
            _evaluadorProPrc.oCodFrecuencia = configuracionProceso.CodFrecuencia;
            _evaluadorProPrc.dPrioridadDescuentoError = configuracionProceso.PrioridadDescuentoError;
            _evaluadorProPrc.bEstadoPorFormula = configuracionProceso.EstadoPorFormula;
            _evaluadorProPrc.sNominaRef = configuracionProceso.NominaRef;
            _evaluadorProPrc.dLimiteDiferenciaRetroactivo = configuracionProceso.LimiteDiferencia;
            _evaluadorProPrc.dtCargoMatriz = configuracionProceso.CargoMatriz;
            // Both frequency dates start at the cut date. The cast throws unless FechaCorte holds
            // a DateTime.
            _evaluadorProPrc.dtFechaIniFrec = (DateTime)configuracionProceso.FechaCorte;
            _evaluadorProPrc.dtFechaFinFrec = (DateTime)configuracionProceso.FechaCorte;
            _evaluadorProPrc.bdLiq.NumVinculacion = _evaluadorProPrc.dNumVinculacion;
            _evaluadorProPrc.iCodProcedencia = enumProcedenciaL.RV;

            _evaluadorProPrc.dCodEmpleado = _evaluadorProPrc.bdLiq.ObtenerCodEmpleado(_evaluadorProPrc.dNumVinculacion);
            // The employment list in LastOne is reloaded only when the employee differs from the
            // previous call.
            if (!_evaluadorProPrc.CodEmpleadoAnt.Equals(_evaluadorProPrc.dCodEmpleado))
                _evaluadorProPrc.LastOne = _evaluadorProPrc.bdLiq.VinculacionesListado(_evaluadorProPrc.dCodEmpleado, _evaluadorProPrc.dtFechaIniFrec, _evaluadorProPrc.dtFechaFinFrec);

            _evaluadorProPrc.CodEmpleadoAnt = _evaluadorProPrc.dCodEmpleado;

            // Only RV, HP and HA load the contract at this point. Other process codes call no load
            // here before the check below.
            if (_evaluadorProPrc.iCodProceso == enumProcesoL.RV)
                _evaluadorProPrc.bdLiq.CargarVinculacionRetroactivo(02, true);
            else if (_evaluadorProPrc.iCodProceso == enumProcesoL.HP)
                _evaluadorProPrc.bdLiq.CargarVinculacionRetroactivo(1, false);
            else if (_evaluadorProPrc.iCodProceso == enumProcesoL.HA)
                _evaluadorProPrc.bdLiq.CargarVinculacionRetroactivo(02, false);

            if (_evaluadorProPrc.bdLiq.TablaVinculacion.Rows.Count == 0) throw new ApplicationException("No existen datos de Vinculacion");

            // Only the first contract row is used.
            _evaluadorProPrc.drVinculacion = (LiquidacionDs.VinculacionRow)_evaluadorProPrc.bdLiq.TablaVinculacion.Rows[0];

            _evaluadorProPrc.bdLiq.CargarPensionado(_evaluadorProPrc.dNumVinculacion);
            // The pensioner row is optional. Without rows, drPensionado is left unchanged.
            if (_evaluadorProPrc.bdLiq.TablaPensionado.Count() > 0) _evaluadorProPrc.drPensionado = (LiquidacionDs.PensionadoRow)_evaluadorProPrc.bdLiq.TablaPensionado.Rows[0];

            Motor.Auditoria.Pista(_evaluadorProPrc.drVinculacion.CodEmpleado, "CL", "Liquidacion", "E", String.Format("Inicio CodProceso={0}, CodNomina ={1}", _evaluadorProPrc.iCodProceso, _evaluadorProPrc.sCodNomina));

            // Parámetros para cargar los conceptos por fechas
            _evaluadorProPrc.bdLiq.FechaIngreso = _evaluadorProPrc.drVinculacion.FechaIngresoEmpresa;
            _evaluadorProPrc.bdLiq.CodEmpleado = _evaluadorProPrc.drVinculacion.CodEmpleado;
            _evaluadorProPrc.dtFechaIngreso = _evaluadorProPrc.drVinculacion.FechaIngresoEmpresa;
            _evaluadorProPrc.dtFechaIngresoNomina = _evaluadorProPrc.drVinculacion.FechaIngresoNomina;

            // Carga Vinculacion
            _evaluadorProPrc.bdLiq.CargarVinculacionDet(_fechaIniRetroactivo, _retroactivoVinculacion.FechaFin, _evaluadorProPrc.iCodProceso, false);
            // Contract detail covers the whole retroactive window, from the first of the start
            // month to FechaFin, not each process on its own.
            if (_evaluadorProPrc.bdLiq.TablaVinculacionDet.Rows.Count == 0) throw new ApplicationException("No existen datos de VinculacionDet");

            // Carga Contratos
            _evaluadorProPrc.bdLiq.CargarContrato();

            // Iniciar controles para empezar a Liquidar
            _evaluadorProPrc.IniciarLiquidarVinculacion();

            // Cargar la liquidacion retroactiva individual
            _evaluadorProPrc.BorrarLiquidacionIndividualRetroactivos(_evaluadorProPrc.sCodNomina, _evaluadorProPrc.dNumVinculacion);
        }

        /// <summary>
        /// Metodo que cargar la configuración del proceso de retroactivo, específico por proceso
        /// </summary>
        public void IniciarRetroactivoVinculacionProceso(ConfiguracionProceso configuracionProceso)
        {
            // Datos para borrado de conceptos retroactivos y recalculo
            _evaluadorProPrc.sCodNomina = configuracionProceso.CodNomina;
            _evaluadorProPrc.sCodNominaHist = configuracionProceso.CodNomina;
            _evaluadorProPrc.iCodProcesoLiquidacionDet = configuracionProceso.CodProcesoLiquidacionDet;
            _evaluadorProPrc.iCodProceso = configuracionProceso.Proceso;
            _evaluadorProPrc.oFechaCorte = configuracionProceso.FechaCorte;
            _evaluadorProPrc.oCodConceptoGrupo = configuracionProceso.CodConceptoGrupo;
            _evaluadorProPrc.sNominaRef = configuracionProceso.NominaRef;
            _evaluadorProPrc.EsProcesoParcial = configuracionProceso.EsProcesoParcial;
            _evaluadorProPrc.ProcesoPrincipal = configuracionProceso.ProcesoPrincipal;

            // Carga el inicio y el fin del periodo de vinculación
            if (_evaluadorProPrc.iCodProceso == enumProcesoL.FLE)
            {
                // FLE starts from the dates left by the previous process, and DatosFrecuencia
                // replaces them with the payroll's frequency period. Other processes use the cut
                // date for both ends.
                DateTime _fechaIniFrec = _evaluadorProPrc.dtFechaIniFrec;
                DateTime _fechaFinFrec = _evaluadorProPrc.dtFechaFinFrec;

                // Carga el inicio y fin del periodo de frecuencia
                _evaluadorProPrc.bdLiq.DatosFrecuencia(_evaluadorProPrc.sCodNomina, ref _fechaIniFrec, ref _fechaFinFrec);

                _evaluadorProPrc.dtFechaIniFrec = _fechaIniFrec;
                _evaluadorProPrc.dtFechaFinFrec = _fechaFinFrec;
            }
            else
            {
                // The (string) cast requires CodConceptoGrupo to hold a string.
                _evaluadorProPrc.sCodConceptoGrupo = (string)_evaluadorProPrc.oCodConceptoGrupo;
                _evaluadorProPrc.dtFechaIniFrec = (DateTime)_evaluadorProPrc.oFechaCorte;
                _evaluadorProPrc.dtFechaFinFrec = (DateTime)_evaluadorProPrc.oFechaCorte;
            }

            // Eliminación de registros de la vinculación
            // que fueron liquidaciones retroactivas creadas por este proceso
            _liquidarRetroactivoBD.BorrarLiquidacionRetroactivo(_retroactivoVinculacion.NumVinculacion, configuracionProceso.CodNomina, (decimal)((int)configuracionProceso.Proceso), _fechaIniRetroactivo);

            // Iniciar por recalcular todo
            _evaluadorProPrc.NominaProcesada = false;

            // Carga valores liquidados en la nomina procesada
            _liquidacionHistorica = CargarConceptosLiquidacionHistorica(_retroactivoVinculacion.NumVinculacion, configuracionProceso.CodNomina, (decimal)((int)configuracionProceso.Proceso), _fechaIniRetroactivo, _retroactivoVinculacion.FechaFin, _evaluadorProPrc.dtFechaIniFrec, _evaluadorProPrc.dtFechaFinFrec);
            // ProcesarRetroactivoVinculacion and the grouped windows read this list, which was
            // loaded with the frequency dates set above. That branch must therefore run before the
            // load.
            _evaluadorProPrc.LiquidacionHistorica = _liquidacionHistorica;
        }

        /// <summary>
        /// Guarda los datos de liquidación de retroactivos de vinculación en la base de datos
        /// </summary>
        /// <param name="guardarAgrupandoValores">Valor que indica si se agrupan los valores al guardar en la tabla de retroactivos de vinculación</param>
        public void GuardarRetroactivoVinculacion(bool guardarAgrupandoValores)
        {
            string Clave; string tabla;

            // The differences are computed for the evaluator's current payroll and process.
            List<Modelo.LiquidacionConcepto> liquidacionRetroactivo = ProcesarRetroactivoVinculacion(_evaluadorProPrc.dNumVinculacion, _evaluadorProPrc.sCodNomina, (decimal)((int)_evaluadorProPrc.iCodProceso));

            // En el caso de agrupar los valores se guardan los registros en la tabla LIQUIDACIONRETROACTIVO_TCL
            // para poder agrupar los registros por fecha
            tabla = guardarAgrupandoValores ? "LIQUIDACIONRETROACTIVO_TCL" : "LIQUIDACION_TCL";
            // Grouped rows keep the current process code, which the grouped pass uses to read them
            // back. Direct rows carry the principal process.
            var codproceso = guardarAgrupandoValores ? _evaluadorProPrc.iCodProceso : _evaluadorProPrc.ProcesoPrincipal.Proceso;
            // A new LiquidacionBD is bound to the chosen table for this call and disposed in
            // finally.
            LiquidacionBD bdLiqDet = new LiquidacionBD(Motor, tabla);

            try
            {
                bdLiqDet.CodEmpleado = _evaluadorProPrc.bdLiq.CodEmpleado;
                bdLiqDet.NumVinculacion = _evaluadorProPrc.bdLiq.NumVinculacion;

                foreach (var itemConsolidado in liquidacionRetroactivo)
                {
                    _evaluadorProPrc.sCodConcepto = itemConsolidado.CodConcepto;

                    // A concept whose difference lines net to zero is skipped. RJ counts as + and
                    // every other class (RI, VN) as -. Example: RJ 100 and RI 100 for the same
                    // concept cancel, and no line of that concept is inserted.
                    if (liquidacionRetroactivo.Where(x => x.CodConcepto == itemConsolidado.CodConcepto).Sum(x => x.Valor * (x.ClaseConcepto == "RJ" ? +1 : -1)) == 0M) continue;

                    // In grouped mode the valor column is written as 0 and the amount goes only to
                    // valororigen. The grouped pass then reads amounts through campoValor
                    // "VALORINI".
                    decimal valor = guardarAgrupandoValores ? 0 : itemConsolidado.Valor;
                    Clave = _evaluadorProPrc.ClaveLiquidacion(itemConsolidado.CodConcepto, itemConsolidado.Fecha, enumProcedenciaL.RV, _evaluadorProPrc.ProcesoPrincipal.CodNomina, itemConsolidado.Valor);

                    // iSec++ advances the evaluator's own sequence once per inserted row.
                    bdLiqDet.InsertarLiquidacion(
                        itemConsolidado.CodConcepto,
                        itemConsolidado.Fecha,
                        itemConsolidado.CodEsquema,
                        enumProcedenciaL.RV,
                        _evaluadorProPrc.ProcesoPrincipal.CodNomina,
                        _evaluadorProPrc.iSec++,
                        _evaluadorProPrc.dVinculacionDet,
                        itemConsolidado.ClaseConcepto,
                        itemConsolidado.TipoConcepto,
                        codproceso, //proceso
                        valor,//valor
                        itemConsolidado.Valor, //valororigen
                        (DateTime)_evaluadorProPrc.ProcesoPrincipal.FechaCorte,  //FechaCorte
                        itemConsolidado.FechaIni, //fechaini
                        "P", //tiponomina
                        Clave, //clave
                        itemConsolidado.CodCentroCosto,
                        _evaluadorProPrc.sCodNomina, //codnominapordefecto
                        DBNull.Value,
                        DBNull.Value
                        );
                }
            }
            finally
            {
                bdLiqDet.Dispose();
            }

            // Agrupar los valores guardados en LIQUIDACIONRETROACTIVO_TCL
            if (guardarAgrupandoValores)
                if (liquidacionRetroactivo.Count > 0) GuardarRetroactivoVinculacionAgrupado();

        }

        /// <summary>
        /// Guarda los datos de liquidación agrupados de retroactivos de vinculación en la base de datos
        /// </summary>
        public void GuardarRetroactivoVinculacionAgrupado()
        {
            DateTime? fechaIni = null;
            int n; string Clave;

            List<Modelo.LiquidacionConcepto> liquidacionRetroactivo = new List<Modelo.LiquidacionConcepto>();
            Modelo.LiquidacionConcepto liquidacionConcepto;
            List<ErrorEval> errores = new List<ErrorEval>();

            LiquidacionBD bdLiqRetroactivo = new LiquidacionBD(Motor);

            try
            {
                
                // The sequence is copied to a local and advanced only here. These inserts do not
                // move _evaluadorProPrc.iSec, unlike the non-grouped inserts, which use iSec++.
                int sec = _evaluadorProPrc.iSec;

                bdLiqRetroactivo.CodEmpleado = _evaluadorProPrc.bdLiq.CodEmpleado;
                bdLiqRetroactivo.NumVinculacion = _evaluadorProPrc.bdLiq.NumVinculacion;

                List<DateTime> fechas = _liquidacionHistorica.Where(x => x.CodConcepto != "BONSE").GroupBy(x => x.Fecha).Select(x => x.Key).OrderBy(x => x).ToList();
                // Amounts come from "VALORINI", the original liquidation value, because rows
                // written in grouped mode hold 0 in valor.
                List<Modelo.LiquidacionConcepto> liquidacionRetroactivos = CargarConceptosLiquidacionRetroactivo(_evaluadorProPrc.dNumVinculacion, _evaluadorProPrc.ProcesoPrincipal.CodNomina, (decimal)((int)_evaluadorProPrc.iCodProceso), _fechaIniRetroactivo, _evaluadorProPrc.sCodNomina, "VALORINI");

                foreach (DateTime fecha in fechas)
                {
                    // Windows are split at each historic date, with BONSE excluded. Example:
                    // historic dates of 31 Jan and 28 Feb with retroactive dates from 15 Jan to 10
                    // Mar give the windows 15–31 Jan and 1 Feb–10 Mar. The first window starts at
                    // the earliest retroactive date, and the last window reaches the latest
                    // retroactive date when that is later.
                    DateTime fechaFin = fecha;
                    // The dates are distinct after GroupBy, so IndexOf gives the loop position.
                    n = fechas.IndexOf(fecha);

                    // Cuando es diferente del primer periodo liquidado la fecha de inicio equivale al día siguiente del fin del otro periodo
                    if (n > 0)
                        fechaIni = fechas[n - 1].AddDays(1);
                    // Cuando es el primer periodo liquidado la fecha de inicio equivale al periodo de menor fecha de los retroactivos
                    else if (liquidacionRetroactivos.Count > 0)
                        fechaIni = liquidacionRetroactivos.Min(x => x.Fecha);

                    // Cuando es el último periodo liquidado la fecha final equivale al periodo de mayor fecha de los retroactivos, siempre que exista
                    if (n == fechas.Count - 1 && liquidacionRetroactivos.Count > 0)
                        fechaFin = fechaFin >= liquidacionRetroactivos.Max(x => x.Fecha) ? fechaFin : liquidacionRetroactivos.Max(x => x.Fecha);

                    // Realiza ajuste en la sumatoria del total ingresos y egresos
                    List<Modelo.LiquidacionConcepto> liquidacionConceptos = liquidacionRetroactivos
                        .Where(x => x.Fecha >= fechaIni && x.Fecha <= fechaFin)
                        .OrderBy(x => x.Fecha)
                        .GroupBy(x => new { x.CodConcepto })
                        .Select(x => new Modelo.LiquidacionConcepto
                        {
                            CodConcepto = x.Key.CodConcepto,
                            Valor = x.Sum(y => y.Valor * ((y.ClaseConcepto == "RJ" || y.ClaseConcepto == "VN") ? +1 : -1)),
                            Fecha = x.Max(y => y.Fecha),
                            FechaIni = x.Min(y => y.FechaIni),
                            TipoConcepto = x.LastOrDefault().TipoConcepto,
                            CodEsquema = x.LastOrDefault().CodEsquema,
                            CodCentroCosto = x.LastOrDefault().CodCentroCosto,
                            PrioridadDescuento = x.LastOrDefault().PrioridadDescuento,
                            ClaseConcepto = x.LastOrDefault().ClaseConcepto
                        }).ToList();

                    // Each concept's rows in the window were netted with RJ and VN as + and the
                    // other classes as -. For example, RJ 300 and RI 100 give 200. Fecha is the
                    // latest date and FechaIni the earliest, and the remaining fields come from
                    // the group's last row by date.
                    foreach (Modelo.LiquidacionConcepto concepto in liquidacionConceptos)
                    {
                        liquidacionConcepto = new Modelo.LiquidacionConcepto
                        {
                            CodConcepto = concepto.CodConcepto,
                            Fecha = concepto.Fecha,
                            FechaIni = concepto.FechaIni,
                            CodEsquema = concepto.CodEsquema,
                            CodCentroCosto = concepto.CodCentroCosto
                        };

                        liquidacionConcepto.ClaseConcepto = concepto.Valor > 0 ? concepto.ClaseConcepto : "RI";
                        liquidacionConcepto.TipoConcepto = CambiarNaturalezaConcepto(liquidacionConcepto.ClaseConcepto, concepto.TipoConcepto);

                        liquidacionConcepto.Valor = Math.Abs(concepto.Valor);

                        // This applies the same priority rule as ProcesarRetroactivoVinculacion,
                        // after the class has been decided from the sign of the net value.
                        liquidacionConcepto.PrioridadDescuento = liquidacionConcepto.ClaseConcepto == "RI" && (concepto.TipoConcepto == "I" || concepto.TipoConcepto == "D") ? ((concepto.TipoConcepto == "I" ? 1 : -Math.Abs(concepto.PrioridadDescuento))) : concepto.PrioridadDescuento;

                        liquidacionRetroactivo.Add(liquidacionConcepto);
                    }
                }

                // Ascending priority puts reversed deductions first. An RI of a former deduction
                // becomes income with a negative priority, while a reversed income becomes a
                // deduction with priority 1. Most income is therefore added before deductions are
                // checked.
                foreach (Modelo.LiquidacionConcepto itemConsolidado in liquidacionRetroactivo.OrderBy(x => x.PrioridadDescuento))
                {   
                    _evaluadorProPrc.sCodConcepto = itemConsolidado.CodConcepto;

                    if (itemConsolidado.TipoConcepto == "I")
                        _totalIngresos += itemConsolidado.Valor;
                    else if (itemConsolidado.TipoConcepto == "D")
                    {
                        // A deduction that would leave cumulative income minus deductions below
                        // zero stops the run. Example: income 500, deductions 400 and a new
                        // deduction of 150 give 500 - 550 = -50, which throws. Both branches below
                        // throw the same message.
                        if ((_totalIngresos - (_totalEgresos + itemConsolidado.Valor)) < 0)
                        {
                            if (itemConsolidado.PrioridadDescuento <= _evaluadorProPrc.dPrioridadDescuentoError && _retroactivoVinculacion.CodVinculacionEstado == 1)
                                throw new ApplicationException(string.Format("El descuento {0} de valor {1} de la nomina {2} no pudo ser aplicado. Revise y vuelva a liquidar.", itemConsolidado.CodConcepto, itemConsolidado.Valor, _evaluadorProPrc.sNominaRef));

                            throw new ApplicationException(string.Format("El descuento {0} de valor {1} de la nomina {2} no pudo ser aplicado. Revise y vuelva a liquidar.", itemConsolidado.CodConcepto, itemConsolidado.Valor, _evaluadorProPrc.sNominaRef));
                        }

                        _totalEgresos += itemConsolidado.Valor;
                    }

                    Clave = _evaluadorProPrc.ClaveLiquidacion(itemConsolidado.CodConcepto, itemConsolidado.Fecha, enumProcedenciaL.RV, _evaluadorProPrc.ProcesoPrincipal.CodNomina, itemConsolidado.Valor);

                    bdLiqRetroactivo.InsertarLiquidacion(
                        itemConsolidado.CodConcepto,
                        itemConsolidado.Fecha,
                        itemConsolidado.CodEsquema,
                        enumProcedenciaL.RV,
                        _evaluadorProPrc.ProcesoPrincipal.CodNomina,
                        sec++,
                        _evaluadorProPrc.dVinculacionDet,
                        itemConsolidado.ClaseConcepto,
                        itemConsolidado.TipoConcepto,
                        _evaluadorProPrc.ProcesoPrincipal.Proceso, //proceso
                        itemConsolidado.Valor,
                        itemConsolidado.Valor, //valororigen
                        (DateTime)_evaluadorProPrc.ProcesoPrincipal.FechaCorte,  //FechaCorte
                        itemConsolidado.FechaIni, //fechaini
                        "P", //tiponomina
                        Clave, //clave
                        itemConsolidado.CodCentroCosto,
                        _evaluadorProPrc.sNominaRef, //codnominapordefecto
                        DBNull.Value,
                        DBNull.Value
                        );
                }
            }

            finally
            {
                bdLiqRetroactivo.Dispose();
            }

            foreach (ErrorEval itemError in errores)
            {
                _evaluadorProPrc.InsertarMensaje(itemError.Tipo, "[" + itemError.CodConcepto + "]" + itemError.Error);
            }

        }

        /// <summary>
        /// Procesa los conceptos que se liquidaron en el retroactivo y los que fueron llevados del calculo historico de nomina calculando las diferencias entre ellos en cada concepto
        /// </summary>
        /// <param name="numVinculacion">Número de la vinculación a liquidar</param>
        /// <param name="codNomina">Código de la nomina procesada</param>
        /// <param name="codProceso">Código del proceso en el que se procesa la nomina</param>
        /// <returns>Lista de conceptos con las diferencias entre los valores liquidados del retroactivo y los provenientes de liquidación historica</returns>
        private List<Modelo.LiquidacionConcepto> ProcesarRetroactivoVinculacion(decimal numVinculacion, string codNomina, decimal codProceso)
        {
            List<Modelo.LiquidacionConcepto> liquidacionRetroactivo = new List<Modelo.LiquidacionConcepto>();

            // Cargar lo liquidado en el retroactivo
            List<Modelo.LiquidacionConcepto> liquidacionRetroactivos = CargarConceptosLiquidacionRetroactivo(numVinculacion, codNomina, codProceso, _fechaIniRetroactivo);

            decimal valor, valorDiff; string RIRD, RIRCOM;

            // Ciclo sobre los conceptos liquidados en el retroactivo para determinar diferencias
            foreach (Modelo.LiquidacionConcepto concepto in liquidacionRetroactivos)
            {
                // Buscar el concepto liquidado en periodo historico
                valor = BuscarConceptoHistorico(concepto.CodConcepto, concepto.FechaIni > new DateTime(concepto.FechaIni.Year, concepto.FechaIni.Month, 1) ? new DateTime(concepto.FechaIni.Year, concepto.FechaIni.Month, 1) : concepto.FechaIni, concepto.Fecha);

                // A concept with a historic total of zero always produces a line, even when its
                // new value is also zero.
                if (valor == 0 || valor != concepto.Valor)
                {
                    // Determinar la clase del concepto que se cargara en el retroactivo
                    RIRD = valor <= concepto.Valor ? (valor == 0 && valor != concepto.Valor ? "VN" : "RJ") : "RI";
                    RIRCOM = CambiarNaturalezaConcepto(RIRD, concepto.TipoConcepto);

                    valorDiff = Math.Abs(concepto.Valor - valor);

                    // For RI rows, income gets priority 1 and deductions get -|priority|. Reversed
                    // deductions, which turn into income, therefore sort before rows with
                    // non-negative priority. The other classes keep their own priority.
                    decimal prioridategresoRD = RIRD == "RI" && (concepto.TipoConcepto == "I" || concepto.TipoConcepto == "D") ? ((concepto.TipoConcepto == "I" ? 1 : -Math.Abs(concepto.PrioridadDescuento))) : concepto.PrioridadDescuento;

                    // Crear concepto diferencia en el retroactivo
                    liquidacionRetroactivo.Add(new Modelo.LiquidacionConcepto
                    {
                        CodConcepto = concepto.CodConcepto,
                        TipoConcepto = RIRCOM,
                        ClaseConcepto = RIRD,
                        Fecha = concepto.Fecha,
                        FechaIni = concepto.FechaIni,
                        Valor = valorDiff,
                        CodEsquema = concepto.CodEsquema,
                        CodCentroCosto = concepto.CodCentroCosto,
                        PrioridadDescuento = prioridategresoRD
                    });
                }
            }

            // carga los conceptos en _liquidacionHistorica que no fueron liquidados en retroactivo
            // para crear los registros de retroactivos RI
            var liquidacionHistorica = _liquidacionHistorica.Where(x => 
                                        !liquidacionRetroactivos.Any(y => y.CodConcepto == x.CodConcepto && 
                                        (x.FechaIni >= (y.FechaIni > new DateTime(y.FechaIni.Year, y.FechaIni.Month, 1) ? new DateTime(y.FechaIni.Year, y.FechaIni.Month, 1) : y.FechaIni)) && (x.FechaIni <= y.Fecha)));

            foreach (Modelo.LiquidacionConcepto concepto in liquidacionHistorica)
            {
                RIRCOM = CambiarNaturalezaConcepto("RI", concepto.TipoConcepto);

                // Every row here is RI, so income gets priority 1 and a deduction gets minus its
                // absolute priority. This is the same rule used for the differences above.
                decimal prioridategresoRD = concepto.TipoConcepto == "I" || concepto.TipoConcepto == "D" ? (concepto.TipoConcepto == "I" ? 1 : -Math.Abs(concepto.PrioridadDescuento)) : concepto.PrioridadDescuento;

                liquidacionRetroactivo.Add(new Modelo.LiquidacionConcepto
                {
                    CodConcepto = concepto.CodConcepto,
                    TipoConcepto = RIRCOM,
                    ClaseConcepto = "RI",
                    Fecha = concepto.Fecha,
                    FechaIni = concepto.FechaIni,
                    Valor = concepto.Valor,
                    CodEsquema = concepto.CodEsquema,
                    CodCentroCosto = concepto.CodCentroCosto,
                    PrioridadDescuento = prioridategresoRD
                });
            }

            // Ordena los valores por fecha y prioridad descuento que sirve para identificar el orden del evento sumarlo y restarlo
            List<Modelo.LiquidacionConcepto> difLiquidacion = liquidacionRetroactivo
                                                        .OrderBy(x => x.PrioridadDescuento)
                                                        .OrderBy(x => x.Fecha)
                                                        .ToList();

            return difLiquidacion;
        }

        /// <summary>
        /// Carga los conceptos liquidados en la nomina/procesos historico
        /// </summary>
        /// <param name="numVinculacion">Número de la vinculacion</param>
        /// <param name="codNomina">Nomina procesada</param>
        /// <param name="codProceso">Proceso en el que fue procesado</param>
        /// <param name="fechaIniRetroactivo">Fecha inicial del retroactivo</param>
        /// <param name="fechaIniFrecuencia">Fecha inicio de frecuencia del retroactivo</param>
        /// <param name="fechaFinFrecuencia">Fecha fin de frecuencia del retroactivo</param>
        /// <param name="fechaFinRetroactivo">Fecha fin del retroactivo</param>
        /// <returns>Listado de Modelo.LiquidacionConcepto con el acumulado por cada concepto liquidado en la nomina historica con el tipo del mismo</returns>
        private List<Modelo.LiquidacionConcepto> CargarConceptosLiquidacionHistorica(decimal numVinculacion, string codNomina, decimal codProceso, DateTime fechaIniRetroactivo, DateTime fechaFinRetroactivo, DateTime fechaIniFrecuencia, DateTime fechaFinFrecuencia)
        {
            List<int> codProcesosExcluir = new List<int> { 13, 21, 20 };

            System.Data.DataTable dt = _liquidarRetroactivoBD.CargarConceptosLiquidacionHistorica(numVinculacion, codNomina, codProceso, codProcesosExcluir, fechaIniRetroactivo, fechaFinRetroactivo, fechaIniFrecuencia, fechaFinFrecuencia);
            List<Modelo.LiquidacionConcepto> liquidacion = CargarConceptosLiquidacion(dt);

            return liquidacion;
        }

        /// <summary>
        /// Carga los conceptos liquidados en la nomina/procesos en proceso dado que son retroactivos
        /// </summary>
        /// <param name="numVinculacion">Número de la vinculacion</param>
        /// <param name="codNomina">Nomina procesada</param>
        /// <param name="codProceso">Proceso en el que fue procesado</param>
        /// <param name="fechaIniRetroactivo">Fecha inicial del retroactivo</param>
        /// <param name="nominaRef">En caso de ser llamado desde la generación de la liquidación, envia nominaRef: Los conceptos requeridos corresponden a ese periodo iniciando en esa fecha de retroactivo.</param>
        /// <param name="campoValor">Campo del que se toma el valor; 'VALORINI' trae el valor original de la liquidación.</param>
        /// <returns>Listado de Modelo.LiquidacionConcepto con el acumulado por cada concepto liquidado en la nomina retroactiva con el tipo del mismo</returns>
        private List<Modelo.LiquidacionConcepto> CargarConceptosLiquidacionRetroactivo(decimal numVinculacion, string codNomina, decimal codProceso, DateTime fechaIniRetroactivo, string nominaRef = "", string campoValor = "valor")
        {
            System.Data.DataTable dt = _liquidarRetroactivoBD.CargarConceptosLiquidacionRetroactivo(numVinculacion, codNomina, codProceso, fechaIniRetroactivo, nominaRef, campoValor);
            List<Modelo.LiquidacionConcepto> liquidacion = CargarConceptosLiquidacion(dt);

            return liquidacion;
        }

        /// <summary>
        /// Carga los conceptos liquidados en la nomina/procesos
        /// </summary>
        /// <param name="dt">Datatable con los datos a devolver</param>
        /// <returns>Listado de LiquidacionConcepto con los datos cargados desde el datatable con el tipo del mismo</returns>
        private List<Modelo.LiquidacionConcepto> CargarConceptosLiquidacion(System.Data.DataTable dt)
        {
            List<Modelo.LiquidacionConcepto> conceptos = new List<Modelo.LiquidacionConcepto>();

            // An empty table gives an empty list. Otherwise each column is cast directly, so a
            // null or differently typed value throws InvalidCastException.
            if (dt.Rows.Count > 0)
            {
                conceptos = dt.AsEnumerable().Select(x => new Modelo.LiquidacionConcepto
                {
                    CodConcepto = x["codconcepto"].ToString(),
                    TipoConcepto = x["tipoconcepto"].ToString(),
                    ClaseConcepto = x["claseconcepto"].ToString(),
                    Fecha = (DateTime)x["fecha"],
                    FechaIni = (DateTime)x["fechaini"],
                    Valor = (decimal)x["valor"],
                    CodEsquema = (decimal)x["codesquema"],
                    CodCentroCosto = x["codcentrocosto"].ToString(),
                    PrioridadDescuento = (decimal)x["prioridaddescuento"]
                }).ToList();
            }

            return conceptos;
        }

        /// <summary>
        /// Busca el concepto liquidado historico en lo cargado en la variable _liquidacionHistorica
        /// </summary>
        /// <param name="codConcepto">Código del concepto</param>
        /// <param name="fechaIni">Fecha desde donde se busca el concepto</param>
        /// <param name="fecha">Fecha hasta donde se busca el concepto</param>
        /// <returns>valor: Retorna el valor acumulado para dicho concepto encontrado en la liquidacion historica en el rango de fechas dado</returns>
        private decimal BuscarConceptoHistorico(string codConcepto, DateTime fechaIni, DateTime fecha)
        {
            // This matches history rows that overlap the range: Fecha on or after fechaIni and
            // FechaIni on or before fecha. Several matches are summed, and no match sums to 0.
            var result = _liquidacionHistorica.Where(x => x.CodConcepto == codConcepto && x.Fecha >= fechaIni && x.FechaIni <= fecha);

            if (result != null) return result.Sum(x => x.Valor);

            return 0;
        }

        /// <summary>   
        /// Cambia la naturaleza del concepto para cuando este se aplica de manera inversa
        /// </summary>
        /// <param name="claseConcepto">Cambia la naturaleza del concepto</param>
        /// <param name="tipoConcepto">Dato sobre el que se realiza el cambio de naturaleza</param>
        /// <returns>Retorna el tipo de naturaleza cambiada al concepto</returns>
        private string CambiarNaturalezaConcepto(string claseConcepto, string tipoConcepto)
        {
            if (claseConcepto == "RI")
            {
                if (tipoConcepto == "I")
                    return "D";
                else if (tipoConcepto == "D")
                    return "I";
                else
                    return tipoConcepto;
            }
            else
                return tipoConcepto;
        }

        #endregion
        #endregion

    }

}
