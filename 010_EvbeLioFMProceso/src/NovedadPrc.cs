using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using System.Collections.Generic;
using EvbeLio.FM.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Configuration;
using System.Threading.Tasks;
using NovedadObservacion_MFM = FendaNo.Modelo.FM.NovedadObservacion_MFM;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using ProcesoAccion_MFM = FendaNo.Modelo.Particular.FM.ProcesoAccion_MFM;
using ClienteHttp = EVROLIN.HG.Proceso.ClienteHttp;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Clase que maneja los procesos de las novedad del Fondo de Mesadas
    /// </summary>
    public class NovedadPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Atributos y Constructor

        /// <summary>
        /// Owned by this instance: created with the same Motor in the constructor and disposed in
        /// Dispose.
        /// </summary>
        private NovedadBD _novedadBD;

        /// <summary>
        /// Instancia de la clase NovedadPrc
        /// </summary>
        /// <param name="MotorBD">Motor de la BD</param>
        public NovedadPrc(Motor MotorBD) : base(MotorBD)
        {
            _novedadBD = new NovedadBD(Motor);
        }
        protected override void Dispose(bool disposing)
        {
            // The owned NovedadBD is disposed only on an explicit Dispose, not from a finalizer.
            // The field is cleared in both cases, so any use after disposal fails.
            if (disposing)
            {
                _novedadBD.Dispose();
            }
            _novedadBD = null;
            // The base class is disposed last so that NovedadBD is released while the Motor it was
            // built with is still available.
            base.Dispose(disposing);
        }
        #endregion

        #region Public

        /// <summary>
        /// Inserta una novedad y un registro en el proceso novedad
        /// </summary>
        /// <param name="codTipoNovedad">Código del tipo de novedad</param>
        /// <param name="codTipoDocumento">Código del tipo de documento</param>
        /// <param name="numeroDocumento">Número de documento del causante</param>
        /// <param name="codEntidad">Código de la entidad</param>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="codProcesoPasoInicial">Código del proceso Paso Inicial</param>
        /// <param name="codSolicitante">Código del solicitante (de la base de datos externa)</param>
        /// <param name="solicitante">Nombre del solicitante</param>
        /// <returns>Código de la novedad</returns>
        public decimal CrearNovedad(decimal codTipoNovedad, decimal codTipoDocumento, string numeroDocumento, decimal codEntidad, decimal? codEmpleado, decimal codProcesoPasoInicial, decimal codSolicitante, string solicitante)
        {
            // CODESTADONOVEDAD 98 is the only state Cancelar accepts, so a request stays
            // cancellable until a later step changes its state.
            Novedad_MFM novedad = new Novedad_MFM
            {
                CODTIPONOVEDAD = codTipoNovedad,
                CODTIPODOCUMENTOREF = codTipoDocumento,
                NUMERODOCUMENTOREF = numeroDocumento,
                CODENTIDAD = codEntidad,
                CODEMPLEADO = codEmpleado,
                FECHASOLICITUD = DateTime.Now,
                CODESTADONOVEDAD = 98, //Estado registrado
                CODSOLICITANTE = codSolicitante,
                SOLICITANTE = solicitante,
                CODESTADOTRAMITE = 1,
                CODTIPOSOLICITANTE = 1, //Cedula
                CODTIPOAFILIADO = 2 //Pensionado
            };

            // The initial step starts with CODESTADOPASO 1 ("Actual"). CODNOVEDAD is not set here,
            // so NovedadBD.CrearNovedad links the step to the new request.
            ProcesoNovedad_MFM procesoNovedad = new ProcesoNovedad_MFM
            {
                CODPROCESOPASO = codProcesoPasoInicial,
                CODESTADOPASO = 1 //Actual
            };

            return _novedadBD.CrearNovedad(novedad, procesoNovedad);
        }

        /// <summary>
        /// Selecciona los datos de una novedad
        /// </summary>
        /// <param name="codNovedad">Código de la novedad a traer</param>
        /// <returns>Objeto de tipo novedad con los valores</returns>
        public Novedad_MFM Seleccionar(decimal codNovedad)
        {
            return _novedadBD.Seleccionar(codNovedad);
        }

        /// <summary>
        /// Selecciona las novedades de un empleado
        /// </summary>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <returns>Lista de objetos de tipo novedad</returns>
        public List<Novedad_MFM> SeleccionarXEmpleado(decimal codEmpleado)
        {
            return _novedadBD.SeleccionarXEmpleado(codEmpleado);
        }

        /// <summary>
        /// Selecciona las novedades de un empleado de acuerdo a su parentesco
        /// </summary>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="codParentesco">Código del parentesco</param>
        /// <returns>Lista de objetos de tipo novedad</returns>
        public List<Novedad_MFM> SeleccionarXParentesco(decimal codEmpleado, decimal codParentesco)
        {
            return _novedadBD.SeleccionarXParentesco(codEmpleado, codParentesco);
        }

        /// <summary>
        /// Obtiene la información general de la novedad
        /// </summary>
        /// <param name="codNovedad">Código de la novedad</param>
        /// <returns>Novedad con todos los datos de la interface</returns>
        public InformacionNovedadGeneral CargarInformacionGeneral(decimal codNovedad)
        {
            return _novedadBD.CargarInformacionGeneral(codNovedad);
        }

        /// <summary>
        /// Obtiene la información general de la novedad
        /// </summary>
        public InformacionNovedadGeneral CargarInformacionGeneralApi(decimal codigoNovedad) {

            InformacionNovedadGeneral respuesta = null;
            // Only the exact, case-sensitive value "S" selects the database path. A missing key
            // (null) or any other value sends the request to the API.
            string usabdGalbedex = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            var conexionApi = ClienteHttp.ClienteApiGALBEDEX.ConexionApi(Motor);
            if (usabdGalbedex == "S") //No utiliza API sino que consume procesos
                return CargarInformacionGeneral(codigoNovedad);
            else { //Consume proceso a través de la API de Galbedex
                // Base address and route come from separate settings. A different route key is
                // used for each remote operation.
                string url = ConfigurationManager.AppSettings["ApiFMUrl"];
                string uri = ConfigurationManager.AppSettings["ApiFMUriProcesoNovedadCargarInformacion"];

                // Running the call on the thread pool and blocking with GetAwaiter().GetResult()
                // keeps this method synchronous without resuming on a captured synchronization
                // context. Failures surface as the original exception rather than an
                // AggregateException.
                Task.Run(async () => {
                    // The request code is sent as the POST body, and the response is deserialized
                    // as InformacionNovedadGeneral.
                    var respuestaCargarInformacion = await ClienteHttp.ClienteApiGALBEDEX.ConsumirApiFM<InformacionNovedadGeneral, decimal>(Motor, conexionApi, ClienteHttp.MetodosHttpEnum.Post, codigoNovedad, url, uri);
                    respuesta = respuestaCargarInformacion;
                }).GetAwaiter().GetResult();
                return respuesta;
            }
        }

        /// <summary>
        /// Actualiza la información de la novedad
        /// </summary>
        /// <param name="novedad">Objeto de tipo Novedad a editar</param>
        public void ActualizarNovedad(Novedad_MFM novedad)
        {
            _novedadBD.ActualizarNovedad(novedad);
        }

        /// <summary>
        /// Actualiza el estado una novedad, asigna el siguiente paso (si no esta en el último) y actualiza los datos de la novedad
        /// </summary>
        /// <param name="codNovedad">Código de la novedad a quien se le hará el siguiente estado</param>
        /// <param name="codProcesoNovedad">Código del estado anterior de la novedad</param>
        /// <param name="estadoPaso">Código del estado por el que pasará la novedad</param>
        /// <param name="novedad">Objeto de tipo Novedad con los datos a actualizar de la novedad</param>
        public void TransaccionSiguientePaso(decimal codNovedad, decimal codProcesoNovedad, EnumEstadoPaso estadoPaso, Novedad_MFM novedad, bool terminacion = false)
        {
            // The helper shares this instance's Motor and is disposed when the step change
            // finishes.
            using (ProcesoNovedadPrc prcProcesoNovedad = new ProcesoNovedadPrc(Motor))
            {
                ProcesoNovedad_MFM procesoNovedad = null; // => si es vacio solo actualiza, si esta lleno actualiza y crea uno
                decimal codEstado = (decimal)estadoPaso;
                // The returned step is used without a null check, so codProcesoNovedad must refer
                // to an existing ProcesoNovedad record.
                ProcesoNovedad_MFM proceso = prcProcesoNovedad.Seleccionar(codProcesoNovedad); // Paso actual
                // The next step is looked up by the current step's CODPROCESOPASO together with
                // the requested state, so the same step can lead to different next steps per
                // state.
                ProcesoAccion_MFM accion = prcProcesoNovedad.SeleccionarProcesoAccion(proceso.CODPROCESOPASO, codEstado); // Paso siguiente
                decimal? estado = null; // Estado de la novedad
                // If no action is configured for the current step and state, or the action has no
                // next step, estado stays null and procesoNovedad stays null. The database call
                // then only closes the current step without creating a new one.
                if (accion != null)
                {
                    if (accion.CODPROCESOPASOSIGUIENTE != null) // Si el paso no es el último
                    {
                        estado = accion.CODESTADONOVEDAD;
                        procesoNovedad = new ProcesoNovedad_MFM
                        {
                            CODNOVEDAD = codNovedad,
                            CODPROCESOPASO = (decimal)accion.CODPROCESOPASOSIGUIENTE, // Paso I.
                            CODESTADOPASO = 1 // Actual
                        };
                    }
                }
                // When terminacion is set, the state 2 ("finalizada") always overrides the state
                // from the action. The new step is also created with step state 2 instead of 1.
                if (terminacion)
                {
                    // Es finalizada en general
                    estado = 2;
                    if (procesoNovedad != null)
                        procesoNovedad.CODESTADOPASO = 2;
                }
                // codEstado is sent to close the current step, and estado, possibly null, is sent
                // as the new state of the request. NovedadBD performs both changes together with
                // the update of novedad.
                _novedadBD.TransaccionSiguientePaso(codProcesoNovedad, codEstado, procesoNovedad, novedad, estado);
            }
        }

        /// <summary>
        /// Trae el código del familiar, dependiendo del código de la novedad (Necesario para subir o bajar un beneficiario ya que solo envío cod novedad)
        /// </summary>
        /// <param name="codNovedad">Código de la novedad</param>
        /// <returns>Código del familiar asociado a la novedad</returns>
        public decimal TraerCodFamiliar(decimal codNovedad)
        {
            return _novedadBD.TraerCodFamiliar(codNovedad);
        }


        /// <summary>
        /// Devuelve los registros de NovedadObservacion asociados a la novedad.
        /// </summary>
        /// <param name="codNovedad">Código de la novedad</param>
        /// <returns>Lista de objetos de tipo NovedadObservacion.</returns>
        public List<NovedadObservacion_MFM> SeleccionarNovedadObservacion(decimal codNovedad)
        {
            return _novedadBD.SeleccionarNovedadObservacion(codNovedad);
        }

        /// <summary>
        /// Inserta una observación asociada a la novedad.
        /// </summary>      
        /// <param name="codNovedad">Código de la novedad</param>
        /// <param name="observacion">Texto de la observación</param>
        public void InsertarNovedadObservacion(decimal codNovedad, string observacion)
        {
            _novedadBD.InsertarNovedadObservacion(codNovedad, observacion);
        }

        /// <summary>
        /// trae la información de beneficiarios, beneficios, cobertura.
        /// </summary>
        /// <param name="codAliasNumero">Código del alias identificación.</param>  
        public List<AliasNumeroDet_M> ObtenerAfiliadosValidar(string codAliasNumero)
        {
            return _novedadBD.ObtenerAfiliadosValidar(codAliasNumero);
        }

        /// <summary>
        /// Consulta la configuración de un parentesco.
        /// </summary>
        /// <param name="codParentesco">Código del parentesco</param>
        /// <returns>Configuración del parentesco.</returns>
        public ParentescoConfiguracion_MFM SeleccionarParentescoConfiguracion(decimal codParentesco)
        {
            return _novedadBD.SeleccionarParentescoConfiguracion(codParentesco);
        }

        /// <summary>
        /// Transaccion para cancelar la novedad, sólo cancela la novedad
        /// </summary>
        /// <param name="codNovedad">Código de la novedad a cancelar</param>
        /// <returns>True si se cancelo la novedad, false si ocurrió un error</returns>
        public bool Cancelar(decimal codNovedad)
        {
            Novedad_MFM novedad = _novedadBD.Seleccionar(codNovedad);
            // Only state 98 ("registrado", the state CrearNovedad assigns) can be cancelled. Any
            // other state throws instead of returning false, so this method returns true or
            // throws.
            if (novedad.CODESTADONOVEDAD != 98) //Tiene que estar sólo en registrado
                throw new ApplicationException("Solo puede cancelar una novedad que aún no haya sido reportada");
            _novedadBD.Cancelar(codNovedad);
            return true;

        }
        public bool CancelarAPI(decimal codigoNovedad) {
            var conexionApi = ClienteHttp.ClienteApiGALBEDEX.ConexionApi(Motor);
            string usabdGalbedex = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            // With "S" the local Cancelar runs, which enforces the state 98 rule. Otherwise that
            // rule is applied by the remote service, if at all.
            if (usabdGalbedex == "S") //No utiliza API sino que consume procesos
                return Cancelar(codigoNovedad);
            else { //Consume proceso a través de la API de Galbedex
                string url = ConfigurationManager.AppSettings["ApiFMUrl"];
                string uri = ConfigurationManager.AppSettings["ApiFMUriProcesoCancelarNovedad"];
                var respuesta = false;
                // Same blocking pattern as CargarInformacionGeneralApi. The result is whatever the
                // API returns, and respuesta stays false only if the call yields the default.
                Task.Run(async () => {
                    var respuestaCancelarAPI = await ClienteHttp.ClienteApiGALBEDEX.ConsumirApiFM<bool, decimal>(Motor, conexionApi, ClienteHttp.MetodosHttpEnum.Post, codigoNovedad, url, uri);
                    respuesta = respuestaCancelarAPI;
                }).GetAwaiter().GetResult();
                return respuesta;
            }
        }

        /// <summary>
        /// Obtiene el pais que corresponde a la ciudad.
        /// </summary>
        /// <param name="codCiudad">Código de la ciudad.</param>
        public string TraerPaisXCiudad(decimal codCiudad)
        {
            return _novedadBD.TraerPaisXCiudad(codCiudad);
        }

        /// <summary>
        /// Obtiene la configuración de un alias identificación.
        /// </summary>
        /// <param name="codAliasNumero">Código del alias identificación.</param>
        /// <param name="codEntrada">Código del registro.</param>
        public string TraerConfiguracionDocXParentesco(string codAliasNumero, string codEntrada)
        {
            // SeleccionarAlias receives both codes as text, and its result is returned without
            // changes.
            string respuesta = _novedadBD.SeleccionarAlias(codAliasNumero, codEntrada);
            return respuesta;
        }

        /// <summary>
        /// valida si una persona es afiliada
        /// </summary>
        /// <param name="codTipoDocumento">Código del tipo de documento</param>
        /// <param name="numeroDocumento">Número de documento del afiliado</param>
        /// <returns> True en caso de ser afiliado, false en caso contrario </returns>
        public bool EsAfiliado(string numeroDocumento, decimal codTipoDocumento)
        {
            // AfiliadoPrc shares this instance's Motor and is disposed before returning. A person
            // counts as affiliated exactly when Seleccionar finds a record for the document type
            // and number.
            using (AfiliadoPrc prcAfiliado = new AfiliadoPrc((Motor)))
            {
                Afiliado_MFM _afiliado = prcAfiliado.Seleccionar(codTipoDocumento, numeroDocumento);

                if (_afiliado == null)
                {
                    return false;
                }
                else {
                    return true;
                }
            }
        }

        /// <summary>
        /// valida si una persona es afiliada utilizando la Api de Galbedex
        /// </summary>
        /// <param name="codTipoDocumento">Código del tipo de documento</param>
        /// <param name="numeroDocumento">Número de documento del afiliado</param>
        /// <returns> True en caso de ser afiliado, false en caso contrario </returns>
        public bool EsAfiliadoAPI(string numeroDocumento, decimal codTipoDocumento)
        {
            string usabd = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            // With "S" the check goes to the database. Otherwise the method does not query
            // anything and returns false.
            if (usabd == "S") // no utiliza API
            return EsAfiliado(numeroDocumento, codTipoDocumento);

            else
            {
                bool esAfiliado = false;
                return esAfiliado;
            }
        }
      

        /// <summary>
        /// actualiza el problema de la novedad llamando a la tabla correspondiente para insertar o editar el mensaje, poniendo el estado del paso:... en error para que se pueda seleccionar la novedad
        /// </summary>
        /// <param name="codNovedad">Código de la novedad a actualizar</param>
        /// <param name="mensaje">Mensaje del problema a solucionar</param>
        public void InsertarNovedadError(decimal codNovedad, string mensaje)
        {
            _novedadBD.InsertarNovedadError(codNovedad, mensaje);
        }
        #endregion

        #region Autorizado Pensionado
        /// <summary>
        /// Editar un Afiliado de MPC para verificar cambios de estados en la afiliación.
        /// </summary>        
        /// <param name="modelo">Datos de la afiliación con el afiliado a editar, el tipo de novedad, la causal de protección y la respuesta de la consulta del afiliado</param>
        /// <param name="motorPensionado">Motor de la BD a utilizar; si es nulo se usa el motor actual</param>
        public void EditarAfiliadoMPC(ClaseAfiliacionMultiplataforma<Afiliado_MFM> modelo, Motor motorPensionado = null)
        {
            // A separate NovedadBD is used so that another Motor can be passed in. It is disposed
            // at the end of the call, and the instance's own _novedadBD stays bound to Motor.
            using (NovedadBD novedadBD = new NovedadBD(motorPensionado ?? Motor))
            {
                novedadBD.EditarAfiliado(modelo.Modelo, modelo.codTipoNovedad, modelo.esCausalProt, modelo.respuestaConsultaAfiliado);
            }                  
        }
        #endregion

    }
}
