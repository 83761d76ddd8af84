/*
 * Manages employee certification requests. It reads certifications and their reference lists
 * through the certification data layer, creates a certification with an employee snapshot and a
 * first process step, and advances or cancels it under state rules. The states each action allows
 * and other settings come from alias tables read through the motor. Users are assigned by role
 * object, either one per certificate kind or one shared user, depending on a setting. It also
 * posts requests to a remote benefits service: it gets a bearer token first, then sends the
 * payload, and both calls run synchronously under one retry policy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.BD.PP.TO;
using FendaNo.Comun;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using FendaNo.Proceso.ClienteHttp;
using InformacionGeneral_TO = FendaNo.Modelo.PP.TO.InformacionGeneral_TO;

namespace FendaNo.Proceso.PP.TO
{
    /// <summary>
    /// Proceso del maestro de Certificacion
    /// </summary>
    public class CertificacionPrc : BasePrc
    {
        /// <summary>
        /// Only the constructor assigns this and the employee data access below, both from the same
        /// motor, and every instance method reuses them.
        /// </summary>
        private readonly CertificacionBD_TO _certificacionBD;
        private readonly EmpleadoBD_TO _empleadoBD;
        public CertificacionPrc(Motor motor) : base(motor)
        {
            _certificacionBD = new CertificacionBD_TO(motor);
            _empleadoBD = new EmpleadoBD_TO(motor);
        }

        #region Seleccionar
        /// <summary>
        /// Selecciona los certificación de un empleado
        /// </summary>
        public List<Certificacion_MPP> SeleccionarXEmpleado(decimal codEmpleado)
        {
            return _certificacionBD.SeleccionarXEmpleado(codEmpleado);
        }

        /// <summary>
        /// Carga la lista del motivo de certificacion
        /// </summary>
        public List<MotivoCertificacion_MPP> CargarListaMotivoCertificacion()
        {
            return _certificacionBD.CargarListaMotivoCertificacion();
        }

        /// <summary>
        /// Selecciona una certificacion
        /// </summary>
        public Certificacion_MPP Seleccionar(decimal codCert)
        {
            return _certificacionBD.Seleccionar(codCert);
        }

        /// <summary>
        /// Carga la información general de la certificación desde la novedad
        /// </summary>
        /// <param name="codNovedad">Codigo de la novedad asociada a la certificación</param>
        /// <returns></returns>
        public InformacionGeneral_TO CargarInformacionGeneral(decimal codNovedad)
        {
            return _certificacionBD.CargarInformacionGeneral(codNovedad);
        }
        #endregion

        #region Insertar

        /// <summary>
        /// Crea una certificacion
        /// </summary>
        /// <param name="codTipoDocumento">Código del tipo documento</param>
        /// <param name="numeroDocumento">Número del documento</param>
        /// <param name="codEntidad">Código de la entidad</param>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="codProcesoPasoInicial">Código del proceso paso inicial</param>
        /// <param name="aplicaCetil">Indica si la certificación aplica salario en cetil (S=Si; N=No)</param>
        /// <param name="cadenaConexion">Cadena de conección del empleado</param>
        public decimal CrearCertificacion(decimal codTipoDocumento, decimal codMotivoCertificacion, string numeroDocumento, decimal codEntidad, decimal? codEmpleado, decimal codProcesoPasoInicial, string aplicaCetil = null, string cadenaConexion = "")
        {
            // Blocks on the full entity list and matches by code. An unknown code stops creation
            // before anything is written, because the entity name is needed for the filing
            // reference.
            var entidadInfo = SeleccionarEntidadListaAsync().Result.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
            if (entidadInfo == null) 
                throw new ApplicationException("Error no se encontro la entidad " + codEntidad);

            // codEmpleado is required even though it is nullable, because .Value throws
            // InvalidOperationException when it is null. The filing reference is "GALBEDEX-" + user
            // + "-" + entity name; for example, user "usr1" and entity "ENT" give
            // "GALBEDEX-usr1-ENT".
            Certificacion_MPP certificacion = new Certificacion_MPP()
            {
                CODMOTIVOCERTIFICACION = codMotivoCertificacion,
                CODESTADOCERTIFICACION = 100, /*por tramitar*/
                CODESTADOINTERNO = 3, 
                CODENTIDAD = codEntidad,
                CODEMPLEADO = codEmpleado.Value, 
                USUARIOCREACION = Motor.Usuario, USUARIOMODIFICACION = Motor.Usuario, CARGARHISTORIA = "S", RADICADOPOROFICIO = "GALBEDEX-" + this.Motor.Usuario + "-" + entidadInfo.ENTIDAD,
            };


            // Employee data is read through the supplied connection string and copied field by
            // field, so the certification stores its own copy of document, name and contact data.
            var empleadoBasicoInfoCert = _empleadoBD.SeleccionarEmpleadoValidacion(codEmpleado.Value, cadenaConexion);
            CertificacionEmpleado_MPP certificacionEmpleado = new CertificacionEmpleado_MPP()
            {
                CODTIPODOCUMENTO = empleadoBasicoInfoCert.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = empleadoBasicoInfoCert.NUMDOCUMENTO,
                NOMBRES = empleadoBasicoInfoCert.NOMBRES,
                APELLIDOS = empleadoBasicoInfoCert.APELLIDOS,
                TIPODOCUMENTO = empleadoBasicoInfoCert.TIPODOCUMENTO,
                EMAIL = empleadoBasicoInfoCert.EMAIL,
                MOVIL = empleadoBasicoInfoCert.MOVIL,
                FECHANACIMIENTO = empleadoBasicoInfoCert.FECHANACIMIENTO
            };

            // Crear el registro del proceso del certificado de acuerdo al paso inicial
            ProcesoCertificacion_MPP proceso = new ProcesoCertificacion_MPP()
            {
                CODPROCESOPASOCERT = codProcesoPasoInicial,
                CODESTADOPASOCERT = 1,
                CODESTADOCERTIFICACION = 100,
            };
            // The certification, the employee snapshot and the first step go to the data layer
            // together, and the decimal it returns is passed back unchanged.
            return _certificacionBD.CrearCertificacion(certificacion, certificacionEmpleado, proceso, cadenaConexion);
        }
        #endregion

        #region Comunes
        /// <summary>
        /// Records the outcome of the current step and, when the configured action leads to another
        /// step, opens that step. The current row is read by codProcesoNovedad, and the action is
        /// looked up by that row's step and the given step state. When the action names no
        /// following step, both the new row and the new certification state stay null and are
        /// handed to the data layer that way.
        /// </summary>
        public void TransaccionSiguientePaso(Certificacion_MPP modelo, decimal codProcesoNovedad, EnumEstadoPasoCert_TO estadoPaso, bool actualizarUsuarioAsignado = false, bool actualizarNumeroRadicado = false)
        {
            ProcesoCertificacionPrc procesoPrc = new ProcesoCertificacionPrc(Motor);
            ProcesoCertificacion_MPP procesoCertificacion =null;
            decimal codEstadoPasoCert = (decimal)estadoPaso;
            var procesoActual = procesoPrc.Seleccionar(codProcesoNovedad);
            var proceso = procesoPrc.SeleccionarProcesoAccion(procesoActual.CODPROCESOPASOCERT, codEstadoPasoCert);
            decimal? estadoCertificacion = null;
            if (proceso != null && proceso.CODPROCESOPASOSIGUIENTE != null)
            {
                // The action's certification state is used when present. If it is null, the new
                // row falls back to the model's state, but estadoCertificacion itself stays null
                // for the data layer.
                estadoCertificacion = proceso.CODESTADOCERTIFICACION;
                procesoCertificacion = new ProcesoCertificacion_MPP
                {
                    CODCERTIFICACION = modelo.CODCERTIFICACION,
                    CODPROCESOPASOCERT = proceso.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASOCERT = 1,
                    CODESTADOCERTIFICACION = estadoCertificacion ?? modelo.CODESTADOCERTIFICACION
                };

                var lstProcesoCertificacion = procesoPrc.SeleccionarProcesoCertificacion(modelo.CODCERTIFICACION);
                // The newest existing row is the one with the highest CODPROCESOCERTIFICACION. If
                // it already has the same step and state as the row being added, the method
                // returns without writing, so repeating a transition adds no duplicate. For
                // example, a newest row with step 7 and state 100 and a new row with step 7 and
                // state 100 means nothing is written.
                var procesoNuevoAgregar = lstProcesoCertificacion.OrderBy(x => x.CODPROCESOCERTIFICACION).LastOrDefault();
                if (procesoNuevoAgregar.CODPROCESOPASOCERT == procesoCertificacion.CODPROCESOPASOCERT && procesoNuevoAgregar.CODESTADOCERTIFICACION == procesoCertificacion.CODESTADOCERTIFICACION)
                    return;
            }

            // The two update flags are passed through unchanged together with the step state and
            // the optional new row.
            _certificacionBD.TransaccionSiguientePaso(codProcesoNovedad, codEstadoPasoCert, procesoCertificacion, modelo, estadoCertificacion, actualizarUsuarioAsignado, actualizarNumeroRadicado);
        }

        /// <summary>
        /// Valida que la certificación este en un estado para ejecutar la acción configurada
        /// </summary>
        /// <param name="motor">Conexion BD</param>
        /// <param name="codCertificacion">codigo de la certificacion</param>
        /// <param name="codEntrada">codigo de la accion</param>
        /// <param name="retornarError">retornar error si el estado no es valido</param>
        /// <returns>true si tiene el estado valido</returns>
        public static bool ValidarEstadoEfecto(Motor motor, decimal codCertificacion, string codEntrada, bool retornarError)
        {
            // Builds its own instance on the given motor so that static callers can read the
            // certification's current state.
            CertificacionPrc prc = new CertificacionPrc(motor);
            var certificacion = prc.Seleccionar(codCertificacion);
            // The CERTESTEFE alias maps each action code to a comma-separated list of states that
            // allow it. An action with no entry always throws, whatever the value of
            // retornarError.
            string valor = motor.LeerAliasNumeroDet("CERTESTEFE", codEntrada);
            if (valor == null)
            {
                string mensaje = motor.LeerMensaje("CEPAACES");
                mensaje = mensaje.Replace("{CODENTRADA}", codEntrada);
                throw new ApplicationException(mensaje);
            }

            var estadosAcciones = valor.Split(',');
            // Entries are compared as text, exactly and without trimming. For example, the list
            // 1,100 accepts state 100, but an entry with a leading space would never match.
            bool esValido = estadosAcciones.Any(x => x == certificacion.CODESTADOCERTIFICACION.ToString());
            // When retornarError is false, an invalid state only makes the method return false.
            if (!esValido && retornarError)
                throw new ApplicationException("El estado actual de la certificacion no permite la ejecución de esta acción");

            return esValido;
        }

        /// <summary>
        /// Determina la configuración de la certificación
        /// </summary>
        /// <param name="motor"></param>
        public static string ConfiguracionCertificacion(Motor motor, string configuracion, string valorDefecto)
        {
            CertificacionBD_TO configuracionBD = new CertificacionBD_TO(motor);
            // A missing or blank CERTCONF value falls back to valorDefecto, so the result is null
            // only when that default is null.
            string valor = motor.LeerAliasNumeroDet("CERTCONF", configuracion);
            if (valor != null && !string.IsNullOrWhiteSpace(valor))
                return valor;
            
            return valorDefecto;
        }

        public bool Cancelar(decimal codCertificacion)
        {
            var certificacion = _certificacionBD.Seleccionar(codCertificacion);
            // Only certifications still in state 100 can be cancelled. Any other state throws
            // before the data layer is called, and a completed cancel always returns true.
            if (certificacion.CODESTADOCERTIFICACION != 100)
                throw new ApplicationException("Solo puede cancelar una novedad que aún no haya sido reportada");

            _certificacionBD.Cancelar(codCertificacion);
            return true;
        }

        public Tuple<string, string> BuscarUsuarioCertificado(decimal codCertificacion, string cadenaConexion)
        {
            // CERTMULTASIG defaults to S. With S, the laboral and salarial roles each get their
            // own user, stored in separate user fields. Otherwise one user is searched for the
            // laboral role, with the salarial role as an extra object, and that user fills both
            // slots. Item1 is always the laboral user and Item2 the salarial user.
            bool multiplesUsuarios = ConfiguracionCertificacion(Motor, EnumConfiguracionCertificacion_MC.CERTMULTASIG.ToString(), "S") == "S";
            if (multiplesUsuarios)
            {
                string usuarioCerLaboral = BuscarUsuarioCertificado(EnumRolObjeto_MC.GestionarCertificadoLaboral.ToString(), EnumPermisoObjeto_MC.U.ToString(), "USUARIOCERLABORAL", cadenaConexion, null);
                string usuarioCerSalarial = BuscarUsuarioCertificado(EnumRolObjeto_MC.GestionarCertificadoSalarial.ToString(), EnumPermisoObjeto_MC.U.ToString(), "USUARIOCERSALARIAL", cadenaConexion, null);
                return new Tuple<string, string>(usuarioCerLaboral, usuarioCerSalarial);
            }
            else
            {
                string usuario = BuscarUsuarioCertificado(EnumRolObjeto_MC.GestionarCertificadoLaboral.ToString(), EnumPermisoObjeto_MC.U.ToString(), "USUARIOCERLABORAL", cadenaConexion, EnumRolObjeto_MC.GestionarCertificadoSalarial.ToString());
                return new Tuple<string, string>(usuario, usuario);
            }
        }

        private string BuscarUsuarioCertificado(string objeto, string permiso, string campoUsuario, string cadenaConexion, string objetoExtra = null)
        {
            // Only candidates related to states 1 and 100 are considered. A blank result throws
            // instead of assigning an empty user.
            List<decimal> estadosCertificacionesPermitidos = new List<decimal>() { 1, 100 };
            string usuario = _certificacionBD.BuscarUsuarioAsignar(objeto, permiso, estadosCertificacionesPermitidos, campoUsuario, cadenaConexion, objetoExtra);
            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException($"Error asignando usuario a la certificacion. No existen usuarios asignados al rol objeto {objeto}.");

            return usuario;
        }

        public void ActualizarCargarHistoria(decimal codCertificacion, string cargarHistoria)
        {
            _certificacionBD.ActualizarCargarHistoria(codCertificacion, cargarHistoria);
        }

        public void ActualizarEmpleadoCertificacion(CertificacionEmpleado_MPP certEmp)
        {
            _certificacionBD.RecargarCertificacionEmpleado(certEmp);
        }

        internal void ActualizarFechaFin(decimal codCertificacion, DateTime fechaFin)
        {
            // The model carries only the certification code and the new end date; every other
            // property keeps its default.
            Certificacion_MPP modelo = new Certificacion_MPP() { CODCERTIFICACION = codCertificacion, FECHAFIN = fechaFin };
            _certificacionBD.ActualizarFechaFin(modelo);
        }


        public CertificacionEmpleado_MPP ObtenerEmpleadoInfo(decimal codCertificacion)
        {
            return _certificacionBD.ObtenerEmpleadoCertificacion(codCertificacion);
        }

        public AliasNumeroDet_MH_TO SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            return _certificacionBD.SeleccionarAlias(codAliasNumero, codEntrada);
        }


        /// <summary>
        /// TEntrada is the request body type and TSalida the response type. A token is fetched
        /// first, then the caller blocks until the retried POST finishes.
        /// </summary>
        public TSalida ClienteHttpPrestaciones<TSalida, TEntrada>(string urlSolicitud, TEntrada objeto, Conexion_MH conexion)
        {
            string endPoint = Motor.SettingsTO.UrlEndpointBasePrestacion;
            // The base endpoint and urlSolicitud are joined by plain concatenation, so exactly one
            // slash must separate them.
            var uriSolicitud = new Uri(endPoint + urlSolicitud);
            var clienteHttp = new ClienteHttpGeneral(string.Format(CultureInfo.InvariantCulture, endPoint, Array.Empty<object>()), "", EnumModoConexionApi.Produccion);

            var pollyConfig = new PollyConfig();
            var intentosMaximos = Motor.SettingsTO.IntentosMaximos;
            var tiempoEspera = Motor.SettingsTO.TiempoEsperaPolly;
            // The attempt count and wait time come from settings and are converted to int. The
            // resulting policy is shared by the token request and the main request.
            pollyConfig.IntentosMaximos = Convert.ToInt32(intentosMaximos);
            pollyConfig.TiempoEspera = Convert.ToInt32(tiempoEspera);
            pollyConfig.PoliticaReintentos = PollyConfig.ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);

            // El token solo debe ser requerido para salidas, no para entradas
            // obtenerToken
            var bearerToken = ObtenerToken(clienteHttp, pollyConfig, conexion);
            TSalida resultado = default(TSalida);
            // The async call runs on a pool task and GetAwaiter().GetResult() waits for it. The
            // method therefore stays synchronous and rethrows the original exception rather than
            // an AggregateException.
            Task.Run(async () =>
            {
                resultado = await pollyConfig.PoliticaReintentos.ExecuteAsync(async () => await clienteHttp.PostAsync<TSalida, TEntrada>(uriSolicitud, objeto, null, bearerToken));
            }).GetAwaiter().GetResult();
            return resultado;
        }

        private string ObtenerToken(ClienteHttpGeneral clienteHttp, PollyConfig pollyConfig, Conexion_MH conexion)
        {
            // Armaremos la URL del endpoint de autenticación
            string endPoint = Motor.SettingsTO.UrlEndpointBasePrestacion;
            string EndPointTokenCreacion = Motor.SettingsTO.UriPrestacionLogin;

            var uriSolicitud = new Uri(endPoint + EndPointTokenCreacion);

            // The login body carries the connection's string, database user, password, provider
            // and type, plus a fixed user name and the connection code as the entity.
            var objeto = new GenerarTokenEntrada_TO()
            {
                CadenaConexion = conexion.CADENACONEXION,
                UsuarioBD = conexion.USUARIOBD,
                ClaveBD = conexion.CLAVEBD,
                ProveedorBD = conexion.PROVEEDORBD.ToString(),
                TipoBD = conexion.TIPOBD.ToString(),
                Usuario = "humano",
                Entidad= conexion.CODCONEXION
            };

            PrestacionLoginRespuesta_M_TO respuesta = null;
            Task.Run(async () =>
            {
                // Sent with an empty bearer token, since this call is what produces one. Only
                // access_token is taken from the response.
                respuesta = await pollyConfig.PoliticaReintentos.ExecuteAsync(async () => await clienteHttp.PostAsync<PrestacionLoginRespuesta_M_TO, GenerarTokenEntrada_TO>(uriSolicitud, objeto, null, string.Empty));
            }).GetAwaiter().GetResult();

            return respuesta.access_token;
        }

        #endregion

    }
}
