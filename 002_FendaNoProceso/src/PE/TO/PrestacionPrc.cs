/*
 * Handles pension benefit work. CrearPrestacionPension builds a draft benefit from the employee,
 * their latest vinculación with its detail, an optional certification and a homologated pension
 * regime, then saves it in one data-layer call. TransaccionSiguientePaso moves a benefit to its
 * next process step. AccionEsquemaPensionadosApi sends pensioners-schema queries either to an HTTP
 * service or to the local AccionEsquemaPensionados switch. That switch first checks, through
 * ObtenerMotorPensionadosOpcional and ObtenerMotorPensionados, that a pensioners connection is
 * configured. All data-access and helper objects share the Motor given to the constructor.
 */
using FendaNo.BD;
using FendaNo.BD.FM.TO;
using FendaNo.BD.HG.TO;
using FendaNo.BD.PE.TO;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.Extensions.Configuration;
using Polly.Retry;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using AliasNumeroDet_MH_TO = FendaNo.Modelo.PE.TO.AliasNumeroDet_MH_TO;

namespace FendaNo.Proceso.PE.TO;

public class PrestacionPrc : BasePrc
{
    private readonly FendaNo.BD.PE.TO.PrestacionBD_TO _prestacionBD;
    private readonly ConexionBD_TO _conexionBD_TO;
    private readonly LiquidacionPrestacionProcesoBD_TO _liquidacionPrestacionProcesoBD;
    private readonly PrestacionOTBD_TO _prestacionOTBD;
    private readonly PrestacionPensionBD_TO _prestacionPensionBD;
    private readonly SeguridadBD_TO _seguridadBD;
    private readonly EmpleadoPrc _empleadoPrc;
    private readonly VinculacionPrc _vinculacionPrc;
    private readonly AuxiliosBD_TO _auxiliosBD;
    private readonly Proceso.PP.TO.CertificacionPrc _certificacionPrc;

    public Microsoft.Extensions.Configuration.IConfiguration ConfigurationManager { get; }

    /// <summary>
    /// Builds every data-access and process helper from the same Motor, so all of them work with
    /// the caller's user, settings and default connection.
    /// </summary>
    public PrestacionPrc(Motor motor)
        : base(motor)
    {
        _prestacionBD = new FendaNo.BD.PE.TO.PrestacionBD_TO(motor);
        _conexionBD_TO = new FendaNo.BD.FM.TO.ConexionBD_TO(motor);
        _prestacionOTBD = new FendaNo.BD.PE.TO.PrestacionOTBD_TO(motor);
        _prestacionPensionBD = new FendaNo.BD.PE.TO.PrestacionPensionBD_TO(motor);
        _seguridadBD = new FendaNo.BD.HG.TO.SeguridadBD_TO(motor);
        _empleadoPrc = new FendaNo.Proceso.PE.TO.EmpleadoPrc(motor);
        _vinculacionPrc = new FendaNo.Proceso.PE.TO.VinculacionPrc(motor);
        _certificacionPrc = new FendaNo.Proceso.PP.TO.CertificacionPrc(motor);
        _liquidacionPrestacionProcesoBD = new FendaNo.BD.PE.TO.LiquidacionPrestacionProcesoBD_TO(motor);
        _auxiliosBD = new FendaNo.BD.PE.TO.AuxiliosBD_TO(motor);
    }

    public string ObtenerMensaje(string codMensaje, string cadenaConexion = "", string valorDefecto = "")
    {
        return _prestacionBD.ObtenerMensaje(codMensaje, cadenaConexion, valorDefecto);
    }

    /// <summary>
    /// Takes the HTTP route only when UsaBDFOMAG is not "S", an entity flagged USARAPI "S" exists
    /// and its connection row is found. Only the first flagged entity is used. In any other case
    /// the action runs locally through AccionEsquemaPensionados with the same arguments.
    /// </summary>
    public AccionEsquemaPensionadosResult_TO AccionEsquemaPensionadosApi(int accionEsquemaPensionados, AccionEsquemaPensionados_M_TO parametros)
    {
        var usaBdGalbedex = Motor.Settings.UsaBDFOMAG;
        var prestacionEconomicaPrc = new FendaNo.Proceso.PE.TO.PrestacionEconomicaPrc(Motor);   
        // Obtenemos la entidad que usa API
        var entidad = prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");

        if(usaBdGalbedex != "S" && entidad != null)
        {
            var conexion = prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
            if (conexion != null)
            {
                    string uri = Motor.SettingsTO.UriAccionEsquemaPensionados;
                    var parametrosAccionEsquemaPensionados = new AccionEsquemaPensionadosRequest_TO
                    {
                        AccionEsquemaPensionados = accionEsquemaPensionados,
                        Parametros = parametros
                    };
                    // The request wraps the action number and its parameters together, and only
                    // the Resultado part of the service response is returned.
                    var resultadoApi = prestacionEconomicaPrc.ClienteHttpPrestaciones<AccionEsquemaPensionadosResponse, AccionEsquemaPensionadosRequest_TO>(uri, parametrosAccionEsquemaPensionados, conexion);
                    return resultadoApi.Resultado;
            }
        }
        return AccionEsquemaPensionados(accionEsquemaPensionados, parametros);
    }

    public List<PrestacionObs_MPE> SeleccionarObservacionLista(decimal codPrestacion)
    {
        var lista = _prestacionBD.SeleccionarObservacionLista(codPrestacion);
        // A null list from the data layer stays null. Otherwise the observations are sorted with
        // the newest FECHA first.
        return lista?.OrderByDescending(x => x.FECHA)?.ToList();
    }

    public decimal CrearPrestacionPension(decimal codTipoPension, decimal codTipoTramite, decimal codEntidad, decimal? codEmpleado,
        decimal codProcesoPasoInicial, decimal codSolicitante, string solicitante, decimal codTipoSolicitante, string emailsolicitante,
        decimal edad, decimal semanas, decimal dias, decimal? diasaus, bool esSolicitudSustitucion, string cadenaConexion = "")
    {

        // Seleccion la entidad
        var entidad = SeleccionarEntidadListaAsync().Result;
        // The entity list is waited on synchronously. An unknown codEntidad stops creation before
        // any employee data is read.
        var entidadActu = entidad.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        if (entidadActu == null)
            throw new ApplicationException("Error no se encontro la entidad " + codEntidad);

        // codEmpleado.Value throws if no employee was given, so callers must always pass one. The
        // filing label joins the current user and the entity name, for example user U1 and entity
        // E give "GALBEDEX-U1-E".
        var prestacionPension = new Prestacion_MPE
        {
            CODEMPLEADO = codEmpleado.Value,
            CODENTIDAD = codEntidad,
            FECHACREACION = DateTime.Today,
            RADICADOPOROFICIO = "GALBEDEX-" + Motor.Usuario + "-" + entidadActu.ENTIDAD,
        };

        // Seleciono ultima vinculacion y detalle
        var listaVinculacion = _auxiliosBD.SeleccionarVinculacionLista(codEmpleado.Value, cadenaConexion);
        // An employee with no vinculación is rejected with the configured PENOVIN message.
        if (listaVinculacion == null || !listaVinculacion.Any())
            throw new ApplicationException(ObtenerMensaje("PENOVIN", cadenaConexion));

        // The latest vinculación is the one with the greatest FECHAINGRESOEMPRESA. On equal dates
        // the one later in the returned order wins, because OrderBy keeps the original order of
        // ties.
        var vinculacionUltima = listaVinculacion.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();
        var vinculacionDetLista = _auxiliosBD.SeleccionarVinculacionDetLista(vinculacionUltima.NUMVINCULACION, cadenaConexion);

        // Si no existe un detalle con fecha inicial lanza error
        if (vinculacionDetLista == null || !vinculacionDetLista.Any(x => x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4)))
            throw new ApplicationException(ObtenerMensaje("PENOVINDET", cadenaConexion));

        // Details of type 1 or 2 are preferred, and the latest FECHAINI among them is taken. Type
        // 4 is only a fallback. The check above guarantees that at least one dated detail of type
        // 1, 2 or 4 exists, so one of these two queries always finds a row.
        var vinculacionDetFin = vinculacionDetLista.Where(x => x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2)).OrderBy(x => x.FECHAINI).LastOrDefault();

        if(vinculacionDetFin == null)
            vinculacionDetFin = vinculacionDetLista.Where(x => x.FECHAINI != null && x.TIPOREG == 4).OrderBy(x => x.FECHAINI).LastOrDefault();

        // Empleado
        var empleadoModelo = _empleadoPrc.SeleccionarModelo(codEmpleado.Value, cadenaConexion);

        // Docente
        var docenteModelo = _vinculacionPrc.SeleccionarInfoDocente(vinculacionUltima.NUMVINCULACION, cadenaConexion);

        // For a substitution request no certification is used, so CODCERTIFICACION stays null and
        // the cut date is the current moment. In every other case both values come from the
        // certification.
        decimal? codCertificacion = null;
        var fechaCorte = DateTime.Now;

        if (!esSolicitudSustitucion)
        {

            // Seleccion certificacion
            var listaCertificacion = _certificacionPrc.SeleccionarXEmpleado(codEmpleado.Value);
            // Takes the last certification in state 2 in the order returned for the employee. Its
            // creation date becomes the cut date.
            var certificacion = listaCertificacion.LastOrDefault(x => x.CODESTADOCERTIFICACION == 2);
            codCertificacion = certificacion.CODCERTIFICACION;
            fechaCorte = certificacion.FECHACREACION;
        }

        //  Homologar regimen de pensiones
        decimal? regimenPensiones = docenteModelo.REGIMENPENSIONES;

        // CODREGIMENPENSIONBASE below keeps the regime as read from the teacher data, and
        // CODREGIMENPENSION gets the homologated value, so both are stored.
        regimenPensiones = HomologarRegimenPensiones(regimenPensiones);
        var prestacionInfo = new PrestacionInfo_MPE
        {
            CODEMPLEADO = codEmpleado.Value,
            NOMBRE1 = empleadoModelo.NOMBRE1,
            NOMBRE2 = empleadoModelo.NOMBRE2,
            APELLIDO1 = empleadoModelo.APELLIDO1,
            APELLIDO2 = empleadoModelo.APELLIDO2,
            CODTIPODOCUMENTO = empleadoModelo.CODTIPODOCUMENTO,
            NUMDOCUMENTO = empleadoModelo.NUMDOCUMENTO,
            CODREGIMENCESANTIA = docenteModelo.CODREGIMENCESANTIA,
            CODREGIMENPENSIONBASE = docenteModelo.REGIMENPENSIONES,
            CODREGIMENPENSION = regimenPensiones,
            NUMVINCULACION = vinculacionDetFin.NUMVINCULACION,
            VINCULACIONDET = vinculacionDetFin.VINCULACIONDET,
            CODCARGOEMPRESA = vinculacionDetFin.CODCARGOEMPRESA,
            CODDEPENDENCIA = vinculacionDetFin.CODDEPENDENCIA,
            DIRECCION = empleadoModelo.DIRECCION,
            FECHANACIMIENTO = empleadoModelo.FECHANACIMIENTO,
            EDAD = edad,
            CODCIUDADRESIDENCIA = empleadoModelo.CODCIUDADRESIDENCIA,
            CODCIUDADUBICACIONLABORAL = vinculacionDetFin.CODCIUDADUBICACIONLABORAL,
            CODVINCULACIONTIPO = vinculacionDetFin.CODVINCULACIONTIPO,
            TELEFONO = empleadoModelo.TELEFONO,
            EMAIL = empleadoModelo.EMAIL,
            CODREGIMENCESANTIASFG = docenteModelo.CODREGIMENCESANTIASFG,
            FECHAPOSESION = _prestacionBD.ObtenerFechaPosesion(codEmpleado.Value, cadenaConexion),
        };

        // A new pension always starts in the Borrador state with today as its state date. The flag
        // is saved as "S" or "N".
        var prestacionPensionCrear = new PrestacionPension_MPE
        {
            CODTIPOTRAMITEPENSION = codTipoTramite,
            CODTIPOPENSION = codTipoPension,
            SEMANASCOTIZADAS = semanas,
            DIASCOTIZADOS = dias,
            DIASAUS = diasaus,
            CODESTADOPRESTACIONPENSION = (decimal)EnumEstadoPrestacionPensionable_TO.Borrador,
            CODCERTIFICACION = codCertificacion,
            FECHAESTADO = DateTime.Today,
            CODSOLICITANTE = codSolicitante,
            SOLICITANTE = solicitante,
            CODTIPOSOLICITANTE = codTipoSolicitante,
            EMAILSOLICITANTE = emailsolicitante,
            FECHACORTE = fechaCorte,
            ESSOLICITUDSUSTITUCION = esSolicitudSustitucion ? "S" : "N",
        };

        // The first process row starts at the step given by the caller, in the Iniciado state, and
        // mirrors the benefit's Borrador state.
        var procesoPrestacionPension = new ProcesoPrestacionPension_MPE
        {
            CODPROCESOPASOPENSION = codProcesoPasoInicial,
            CODESTADOPASO = (decimal)EnumEstadoPaso_TO.Iniciado,
            CODESTADOPRESTACIONPENSION = (decimal)EnumEstadoPrestacionPensionable_TO.Borrador,
        };

        // All four objects go to the data layer in a single call, and its returned decimal is
        // passed back to the caller.
        return _prestacionBD.CrearPrestacionPension(prestacionPension, prestacionInfo, prestacionPensionCrear, procesoPrestacionPension, cadenaConexion);
    }

    /// <summary>
    /// Homologa el régimen de pensiones desde la BD contra la información que viene del operador GALBEDEX
    /// </summary>
    /// <param name="codRegimenPensiones"></param>
    /// <returns></returns>
    private decimal? HomologarRegimenPensiones(decimal? codRegimenPensiones)
    {
        // Maps a regime code through the HOMOREGPEN alias table, but only when HOMO_REG_PEN is "S"
        // (the default is "N"). A null code is returned untouched.
        if (!codRegimenPensiones.HasValue)
            return codRegimenPensiones;

        var homologar = Motor.LeerConfiguracion2("HOMO_REG_PEN", "N");
        if (homologar != "S")
            return codRegimenPensiones;

        // The lookup key is the decimal's text form. For example, if code 3 has the alias "5", the
        // result is 5. A blank alias keeps 3.
        var codRegimenHomo = Motor.LeerAliasNumeroDet("HOMOREGPEN", codRegimenPensiones.ToString());
        if (!string.IsNullOrWhiteSpace(codRegimenHomo))
            return Convert.ToDecimal(codRegimenHomo);

        return codRegimenPensiones;
    }

    public Prestacion_MPE Seleccionar(decimal codPrestacion)
    {
        return _prestacionBD.Seleccionar(codPrestacion);
    }

    public InformacionGeneralPension_TO CargarInformacionGeneral(decimal codPrestacion)
    {
        return _prestacionBD.CargarInformacionGeneral(codPrestacion);
    }

    public bool Cancelar(decimal codPrestacion)
    {
        // Valida que permita cancelar en el estado actual es este -> Proyeccion
        var prestacion = _prestacionBD.SeleccionarPrestacionPension(codPrestacion);
        // Cancelling is allowed only while the pension is in Proyeccion. Any other state throws,
        // so the method returns true or throws, never false.
        if (prestacion.CODESTADOPRESTACIONPENSION != (decimal)EnumEstadoPrestacionPensionable_TO.Proyeccion)
            throw new ApplicationException("Solo puede cancelar una novedad que aún no haya sido reportada");

        _prestacionBD.Cancelar(codPrestacion);

        return true;
    }

    public RegimenPension_MPE SeleccionarRegimenPension(decimal codRegimenPensiones, string cadenaConexion)
    {
        return _prestacionBD.SeleccionarRegimenPension(codRegimenPensiones, cadenaConexion);
    }

    public EmpleadoPrestacion_TO SeleccionarEmpleadoPrestacion(decimal codPrestacion, string cadenaConexion)
    {
        return _prestacionBD.SeleccionarEmpleadoPrestacion(codPrestacion, cadenaConexion);
    }

    public List<decimal> ObtenerListaDecimalConfig(Motor motor, string valor, string valorDefecto)
    {
        var valorConfiguracion = motor.LeerConfiguracion2(valor, valorDefecto);
        if (string.IsNullOrEmpty(valorConfiguracion))
            return new List<decimal>();

        // Turns a comma list such as "1,2,3" into [1, 2, 3]. An empty setting gives an empty list,
        // and any entry that is not numeric, such as the empty piece in "1,,2", makes
        // decimal.Parse throw.
        return valorConfiguracion.Split(',')
            .Select(decimal.Parse)
            .ToList();
    }

    #region Movimientos proceso paso prestación
    public void TransaccionSiguientePaso(PrestacionPension_MPE prestacionPesion,
            decimal codProcesoPrestacionPension, Modelo.PE.TO.EnumEstadoPaso_TO estadoPaso,
            bool actualizarEstadoPrestacion = true,
            bool actualizarDocenteActivo = false,
            bool actualizarDocenteFallecido = false,
            bool actualizarDocenteInvalidez = false,
            bool actualizarTipoPension = false,
            bool actualizarRadicadoYAsignacion = false,
            string usuarioDocumentos = null, string usuarioGALBEDEX = null,
            string observacion = null, PensionSustitucion_MPE pensionSustitucion = null,
            bool insertarNotificacion = false, decimal? codActo = null,
            bool asociarActoYProceso = false)
    {
        var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor);
        ProcesoPrestacionPension_MPE nuevoPaso = null;
        // The current step is looked up by id. The configured action for that step, this benefit
        // and the requested step state decides the next step and the benefit's new state.
        var codEstadoPaso = (decimal)estadoPaso;

        var procesoActu = procesoPrestacionPensionPrc.Seleccionar(codProcesoPrestacionPension);
        
        var codProcesoPasoActu = procesoActu.CODPROCESOPASOPENSION;
        var procesoAccion = procesoPrestacionPensionPrc.SeleccionarProcesoAccion(prestacionPesion.CODPRESTACION, codProcesoPasoActu, estadoPaso);
        if (procesoAccion != null)
        {
            // Actualiza estado prestación
            prestacionPesion.CODESTADOPRESTACIONPENSION = procesoAccion.CODESTADOPRESTACIONPENSION;

            // CODPROCESOPASOSIGUIENTE.Value throws if the matched action has no next step
            // configured.
            nuevoPaso = new ProcesoPrestacionPension_MPE
            {
                CODPRESTACION = prestacionPesion.CODPRESTACION,
                CODPROCESOPASOPENSION = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                CODESTADOPASO = (decimal)EnumEstadoPaso_TO.Iniciado,
                CODESTADOPRESTACIONPENSION = prestacionPesion.CODESTADOPRESTACIONPENSION
            };

            // Comprueba si ya es el último paso y ya no hubo un cambio de estado, no hace nada
            var listaProceso = procesoPrestacionPensionPrc.SeleccionarProcesoPrestacion(prestacionPesion.CODPRESTACION);
            // The newest process row is the one with the highest CODPROCESOPRESTACIONPENSION. If
            // it already has the target step and state, the method returns without writing, so
            // calling it twice does not add a duplicate step.
            var procesoEstadoActual = listaProceso.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();
            if (procesoEstadoActual.CODPROCESOPASOPENSION == nuevoPaso.CODPROCESOPASOPENSION
                && procesoEstadoActual.CODESTADOPRESTACIONPENSION == nuevoPaso.CODESTADOPRESTACIONPENSION
                )
            return;
        }

        // When no action matched, nuevoPaso is still null and is passed that way, together with
        // every update flag and optional value the caller gave.
        _prestacionBD.TransaccionSiguientePaso(prestacionPesion, codProcesoPrestacionPension, codEstadoPaso,
                    nuevoPaso, actualizarEstadoPrestacion,
                    actualizarDocenteActivo, actualizarDocenteFallecido, actualizarDocenteInvalidez,
                    actualizarTipoPension, actualizarRadicadoYAsignacion, usuarioDocumentos, usuarioGALBEDEX, 
                    observacion, pensionSustitucion, insertarNotificacion, codActo, asociarActoYProceso);
    }
    #endregion

    public void ValidarPermiso(Motor motor, string objeto, string permiso)
    {
        // Si llega por API, que es con los pensionados, no valida permisos.
        if (Validar_TO.EsNumero(motor.Usuario)) return;
    }

    public void ActualizarPrestacion(Prestacion_MPE_TO modelo)
    {
        _prestacionBD.ActualizarPrestacion(modelo);
    }

    public AliasNumeroDet_MH_TO SeleccionarAlias(string codAliasNumero, string codEntrada)
    {
        return _prestacionBD.SeleccionarAlias(codAliasNumero, codEntrada);
    }

    public void InsertarPrestacionError(decimal codPrestacion, string origen, string mensaje)
    {
        // Each error record is stamped with the current date and time and the Motor user.
        var error = new PrestacionError_MPE_TO {
            CODPRESTACION = codPrestacion,
            ORIGEN = origen,
            MENSAJE = mensaje,
            FECHA = DateTime.Now,
            USUARIO = Motor.Usuario,
        };

        _prestacionBD.InsertarPrestacionError(error);
    }

    /// <summary>
    /// Obtiene la conexion del esquema de pensionados y crea el objeto Motor_TO para leer y actualizar datos.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="ApplicationException"></exception>
    public Motor_TO ObtenerMotorPensionados(Motor motor)
    {
        // Selecciona la cadena de conexion desde config
        try
        {
            // The connection code comes only from the CONEXION_PEN setting. A blank setting or an
            // unknown code throws before any password work.
            var codConexion = motor.LeerConfiguracion2("CONEXION_PEN", "");
            if (string.IsNullOrWhiteSpace(codConexion))
                throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

            var conexion = _conexionBD_TO.Seleccionar(codConexion);
            if (conexion == null)
                throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

            var clave = "<CLAVE_DESENCRIPTACION>";

            var usuario = conexion.USUARIOBD;
            var cadenaConexion = conexion.CADENACONEXION;
            // The numeric type and provider stored on the connection row are cast straight to the
            // database-type and provider enums used by Certificado_TO.
            var tipoBD = Convert.ToInt32(conexion.TIPOBD);
            var proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);

            // Desencripta y deja la clave en texto plano antes de crear el motor 
            // Esto debido a que al crear una instancia del motor automaticamente lo encripta a los datos que salen.
            var claveDesencriptada = conexion.CLAVEBD;
            // The stored password is decrypted with the key above before the certificate is built,
            // as the comment above explains.
            claveDesencriptada = _seguridadBD.Desencriptar(claveDesencriptada, clave);

            var certificado = new Certificado_TO(usuario, claveDesencriptada, cadenaConexion,
                (EnumProveedorBD_TO)proveedorBD,
                (EnumTipoBD_TO)tipoBD,
                codConexion
                );


            // Establece el motor para las conexiones
            var motorServicio = new Motor_TO(certificado);
            // After the engine is built, its certificate user is replaced with the calling Motor's
            // user, so it no longer holds the database login taken from the connection row.
            motorServicio.Certificado.Usuario = motor.Usuario;

            return motorServicio;
        }
        catch (Exception ex)
        {
            // Every failure, including the two ApplicationExceptions above, is thrown again with
            // this prefix, for example "Error estableciendo la conexión: No fue posible cargar la
            // conexión del esquema de pensionados". The first exception is not attached as the
            // inner exception.
            throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
        }
    }

    public AccionEsquemaPensionadosResult_TO AccionEsquemaPensionados(int accionEsquemaPensionados, AccionEsquemaPensionados_M_TO parametros)
    {
        // A null engine appears only when PREPEN_LIQ_ESQPENOBL is not "S" and the pensioners
        // connection is missing. In that case an empty result is returned instead of an error. The
        // queries below use this instance's own data-access fields.
        var motorPen = ObtenerMotorPensionadosOpcional();
        if (motorPen == null)
            return new AccionEsquemaPensionadosResult_TO();

        // The int is cast to the enum without a check, so any value without a case ends in the
        // default branch and throws.
        switch ((Modelo.PE.TO.EnumAccionEsquemaPensionados_TO)accionEsquemaPensionados)
        {
            case Modelo.PE.TO.EnumAccionEsquemaPensionados_TO.BasicoVinculacionDet:
                // Looks up by employee code, and the result carries only the basic salary, or null
                // when no detail exists.
                var detalleVinculacion = _liquidacionPrestacionProcesoBD.SeleccionarUltimaVinculacionDet(parametros.CodEmpleado);
                return new AccionEsquemaPensionadosResult_TO
                {
                    Basico = detalleVinculacion?.BASICO
                };
            case Modelo.PE.TO.EnumAccionEsquemaPensionados_TO.BasicoVinculacionDetDocumento:
                // The same lookup, keyed by document type and number instead of employee code.
                var detalleVinculacion2 = _liquidacionPrestacionProcesoBD.SeleccionarUltimaVinculacionDet(parametros.CodTipoDocumento, parametros.NumeroDocumento);
                return new AccionEsquemaPensionadosResult_TO
                {
                    Basico = detalleVinculacion2?.BASICO
                };
            case EnumAccionEsquemaPensionados_TO.BasicoOTDatos:
                var basico = _prestacionOTBD.ObtenerBasico(parametros.NumeroDocumento, parametros.CodTipoDocumento, parametros.Fecha);
                return new AccionEsquemaPensionadosResult_TO
                {
                    Basico = basico
                };
            case EnumAccionEsquemaPensionados_TO.PensionadoTipoPension:
                var pensionadoPension = _prestacionBD.ObtenerPensionPensionado(parametros.CodTipoDocumento, parametros.NumeroDocumento);
                return new AccionEsquemaPensionadosResult_TO
                {
                    CodPensionTipo = pensionadoPension?.CODPENSIONTIPO
                };
            case EnumAccionEsquemaPensionados_TO.PensionSustitucionPrevia:

                // The list of earlier substitution pensions is filtered by the caller's
                // TipoPrestacionLista.
                var lista = _prestacionPensionBD.ObtenerPensionSustitucionPrevia(parametros.NumeroDocumento, parametros.CodTipoDocumento, parametros.TipoPrestacionLista);
                return new AccionEsquemaPensionadosResult_TO
                {
                    PensionSustitucionLista = lista
                };

            case EnumAccionEsquemaPensionados_TO.PensionadoOTDatos:
                var solicitud = _prestacionOTBD.ObtenerPensionadoOTDatos(parametros.NumvinculacionRef);
                return new AccionEsquemaPensionadosResult_TO
                {
                    PensionadoOTDatos = solicitud
                };

            case EnumAccionEsquemaPensionados_TO.PensionadoOTDatosListaPorDocumento:
                var lst = _prestacionOTBD.ObtenerListaPensionadoOTDatos(parametros.NumeroDocumento, parametros.CodTipoDocumento, parametros.CodTipoPrestacion);
                return new AccionEsquemaPensionadosResult_TO
                {
                    ListaPensionadoOTDatos = lst
                };

            case EnumAccionEsquemaPensionados_TO.PensionadoOTDatosPorRadicado:
                // The filing number arrives as text and is parsed into the decimal key. A null or
                // non-numeric value throws before the query runs.
                var solicitudRad = _prestacionOTBD.ObtenerPensionadoOTDatos(Decimal.Parse(parametros.NumeroRadicado));
                return new AccionEsquemaPensionadosResult_TO
                {
                    PensionadoOTDatos = solicitudRad
                };

            default:
                throw new ApplicationException($"Acción desconocida. Acción: {accionEsquemaPensionados}");
        }
    }

    private Motor_TO ObtenerMotorPensionadosOpcional()
    {

        // PREPEN_LIQ_ESQPENOBL defaults to "S", so a missing pensioners connection is an error
        // unless that setting says otherwise.
        var debeLanzarError = Motor.LeerConfiguracion2("PREPEN_LIQ_ESQPENOBL", "S") == "S";
        try
        {
            // Valida que exista una conexión
            var codConexion = Motor.LeerConfiguracion2("CONEXION_PEN", "");
            if(string.IsNullOrWhiteSpace(codConexion)) // busca codigo conexion en la configuracion
                throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

            var conexion = _conexionBD_TO.Seleccionar(codConexion);
            if (conexion == null)
                throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");
        }
        catch(Exception ex)
        {
            // When the connection is required, the validation exception is thrown again. Otherwise
            // null tells AccionEsquemaPensionados to return an empty result.
            if(debeLanzarError)
                throw ex;

            return null;
        }

        // Crea el motor de la conexion
        return ObtenerMotorPensionados(Motor);
    }
}
