/*
 * Creates employee transfer requests and moves them through a step flow, using the
 * TrasladoAportesBD and BonoTransladoGeneralBD data-access objects, which share the caller's
 * Motor. A new request starts on the flow step with the lowest ORDEN. Each later move goes through
 * TransaccionSiguientePaso, which asks the transition table in SeleccionarProcesoAccion for the
 * next step and state and hands both to one data-access call. Around that flow sit document upload
 * and per-criterion validation, choosing users by role object, filing numbers, and permission
 * checks that apply only to calls from the HumanoWeb app. The service-time and liquidation views
 * rebuild a month-by-month breakdown of contributions from the employment history, scaled by
 * IPC-based factors.
 */
using ClosedXML.Excel;
using Microsoft.SharePoint.Client;
using Newtonsoft.Json;
using Polly;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ProcesoDetPrc = EvbeLio.CL.Proceso.ProcesoLiquidacionDetPrc;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using HistoriaLabConsolidadaViewModel = FendaNo.Modelo.PE.HistoriaLabConsolidadaViewModel;
using TrasladoDocumentoObservacion = EvbeLio.PE.Modelo.TrasladoDocumentoObservacion;
using DesistimientoTraslado_M = EvbeLio.PE.Modelo.Desistimiento_M;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EnumEstadoPrestacionTraslado = EvbeLio.PE.Modelo.EnumEstadoPrestacionTraslado;
using EnumEstadosPuedeAdjuntarTraslado = EvbeLio.PE.Modelo.EnumEstadosPuedeAdjuntarTraslado;
using EnumEstadosPuedeDesistirTraslado = EvbeLio.PE.Modelo.EnumEstadosPuedeDesistirTraslado;
using EnumEstadosPuedeGestionarTraslado = EvbeLio.PE.Modelo.EnumEstadosPuedeGestionarTraslado;
using EnumProcesoPasoTraslado = EvbeLio.PE.Modelo.EnumProcesoPasoTraslado;
using EstadoHistoriaLab_MPP = EvbeLio.PP.Modelo.EstadoHistoriaLab_MPP;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Process-layer class. All of its own reads and writes go through the two data-access fields.
    /// Helper process classes such as EmpleadoPrc, VinculacionPrc and the certification and history
    /// classes are created per call, mostly inside using blocks.
    /// </summary>
    public class TrasladoAportePrc : BasePrc
    {
        /// <summary>
        /// Both data-access objects belong to this instance: the constructor creates them on the
        /// same Motor, and Dispose disposes them.
        /// </summary>
        private TrasladoAportesBD _trasladoAportesBD;
        private BonoTransladoGeneralBD _bonoTransladoGeneralBD;

        public TrasladoAportePrc(Motor MotorBD) : base(MotorBD)
        {
            _trasladoAportesBD = new TrasladoAportesBD(Motor);
            _bonoTransladoGeneralBD = new BonoTransladoGeneralBD(Motor);
        }

        /// <summary>
        /// When disposing is true, the owned data-access objects are disposed. The fields are set
        /// to null on both paths, so a later call on this instance throws NullReferenceException
        /// instead of reaching a disposed object. The base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                _trasladoAportesBD.Dispose();
                _bonoTransladoGeneralBD.Dispose();
            }
            _trasladoAportesBD = null;
            _bonoTransladoGeneralBD = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Returns the stored transfer record for a request straight from the data layer. Several
        /// methods below read the same record directly from the data layer instead of calling this.
        /// </summary>
        public PrestacionTraslado_MPE SeleccionarTraslado(decimal codPrestacion)
        {
            return _trasladoAportesBD.SeleccionarTraslado(codPrestacion);
        }


        /// <summary>
        /// Entry point for creating a request from an external user. It first rejects an employee
        /// who already has a request in progress. It then takes the flow step with the lowest ORDEN
        /// as the initial step, fills the applicant code and name from the external user, and
        /// passes everything to CrearPrestacionTraslado. The returned object is the new request's
        /// decimal code, boxed.
        /// </summary>
        public object CrearProcesoPrestacionTraslado(CrearTrasladoAporteVM crearViewModel, decimal entidad, DateTime entradaVigenciaEntidad, UsuarioExterno_M usuarioExterno = null)
        {
            ValidarCrearProcesoTraslado(crearViewModel);

            List<ProcesoPasoTraslado_MPE> pasosFlujo = SeleccionarProcesoPasos();
            // SeleccionarProcesoPasos throws on an empty flow, so FirstOrDefault always finds an
            // element here. Example: steps with ORDEN 3, 1 and 2 yield the code of the ORDEN 1
            // step.
            decimal procesoPaso = pasosFlujo.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASOTRASLADO;

            UsuarioExterno_MH infoUsuario = usuarioExterno.UsuarioExterno;
            // The applicant code is the external user's document number parsed as a decimal. A
            // document number containing letters or separators makes Decimal.Parse throw
            // FormatException before anything is written.
            crearViewModel.CodSolicitante = Decimal.Parse(infoUsuario.NUMERODOCUMENTO);
            // Empty name parts leave extra spaces. Trim removes them at the ends, and Replace
            // collapses each pair of inner spaces into one. Example: "ANA", "", "PEREZ", "GOMEZ"
            // joins to "ANA  PEREZ GOMEZ" and comes out as "ANA PEREZ GOMEZ".
            crearViewModel.Solicitante = (infoUsuario.NOMBRE1 + " " + infoUsuario.NOMBRE2 + " " + infoUsuario.APELLIDO1 + " " + infoUsuario.APELLIDO2).Trim().Replace("  ", " ");


            var codPrestacion = CrearPrestacionTraslado(crearViewModel, entidad, procesoPaso, entradaVigenciaEntidad);

            return codPrestacion;
        }

        /// <summary>
        /// Gathers everything a new request needs and stores it in one data-access call. That call
        /// receives five things: the base Prestacion_MPE row, a PrestacionInfo_MPE snapshot of the
        /// employee and their current employment detail, the PrestacionTraslado_MPE record in state
        /// 1, the first process row for codProcesoPasoInicial, and the contributed-weeks detail. It
        /// throws ApplicationException when the employee has no employment link or no usable detail
        /// row. The birth date cast and the .Value reads of the regime codes need those values to
        /// be present.
        /// </summary>
        public decimal CrearPrestacionTraslado(CrearTrasladoAporteVM crearViewModel, decimal codEntidad, decimal codProcesoPasoInicial, DateTime entradaVigenciaEntidad)
        {
            var bonoPensionalGeneralPrc = new BonoTrasladoGeneralPrc(Motor);
            var prestacion = new Prestacion_MPE()
            {
                CODEMPLEADO = crearViewModel.CodEmpleado,
                CODENTIDAD = codEntidad,
                FECHACREACION = DateTime.Today
            };

            using (var empleadoPrc = new EmpleadoPrc(Motor))
            using (var vinculacionPrc = new VinculacionPrc(Motor))
            using (var vinculacionDetBD = new VinculacionDetBD(Motor))
            {
                var vinculacionLista = vinculacionPrc.SeleccionarVinculacionLista(crearViewModel.CodEmpleado, false);
                if ((vinculacionLista == null) || !(vinculacionLista.Any()))
                    throw new ApplicationException(string.Format("No se encontró una vinculación asociada al empleado {0}", crearViewModel.CodEmpleado));

                // With several employment links, the one with the latest FECHAINGRESOEMPRESA is
                // used. OrderBy is stable and LastOrDefault takes the final item, so when two
                // links share a date, the one read later wins.
                Vinculacion_MPP vinculacion = vinculacionLista.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();

                var vinculacionDetLista = vinculacionDetBD.SeleccionarVinculacionDetLista(vinculacion.NUMVINCULACION);
                // The guard accepts detail types 1, 2 and 4, but only rows with a start date. Rows
                // without FECHAINI are ignored in both queries below, so a link whose detail rows
                // all lack a date fails here.
                if ((vinculacionDetLista == null) || !(vinculacionDetLista.Any(x => x.FECHAINI.HasValue && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4))))
                    throw new ApplicationException(string.Format("No se encontró una vinculación detalle asociada al empleado {0}", crearViewModel.CodEmpleado));

                // Types 1 and 2 take priority, and the latest by FECHAINI among them is chosen;
                // type 4 is only a fallback. Example: a type 2 row with an earlier start beats a
                // type 4 row with a later one. Because of the guard above, one of the two queries
                // always finds a row.
                var vinculacionDet = vinculacionDetLista.Where(x => x.FECHAINI.HasValue && (x.TIPOREG == 1 || x.TIPOREG == 2)).OrderBy(x => x.FECHAINI).LastOrDefault();
                if(vinculacionDet == null)
                    vinculacionDet = vinculacionDetLista.Where(x => x.FECHAINI.HasValue && (x.TIPOREG == 4)).OrderBy(x => x.FECHAINI).LastOrDefault();

                Empleado_MPP empleado = empleadoPrc.SeleccionarModelo(crearViewModel.CodEmpleado);
                var infoDocente = vinculacionPrc.SeleccionarInfoDocente(vinculacion.NUMVINCULACION);

                // Without any certification the request is stored with CODCERTIFICADO 0.
                // ValidarCertificacion treats 0 the same as no certification.
                decimal codCertificacion = 0;
                DateTime fechaCertificacion = DateTime.Now;

                using (PP.Proceso.CertificacionPrc certificacionPrc = new PP.Proceso.CertificacionPrc(Motor))
                {
                    var certificaciones = certificacionPrc.SeleccionarXEmpleado(crearViewModel.CodEmpleado);
                    // When the employee has certifications, the last one returned is linked to the
                    // request; otherwise the code stays 0.
                    var certificacion = certificaciones.LastOrDefault();
                    if (certificacion != null)
                    {
                        codCertificacion = certificacion.CODCERTIFICACION;
                        fechaCertificacion = certificacion.FECHACREACION;
                    }
                }
                var prestacionInfo = new PrestacionInfo_MPE()
                {
                    CODEMPLEADO = crearViewModel.CodEmpleado,
                    NOMBRE1 = empleado.NOMBRE1,
                    NOMBRE2 = empleado.NOMBRE2,
                    APELLIDO1 = empleado.APELLIDO1,
                    APELLIDO2 = empleado.APELLIDO2,
                    CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                    NUMDOCUMENTO = empleado.NUMDOCUMENTO,
                    CODREGIMENCESANTIA = infoDocente.CODREGIMENCESANTIA.Value,
                    CODREGIMENPENSION = infoDocente.REGIMENPENSIONES.Value,
                    NUMVINCULACION = vinculacionDet.NUMVINCULACION,
                    VINCULACIONDET = vinculacionDet.VINCULACIONDET,
                    CODCARGOEMPRESA = vinculacionDet.CODCARGOEMPRESA,
                    CODDEPENDENCIA = vinculacionDet.CODDEPENDENCIA,
                    DIRECCION = empleado.DIRECCION,
                    FECHANACIMIENTO = (DateTime)empleado.FECHANACIMIENTO,
                    EDAD = bonoPensionalGeneralPrc.CalcularEdad((DateTime)empleado.FECHANACIMIENTO, DateTime.Now),
                    CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                    CODCIUDADUBICACIONLABORAL = vinculacionDet.CODCIUDADUBICACIONLABORAL,
                    CODVINCULACIONTIPO = vinculacionDet.CODVINCULACIONTIPO,
                    TELEFONO = empleado.TELEFONO,
                    EMAIL = empleado.EMAIL,
                    CODREGIMENCESANTIASFG = infoDocente.CODREGIMENCESANTIASFG
                };

                // The AFP data (name, document number, bank account) is looked up using the
                // applicant code as a string. It therefore follows the applicant set by the
                // caller, not the employee.
                var afp = _trasladoAportesBD.ObtenerInformacionAFPXCodExterno(crearViewModel.CodSolicitante.ToString());

                decimal diascotizados = bonoPensionalGeneralPrc.CalcularDiasCotizados(crearViewModel.CodEmpleado, false, entradaVigenciaEntidad);
                // The cast to int makes this an integer division before rounding, so the result is
                // whole weeks. Example: 3650 days give 521, and the remaining days are dropped.
                decimal semanasCotizadasDesde1994 = decimal.Round(((int)diascotizados / 7), 2);

                DateTime fechaInicioEmpleado = bonoPensionalGeneralPrc.ObtenerFechaInicio(crearViewModel.CodEmpleado);

                // The per-period weeks detail, computed from the vigencia date, goes to the data
                // layer with the other rows so that it is stored with the new request.
                var detalle = bonoPensionalGeneralPrc.CalcularSemanasCotizadasTraslado(crearViewModel.CodEmpleado, entradaVigenciaEntidad);

                // New records start in transfer state 1, with both the request date and the state
                // date set to now. The AFP fields come from the lookup above, and the employee
                // name is built the same way as the applicant name.
                var prestacionTraslado = new PrestacionTraslado_MPE()
                {
                    CODESTADOPRESTACIONTRASLADO = 1,
                    CODTIPOTRASLADO = crearViewModel.CodTipoPrestacion,
                    CODSUBTIPOTRASLADO = crearViewModel.CodSubTipoPrestacion,
                    CODTIPOTRAMITETRASLADO = crearViewModel.CodTipoTramite,
                    CODSOLICITANTE = crearViewModel.CodSolicitante,
                    SOLICITANTE = crearViewModel.Solicitante,
                    FECHASOLICITUD = DateTime.Now,
                    FECHAESTADO = DateTime.Now,
                    FONDOPENSION = afp.NOMBREAFP,
                    CODFONDOPENSION = afp.NUMERODOCUMENTO,
                    CODEMPLEADO = crearViewModel.CodEmpleado,
                    EMPLEADO = (empleado.NOMBRE1 + " " + empleado.NOMBRE2 + " " + empleado.APELLIDO1 + " " + empleado.APELLIDO2).Trim().Replace("  ", " "),
                    NUMEROCUENTA = afp.NUMEROCUENTA,
                    CODBANCO = afp.CODBANCO,
                    CODCUENTATIPO = afp.CODCUENTATIPO,
                    CODCERTIFICADO = codCertificacion,
                    FECHAENTRADAVIGENCIAENTIDAD = entradaVigenciaEntidad,
                    SEMANASTRASLADO = semanasCotizadasDesde1994,
                    FECHAINICIOEMPLEADO = fechaInicioEmpleado
                };

                // The first process row points at the initial step with step state 1 and transfer
                // state 1, matching the record. Later rows are appended through
                // TransaccionSiguientePaso.
                var procesoPrestacion = new ProcesoPrestacionTraslado_MPE()
                {
                    CODPROCESOPASOTRASLADO = codProcesoPasoInicial,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACIONTRASLADO = 1
                };

                return _trasladoAportesBD.CrearPrestacionTraslado(prestacion, prestacionInfo, prestacionTraslado, procesoPrestacion, detalle);
            }
        }

        /// <summary>
        /// Throws when the data layer reports a request already in progress for the same employee,
        /// so creation through CrearProcesoPrestacionTraslado stops before any lookup or write.
        /// </summary>
        public void ValidarCrearProcesoTraslado(CrearTrasladoAporteVM crearViewModel)
        {
            var existeSolicitudPrestacionEnCurso = _trasladoAportesBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado);
            if (existeSolicitudPrestacionEnCurso)
                throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo de Traslado");
        }

        /// <summary>
        /// Loads the full step catalogue for the transfer flow and throws when it is null or empty.
        /// Callers rely on this to read ORDEN, names and responsible roles without further checks.
        /// </summary>
        public List<ProcesoPasoTraslado_MPE> SeleccionarProcesoPasos()
        {
            List<ProcesoPasoTraslado_MPE> procesoPasos = _trasladoAportesBD.SeleccionarProcesoPasos();
            if (procesoPasos == null || procesoPasos.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");

            return procesoPasos;
        }

        public List<ProcesoPrestacionTraslado_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            return _trasladoAportesBD.SeleccionarProcesosPrestacion(codPrestacion);
        }
        
        /// <summary>
        /// Builds the step timeline shown for one request. Recorded steps are listed with Existe
        /// true. Flow steps whose ORDEN is above that of the most recent recorded step are appended
        /// as pending, with Existe false. The whole list is then sorted by ORDEN. A request that
        /// does not exist throws ApplicationException.
        /// </summary>
        public ProcesoPrestacionTraslado CargarProcesoTraslado(decimal codPrestacion)
        {
            if (!_bonoTransladoGeneralBD.ExistePrestacion(codPrestacion))
                throw new ApplicationException("Prestación no encontrada");

            var vm = new ProcesoPrestacionTraslado()
            {
                CodPrestacion = codPrestacion,
                InformacionGeneral = _trasladoAportesBD.CargarInformacionGeneral(codPrestacion),
            };

            var pasosFlujo = SeleccionarProcesoPasos();
            var procesoPrestacionPasos = SeleccionarProcesosPrestacion(codPrestacion);

            // A request that was sent back holds several rows for the same step, and each appears
            // as a separate entry. The state name of each row costs one extra data-layer call
            // inside the loop.
            foreach (var item in procesoPrestacionPasos)
            {
                // Each recorded row is matched to its catalogue entry to read the step name,
                // description, responsible and ORDEN.
                var proceso = pasosFlujo.FirstOrDefault(x => x.CODPROCESOPASOTRASLADO == item.CODPROCESOPASOTRASLADO);
                vm.ProcesoPasos.Add(new ProcesoPasoTraslado()
                {
                    CodProcesoPrestacion = item.CODPROCESOPRESTACIONTRASLADO,
                    CodPrestacion = item.CODPRESTACION,
                    CodProcesoPaso = item.CODPROCESOPASOTRASLADO,
                    ProcesoPaso = proceso.PROCESOPASOTRASLADO,
                    ProcesoPasoDescripcion = proceso.DESCRIPCION,
                    CodEstadoPaso = item.CODESTADOPASO,
                    CodEstadoPrestacion = item.CODESTADOPRESTACIONTRASLADO,
                    EstadoPrestacion = _trasladoAportesBD.SeleccionarEstadoPrestacion(item.CODESTADOPRESTACIONTRASLADO),
                    FechaCrea = item.FECHA.ToShortDateString(),
                    UsuarioCrea = item.USUARIO,
                    CodResponsable = proceso.CODRESPONSABLE,
                    Existe = true,
                    Orden = proceso.ORDEN
                });
            }

            // The most recent step is the row with the highest CODPROCESOPRESTACIONTRASLADO, not
            // the one with the highest ORDEN. Example: in a flow with orders 1 to 6, a request
            // sent back from order 4 to order 1 gets pending entries for orders 2 to 6. Orders 2
            // to 4 then show both as recorded and as pending.
            var ultimoPasoExistente = procesoPrestacionPasos.OrderBy(x => x.CODPROCESOPRESTACIONTRASLADO).LastOrDefault();
            var ultimoPaso = pasosFlujo.FirstOrDefault(x => x.CODPROCESOPASOTRASLADO == ultimoPasoExistente.CODPROCESOPASOTRASLADO);
            if (pasosFlujo.Any(x => x.ORDEN > ultimoPaso.ORDEN))
            {
                foreach (var paso in pasosFlujo.Where(x => x.ORDEN > ultimoPaso.ORDEN))
                {
                    vm.ProcesoPasos.Add(new ProcesoPasoTraslado()
                    {
                        CodProcesoPrestacion = null,
                        CodPrestacion = null,
                        CodProcesoPaso = paso.CODPROCESOPASOTRASLADO,
                        ProcesoPaso = paso.PROCESOPASOTRASLADO,
                        ProcesoPasoDescripcion = paso.DESCRIPCION,
                        CodEstadoPaso = null,
                        CodEstadoPrestacion = null,
                        EstadoPrestacion = string.Empty,
                        FechaCrea = string.Empty,
                        UsuarioCrea = string.Empty,
                        CodResponsable = paso.CODRESPONSABLE,
                        Existe = false,
                        Orden = paso.ORDEN
                    });
                }
            }

            // OrderBy is stable. Recorded rows with the same ORDEN keep the order they were read
            // in, and they stay ahead of a pending entry of that ORDEN because pending entries
            // were added later.
            vm.ProcesoPasos = vm.ProcesoPasos.OrderBy(x => x.Orden).ToList();
            // PuedeDesistir uses the state from the general information. A null
            // CodEstadoPrestacion throws InvalidOperationException here.
            vm.PuedeDesistir = PuedeDesistirPrestacion(vm.InformacionGeneral.CodEstadoPrestacion.Value);

            return vm;
        }
        
        /// <summary>
        /// Fills the filter's process list from the data layer using the filter's procedure type
        /// and employee, then sets the display name. CodEmpleado must have a value, or .Value
        /// throws.
        /// </summary>
        public TrasladoAporteFiltroViewModel CargarProcesoPrestacionFiltro(TrasladoAporteFiltroViewModel procesoPrestacionFiltro)
        {
            procesoPrestacionFiltro.Procesos = _trasladoAportesBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro, procesoPrestacionFiltro.CodTipoTramite, procesoPrestacionFiltro.CodEmpleado.ToString());
            
            var empleado = _bonoTransladoGeneralBD.DatosEmpleado(procesoPrestacionFiltro.CodEmpleado.Value);
            procesoPrestacionFiltro.NombreEmpleado = (empleado.NOMBRE1 + " " + empleado.NOMBRE2 + " " + empleado.APELLIDO1 + " " + empleado.APELLIDO2).Trim().Replace("  ", " ");

            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Loads the request form and adds two things: the notification-consent text stored in
        /// MENSAJE_TPE under code PRETRAAEMN, and the suspension flag from EsSuspendido.
        /// </summary>
        public SolicitudTraslado_M CargarSolicitudTraslado(decimal codPrestacion)
        {
            var vm = _trasladoAportesBD.CargarSolicitudTraslado(codPrestacion);
            vm.TextoAutorizaNotificacion = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("PRETRAAEMN")}", "Configurar mensaje").ToString();
            vm.Suspendido = EsSuspendido(codPrestacion);
            return vm;
        }

        /// <summary>
        /// Returns "S" when the escalation process returns a record for this request and "N" when
        /// it returns null.
        /// </summary>
        private string EsSuspendido(decimal codPrestacion)
        {
            using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(Motor))
            {
                var vmEscalamiento = escalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion);
                return vmEscalamiento != null ? "S" : "N";
            }
        }

        /// <summary>
        /// Only the part after the last dot is kept as the extension. Example: "cedula.scan.pdf"
        /// for request 123 and type 4 becomes "PRE-TRA123-TD4.pdf". A name with no dot keeps the
        /// whole name as its extension, so "foto" becomes "PRE-TRA123-TD4.foto".
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacion, decimal codTipoDocumento)
        {
            var parte = nombreActual.Split('.');
            var extension = parte[parte.Length - 1];
            return string.Format("PRE-TRA{0}-TD{1}.{2}", codPrestacion, codTipoDocumento, extension);
        }

        /// <summary>
        /// fase and humanoAppId default to 0 and are passed through unchanged. ValidarDocumentos
        /// calls the data layer with those defaults.
        /// </summary>
        public List<TrasladoDocumento> CargarDocumentos(decimal codPrestacion, decimal fase = 0, decimal humanoAppId = 0)
        {
            return _trasladoAportesBD.CargarDocumentos(codPrestacion, fase, humanoAppId);
        }

        public TrasladoDocumento_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _trasladoAportesBD.BuscarDocumento(codPrestacion, codTipoDocumento);
        }

        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            _trasladoAportesBD.EliminarDocumento(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// Records a stored file with its renamed name, its original name and its path.
        /// ValidarDocumentos later counts a mandatory document as present when this path is not
        /// empty.
        /// </summary>
        public void GuardarDocumento(decimal codPrestacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var modelo = new TrasladoDocumento_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };

            _trasladoAportesBD.GuardarDocumento(modelo);
        }

        public List<TrasladoDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _trasladoAportesBD.CargarObservaciones(codPrestacion, codTipoDocumento);
        }

        public void InsertarObservaciones(TrasladoDocumentoObservacion modelo)
        {
            _trasladoAportesBD.InsertarObservaciones(modelo);
        }

        public TrasladoDocumentoObservacion CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _trasladoAportesBD.CargarObservacionesBase(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// Saves one criterion result for a document and phase. If a row exists for the same
        /// request, type, criterion and phase it is updated; otherwise a row is inserted, so
        /// repeating the call changes the value instead of adding a duplicate. It then recomputes
        /// the document's validity and returns "S" or "N".
        /// </summary>
        public string GuardarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            var existeDocumentoCriterio = _trasladoAportesBD.ExisteDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase);
            if (existeDocumentoCriterio)
            {
                _trasladoAportesBD.ActualizarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
            }
            else
            {
                var modelo = new TrasladoDocCriterio_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };
                _trasladoAportesBD.InsertarDocumentoCriterio(modelo);
            }

            var esValido = ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase);

            return esValido;
        }

        /// <summary>
        /// A document is valid only when every criterion configured for it in the phase has a saved
        /// result and all results are "S". Example with 3 criteria: 3 results all "S" store and
        /// return "S"; 3 results with one "N" store and return "N"; only 2 results return "N"
        /// without changing the stored flag.
        /// </summary>
        private string ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            var tdocTraslado = _trasladoAportesBD.SeleccionarTDocTrasladoCriterios(codPrestacion, codTipoDocumento, fase);
            var codCriterios = tdocTraslado.Select(x => x.CODCRITERIODOCUMENTO).ToList();
            var documentoCriterioTraslado = _trasladoAportesBD.SeleccionarDocTrasladoCriterio(codPrestacion, codTipoDocumento, codCriterios);
            // The results query is not given the phase, so the results are narrowed to the
            // requested phase here before counting.
            var criteriosDocumento = documentoCriterioTraslado.Where(x => x.FASE == fase).ToList();

            var numCriterios = codCriterios.Count();
            var numResultados = criteriosDocumento.Count();
            if (numCriterios == numResultados)
            {
                var numResultadosCumple = criteriosDocumento.Count(x => x.CUMPLE == "S");
                if (numResultados == numResultadosCumple)
                {
                    _trasladoAportesBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "S");
                    return "S";
                }
                else
                {
                    _trasladoAportesBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "N");
                    return "N";
                }
            }
            else
            {
                // An incomplete set leaves the stored validity as it was. A document marked "S"
                // earlier therefore stays "S" while newly configured criteria are still
                // unanswered.
                return "N";
            }
        }

        /// <summary>
        /// Maps the stored transfer state to the state used for the next save. State 1,
        /// DevueltoAporte and DevueltoMinHacienda all become the EnProceso step-state value; any
        /// other code is returned unchanged.
        /// </summary>
        public decimal ObtenerEstadoTrasladoXEstado(decimal codEstadoPrestacion)
        {
            if (1 == codEstadoPrestacion) codEstadoPrestacion = (int)EnumEstadoPaso.EnProceso; // En Radicacion ==  En proceso
            else if ((int)EnumEstadoPrestacionTraslado.DevueltoAporte == codEstadoPrestacion) codEstadoPrestacion = (int)EnumEstadoPaso.EnProceso; // devuelto por usuario externo en sustanciacion
            else if ((int)EnumEstadoPrestacionTraslado.DevueltoMinHacienda == codEstadoPrestacion) codEstadoPrestacion = (int)EnumEstadoPaso.EnProceso; // En Revision MinHacienda

            return codEstadoPrestacion;
        }

        /// <summary>
        /// Picks a user holding role object ValidarTrasladoDoc at level "U" through the data layer.
        /// It passes EnValidacion as the state to ignore and 1 as the last argument. A blank result
        /// throws ApplicationException naming the role object.
        /// </summary>
        public string ObtenerUsuarioDocumentos(decimal codPrestacion, decimal codTipoTraslado)
        {
            var vm = _trasladoAportesBD.SeleccionarTraslado(codPrestacion);

            var rolObjetoValidar = "ValidarTrasladoDoc";
            var nivelRol = "U";
            var estadosIgnorar = new List<decimal>() { (int)EnumEstadoPrestacionTraslado.EnValidacion }; // 2 en validacion
            var usuarioAsignar = _trasladoAportesBD.ObtenerUsuarioAsignar(rolObjetoValidar, nivelRol, estadosIgnorar, 1);

            if (string.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + rolObjetoValidar + ".");

            return usuarioAsignar;
        }
        /// <summary>
        /// Submits the request form. Missing mandatory documents throw before anything changes. A
        /// request still in EnRadicacion gets a document-validation user. The transfer record is
        /// then rebuilt from the form and moved forward with step state EnProceso. Inside
        /// TransaccionSiguientePaso, the state computed here is replaced by the one
        /// SeleccionarProcesoAccion chooses.
        /// </summary>
        public void GuardarSolicitudPrestacionTraslado(SolicitudTraslado_M solicitudPrestacionTraslado)
        {
            ValidarDocumentos(solicitudPrestacionTraslado.Prestacion.CodPrestacion);

            string usuarioDocumentos = string.Empty;
            decimal nuevoEstado = ObtenerEstadoTrasladoXEstado(solicitudPrestacionTraslado.Traslado.CodEstadoPrestacionTraslado);
            if ((int)EnumEstadoPrestacionTraslado.EnRadicacion == solicitudPrestacionTraslado.Traslado.CodEstadoPrestacionTraslado)
                usuarioDocumentos = ObtenerUsuarioDocumentos(solicitudPrestacionTraslado.Prestacion.CodPrestacion, solicitudPrestacionTraslado.Traslado.CodSubTipoPrestacion);

            var prestacionTraslado = new PrestacionTraslado_MPE()
            {
                CODPRESTACION = solicitudPrestacionTraslado.Prestacion.CodPrestacion,
                CODESTADOPRESTACIONTRASLADO = nuevoEstado,
                CODTIPOTRASLADO = solicitudPrestacionTraslado.Traslado.CodTipoPrestacion,
                CODSUBTIPOTRASLADO = solicitudPrestacionTraslado.Traslado.CodSubTipoPrestacion,
                CODTIPOTRAMITETRASLADO = solicitudPrestacionTraslado.Traslado.CodTipoTramite,
                CODSOLICITANTE = solicitudPrestacionTraslado.Traslado.CodSolicitante,
                SOLICITANTE = solicitudPrestacionTraslado.Traslado.Solicitante,
                FECHASOLICITUD = DateTime.Now,
                FONDOPENSION = solicitudPrestacionTraslado.Traslado.FondoPension,
                CODFONDOPENSION = solicitudPrestacionTraslado.Traslado.CodFondoPension,
                CODEMPLEADO = solicitudPrestacionTraslado.Traslado.CodEmpleado,
                EMPLEADO = solicitudPrestacionTraslado.Traslado.Empleado,
                NUMEROCUENTA = solicitudPrestacionTraslado.Traslado.NumeroCuenta,
                CODBANCO = solicitudPrestacionTraslado.Traslado.codBanco,
                CODCUENTATIPO = solicitudPrestacionTraslado.Traslado.CodCuentaTipo
            };

            TransaccionSiguientePaso(prestacionTraslado, solicitudPrestacionTraslado.Prestacion.CodProcesoPrestacion, EnumEstadoPaso.EnProceso, usuarioDocumentos: usuarioDocumentos);
        }

        /// <summary>
        /// Mandatory documents are those flagged "S" that have no stored path. Their type names are
        /// joined into one message. Example: two missing types A and B give "Documento(s)
        /// obligatorio(s) para esta novedad: A, B".
        /// </summary>
        private void ValidarDocumentos(decimal codPrestacion)
        {
            var documentos = _trasladoAportesBD.CargarDocumentos(codPrestacion);
            var faltantes = documentos.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();
            if (faltantes.Count() > 0)
                throw new ApplicationException(string.Format("Documento(s) obligatorio(s) para esta novedad: {0}", string.Join(", ", faltantes)));
        }

        /// <summary>
        /// Guarda las transacciones en procesoprestaciontraslado y prestaciontraslado
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionTraslado_MPE prestacionTraslado, decimal codProcesoPrestacionTraslado, EnumEstadoPaso estadoPaso, bool actualizarEstadoPrestacion = true, bool actualizarRadicadoYAsignacion = false, string usuarioDocumentos = null, string usuarioGALBEDEX = null, string usuarioSustanciacion = null, bool insertarNotificacion = false, decimal? codActo = null)
        {
            // The step state handed to the data layer for the current row is the numeric value of
            // estadoPaso.
            var codEstadoPaso = (int)estadoPaso;
            // Se obtiene la prestacion asociada al estado en proceso
            var prestacionActual = _trasladoAportesBD.Seleccionar(codProcesoPrestacionTraslado);
            // SeleccionarProcesoAccion either returns an action or throws, so an unknown
            // combination of step and state stops the move before any write. The step it receives
            // is the one stored on the current process row, while its state branches read the
            // stored transfer record.
            var accion = SeleccionarProcesoAccion(prestacionTraslado.CODPRESTACION, prestacionActual.CODPROCESOPASOTRASLADO, estadoPaso);
            ProcesoPrestacionTraslado_MPE siguientePaso = null;
            if (accion != null)
            {
                // The action's state is written onto the caller's object. Callers such as
                // ActualizarSolicitud therefore see the new state after this method returns, even
                // when the early return below skips the write.
                prestacionTraslado.CODESTADOPRESTACIONTRASLADO = accion.CODESTADOPRESTACIONTRASLADO;
                siguientePaso = new ProcesoPrestacionTraslado_MPE()
                {
                    CODPRESTACION = prestacionTraslado.CODPRESTACION,
                    CODPROCESOPASOTRASLADO = accion.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACIONTRASLADO = prestacionTraslado.CODESTADOPRESTACIONTRASLADO
                };
                var procesosPasos = _trasladoAportesBD.SeleccionarProcesosPrestacion(prestacionTraslado.CODPRESTACION);

                // The newest recorded row is the one with the highest
                // CODPROCESOPRESTACIONTRASLADO. If it already has the same step and transfer state
                // as the row about to be added, the method returns without writing, so repeating
                // the same move adds no duplicate row and leaves the current row's step state as
                // it was.
                var ultimoPaso = procesosPasos.OrderBy(x => x.CODPROCESOPRESTACIONTRASLADO).LastOrDefault();
                if (ultimoPaso.CODPROCESOPASOTRASLADO == siguientePaso.CODPROCESOPASOTRASLADO && ultimoPaso.CODESTADOPRESTACIONTRASLADO == siguientePaso.CODESTADOPRESTACIONTRASLADO)
                    return; // Se omite insertar informacion para evitar que todos los pasos queden con fechas iguales
            }

            // The optional flags, users and act code pass straight through. ActualizarSolicitud
            // supplies the filing flag and the sustanciation user, GestionarLiquidacion the
            // GALBEDEX user, and GuardarSolicitudPrestacionTraslado the document user.
            _trasladoAportesBD.TransaccionSiguientePaso(prestacionTraslado, codProcesoPrestacionTraslado, codEstadoPaso, siguientePaso, actualizarEstadoPrestacion, actualizarRadicadoYAsignacion, usuarioDocumentos, usuarioGALBEDEX, usuarioSustanciacion, insertarNotificacion, codActo);
        }

        /// <summary>
        /// Transition table of the flow, keyed by the current step and the step state. For
        /// ValidarDocumentos, RevisarLiquidacionDevolucion, LiquidarTraslado and AprobarNotificar
        /// with EnProceso, the stored transfer state also picks the branch. Every Terminado case
        /// sends the request to another step with a returned state: DevueltoAporte,
        /// DevueltoMinHacienda or DevueltoNotificado. Rechazado keeps the step and sets Rechazado.
        /// Any combination not listed throws ApplicationException naming the step and state.
        /// </summary>
        public ProcesoAccionTraslado_M SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPasoTraslado, EnumEstadoPaso estadoPaso)
        {
            var prestacion = _trasladoAportesBD.SeleccionarTraslado(codPrestacion);

            // From radicación, or after a return from the contributor, validation passes to
            // Sustanciar in EnValidacion. After DevueltoMinHacienda it skips Sustanciar and goes
            // to RevisarLiquidacionDevolucion. Any other stored state falls through to the
            // exception at the end.
            if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.ValidarDocumentos && estadoPaso == EnumEstadoPaso.EnProceso)
            {
                if ((prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.EnRadicacion ||
                    prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.DevueltoAporte))
                {
                    return new ProcesoAccionTraslado_M()
                    {
                        CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.Sustanciar,
                        CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.EnValidacion)
                    };
                }
                else if (prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.DevueltoMinHacienda)
                {
                    return new ProcesoAccionTraslado_M()
                    {
                        CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.RevisarLiquidacionDevolucion,
                        CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.EnSustanciacion)
                    };
                }
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.Sustanciar && estadoPaso == EnumEstadoPaso.EnProceso)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.RevisarLiquidacionDevolucion,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.EnSustanciacion)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.Sustanciar && estadoPaso == EnumEstadoPaso.Terminado)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.ValidarDocumentos,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.DevueltoAporte)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.RevisarLiquidacionDevolucion && estadoPaso == EnumEstadoPaso.EnProceso)
            {
                // A request in state Rechazado skips liquidation and goes straight to
                // AprobarNotificar. Otherwise it moves to LiquidarTraslado in RevLiquidacionDev.
                if (prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.Rechazado)
                {
                    return new ProcesoAccionTraslado_M()
                    {
                        CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.AprobarNotificar,
                        CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.AprobarNotificarTrasl)
                    };
                }
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.LiquidarTraslado,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.RevLiquidacionDev)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.RevisarLiquidacionDevolucion && estadoPaso == EnumEstadoPaso.Terminado)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.ValidarDocumentos,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.DevueltoMinHacienda)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.RevisarLiquidacionDevolucion && estadoPaso == EnumEstadoPaso.Rechazado)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.RevisarLiquidacionDevolucion,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.Rechazado)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.LiquidarTraslado && estadoPaso == EnumEstadoPaso.EnProceso)
            {
                // Here the stored state decides whether liquidation is finished. LiquidarTraslado,
                // ReportarDev, DevueltoNotificado and Rechazado all move to AprobarNotificar.
                // DevoluTraslado goes to RevLiquidacionDev. Any other state, such as
                // RevLiquidacionDev, stays on LiquidarTraslado with state LiquidarTraslado.
                // Example: a first EnProceso from RevLiquidacionDev sets LiquidarTraslado, and the
                // next EnProceso moves on to AprobarNotificar.
                if (prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.LiquidarTraslado)
                {
                    return new ProcesoAccionTraslado_M()
                    {
                        CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.AprobarNotificar,
                        CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.AprobarNotificarTrasl)
                    };
                }
                else if (prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.ReportarDev ||
                    prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.DevueltoNotificado)
                {
                    return new ProcesoAccionTraslado_M()
                    {
                        CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.AprobarNotificar,
                        CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.AprobarNotificarTrasl)
                    };
                }
                else if (prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.DevoluTraslado)
                {
                    return new ProcesoAccionTraslado_M()
                    {
                        CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.LiquidarTraslado,
                        CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.RevLiquidacionDev)
                    };
                }
                else if (prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.Rechazado)
                {
                    return new ProcesoAccionTraslado_M()
                    {
                        CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.AprobarNotificar,
                        CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.AprobarNotificarTrasl)
                    };
                }
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.LiquidarTraslado,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.LiquidarTraslado)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.LiquidarTraslado && estadoPaso == EnumEstadoPaso.Terminado)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.ValidarDocumentos,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.DevueltoMinHacienda)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.LiquidarTraslado && estadoPaso == EnumEstadoPaso.Rechazado)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.LiquidarTraslado,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.Rechazado)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.AprobarNotificar && estadoPaso == EnumEstadoPaso.EnProceso)
            {
                // From AprobarNotificarDev the request stays on AprobarNotificar with state
                // AprobarNotificarTrasl. From any other state it moves to AbonoReportarTraslado
                // with PagoTraslado.
                if (prestacion.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.AprobarNotificarDev)
                {
                    return new ProcesoAccionTraslado_M()
                    {
                        CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.AprobarNotificar,
                        CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.AprobarNotificarTrasl)
                    };
                }
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.AbonoReportarTraslado,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.PagoTraslado)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.AprobarNotificar && estadoPaso == EnumEstadoPaso.Terminado)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.LiquidarTraslado,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.DevueltoNotificado)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.AbonoReportarTraslado && estadoPaso == EnumEstadoPaso.EnProceso)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.AcrobarAbonoDevolucion,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.AprobarAbonoDev)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.AbonoReportarTraslado && estadoPaso == EnumEstadoPaso.Terminado)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.RevisarLiquidacionDevolucion,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.DevueltoNotificado)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.RevDevoluciones && estadoPaso == EnumEstadoPaso.EnProceso)
            {
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = (int)EnumProcesoPasoTraslado.ConfirmarAbono,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.ConfirmarAbono)
                };
            }
            else if (codProcesoPasoTraslado == (int)EnumProcesoPasoTraslado.ConfirmarAbono && estadoPaso == EnumEstadoPaso.Finalizado)
            {
                // Step code 99 is written as a plain number, not an EnumProcesoPasoTraslado
                // member. The finished request points at it together with state
                // TrasladoFinalizado.
                return new ProcesoAccionTraslado_M()
                {
                    CODPROCESOPASOSIGUIENTE = 99,
                    CODESTADOPRESTACIONTRASLADO = ((int)EnumEstadoPrestacionTraslado.TrasladoFinalizado)
                };
            }

            // The message shows the step both as its enum name and as its number. A number with no
            // enum member prints as the number itself in both places.
            throw new ApplicationException(string.Format("El escenario de la prestación {0} para el paso {1} ({2}) y el estado de paso {3} ({4}) no esta contemplado en el flujo de la prestación", codPrestacion, (EnumProcesoPasoTraslado)codProcesoPasoTraslado, codProcesoPasoTraslado, estadoPaso, (int)estadoPaso));
        }
        /// <summary>
        /// Permiso throws when the user lacks CoordinarTrasladoHW, so the exception itself is the
        /// answer. Any exception, not only a permission failure, makes the list load with esReparto
        /// false.
        /// </summary>
        public void CargarFiltro(TrasladoAporteFiltroViewModel filtro)
        {
            bool esReparto;
            try
            {
                Motor.Seguridad.Permiso("CoordinarTrasladoHW", "S");
                esReparto = true;
            }
            catch
            {
                esReparto = false;
            }

            filtro.FiltroLista = _trasladoAportesBD.CargarFiltro(filtro, esReparto);
        }
        /// <summary>
        /// The three Puede* checks share one pattern. The decimal state code is converted to int
        /// and looked up among the numeric values of a dedicated enum, so a state is allowed
        /// exactly when that enum has a member with its value. Example: state 5 passes only if the
        /// enum defines a member equal to 5.
        /// </summary>
        public bool PuedeAdjuntarDocumentos(decimal codEstadoPrestacion)
        {

            var codEstados = Enum.GetValues(typeof(EnumEstadosPuedeAdjuntarTraslado)).Cast<EnumEstadosPuedeAdjuntarTraslado>().Select(d => (int)d).ToList();
            var responseCodEstados = codEstados.Contains(Convert.ToInt32(codEstadoPrestacion));
            return responseCodEstados;
        }

        public bool PuedeDesistirPrestacion(decimal codEstadoPrestacion)
        {

            var codEstados = Enum.GetValues(typeof(EnumEstadosPuedeDesistirTraslado)).Cast<EnumEstadosPuedeDesistirTraslado>().Select(d => (int)d).ToList();
            var responseCodEstados = codEstados.Contains(Convert.ToInt32(codEstadoPrestacion));
            return responseCodEstados;
        }
        public bool PuedeGestionarPrestacion(decimal codEstadoPrestacion)
        {
            var codEstados = Enum.GetValues(typeof(EnumEstadosPuedeGestionarTraslado)).Cast<EnumEstadosPuedeGestionarTraslado>().Select(d => (int)d).ToList();
            var responseCodEstados = codEstados.Contains(Convert.ToInt32(codEstadoPrestacion));
            return responseCodEstados;
        }

        /// <summary>
        /// Requires CoordinarTraslado; ValidarPermiso throws otherwise. When no state is chosen,
        /// the list is limited to requests in EnValidacion or EnSustanciacion. When one is chosen,
        /// an empty state list goes to the data layer together with the filter.
        /// </summary>
        public void CargarFiltroReparto(TrasladoAporteFiltroViewModel filtro)
        {
            var estados = new List<decimal>();
            PrestacionPrc.ValidarPermiso(Motor, "CoordinarTraslado", "S");
            var estadosValDoc = ((int)EnumEstadoPrestacionTraslado.EnValidacion).ToDecimal();
            var estadosSust = ((int)EnumEstadoPrestacionTraslado.EnSustanciacion).ToDecimal();

            if (!filtro.CodEstadoSolicitud.HasValue)
            {
                estados.Add(estadosValDoc);
                estados.Add(estadosSust);
            }

            filtro.FiltroLista = _trasladoAportesBD.CargarFiltroReparto(filtro, estados);
            // ToList forces the Select to run, so its assignment is applied to each row still in
            // EnValidacion: those rows show the document-validation user as the assigned user.
            var query = filtro.FiltroLista.Where(x => x.CodEstadoPrestacion == estadosValDoc).Select( x => { x.UsuarioAsignado = x.UsuarioValidacionDocumentos; return x; }).ToList();
        }

        /// <summary>
        /// Reassigns each listed request to usuarioAsig. For a request in EnValidacion the
        /// assignment row is keyed by EnRadicacion; for any other state it is keyed by
        /// EnValidacion. The row is updated if it exists and inserted otherwise, and the current
        /// certificate user is recorded with it.
        /// </summary>
        public void AsignarMasivo(List<decimal> prestaciones, string usuarioAsig)
        {
            var estadosValDoc = ((int)EnumEstadoPrestacionTraslado.EnValidacion).ToDecimal();
            foreach (var codPrestacion in prestaciones)
            {
                var traslado = SeleccionarTraslado(codPrestacion);
                decimal codEstadoPrestacion;
                if (estadosValDoc == traslado.CODESTADOPRESTACIONTRASLADO) codEstadoPrestacion = (int)EnumEstadoPrestacionTraslado.EnRadicacion;
                else codEstadoPrestacion = ((int)EnumEstadoPrestacionTraslado.EnValidacion).ToDecimal();

                var detalle = _trasladoAportesBD.SeleccionarAsignacionDetalle(codPrestacion, codEstadoPrestacion);
                if (detalle == null)
                {
                    _trasladoAportesBD.InsertarTrasladoAsignacionDte(codPrestacion, codEstadoPrestacion, usuarioAsig, Motor.Certificado.Usuario);
                }
                else
                {
                    _trasladoAportesBD.ActualizarTrasladoAsignacionDte(codPrestacion, codEstadoPrestacion, usuarioAsig, Motor.Certificado.Usuario);
                }
            }
        }

        /// <summary>
        /// Advances a request from the step form using a numeric step state. Web calls must hold
        /// SustanciarTraslado when the request is in EnSustanciacion, or ValidarTrasladoDoc when it
        /// is in EnValidacion; calls from other apps skip these checks. In EnValidacion a
        /// sustanciation user is chosen first, so the call throws before any write when none is
        /// available.
        /// </summary>
        public void ActualizarSolicitud(decimal codPrestacion, decimal codEstadoPaso, decimal humanoAppId = 0)
        {
            var insertarNotificacion = false;
            var traslado = _trasladoAportesBD.SeleccionarTraslado(codPrestacion);
            var codProcesoPrestacion = _trasladoAportesBD.ObtenerActualCodProcesoPrestacion(traslado.CODPRESTACION);

            if (humanoAppId == HumanoAppEnum.HumanoWeb.Id
                && traslado.CODESTADOPRESTACIONTRASLADO == ((int)EnumEstadoPrestacionTraslado.EnSustanciacion).ToDecimal())  // Sustanciar
                PrestacionEconomicaPrc.ValidarPermiso(Motor, "SustanciarTraslado", "S");

            if (humanoAppId == HumanoAppEnum.HumanoWeb.Id
                && traslado.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.EnValidacion)  // Validar Traslado
                PrestacionEconomicaPrc.ValidarPermiso(Motor, "ValidarTrasladoDoc", "S");

            var usuarioSustanciacion = string.Empty;

            if ((int)EnumEstadoPrestacionTraslado.EnValidacion == traslado.CODESTADOPRESTACIONTRASLADO)
                usuarioSustanciacion = ObtenerUsuarioSustanciacion(codPrestacion);

            // A code that matches no EnumEstadoPaso member does not raise an error here.
            // FirstOrDefault yields the enum's zero value, which is then looked up in
            // SeleccionarProcesoAccion.
            EnumEstadoPaso estadoPaso = Enum.GetValues(typeof(EnumEstadoPaso)).Cast<EnumEstadoPaso>().Where(d => (int)d == codEstadoPaso).Select(d => d).FirstOrDefault();

            // Asignar on a request in validation stamps the assigned user, the filing date and a
            // new filing number on the record before it is saved.
            if ((int)EnumEstadoPaso.Asignar == codEstadoPaso && (int)EnumEstadoPrestacionTraslado.EnValidacion == traslado.CODESTADOPRESTACIONTRASLADO)
            {
                traslado.USUARIOASIGNADO = usuarioSustanciacion;
                traslado.FECHARADICADO = DateTime.Now;
                traslado.NUMERORADICADO = ObtenerNumeroRadicado(codPrestacion);
                insertarNotificacion = true;
            }

            // The arguments are positional: true goes to actualizarEstadoPrestacion, and
            // insertarNotificacion goes to actualizarRadicadoYAsignacion. The filing data is
            // therefore requested exactly in the assignment case, while the insertarNotificacion
            // parameter keeps its default of false.
            TransaccionSiguientePaso(traslado, codProcesoPrestacion, estadoPaso, true, insertarNotificacion, usuarioSustanciacion: usuarioSustanciacion);

            // TransaccionSiguientePaso has already written the new state onto traslado, so this
            // test sees the state after the move. Sustanciar with Terminado is the table entry
            // that yields DevueltoAporte. That case emails the applicant using template
            // PRETRASOLDEV with the employee's "code - name".
            if ((int)EnumEstadoPrestacionTraslado.DevueltoAporte == traslado.CODESTADOPRESTACIONTRASLADO && (codEstadoPaso == (int)EnumEstadoPaso.Terminado))
            {
                string informacionEmpleado = traslado.CODEMPLEADO +" - "+ traslado.EMPLEADO;
                var bonoPensionalGeneralPrc = new BonoTrasladoGeneralPrc(Motor);
                bonoPensionalGeneralPrc.EnviarCorrero(traslado.CODSOLICITANTE, "PRETRASOLDEV", informacionEmpleado, traslado.SOLICITANTE);
            }
        }

        /// <summary>
        /// Uses the same selection as ObtenerUsuarioDocumentos, but for role object
        /// SustanciarTraslado. It ignores requests in EnSustanciacion and passes 2 as the last
        /// argument.
        /// </summary>
        public string ObtenerUsuarioSustanciacion(decimal codPrestacion)
        {
            var vm = _trasladoAportesBD.SeleccionarTraslado(codPrestacion);

            var rolObjetoValidar = "SustanciarTraslado";
            var nivelRol = "U";
            var estadosIgnorar = new List<decimal>() { (int)EnumEstadoPrestacionTraslado.EnSustanciacion };
            var usuarioAsignar = _trasladoAportesBD.ObtenerUsuarioAsignar(rolObjetoValidar, nivelRol, estadosIgnorar, 2);
            if (string.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + rolObjetoValidar + ".");

            return usuarioAsignar;
        }

        public List<ValidarSolicitudTraslado_M> SeleccionarTrasladoXEstado(decimal estadoTiempo)
        {
            return _trasladoAportesBD.SeleccionarTrasladoXEstado(estadoTiempo);
        }

        
        /// <summary>
        /// The filing number joins the entity's SIGLA, today's date as yyyyMMdd, "TA" and the
        /// request code. Example: SIGLA "ABC" and request 123 give "ABC", eight date digits, then
        /// "TA123". Two requests filed on the same day differ only in the code.
        /// </summary>
        private string ObtenerNumeroRadicado(decimal codPrestacion)
        {
            var vm = SeleccionarTraslado(codPrestacion);

            var entidad = _bonoTransladoGeneralBD.SeleccionarEntidad(Motor.Certificado.CodEmpresa);

            string codEntidad = entidad.SIGLA.ToString();
            string numeroRadicado = string.Format("{0}{1:yyyyMMdd}{2}{3}", codEntidad, DateTime.Now, "TA", vm.CODPRESTACION);

            return numeroRadicado;
        }

        public DatosEmpleadoInfo CargarDatosEmpleadoInfoTiemposServicio(decimal numVinculacion)
        {
            return _trasladoAportesBD.CargarDatosEmpleadoInfoTiemposServicio(numVinculacion);
        }

        /// <summary>
        /// Builds the service-time view. The request must have a certification, or
        /// ValidarCertificacion throws before anything else loads. The view then gets the
        /// employment data, administrative situations, history rows and private-fund history. Day
        /// totals come from CalcularDiasTotalesCotizados, and the monthly contribution breakdown
        /// comes from ObtenerBasicoPromedio up to today.
        /// </summary>
        public TiemposDeServicioTrasladoViewModel ObtenerModeloTiemposDeServicio(decimal codPrestacion)
        {
            var bonoTrasladoGeneralPrc = new BonoTrasladoGeneralPrc(Motor);
            var vm= new TiemposDeServicioTrasladoViewModel()
            {
                CodPrestacion = codPrestacion
            };
            var modelo = _trasladoAportesBD.CargarSolicitudTraslado(codPrestacion);
            var traslado = modelo.Traslado;
            var info = modelo.PrestacionInfo;

            ValidarCertificacion(traslado.CodCertificado);
            
            vm.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio(info.NumVinculacion.Value);
            vm.DatosEmpleadoInfo.FechaNacimiento = info.FechaNacimiento;
            vm.DatosEmpleadoInfo.TipoPrestacion = traslado.TipoPrestacion;
            vm.DatosEmpleadoInfo.TipoTramite = traslado.TipoTramite;
            vm.SituacionesAdministrativas = CargarSituacionesAdministrativasViewModel(traslado.CodEmpleado, traslado.FechaEntradaVigenciaEntidad);
            vm.Novedades = CargarHistoriaLaboralConsolidadaViewModel(traslado.CodEmpleado, traslado.FechaEntradaVigenciaEntidad);
            vm.EntidadesPrivadas = CargarEntidadesPrivadasViewModel(traslado.CodPrestacion);

            // calculo holds service days at index 0 and absence days at index 1. The total and the
            // total service days both come from index 0, so absence days are shown but not
            // subtracted.
            var calculo = bonoTrasladoGeneralPrc.CalcularDiasTotalesCotizados(traslado.CodEmpleado);

            vm.TiempoServicioDiasSE = calculo[0];
            vm.TiempoAusenciaDiasSE = calculo[1];
            // The weeks keep two decimals, so 3650 days give 521.43 weeks.
            vm.TiempoServicioSemanasSE = decimal.Round(vm.TiempoServicioDiasSE / 7, 2);
            vm.TiempoAusenciaSemanasSE = decimal.Round(vm.TiempoAusenciaDiasSE / 7, 2);
            vm.TiempoTotalDiasSE = calculo[0];
            vm.TiempoTotalSemanasSE = decimal.Round(vm.TiempoTotalDiasSE / 7, 2);
            vm.TiempoServicioTotalDias = calculo[0];
            vm.TiempoServicioTotalSemanas = decimal.Round(vm.TiempoServicioTotalDias / 7, 2);
            vm.PuedeRecargarTiempos = true;

            // Only the monthly list (Item2) is used here. ObtenerBasicoPromedio throws when the
            // history has no employment rows in the range, which stops the whole view.
            var vmBasicoPromedio = ObtenerBasicoPromedio(traslado.CodEmpleado, DateTime.Now, traslado.FechaEntradaVigenciaEntidad);

            vm.LiqVinculacionDetLista = vmBasicoPromedio.Item2?.ToList();

            return vm;
        }

        public List<PP.Modelo.HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(decimal codEmpleado)
        {
            return _trasladoAportesBD.SeleccionarHistoriaLaboral(codEmpleado);
        }

        /// <summary>
        /// Works on employment rows (ESNOVEDADVINCULACION "N") that overlap the span from
        /// fechaEntradaVigencia to fechaFin. Each overlapping period is split into calendar months,
        /// and each month gets its days, contribution percentage, contribution and IPC-scaled
        /// contribution. Item1 is the BASICO of the latest period by FECHAINI; Item2 is the monthly
        /// list in period order.
        /// </summary>
        public Tuple<decimal, IEnumerable<LiqVinculacionTrasladoPreDet>> ObtenerBasicoPromedio(decimal codEmpleado, DateTime fechaCorte, DateTime fechaEntradaVigencia)
        {
            var historiaLab = SeleccionarHistoriaLaboral(codEmpleado);
            // Open rows run to fechaCorte, so fechaFin is fechaCorte when any FECHAFIN is null or
            // the list is empty, and otherwise the latest FECHAFIN. Novelty rows are included in
            // this maximum as well.
            DateTime fechaFin = historiaLab.Any(x => x.FECHAFIN == null) ? fechaCorte : historiaLab.Max(x => x.FECHAFIN) ?? fechaCorte;

            DateTime fechaIni = fechaEntradaVigencia;

            // A row overlaps when it starts on or before fechaFin and is either open or ends on or
            // after fechaIni. Example: a row ending exactly on fechaIni is kept, while one ending
            // the day before is dropped.
            if (historiaLab == null || !(historiaLab.Any(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI <= fechaFin && (x.FECHAFIN == null || x.FECHAFIN >= fechaIni))))
                throw new ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " + fechaIni.ToShortDateString() + " al " + fechaFin.ToShortDateString());

            // Months are counted from each row's own FECHAINI, so a period that began before
            // fechaEntradaVigencia is expanded in full rather than cut at that date.
            historiaLab = historiaLab.Where(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI <= fechaFin && (x.FECHAFIN == null || x.FECHAFIN >= fechaIni)).OrderBy(x => x.FECHAINI).ToList();

            var detLista = historiaLab.Select(x => new LiqVinculacionTrasladoPreDet()
            {
                CODENTIDAD = x.CODENTIDAD,
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN ?? fechaCorte,
                BASICO = x.BASICO,
                BASICOENCARGO = x.BASICOENCARGO,
                PORCENTAJEAPORTE = ConsultarPorcentajeAporte(x.NUMVINCULACION, x.VINCULACIONDET, x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                IPC = ObtenerIPC(x.FECHAFIN ?? fechaCorte, false),
                FACTORCAPITALIZACION = ObtenerIPC(x.FECHAFIN ?? fechaCorte, true)
            }).ToList();
            
            var lista = new List<LiqVinculacionTrasladoPreDet>();
            string nombreEntidadAportes = "";
            DateTime fechaBase;
            DateTime fechaFinMes;
            DateTime fechaI;
            DateTime fechaF;
            int diasCalculo = 0;
            bool esAdicion = true;

            // The entity name is read once per period, and the percentage and both IPC values once
            // per month, so a long history costs several data-layer calls for each month.
            foreach (var mes in historiaLab)
            {
                nombreEntidadAportes = _trasladoAportesBD.ObtenerInformacionEntidad(mes.CODENTIDAD).ENTIDAD;
                fechaBase = mes.FECHAINI;
                fechaFinMes = mes.FECHAFIN ?? fechaCorte;

                // The count is the month difference plus one, so both the first and the last month
                // are included. Example: a period from the 15th of March to the 10th of May gives
                // three months: 15 to 31 March (17 days), 1 to 30 April (30) and 1 to 10 May (10).
                var fechasMes = Enumerable.Range(0, ((fechaFinMes.Year - fechaBase.Year) * 12 + fechaFinMes.Month - fechaBase.Month) + 1).Select(offset => fechaBase.AddMonths(offset));
                esAdicion = true;
                foreach (var fecha in fechasMes)
                {
                    // Only the first month of a period starts on FECHAINI; later months start on
                    // day 1. fechaF is the last day of the month, but never past the period's end.
                    fechaI = esAdicion ? fechaBase : new DateTime(fecha.Year, fecha.Month, 1);
                    fechaF = new DateTime(fechaI.Year, fechaI.Month, 1).AddMonths(1).AddDays(-1);
                    if (fechaF > fechaFinMes)
                        fechaF = fechaFinMes;
                    diasCalculo = fechaF.Day - fechaI.Day + 1;
                    // The percentage is applied to BASICO. Example: a percentage of 0.12 on BASICO
                    // 1,000,000 gives APORTE 120,000, and with a factor of 0.8 APORTEACTUALIZADO
                    // is 96,000.
                    var porcentajeAporte = ConsultarPorcentajeAporte(mes.NUMVINCULACION, mes.VINCULACIONDET, fechaI, fechaF);
                    // With factorCapita true, the factor is the IPC FACTOR for the month's last
                    // counted day divided by the FACTOR for today.
                    var factor = ObtenerIPC(fechaF, true);

                    // DIAS follows a 30-day month. A whole 31-day month gives 30, and a whole
                    // February also gives 30, while a partial February keeps its real count.
                    // Example: 31 days give 30, all 28 days of February give 30, and 14 February
                    // days give 14.
                    var det = new LiqVinculacionTrasladoPreDet()
                    {
                        CODENTIDAD = mes.CODENTIDAD,
                        NOMBRENTIDAD = nombreEntidadAportes,
                        DIAS = diasCalculo <= 30 && (fechaI.Month != 2 || diasCalculo < DateTime.DaysInMonth(fechaI.Year, 2)) ? diasCalculo : 30,
                        FECHAINI = fechaI,
                        FECHAFIN = fechaF,
                        BASICO = mes.BASICO,
                        BASICOENCARGO = mes.BASICOENCARGO,
                        PORCENTAJEAPORTE = porcentajeAporte,
                        APORTE = porcentajeAporte * mes.BASICO,
                        IPC = ObtenerIPC(fechaF, false),
                        FACTORCAPITALIZACION = factor,
                        APORTEACTUALIZADO = porcentajeAporte * mes.BASICO * factor
                    };

                    lista.Add(det);
                    esAdicion = false;
                }
            }

            // The returned amount is the BASICO of the last period by FECHAINI, not the average
            // computed on the next line.
            var ultimoBasicoDevengado = historiaLab.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;
            var promedioBasicoDevengado = historiaLab.Average(x => x.BASICO);
            var total = ultimoBasicoDevengado;

            var item = new Tuple<decimal, IEnumerable<LiqVinculacionTrasladoPreDet>>(total, lista);
            return item;
        }

        /// <summary>
        /// Reads the employment detail to get its CODESQUEMA, then returns the stored "PRAFP" value
        /// for that scheme as of fechaFin.
        /// </summary>
        public decimal ConsultarPorcentajeAporte(decimal numVinculacion, decimal vinculacionDet, DateTime fechaIni, DateTime fechaFin)
        {
            var vinculacion = _trasladoAportesBD.ObtenerVinculacionDet(numVinculacion, vinculacionDet);

            var porcentaje = _trasladoAportesBD.ObtenerVinculacionDet("PRAFP", fechaFin, vinculacion.CODESQUEMA);
            return porcentaje.VALOR;
        }

        /// <summary>
        /// Reads the IPC row for fechaCorte. With factorCapita false the result is that row's
        /// FACTOR; with true it is that FACTOR divided by today's. Example: 120 on the date and 150
        /// today give 0.8. A zero FACTOR for today throws DivideByZeroException.
        /// </summary>
        public decimal ObtenerIPC(DateTime fechaCorte, bool factorCapita)
        {
            var fecha_ipc = _trasladoAportesBD.ObtenerIPC(fechaCorte);

            if (factorCapita)
            {
                var fecha_actual = _trasladoAportesBD.ObtenerIPC(DateTime.Now);
                var factor = fecha_ipc.FACTOR / fecha_actual.FACTOR;
                return factor;
            }
            return fecha_ipc.FACTOR;
        }

        /// <summary>
        /// A null or 0 code throws with a message asking for a certification first. Otherwise the
        /// certification is loaded by its code through CertificacionPrc.
        /// </summary>
        private void ValidarCertificacion(decimal? codCertificacion)
        {
            if ((codCertificacion == null || codCertificacion == 0))
                throw new ApplicationException("La prestacion no tiene una certificacion vinculada, por favor solicitar una certificacion antes de continuar");

            using (PP.Proceso.CertificacionPrc certificacionPrc = new PP.Proceso.CertificacionPrc(Motor))
            {
                var certificacion = certificacionPrc.Seleccionar((decimal)codCertificacion);
            }
        }

        /// <summary>
        /// Lists the employee's novelty rows (ESNOVEDADVINCULACION "S") sorted by start date. An
        /// open row ends at fechaCorte, both in the Hasta text and in Dias and Semanas. Entity and
        /// state names are matched in memory, so a code without a match leaves the name null. The
        /// affiliation date costs one data-layer call per row.
        /// </summary>
        private List<HistoriaLabConsolidadaViewModel> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
        {

            using (PP.Proceso.HistoriaLabConsolidadaPrc historiaLab = new PP.Proceso.HistoriaLabConsolidadaPrc(Motor))
            {
                var lista = historiaLab.SeleccionarListaXEmpleado(codSolicitante);
                var vmLista = new List<HistoriaLabConsolidadaViewModel>();
                if (lista.Count > 0)
                {
                    using (ProcesoCertificacionPrc entidadesPrc = new ProcesoCertificacionPrc(Motor))
                    {
                        List<Entidad_MH> entidades = entidadesPrc.CargarEntidades();
                        List<EstadoHistoriaLab_MPP> estados = historiaLab.SeleccionarEstadoLista();
                        vmLista = lista.Where(x => x.ESNOVEDADVINCULACION == "S").OrderBy(x => x.FECHAINI).Select(x => new HistoriaLabConsolidadaViewModel()
                        {
                            CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                            CodEntidad = x.CODENTIDAD.ToString(),
                            Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                            CodNovedad = x.CODNOVEDAD.ToString(),
                            Novedad = x.NOVEDAD,
                            TipoAA = x.ACTOADMINISTRATIVO,
                            NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                            FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                            FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                            Desde = x.FECHAINI.ToShortDateString() ?? "",
                            Hasta = x.FECHAFIN?.ToShortDateString() ?? fechaCorte.ToShortDateString(),
                            CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                            PosesionNumero = x.POSESIONNUMERO,
                            Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                            Dias = (decimal)Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                            Semanas = decimal.Round((decimal)(Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte) / 7), 2),
                            DiasAusencia = x.DIASAUSENCIAS ?? 0,
                            FechaAfiliacion = FechaAfiliacionFondo(x.CODENTIDAD, x.CODEMPLEADO, x.NUMVINCULACION)
                        }).ToList();
                    }
                }
                return vmLista;
            }
        }

        private DateTime? FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return _trasladoAportesBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        }

        /// <summary>
        /// Same projection as CargarSituacionesAdministrativasViewModel, but over employment rows
        /// ("N") and without the posesión number, weeks or affiliation date. An empty history
        /// returns an empty list without loading the entity catalogue.
        /// </summary>
        private List<HistoriaLabConsolidadaViewModel> CargarHistoriaLaboralConsolidadaViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            using (PP.Proceso.HistoriaLabConsolidadaPrc historiaLab = new PP.Proceso.HistoriaLabConsolidadaPrc(Motor))
            {
                var lista = historiaLab.SeleccionarListaXEmpleado(codSolicitante);
                var vmLista = new List<HistoriaLabConsolidadaViewModel>();
                if (lista.Count > 0)
                {
                    using (ProcesoCertificacionPrc entidadesPrc = new ProcesoCertificacionPrc(Motor))
                    {
                        List<Entidad_MH> entidades = entidadesPrc.CargarEntidades();
                        List<EstadoHistoriaLab_MPP> estados = historiaLab.SeleccionarEstadoLista();
                        vmLista = lista.Where(x => x.ESNOVEDADVINCULACION == "N")
                            .OrderBy(x => x.FECHAINI)
                            .Select(x => new HistoriaLabConsolidadaViewModel()
                            {
                                CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                                CodEntidad = x.CODENTIDAD.ToString(),
                                Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                                CodNovedad = x.CODNOVEDAD.ToString(),
                                Novedad = x.NOVEDAD,
                                TipoAA = x.ACTOADMINISTRATIVO,
                                NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                                FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                                FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                                Desde = x.FECHAINI.ToShortDateString(),
                                Hasta = x.FECHAFIN?.ToShortDateString() ?? fechaCorte.ToShortDateString(),
                                CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                                Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                                Dias = (decimal)Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                                DiasAusencia = x.DIASAUSENCIAS ?? 0
                            }).ToList();
                    }
                }
                return vmLista;
            }
        }

        /// <summary>
        /// Dias is the sum over the private-fund rows. The weeks cast that sum to int before
        /// dividing by 7m, so fractional days are dropped but the division keeps decimals. Example:
        /// 100.5 days give 100 / 7 = 14.29 weeks.
        /// </summary>
        private EntidadesPrivadasViewModel CargarEntidadesPrivadasViewModel(decimal codPrestacion)
        {
            var vm = new EntidadesPrivadasViewModel();
            vm.Entidades = CargarHistoriaFondosPrivados(codPrestacion);
            vm.DiasCotizadas = vm.Entidades.Sum(x => x.Dias);
            vm.SemanasCotizadas = decimal.Round((((int)vm.Entidades.Sum(x => x.Dias) / 7m)), 2);
            return vm;
        }

        public List<HistoriaFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return _trasladoAportesBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
        }

        /// <summary>
        /// Loads the liquidation model and replaces its monthly list with one recomputed from the
        /// history up to now, so the list uses the IPC factors current at the time it is opened.
        /// </summary>
        public LiquidacionTraslado_M CargarLiquidacionTraslado(decimal codPrestacion)
        {
            var modelo = _trasladoAportesBD.CargarLiquidacionTraslado(codPrestacion);
            var vmBasicoPromedio = ObtenerBasicoPromedio(modelo.Traslado.CodEmpleado, DateTime.Now, modelo.Traslado.FechaEntradaVigenciaEntidad);
            modelo.LiqVinculacionDetLista = vmBasicoPromedio.Item2?.ToList();
            return modelo;
        }

        /// <summary>
        /// Moves a request through the liquidation steps. Web calls always need SustanciarTraslado.
        /// In RevLiquidacionDev a GALBEDEX user is chosen first and handed to the data layer with
        /// the move.
        /// </summary>
        public void GestionarLiquidacion(decimal codPrestacion, decimal codEstadoPaso, decimal humanoAppId = 0)
        {
            var traslado = _trasladoAportesBD.SeleccionarTraslado(codPrestacion);
            var codProcesoPrestacion = _trasladoAportesBD.ObtenerActualCodProcesoPrestacion(traslado.CODPRESTACION);

            if (humanoAppId == HumanoAppEnum.HumanoWeb.Id)
                PrestacionEconomicaPrc.ValidarPermiso(Motor, "SustanciarTraslado", "S");

            var usuarioGALBEDEX = string.Empty;

            if ((int)EnumEstadoPrestacionTraslado.RevLiquidacionDev == traslado.CODESTADOPRESTACIONTRASLADO)
                usuarioGALBEDEX = ObtenerUsuarioGALBEDEX(codPrestacion);

            // Same lookup as in ActualizarSolicitud: an unknown code becomes the enum's zero
            // value.
            EnumEstadoPaso estadoPaso = Enum.GetValues(typeof(EnumEstadoPaso)).Cast<EnumEstadoPaso>().Where(d => (int)d == codEstadoPaso).Select(d => d).FirstOrDefault();

            TransaccionSiguientePaso(traslado, codProcesoPrestacion, estadoPaso, usuarioGALBEDEX: usuarioGALBEDEX);
        }

        /// <summary>
        /// This picks a user for the "LiquidarTraslado" role object through
        /// ObtenerUsuarioAsignarGALBEDEX, and throws when none is found.
        /// </summary>
        public string ObtenerUsuarioGALBEDEX(decimal codPrestacion)
        {
            var vm = _trasladoAportesBD.SeleccionarTraslado(codPrestacion);

            var rolObjetoFM = "LiquidarTraslado";
            var estadosIgnorar = new List<decimal>() { (int)EnumEstadoPrestacionTraslado.RevLiquidacionDev };
            // Unlike the other two user selectors, no role level is given here; RevLiquidacionDev
            // is the state to ignore and 3 is the last argument.
            var usuarioAsignar = _trasladoAportesBD.ObtenerUsuarioAsignarGALBEDEX(rolObjetoFM, estadosIgnorar, 3);
            if (string.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + rolObjetoFM + ".");

            return usuarioAsignar;
        }

        /// <summary>
        /// The caller looks up the schedule and passes it in. A null schedule throws with
        /// codCronograma in the message, and only the code is sent to the data layer.
        /// </summary>
        public List<TrasladoPago> CargarParaPagoListaTraslado(Cronograma_MFM cronograma, string codCronograma)
        {
            if (cronograma == null)
                throw new ApplicationException("No se encontró un cronograma con identificador " + codCronograma);

            return _trasladoAportesBD.CargarParaPagoListaTraslado(codCronograma);
        }

        public PagoTrasladoItem SeleccionarPagoTraslado(decimal codPrestacion, bool cargarBancoLista)
        {
            return _trasladoAportesBD.SeleccionarPagoTraslado(codPrestacion, cargarBancoLista);
        }

        /// <summary>
        /// Reporting a payment is a single data-layer call keyed by the request. Reversal below
        /// also takes the schedule code.
        /// </summary>
        public void ReportarPagoTraslado(decimal codPrestacion)
        {
            _trasladoAportesBD.ReportarPagoTraslado(codPrestacion);
        }

        public void ReversarPagoTraslado(decimal codPrestacion, string codCronograma)
        {
            _trasladoAportesBD.ReversarPagoTraslado(codPrestacion, codCronograma);
        }

        /// <summary>
        /// Builds the withdrawal screen from three MENSAJE_TPE texts. In the top text, the
        /// placeholders {TIPOPRESTACION}, {NUMERORADICADO} and {CODPRESTACIONECONOMICA} are
        /// replaced. A request without a filing number shows its code in place of the filing
        /// number.
        /// </summary>
        public DesistimientoTraslado_M CargarDesistir(decimal codPrestacion)
        {
            var vm = new DesistimientoTraslado_M()
            {
                CodPrestacion = codPrestacion,
                MensajeBotton = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("TRADESMBOT")}", "Configurar mensaje").ToString(),
                MensajeConfirmar = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("TRADESMCON")}", "Configurar mensaje").ToString(),
            };

            string textoSuperior = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("TRADESMTOP")}", "Configurar mensaje").ToString();
            var prestacion = _trasladoAportesBD.SeleccionarTraslado(codPrestacion);
            vm.MensajeTop = textoSuperior
                .Replace("{TIPOPRESTACION}", "TRASLADO")
                .Replace("{NUMERORADICADO}", !string.IsNullOrWhiteSpace(prestacion.NUMERORADICADO) ? prestacion.NUMERORADICADO : prestacion.CODPRESTACION.ToString())
                .Replace("{CODPRESTACIONECONOMICA}", prestacion.CODPRESTACION.ToString());

            return vm;
        }

        /// <summary>
        /// Checks the stored state again against EnumEstadosPuedeDesistirTraslado, the same list
        /// PuedeDesistirPrestacion uses. A request that has moved on since the screen was loaded is
        /// refused before the withdrawal is written.
        /// </summary>
        public void Desistir(DesistimientoTraslado_M modelo)
        {
            var traslado = _trasladoAportesBD.SeleccionarTraslado(modelo.CodPrestacion);
            var estadosPuedeDesistir = Enum.GetValues(typeof(EnumEstadosPuedeDesistirTraslado)).Cast<EnumEstadosPuedeDesistirTraslado>().Select(d => (int)d).ToList();
            if (!estadosPuedeDesistir.Contains((int)traslado.CODESTADOPRESTACIONTRASLADO))
                    throw new ApplicationException("No puede desistir esta prestación");

            _trasladoAportesBD.Desistir(modelo);
        }
    }
}
