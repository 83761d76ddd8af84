/*
 * Runs the lifecycle of a benefit claim (prestación) on top of one PrestacionBD. It creates
 * pension claims, moves them between process steps and cancels them, and it stores their errors,
 * observations, reasons, considerations, resolutions and attached documents. Most public methods
 * pass straight through to the PrestacionBD in _prestacionBD, sometimes sorting the result or
 * adding the current date and user. Other methods open short-lived helpers such as
 * CertificacionPrc, ProcesoPrestacionPensionPrc, PrestacionEconomicaPrc or CorreoPrc inside using
 * blocks. Static helpers build separate Motor instances for other schemas from stored connection
 * rows and copy the caller's user onto each one; menu checks combine configuration switches with
 * per-employee lookups.
 */
using System;
using System.Collections.Generic;
using ClosedXML.Excel;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Proceso;
using System.Linq;
using System.IO;
using System.Configuration;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Proceso;
using FendaNo.Modelo.PE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using PensionMesada_MPE = EvbeLio.PE.Modelo.PensionMesada_MPE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PreOtroDocumentoItem_M = EvbeLio.PE.Modelo.PreOtroDocumentoItem_M;
using InformacionGeneralPension = FendaNo.Modelo.PE.TO.InformacionGeneralPension_TO;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using PrestacionError_MPE = FendaNo.Modelo.PE.TO.PrestacionError_MPE_TO;
using ProcesoAccionPension_M = FendaNo.Modelo.PE.TO.ProcesoAccionPension_M_TO;
using PreOtroDocumento_MPE = EvbeLio.PE.Modelo.PreOtroDocumento_MPE;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;


namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Process-layer class for claims. It owns one PrestacionBD built on the Motor it receives, so
    /// every instance method here runs against that Motor's database unless a helper is given
    /// another Motor.
    /// </summary>
    public class PrestacionPrc : BasePrc
    {

        /// <summary>
        /// Data-access object created in the constructor and released in Dispose. The instance
        /// methods depend on it, so no method may be called after Dispose, because the field is
        /// then null.
        /// </summary>
        PrestacionBD _prestacionBD;
        /// <summary>
        /// The base constructor runs first and keeps MotorBD as Motor, so Motor is already set when
        /// PrestacionBD is built from it.
        /// </summary>
        public PrestacionPrc(Motor MotorBD)
               : base(MotorBD)
        {
            _prestacionBD = new PrestacionBD(Motor);
        }

        /// <summary>
        /// Standard dispose pattern. Managed cleanup of _prestacionBD happens only when disposing
        /// is true, but the field is cleared in both cases before the base class releases its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the data-access object that this instance created and owns.
                _prestacionBD.Dispose();
            }

            _prestacionBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the claim header, its pension detail and its first process step, then hands all
        /// three to PrestacionBD.CrearPrestacionPension and returns the decimal that call produces.
        /// codEmpleado must have a value, because .Value is read at once and throws
        /// InvalidOperationException on null. The certification code and cut-off date depend on
        /// whether the request is a substitution or an heirs' monthly payment.
        /// </summary>
        public decimal CrearPrestacionPension(decimal codTipoPension, decimal codTipoTramite, decimal codEntidad, decimal? codEmpleado, decimal codProcesoPasoInicial, decimal codSolicitante, string solicitante, decimal codTipoSolicitante, string emailsolicitante, decimal edad, decimal semanas, decimal dias, decimal? diasaus, bool esSolicitudSustitucion, bool esSolicitudMesadaHerederos, string solicitudInicia = null)
        {
            // The info helper is used for a single load and is disposed when the method returns,
            // including after an exception from the create call.
            using (PrestacionInfoPrc prestacionInfoPrc = new PrestacionInfoPrc(Motor))
            {
                // FECHACREACION takes only the date (DateTime.Today), while the default cut-off
                // below keeps the time of day from DateTime.Now.
                var prestacion = new Prestacion_MPE()
                {
                    CODEMPLEADO = codEmpleado.Value,
                    CODENTIDAD = codEntidad,
                    FECHACREACION = DateTime.Today,
                    RADICADOPOROFICIO = solicitudInicia,
                };

                // Debido a que no se presentaba la misma entidad que registro la EVROLIN
                Empresa_MPP empresa = _prestacionBD.cargarEmpresa();

                // When no company row comes back, RADICADOPOROFICIONIT is left unset and the claim
                // is created without it.
                if (empresa != null)
                {
                    prestacion.RADICADOPOROFICIONIT = empresa.NITEMPRESA;
                }

                // These defaults stand for substitution and heirs' payment requests: no
                // certification code, and the current moment as cut-off.
                decimal? codCertificacion = null;
                DateTime fechaCorte = DateTime.Now;

                // Para presentar sustitucion o mesada PO no se requiere CETIL vigente
                bool esSolicitudSustitucionOMesada = this.EsSustitucionOMesada(esSolicitudSustitucion, esSolicitudMesadaHerederos);

                // For an ordinary request, the cut-off is taken from the certification. For
                // example, if the employee's last certification with state code 2 was created on a
                // given day, FECHACORTE becomes that creation date and CODCERTIFICACION its code.
                // If no such certification exists, both defaults stay in place.
                if (!esSolicitudSustitucionOMesada)
                {
                    // Consultamos si existe una CETIL, ya que si ya existe debemos dejar la misma fecha de corte
                    using (CertificacionPrc certificacionPrc = new CertificacionPrc(this.Motor))
                    {
                        // LastOrDefault below picks the last match in the order this list is
                        // returned, so which certification wins depends on that order.
                        List<Certificacion_MPP> certificaciones = certificacionPrc.SeleccionarXEmpleado(codEmpleado.Value);
                        // esta certificacion corresponde a la cetil
                        Certificacion_MPP certificacion = certificaciones.LastOrDefault(x => x.CODESTADOCERTIFICACION == 2);
                        // A la prestacion se le asigna por defecto la cetil que se encuentra vigente
                        codCertificacion = certificacion?.CODCERTIFICACION;
                        // La fecha de corte de la prestación debe ser igual a la fecha de la CETIL que se esta utilizando para radicar la solicitud
                        fechaCorte = certificacion?.FECHACREACION ?? fechaCorte;
                    }
                }

                // Loads the claim info for the employee with the type code "OT"; it is stored
                // together with the new claim.
                var info = prestacionInfoPrc.CargarPrestacionInfo(codEmpleado.Value, "OT");

                // New pension detail starts with state code 1. FECHAESTADO is today, and the flags
                // are stored as "S" or "N" text.
                var pension = new PrestacionPension_MPE()
                {
                    //CODPRESTACION lo pone en automático la creacion de prestacion
                    CODTIPOTRAMITEPENSION = codTipoTramite,
                    CODTIPOPENSION = codTipoPension,
                    SEMANASCOTIZADAS = semanas,
                    DIASCOTIZADOS = dias,
                    DIASAUS = diasaus,
                    CODESTADOPRESTACIONPENSION = 1,
                    CODCERTIFICACION = codCertificacion,
                    FECHAESTADO = DateTime.Today,
                    CODSOLICITANTE = codSolicitante,
                    SOLICITANTE = solicitante,
                    CODTIPOSOLICITANTE = codTipoSolicitante,
                    EMAILSOLICITANTE = emailsolicitante,
                    FECHACORTE = fechaCorte,
                    ESSOLICITUDSUSTITUCION = esSolicitudSustitucion ? "S" : "N",
                    ESSOLICITUDMESADAHEREDEROS = esSolicitudMesadaHerederos ? "S" : "N",
                };

                // The first step uses the step code given by the caller, with step state 1 and
                // claim state 1, matching the pension detail above.
                var proceso = new ProcesoPrestacionPension_MPE()
                {
                    CODPROCESOPASOPENSION = codProcesoPasoInicial,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACIONPENSION = 1,
                };

                // Header, info, detail and first step are all sent in one call; CODPRESTACION is
                // filled in by that call, not here.
                return _prestacionBD.CrearPrestacionPension(prestacion, info, pension, proceso);
            }
        }

        /// <summary>
        /// Returns true when either flag is true, the same as a logical OR. For example, (false,
        /// true) returns the second flag, true, and (false, false) falls through to false.
        /// </summary>
        private bool EsSustitucionOMesada(bool esSolicitudSustitucion, bool esSolicitudMesadaHerederos)
        {
            return esSolicitudSustitucion ? esSolicitudSustitucion : esSolicitudMesadaHerederos ? esSolicitudMesadaHerederos : false;
        }

        /// <summary>
        /// Convierte el régimen de pensiones SAP en el regimen de pensiones de PYS Pensiones
        /// </summary>
        /// <param name="codRegimenPensiones"></param>
        /// <returns></returns>
        private decimal? HomologarRegimenPensiones(decimal? codRegimenPensiones)
        {
            // A null regime is returned unchanged before any configuration is read.
            if (codRegimenPensiones == null)
                return codRegimenPensiones;

            // Mapping is switched on only when setting HOMO_REG_PEN is exactly "S". The default
            // "N" and any other value leave the code as it is.
            string homologa = this.Motor.LeerConfiguracion2("HOMO_REG_PEN", "N");

            if (homologa != "S")
                return codRegimenPensiones;

            // Looks up alias table HOMOREGPEN using the code's text form as key. For example, 3
            // becomes the key "3", and a stored value "7" turns the result into 7.
            string valor = this.Motor.LeerAliasNumero("HOMOREGPEN", codRegimenPensiones.ToString(), "");

            // A blank alias means no mapping exists and the original code is kept. A non-numeric
            // alias makes Convert.ToDecimal throw FormatException.
            if (!string.IsNullOrWhiteSpace(valor))
                return Convert.ToDecimal(valor);

            return codRegimenPensiones;
        }

        public Prestacion_MPE Seleccionar(decimal codPrestacion)
        {
            return _prestacionBD.Seleccionar(codPrestacion);
        }

        public EmpleadoPrestacion SeleccionarEmpleadoPrestacion(decimal codPrestacion)
        {
            return _prestacionBD.SeleccionarEmpleadoPrestacion(codPrestacion);
        }

        public List<Prestacion_MPE> SeleccionarXEmpleado(decimal codEmpleado)
        {
            return _prestacionBD.SeleccionarXEmpleado(codEmpleado);
        }

        public InformacionGeneralPension CargarInformacionGeneral(decimal codPrestacion)
        {
            return _prestacionBD.CargarInformacionGeneral(codPrestacion);
        }

        public void ActualizarPrestacion(Prestacion_MPE modelo)
        {
            _prestacionBD.ActualizarPrestacion(modelo);
        }

        /// <summary>
        /// Closes the current step with estadoPaso and, when a configured action exists for this
        /// claim, step, state and respuestaNegada, opens the next step. The flags and optional
        /// objects are passed unchanged to PrestacionBD.TransaccionSiguientePaso, which does the
        /// database work. respuestaNegada is used only to choose the action and is not passed on.
        /// </summary>
        public void TransaccionSiguientePaso(
            PrestacionPension_MPE prestacionPesion,
            decimal codProcesoPrestacionPension,
            EnumEstadoPaso estadoPaso,
            bool actualizarEstadoPrestacion = true,
            bool actualizarDocenteActivo = false,
            bool actualizarDocenteFallecido = false,
            bool actualizarDocenteInvalidez = false,
            bool actualizarTipoPension = false,
            bool actualizarRadicadoYAsignacion = false,
            string usuarioDocumentos = null,
            string usuarioSustanciacion = null,
            string usuarioGALBEDEX = null,
            string observacion = null,
            PensionSustitucion_MPE pensionSustitucion = null,
            bool insertarNotificacion = false,
            decimal? codActo = null,
            bool asociarActoYProceso = false,
            PensionMesada_MPE pensionMesada = null,
            string respuestaNegada = "N")
        {
            using (ProcesoPrestacionPensionPrc procesoPrc = new ProcesoPrestacionPensionPrc(Motor))
            {
                ProcesoPrestacionPension_MPE procesoPrestacionPensionSiguiente = null;
                // The enum value is cast to decimal because the data layer receives the step state
                // as a number.
                decimal codEstadoPaso = (decimal)estadoPaso;

                // Validar que no se vuelva a realizar una transacción al siguiente paso
                ProcesoPrestacionPension_MPE procesoPrestacionActual = procesoPrc.Seleccionar(codProcesoPrestacionPension);
                // The action depends on the current step of the row identified by
                // codProcesoPrestacionPension, not on the claim's latest step. A null action means
                // no next step, and null is then sent as procesoPrestacionPensionSiguiente.
                ProcesoAccionPension_M procesoAccion = procesoPrc.SeleccionarProcesoAccion(prestacionPesion.CODPRESTACION, procesoPrestacionActual.CODPROCESOPASOPENSION, estadoPaso, respuestaNegada);

                if (procesoAccion != null)
                {
                    // The caller's object takes on the action's claim state here, before the
                    // duplicate check, so it keeps the new state even when the method returns
                    // early.
                    prestacionPesion.CODESTADOPRESTACIONPENSION = procesoAccion.CODESTADOPRESTACIONPENSION;
                    // The next step starts with step state 1, and CODPROCESOPASOSIGUIENTE must
                    // have a value because .Value throws on null.
                    procesoPrestacionPensionSiguiente = new ProcesoPrestacionPension_MPE()
                    {
                        CODPRESTACION = prestacionPesion.CODPRESTACION,
                        CODPROCESOPASOPENSION = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                        CODESTADOPASO = 1,
                        CODESTADOPRESTACIONPENSION = prestacionPesion.CODESTADOPRESTACIONPENSION
                    };

                    List<ProcesoPrestacionPension_MPE> procesoPrc_SeleccionarProcesoPrestacion = procesoPrc.SeleccionarProcesoPrestacion(prestacionPesion.CODPRESTACION);
                    // Orders the claim's steps by their own key and takes the highest one as the
                    // most recent.
                    var ultimaPasoPrestacion = procesoPrc_SeleccionarProcesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();
                    // If the most recent step already has the same step code and claim state as
                    // the one about to be created, the transition has already been made, so
                    // nothing is written. This keeps a repeated call from adding a duplicate step.
                    if (ultimaPasoPrestacion.CODPROCESOPASOPENSION == procesoPrestacionPensionSiguiente.CODPROCESOPASOPENSION && ultimaPasoPrestacion.CODESTADOPRESTACIONPENSION == procesoPrestacionPensionSiguiente.CODESTADOPRESTACIONPENSION)
                    {
                        return;
                    }
                }

                // Everything the caller asked for is written in this single data-layer call, using
                // the next step built above or null.
                _prestacionBD.TransaccionSiguientePaso(
                    prestacionPesion,
                    codProcesoPrestacionPension,
                    codEstadoPaso,
                    procesoPrestacionPensionSiguiente,
                    actualizarEstadoPrestacion,
                    actualizarDocenteActivo,
                    actualizarDocenteFallecido,
                    actualizarDocenteInvalidez,
                    actualizarTipoPension,
                    actualizarRadicadoYAsignacion,
                    usuarioDocumentos,
                    usuarioSustanciacion,
                    usuarioGALBEDEX,
                    observacion,
                    pensionSustitucion,
                    insertarNotificacion,
                    codActo,
                    asociarActoYProceso,
                    pensionMesada);
            }

        }

        public AliasNumeroDet_MH SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            return _prestacionBD.SeleccionarAlias(codAliasNumero, codEntrada);
        }

        public List<AliasNumeroDet_MH> SeleccionarAliasLista(string codAliasNumero)
        {
            return _prestacionBD.SeleccionarAliasLista(codAliasNumero);
        }
        public RegimenPension_MPE SeleccionarRegimenPension(decimal codRegimenPensiones)
        {
            return _prestacionBD.SeleccionarRegimenPension(codRegimenPensiones);
        }

        /// <summary>
        /// Only a claim whose pension state is PENDIENTEREPORTAR can be cancelled. Any other state
        /// throws ApplicationException before anything changes, and the method returns true only
        /// after a successful cancel.
        /// </summary>
        public bool Cancelar(decimal codPrestacion)
        {
            PrestacionPension_MPE prestacion = _prestacionBD.SeleccionarPrestacionPension(codPrestacion);

            if (prestacion.CODESTADOPRESTACIONPENSION != (decimal)EnumEstadoPrestacionPension.PENDIENTEREPORTAR)
                throw new ApplicationException("Solo puede cancelar una novedad que aún no haya sido reportada");

            _prestacionBD.Cancelar(codPrestacion);

            return true;
        }

        /// <summary>
        /// Users whose name is entirely numeric skip the permission check. All other users go
        /// through motor.Seguridad.Permiso for the given object and permission.
        /// </summary>
        public static void ValidarPermiso(Motor motor, string objeto, string permiso)
        {
            if (Validar.EsNumero(motor.Certificado.Usuario))
                return;

            motor.Seguridad.Permiso(objeto, permiso);
        }

        /// <summary>
        /// Saves an error row for the claim with the current moment and the user from the Motor's
        /// certificate; only the origin and message come from the caller.
        /// </summary>
        public void InsertarPrestacionError(decimal codPrestacion, string origen, string mensaje)
        {
            PrestacionError_MPE modelo = new PrestacionError_MPE()
            {
                CODPRESTACION = codPrestacion,
                ORIGEN = origen,
                MENSAJE = mensaje,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario
            };

            _prestacionBD.InsertarPrestacionError(modelo);
        }

        public void InsertarObservacion(decimal codPrestacion, string observaciones, string mostrarAEmpleado = null)
        {
            _prestacionBD.InsertarObservacion(codPrestacion, observaciones, mostrarAEmpleado);
        }

        /// <summary>
        /// The list is returned newest first by FECHA. A null list from the data layer stays null
        /// because of the null-conditional operators, and an empty list stays empty.
        /// </summary>
        public List<PrestacionObs_MPE> SeleccionarObservacionLista(decimal codPrestacion)
        {
            return _prestacionBD.SeleccionarObservacionLista(codPrestacion)
                ?.OrderByDescending(x => x.FECHA)
                ?.ToList();
        }

        /// <summary>
        /// Builds a Motor for the pensioners schema. The connection code comes from setting
        /// CONEXION_PEN, and the connection row is read through the current Motor. The new Motor is
        /// not disposed here; it goes back to the caller.
        /// </summary>
        public static Motor ObtenerMotorPensionados(Motor motor)
        {
            try
            {

                //consultamos la configuración de la BD
                string codConexion = motor.LeerConfiguracion2("CONEXION_PEN", "");

                // A blank or missing setting throws at once. The catch below wraps that error too,
                // so the message is prefixed with the connection-error text.
                if (string.IsNullOrWhiteSpace(codConexion))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                // Debemos hacer esta trampita por que no estamos en disposición de crear el motor que nos interesa
                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH con = conexionBD.Seleccionar(codConexion);

                    // An unknown connection code gives a null row and ends in the same wrapped
                    // ApplicationException.
                    if (con == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                    const string VariableCifrado = "CLAVE_CIFRADO_PLACEHOLDER";
                    string user = con.USUARIOBD;
                    // The stored password is decrypted before it is put into the certificate,
                    // because the certificate is what connects to the database.
                    string password = con.CLAVEBD;
                    // Desenciptamos la contraseña
                    password = SeguridadBD.Desencriptar(password, VariableCifrado);
                    string conexion = con.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to int and then cast to their enums.
                    // Convert.ToInt32 throws if they are not numeric, and that error is wrapped by
                    // the catch.
                    int tipo = Convert.ToInt32(con.TIPOBD);
                    int proveedor = Convert.ToInt32(con.PROVEEDORBD);

                    var certificado = new Certificado(user, password, conexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, codConexion, string.Empty, string.Empty, string.Empty, decimal.One);

                    var motorPension = new Motor(certificado);
                    // IMPORTANTE DEJAR EL USUARIO
                    motorPension.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorPension;
                }

            }
            catch (Exception ex)
            {
                // Every failure, including the ones thrown above, is rethrown as
                // ApplicationException carrying only the original message text.
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        /// <summary>
        /// Same steps as ObtenerMotorPensionados but for the general schema, with its connection
        /// code read from setting CONEXION_GEN.
        /// </summary>
        public static Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                //consultamos la configuración de la BD
                string codConexionGEN = motor.LeerConfiguracion2("CONEXION_GEN", "");

                if (string.IsNullOrWhiteSpace(codConexionGEN))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                // Debemos hacer esta trampita por que no estamos en disposición de crear el motor que nos interesa
                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH con = conexionBD.Seleccionar(codConexionGEN);

                    if (con == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    const string VariableCifrado = "CLAVE_CIFRADO_PLACEHOLDER";
                    string user = con.USUARIOBD;
                    string password = con.CLAVEBD;
                    // Desenciptamos la contraseña
                    password = SeguridadBD.Desencriptar(password, VariableCifrado);
                    string conexion = con.CADENACONEXION;
                    int tipo = Convert.ToInt32(con.TIPOBD);
                    int proveedor = Convert.ToInt32(con.PROVEEDORBD);

                    // The last argument is 1, the same value decimal.One passes in the pensioners
                    // variant.
                    var certificado = new Certificado(user, password, conexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, codConexionGEN, String.Empty, String.Empty, String.Empty, 1);

                    var motorGEN = new Motor(certificado);

                    // IMPORTANTE DEJAR EL USUARIO
                    motorGEN.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorGEN;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        /// <summary>
        /// Same steps for the GALBEDEX schema, with setting CONEXION_FM. The returned Motor is also
        /// marked with EsEsquemaGALBEDEX.
        /// </summary>
        public static Motor ObtenerMotorGALBEDEX(Motor motor)
        {
            try
            {
                //consultamos la configuración de la BD
                string codConexionFM = motor.LeerConfiguracion2("CONEXION_FM", "");

                if (string.IsNullOrWhiteSpace(codConexionFM))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX");

                // Debemos hacer esta trampita por que no estamos en disposición de crear el motor que nos interesa
                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH con = conexionBD.Seleccionar(codConexionFM);

                    if (con == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX");

                    const string VariableCifrado = "CLAVE_CIFRADO_PLACEHOLDER";
                    string user = con.USUARIOBD;
                    string password = con.CLAVEBD;
                    // Desenciptamos la contraseña
                    password = SeguridadBD.Desencriptar(password, VariableCifrado);
                    string conexion = con.CADENACONEXION;
                    int tipo = Convert.ToInt32(con.TIPOBD);
                    int proveedor = Convert.ToInt32(con.PROVEEDORBD);

                    var certificado = new Certificado(user, password, conexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, codConexionFM, String.Empty, String.Empty, String.Empty, 1);

                    var motorFM = new Motor(certificado);
                    // IMPORTANTE DEJAR EL USUARIO
                    motorFM.Certificado.Usuario = motor.Certificado.Usuario;
                    // IMPORTANTE USADO PARA EL MENU DE GALBEDEX
                    motorFM.EsEsquemaGALBEDEX = true;
                    return motorFM;
                }
            }
            catch (Exception ex)
            {
                // Unlike the pensioners and general variants, the message here comes from
                // UtilHGPrc.ObtenerCadenaMensajeException instead of ex.Message.
                string sMensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + sMensaje);
            }
        }
        /// <summary>
        /// External GALBEDEX variant that reads its connection code from setting CONEXION_FMEXT;
        /// everything else matches ObtenerMotorGALBEDEX.
        /// </summary>
        public static Motor ObtenerMotorGALBEDEXExterno(Motor motor)
        {
            try
            {
                //consultamos la configuración de la BD
                string codConexionFM = motor.LeerConfiguracion2("CONEXION_FMEXT", "");

                if (string.IsNullOrWhiteSpace(codConexionFM))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX Externo");

                // Debemos hacer esta trampita por que no estamos en disposición de crear el motor que nos interesa
                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH con = conexionBD.Seleccionar(codConexionFM);

                    if (con == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX Externo");

                    const string VariableCifrado = "CLAVE_CIFRADO_PLACEHOLDER";
                    string user = con.USUARIOBD;
                    string password = con.CLAVEBD;
                    // Desenciptamos la contraseña
                    password = SeguridadBD.Desencriptar(password, VariableCifrado);
                    string conexion = con.CADENACONEXION;
                    int tipo = Convert.ToInt32(con.TIPOBD);
                    int proveedor = Convert.ToInt32(con.PROVEEDORBD);

                    var certificado = new Certificado(user, password, conexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, codConexionFM, String.Empty, String.Empty, String.Empty, 1);

                    var motorFM = new Motor(certificado);
                    // IMPORTANTE DEJAR EL USUARIO
                    motorFM.Certificado.Usuario = motor.Certificado.Usuario;
                    // IMPORTANTE USADO PARA EL MENU DE GALBEDEX
                    motorFM.EsEsquemaGALBEDEX = true;
                    return motorFM;
                }
            }
            catch (Exception ex)
            {
                string sMensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + sMensaje);
            }
        }

        /// <summary>
        /// The menu shows only when setting 6442 is "S". If setting 6443 is also "S", the employee
        /// must additionally have a "PEN" claim row. For example, 6442 "S" and 6443 "N" gives true
        /// with no database query, while 6442 "N" always gives false.
        /// </summary>
        public bool MostrarMenuPrestacionesPension(decimal codEmpleado)
        {
            bool existeConfiguracion = Motor.LeerConfiguracion(6442, "N") == "S";
            bool existeConfiguracionEmpleado = Motor.LeerConfiguracion(6443, "N") == "S";
            // Starts as true so that, when the per-employee check is off, only the general setting
            // decides.
            bool existePrestacionPensionEnCurso = true;

            if (existeConfiguracionEmpleado)
            {
                PrestacionEmpleado_MPE datosEmpleado = _prestacionBD.SeleccionarPrestacionEmpleado(codEmpleado, "PEN");
                existePrestacionPensionEnCurso = datosEmpleado != null;
            }

            // Both values are already computed, so the non-short-circuit & gives the same result
            // as &&.
            return existeConfiguracion & existePrestacionPensionEnCurso;
        }

        /// <summary>
        /// Same rule for the "AUX" claim type, using settings 6445 (general) and 6446 (per
        /// employee).
        /// </summary>
        public bool MostrarMenuPrestacionesAuxilio(decimal codEmpleado)
        {
            bool existeConfiguracion = Motor.LeerConfiguracion(6445, "N") == "S";
            bool existeConfiguracionEmpleado = Motor.LeerConfiguracion(6446, "N") == "S";
            bool existePrestacionAuxilioEnCurso = true;
            if (existeConfiguracionEmpleado)
            {
                PrestacionEmpleado_MPE datosEmpleado = _prestacionBD.SeleccionarPrestacionEmpleado(codEmpleado, "AUX");
                existePrestacionAuxilioEnCurso = datosEmpleado != null;
            }
            return existeConfiguracion & existePrestacionAuxilioEnCurso;
        }

        /// <summary>
        /// Same rule for the "SM" claim type, using settings 5203 and 5204.
        /// </summary>
        public bool MostrarMenuPrestacionesMora(decimal codEmpleado)
        {
            bool existeConfiguracion = Motor.LeerConfiguracion(5203, "N") == "S";
            bool existeConfiguracionEmpleado = Motor.LeerConfiguracion(5204, "N") == "S";
            bool existePrestacionMoraEnCurso = true;
            if (existeConfiguracionEmpleado)
            {
                PrestacionEmpleado_MPE datosEmpleado = _prestacionBD.SeleccionarPrestacionEmpleado(codEmpleado, "SM");
                existePrestacionMoraEnCurso = datosEmpleado != null;
            }
            return existeConfiguracion & existePrestacionMoraEnCurso;
        }

        /// <summary>
        /// Same rule for the "OT" claim type, using settings 6448 and 6449.
        /// </summary>
        public bool MostrarMenuPrestacionesOT(decimal codEmpleado)
        {
            bool existeConfiguracion = Motor.LeerConfiguracion(6448, "N") == "S";
            bool existeConfiguracionEmpleado = Motor.LeerConfiguracion(6449, "N") == "S";
            bool existePrestacionOTEnCurso = true;
            if (existeConfiguracionEmpleado)
            {
                PrestacionEmpleado_MPE datosEmpleado = _prestacionBD.SeleccionarPrestacionEmpleado(codEmpleado, "OT");
                existePrestacionOTEnCurso = datosEmpleado != null;
            }
            return existeConfiguracion & existePrestacionOTEnCurso;
        }

        /// <summary>
        /// Turns a comma-separated setting into decimals. For example, "1,2,3" gives [1, 2, 3], and
        /// an empty or null value gives an empty list.
        /// </summary>
        public static List<decimal> ObtenerListaDecimalConfig(Motor motor, string valor, string valorDefecto)
        {
            string lista = motor.LeerConfiguracion2(valor, valorDefecto);

            if (string.IsNullOrEmpty(lista))
                return new List<decimal>();

            // decimal.Parse uses the current culture and accepts spaces around each item. An empty
            // item, as in "1,,2", throws FormatException.
            return lista.Split(',').Select(decimal.Parse).ToList();
        }

        /// <summary>
        /// The bono flag chooses setting 6455 or 6456. The result is true only when that setting is
        /// "S" and the document number is found as an AFP user.
        /// </summary>
        public bool MostrarMenuBonosTraslados(string numeroDocumento, bool bono)
        {
            // Configuración general de la empresa
            int conf = bono ? 6455 : 6456;
            bool habilitaGeneral = Motor.LeerConfiguracion(conf, "N") == "S";

            bool existUsuario = false;

            // The user lookup always runs, even when the general setting is off.
            using (EvbeLio.PE.BD.BonoTransladoGeneralBD bdGeneral = new EvbeLio.PE.BD.BonoTransladoGeneralBD(Motor))
            {
                existUsuario = bdGeneral.ValidarUsuarioAFP(numeroDocumento);
            }

            return habilitaGeneral && existUsuario;
        }

        public static string ObtenerMensaje(Motor motor, string codMensaje, string valorDefecto = "")
        {
            return PrestacionBD.ObtenerMensaje(motor, codMensaje, valorDefecto);
        }

        /// <summary>
        /// Opens a PensionadoPrc on this Motor for a single call and passes its result back
        /// unchanged.
        /// </summary>
        public AccionEsquemaPensionadosResult AccionEsquemaPensionadosApi(int accionEsquemaPensionados, AccionEsquemaPensionados_M parametros)
        {
            using (PensionadoPrc prc = new PensionadoPrc(Motor))
            {
                return prc.AccionEsquemaPensionadosApi(accionEsquemaPensionados, parametros);
            }
        }

        public Entidad_MH ObtenerEntidadActual()
        {
            return _prestacionBD.ObtenerEntidadActual();
        }

        public void GuardarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
        {
            _prestacionBD.GuardarPensionAsignacionDte(codPrestacion, codPensionAsignacion, usuario, usuarioAsigna);
        }

        /// <summary>
        /// Saves an uploaded file for a claim. It gets the next document number, builds the stored
        /// file name, writes the stream to the repository under OtrosDocumentos/&lt;claim code&gt;,
        /// and then records the file in the database. Any failure is rethrown as
        /// ApplicationException with the repository-error prefix.
        /// </summary>
        public void InsertarPreOtroDocumento(decimal codPrestacion, decimal codTipoDocumento, string nombreOriginal, System.IO.Stream file)
        {
            try
            {
                using (var reportePrc = new ReportePrc(Motor))
                {
                    // Determinamos consecutivo
                    decimal consecutivo = _prestacionBD.ObtenerConsecutivoOtroDocumento(codPrestacion);
                    // For example, claim 125, number 3 and "acta.final.pdf" give
                    // "OTRDOC-125-3.pdf".
                    string nombre = ObtenerNombreOtroDocumento(codPrestacion, consecutivo, nombreOriginal);

                    var repPrc = new RepositorioNASPrc();
                    // Every document of a claim shares this folder, for example
                    // OtrosDocumentos/125, so the number in the file name keeps the names apart.
                    string ruta = System.IO.Path.Combine("OtrosDocumentos", codPrestacion.ToString("#0"));

                    // COPIAMOS EL DOCUMENTO AL DISCO
                    repPrc.CargarDocumento(ruta, file, nombre);

                    // Registramos el log
                    var modelo = new PreOtroDocumento_MPE()
                    {
                        CODPRESTACION = codPrestacion,
                        CONSECUTIVO = consecutivo,
                        CODTIPOPREOTRODOCUMENTO = codTipoDocumento,
                        NOMBRE = nombre,
                        NOMBREORIGINAL = nombreOriginal,
                        RUTA = ruta,
                        USUARIO = Motor.Certificado.Usuario,
                        FECHA = DateTime.Now
                    };

                    // The record is inserted only after the upload returns, so an upload that
                    // fails leaves no database row.
                    _prestacionBD.InsertarPreOtroDocumento(modelo);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the claim's document records and fills each one with its file bytes from the
        /// repository. A null list from the data layer is skipped in the loop and returned as null.
        /// </summary>
        public List<PreOtroDocumentoItem_M> CargarPreOtroDocumentoLista(decimal codPrestacion)
        {
            var lista = _prestacionBD.CargarPreOtroDocumentoLista(codPrestacion);
            var repPrc = new RepositorioNASPrc();

            foreach (PreOtroDocumentoItem_M item in lista ?? new List<PreOtroDocumentoItem_M>())
            {
                // Reads the file using the path and stored name saved at upload, not the user's
                // original name.
                var file = repPrc.DescargarDocumento(item.PreOtroDocumento.RUTA, item.PreOtroDocumento.NOMBRE);

                item.PeticionArchivo = new PeticionArchivo_M();
                item.PeticionArchivo.CODPETICION = 0;
                // PETICION is the text before the first dot and FORMATO the text after the last
                // one, so "acta.final.pdf" gives "acta" and "pdf". A name with no dot gives the
                // whole name for both.
                item.PeticionArchivo.PETICION = item.PreOtroDocumento.NOMBREORIGINAL.Split('.')[0];
                item.PeticionArchivo.FORMATO = item.PreOtroDocumento.NOMBREORIGINAL.Split('.')[item.PreOtroDocumento.NOMBREORIGINAL.Split('.').Length - 1];
                item.PeticionArchivo.ESTADO = "T";

                using (MemoryStream ms = new MemoryStream())
                {
                    // Copies the repository stream into memory so the item carries the complete
                    // file as a byte array.
                    file.CopyTo(ms);
                    item.PeticionArchivo.ARCHIVOBYTE = ms.ToArray();
                }
            }

            return lista;
        }
        /// <summary>
        /// The extension is whatever follows the last dot of the original name. A name with no dot,
        /// such as "informe", produces "OTRDOC-125-3.informe".
        /// </summary>
        private string ObtenerNombreOtroDocumento(decimal codPrestacion, decimal consecutivo, string nombreOriginal)
        {
            string[] nombre = nombreOriginal.Split('.');
            string extension = nombre[nombre.Length - 1];
            return string.Format("OTRDOC-{0:#0}-{1:#0}.{2}", codPrestacion, consecutivo, extension);
        }

        /// <summary>
        /// Reads the record first, because its RUTA and NOMBRE are needed to find the file once the
        /// row is gone. Then it deletes the row and, after that, the file in the repository.
        /// </summary>
        public void EliminarPreOtroDocumento(decimal codPrestacion, decimal consecutivo)
        {
            var repPrc = new RepositorioNASPrc();

            var modelo = _prestacionBD.SeleccionarPreOtroDocumento(codPrestacion, consecutivo);

            _prestacionBD.EliminarPreOtroDocumento(codPrestacion, consecutivo);

            repPrc.EliminarDocumento(modelo.RUTA, modelo.NOMBRE);
        }

        /// <summary>
        /// The reasons for a claim and result code are returned newest first. A null list stays
        /// null.
        /// </summary>
        public List<PrestacionMotivo_MPE> SeleccionarMotivoLista(decimal codPrestacion, decimal codResultado)
        {
            return _prestacionBD.SeleccionarMotivoLista(codPrestacion, codResultado)
                ?.OrderByDescending(x => x.FECHA)
                ?.ToList();
        }

        public void InsertarMotivo(decimal codPrestacion, decimal codResultado, string motivo)
        {
            _prestacionBD.InsertarMotivo(codPrestacion, codResultado, motivo);
        }

        public void EliminarMotivo(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            _prestacionBD.EliminarMotivo(codPrestacion, codResultado, consecutivo);
        }

        /// <summary>
        /// Fills a request and decides where periodic novelties come from. If the app setting read
        /// here is "S", they are loaded from the local database; otherwise they are fetched over
        /// HTTP from the first entity flagged USARAPI "S". With no such entity or connection, an
        /// empty result object is returned.
        /// </summary>
        public PrestacionNovPeriodica_M CargarPrestacionNovPeriodicaApi(decimal codTipoDocumento, string numeroDocumento, decimal? codPrestacionAgregar = null)
        {
            PrestacionEmbargoRequest_M request = new PrestacionEmbargoRequest_M();
            request.CodTipoDocumento = codTipoDocumento;
            request.NumeroDocumento = numeroDocumento;
            request.CodPrestacionAgregar = codPrestacionAgregar;

            string UsaGALBEDEX = ConfigurationManager.AppSettings["UsaBDFOMAG"];

            if (UsaGALBEDEX == "S")
            {
                return CargarPrestacionNovPeriodica(request);
            }
            else
            {
                using (var prc = new PrestacionEconomicaPrc(Motor))
                {
                    // Only the first entity with USARAPI "S" is used, in the order
                    // SeleccionarEntidadLista returns them.
                    Entidad_MH entidadFM = prc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    if (entidadFM != null)
                    {
                        // Seleccionamos la conexion relacionada a la entidad
                        EvbeLio.HG.Modelo.Conexion_MH conexionFM = prc.SeleccionarConexion(entidadFM.CODCONEXION);
                        if (conexionFM != null)
                        {
                            string urlService = ConfigurationManager.AppSettings["UriNovedadGalbedex"];

                            // Sends the request to the address in app setting UriNovedadGalbedex,
                            // using the entity's connection row, and returns the reply as
                            // PrestacionNovPeriodica_M.
                            return prc.ClienteHttpPrestaciones<PrestacionNovPeriodica_M, PrestacionEmbargoRequest_M>(urlService, request, conexionFM);
                        }
                    }

                    return new PrestacionNovPeriodica_M();
                }
            }
        }

        /// <summary>
        /// Builds the novelties result from the current Motor's database. The liquidated
        /// garnishments have their releases applied, and the periodic novelties and their info are
        /// loaded for the same document type and number.
        /// </summary>
        public PrestacionNovPeriodica_M CargarPrestacionNovPeriodica(PrestacionEmbargoRequest_M modelo)
        {

            PrestacionNovPeriodica_M ret = new PrestacionNovPeriodica_M();

            using (var prc = new PrestacionEconomicaPrc(this.Motor))
            {

                using (PrestacionEconomicaBD db = new PrestacionEconomicaBD(this.Motor))
                {
                    // This list is loaded first because AplicarDesembargos works on it in the next
                    // step.
                    ret.NovEmbargoLiquidadoLista = prc.CargarEmbargoLiquidado(db, modelo.CodTipoDocumento, modelo.NumeroDocumento, true);

                    // Applies releases to the garnishment list just loaded, using the same open
                    // database object.
                    prc.AplicarDesembargos(db, ret.NovEmbargoLiquidadoLista, true);

                    ret.NovPeriodicaLista = db.ObtenerNovPeriodicaLista(modelo.CodTipoDocumento, modelo.NumeroDocumento, true);

                    ret.NovPeriodicaInfoLista = db.ObtenerNovPeriodicaInfoLista(modelo.CodTipoDocumento, modelo.NumeroDocumento, true);

                    //Si el parámetro CodPrestacionAgregar tiene un valor, es porque desde una prestación económica queremos añadir a la lista
                    //las novedades de la prestación indicada, siempre y cuando estas no hayan sido liquidadas en la prestación actual.

                    if (modelo.CodPrestacionAgregar.HasValue)
                    {
                        // Consultamos la información de la prestación para saber a que empresa pertenece
                        PrestacionEconomica_MPE prestacionEconomica = prc.Seleccionar(modelo.CodPrestacionAgregar.Value);

                        // If the claim to add is not found, the result already loaded is returned
                        // without the extra novelties.
                        if (prestacionEconomica == null)
                            return ret;

                        // The extra novelties live in the database of the claim's own entity, so a
                        // Motor is obtained for that entity.
                        Motor motorBD = prc.ObtenerMotor(prestacionEconomica.CODENTIDAD);

                        // Si no tiene BD de SICAL no seguimos 
                        if (motorBD == null)
                            return ret;

                        // This second data-access object works on the entity's Motor, not on
                        // this.Motor, and is disposed when the block ends.
                        using (PrestacionEconomicaBD prestacionEconomicaBD = new PrestacionEconomicaBD(motorBD))
                        {
                            //Cargamos la lista de novedades liquidadas para una prestación dada.
                            List<NovPeriodica_MFM> novPeriodicaLiqList = prestacionEconomicaBD.ObtenerNovPeriodicaLiquidadaLista(modelo.CodPrestacionAgregar.Value);

                            //Agregamos las novedades que no se han liquidado en el estado actual de la prestación
                            if (novPeriodicaLiqList != null && novPeriodicaLiqList.Any())
                            {
                                // When novelties already exist, the liquidated ones are appended
                                // and then deduplicated; otherwise the liquidated list becomes the
                                // result as a new list.
                                if (ret.NovPeriodicaLista != null && ret.NovPeriodicaLista.Any())
                                {
                                    ret.NovPeriodicaLista.AddRange(novPeriodicaLiqList);
                                    // Distinct relies on NovPeriodica_MFM's own equality, so
                                    // entries are merged only when that type considers them equal.
                                    ret.NovPeriodicaLista = ret.NovPeriodicaLista.Distinct().ToList();
                                }
                                else
                                    ret.NovPeriodicaLista = novPeriodicaLiqList.ToList();
                            }
                        }
                    }

                    return ret;
                }
            }
        }

        /// <summary>
        /// The considerations for a claim and result code are returned newest first. A null list
        /// stays null.
        /// </summary>
        public List<PrestacionConsiderativa_MPE> SeleccionarConsiderativaLista(decimal codPrestacion, decimal codResultado)
        {
            return _prestacionBD.SeleccionarConsiderativaLista(codPrestacion, codResultado)
                ?.OrderByDescending(x => x.FECHA)
                ?.ToList();
        }

        public void InsertarConsiderativa(decimal codPrestacion, decimal codResultado, string considerativa)
        {
            _prestacionBD.InsertarConsiderativa(codPrestacion, codResultado, considerativa);
        }

        public void EliminarConsiderativa(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            _prestacionBD.EliminarConsiderativa(codPrestacion, codResultado, consecutivo);
        }

        /// <summary>
        /// The resolutions for a claim and result code are returned newest first. A null list stays
        /// null.
        /// </summary>
        public List<PrestacionResolutiva_MPE> SeleccionarResolutivaLista(decimal codPrestacion, decimal codResultado)
        {
            return _prestacionBD.SeleccionarResolutivaLista(codPrestacion, codResultado)
                ?.OrderByDescending(x => x.FECHA)
                ?.ToList();
        }

        public void InsertarResolutiva(decimal codPrestacion, decimal codResultado, string resolutiva)
        {
            _prestacionBD.InsertarResolutiva(codPrestacion, codResultado, resolutiva);
        }

        public void EliminarResolutiva(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            _prestacionBD.EliminarResolutiva(codPrestacion, codResultado, consecutivo);
        }

        /// <summary>
        /// Loads an email template by code and copies its format, subject and body into a plain
        /// model.
        /// </summary>
        public PlantillaCorreo_M CargarPlantillaCorreo(string codPlantilla)
        {
            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            {
                EVROLIN.HG.BD.CorreoDs.PlantillaRow plantillaRow = correoPrc.CargarPlantilla(codPlantilla);
                return new PlantillaCorreo_M()
                {
                    Formato = plantillaRow.Formato,
                    Asunto = plantillaRow.Asunto,
                    Cuerpo = plantillaRow.PlantillaCuerpo
                };
            }
        }
        /// <summary>
        /// Queues the email as a database row numbered from the global sequence "Correo", then
        /// sends it and turns any reported send error into an exception.
        /// </summary>
        public void EnviarCorreo(EnvioCorreo_M correo)
        {
            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            {
                using (EVROLIN.HG.BD.CorreoBD correoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
                {
                    correoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), correo.Para, correo.Asunto, correo.Cuerpo, correo.Formato);
                    // The send step looks up the row by recipient and takes the highest sequence
                    // for that address. It relies on the row just inserted being that highest one.
                    correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(correo.Para));
                    // Sending reports failure through MensajeError, not by throwing, so a
                    // non-blank message is raised here as ApplicationException.
                    if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                    {
                        throw new ApplicationException(correoPrc.MensajeError);
                    }
                }
            }
        }
        /// <summary>
        /// Same insert, lookup and error handling as EnviarCorreo, but it sends the given bytes as
        /// an attachment under nombreArchivo.
        /// </summary>
        public void EnviarCorreoConAdjunto(EnvioCorreo_M correo, byte[] archivo, string nombreArchivo)
        {
            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            {
                using (EVROLIN.HG.BD.CorreoBD correoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
                {
                    correoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), correo.Para, correo.Asunto, correo.Cuerpo, correo.Formato);
                    correoPrc.EnviarCorreoConAdjunto(correoPrc.ObtenerMaximaSecuenciaCorreo(correo.Para), archivo, nombreArchivo);
                    if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                    {
                        throw new ApplicationException(correoPrc.MensajeError);
                    }
                }
            }
        }
    }
}
