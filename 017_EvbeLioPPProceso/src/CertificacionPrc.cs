/*
 * Runs the certification workflow on top of CertificacionBD. It creates a certification together
 * with a snapshot of the employee's data and a first process step, lists and assigns work, and
 * moves a certification to its next step. It also builds the radicado number, approves or returns
 * certifications, sends the template email, and calls the benefits HTTP service with Polly
 * retries. Each instance owns one CertificacionBD built from the shared Motor; helpers such as
 * ProcesoCertificacionPrc, EmpleadoBD, CorreoPrc and ProcesoPrestacionBD are created per call and
 * disposed right away. Settings come from the "CERTCONF" alias group, from numbered Motor
 * configurations and from application settings.
 */
using Polly;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CertificacionEmpleado_MPP = FendaNo.Modelo.PE.CertificacionEmpleado_MPP;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using MotivoCertificacion_MPP = FendaNo.Modelo.PP.TO.MotivoCertificacion_MPP_TO;
using InformacionGeneral = FendaNo.Modelo.PP.TO.InformacionGeneral_TO;
using FiltroRepartoItem = FendaNo.Modelo.PP.TO.FiltroRepartoItem_TO;
using FiltroRepartoViewModel = FendaNo.Modelo.PP.TO.FiltroRepartoViewModel_TO;
using FiltroItem = FendaNo.Modelo.PP.TO.FiltroItem_TO;
using FiltroViewModel = FendaNo.Modelo.PP.TO.FiltroViewModel_TO;
using ProcesoCertificacion_MPP = FendaNo.Modelo.PE.ProcesoCertificacion_MPP;
using ProcesoAccionCert_MPP = FendaNo.Modelo.PE.ProcesoAccionCert_MPP;
using CorreoPlantilla_MH = FendaNo.Modelo.PE.CorreoPlantilla_MH;
using ValidacionEmpleado_MPP = FendaNo.Modelo.PE.ValidacionEmpleado_MVPP;
using GenerarTokenEntrada = EVROLIN.HG.Proceso.ClienteHttp.GenerarTokenEntradaFM;
using PrestacionLoginRespuesta_M = EVROLIN.HG.Proceso.ClienteHttp.LoginRespuestaFM;

namespace EvbeLio.PP.Proceso
{

public class CertificacionPrc : BasePrc
{
    /// <summary>
    /// Data-access object used by most methods here. It is created in the constructor with the same
    /// Motor and released in Dispose, so the instance must not be used after disposal.
    /// </summary>
    private CertificacionBD _certificacionBD;
    public CertificacionPrc(Motor MotorBD) : base(MotorBD)
    {
        _certificacionBD = new CertificacionBD(Motor);
    }

    /// <summary>
    /// The owned CertificacionBD is disposed only when disposing is true, but the field is cleared
    /// on both paths before the base class releases its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _certificacionBD.Dispose();
        }
        _certificacionBD = null;
        base.Dispose(disposing);
    }

    #region variables de configuracion del módulo
    /// <summary>Lee una configuracion especifica del módulo de certificaciones</summary>
    /// <param name="configuracion">codigo de configuracion a buscar</param>
    /// <param name="valorDefecto">valor retornar en caso de que no exista la configuracion</param>
    public static string ConfiguracionCertificacion(Motor motor, string configuracion, string valorDefecto)
    {
        // The method is static, so it opens its own short-lived CertificacionBD and reads the
        // alias row for the given code in group "CERTCONF".
        using (CertificacionBD certificacionBD = new CertificacionBD(motor))
        {
            AliasNumeroDet_MH detalle = certificacionBD.SeleccionarAlias("CERTCONF", configuracion);
            // A missing row and a blank CODSALIDA both fall back to valorDefecto. For example,
            // CERTMULTASIG with no row returns the CC.Si default that BuscarUsuarioCertificado
            // passes.
            if (detalle != null && !string.IsNullOrWhiteSpace(detalle.CODSALIDA))
            {
                return detalle.CODSALIDA;
            }

            return valorDefecto;
        }
    }
    #endregion

    #region AccionesPrc

    /// <summary>
    /// Writes three models in one BD call: the certification header, a copy of the employee's
    /// personal data and the initial process step. codEmpleado is read with .Value, so a null
    /// argument throws InvalidOperationException before anything is written.
    /// </summary>
    public decimal CrearCertificacion(decimal codTipoDocumento, decimal codMotivoCertificacion, string numeroDocumento, decimal codEntidad, decimal? codEmpleado, decimal codProcesoPasoInicial, string aplicaCetil = null, string solicitudInicia = null)
    {
        using (EmpleadoBD empleadoBD = new EmpleadoBD(Motor))
        {
            // New certifications start in certification state 100 and internal state 3, the same
            // codes that Cancelar and CargarFiltro test for. The current Motor user is stamped as
            // both creator and modifier.
            Certificacion_MPP certificacion = new Certificacion_MPP()
            {
                CODMOTIVOCERTIFICACION = codMotivoCertificacion,
                CODESTADOCERTIFICACION = 100,
                CODESTADOINTERNO = 3,
                CODENTIDAD = codEntidad,
                CODEMPLEADO = codEmpleado.Value,
                USUARIOCREACION = Motor.Certificado.Usuario,
                USUARIOMODIFICACION = Motor.Certificado.Usuario,
                CARGARHISTORIA = CC.Si,
                APLICACETIL = aplicaCetil,
                RADICADOPOROFICIO = solicitudInicia,
            };

            // Names, document type, email, mobile and birth date are copied from this validation
            // record, while the document type code and number come from the caller. The record
            // must exist, since its properties are read without a null check.
            ValidacionEmpleado_MPP emp = empleadoBD.SeleccionarEmpleadoValidacion(codEmpleado.Value);

            CertificacionEmpleado_MPP certificacionEmpleado = new CertificacionEmpleado_MPP()
            {
                CODTIPODOCUMENTO = codTipoDocumento,
                NUMERODOCUMENTO = numeroDocumento,
                NOMBRES = emp.NOMBRES,
                APELLIDOS = emp.APELLIDOS,
                TIPODOCUMENTO = emp.TIPODOCUMENTO,
                EMAIL = emp.EMAIL,
                MOVIL = emp.MOVIL,
                FECHANACIMIENTO = emp.FECHANACIMIENTO
            };
            // The first step uses the caller's step code with step state 1 and the same
            // certification state 100 as the header, so header and step agree.
            ProcesoCertificacion_MPP procesoNovedad = new ProcesoCertificacion_MPP()
            {
                CODPROCESOPASOCERT = codProcesoPasoInicial,
                CODESTADOPASOCERT = 1,
                CODESTADOCERTIFICACION = 100
            };
            return _certificacionBD.CrearCertificacion(certificacion, certificacionEmpleado, procesoNovedad);
        }
    }
    #endregion AccionesPrc

    #region Asignacion de tareas

    internal List<FiltroRepartoItem> CargarFiltroReparto(FiltroRepartoViewModel filtro)
    {
        return _certificacionBD.CargarFiltroReparto(filtro);
    }

    /// <summary>
    /// Builds the state lists used to filter the task list. The user's right to use
    /// SC.GestionarCertificado is probed by calling Permiso and catching any exception; a failed
    /// check sets excluirUsuariosAdministradores to true instead of propagating.
    /// </summary>
    public List<FiltroItem> CargarFiltro(FiltroViewModel filtro, bool validarEstadoInterno = false, bool validarEstadoInternoPendientes = false)
    {
        bool excluirUsuariosAdministradores;
        try
        {
            Motor.Seguridad.Permiso(SC.GestionarCertificado, CC.Usar);
            excluirUsuariosAdministradores = false;
        }
        catch
        {
            excluirUsuariosAdministradores = true;
        }

        List<decimal> codEstadoCertificacion = new List<decimal>();
        List<decimal> codEstadoInterno = new List<decimal>();

        // Internal state codes add up: validarEstadoInterno adds 3 and
        // validarEstadoInternoPendientes adds 2 and 1. Both flags give {3, 2, 1}, and neither flag
        // gives an empty list, which is passed on as is.
        if (validarEstadoInterno)
        {
            codEstadoInterno.Add(3);
        }

        if (validarEstadoInternoPendientes)
        {
            codEstadoInterno.Add(2);
            codEstadoInterno.Add(1);
        }

        // FC.Gestion limits certification state to 1, and FC.Consulta widens it to six codes. Any
        // other TipoConsulta leaves this list empty.
        if (filtro.TipoConsulta == FC.Gestion)
        {
            codEstadoCertificacion.Add(1);
        }
        else if (filtro.TipoConsulta == FC.Consulta)
        {
            codEstadoCertificacion.Add(3);
            codEstadoCertificacion.Add(4);
            codEstadoCertificacion.Add(100);
            codEstadoCertificacion.Add(102);
            codEstadoCertificacion.Add(101);
            codEstadoCertificacion.Add(2);
        }

        return _certificacionBD.CargarFiltroValidacionInformacion(filtro, excluirUsuariosAdministradores, codEstadoCertificacion, codEstadoInterno);
    }

    /// <summary>
    /// Returns the (laboral, salarial) certifier users, and the CERTMULTASIG setting (default
    /// CC.Si) chooses how. With multiple assignment, each role is looked up separately by its own
    /// security object and user column. Otherwise one lookup through the laboral column, with
    /// SC.GestionarCertificadoSalarial passed as the extra object, fills both positions.
    /// </summary>
    public Tuple<string, string> BuscarUsuarioCertificado(decimal codCertificacion)
    {
        bool multipleAsignacion = ConfiguracionCertificacion(Motor, "CERTMULTASIG", CC.Si) == CC.Si;
        if (multipleAsignacion)
        {
            string usuarioCertificadorLaboral = BuscarUsuarioCertificado(SC.GestionarCertificadoLaboral, CC.Usar, "USUARIOCERLABORAL");
            string usuarioCertificadorSalarial = BuscarUsuarioCertificado(SC.GestionarCertificadoSalarial, CC.Usar, "USUARIOCERSALARIAL");
            return new Tuple<string, string>(usuarioCertificadorLaboral, usuarioCertificadorSalarial);
        }
        else
        {
            string usuarioCertificador = BuscarUsuarioCertificado(SC.GestionarCertificadoLaboral, CC.Usar, "USUARIOCERLABORAL", SC.GestionarCertificadoSalarial);
            return new Tuple<string, string>(usuarioCertificador, usuarioCertificador);
        }
    }

    /// <summary>Obtiene el usuario para asociar en la certificación</summary>
    /// <param name="objeto">Codigo del objeto en seguridad se quiere consultar</param>
    /// <param name="permiso">Permiso que implementa el objeto (U)=Usar o (C)onsultar</param>
    /// <param name="campoUsuario">Nombre de la columna donde se encuentra la información del usuario lab, sal o adm</param>
    /// <param name="objetoExtra">Si se envía otro objeto en seguridad adicional al objeto buscado por una respectiva acción. Este debe implementar el mismo permiso</param>
    /// <returns>usuario a asignar en la certificación</returns>
    private string BuscarUsuarioCertificado(string objeto, string permiso, string campoUsuario, string objetoExtra = null)
    {
        // Candidate users must be in user state 1 or 100. A blank result becomes an
        // ApplicationException that names the security object, so callers never get an empty user.
        List<decimal> codEstadoUsuario = new List<decimal> { 1, 100 };
        string usuario = _certificacionBD.BuscarUsuarioAsignar(objeto, permiso, codEstadoUsuario, campoUsuario, objetoExtra);
        if (string.IsNullOrWhiteSpace(usuario)) throw new ApplicationException("Error asignando usuario a la certificacion. No existen usuarios asignados al rol objeto " + objeto + ".");
        return usuario;
    }

    #endregion Asignacion de tareas

    #region Crud Certificacion

    public Certificacion_MPP Seleccionar(decimal codCert)
    {
        return _certificacionBD.Seleccionar(codCert, null);
    }

    public List<Certificacion_MPP> SeleccionarXEmpleado(decimal codEmpleado)
    {
        return _certificacionBD.SeleccionarXEmpleado(codEmpleado);
    }
    public Certificacion_MPP SeleccionarUltimaCertificacion(decimal codEmpleado)
    {
        return _certificacionBD.SeleccionarUltimaCertificacion(codEmpleado);
    }
    public InformacionGeneral CargarInformacionGeneral(decimal codNovedad)
    {
        return _certificacionBD.CargarInformacionGeneral(codNovedad);
    }

    public void ActualizarCertificacion(Certificacion_MPP modelo)
    {
        _certificacionBD.ActualizarCertificacion(modelo);
    }

    /// <summary>Actualiza el usuario asociado a la certificación. Enviar siempre el usuario asignado a
    /// la certificación. Esto es si se envía el usuario del certificador este se actualiza en tabla
    /// ,pero si solo envían el usuario analista en el modelo la asignación del certificado no se actualiza.
    /// </summary>
    public void ReAsignarUsuarioCertificacion(Certificacion_MPP modelo)
    {
        _certificacionBD.ReAsignarUsuarioCertificacion(modelo);
    }


    /// <summary>Asigna lista de certificados desde la pantalla de GestionarAsignaciones</summary>
    /// <param name="certificaciones">certificados a asignar</param>
    /// <param name="certificadorLab">usuario certificador laboral</param>
    /// <param name="certificadorSal">usuario certificador salarial</param>
    public void AsignarMasivo(List<decimal> certificaciones, string certificadorLab, string certificadorSal)
    {
        // Certifications are loaded and reassigned one at a time. USUARIOASIGNADO is stored as
        // "laboral|salarial", so users A and B give "A|B". An exception midway stops the loop, and
        // the certifications processed before it stay reassigned.
        foreach (decimal codCert in certificaciones)
        {
            Certificacion_MPP cert = Seleccionar(codCert);
            cert.USUARIOASIGNADO = certificadorLab + "|" + certificadorSal;
            ReAsignarUsuarioCertificacion(cert);
        }
    }

    public void ActualizarUsuarioAsignado(Certificacion_MPP certificacion)
    {
        _certificacionBD.ActualizarUsuarioAsignado(certificacion);
    }

    public void ActualizarCargarHistoria(decimal codCertificacion, string cargarHistoria)
    {
        _certificacionBD.ActualizarCargarHistoria(codCertificacion, cargarHistoria);
    }

    /// <summary>Selecciona el catalogo de motivo de certificacion</summary>
    /// <returns>Catalogo motivos</returns>
    public List<MotivoCertificacion_MPP> CargarListaMotivoCertificacion()
    {
        return _certificacionBD.CargarListaMotivoCertificacion();
    }
    #endregion Crud Certificacion

    #region TransaccionSiguientePaso

    /// <summary>Guarda la actualización del modelo y crea el siguiente paso del proceso</summary>
    /// <param name="modelo">Datos a actualizar</param>
    /// <param name="codProcesoNovedad">Proceso actual de la certificacion</param>
    /// <param name="estadoPaso">Estado del proceso</param>
    /// <param name="actualizarUsuarioAsignado">Indica si se debe actualizar el usuario al que esta asignada la tarea. Cuando no hay un cambio de rol no se requiere reasignar</param>
    /// <param name="actualizarNumeroRadicado">Indica si se debe actualizar el numero de radicado. Sirve para la actualizacion de certificados dev</param>
    public void TransaccionSiguientePaso(
        Certificacion_MPP modelo,
        decimal codProcesoNovedad,
        EnumEstadoPasoCert estadoPaso,
        bool actualizarUsuarioAsignado = false,
        bool actualizarNumeroRadicado = false)
    {
        // A short-lived ProcesoCertificacionPrc loads the current step and the action configured
        // for that step and state; the enum value is cast to decimal to serve as the step-state
        // code.
        using (ProcesoCertificacionPrc proceso = new ProcesoCertificacionPrc(Motor))
        {
            ProcesoCertificacion_MPP procesoNovedad = null;
            decimal codEstadoPaso = (decimal)estadoPaso;

            ProcesoCertificacion_MPP procesoCertificacion = proceso.Seleccionar(codProcesoNovedad);
            ProcesoAccionCert_MPP procesoAccion = proceso.SeleccionarProcesoAccion(procesoCertificacion.CODPROCESOPASOCERT, codEstadoPaso);

            decimal? estadoCert = null;

            // A next step is built only when an action exists and names a following step.
            // Otherwise procesoNovedad and estadoCert stay null and are passed to the BD
            // transaction as null.
            if (procesoAccion != null && procesoAccion.CODPROCESOPASOSIGUIENTE != null)
            {
            // calculo del siguiente proceso
                estadoCert = procesoAccion.CODESTADOCERTIFICACION;
                // The new step starts in step state 1. Its certification state is the action's
                // state, or the model's current CODESTADOCERTIFICACION when the action has none.
                procesoNovedad = new ProcesoCertificacion_MPP()
                {
                    CODCERTIFICACION = modelo.CODCERTIFICACION,
                    CODPROCESOPASOCERT = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASOCERT = 1,
                    CODESTADOCERTIFICACION = estadoCert ?? modelo.CODESTADOCERTIFICACION,
                    FECHA = DateTime.Now
                };

            // se busca el ultimo proceso de la certificacion para no crear pasos repetidos
                List<ProcesoCertificacion_MPP> certificaciones = proceso.SeleccionarProcesoCertificacion(modelo.CODCERTIFICACION);
                // The step history is ordered by CODPROCESOCERTIFICACION and its last entry is
                // compared with the new step. If the step and certification state already match,
                // the method returns without closing the current step or saving the model.
                var ultimoProceso = certificaciones.OrderBy(x => x.CODPROCESOCERTIFICACION).LastOrDefault();
                if (ultimoProceso.CODPROCESOPASOCERT == procesoNovedad.CODPROCESOPASOCERT
                    && ultimoProceso.CODESTADOCERTIFICACION == procesoNovedad.CODESTADOCERTIFICACION)
                {
                    return;
                }
            }
        // con el termino se crea el siguiente proceso de ser necesario, se cierra el proceso del estado actual, y se actualiza el estado de la certificación
            _certificacionBD.TransaccionSiguientePaso(codProcesoNovedad, codEstadoPaso, procesoNovedad, modelo, estadoCert, actualizarUsuarioAsignado, actualizarNumeroRadicado);
        }
    }

    /// <summary>Actualiza unicamente los datos de certificacion empleado (datos personales)</summary>
    public void ActualizarEmpleadoCertificacion(CertificacionEmpleado_MPP certEmp)
    {
        _certificacionBD.RecargarCertificacionEmpleado(certEmp);
    }
    
    /// <summary>Valida y finaliza el proceso de la certificación</summary>
    /// <param name="codCertificacion">certificacion a finalizar</param>
    public void FinalizarProcesoCertificacion(decimal codCertificacion)
    {
        // Delegates to a short-lived ProcesoCertificacionPrc that shares the same Motor.
        using (ProcesoCertificacionPrc proceso = new ProcesoCertificacionPrc(Motor))
        {
            proceso.FinalizarProcesoCertificacion(codCertificacion);
        }
    }

    public void EditarCertificacionAsignacion(CertificacionAsignacion_MPP certificacionAsignacion)
    {
        _certificacionBD.EditarCertificacionAsignacion(certificacionAsignacion);
    }

    public CertificacionAsignacion_MPP SeleccionarCertificacionAsignacion(decimal codCertificacion)
    {
        // A missing assignment raises an ApplicationException with the text stored under message
        // code "PECARASI".
        CertificacionAsignacion_MPP asignacion = _certificacionBD.SeleccionarCertificionAsignacion(codCertificacion);
        if (asignacion == null)
            throw new ApplicationException(PrestacionBD.ObtenerMensaje(Motor, "PECARASI", ""));

        // Turns the CC.Si text values into booleans; any other value, including null, gives false.
        asignacion.ESAPROBADOCERLABORAL = asignacion.APROBADOCERLABORAL == CC.Si;
        asignacion.ESAPROBADOCERSALARIAL = asignacion.APROBADOCERSALARIAL == CC.Si;

        return asignacion;
    }

    public CertificacionEmpleado_MPP ObtenerEmpleadoInfo(decimal codCertificacion)
    {
        return _certificacionBD.ObtenerEmpleadoCertificacion(codCertificacion);
    }

    public bool MostrarMenuCertificacion()
    {
        // Visibility is read from Motor configuration 6421 with default CC.No, so the menu stays
        // hidden when the setting is absent.
        bool mostrar = Motor.LeerConfiguracion(6421, CC.No) == CC.Si;
        return mostrar;
    }

    public bool MostrarMenuCertificacionCesantias()
    {
        // Same rule as the main menu, read from configuration 5202.
        return Motor.LeerConfiguracion(5202, CC.No) == CC.Si;
    }

    public bool Cancelar(decimal codCertificacion)
    {
        // Only a certification still in state 100, the state CrearCertificacion assigns, can be
        // cancelled; any other state throws before the BD cancel runs. The method returns true
        // whenever it does not throw.
        Certificacion_MPP c = _certificacionBD.Seleccionar(codCertificacion);
        if (c.CODESTADOCERTIFICACION != 100)
            throw new ApplicationException("Solo puede cancelar una novedad que aún no haya sido reportada");

        _certificacionBD.Cancelar(codCertificacion);
        return true;
    }

    /// <summary>Actualiza fecha fin de una certificación</summary>
    /// <param name="codCertificacion">Certificación a actualizar su FECHAFIN</param>
    /// <param name="fechaFin">Fecha Fin hasta donde se deben calcular las cesantias</param>
    internal void ActualizarFechaFin(decimal codCertificacion, DateTime fechaFin)
    {
        // Sends the BD layer a model that carries only the key and the new end date.
        Certificacion_MPP certificacion = new Certificacion_MPP { CODCERTIFICACION = codCertificacion, FECHAFIN = fechaFin };
        _certificacionBD.ActualizarFechaFin(certificacion);
    }
    #endregion TransaccionSiguientePaso

    #region Acciones Paso Procesos

    /// <summary>Aprueba una certificacion. Termina actual y comienza siguiente estado. Genera radicado</summary>
    /// <param name="codCertificacion">Numero de certificacion a aprobar</param>
    /// <param name="codProcesoCertificacion">Proceso actual de la certificacion</param>
    /// <param name="estadoPaso">Estado del proceso actual</param>
    public void AprobarCertificacion(decimal codCertificacion, decimal codProcesoCertificacion, EnumEstadoPasoCert estadoPaso,string muestraPosecionAfiliacion)
    {
        // Requires permission "S" on SC.GestionarCertificado; a denied check stops the approval
        // before any change.
        Motor.Seguridad.Permiso(SC.GestionarCertificado, "S");

        Certificacion_MPP certificacion = new Certificacion_MPP()
        {
            CODCERTIFICACION = codCertificacion,
        };
        // The order matters. The radicado number and date are set on the model first, so
        // TransaccionSiguientePaso, called with actualizarNumeroRadicado true, saves them with the
        // step change. Finalisation and internal state 4 come afterwards. Those last two calls run
        // even when the duplicate-step guard makes TransaccionSiguientePaso return early.
        RadicarYAsignar(certificacion);
        TransaccionSiguientePaso(certificacion, codProcesoCertificacion, estadoPaso, false, true);
        FinalizarProcesoCertificacion(codCertificacion);
        ActualizarEstadoInterno(4, codCertificacion, muestraPosecionAfiliacion);
    }

    /// <summary>Devuelve una certificacion. Termina actual y comienza siguiente estado</summary>
    /// <param name="codCertificacion">Numero de certificacion a devolver</param>
    /// <param name="obs">Mensaje de devolución. Se guarda como observaciones</param>
    /// <param name="codProcesoCertificacion">Proceso actual de la certificacion</param>
    /// <param name="estadoPaso">Estado del proceso actual</param>
    public void DevolverCertificacion(decimal codCertificacion, string obs, decimal codProcesoCertificacion, EnumEstadoPasoCert estadoPaso)
    {
        // Uses the same permission as approval. The return message travels as OBSERVACIONES on a
        // model that holds only the key, and neither user reassignment nor a radicado update is
        // requested.
        Motor.Seguridad.Permiso(SC.GestionarCertificado, "S");

        Certificacion_MPP certificacion = new Certificacion_MPP()
        {
            CODCERTIFICACION = codCertificacion,
            OBSERVACIONES = obs
        };
        TransaccionSiguientePaso(certificacion, codProcesoCertificacion, estadoPaso);
    }

    #endregion Acciones Paso Procesos

    #region numero de radicado

    public void RadicarYAsignar(Certificacion_MPP certificacion)
    {
        // Sets NUMERONURF and FECHANURF on the model in memory only; nothing is saved here.
        certificacion.NUMERONURF = ObtenerNumeroRadicado(certificacion.CODCERTIFICACION);
        certificacion.FECHANURF = DateTime.Now;
    }

    private string ObtenerNumeroRadicado(decimal codCertificacion)
    {
        Certificacion_MPP cert = Seleccionar(codCertificacion);
        Entidad_MH entidad = SeleccionarEntidad(cert.CODENTIDAD);
        MotivoCertificacion_MPP motivo = SeleccionarMotivoCertificacion(cert.CODMOTIVOCERTIFICACION);

        // The number is the entity SIGLA, then the current date as yyyyMMdd, then the first
        // character of the motive name. For example, SIGLA "AB", motive "Laboral" and code 57 give
        // "AB", eight date digits, "L", then "57". An empty motive name throws on [0].
        string numRad = entidad.SIGLA + DateTime.Now.ToString("yyyyMMdd") + motivo.MOTIVOCERTIFICACION.ToCharArray()[0];
        // The "#0" format writes the code with no decimal places, so 57.0 becomes "57".
        numRad += codCertificacion.ToString("#0");
        return numRad;
    }

    #endregion numero de radicado

    #region Seleccion de catalogos

    public MotivoCertificacion_MPP SeleccionarMotivoCertificacion(decimal codMotivoCertificacion)
    {
        return _certificacionBD.SeleccionarMotivo(codMotivoCertificacion);
    }

    private Entidad_MH SeleccionarEntidad(decimal codEntidad)
    {
        return _certificacionBD.SeleccionarEntidad(codEntidad);
    }

    #endregion

    #region Permisos

    /// <summary>
    /// Verifica si el certificado esta en modo gestion o consulta
    /// </summary>
    /// <param name="motor">Conexion motor (hg-bd)</param>
    /// <param name="objeto">codigo del objeto de seguridad</param>
    /// <param name="permiso">permiso (C)onsultar o (U)sar</param>
    public static void ValidarPermiso(Motor motor, string objeto, string permiso)
    {
        // Users whose name is numeric skip the check entirely; every other user goes through
        // Permiso.
        if (Validar.EsNumero(motor.Certificado.Usuario))
            return;
        motor.Seguridad.Permiso(objeto, permiso);
    }

    #endregion Permisos

    #region Validacion de estado

    public AliasNumeroDet_MH SeleccionarAlias(string codAliasNumero, string codEntrada)
    {
        return _certificacionBD.SeleccionarAlias(codAliasNumero, codEntrada);
    }

    /// <summary>Indica si el estado de la certificacion puede ejecutar la accion</summary>
    /// <param name="codEntrada">Codigo de la tabla de entrada del sp generico</param>
    /// <returns>True o false</returns>
    public static bool ValidarEstadoEfecto(Motor motor, decimal codCertificacion, string codEntrada, bool retornarError)
    {
        // This static entry point builds and disposes its own CertificacionPrc for the lookups.
        using (CertificacionPrc certificacionPrc = new CertificacionPrc(motor))
        {
            Certificacion_MPP certificacion = certificacionPrc.Seleccionar(codCertificacion);
            // Group "CERTESTEFE" maps an action code to the certification states allowed for it. A
            // missing alias always throws, whatever retornarError says, using message "CEPAACES"
            // with {CODENTRADA} replaced by the code.
            AliasNumeroDet_MH alias = certificacionPrc.SeleccionarAlias("CERTESTEFE", codEntrada);

            if (alias == null)
            {
                string error = PrestacionBD.ObtenerMensaje(motor, "CEPAACES", "");
                error = error.Replace("{CODENTRADA}", codEntrada);
                throw new ApplicationException(error);
            }

            // CODSALIDA is split on commas, and each entry is compared exactly with the state's
            // text, so an entry with surrounding spaces never matches. For example, "1,100" with
            // state 100 gives true. When there is no match and retornarError is false, the method
            // returns false without throwing.
            string[] codigos = alias.CODSALIDA.Split(',');
            bool result = codigos.Any(x => x == certificacion.CODESTADOCERTIFICACION.ToString());
            if (!result & retornarError) throw new ApplicationException("El estado actual de la certificacion no permite la ejecución de esta acción");

            return result;
        }
    }

    #endregion

    #region ultimo error
    public void ActualizarUltimoError(decimal codCertificacion, string error)
    {
        // Cuts the message to CC.TamanoCampo.Msj1000 characters before saving.
        if (error.Length > CC.TamanoCampo.Msj1000) error = error.Substring(0, CC.TamanoCampo.Msj1000);
        _certificacionBD.ActualizarUltimoError(codCertificacion, error);
    }

    public void ActualizarEstadoInterno(decimal codEstado, decimal codCertificacion, string muestraPosecionAfiliacion = CC.No)
    {
        _certificacionBD.ActualizarEstadoInterno(codEstado, codCertificacion, muestraPosecionAfiliacion);
    }

    #endregion

    #region correo y notificaciones

    public void EnviarCorreo(decimal codCertificacion, string plantilla)
    {
        // The certification must load. The employee's EMAIL is tried first and EMAILPERSONAL
        // second, and the method throws if both are blank.
        Certificacion_MPP cert = Seleccionar(codCertificacion);
        if (cert == null)
            throw new ApplicationException("No pudo cargar los datos del empleado para el envío de correo");

        string sql = string.Format("SELECT EMAIL FROM EMPLEADO_TPP WHERE CODEMPLEADO = {0}", cert.CODEMPLEADO);
        string email = Motor.LeerEscalar(sql, "").ToString();
        if (string.IsNullOrWhiteSpace(email))
        {
            sql = string.Format("SELECT EMAILPERSONAL FROM EMPLEADO_TPP WHERE CODEMPLEADO = {0}", cert.CODEMPLEADO);
            email = Motor.LeerEscalar(sql, "").ToString();

            if (string.IsNullOrWhiteSpace(email))
                throw new ApplicationException("No se pudo encontrar un email asociado al empleado");
        }

        using (CorreoPrc correoPrc = new CorreoPrc(Motor))
        {
            using (ProcesoPrestacionBD prestacionBD = new ProcesoPrestacionBD(Motor))
            {
                // Loads the template by code and throws if it is missing. The body is used as
                // stored, with no substitution.
                CorreoPlantilla_MH correoTemp = prestacionBD.SeleccionarCorreoPlantilla(plantilla);
                if (correoTemp == null)
                    throw new ApplicationException("No pudo cargar la plantilla " + plantilla + " para el envío de correo");

                string cuerpo = correoTemp.PLANTILLACUERPO;

                using (CorreoBD correoBD = new CorreoBD(Motor))
                {
                    // Inserts a correo row keyed by a new global "Correo" sequence value, then
                    // sends the one that ObtenerMaximaSecuenciaCorreo returns for that address.
                    // Any MensajeError left by the send is rethrown.
                    correoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), email, correoTemp.ASUNTO, cuerpo, correoTemp.FORMATO.ToString());
                    correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(email));
                    if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                        throw new ApplicationException(correoPrc.MensajeError);
                }
            }
        }
    }

    #endregion

    #region servicio

    /// <summary>Invoca un servicio HTTP de prestaciones</summary>
    public TSalida ClienteHttpPrestaciones<TSalida, TEntrada>(string urlSolicitud, TEntrada objeto, Conexion_MH conexion)
    {
            // configuración de endpoints
            string urlEndpointBasePrestacion = ConfigurationManager.AppSettings["UrlEndpointBasePrestacion"];
            // The configured base URL and urlSolicitud are joined by plain concatenation, so one
            // of them must carry the separating slash.
            Uri uriSolicitud = new Uri(urlEndpointBasePrestacion + urlSolicitud);

            // configuración del cliente para recibir la solicitud
            ClienteHttpGeneral clienteHttp = new ClienteHttpGeneral(string.Format(CultureInfo.InvariantCulture, urlEndpointBasePrestacion), "");
            // The retry count and wait come from settings IntentosMaximos and TiempoEsperaPolly;
            // Convert.ToInt32 returns 0 when a setting is missing. The same policy serves both the
            // token request and the main call.
            PollyConfig pollyConfig = new PollyConfig()
            {
                IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
            };
            pollyConfig.PoliticaReintentos = pollyConfig.ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);

            // obtener el bearerToken
            string bearerToken = ObtenerToken(clienteHttp, pollyConfig, conexion);

            // The retried post runs on a pool thread and this call blocks until it completes; an
            // exception that survives the retries is rethrown here.
            TSalida resultado = default;

            // solicitud http a prestaciones usando Polly; realizando los intentos configurados
            Task.Run(async () => resultado = await pollyConfig.PoliticaReintentos.ExecuteAsync(async () => await clienteHttp.PostAsync<TSalida, TEntrada>(uriSolicitud, objeto, null, bearerToken))).GetAwaiter().GetResult();

            return resultado;
    }
    
    /// <summary>Genera un bearerToken para realizar la solicitud</summary>
    private string ObtenerToken(ClienteHttpGeneral clienteHttp, PollyConfig pollyConfig, Conexion_MH conexion)
    {
        // endpoint para la solicitar el token
        string urlEndpointBasePrestacion = ConfigurationManager.AppSettings["UrlEndpointBasePrestacion"];
        // The token endpoint is the same base URL plus the UriPrestacionLogin setting. The request
        // body carries the connection data from conexion, the fixed user "humano" and the
        // connection code as Entidad.
        string uriPrestacionLogin = ConfigurationManager.AppSettings["UriPrestacionLogin"];
        Uri uriSolicitud = new Uri(urlEndpointBasePrestacion + uriPrestacionLogin);

        // parametros para la solicitud del token
        GenerarTokenEntrada objeto = new GenerarTokenEntrada()
        {
            CadenaConexion = conexion.CADENACONEXION,
            UsuarioBD = conexion.USUARIOBD,
            ClaveBD = conexion.CLAVEBD,
            ProveedorBD = conexion.PROVEEDORBD.ToString(),
            TipoBD = conexion.TIPOBD.ToString(),
            Usuario = "humano",
            Entidad = conexion.CODCONEXION
        };

        PrestacionLoginRespuesta_M respuesta = null;

        // solicitud http a prestaciones usando Polly; realizando los intentos configurados
        Task.Run(async () => respuesta = await pollyConfig.PoliticaReintentos.ExecuteAsync(async () => await clienteHttp.PostAsync<PrestacionLoginRespuesta_M, GenerarTokenEntrada>(uriSolicitud, objeto, null, ""))).GetAwaiter().GetResult();
        return respuesta.access_token;
    }

    #endregion

    #region esFallecido

    public bool EsFallecido(decimal codEmpleado)
    {
        return _certificacionBD.EsFallecido(codEmpleado);
    }

    public void ActualizarUltimoErrorCetil(decimal codCertificacion, string errorCetil)
    {
        _certificacionBD.ActualizarUltimoErrorCetil(codCertificacion, errorCetil);
    }

    /// <summary>
    /// Devuelve de nombre de certificacion estado (CERTIFICACIONESTADO_TPP)
    /// </summary>
    public string CertificacionEstado(int codEstadoCertificacion, DateTime fecha)
    {
        // Returns the state name that the BD layer resolves for this code and date.
        return _certificacionBD.CertificacionEstado(codEstadoCertificacion, fecha);
    }
    #endregion       
}
}
