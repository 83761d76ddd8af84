/*
 * Runs payroll projections and wraps the data calls that store, list, check and delete projection
 * processes, their results and their error messages. InicializarProcesoProyeccion checks the
 * request with a second instance and opens a process state record. It then starts a background
 * task on a new instance built with the three-argument constructor, which runs
 * ProcesarLiquidacionProyeccion. That run reads the cut-off date, picks the positions (cargo and
 * grado), deletes earlier results, loads global variables into Simbolos and loads the formulas.
 * For each position it evaluates every formula with DoEvaluate, a postfix stack evaluator, and
 * adds the results to ModeloIntermedio. It saves the results and the collected errors at the end.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.CL.Proceso
{
    public class ProyeccionNominaPrc : BasePrc
    {
        #region Atributos vacios
        /// <summary>
        /// Errors gathered during a run, one per failed position plus one for a failure outside the
        /// position loop; GuardarMensajesError writes the whole list at the end of
        /// ProcesarLiquidacionProyeccion, on both the success and the failure path.
        /// </summary>
        List<ErrorInfo> Errores = new List<ErrorInfo>();
        /// <summary>
        /// Positions to process. CargueDeCargo sets it, and ProcesarLiquidacionProyeccion replaces
        /// it with the selection for the run. It drives the per-position loop and is the
        /// denominator of the progress percentage.
        /// </summary>
        List<CargoE> CargoLista;
        /// <summary>
        /// Every concept row computed in the run, for every position, piles up here.
        /// FormulaCalculada and FormulaValor search it so that a later formula can read a concept
        /// already computed for the same cargo and grado. GuardarProyeccion inserts the whole list
        /// at the end.
        /// </summary>
        private List<ProyeccionLiquidacion_MCL> ModeloIntermedio = new List<ProyeccionLiquidacion_MCL>();
        /// <summary>
        /// Updates the process state record. InicializarProcesoProyeccion and
        /// ProcesarLiquidacionProyeccion each create it again, so the instance from the constructor
        /// is not the one they use.
        /// </summary>
        private ProcesoEstadoPrc prcProcesoEstado;
        /// <summary>
        /// Number of positions attempted so far, failed ones included. It is incremented before
        /// each position's work and feeds the status text and the progress percentage.
        /// </summary>
        private int Inicio = 0;
        /// <summary>
        /// Symbol table for ~ tokens: global variables from CargarVariables plus GRADOPROYECCION,
        /// CARGO and BASICO for the current position. Keys are case-sensitive strings, and 100 is
        /// only the starting capacity.
        /// </summary>
        private Hashtable Simbolos = new Hashtable(100);
        /// <summary>
        /// Memo of PorcRteFte and Rango lookups keyed by a text built from their arguments; it is
        /// emptied after each position.
        /// </summary>
        private Hashtable CacheFunciones = new Hashtable(30);
        /// <summary>
        /// Formulas of the concept group, evaluated in list order for each position. The order
        /// matters because a formula can only read concepts that earlier formulas have already
        /// added to ModeloIntermedio.
        /// </summary>
        private List<FormulaE> FormulaLista;
        /// <summary>
        /// Input of the background run. Only the three-argument constructor sets it, and
        /// ProcesarLiquidacionProyeccion and EvaluarFormulas read it without a null check.
        /// </summary>
        private ProyeccionNominaProceso ModeloInicialThread;
        /// <summary>
        /// Last result row built by EvaluarFormulas; each row is also added to ModeloIntermedio.
        /// </summary>
        private ProyeccionLiquidacion_MCL ModeloFinal;
        private ProyeccionMensaje_MCL ModeloErr;

        public LiquidacionBD bdLiq { get; set; }
        private ParallelOptions MaxProcessNumber = new ParallelOptions { MaxDegreeOfParallelism = 2 };
        /// <summary>
        /// The fields from here to _PlantaActual describe the position being processed. They are
        /// set at the top of each loop pass and read by the symbol loader, the concept lookups and
        /// the error records.
        /// </summary>
        private string _Grado;
        private string _CodCargo;
        private string _CodCargoEmpresa;
        private decimal _Basico;
        /// <summary>
        /// Current staff count for the position when TIPO is "Ampliacion", otherwise 0;
        /// EvaluarFormulas multiplies it into the planta columns.
        /// </summary>
        private decimal _PlantaActual;
        /// <summary>
        /// Identifier of the process state record that every EstadoSet call in the run updates.
        /// </summary>
        private long lCodProcesoEstado;
        /// <summary>
        /// Concept being evaluated, kept in a field so an error record can name it; after the
        /// formula loop it still holds the last concept.
        /// </summary>
        private string sCodConcepto;
        /// <summary>
        /// Current token of DoEvaluate, kept as a field; DoEvaluate sets it to an empty string when
        /// it finishes a formula.
        /// </summary>
        private string sToken;

        /// <summary>
        /// Token prefixes read by DoEvaluate: @ calls a function, ~ reads a symbol or an earlier
        /// concept, ^ pushes a string literal, and the ":" token negates the top value.
        /// </summary>
        const char PREFIJO_FUNCION = '@';
        const char PREFIJO_SYMBOL = '~';
        const char PREFIJO_CADENA = '^';
        const string UNARY_NEG_STR = ":";
        #endregion
        #region atributos entrada
        /// <summary>
        /// Concept group whose formulas CargarFormulacion loads for every projection run.
        /// </summary>
        const string CodConceptoGrupo = "PRONOMP";
        private string _CodProyeccionProceso;
        /// <summary>
        /// Cut-off date of the projection process, read at the start of the run; CargarVariables,
        /// Rango and PorcRteFte use it.
        /// </summary>
        private DateTime _FechaIni;
        private readonly Motor _motor;
        private readonly Motor _motor2;
        private readonly string CodProyeccionProceso;

        #endregion
        #region Metodos

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Parametro de conexion</param>
        /// <param name="Proyeccion">Modelo de entrada</param>
        /// <param name="CodProceso">Codigo del proceso</param>
        public ProyeccionNominaPrc(Motor MotorBD, ProyeccionNominaProceso Proyeccion, long CodProceso) : base(MotorBD)
        {
            // This constructor is meant for the background run. It stores the process state id and
            // the input model, and creates the state and liquidation helpers that the run needs.
            _motor = MotorBD;
            ModeloInicialThread = Proyeccion;
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado = new ProcesoEstadoPrc(_motor);
            bdLiq = new LiquidacionBD(_motor);
        }

        /// <summary>
        /// Constructor secundario de la clase
        /// </summary>
        /// <param name="MotorBD">parametro de conexion</param>
        public ProyeccionNominaPrc(Motor MotorBD) : base(MotorBD)
        {
            // Only the connection is stored here. ModeloInicialThread, prcProcesoEstado and bdLiq
            // stay null, so an instance built this way suits validation, lookups and inserts but
            // not ProcesarLiquidacionProyeccion or the @porcrtefte and @rango functions.
            _motor = MotorBD;
        }

        /// <summary>
        /// Metodo que inicializa la lista de cargos
        /// </summary>
        /// <param name="CargoListaIns">lista de cargos necesarios para el proceso.</param>
        public void CargueDeCargo(List<CargoE> CargoListaIns)
        {
            // ProcesarLiquidacionProyeccion overwrites this list with its own selection, so a
            // value set here holds only until a run starts.
            CargoLista = CargoListaIns;
        }

        #region Filtros

        /// <summary>
        /// Metodo de filtrado
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        /// <returns></returns>
        public List<ProyeccionConsultaE> FiltroConsulta(ProyeccionProceso_MCL Modelo)
        {
            List<ProyeccionConsultaE> Filtro = null;

            // Each data wrapper opens its own ProyeccionNominaDB and disposes it when the using
            // block ends, after the result has been read.
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                Filtro = bdProyeccion.FiltroConsulta(Modelo);
            }

            return Filtro;
        }

        /// <summary>
        /// Metodo de filtrado
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        /// <returns></returns>
        public List<ProyeccionProcesoE> Filtrar(ProyeccionProceso_MCL Modelo)
        {
            List<ProyeccionProcesoE> Filtro = null;

            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                Filtro = bdProyeccion.Filtro(Modelo);
            }

            return Filtro;
        }

        /// <summary>
        /// Metodo que busca un proceso de proyeccion anterior.
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        /// <returns></returns>
        public List<ProyeccionProcesoE> EsProcesoExistente(ProyeccionProceso_MCL Modelo)
        {
            List<ProyeccionProcesoE> Filtro = null;

            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                Filtro = bdProyeccion.EsProcesoExistente(Modelo);
            }

            return Filtro;
        }

        /// <summary>
        /// Metodo que recibe el tipo de proyeccion y retorna su codigo.
        /// </summary>
        /// <param name="ProyeccionTipo">Tipo de proyeccion</param>
        /// <returns></returns>
        public decimal ObtenerCodProyeccionTipo(string ProyeccionTipo)
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccion.ObtenerCodProyeccionTipo(ProyeccionTipo);
            }
        }

        /// <summary>
        /// Metodo que actualiza un proceso de proyeccion
        /// </summary>
        /// <param name="Modelo">Modelo del proceso de proyeccion.</param>
        /// <returns></returns>
        public ProyeccionProceso_MCL Actualizar(ProyeccionProceso_MCL Modelo)
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                bdProyeccion.Actualizar(Modelo);
            }
            return Modelo;
        }

        /// <summary>
        /// Metodo que valida las entradas del proceso de proyeccion
        /// </summary>
        /// <param name="modelo">Modelo de entrada</param>
        /// <param name="listProyeccionProceso">Lista de datos</param>
        /// <param name="sModo">Modo en que se invoca</param>
        /// <param name="ExisteProceso">Proceso existente</param>
        /// <returns></returns>
        public string ValidacionesProyeccionProceso(ProyeccionProceso_MCL modelo, List<ProyeccionProcesoE> listProyeccionProceso,
            string sModo, List<ProyeccionProcesoE> ExisteProceso = null)
        {
            // Checks run in order, and the first failure returns its message, which starts with a
            // space; an empty string means all checks passed. A null CODPROYECCIONPROCESO is
            // allowed here and only a non-numeric value is rejected.
            if (modelo.CODPROYECCIONPROCESO != null && !EVROLIN.HG.Comun.Validar.EsNumero(modelo.CODPROYECCIONPROCESO.ToString()))
                return " El codigo de proceso de proyeccion no es valido.";

            if (modelo.PROYECCIONPROCESO == null)
                return " La descripcion del proceso de proyeccion ingresada no es valida.";

            // The date must format and parse as a date, and DateTime.MinValue, the default of an
            // unset DateTime, is rejected as well.
            if (!EVROLIN.HG.Comun.Validar.EsFecha(modelo.FECHACORTE.ToShortDateString()) || modelo.FECHACORTE == DateTime.MinValue)
                return " La fecha de corte ingresada no es valida.";

            // An existing process with the same code blocks only insert mode "I"; other modes pass
            // even when ExisteProceso has rows.
            if (ExisteProceso != null)
                if (ExisteProceso.Any() && sModo == "I")
                    return " Ya existe una proyección con este código.";

            return "";
        }

        /// <summary>
        /// Metodo que valida los parametros de entrada cuando se quieren eliminar mensajes de un proceso de proyeccion.
        /// </summary>
        /// <param name="modelo">Modelo de entrada</param>
        /// <returns></returns>
        public string ValidacionesProyeccionProcesoMensaje(ProyeccionNominaProceso modelo)
        {
            // Only a null process code fails; any other value returns the empty string.
            if (modelo.CODPROYECCIONPROCESO == null)
                return " El codigo de proceso de proyeccion no es valido.";
            return "";
        }

        /// <summary>
        /// Metodo que realiza validaciones de filtrado
        /// </summary>
        /// <param name="modelo">Modelo de entrada</param>
        /// <param name="listProyeccionProceso">lista de datos de entrada</param>
        /// <param name="sModo">modo de invocacion</param>
        /// <returns></returns>
        public string ValidacionesProyeccionProcesoFiltro(ProyeccionProceso_MCL modelo, List<ProyeccionProcesoE> listProyeccionProceso,
            string sModo)
        {
            // Unlike ValidacionesProyeccionProceso, this filter check does not reject
            // DateTime.MinValue.
            if (!EVROLIN.HG.Comun.Validar.EsFecha(modelo.FECHACORTE.ToShortDateString()))
                return " La fecha de corte ingresada no es valida.";
            return "";
        }

        /// <summary>
        /// Metodo que realiza validaciones para consulta
        /// </summary>
        /// <param name="modelo">Modelo</param>
        /// <param name="listProyeccionProceso">Lista de parametros de entrada</param>
        /// <param name="sModo">modo de invocacion</param>
        /// <returns></returns>
        public string ValidacionesProyeccionConsulta(ProyeccionProceso_MCL modelo, List<ProyeccionConsultaE> listProyeccionProceso,
            string sModo)
        {
            if (modelo.CODPROYECCIONPROCESO == null)
                return " Debe diligenciar un codigo de proyeccion valido.";
            return "";
        }

        /// <summary>
        /// Metodo que realiza las validaciones necesarias cuando se ejecutan procesos de proyecciones.
        /// </summary>
        /// <param name="modelo">Modelo de entrada</param>
        /// <exception cref="ApplicationException">Cuando los datos son erroneos.</exception>
        public void ValidacionesProyeccionProcesoNomina(ProyeccionNominaProceso modelo)
        {
            /* Descripcion codigos tipo proyeccion
             * 1.Liquidacion Prima
             * 2.Ampliacion Planta
             * 3.Incremento Salarial
             */
            int ampliacion = 2;
            // The codes 2 and 3 match the list in the comment above and the same codes in
            // EvaluarFormulas.
            int incrementoSalarial = 3;
            // Unlike the string validators, this one throws ApplicationException at the first
            // failed check, so the caller sees only that message.
            if (modelo.CODPROYECCIONPROCESO == null)
                throw new ApplicationException("El codigo de proceso de proyeccion no es valido.");

            if (modelo.TIPO == null)
                throw new ApplicationException("El tipo de proyeccion no es valido");

            if (modelo.PERIODOS == 0)
                throw new ApplicationException("El numero de periodos seleccionados no son validos.");

            if (modelo.SELECCION == null)
                throw new ApplicationException("El proceso de proyeccion seleccionado no es valido.");

            // A planta count is required only for type 2 and a percentage only for type 3; for
            // other types both may be 0.
            if (modelo.CODPROYECCIONTIPO == ampliacion)
            {
                if (modelo.NUMAMPLIACION == 0)
                    throw new ApplicationException("El numero de ampliacion de planta seleccionado no es valido.");
            }
            if (modelo.CODPROYECCIONTIPO == incrementoSalarial)
            {
                if (modelo.PORCENTAJE == 0)
                    throw new ApplicationException("El porcentaje seleccionado no es valido.");
            }
            // When the process already has stored projection rows, their type must match the
            // requested one; a process with no stored row passes this check.
            var nuevoProceso = ExisteProcesoProyeccion(modelo);
            if (nuevoProceso != null)
                if (nuevoProceso.CODPROYECCIONTIPO != modelo.CODPROYECCIONTIPO)
                    throw new ApplicationException("Este proceso contiene un tipo de Proyección diferente al seleccionado. Verifique la información y vuelva a ejecutar..");

            switch (modelo.SELECCION)
            {
                case "Cargo":
                    if (modelo.MODOCARGO.Equals("CargosSeleccionados") ? modelo.CargosSeleccionados == null : false)
                        throw new ApplicationException("Debe seleccionar al menos un cargo para iniciar el proceso.");
                    break;
                case "Esquema":
                    if (modelo.MODOESQUEMA.Equals("EsquemasSeleccionados") ? modelo.EsquemasSeleccionados == null : false)
                        throw new ApplicationException("Debe seleccionar al menos un esquema para iniciar el proceso.");
                    break;
                case "Sucursal":
                    // The mode value compared here is "SucursalesSeleccionados", while the list it
                    // guards is SucursalesSeleccionadas.
                    if (modelo.MODOSUCURSAL.Equals("SucursalesSeleccionados") ? modelo.SucursalesSeleccionadas == null : false)
                        throw new ApplicationException("Debe seleccionar al menos una sucursal para iniciar el proceso.");
                    break;
                case "CentroCosto":
                    // Only an empty string is rejected; the comparison does not catch a null code.
                    if (modelo.CodCentroCosto == string.Empty)
                        throw new ApplicationException("Debe seleccionar un centro de costo para iniciar el proceso.");
                    break;
                // An unrecognised SELECCION passes validation; SeleccionarCargosProyeccion then
                // returns no positions for it.
                default:
                    break;
            }
        }

        /// <summary>
        /// Metodo que inserta un proceso de proyeccion
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        public void Insertar(ProyeccionProceso_MCL Modelo)
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                bdProyeccion.Insertar(Modelo);
            }
        }

        /// <summary>
        /// Metodo diseñado para saber si existe el tipo de proyeccion en el proceso de proyeccion
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        /// <returns>El codigo del tipo de proyeccion</returns>
        public ProyeccionLiquidacion_MCL ExisteProcesoProyeccion(ProyeccionNominaProceso Modelo)
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccion.ExisteProyeccion(Modelo.CODPROYECCIONPROCESO);
            }
        }

        /// <summary>
        /// Metodo que busca un proceso de proyeccion específico
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        /// <returns>Un modelo con el proceso de proyeccion buscado</returns>
        public ProyeccionProceso_MCL Seleccionar(ProyeccionProceso_MCL Modelo)
        {
            ProyeccionProceso_MCL ModeloProyeccion = null;
            ProyeccionProcesoE Proceso = null;

            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                // The stored process is looked up by the input model. If none is found, the input
                // model itself is returned, so a caller cannot tell a miss from the return value.
                ModeloProyeccion = bdProyeccion.Seleccionar(Modelo, false);
                Proceso = Filtrar(ModeloProyeccion).FirstOrDefault();
            }

            if (ModeloProyeccion == null)
                return Modelo;

            return ModeloProyeccion;
        }

        /// <summary>
        /// Metodo que elimina un proceso de proyeccion
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        /// <returns></returns>
        public bool Eliminar(ProyeccionProceso_MCL Modelo)
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                // The stored record is reloaded first; when it does not exist, nothing is deleted
                // and the method returns false.
                Modelo = bdProyeccion.Seleccionar(Modelo, false);

                if (Modelo == null)
                    return false;

                bdProyeccion.Eliminar(Modelo);
                return true;
            }
        }

        /// <summary>
        /// Metodo que elimina una proyeccion
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        /// <param name="CargoLista">Lista de parametros de entrada</param>
        public void EliminarProyeccion(ProyeccionNominaProceso Modelo, List<CargoE> CargoLista) 
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                // Deletion is scoped by the process model and the position list;
                // ProcesarLiquidacionProyeccion calls it before recomputing so a rerun replaces
                // earlier rows.
                bdProyeccion.EliminarProcesoProyeccion(Modelo, CargoLista);
            }
        }

        /// <summary>
        /// Metodo que elimina una proyeccion a partir de su codigo.
        /// </summary>
        /// <param name="CodProyeccionProceso">Codigo del proceso de proyeccion</param>
        public void EliminarProyeccion(string CodProyeccionProceso) 
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                bdProyeccion.EliminarProcesoProyeccion(CodProyeccionProceso);
            }
        }

        /// <summary>
        /// Metodo que valida la eliminación de un proceso de proyeccion
        /// </summary>
        /// <param name="CodProyeccionProceso">Codigo del proceso de proyeccion</param>
        /// <exception cref="ApplicationException">Cuando no existe ningún proyeccion.</exception>
        public void ValidarEliminacion(string CodProyeccionProceso) 
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                // A null result from the data layer means no such process, and it becomes an
                // ApplicationException for the caller.
                var result = bdProyeccion.ValidarEliminacion(CodProyeccionProceso);
                if (result == null)
                    throw new ApplicationException("El codigo de proceso de proyeccion no es valido o no hace referencia a un proceso de proyeccion existente.");
            }
        }

        /// <summary>
        /// Metodo que elimina proyecciones con errores
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        public void EliminarProyeccionMensajes(ProyeccionNominaProceso Modelo) 
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                // Deletes the stored error messages for the process code;
                // ProcesarLiquidacionProyeccion calls it before a new run.
                bdProyeccion.EliminarProcesoMensajes(Modelo.CODPROYECCIONPROCESO);
            }
        }

        /// <summary>
        /// Metodo que busca un proceso de proyecciones.
        /// </summary>
        /// <param name="CodProyeccionProceso">Codigo del proceso de proyeccion</param>
        /// <returns>Una lista de procesos de proyecciones</returns>
        public List<ProyeccionLiquidacion_MCL> SeleccionarProyeccion(string CodProyeccionProceso) 
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccion.SeleccionarProyeccionDefinicion(CodProyeccionProceso);
            }
        }

        /// <summary>
        /// Metodo que busca un proceso de proyeccion
        /// </summary>
        /// <returns>Una listta de procesos de proyecciones</returns>
        public List<ProyeccionProcesoE> SeleccionarProcesoLista() 
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccion.ProcesoProyeccion();
            }
        }

        /// <summary>
        /// seleccionar los mensajes de error de un proceso.
        /// </summary>
        /// <param name="Modelo">Modelo de entrada</param>
        /// <returns>Una lista de errores</returns>
        public List<ProyeccionMensajeE> SeleccionarMensajes(ProyeccionNominaProceso Modelo)
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccion.ProcesoMensaje(Modelo);
            }
        }

        /// <summary>
        /// Metodo que obtiene los cargos activos a la fecha de corte
        /// </summary>
        /// <param name="FechaIni">Fecha de corte</param>
        /// <returns>Una lista de cargos</returns>
        public List<CargoE> SeleccionarCargosActivos(DateTime FechaIni) 
        {
            using(ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccionNomina.SeleccionarCargosActivos(FechaIni);
            }
        }

        public List<CargoE> SeleccionarCargosActivosAll(DateTime FechaIni)
        {
            using (ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccionNomina.SeleccionarCargosActivosAll(FechaIni);
            }
        }
          /// <summary>
          /// Positions active at the date within one schema; SeleccionarCargosProyeccion calls it
          /// once per selected schema.
          /// </summary>
          public List<CargoE> SeleccionarCargosActivosEsquema(DateTime FechaIni,decimal CodEsquema)
        {
            using (ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccionNomina.SeleccionarCargosActivosEsquema(FechaIni, CodEsquema);
            }
        }

        /// <summary>
        /// Receives the whole model, so the data layer decides which cost-centre fields filter the
        /// positions.
        /// </summary>
        public List<CargoE> SeleccionarCargosActivosCentroCosto(DateTime FechaIni, ProyeccionNominaProceso Modelo)
        {
            using (ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccionNomina.SeleccionarCargosActivosCentroCosto(FechaIni, Modelo);
            }
        }

        /// <summary>
        /// Positions active at the date within one branch; SeleccionarCargosProyeccion calls it
        /// once per selected branch.
        /// </summary>
        public List<CargoE> SeleccionarCargosActivoSucursal(DateTime FechaIni, decimal? CodSucursal)
        {
            using (ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccionNomina.SeleccionarCargosActivoSucursal(FechaIni, CodSucursal);
            }
        }

        /// <summary>
        /// Metodo dise;ado solamente para casos especiales
        /// </summary>
        /// <param name="FechaIni">Fecha a partir de la cual se proyecta</param>
        /// <returns>Lista con cargos activos</returns>
        public List<CargoE> SeleccionarCargosProyeccion(ProyeccionNominaProceso ModeloThread, DateTime FechaIni) 
        {
            // Builds the position list for a run from SELECCION and its mode. The result stays
            // empty for an unrecognised selection.
            List<CargoE> Cargos = new List<CargoE>();
            switch (ModeloThread.SELECCION)
            {
                case "Cargo":
                    if (ModeloThread.MODOCARGO.Equals("Todos"))
                    {
                        Cargos = SeleccionarCargosActivosAll(FechaIni);
                        break;
                    }
                    else
                    {
                        // GradosSeleccionados wins whenever it is non-null. CargosSeleccionados is
                        // read only when it is null, and then each code is queried with an empty
                        // grade.
                        if(ModeloThread.GradosSeleccionados == null)
                        {
                            foreach (var item in ModeloThread.CargosSeleccionados)
                            {
                                var DatosGrado = string.Empty;
                                var DatosCodCargo = string.Empty;
                                DatosCodCargo = item;
                                // A new data object is opened for every selected code; rows are
                                // appended without removing duplicates, unlike the Esquema and
                                // Sucursal branches.
                                using (ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(_motor))
                                {
                                    var Procesamiento = bdProyeccionNomina.SeleccionarCargosProyeccion(DatosCodCargo, DatosGrado, FechaIni);
                                    Cargos.AddRange(Procesamiento);
                                }

                            }
                        }
                        else
                        {
                            foreach (var item in ModeloThread.GradosSeleccionados)
                            {
                                var DatosGrado = string.Empty;
                                var DatosCodCargo = string.Empty;
                                // Each entry is split on commas. For "A1,B", the cargo is A1 and
                                // the grade is B; for "A1" alone, the cargo is A1 and the grade
                                // stays empty. Parts after the second are ignored.
                                var DatosSeleccionados = item.Split(',');
                                if (DatosSeleccionados.Count() > 1)
                                {
                                    DatosCodCargo = DatosSeleccionados[0];
                                    DatosGrado = DatosSeleccionados[1];
                                }
                                else if(DatosSeleccionados.Count().Equals(1))
                                    DatosCodCargo = DatosSeleccionados[0];
                                using (ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(_motor))
                                {
                                    var Procesamiento = bdProyeccionNomina.SeleccionarCargosProyeccion(DatosCodCargo, DatosGrado, FechaIni);
                                    Cargos.AddRange(Procesamiento);
                                }

                            }
                        }
                    }


                    break;

                case "Esquema":
                    if (ModeloThread.MODOESQUEMA.Equals("Todos"))
                    {
                        Cargos = SeleccionarCargosActivos(FechaIni);

                        break;
                    }
                    else
                    {
                        
                        foreach (var item in ModeloThread.EsquemasSeleccionados)
                        {
                            // This local CargoLista hides the field of the same name; the field is
                            // not changed here.
                            var CargoLista = SeleccionarCargosActivosEsquema(FechaIni,item);

                            // Positions already gathered from an earlier schema are skipped when
                            // CODCARGO, CODCARGOEMPRESA and GRADO all match, so a position in two
                            // schemas appears once.
                            var NuevosCargos = CargoLista
                                .Where(nuevo => !Cargos.Any(existing => existing.CODCARGO == nuevo.CODCARGO && existing.CODCARGOEMPRESA == nuevo.CODCARGOEMPRESA && existing.GRADO == nuevo.GRADO))
                                .ToList();

                            Cargos.AddRange(NuevosCargos);
                        }

                        break;
                    }
                case "CentroCosto":
                    {
                        // The cost-centre branch has no mode; the data layer does all the
                        // filtering from the model.
                        Cargos = SeleccionarCargosActivosCentroCosto(FechaIni, ModeloThread);

                        break;
                    }

                case "Sucursal":
                    {
                        if(ModeloThread.MODOSUCURSAL.Equals("Todos"))
                        {
                            Cargos = SeleccionarCargosActivos(FechaIni);

                            break;
                        }
                        else
                        {

                            // Each selected branch adds only positions not already present,
                            // compared by the same three keys as the schema branch.
                            foreach (var item in ModeloThread.SucursalesSeleccionadas)
                            {
                                var CargoLista = SeleccionarCargosActivoSucursal(FechaIni, item);

                                var NuevosCargos = CargoLista
                                    .Where(nuevo => !Cargos.Any(existing => existing.CODCARGO == nuevo.CODCARGO && existing.CODCARGOEMPRESA == nuevo.CODCARGOEMPRESA && existing.GRADO == nuevo.GRADO))
                                    .ToList();

                                Cargos.AddRange(NuevosCargos);
                            }

                            break;
                        }
                    }

                default: break;
            }
            return Cargos;
            
        }

        /// <summary>
        /// Builds the position tree for selection. When no date is passed, Fechaini is
        /// default(DateTime). The data object is disposed only after the awaited query completes.
        /// </summary>
        public async Task<List<TreeNode>> SeleccionarCargosProyeccionArbol(DateTime Fechaini = default) 
        {
            using(ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(Motor))
            {
                return await bdProyeccionNomina.SeleccionarCargosProyeccionArbol(Fechaini);
            }
        }
        public List<EsquemaE> SeleccionarEsquemas() 
        {
            using(ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccionNomina.SeleccionarEsquemas();
            }
        }

        public List<SucursalE> SeleccionarSucursales()
        {
            using (ProyeccionNominaDB bdProyeccionNomina = new ProyeccionNominaDB(Motor))
            {
                return bdProyeccionNomina.SeleccionarSucursales();
            }
        }

        /// <summary>
        /// Metodo que Busca el/los datos de un proceso excluyendo el de proyecciones
        /// </summary>
        /// <param name="CodProyeccionProceso">Codigo del proceso de proyeccion</param>
        /// <returns>Una lista de liquidaciones</returns>
        public List<ProyeccionProcesoE> SeleccionarProcesoProyeccion(string CodProyeccionProceso) 
        {
            // Returns the stored process rows for the code; ProcesarLiquidacionProyeccion takes
            // FECHACORTE from the first of them.
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(_motor))
            {
                return bdProyeccion.SeleccionarProcesoProyeccion(CodProyeccionProceso);
            }
        }

        /// <summary>
        /// Metodo que busca las formulas principales de liquidación
        /// </summary>
        /// <param name="CodConceptoGrupo"></param>
        /// <returns></returns>
        public List<FormulaE> CargarFormulacion(string CodConceptoGrupo) 
        {
            // Returns the formulas of the concept group in the order the data layer gives, which
            // is the order EvaluarFormulas evaluates them.
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(_motor))
            {
                return bdProyeccion.SeleccionarFormulacion(CodConceptoGrupo);
            }
        }
        #endregion
        #endregion
        #region Carga general variables de memoria de symbolos a utilizar en la ejecucion de los procesos
        public void CargarVariables(DateTime FechaIni)
        {
            // Loads (code, value) pairs valid at the date into Simbolos. A code that repeats
            // replaces the earlier value. DoEvaluate upper-cases symbol tokens before lookup, so
            // only codes stored in upper case can be reached from a formula.
            List<(string CODVARIABLE, decimal VALOR)> Simbolos2 = new List<(string CODVARIABLE, decimal VALOR)>();
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(_motor))
            {
                Simbolos2 = bdProyeccion.CargarVariables(FechaIni);
            }
            foreach (var a in Simbolos2.Select(x => new { x.CODVARIABLE, x.VALOR }))
                TablaAgregar(Simbolos, a.CODVARIABLE, a.VALOR);
        }
        #endregion
        #region Metodos de llamado inicial del proceso
        /// <summary>
        /// Metodo que busca un cargo cualquiera y llama el proceso estándar de liquidación de nomina.
        /// </summary>
        public void InicializarProcesoProyeccion(ProyeccionNominaProceso Modelo)
        {
            // Comprobaciones generales
            var SQL = $"LiquidacionProyeccion={Modelo.CODPROYECCIONPROCESO}";
            // A separate short-lived instance does the type lookup and the validation. Validation
            // errors are thrown to the caller here, before any process state record is created.
            using (ProyeccionNominaPrc bdPrcPrv = new ProyeccionNominaPrc(this.Motor))
            {
                // The type text is turned into its code on the caller's model before validation,
                // because the validation compares that code against 2 and 3.
                Modelo.CODPROYECCIONTIPO = bdPrcPrv.ObtenerCodProyeccionTipo(Modelo.TIPO);
                // Realiza las validaciones completas necesarias
                bdPrcPrv.ValidacionesProyeccionProcesoNomina(Modelo);
                ProyeccionNominaProceso ModeloCopia = Modelo;
                Motor MotorCopia = Motor;

                // A new state record is opened with the "LQP" kind and a description naming the
                // process and selection. Its id goes to the background instance so that instance
                // can report status.
                prcProcesoEstado = new ProcesoEstadoPrc(Motor);
                // Progress is reset before the task starts; the callback given to the task updates
                // it as positions finish.
                EstadoProyeccion.Progreso = 0;
                long CodProcesoEstado = prcProcesoEstado.Nuevo($"LiquidacionProyeccion={ModeloCopia.CODPROYECCIONPROCESO} Modo={Modelo.SELECCION}, ", "LQP");

                // The task is not awaited, so this method returns right after starting it.
                // Progress and outcome can be read from the state record and
                // EstadoProyeccion.Progreso.
                Task.Run(() =>
                {
                     // Inicializa con copias de valores que no deben ser
                     // compartidos entre threads
                     var prcHilo = new ProyeccionNominaPrc(MotorCopia, ModeloCopia, CodProcesoEstado);
                     prcHilo.ProcesarLiquidacionProyeccion((p) => EstadoProyeccion.Progreso = p);
                 });
            }
        }

        #endregion
        #region Metodos de procesamiento de proceso de proyeccion
        /// <summary>
        /// metodo de procesamiento de una liquidación de proyección.
        /// </summary>
        public void ProcesarLiquidacionProyeccion(Action<int> reportarProgreso)
        {
            // Needs an instance from the three-argument constructor. The order is fixed: date,
            // positions, deletion, variables, formulas, the per-position loop, then saving.
            int progreso = 0;

            try
            {
                prcProcesoEstado = new ProcesoEstadoPrc(_motor);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando datos proceso", 0);
                // Takes FECHACORTE from the first stored process row; with no rows, FirstOrDefault
                // yields default(DateTime).
                _FechaIni = SeleccionarProcesoProyeccion(ModeloInicialThread.CODPROYECCIONPROCESO).Select(x => x.FECHACORTE).FirstOrDefault<DateTime>();

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando Cargos a gestionar", 0);
                // Positions are chosen before the deletion below so that the deletion targets the
                // same positions that will be recalculated.
                CargoLista = SeleccionarCargosProyeccion(ModeloInicialThread, _FechaIni);

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Eliminando elementos previos", 0);
                // Earlier results and messages are removed before computing, so a rerun of the
                // same process replaces them rather than adding to them.
                EliminarProyeccion(ModeloInicialThread, CargoLista);
                EliminarProyeccionMensajes(ModeloInicialThread);

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando Variables necesarias para el proceso", 0);
                // Global variables are loaded once per run and stay in Simbolos for every
                // position; only the per-position keys are removed after each one.
                CargarVariables(_FechaIni);

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando Formulacion", 0);
                FormulaLista = CargarFormulacion(CodConceptoGrupo);

                foreach (var x in CargoLista.Select(x => new { x.CODCARGO, x.GRADO, x.BASICO,x.CODCARGOEMPRESA }))
                {
                    try
                    {
                        // Incremented before the work, so a position that throws still counts in
                        // the progress and in the "n de m" text.
                        Inicio++;
                        _Grado = x.GRADO;
                        _CodCargo = x.CODCARGO;
                        _CodCargoEmpresa = x.CODCARGOEMPRESA;
                        _Basico = x.BASICO;
                        // The staff count is queried only when TIPO is "Ampliacion". Its second
                        // argument is the position's GRADO.
                        _PlantaActual = ModeloInicialThread.TIPO.Equals("Ampliacion") ? (CargarContadorPlantaActual(x.CODCARGOEMPRESA, x.GRADO)): 0;
                        // The per-position symbols must be loaded before the formulas run, or
                        // ~GRADOPROYECCION, ~CARGO and ~BASICO fail with "simbolo no existe".
                        CargarSimbolosCargo();
                        EvaluarFormulas();
                        // Integer percentage of (Inicio + 1) over the position count, capped at
                        // 100. With 4 positions, the first gives 2*100/4 = 50 and the third
                        // already gives 100. The count is at least 1 inside the loop, so there is
                        // no division by zero.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", $"Proyeccion Liquidada {ModeloInicialThread.SELECCION}({Inicio} de {CargoLista.Count()}). Errores={Errores.Count}", Math.Min(100, ((Inicio + 1) * 100) / CargoLista.Count()));
                        progreso = Math.Min(100, ((Inicio + 1) * 100) / CargoLista.Count());
                        reportarProgreso(progreso);
                    }
                    catch (Exception ex)
                    {
                        Errores.Add(new ErrorInfo()
                        {
                            CODPROYECCIONPROCESO = ModeloInicialThread.CODPROYECCIONPROCESO,
                            CODCARGO = _CodCargo,
                            CODCONCEPTO = sCodConcepto,
                            GRADO = _Grado,
                            MENSAJE = ex.Message
                        });

                    }
                    finally
                    {
                        // Per-position symbols and cached lookups are dropped after every
                        // position, failed or not, so the next position cannot read stale values;
                        // global variables stay.
                        Simbolos.Remove("GRADOPROYECCION");
                        Simbolos.Remove("CARGO");
                        Simbolos.Remove("BASICO");
                        CacheFunciones.Clear();
                    }
                }

                // Math.Max(1, ...) keeps this status line from dividing by zero when no position
                // was selected.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", $"Proyeccion Liquidada {ModeloInicialThread.SELECCION}({Inicio} de {CargoLista.Count()}). Errores={Errores.Count} Guardando Registros", Math.Min(100, ((Inicio + 1) * 100) / Math.Max(1, CargoLista.Count())));
                // Results are saved before messages. The results are written only on this success
                // path, so a failure before this point leaves none of the new rows stored.
                GuardarProyeccion();
                GuardarMensajesError();

                Simbolos.Clear();
                // "T" marks the state record as finished after both saves.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100);
                progreso = 100;
                reportarProgreso(progreso);
            }
            catch (Exception ex)
            {
                // A failure outside the per-position handling, such as loading, deleting or
                // saving, records one more error. All collected errors are then saved and the
                // state is marked "E".
                Errores.Add(new ErrorInfo()
                {
                    CODPROYECCIONPROCESO = ModeloInicialThread.CODPROYECCIONPROCESO,
                    CODCARGO = _CodCargo,
                    CODCONCEPTO = sCodConcepto,
                    GRADO = _Grado,
                    MENSAJE = ex.Message
                });
                GuardarMensajesError();
                // The null-conditional guards cover a failure that happened before any position
                // was selected.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", $"Proyeccion Liquidada {ModeloInicialThread.SELECCION}({Inicio} de {(CargoLista?.Count() ?? 0)}). Errores={Errores.Count} Guardando Errores", Math.Min(100, ((Inicio + 1) * 100) / Math.Max(1, (CargoLista?.Count() ?? 0))));
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", "Terminado", 100);
                progreso = 100;
                reportarProgreso(progreso);
            }
        }

        /// <summary>
        /// Metodo que evalua las funciones.
        /// </summary>
        public void EvaluarFormulas()
        {
            // Valores que llegan a la pantalla a través del modelo.

            // Codigo de proyeccion segun corresponda en la tabla PAR_PROYECCIONTIPO a calcular por el proceso de proyección: 
            int AmpliacionPlanta = 2;
            // Each formula is evaluated, projected by type and stored as a row. Type 3 adds the
            // percentage: 1000 with PORCENTAJE 5 gives 10*5+1000 = 1050. Type 2 keeps 1000. Any
            // other type multiplies by PERIODOS: 1000 with 6 periods gives 6000.
            int IncrementoSalarial = 3;
            foreach (var x in FormulaLista.Select(x => new { x.FORMULA, x.CODCONCEPTO }))
            {
                // Set before evaluation so that an exception thrown by DoEvaluate is recorded with
                // this concept.
                sCodConcepto = x.CODCONCEPTO;
                var result = DoEvaluate(x.FORMULA, x.CODCONCEPTO);
                decimal real;

                // La formula se proyecta dependiendo del codigo del concepto seleccionado. Si el tipo de concepto es 1(liquidacion de prima)
                // se proyecta equitativamente segun el numero de periodos. Si el concepto es 3 (incremento salarial), la proyeccion sigue el caso
                // hecho en este if, donde la proyeccion se calcula a partir del numero de periodos seleccionados y de el porcentaje seleccionado.
                if (ModeloInicialThread.CODPROYECCIONTIPO != AmpliacionPlanta)
                {
                    real = ModeloInicialThread.CODPROYECCIONTIPO == IncrementoSalarial ? 
                        (result / 100 * ModeloInicialThread.PORCENTAJE) + result : 
                        result * ModeloInicialThread.PERIODOS;
                }
                else
                {
                    // la proyeccion de los valores segun el tipo de concepto 2(ampliacion de planta) solo lo realiza para un periodo.
                    real = result * 1;
                }
                // Truncation drops decimals toward zero: 1050.75 becomes 1050. All derived values
                // below use the truncated figure, while VALOR keeps the raw result.
                var actualTruncado = Math.Truncate(real);
                // The planta columns depend on TIPO being "Ampliacion", not on the type code. For
                // example, result 1000, NUMAMPLIACION 2, _PlantaActual 3 and 12 periods give
                // PLANTAAMPLIADA 5, VALORPROYECTADO 5000, VALORPLANTAACTUAL 3000 and
                // VALORXPERIODOSPROYECTADOS 60000.
                ModeloFinal = new ProyeccionLiquidacion_MCL
                {
                    CODPROYECCIONPROCESO = ModeloInicialThread.CODPROYECCIONPROCESO,
                    PROCESOTIPO = ModeloInicialThread.SELECCION,
                    PERIODOSPROYECTADOS = ModeloInicialThread.PERIODOS,
                    CODCARGO = _CodCargo,
                    CODCARGOEMPRESA=_CodCargoEmpresa,
                    GRADO = _Grado,
                    CODCONCEPTO = x.CODCONCEPTO,
                    VALOR = result,
                    VALORPROYECTADO = Math.Truncate(ModeloInicialThread.TIPO.Equals("Ampliacion") ? (actualTruncado) * (ModeloInicialThread.NUMAMPLIACION + _PlantaActual) : actualTruncado),
                    PLANTAACTUAL = ModeloInicialThread.TIPO.Equals("Ampliacion") ? (_PlantaActual) : 0,
                    PLANTAAMPLIADA = ModeloInicialThread.TIPO.Equals("Ampliacion") ? (ModeloInicialThread.NUMAMPLIACION + _PlantaActual) : 0,
                    VALORPLANTAACTUAL = ModeloInicialThread.TIPO.Equals("Ampliacion") ? (actualTruncado) * _PlantaActual : 0,
                    VALORXPERIODOSPROYECTADOS = (actualTruncado) * (ModeloInicialThread.TIPO.Equals("Ampliacion")? (ModeloInicialThread.NUMAMPLIACION + _PlantaActual): 1) * ModeloInicialThread.PERIODOS,
                    CODPROYECCIONTIPO = ModeloInicialThread.CODPROYECCIONTIPO,
                    PORCENTAJE = ModeloInicialThread.PORCENTAJE,
                };
                // The row is added at once, so later formulas for the same position can read this
                // concept through a ~ token.
                ModeloIntermedio.Add(ModeloFinal);
            }
        }

        /// <summary>
        /// Metodo que inserta la informacion relacionada con la proyección en la tabla Proyecciones
        /// </summary>
        public void GuardarProyeccion()
        {
            // A short-lived second instance does the insert of the whole result list from this
            // run.
            using (ProyeccionNominaPrc bdProyeccion = new ProyeccionNominaPrc(_motor))
            {
                bdProyeccion.InsertarProyeccion(ModeloIntermedio);
            }
        }

        public void InsertarProyeccion(List<ProyeccionLiquidacion_MCL> Modelo)
        {
            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(_motor))
            {
                bdProyeccion.InsertarProyeccion(Modelo);
            }
        }

        /// <summary>
        /// Metodo que inserta los mensajes de error de la proyeccion en la tabla Mensajes
        /// </summary>
        public void GuardarMensajesError()
        {
            // A short-lived second instance writes every collected error, including those from
            // earlier positions.
            using (ProyeccionNominaPrc bdProyeccion = new ProyeccionNominaPrc(_motor))
            {
                bdProyeccion.InsertarMensajes(Errores);
            }
        }

        public void InsertarMensajes(List<ErrorInfo> Errores)
        {
            var listMensaje = new List<ProyeccionMensaje_MCL>();
            // Each error becomes one message row with the same five fields. An empty Errores list
            // still reaches the data layer as an empty list.
            listMensaje.AddRange(Errores.Select(e => new ProyeccionMensaje_MCL
            {
                CODPROYECCIONPROCESO = e.CODPROYECCIONPROCESO,
                CODCARGO = e.CODCARGO,
                CODCONCEPTO = e.CODCONCEPTO,
                GRADO = e.GRADO,
                MENSAJE = e.MENSAJE
            }));

            using (ProyeccionNominaDB bdProyeccion = new ProyeccionNominaDB(_motor))
            {
                bdProyeccion.InsertarMensajes(listMensaje);
            }
        }

        #endregion
        #region Metodos y funciones utilitarios del evaluador de formulas
        /// <summary>
        /// Evaluates a postfix formula of tokens separated by single spaces and returns the decimal
        /// left on top of the stack. A token is read only when a space follows it, so the formula
        /// must end with a space. Example: "~BASICO 2 * " gives BASICO times 2.
        /// </summary>
        private decimal DoEvaluate(string sExpression, object CodConcepto)
        {
            int lTokenStart;
            int lTokenLength;
            bool lSecondValue;

            bool bProcesado = false;
            //Cola para saber el orden de ejecución de las variables a calcular.
            Stack aStack = new Stack(30);
            int intvalor;
            decimal dcmvalores, dcmvalorp, dcmvalorm, dcmvalorf, dcmvalorRetPrima; dcmvalorRetPrima = 0;
            lTokenStart = 0;
            // Two spaces in a row produce an empty token, and reading its first character then
            // throws.
            lTokenLength = sExpression.IndexOf(' ');

            while (lTokenLength >= 0)
            {
                // Tokens are upper-cased, so symbol names and string literals compare in upper
                // case; function names are lowered again further down.
                sToken = sExpression.Substring(lTokenStart, lTokenLength - lTokenStart).ToUpper();

                // Volviendo a decimal el numero original en string.
                if ("0123456789.".IndexOf(sToken[0]) >= 0)
                    aStack.Push(decimal.Parse(sToken, NumberFormatInfo.InvariantInfo));
                // Copiando los simbolos a la memoria
                else if (sToken[0] == PREFIJO_CADENA)
                    aStack.Push(sToken.Substring(1).ToUpper());
                // Si contiene el simbolo de "El es igual", evalua la funcion que se esta pasando en la memoria de este
                else if (sToken[0] == PREFIJO_SYMBOL)
                {
                    // The concept results computed earlier for the current position are searched
                    // before Simbolos, so a concept with the same code as a variable wins.
                    sToken = sToken.Substring(1).Trim();
                    bProcesado = false;
                    if (FormulaCalculada(sToken))
                    {
                        aStack.Push(FormulaValor(sToken));
                        bProcesado = true;
                    }
                    if (!bProcesado)
                        if (Simbolos.ContainsKey(sToken))
                        {
                            aStack.Push(Simbolos[sToken]);
                            bProcesado = true;
                        }
                    if (!bProcesado)
                    {
                        // An unknown symbol aborts this formula; the per-position catch records it
                        // and moves on to the next position.
                        throw new ApplicationException("simbolo no existe : " + sToken);
                    }
                }

                // Si contiene a @ hace alguna de las funciones disponibles previstas para este caso.
                else if (sToken[0] == PREFIJO_FUNCION)
                {
                    // A function name not listed in the switch below leaves the stack unchanged.
                    sToken = sToken.Substring(1).ToLower();

                    switch (sToken)
                    {
                        case "si":
                            // Operands are pushed as condition, true value, false value. The pops
                            // run in reverse, and a non-zero condition keeps the true value: "1 10
                            // 20 @si " leaves 10.
                            var Resultado = aStack.Pop();
                            var ResultadoVerdadero = aStack.Pop();
                            dcmvalorp = (decimal)aStack.Pop();

                            if (dcmvalorp != 0)
                            {
                                aStack.Push(ResultadoVerdadero);
                            }
                            else
                            {
                                aStack.Push(Resultado);
                            }
                            break;
                        case "porcrtefte":
                            // Pops the base and pushes its lookup, cached per position.
                            dcmvalorp = (decimal)aStack.Pop();
                            aStack.Push(PorcRteFte(dcmvalorp));
                            break;
                        case "rango":
                            // Expects a string key pushed with ^ and then a number; the key must
                            // be a string or the cast throws.
                            dcmvalorp = (decimal)aStack.Pop();
                            var Clavep = (string)aStack.Pop();
                            aStack.Push(Rango(Clavep, dcmvalorp, _FechaIni));
                            break;
                        case "redondeo":
                            // Pops three operands in reverse of the order they were pushed: value,
                            // then the integer argument, then the third decimal. They are passed
                            // to Util.Redondeo in that pushed order.
                            dcmvalorp = (decimal)aStack.Pop();
                            intvalor = (int)((decimal)aStack.Pop());
                            dcmvalores = (decimal)aStack.Pop();
                            aStack.Push(EVROLIN.HG.Comun.Util.Redondeo(dcmvalores, intvalor, dcmvalorp));
                            break;
                    }
                }
                else
                {
                    switch (sToken)
                    {
                        case "+":
                            // Addition and multiplication do not depend on pop order; subtraction
                            // and division pop the right operand first, so "10 4 - " leaves 6.
                            aStack.Push((decimal)aStack.Pop() + (decimal)aStack.Pop());
                            break;
                        case "-":
                            dcmvalorp = (decimal)aStack.Pop();
                            dcmvalorm = (decimal)aStack.Pop();
                            aStack.Push(dcmvalorm - dcmvalorp);
                            break;
                        case "*":
                            aStack.Push((decimal)aStack.Pop() * (decimal)aStack.Pop());
                            break;
                        case "/":
                            dcmvalorp = (decimal)aStack.Pop();
                            dcmvalorf = (decimal)aStack.Pop();
                            if (dcmvalorp == 0) throw new ApplicationException("Division por cero");
                            // A zero divisor throws, and a quotient is rounded to 10 decimal
                            // places.
                            aStack.Push(decimal.Round(dcmvalorf / dcmvalorp, 10));
                            break;
                        case "^":
                            dcmvalorp = (decimal)aStack.Pop();
                            dcmvalorf = (decimal)aStack.Pop();
                            aStack.Push((decimal)((long)dcmvalorf ^ (long)dcmvalorp));
                            break;
                        case UNARY_NEG_STR:
                            // Unary minus replaces the top value with its negation.
                            aStack.Push(-(decimal)aStack.Pop());
                            break;
                        case "<":
                            var CadenaMenor = aStack.Pop();
                            var CadenaMenor2 = aStack.Pop();
                            // The branch is chosen by the runtime type of the top (right) operand.
                            // The result is pushed as 1 or 0. These four ordering operators have
                            // no string branch, so a string operand makes the decimal cast throw.
                            switch (CadenaMenor.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!System.String.IsNullOrWhiteSpace(CadenaMenor.ToString()) && !System.String.IsNullOrWhiteSpace(CadenaMenor2.ToString()))
                                    {
                                        DateTime d1 = (DateTime)(CadenaMenor);
                                        DateTime d2 = (DateTime)(CadenaMenor2);
                                        aStack.Push((decimal)(d2 < d1 ? 1 : 0));
                                    }
                                    else
                                        aStack.Push(0m);
                                    break;
                                default:
                                    dcmvalorp = (decimal)(CadenaMenor);
                                    dcmvalorm = (decimal)(CadenaMenor2);
                                    aStack.Push((decimal)(dcmvalorm < dcmvalorp ? 1 : 0));
                                    break;
                            }
                            break;

                        case ">":
                            var CadenaMayor = aStack.Pop();
                            var CadenaMayor2 = aStack.Pop();
                            switch (CadenaMayor.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!System.String.IsNullOrWhiteSpace(CadenaMayor.ToString()) && !System.String.IsNullOrWhiteSpace(CadenaMayor2.ToString()))
                                    {
                                        DateTime d1 = (DateTime)(CadenaMayor);
                                        DateTime d2 = (DateTime)(CadenaMayor2);
                                        aStack.Push((decimal)(d2 > d1 ? 1 : 0));
                                    }
                                    else
                                        aStack.Push(0m);
                                    break;
                                default:
                                    dcmvalorp = (decimal)(CadenaMayor);
                                    dcmvalorm = (decimal)(CadenaMayor2);
                                    aStack.Push((decimal)(dcmvalorm > dcmvalorp ? 1 : 0));
                                    break;
                            }
                            break;

                        case "<=":
                            var CadenaMenorIgual = aStack.Pop();
                            var CadenaMenorIgual2 = aStack.Pop();
                            switch (CadenaMenorIgual.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!System.String.IsNullOrWhiteSpace(CadenaMenorIgual.ToString()) && !System.String.IsNullOrWhiteSpace(CadenaMenorIgual2.ToString()))
                                    {
                                        DateTime d1 = (DateTime)(CadenaMenorIgual);
                                        DateTime d2 = (DateTime)(CadenaMenorIgual2);
                                        aStack.Push((decimal)(d2 <= d1 ? 1 : 0));
                                    }
                                    else
                                        aStack.Push(0m);
                                    break;
                                default:
                                    dcmvalorp = (decimal)(CadenaMenorIgual);
                                    dcmvalorm = (decimal)(CadenaMenorIgual2);
                                    aStack.Push((decimal)(dcmvalorm <= dcmvalorp ? 1 : 0));
                                    break;
                            }
                            break;

                        case ">=":
                            var CadenaMayorIgual = aStack.Pop();
                            var CadenaMayorIgual2 = aStack.Pop();
                            switch (CadenaMayorIgual.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!System.String.IsNullOrWhiteSpace(CadenaMayorIgual.ToString()) && !System.String.IsNullOrWhiteSpace(CadenaMayorIgual2.ToString()))
                                    {
                                        DateTime d1 = (DateTime)(CadenaMayorIgual);
                                        DateTime d2 = (DateTime)(CadenaMayorIgual2);
                                        aStack.Push((decimal)(d2 >= d1 ? 1 : 0));
                                    }
                                    else
                                        aStack.Push(0m);
                                    break;
                                default:
                                    dcmvalorp = (decimal)(CadenaMayorIgual);
                                    dcmvalorm = (decimal)(CadenaMayorIgual2);
                                    aStack.Push((decimal)(dcmvalorm >= dcmvalorp ? 1 : 0));
                                    break;
                            }
                            break;

                        case "<>":
                            var CadenaNoIgual = aStack.Pop();
                            var CadenaNoIgual2 = aStack.Pop();
                            switch (CadenaNoIgual.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!System.String.IsNullOrWhiteSpace(CadenaNoIgual.ToString()) && !System.String.IsNullOrWhiteSpace(CadenaNoIgual2.ToString()))
                                    {
                                        DateTime d1 = (DateTime)(CadenaNoIgual);
                                        DateTime d2 = (DateTime)(CadenaNoIgual2);
                                        aStack.Push((decimal)(d2 != d1 ? 1 : 0));
                                    }
                                    else
                                        aStack.Push(0m);
                                    break;
                                // For <> and =, strings compare by exact text. Literals are
                                // upper-cased by the tokenizer, while CARGO and GRADOPROYECCION
                                // hold the position values as stored, so a match needs them stored
                                // in upper case.
                                case "System.String":
                                    // viene en cadena nueva donde se vaya. Requiere hacer toString porque en este caso el motor
                                    // de la cadena aStack esta inicializado como aStack y eso significa que su item
                                    // inicial es un objeto y por eso pasable al convertir los datos.
                                    string CadenaP = CadenaNoIgual.ToString();
                                    string CadenaM = CadenaNoIgual2.ToString();
                                    aStack.Push((decimal)(CadenaM != CadenaP ? 1 : 0));

                                    break;
                                default:
                                    dcmvalorp = (decimal)(CadenaNoIgual);
                                    dcmvalorm = (decimal)(CadenaNoIgual2);
                                    aStack.Push((decimal)(dcmvalorm != dcmvalorp ? 1 : 0));
                                    break;
                            }
                            break;

                        case "=":
                            var CadenaIgual = aStack.Pop();
                            var CadenaIgual2 = aStack.Pop();
                            switch (CadenaIgual.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!System.String.IsNullOrWhiteSpace(CadenaIgual.ToString()) && !System.String.IsNullOrWhiteSpace(CadenaIgual2.ToString()))
                                    {
                                        DateTime d1 = (DateTime)(CadenaIgual);
                                        DateTime d2 = (DateTime)(CadenaIgual2);
                                        aStack.Push((decimal)(d2 == d1 ? 1 : 0));
                                    }
                                    else
                                        aStack.Push(0m);
                                    break;

                                case "System.String":
                                    // viene en cadena nueva donde se vaya. Requiere hacer toString porque en este caso el motor
                                    // de la cadena aStack esta inicializado como aStack y eso significa que su item
                                    // inicial es un objeto y por eso pasable al convertir los datos.
                                    string CadenaP = CadenaIgual.ToString();
                                    string CadenaM = CadenaIgual2.ToString();
                                    aStack.Push((decimal)(CadenaM == CadenaP ? 1 : 0));

                                    break;
                                default:
                                    dcmvalorp = (decimal)(CadenaIgual);
                                    dcmvalorm = (decimal)(CadenaIgual2);
                                    aStack.Push((decimal)(dcmvalorm == dcmvalorp ? 1 : 0));
                                    break;
                            }
                            break;

                        case "&":
                            dcmvalorp = (decimal)(aStack.Pop());
                            dcmvalorm = (decimal)(aStack.Pop());
                            // Any non-zero value counts as true, and the result is pushed as 1 or
                            // 0; both operands are already evaluated before the operator is read.
                            aStack.Push((decimal)((dcmvalorp != 0 && dcmvalorm != 0) ? 1 : 0));
                            break;

                        case "|":
                            dcmvalorp = (decimal)(aStack.Pop());
                            dcmvalorm = (decimal)(aStack.Pop());
                            aStack.Push((decimal)((dcmvalorp != 0 || dcmvalorm != 0) ? 1 : 0));

                            break;

                        default:
                            // Any other token aborts the formula with its text in the message.
                            throw new ApplicationException("Token incorrecto evaluando " + sToken);
                    }
                }
                // Busca del estartSearch la posicion del espacio de la formula deseada a partir del ultimo espacio encontrado en la posicion del token despues del espacio.
                lTokenStart = lTokenLength + 1;
                lTokenLength = sExpression.IndexOf(' ', lTokenStart);
            }
            // final
            sToken = "";

            // The result is the top of the stack, and values left below it are ignored. An empty
            // stack throws from Pop, and a non-decimal top, such as a string, fails the cast.
            dcmvalorRetPrima = (decimal)aStack.Pop(); ;

            return dcmvalorRetPrima;
        }
        private decimal PorcRteFte(decimal Base)
        {
            decimal Porcentaje;
            // The key holds only the base value, so two calls with the same base during one
            // position read the cached percentage.
            var CodFuncion = $"PorcRteFte({Base})";
            if (CacheFunciones.ContainsKey(CodFuncion))
                return (decimal)CacheFunciones[CodFuncion];

            // The lookup uses the run's cut-off date, not a date taken from the formula.
            Porcentaje = bdLiq.PorcRteFte(_FechaIni, Base);
            CacheFunciones.Add(CodFuncion, Porcentaje);
            return Porcentaje;
        }
        private decimal Rango(string Clave, decimal Valor, DateTime Fecha)
        {
            decimal Resultado;
            // The key joins the key, value and date, so each distinct combination is looked up
            // once per position.
            var CodFuncion = $"Rango({Clave},{Valor},{Fecha})";
            if (CacheFunciones.ContainsKey(CodFuncion))
                return (decimal)CacheFunciones[CodFuncion];
            Resultado = bdLiq.Rango(Clave, Valor, Fecha);
            CacheFunciones.Add(CodFuncion, Resultado);
            return Resultado;
        }
        private bool FormulaCalculada(string CodConcepto)
        {
            // revisa que la formula que contenga tipo X y grado solo tiene en cuenta los cargos con ese grado. o que tipo X
            // este dentro de la tabla tipo sin grado y revisa todos los cargos
            if (ModeloIntermedio.Count() == 0)
                return false;

            var Valor = ModeloIntermedio
                .Where(x => x.CODCONCEPTO == CodConcepto && x.CODCARGO == _CodCargo && x.GRADO == _Grado)
                .Select(x => new { x.VALOR })
                .FirstOrDefault();

            // Este caso pasa cuando evalua funciones en donde el mismo tipo X contiene un grado diferente
            if (Valor != null)
                return true;
            if (Valor == null)
                return false;
            return true;
        }
        private decimal FormulaValor(string CodConcepto)
        {

            if (ModeloIntermedio.Count() == 0)
                return 0;

            // Returns the raw VALOR of the first match, before projection and truncation, or 0
            // when the concept has not been computed for this position.
            var Valor = ModeloIntermedio
                .Where(x => x.CODCONCEPTO == CodConcepto && x.CODCARGO == _CodCargo && x.GRADO == _Grado)
                .Select(x => x.VALOR);

            // Este caso pasa cuando la formula contiene un grado, pero solo busca datos sin grado
            if (Valor.Any())
                return Valor.First();

            return 0;
        }
        private void CargarSimbolosCargo()
        {
            // Valores variables para cada cargo y su grado.
            TablaAgregar(Simbolos, "GRADOPROYECCION", _Grado);
            TablaAgregar(Simbolos, "CARGO", _CodCargo);
            TablaAgregar(Simbolos, "BASICO", _Basico);
        }

        private decimal CargarContadorPlantaActual(string CodCargoEmpresa,string CodCargo)
        {
            // Counts the current staff for the position when the run's TIPO is "Ampliacion".
            using(ProyeccionNominaDB bdProyecion = new ProyeccionNominaDB(Motor))
            {
                return bdProyecion.SeleccionarConteoPlantaActual(CodCargoEmpresa, CodCargo);
            }
        }
        
        /// <summary>
        /// Hashtable.Add throws on an existing key, so an existing entry is removed first and the
        /// call acts as an upsert.
        /// </summary>
        private void TablaAgregar(Hashtable Tabla, string Clave, object Valor)
        {
            //Update if key exists
            if (Tabla.Contains(Clave))
                Tabla.Remove(Clave);
            Tabla.Add(Clave, Valor);
        }
        /// <summary>
        /// Same upsert as the object overload, chosen by the compiler for decimal values such as
        /// BASICO and the loaded variables.
        /// </summary>
        private void TablaAgregar(Hashtable Tabla, string Clave, decimal Valor)
        {
            //Update if key exists
            if (Tabla.Contains(Clave))
                Tabla.Remove(Clave);
            Tabla.Add(Clave, Valor);
        }
        #endregion
    }
}
