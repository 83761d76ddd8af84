/*
 * Creates a new benefit request and its first workflow step for one employee, and also loads the
 * existing requests that match a filter. CrearProcesoPrestacion drives the creation.
 * ObtenerUltimaEntidad finds the entity that holds the employee's latest vinculation, and
 * ObtenerCadenaConexion turns that entity into a connection string. ValidarCrearProcesoPrestacion
 * and SeleccionarProcesoPasos check the preconditions. CrearPrestacionOT_TO then builds the models
 * and saves them through one call to PrestacionOTBD_TO. Every collaborator is built in the
 * constructor from the same Motor, and the entity connection string is passed along explicitly, so
 * the same database is used for every per-entity read in one creation.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PP.TO;
using FendaNo.Modelo.PP;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.HG.TO;
using FendaNo.Proceso.PE.TO;
using FendaNo.Proceso.PP.TO;
using FendaNo.Proceso.Particular;
using Microsoft.AspNetCore.Http;
using Microsoft.VisualBasic;
using System.Data.Common;
using FendaNo.Comun;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace FendaNo.Proceso.PE.TO
{
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Data access used for the filter query, the in-progress check, the workflow step list,
        /// the benefit-type lookup and the final insert.
        /// </summary>
        private readonly PrestacionOTBD_TO _prestacionOTBD;

        private readonly EmpleadoPrc _empleadoPrc;
        private readonly VinculacionPrc _vinculacionPrc;
        private readonly PrestacionPrc _prestacionPrc;
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;
        private readonly PensionRespuestaPrc _pensionRespuestaPrc;
        private readonly PrestacionPensionPrc _prestacionPensionPrc;
        private readonly SolicitudPrestacionPensionPrc _solicitudPrestacionPensionPrc;
        private readonly SolicitudPrestacionCesantiasPrc _solicitudPrestacionCesantiasPrc;
        private readonly ProcesoPrestacionBD_TO _procesoPrestacionBD;
        private readonly PEListaPrc _pEListaPrc;
        private readonly CertificacionPrc _certificacionPrc;
        private readonly HG.TO.EscalamientoPrc _escalamientoPrc;
        private readonly HistoriaLabConsolidadaPrc _historiaLabConsolidadaPrc;
        private readonly AuxiliosPrc _auxiliosPrc;
        /// <summary>
        /// Reads vinculations and their detail rows from the entity database named by the
        /// connection string it is given.
        /// </summary>
        private readonly AuxiliosBD_TO _auxiliosBD;
        private MemoryStream _ms;
        private StreamWriter _sw;

        /// <summary>
        /// Each helper receives this same Motor instance, so all of them work with the same
        /// logged-in user and settings.
        /// </summary>
        public PrestacionOTPrc(Motor motor) : base (motor){
            _prestacionOTBD = new PrestacionOTBD_TO(motor);
            _empleadoPrc = new EmpleadoPrc(motor);
            _vinculacionPrc = new VinculacionPrc(motor);
            _prestacionPrc = new PrestacionPrc(motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
            _pensionRespuestaPrc = new PensionRespuestaPrc(motor);
            _prestacionPensionPrc = new PrestacionPensionPrc(motor);
            _solicitudPrestacionPensionPrc = new SolicitudPrestacionPensionPrc(motor);
            _solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(motor);
            _procesoPrestacionBD = new ProcesoPrestacionBD_TO(motor);
            _pEListaPrc = new PEListaPrc(motor);
            _certificacionPrc = new CertificacionPrc(motor);
            _escalamientoPrc = new HG.TO.EscalamientoPrc(motor);
            _historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(motor);
            _auxiliosPrc = new AuxiliosPrc(motor);
            _auxiliosBD = new AuxiliosBD_TO(motor);
        }

        /// <summary>
        /// Replaces Procesos with the rows that match the employee and the three type codes, then
        /// returns the same object it was given, so the caller sees the change either way.
        /// </summary>
        public ProcesoOTFiltroViewModel_TO CargarProcesoPrestacionFiltro(ProcesoOTFiltroViewModel_TO procesoPrestacionFiltro)
        {
            procesoPrestacionFiltro.Procesos = 
               _prestacionOTBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro.CodEmpleado, procesoPrestacionFiltro.CodTipoPrestacionPadre, 
                 procesoPrestacionFiltro.CodTipoPrestacion, procesoPrestacionFiltro.CodTipoTramite);
            
            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// The steps must run in this order: the entity is needed to get the connection string, and
        /// validation must finish before anything is written. Any failed check throws
        /// ApplicationException and nothing is created. The return value is the decimal from
        /// CrearPrestacionOT_TO, boxed as object.
        /// </summary>
        public object CrearProcesoPrestacion(CrearOTViewModel_TO crearViewModel)
        {
            // ObtenerUltimaEntidad works on a list of employees, so the single employee is wrapped
            // in a one-element list.
            List<decimal> listaTemp = new List<decimal>();
            listaTemp.Add(crearViewModel.CodEmpleado);
            var codEntidad = ObtenerUltimaEntidad(listaTemp);

            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            ValidarCrearProcesoPrestacion(crearViewModel, cadenaConexion);

            List<ProcesoPasoOT_MPE> listaProcesoPaso = SeleccionarProcesoPasos();

            // SeleccionarProcesoPasos throws when the list is empty, so FirstOrDefault cannot
            // return null here. The step with the lowest ORDEN is the starting step, so orders 3,
            // 1, 2 pick the step with ORDEN 1.
            decimal codProcesoPasoInicial = listaProcesoPaso.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASO;

            decimal codSolicitante, codTipoSolicitante = 0;
            string solicitante;
            // No email is gathered for the requester, so every subtype record is saved with a null
            // EMAILSOLICITANTE.
            string emailSolicitante = null;
            
            codTipoSolicitante = 1; // Siempre se crea con el funcionario que esta logeado
            codSolicitante = crearViewModel.CodEmpleado;
            // The requester's display name is read from the entity database of the same employee
            // who is set as requester.
            solicitante = _procesoPrestacionBD.ObtenerSolicitante(crearViewModel.CodEmpleado, cadenaConexion);
            

            var idPrestacion = CrearPrestacionOT_TO(codEntidad, crearViewModel.CodTipoPrestacionPadre, crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite, crearViewModel.CodEmpleado, codProcesoPasoInicial, codSolicitante, solicitante,
                codTipoSolicitante, emailSolicitante, cadenaConexion);

            return idPrestacion;
         }

        
        /// <summary>
        /// Creation is allowed only when configuration 6450, which defaults to "N", reads exactly
        /// "S". Any other value, including lowercase "s", blocks it.
        /// </summary>
        void ValidarCrearProcesoPrestacion(CrearOTViewModel_TO crearViewModel, string cadenaConexion)
        {
            var esHabilitadaCreacion = Motor.LeerConfiguracion_TO(6450, "N", cadenaConexion);
            if (esHabilitadaCreacion != "S")
                throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            // Rejects a second request for the same employee when all four codes match one that is
            // still in progress.
            var procesoPendienteEnVigencia = _prestacionOTBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado, crearViewModel.CodTipoPrestacionPadre,crearViewModel.CodTipoPrestacion,
                crearViewModel.CodTipoTramite);

                if (procesoPendienteEnVigencia)
                    throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo");
        }

        /// <summary>
        /// Throws instead of returning an empty list, so callers can take the first step without a
        /// null check.
        /// </summary>
        public List<ProcesoPasoOT_MPE> SeleccionarProcesoPasos()
        {

            var tramitePasos = _prestacionOTBD.SeleccionarProcesoPasos();
            if (tramitePasos == null || tramitePasos.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");
            return tramitePasos;
        }
        /// <summary>
        /// A codEntidad of 0 is what ObtenerUltimaEntidad returns when no vinculation was found, so
        /// that case is reported as a missing vinculation. The entity must then exist and its
        /// CODCONEXION must resolve to a non-empty string, otherwise an ApplicationException is
        /// thrown.
        /// </summary>
        public string ObtenerCadenaConexion(Motor motor, decimal codEntidad)
        {

            var operacionesPrc = new OperacionesMultientidadPrc(motor);

            if (codEntidad == 0)
                throw new ApplicationException("El empleado no cuenta con registro de vinculación en una entidad.");

            var entidad = operacionesPrc.CargarEntidades(codEntidad).FirstOrDefault();

            if (entidad == null)
                throw new ApplicationException($"No fue posible cargar la entidad con código {codEntidad}");

            var cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(motor, entidad.CODCONEXION);

            if (string.IsNullOrEmpty(cadenaConexion))
                throw new ApplicationException("No fue posible cargar la conexión de la entidad " + entidad.ENTIDAD);

            return cadenaConexion;
        }

        /// <summary>
        /// Asks every usable entity for the latest vinculations of the given employees and returns
        /// the entity of the chosen one, or 0 when no entity reports any vinculation.
        /// </summary>
        public decimal ObtenerUltimaEntidad(List<decimal> listaCodEmpleados)
            {

            List<EmpleadoEntidadActiva> ListaEmpleadoEntidadActiva = new List<EmpleadoEntidadActiva>();
            var operacionesPrc = new OperacionesMultientidadPrc(Motor);
            var listaEntidades = operacionesPrc.ObtenerEntidades();
            var listaConexion = operacionesPrc.CargarConexiones();

            // Se selecciona la entidad configurada
            var entidadConfigurada = listaEntidades.FirstOrDefault(x => x.USARAPI == "S");

            //Se recorre entidad por entidad para obtener la última vinculación
            foreach (var entidad in listaEntidades)
            {

                // Entity code 99999 is skipped, and so is any entity whose connection is missing
                // or not marked ACTIVA = "S", so those databases are never queried.
                if (entidad.CODENTIDAD == 99999)
                        continue;

                    var conexion = listaConexion.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION && x.ACTIVA == "S");

                    if (conexion == null)
                    {
                        continue;
                    }

                    // Each query runs against that entity's own connection, built with the shared
                    // Motor settings.
                    var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);

                    RequestListaVinculaciones Request = new RequestListaVinculaciones
                    {
                        CodEntidad = entidad.CODENTIDAD,
                        Entidad = entidad.ENTIDAD,
                        ListaCodEmpleado = listaCodEmpleados
                    };

                    ListaEmpleadoEntidadActiva.AddRange(prestacionEconomicaEntidadPrc.ListaUltimaVinculacion(Request));
            }
            //Agrupado y simplificado para cubrir los casos a digitar en sql produccion

            var EmpleadoEntidadActiva = ListaEmpleadoEntidadActiva
                  .GroupBy(x => new { x.NUMVINCULACION, x.FECHAINGRESOEMPRESA, x.FECHAINI, x.RETIROFECHA, x.CODENTIDAD })
                  .Select(g => g.First())
                  .ToList();

            // First the rows are reduced to one per vinculation number, dates and entity, keeping
            // the first copy. They are then grouped by employee. Within a group, rows with no
            // RETIROFECHA sort first, because ordering a bool descending puts true before false;
            // the latest retirement date comes next. So a row with no retirement wins over rows
            // retired earlier and later, and without it the row with the later retirement wins.
            // Only the first employee group is used, which matches the single-employee call. An
            // empty list gives null and so 0.
            var ultimaVinculacionEmpleado = EmpleadoEntidadActiva.GroupBy(x => x.CODEMPLEADO)
            .Select(x => new EmpleadoVinculaciones
            {
                UltimaVinculacion = x
                .OrderByDescending(y => y.RETIROFECHA == null)
                .ThenByDescending(y => y.RETIROFECHA)
                .FirstOrDefault()
            }).FirstOrDefault();

            //Asignar el código de la entidad que tiene la última vinculación
            decimal codEntidad = ultimaVinculacionEmpleado == null ? 0 : ultimaVinculacionEmpleado.UltimaVinculacion.CODENTIDAD.Value;

            return codEntidad;
        }


        /// <summary>
        /// Reloads the entity list, blocking on the async call with .Result, to get the entity name
        /// used in the filing reference. codEmpleado must have a value, since .Value throws when it
        /// is null.
        /// </summary>
        public decimal CrearPrestacionOT_TO(decimal codEntidad, decimal CodTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite, decimal? codEmpleado, decimal codProcesoPasoInicial, decimal codSolicitante, string solicitante, decimal codTipoSolicitante, string emailsolicitante, string cadenaConexion)
        {
            var entidad = SeleccionarEntidadListaAsync().Result.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
            if (entidad == null) throw new ApplicationException("Error no se encontro la entidad " + codEntidad);

            // The filing reference joins the logged-in user and the entity name. For example, user
            // "ana" and entity "Norte" give "GALBEDEX-ana-Norte".
            var prestacion = new Prestacion_MPE
            {
                CODEMPLEADO = codEmpleado.Value,
                CODENTIDAD = codEntidad,
                FECHACREACION = DateTime.Today,
                RADICADOPOROFICIO = "GALBEDEX-" + Motor.Usuario + "-" + entidad.ENTIDAD
            };
            // Only the subtype that matches tipoPrestacion is filled. If the type is none of CES,
            // PEN or AUX, all three stay null and are passed to the insert as null.
            PrestacionOTCes_MPE prestacionOTCes = null;
            PrestacionOTPen_MPE prestacionOTPen = null;
            PrestacionOTAux_MPE prestacionOTAux = null;

            // State 1 is written to both the benefit subtype and the workflow record, so the two
            // start out in agreement.
            decimal codEstadoPrestacion = 1;
            string tipoPrestacion = _prestacionOTBD.TipoPresXCodTipoPrestacion(codTipoPrestacion);
            decimal? codCertificacion = null;


            // When an employee has several vinculations, the one with the latest
            // FECHAINGRESOEMPRESA is used: ascending order, then the last row.
            var vinculaciones = _auxiliosBD.SeleccionarVinculacionLista(codEmpleado.Value, cadenaConexion);
            if (vinculaciones == null || !vinculaciones.Any()) throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENOVIN", cadenaConexion));
            var vinculacion = vinculaciones.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();
            List<VinculacionDet_MPP> vinculacionDets = _auxiliosBD.SeleccionarVinculacionDetLista(vinculacion.NUMVINCULACION, cadenaConexion);
            // At least one detail row must have a FECHAINI and a TIPOREG of 1, 2 or 4. Otherwise
            // the PENOVINDET message is thrown.
            if (vinculacionDets == null || !vinculacionDets.Any(x => x.FECHAINI.HasValue && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4))) throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENOVINDET", cadenaConexion));
            // Detail rows of TIPOREG 1 or 2 are preferred, taking the one with the latest
            // FECHAINI. Given a TIPOREG 1 row, a later TIPOREG 2 row and a still later TIPOREG 4
            // row, the TIPOREG 2 row is chosen.
            var vinculacionDetPosteriorRetiro = vinculacionDets.Where(x => x.FECHAINI.HasValue && (x.TIPOREG == 1 || x.TIPOREG == 2))?.OrderBy(x => x.FECHAINI)?.LastOrDefault();
            // The TIPOREG 4 fallback is used only when no dated TIPOREG 1 or 2 row exists. The
            // earlier check guarantees that one of the two searches finds a row.
            if (vinculacionDetPosteriorRetiro == null) {
                var vinculacionDetRetiro = vinculacionDets.Where(x => x.FECHAINI.HasValue && x.TIPOREG == 4)?.OrderBy(x => x.FECHAINI)?.LastOrDefault();
                vinculacionDetPosteriorRetiro = vinculacionDetRetiro;
            }

            var empleado = _empleadoPrc.SeleccionarModelo(codEmpleado.Value, cadenaConexion);
            // The teacher data comes from the chosen vinculation and supplies the severance and
            // pension regimes. If it is missing, the PENOEMP message is thrown.
            var docente = _vinculacionPrc.SeleccionarInfoDocente(vinculacion.NUMVINCULACION, cadenaConexion);
            if (docente == null) throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENOEMP", cadenaConexion));
            // Whatever ValidarCertificado returns is copied to CODCERTIFICACION on whichever
            // subtype gets created.
            codCertificacion = ValidarCertificado(codEmpleado.Value, codTipoPrestacion, codTipoTramite);
            int edad = 0;
            DateTime fechaIniNomi = DateTime.Today;
            DateTime? fechaDeceso = null;

            var tupleTemp = _procesoPrestacionPrc.TupleVinculacionCausaRetiro(codEmpleado.Value, cadenaConexion);
            // FECHADECESO is filled with the retirement date only when that date exists, the
            // retirement is confirmed "S", and the standard cause code is 6. A null cause row
            // makes the condition false, and FECHADECESO stays null.
            if (tupleTemp.Item1.RETIROFECHA.HasValue && tupleTemp.Item1.RETIROCONFIRMADO == "S" && tupleTemp.Item2?.CODCAUSARETIROESTANDAR == 6)
            {
                fechaIniNomi = tupleTemp.Item1.RETIROFECHA.Value;
                fechaDeceso = tupleTemp.Item1.RETIROFECHA.Value;
            }
                

            // The snapshot combines personal data from the employee record, the regimes from the
            // teacher data, and the position, dependency, location and hiring fields from the
            // chosen detail row.
            var prestacionInfo = new PrestacionInfo_MPE
            {
                CODEMPLEADO = codEmpleado.Value,
                NOMBRE1 = empleado.NOMBRE1,
                NOMBRE2 = empleado.NOMBRE2,
                APELLIDO1 = empleado.APELLIDO1,
                APELLIDO2 = empleado.APELLIDO2,
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMDOCUMENTO = empleado.NUMDOCUMENTO,
                CODREGIMENCESANTIA = docente.CODREGIMENCESANTIA,
                CODREGIMENPENSION = docente.REGIMENPENSIONES,
                NUMVINCULACION = vinculacionDetPosteriorRetiro.NUMVINCULACION,
                VINCULACIONDET = vinculacionDetPosteriorRetiro.VINCULACIONDET,
                CODCARGOEMPRESA = vinculacionDetPosteriorRetiro.CODCARGOEMPRESA,
                CODDEPENDENCIA = vinculacionDetPosteriorRetiro.CODDEPENDENCIA,
                DIRECCION = empleado.DIRECCION,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                EDAD = edad,
                CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                CODCIUDADUBICACIONLABORAL = vinculacionDetPosteriorRetiro.CODCIUDADUBICACIONLABORAL,
                CODVINCULACIONTIPO = vinculacionDetPosteriorRetiro.CODVINCULACIONTIPO,
                TELEFONO = empleado.TELEFONO,
                EMAIL = empleado.EMAIL,
                CODREGIMENCESANTIASFG = docente.CODREGIMENCESANTIASFG,
                FECHADECESO = fechaDeceso,
                CODNIVELCONTRATACION = vinculacionDetPosteriorRetiro.CODNIVELCONTRATACION
            };

            // tipoPrestacion comes from the benefit type code and picks the subtype model. All
            // three initializers set the same fields, so a change to one usually has to be made in
            // the other two.
            if (tipoPrestacion == "CES")
            {
                prestacionOTCes = new PrestacionOTCes_MPE()
                {
                    CODTIPOPRESTACION = codTipoPrestacion,
                    CODTIPOTRAMITE = codTipoTramite,
                    FECHASOLICITUD = DateTime.Today,
                    CODESTADOPRESTACION = codEstadoPrestacion,
                    FECHAESTADO = DateTime.Today,
                    CODSOLICITANTE = codSolicitante,
                    SOLICITANTE = solicitante,
                    CODTIPOSOLICITANTE = codTipoSolicitante,
                    EMAILSOLICITANTE = emailsolicitante,
                    CODCERTIFICACION = codCertificacion
                };
            }
            else if (tipoPrestacion == "PEN")
            {
                prestacionOTPen = new PrestacionOTPen_MPE()
                {
                    CODTIPOPRESTACION = codTipoPrestacion,
                    CODTIPOTRAMITE = codTipoTramite,
                    FECHASOLICITUD = DateTime.Today,
                    CODESTADOPRESTACION = codEstadoPrestacion,
                    FECHAESTADO = DateTime.Today,
                    CODSOLICITANTE = codSolicitante,
                    SOLICITANTE = solicitante,
                    CODTIPOSOLICITANTE = codTipoSolicitante,
                    EMAILSOLICITANTE = emailsolicitante,
                    CODCERTIFICACION = codCertificacion
                };
            }
            else if (tipoPrestacion == "AUX")
            {
                prestacionOTAux = new PrestacionOTAux_MPE()
                {
                    CODTIPOPRESTACION = codTipoPrestacion,
                    CODTIPOTRAMITE = codTipoTramite,
                    FECHASOLICITUD = DateTime.Today,
                    CODESTADOPRESTACION = codEstadoPrestacion,
                    FECHAESTADO = DateTime.Today,
                    CODSOLICITANTE = codSolicitante,
                    SOLICITANTE = solicitante,
                    CODTIPOSOLICITANTE = codTipoSolicitante,
                    EMAILSOLICITANTE = emailsolicitante,
                    CODCERTIFICACION = codCertificacion
                };
            }    

            // The workflow record starts at the lowest-ORDEN step with step state 1.
            var procesoPrestacion = new ProcesoPrestacionOT_MPE()
            {
                CODPROCESOPASO = codProcesoPasoInicial,
                CODESTADOPASO = 1,
                CODESTADOPRESTACION = codEstadoPrestacion
            };

            // The benefit, its info snapshot, the subtype models (null where unused) and the
            // workflow record are all handed to one database call. Its decimal result becomes the
            // value that CrearProcesoPrestacion returns.
            return _prestacionOTBD.CrearPrestacionOT(prestacion, prestacionInfo, prestacionOTCes, prestacionOTPen, prestacionOTAux, procesoPrestacion, cadenaConexion);

        }
    }

}
