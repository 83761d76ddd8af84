/*
 * Runs the life cycle of a pension-bond benefit request. It creates the request from the
 * employee's latest employment link, handles document uploads and per-criterion checks, moves the
 * request through workflow steps, assigns users, builds the service-time and liquidation views,
 * and covers payment and withdrawal. Storage is delegated to the two BD helpers built on the
 * shared Motor, with validation and shaping added around them. Each workflow move goes through
 * TransactionSiguientePaso, which asks SeleccionarProcesoAccion for the next step and state from
 * the current step, the stored bond state and the action. It then writes the next process record
 * with a single BD call. CargarProcesoBono reads those records back and merges them with the
 * configured step list, and rule violations surface as ApplicationException with user-facing
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using HistoriaLabConsolidadaViewModel = FendaNo.Modelo.PE.HistoriaLabConsolidadaViewModel;
using PrestacionBono_MPE = EvbeLio.PE.Modelo.PrestacionBono_MPE;
using BonoDocumentoObservacion = EvbeLio.PE.Modelo.BonoDocumentoObservacion;
using DesistimientoBono_M = EvbeLio.PE.Modelo.Desistimiento_M;
using EnumEstadosPuedeAdjuntar = EvbeLio.PE.Modelo.EnumEstadosPuedeAdjuntar;
using EnumEstadosPuedeDesistir = EvbeLio.PE.Modelo.EnumEstadosPuedeDesistir;
using EnumEstadosPuedeGestionar = EvbeLio.PE.Modelo.EnumEstadosPuedeGestionar;
using EnumProcesoPasoBono = EvbeLio.PE.Modelo.EnumProcesoPasoBono;

namespace EvbeLio.PE.Proceso
{
    public class BonoPensionalPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Data access for the bond tables, built from the Motor the base class exposes and
        /// released in Dispose.
        /// </summary>
        BonoPensionalBD _bonoPensionalBD;
        /// <summary>
        /// Second data-access helper, used here for the benefit existence check, employee data and
        /// the company entity record whose SIGLA starts each filing number.
        /// </summary>
        BonoTransladoGeneralBD _bonoTransladoGeneralBD;

        /// <summary>
        /// Both helpers are created from Motor right after the base constructor has received
        /// MotorBD, so every query in this class goes through the same engine.
        /// </summary>
        public BonoPensionalPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _bonoPensionalBD = new BonoPensionalBD(Motor);
            _bonoTransladoGeneralBD = new BonoTransladoGeneralBD(Motor);
        }

        /// <summary>
        /// The helpers are disposed only on an explicit Dispose (disposing true), but the fields
        /// are cleared in both cases, and this happens before base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bonoPensionalBD.Dispose();
                _bonoTransladoGeneralBD.Dispose();
            }

            _bonoPensionalBD = null;
            _bonoTransladoGeneralBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads the bond row from storage; several methods below reload it this way so that
        /// decisions use the stored state rather than a caller's copy.
        /// </summary>
        public PrestacionBono_MPE SeleccionarBono(decimal codPrestacion)
        {
            return _bonoPensionalBD.SeleccionarBono(codPrestacion);
        }

        /// <summary>
        /// Creates a bond request starting at the configured step with the lowest ORDEN.
        /// ValidarCrearProcesoBono runs first and rejects an employee who already has a request in
        /// progress. SeleccionarProcesoPasos then throws when no steps exist, so FirstOrDefault
        /// below always finds a step. The requester code and name in crearViewModel are overwritten
        /// from the external user, whatever the caller set. The new benefit code is returned boxed
        /// as object.
        /// </summary>
        public object CrearProcesoPrestacionBono(CrearBonoPensionalVM crearViewModel, decimal entidad, DateTime entradaVigenciaEntidad, UsuarioExterno_M usuarioExterno=null)
        {
            ValidarCrearProcesoBono(crearViewModel);
            List<ProcesoPasoBono_MPE> procesoPasos = SeleccionarProcesoPasos();
            decimal codProcesoPasoBono = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASOBONO;

            var usuario = usuarioExterno.UsuarioExterno;

            // NUMERODOCUMENTO must be purely numeric for decimal.Parse, otherwise a
            // FormatException ends the creation before anything is written. This number is later
            // used, as text, to look up the pension fund.
            crearViewModel.CodSolicitante = decimal.Parse(usuario.NUMERODOCUMENTO);

            // The four name parts are joined with single spaces, trimmed, then one Replace pass
            // turns double spaces into single ones. Example: parts X, empty, Y, Z give "X  Y Z",
            // which becomes "X Y Z". Two adjacent empty parts leave three spaces, and the single
            // pass reduces them to two.
            crearViewModel.Solicitante = (usuario.NOMBRE1 + " " + usuario.NOMBRE2 + " " + usuario.APELLIDO1 + " " + usuario.APELLIDO2).Trim().Replace("  ", " ");

            decimal codPrestacion = CrearPrestacionBono(crearViewModel, entidad, codProcesoPasoBono, entradaVigenciaEntidad);

            return codPrestacion;
        }

        /// <summary>
        /// Gathers employee, employment-link, certificate, pension-fund and contributed-time data,
        /// then persists four models in one BD call and returns the new benefit code. The models
        /// are the benefit, its info snapshot, the bond and the first process record. It throws
        /// ApplicationException when there is no link, no usable link detail, or no contributed
        /// weeks, and all of these checks happen before the write. codProcesoPasoInicial becomes
        /// the first process record, with step state 1 and bond state 1.
        /// </summary>
        public decimal CrearPrestacionBono(CrearBonoPensionalVM crearViewModel, decimal codEntidad, decimal codProcesoPasoInicial, DateTime entradaVigenciaEntidad)
        {
            var bonoTrasladoGeneralPrc = new BonoTrasladoGeneralPrc(Motor);
            using (var empleadoPrc = new EmpleadoPrc(Motor))
            using (var vinculacionPrc = new VinculacionPrc(Motor))
            using (var vinculacionDetBD = new VinculacionDetBD(Motor))
            {
                var prestacion = new Prestacion_MPE
                {
                    CODEMPLEADO = crearViewModel.CodEmpleado,
                    CODENTIDAD = codEntidad,
                    FECHACREACION = DateTime.Today
                };

                // The second argument is passed as false. The resulting list must be non-empty,
                // because the link with the latest FECHAINGRESOEMPRESA is taken from it next.
                var vinculacionList = vinculacionPrc.SeleccionarVinculacionLista(crearViewModel.CodEmpleado, false);
                if (vinculacionList == null || !vinculacionList.Any())
                {
                    throw new ApplicationException($"No se encontró una vinculación asociada al empleado {crearViewModel.CodEmpleado}");
                }

                // OrderBy followed by LastOrDefault picks the link with the greatest
                // FECHAINGRESOEMPRESA. The list is known to be non-empty here.
                var vinculado = vinculacionList.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();
                var vinculacionDetList = vinculacionDetBD.SeleccionarVinculacionDetLista(vinculado.NUMVINCULACION);
                // Only detail rows with a FECHAINI and TIPOREG 1, 2 or 4 count. Requiring one of
                // these three here guarantees that one of the two selections below finds a row.
                if (vinculacionDetList == null || !vinculacionDetList.Any(x => x.FECHAINI != null
                && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4)))
                {
                    throw new ApplicationException($"No se encontró una vinculación detalle asociada al empleado {crearViewModel.CodEmpleado}");
                }

                // Rows with TIPOREG 1 or 2 take priority over TIPOREG 4. The latest of them by
                // FECHAINI is used, and the latest TIPOREG 4 row is used only when none exist.
                // Example: a newer TIPOREG 4 row and an older TIPOREG 2 row yield the TIPOREG 2
                // row.
                var detalles = vinculacionDetList.Where(x => x.FECHAINI != null
                && (x.TIPOREG == 1 || x.TIPOREG == 2)).OrderBy(x => x.FECHAINI).LastOrDefault();
                if (detalles == null)
                {
                    detalles = vinculacionDetList.Where(x => x.FECHAINI != null && x.TIPOREG == 4).OrderBy(x => x.FECHAINI).LastOrDefault();
                }

                var vinculacionDet = detalles;
                var infoEmpleado = empleadoPrc.SeleccionarModelo(crearViewModel.CodEmpleado);
                // The cesantía and pension regimes of this record are read with .Value below, so
                // each must be present or an InvalidOperationException ends the creation.
                var infoDocente = vinculacionPrc.SeleccionarInfoDocente(vinculado.NUMVINCULACION);
                decimal certificadoId;
                DateTime fechaAfiliacion;
                // The bond stores the code of the last certificate in the list
                // SeleccionarXEmpleado returns, so which certificate is linked follows that
                // method's ordering.
                using (var certificacionPrc = new CertificacionPrc(Motor))
                {
                    var certificados = certificacionPrc.SeleccionarXEmpleado(crearViewModel.CodEmpleado);
                    var certificado = certificados.LastOrDefault();
                    certificadoId = certificado.CODCERTIFICACION;
                    fechaAfiliacion = certificado.FECHACREACION;
                }

                // Snapshot of identity, regimes and the chosen link detail taken at creation time.
                // EDAD is computed against the current clock, not against entradaVigenciaEntidad.
                var prestacionInfo = new PrestacionInfo_MPE
                {
                    CODEMPLEADO = crearViewModel.CodEmpleado,
                    NOMBRE1 = infoEmpleado.NOMBRE1,
                    NOMBRE2 = infoEmpleado.NOMBRE2,
                    APELLIDO1 = infoEmpleado.APELLIDO1,
                    APELLIDO2 = infoEmpleado.APELLIDO2,
                    CODTIPODOCUMENTO = infoEmpleado.CODTIPODOCUMENTO,
                    NUMDOCUMENTO = infoEmpleado.NUMDOCUMENTO,
                    CODREGIMENCESANTIA = infoDocente.CODREGIMENCESANTIA.Value,
                    CODREGIMENPENSION = infoDocente.REGIMENPENSIONES.Value,
                    NUMVINCULACION = vinculacionDet.NUMVINCULACION,
                    VINCULACIONDET = vinculacionDet.VINCULACIONDET,
                    CODCARGOEMPRESA = vinculacionDet.CODCARGOEMPRESA,
                    CODDEPENDENCIA = vinculacionDet.CODDEPENDENCIA,
                    DIRECCION = infoEmpleado.DIRECCION,
                    FECHANACIMIENTO = infoEmpleado.FECHANACIMIENTO,
                    EDAD = bonoTrasladoGeneralPrc.CalcularEdad(infoEmpleado.FECHANACIMIENTO, DateTime.Now),
                    CODCIUDADRESIDENCIA = infoEmpleado.CODCIUDADRESIDENCIA,
                    CODCIUDADUBICACIONLABORAL = vinculacionDet.CODCIUDADUBICACIONLABORAL,
                    CODVINCULACIONTIPO = vinculacionDet.CODVINCULACIONTIPO,
                    TELEFONO = infoEmpleado.TELEFONO,
                    EMAIL = infoEmpleado.EMAIL,
                    CODREGIMENCESANTIASFG = infoDocente.CODREGIMENCESANTIASFG
                };

                // The fund is found by the requester's document number as text, which
                // CrearProcesoPrestacionBono fills from the external user. Its name, document,
                // account, bank and account type are copied onto the bond.
                var infoAfp = _bonoPensionalBD.ObtenerInformacionAFPXCodExterno(crearViewModel.CodSolicitante.ToString());

                // Contributed days become weeks by truncating to int, dividing by 7 and rounding
                // to two decimals. For example, 100 days give 14.29 weeks and 3 days give 0.43.
                var diasEnCero = bonoTrasladoGeneralPrc.CalcularDiasCotizados(crearViewModel.CodEmpleado, true, entradaVigenciaEntidad);
                var semanasCotizadasEmpleado = Math.Round((int)diasEnCero / 7m, 2);

                DateTime fechaInicioEmpleado = bonoTrasladoGeneralPrc.ObtenerFechaInicio(crearViewModel.CodEmpleado);

                // Zero or negative weeks stop the creation. The message shows the employee's start
                // date next to the entity's entry-into-force date.
                if (semanasCotizadasEmpleado <= 0)
                {
                    throw new ApplicationException("El empleado no cuenta con semanas cotizadas para Bono ya que inicio (" + fechaInicioEmpleado.ToShortDateString() + ") despues de la entrada en vigencia de la entidad(" + entradaVigenciaEntidad.ToShortDateString() + ").");
                }

                // A new bond starts in state 1, with FECHASOLICITUD and FECHAESTADO both set to
                // the same moment. EMPLEADO uses the same trim-and-replace name rule as the
                // requester.
                var prestacionBono = new PrestacionBono_MPE
                {
                    CODESTADOPRESTACIONBONO = 1,
                    CODTIPOBONO = crearViewModel.CodTipoPrestacion,
                    CODSUBTIPOBONO = crearViewModel.CodSubTipoPrestacion,
                    CODTIPOTRAMITEBONO = crearViewModel.CodTipoTramite,
                    CODSOLICITANTE = crearViewModel.CodSolicitante,
                    SOLICITANTE = crearViewModel.Solicitante,
                    FECHASOLICITUD = DateTime.Now,
                    FECHAESTADO = DateTime.Now,
                    FONDOPENSION = infoAfp.NOMBREAFP,
                    CODFONDOPENSION = infoAfp.NUMERODOCUMENTO,
                    CODEMPLEADO = crearViewModel.CodEmpleado,
                    EMPLEADO = (infoEmpleado.NOMBRE1 + " " + infoEmpleado.NOMBRE2 + " " + infoEmpleado.APELLIDO1 + " " + infoEmpleado.APELLIDO2).Trim().Replace("  ", " "),
                    NUMEROCUENTA = infoAfp.NUMEROCUENTA,
                    CODBANCO = infoAfp.CODBANCO,
                    CODCUENTATIPO = infoAfp.CODCUENTATIPO,
                    CODCERTIFICADO = certificadoId,
                    FECHAENTRADAVIGENCIAENTIDAD = (DateTime)entradaVigenciaEntidad,
                    SEMANASBONO = semanasCotizadasEmpleado,
                    FECHAINICIOEMPLEADO = fechaInicioEmpleado
                };
                // The first process record points at the initial step with step state 1, and its
                // bond state 1 matches the bond. CargarProcesoBono later uses records like this to
                // build the timeline.
                var procesoPrestacionBono = new ProcesoPrestacionBono_MPE
                {
                    CODPROCESOPASOBONO = codProcesoPasoInicial,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACIONBONO = 1
                };

                decimal codPrestacion = _bonoPensionalBD.CrearPrestacionBono(prestacion, prestacionInfo, prestacionBono, procesoPrestacionBono);
                return codPrestacion;
            }
        }

        /// <summary>
        /// Refuses to start another request while BonoPensionalBD reports one in progress for the
        /// same employee.
        /// </summary>
        public void ValidarCrearProcesoBono(CrearBonoPensionalVM crearViewModel)
        {
            bool existeSolicitudPrestacionEnCurso = _bonoPensionalBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado);

            if (existeSolicitudPrestacionEnCurso)
                throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo de Bono");
        }

        /// <summary>
        /// Returns the configured step definitions and throws when there are none, so callers can
        /// look up steps without an empty-list check.
        /// </summary>
        public List<ProcesoPasoBono_MPE> SeleccionarProcesoPasos()
        {
            List<ProcesoPasoBono_MPE> procesoPasos = _bonoPensionalBD.SeleccionarProcesoPasos();
            if(procesoPasos == null || procesoPasos.Count == 0)
            {
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");
            }
            return procesoPasos;
        }

        public List<ProcesoPrestacionBono_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            return _bonoPensionalBD.SeleccionarProcesosPrestacion(codPrestacion);
        }

        /// <summary>
        /// Builds the timeline shown for one benefit. Each stored process record becomes a step
        /// with Existe true. Every configured step whose ORDEN is above that of the latest stored
        /// record is then appended as pending, with Existe false and empty dates and users. Finally
        /// the whole list is sorted by Orden. PuedeDesistir is derived from the current bond state
        /// in the general information.
        /// </summary>
        public ProcesoPrestacionBono CargarProcesoBono(decimal codPrestacion)
        {
            // Existence is checked first, so an unknown code fails here before any step data is
            // loaded.
            if (!_bonoTransladoGeneralBD.ExistePrestacion(codPrestacion))
            {
                throw new ApplicationException("Prestación no encontrada");
            }

            var procesoPrestacionBono = new ProcesoPrestacionBono
            {
                CodPrestacion = codPrestacion,
                InformacionGeneral = _bonoPensionalBD.CargarInformacionGeneral(codPrestacion)
            };

            List<ProcesoPasoBono_MPE> procesoPasos = SeleccionarProcesoPasos();
            List<ProcesoPrestacionBono_MPE> procesoPrestacionPasos = SeleccionarProcesosPrestacion(codPrestacion);

            // Each stored record is matched to its step definition by CODPROCESOPASOBONO. The
            // state text is fetched once per record.
            foreach (var item in procesoPrestacionPasos)
            {
                var procesoPaso = procesoPasos.FirstOrDefault(x => x.CODPROCESOPASOBONO == item.CODPROCESOPASOBONO);
                procesoPrestacionBono.ProcesoPasos.Add(
                    new ProcesoPasoBono
                    {
                        CodProcesoPrestacion = item.CODPROCESOPRESTACIONBONO,
                        CodPrestacion = item.CODPRESTACION,
                        CodProcesoPaso = item.CODPROCESOPASOBONO,
                        ProcesoPaso = procesoPaso.PROCESOPASOBONO,
                        ProcesoPasoDescripcion = procesoPaso.DESCRIPCION,
                        CodEstadoPaso = item.CODESTADOPASO,
                        CodEstadoPrestacion = item.CODESTADOPRESTACIONBONO,
                        EstadoPrestacion = _bonoPensionalBD.SeleccionarEstadoPrestacion(item.CODESTADOPRESTACIONBONO),
                        FechaCrea = item.FECHA.ToShortDateString(),
                        UsuarioCrea = item.USUARIO,
                        CodResponsable = procesoPaso.CODRESPONSABLE,
                        Existe = true,
                        Orden = procesoPaso.ORDEN
                    });
            }
            // The latest stored record is the one with the highest CODPROCESOPRESTACIONBONO, and
            // its step's ORDEN marks where pending steps begin. Example: steps with ORDEN 1 to 6
            // and stored records for ORDEN 1, 2 and 3 give pending rows for 4, 5 and 6. If the
            // latest record went back to ORDEN 1, every later step is appended as pending, next to
            // any stored rows for those steps.
            var ultimoPasoExistente = procesoPrestacionPasos.OrderBy(x => x.CODPROCESOPRESTACIONBONO).LastOrDefault();
            var ultimoPaso = procesoPasos.FirstOrDefault(x => x.CODPROCESOPASOBONO == ultimoPasoExistente.CODPROCESOPASOBONO);
            if (procesoPasos.Any(x => x.ORDEN > ultimoPaso.ORDEN))
            {
                foreach (var item in procesoPasos.Where(x => x.ORDEN > ultimoPaso.ORDEN))
                {
                    procesoPrestacionBono.ProcesoPasos.Add(
                    new ProcesoPasoBono
                    {
                        CodProcesoPrestacion = null,
                        CodPrestacion = null,
                        CodProcesoPaso = item.CODPROCESOPASOBONO,
                        ProcesoPaso = item.PROCESOPASOBONO,
                        ProcesoPasoDescripcion = item.DESCRIPCION,
                        CodEstadoPaso = null,
                        CodEstadoPrestacion = null,
                        EstadoPrestacion = string.Empty,
                        FechaCrea = string.Empty,
                        UsuarioCrea = string.Empty,
                        CodResponsable = item.CODRESPONSABLE,
                        Existe = false,
                        Orden = item.ORDEN
                    });
                }
            }
            // Sorting by Orden interleaves stored and pending rows. Rows with the same Orden keep
            // their insertion order because OrderBy is stable.
            procesoPrestacionBono.ProcesoPasos = procesoPrestacionBono.ProcesoPasos.OrderBy(x => x.Orden).ToList();
            procesoPrestacionBono.PuedeDesistir = PuedeDesistirPrestacion(procesoPrestacionBono.InformacionGeneral.CodEstadoPrestacion.Value);
            return procesoPrestacionBono;
        }

        /// <summary>
        /// Fills the process list through the BD filter, passing CodTipoTramite and the employee
        /// code as text, then sets the employee display name. CodEmpleado is read with .Value, so
        /// it must be set.
        /// </summary>
        public BonoPensionalFiltroViewModel CargarProcesoPrestacionFiltro(BonoPensionalFiltroViewModel procesoPrestacionFiltro)
        {
            procesoPrestacionFiltro.Procesos = _bonoPensionalBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro, procesoPrestacionFiltro.CodTipoTramite, 
                procesoPrestacionFiltro.CodEmpleado.ToString());

            var empleado = _bonoTransladoGeneralBD.DatosEmpleado(procesoPrestacionFiltro.CodEmpleado.Value);
            procesoPrestacionFiltro.NombreEmpleado = (empleado.NOMBRE1 + " " + empleado.NOMBRE2 + " " + empleado.APELLIDO1 + " " + empleado.APELLIDO2).Trim().Replace("  ", " ");

            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Loads the request model, then adds the consent text configured under message code
        /// PREBONAEMN and the S/N escalation flag.
        /// </summary>
        public SolicitudBono_M CargarSolicitudBono(decimal codPrestacion)
        {
            var modelo = _bonoPensionalBD.CargarSolicitudBono(codPrestacion);

            // The message code is wrapped by Motor.Sql.Cadena before being embedded in the query.
            // LeerEscalar's result is turned to text with ToString.
            modelo.TextoAutorizaNotificacion = Motor.LeerEscalar($@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("PREBONAEMN")}", "Configurar mensaje").ToString();

            modelo.Suspendido = EsSuspendido(codPrestacion);

            return modelo;
        }

        /// <summary>
        /// Returns "S" when TieneProcesoEscalamientoPrestacion returns a non-null result for the
        /// benefit, and "N" otherwise.
        /// </summary>
        private string EsSuspendido(decimal codPrestacion)
        {
            using (var escalamientoPrc = new EscalamientoPrc(Motor))
            {
                var response = escalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion);
                return response != null ? "S" : "N";
            }
        }

        /// <summary>
        /// Keeps only the text after the last dot as the extension. Example: "scan.v2.pdf" with
        /// benefit 45 and type 7 gives "PRE-BONO45-TD7.pdf". A name without a dot becomes the whole
        /// extension, so "informe" gives "PRE-BONO45-TD7.informe".
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacion, decimal codTipoDocumento)
        {
            string[] partes = nombreActual.Split('.');
            string extension = partes[partes.Length - 1];
            return $"PRE-BONO{codPrestacion}-TD{codTipoDocumento}.{extension}";
        }

        /// <summary>
        /// fase and humanoAppId default to 0 and reach the BD unchanged; ValidarDocumentos calls
        /// the BD with only the benefit code.
        /// </summary>
        public List<BonoDocumento> CargarDocumentos(decimal codPrestacion, decimal fase = 0, decimal humanoAppId = 0)
        {
            return _bonoPensionalBD.CargarDocumentos(codPrestacion, fase, humanoAppId);
        }

        public BonoDocumento_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _bonoPensionalBD.BuscarDocumento(codPrestacion, codTipoDocumento);
        }

        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            _bonoPensionalBD.EliminarDocumento(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// nuevoNombre is stored as NOMBRE and nombreActual as NOMBREORIGINAL, alongside the
        /// storage path, keyed by benefit and document type.
        /// </summary>
        public void GuardarDocumento(decimal codPrestacion, decimal codTipoDocumento, string nombreActual,  string nuevoNombre, string ruta)
        {
            BonoDocumento_MPE modelo = new BonoDocumento_MPE
            {
                CODPRESTACION = codPrestacion,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _bonoPensionalBD.GuardarDocumento(modelo);
        }

        public List <BonoDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _bonoPensionalBD.CargarObservaciones(codPrestacion, codTipoDocumento);
        }

        public void InsertarObservaciones(BonoDocumentoObservacion modelo)
        {
            _bonoPensionalBD.InsertarObservaciones(modelo);
        }

        public BonoDocumentoObservacion CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _bonoPensionalBD.CargarObservacionesBase(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// Saves one criterion verdict for a document in a phase. It updates the row when one
        /// already exists for the same benefit, document type, criterion and phase, and inserts a
        /// new row otherwise. Only "S" counts as met later on. It then recomputes the document's
        /// overall validity and returns "S" or "N" from ConfirmarDocumentoEsValido, so the result
        /// already includes this verdict.
        /// </summary>
        public string GuardarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento,decimal codCriterio, decimal fase, string cumple)
        {
            if (_bonoPensionalBD.ExisteDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio,fase))
            {
                _bonoPensionalBD.ActualizarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
            }
            else
            {
                var modelo = new BonoDocCriterio_MPE
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };
                _bonoPensionalBD.InsertarDocumentoCriterio(modelo);
            }
            var valido = ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase);
            return valido;
        }

        /// <summary>
        /// A document is valid only when every configured criterion has a verdict in this phase and
        /// all of them are "S". Example: 3 criteria, all answered "S", store and return "S". 3
        /// answered with one "N" store and return "N". Only 2 of 3 answered return "N" without
        /// touching the stored flag.
        /// </summary>
        private string ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento,decimal fase)
        {
            var lstCodCriterios = _bonoPensionalBD.SeleccionarTDocBonoCriterios(codPrestacion, codTipoDocumento, fase);

            // Stored verdicts are fetched for the configured criterion codes and then narrowed to
            // the requested phase, so verdicts from other phases never count.
            var codCriterios = lstCodCriterios.Select(x => x.CODCRITERIODOCUMENTO).ToList();
            var criterios = _bonoPensionalBD.SeleccionarDocBonoCriterio(codPrestacion, codTipoDocumento, codCriterios);
            var lstBonoDocCriterios = criterios.Where(x => x.FASE == fase).ToList();

            int total = codCriterios.Count();

            var totalCriterios = lstBonoDocCriterios.Count();

            // Completeness is judged by comparing counts, so the configured criteria and the
            // stored verdicts must line up one to one for this check to mean all criteria were
            // answered.
            if (total == totalCriterios)
            {
                int totalCriteriosCumple = lstBonoDocCriterios.Count(x => x.CUMPLE == "S");

                if (totalCriterios == totalCriteriosCumple)
                {
                    _bonoPensionalBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "S");
                    return "S";
                }
                else
                {
                    _bonoPensionalBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "N");
                    return "N";
                }
            }

            return "N";
        }

        /// <summary>
        /// Maps the bond state a submission starts from to the state it moves to. States 1,
        /// DocumentosInvalidos and 5 all become ValidarDocumentos, and any other code is returned
        /// unchanged.
        /// </summary>
        public decimal ObtenerEstadoBonoXEstado(decimal codEstadoPrestacion)
        {
            if (codEstadoPrestacion == 1)
            {
                codEstadoPrestacion = EstadosPrestacionBono.ValidarDocumentos;
            }
            else if (EstadosPrestacionBono.DocumentosInvalidos == codEstadoPrestacion)
            {
                codEstadoPrestacion = EstadosPrestacionBono.ValidarDocumentos;
            }
            else if (codEstadoPrestacion == 5)
            {
                codEstadoPrestacion = EstadosPrestacionBono.ValidarDocumentos;
            }
            return codEstadoPrestacion;
        }

        /// <summary>
        /// Picks the user for document validation. The candidates are users bound to
        /// ReferenciaOrigen.ValidarBonoDoc, with estadoAsignadoAutomatica "U", ValidarDocumentos as
        /// the workload state and assignment type 1. Type 1 is also what AsignarMasivo uses for
        /// bonds in ValidarDocumentos. Throws when no user is returned, naming the role object.
        /// </summary>
        public string ObtenerUsuarioDocumentos(decimal codPrestacion, decimal codTipoBono)
        {
            PrestacionBono_MPE modelo = _bonoPensionalBD.SeleccionarBono(codPrestacion);
            string objeto = ReferenciaOrigen.ValidarBonoDoc;
            string estadoAsignadoAutomatica = "U";
            List<decimal> estadosPrestacion = new List<decimal> { EstadosPrestacionBono.ValidarDocumentos };
            string usuarioAsignar = _bonoPensionalBD.ObtenerUsuarioAsignar(objeto, estadoAsignadoAutomatica, estadosPrestacion, 1);
            if (string.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + objeto + ".");
            return usuarioAsignar;
        }

        /// <summary>
        /// Submits the request form. It checks mandatory attachments, works out the target state,
        /// picks a validation user on the first submission, then copies the form into bond and
        /// calculation models. The move itself is done by TransaccionSiguientePaso with
        /// GuardarEnviar.
        /// </summary>
        public void GuardarSolicitudPrestacionBono(SolicitudBono_M solicitudPrestacionBono)
        {
            // Mandatory documents are checked before anything else, so a request with missing
            // attachments changes neither its state nor its assignment.
            ValidarDocumentos(solicitudPrestacionBono.Prestacion.CodPrestacion);

            var usuarioDocumentos = string.Empty;
            decimal codEstadoPrestacion = ObtenerEstadoBonoXEstado(solicitudPrestacionBono.Bono.CodEstadoPrestacionBono);
            // A validation user is chosen only when the incoming state is 1. Resubmissions from
            // DocumentosInvalidos or 5 keep usuarioDocumentos empty.
            if (solicitudPrestacionBono.Bono.CodEstadoPrestacionBono == 1)
                usuarioDocumentos = ObtenerUsuarioDocumentos(solicitudPrestacionBono.Prestacion.CodPrestacion,solicitudPrestacionBono.Bono.CodSubTipoPrestacion);

            PrestacionBono_MPE prestacionBono = new PrestacionBono_MPE
            {
                CODPRESTACION = solicitudPrestacionBono.Prestacion.CodPrestacion,
                CODESTADOPRESTACIONBONO = codEstadoPrestacion,
                CODTIPOBONO = solicitudPrestacionBono.Bono.CodTipoPrestacion,
                CODSUBTIPOBONO = solicitudPrestacionBono.Bono.CodSubTipoPrestacion,
                CODTIPOTRAMITEBONO = solicitudPrestacionBono.Bono.CodTipoTramite,
                CODSOLICITANTE = solicitudPrestacionBono.Bono.CodSolicitante,
                SOLICITANTE = solicitudPrestacionBono.Bono.Solicitante,
                FECHASOLICITUD = DateTime.Now,
                FONDOPENSION = solicitudPrestacionBono.Bono.FondoPension,
                CODFONDOPENSION = solicitudPrestacionBono.Bono.CodFondoPension,
                CODEMPLEADO = solicitudPrestacionBono.Bono.CodEmpleado,
                EMPLEADO = solicitudPrestacionBono.Bono.Empleado,
                NUMEROCUENTA = solicitudPrestacionBono.Bono.NumeroCuenta,
                CODBANCO = solicitudPrestacionBono.Bono.codBanco,
                CODCUENTATIPO = solicitudPrestacionBono.Bono.CodCuentaTipo
            };

            // The calculation is copied field by field and marked with ESTADO "A".
            // ValorCuotaIxdedor is stored in VALORCUOTAFNPSM.
            CalculoPrestacionBono_MPE calculoBono = new CalculoPrestacionBono_MPE
            {
                CODCALCULOPRESTACIONBONO = solicitudPrestacionBono.CalculoBono.CodCalculoPrestacionBono,
                CODPRESTACION = solicitudPrestacionBono.Prestacion.CodPrestacion,
                PORCENTAJEPR = solicitudPrestacionBono.CalculoBono.PorcentajePR,
                VALORPR = solicitudPrestacionBono.CalculoBono.ValorPR,
                VALORFAC1 = solicitudPrestacionBono.CalculoBono.ValorFac1,
                VALORAR = solicitudPrestacionBono.CalculoBono.ValorAR,
                VALORFAC2 = solicitudPrestacionBono.CalculoBono.ValorFac2,
                VALORFAC3 = solicitudPrestacionBono.CalculoBono.ValorFac3,
                VALORCUOTAPARTE = solicitudPrestacionBono.CalculoBono.ValorCuotaParte,
                ESTADO = "A",
                FECHACORTE = solicitudPrestacionBono.CalculoBono.FechaCorte,
                VALORBONOFECHACORTE = solicitudPrestacionBono.CalculoBono.ValorBonoFechaCorte,
                VALORCUOTAFNPSM = solicitudPrestacionBono.CalculoBono.ValorCuotaIxdedor,
                FECHAREDENCION = solicitudPrestacionBono.CalculoBono.FechaRedencion,
                TASAINTERES = solicitudPrestacionBono.CalculoBono.TasaInteres,
                VALORFECHAREDENCION = solicitudPrestacionBono.CalculoBono.ValorFechaRedencion,
                FECHAPAGO = solicitudPrestacionBono.CalculoBono.FechaPago,
                IPCPUTILIZADO = solicitudPrestacionBono.CalculoBono.IpcpUtilizado,
                VALORAFECHAPAGO = solicitudPrestacionBono.CalculoBono.ValorAFechaPago,
                SALARIOBASE = solicitudPrestacionBono.CalculoBono.SalarioBase,
                FECHASALARIOBASE = solicitudPrestacionBono.CalculoBono.FechaSalarioBase,
                FECHACORTESALARIO = solicitudPrestacionBono.CalculoBono.FechaCorteSalario,
                FECHAREFERENCIA = solicitudPrestacionBono.CalculoBono.FechaReferencia
            };

            // The state set above from ObtenerEstadoBonoXEstado is replaced inside
            // TransaccionSiguientePaso by the state the transition table picks. That table reads
            // the stored bond state, not this model.
            TransaccionSiguientePaso(prestacionBono, calculoBono, solicitudPrestacionBono.Prestacion.CodProcesoPrestacion,
                EnumEstadoPaso.GuardarEnviar, true, false, usuarioDocumentos);
        }

        /// <summary>
        /// Throws when any document marked EsObligatorio "S" has no Ruta, listing the missing types
        /// joined by ", ". Example: mandatory types A and B without files give a message ending in
        /// "A, B". Optional documents never block.
        /// </summary>
        private void ValidarDocumentos(decimal codPrestacion)
        {
            var documentos = _bonoPensionalBD.CargarDocumentos(codPrestacion);
            var obligatoriosSinAdjunto = documentos
               .FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta))
               .Select(s => s.TipoDocumento)
               .ToArray();
            if (obligatoriosSinAdjunto.Count() > 0)
                throw new ApplicationException($"Documento(s) obligatorio(s) para esta novedad: {string.Join(", ", obligatoriosSinAdjunto)}");
        }

        /// <summary>
        /// Performs one workflow move. It looks up the benefit's current process record, gets the
        /// transition for its step and the action, and sets the new state on the caller's bond
        /// object. It then hands the bond, the calculation, the current record, the next record and
        /// the optional flags and users to the BD layer in one call. A repeated call whose next
        /// step and state equal the latest stored record returns early without writing.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionBono_MPE prestacionBono, CalculoPrestacionBono_MPE calculoBono, 
            decimal codProcesoPrestacionBono, EnumEstadoPaso estadoPaso, bool actualizarEstadoPrestacion = true,
            bool actualizarRadicadoYAsignacion = false, string usuarioDocumentos = null, string usuarioGALBEDEX = null, string usuarioSustanciacion = null, bool insertarNotificacion = false, decimal? codActo = null)
        {
            // The enum value is passed to the BD as its numeric code.
            var codEstadoPaso = (decimal)estadoPaso;
            var procesoPrestacion = _bonoPensionalBD.Seleccionar(codProcesoPrestacionBono);
            // The transition is chosen from the step of the current process record.
            // SeleccionarProcesoAccion either returns a transition or throws, so proceso is set
            // whenever execution continues.
            var proceso = SeleccionarProcesoAccion(prestacionBono.CODPRESTACION, procesoPrestacion.CODPROCESOPASOBONO, estadoPaso);

            ProcesoPrestacionBono_MPE procesoPrestacionPasoSiguiente = null;

            if (proceso != null)
            {
                // The caller's object is changed in place and before the duplicate check. Callers
                // that read CODESTADOPRESTACIONBONO afterwards therefore see the new state even
                // when nothing is written.
                prestacionBono.CODESTADOPRESTACIONBONO = proceso.CODESTADOPRESTACIONBONO;

                // The next record always starts in step state 1 and carries the bond's new state,
                // mirroring the first record CrearPrestacionBono writes.
                procesoPrestacionPasoSiguiente = new ProcesoPrestacionBono_MPE
                {
                    CODPRESTACION = prestacionBono.CODPRESTACION,
                    CODPROCESOPASOBONO = proceso.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACIONBONO = prestacionBono.CODESTADOPRESTACIONBONO
                };
                // The latest record is the one with the highest CODPROCESOPRESTACIONBONO. If it
                // already has the same step and state as the next record, the method returns, so
                // submitting twice does not add a second identical record.
                var procesosPrestacion = _bonoPensionalBD.SeleccionarProcesosPrestacion(prestacionBono.CODPRESTACION);
                var proceso1 = procesosPrestacion.OrderBy(x => x.CODPROCESOPRESTACIONBONO).LastOrDefault();
                if (proceso1.CODPROCESOPASOBONO == procesoPrestacionPasoSiguiente.CODPROCESOPASOBONO &&
                    proceso1.CODESTADOPRESTACIONBONO == procesoPrestacionPasoSiguiente.CODESTADOPRESTACIONBONO)
                {
                    return;
                }
            }

            // The current record code, codEstadoPaso, the next record and every flag and user are
            // passed together; how each is applied is decided inside
            // BonoPensionalBD.TransaccionSiguientePaso.
            _bonoPensionalBD.TransaccionSiguientePaso(prestacionBono, calculoBono, codProcesoPrestacionBono, codEstadoPaso, procesoPrestacionPasoSiguiente,
                actualizarEstadoPrestacion, actualizarRadicadoYAsignacion, usuarioDocumentos, usuarioGALBEDEX,  usuarioSustanciacion,insertarNotificacion, codActo);
        }

        /// <summary>
        /// Transition table. It chooses the next step and bond state from the current step number,
        /// the action, and for some cases the bond state read fresh from storage. Each matched case
        /// returns a new ProcesoAccionBono_M. Any other combination, including a step 1 submission
        /// from an unlisted state, falls through to the exception at the end.
        /// </summary>
        public ProcesoAccionBono_M SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPasoBono, EnumEstadoPaso estadoPaso)
        {
            var prestacion = _bonoPensionalBD.SeleccionarBono(codPrestacion);

            // At step 1, a submission from state 1 or DocumentosInvalidos goes to step 2 in
            // ValidarDocumentos. A submission from state 5 goes straight to step 3 in
            // Sustanciacion.
            if (codProcesoPasoBono == 1 && estadoPaso == EnumEstadoPaso.GuardarEnviar)
            {
                if (prestacion.CODESTADOPRESTACIONBONO == 1 ||
                    prestacion.CODESTADOPRESTACIONBONO == EstadosPrestacionBono.DocumentosInvalidos)
                    return new ProcesoAccionBono_M
                    {
                        CODPROCESOPASOSIGUIENTE = 2,
                        CODESTADOPRESTACIONBONO = EstadosPrestacionBono.ValidarDocumentos
                    };
                else if (prestacion.CODESTADOPRESTACIONBONO == 5)
                    return new ProcesoAccionBono_M
                    {
                        CODPROCESOPASOSIGUIENTE = 3,
                        CODESTADOPRESTACIONBONO = EstadosPrestacionBono.Sustanciacion
                    };
            }
            else if (codProcesoPasoBono == 2 && estadoPaso == EnumEstadoPaso.GuardarEnviar)
            {
                // Submitting from step 2 always moves to step 3 in Sustanciacion, whatever the
                // bond state.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 3,
                    CODESTADOPRESTACIONBONO = EstadosPrestacionBono.Sustanciacion
                };
            }
            else if (codProcesoPasoBono == 2 && estadoPaso == EnumEstadoPaso.ValidarDocumentosRechazar)
            {
                // Rejection at step 2 sends the request back to step 1 with DocumentosInvalidos.
                // ActualizarSolicitud watches for that state to send the return notice.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 1,
                    CODESTADOPRESTACIONBONO = EstadosPrestacionBono.DocumentosInvalidos
                };
            }
            else if (codProcesoPasoBono == 3 && estadoPaso == EnumEstadoPaso.GuardarEnviar)
            {
                // At step 3, a submission from state 98, which step 3's own GuardarDevolver sets,
                // jumps to step 5 with state 15. Any other state goes to step 4 in Galbedex.
                if (prestacion.CODESTADOPRESTACIONBONO == 98)
                {
                    return new ProcesoAccionBono_M
                    {
                        CODPROCESOPASOSIGUIENTE = 5,
                        CODESTADOPRESTACIONBONO = 15
                    };
                }

                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 4,
                    CODESTADOPRESTACIONBONO = EstadosPrestacionBono.Galbedex
                };
            }
            else if (codProcesoPasoBono == 3 && estadoPaso == EnumEstadoPaso.ValidarDocumentosRechazar)
            {
                // Rejection at step 3 returns to step 1 with state 5. A later submission from step
                // 1 in state 5 goes back to step 3, skipping step 2.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 1,
                    CODESTADOPRESTACIONBONO = 5
                };
            }
            else if (codProcesoPasoBono == 3 && estadoPaso == EnumEstadoPaso.GuardarDevolver)
            {
                // Returning at step 3 keeps the request on step 3 and sets state 98, which changes
                // where the next submission from step 3 leads.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 3,
                    CODESTADOPRESTACIONBONO = 98
                };
            }
            else if (codProcesoPasoBono == 4 && estadoPaso == EnumEstadoPaso.GuardarEnviar)
            {
                // At step 4, states 9, 22, 17 and 98 send a submission on to step 5 with state 15.
                // State 12 stays on step 4 in Galbedex, and any other state stays on step 4 with
                // state 9. So a first submission from Galbedex sets 9 and the next one advances to
                // step 5.
                if (prestacion.CODESTADOPRESTACIONBONO == 9)
                {
                    return new ProcesoAccionBono_M
                    {
                        CODPROCESOPASOSIGUIENTE = 5,
                        CODESTADOPRESTACIONBONO = 15
                    };
                }
                if (prestacion.CODESTADOPRESTACIONBONO == 22 || prestacion.CODESTADOPRESTACIONBONO == 17)
                {
                    return new ProcesoAccionBono_M
                    {
                        CODPROCESOPASOSIGUIENTE = 5,
                        CODESTADOPRESTACIONBONO = 15
                    };
                }
                if (prestacion.CODESTADOPRESTACIONBONO == 12)
                {
                    return new ProcesoAccionBono_M
                    {
                        CODPROCESOPASOSIGUIENTE = 4,
                        CODESTADOPRESTACIONBONO = EstadosPrestacionBono.Galbedex
                    };
                }
                if (prestacion.CODESTADOPRESTACIONBONO == 98)
                {
                    return new ProcesoAccionBono_M
                    {
                        CODPROCESOPASOSIGUIENTE = 5,
                        CODESTADOPRESTACIONBONO = 15
                    };
                }

                // Fallback for step 4: stay on step 4 with state 9. This is the path a submission
                // from Galbedex takes.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 4,
                    CODESTADOPRESTACIONBONO = 9
                };
            }
            else if (codProcesoPasoBono == 4 && estadoPaso == EnumEstadoPaso.ValidarDocumentosRechazar)
            {
                // Rejection at step 4 returns to step 1 with state 5, so the resubmission skips
                // step 2 as after a step 3 rejection.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 1,
                    CODESTADOPRESTACIONBONO = 5
                };
            }
            else if (codProcesoPasoBono == 4 && estadoPaso == EnumEstadoPaso.GuardarDevolver)
            {
                // Returning at step 4 keeps step 4 and sets state 98, which the next submission
                // turns into step 5 with state 15.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 4,
                    CODESTADOPRESTACIONBONO = 98
                };
            }
            else if (codProcesoPasoBono == 5 && estadoPaso == EnumEstadoPaso.GuardarEnviar)
            {
                // At step 5, a submission from state 11 stays on step 5 with state 15. Any other
                // state advances to step 6 with state 16.
                if (prestacion.CODESTADOPRESTACIONBONO == 11)
                {
                    return new ProcesoAccionBono_M
                    {
                        CODPROCESOPASOSIGUIENTE = 5,
                        CODESTADOPRESTACIONBONO = 15
                    };
                }

                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 6,
                    CODESTADOPRESTACIONBONO = 16
                };
            }
            else if (codProcesoPasoBono == 5 && estadoPaso == EnumEstadoPaso.ValidarDocumentosRechazar)
            {
                // Rejection at step 5 goes back to step 4 with state 17, which the next step 4
                // submission turns into step 5 with state 15.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 4,
                    CODESTADOPRESTACIONBONO = 17
                };
            }
            else if (codProcesoPasoBono == 6 && estadoPaso == EnumEstadoPaso.GuardarEnviar)
            {
                // Submitting from step 6 moves to step 10 with state 23.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 10,
                    CODESTADOPRESTACIONBONO = 23
                };
            }
            else if (codProcesoPasoBono == 6 && estadoPaso == EnumEstadoPaso.ValidarDocumentosRechazar)
            {
                // Rejection at step 6 returns to step 3 with state 17. Step 3 submission ignores
                // state 17 and goes to step 4 in Galbedex.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 3,
                    CODESTADOPRESTACIONBONO = 17
                };
            }
            else if (codProcesoPasoBono == 8 && estadoPaso == EnumEstadoPaso.GuardarEnviar)
            {
                // Step 8 has only a submit transition, to step 9 with state 20.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 9,
                    CODESTADOPRESTACIONBONO = 20
                };
            }
            else if (codProcesoPasoBono == 9 && estadoPaso == EnumEstadoPaso.GalbedexProcesoErrada)
            {
                // Step 9 reacts only to GalbedexProcesoErrada, moving to step 99 with state 21.
                return new ProcesoAccionBono_M
                {
                    CODPROCESOPASOSIGUIENTE = 99,
                    CODESTADOPRESTACIONBONO = 21
                };
            }
            // The message shows the step both as its EnumProcesoPasoBono name and as its number,
            // and the action both by name and by numeric code.
            throw new ApplicationException(string.Format(@"El escenario de la prestación {0} para el paso {1} ({2}) y el estado de paso {3} ({4}) no esta contemplado en el flujo de la prestación", codPrestacion, (EnumProcesoPasoBono)codProcesoPasoBono, codProcesoPasoBono, estadoPaso, (decimal)estadoPaso));
        }

        /// <summary>
        /// Decides whether the caller is a coordinator by calling the permission check for
        /// "CoordinarBonosHW". Any exception from it, not only a denial, counts as "not a
        /// coordinator", and the BD filter then receives false.
        /// </summary>
        public void CargarFiltro(BonoPensionalFiltroViewModel filtro)
        {
            bool coordinador;

            try
            {
                Motor.Seguridad.Permiso("CoordinarBonosHW", "S");
                coordinador = true;
            }
            catch
            {
                coordinador = false;
            }


            filtro.FiltroLista = _bonoPensionalBD.CargarFiltro(filtro, coordinador);
        }

        /// <summary>
        /// Adjuntar is allowed when the state code, converted to int, equals a value of
        /// EnumEstadosPuedeAdjuntar. The allowed states are whatever that enum defines, read
        /// through reflection on each call.
        /// </summary>
        public bool PuedeAdjuntarDocumentos(decimal codEstadoPrestacion)
        {
            List<int> estadosAttachListMap = Enum.GetValues(typeof(EnumEstadosPuedeAdjuntar))
                .Cast<EnumEstadosPuedeAdjuntar>()
                .Select(d => (int)d)
                .ToList();
            bool adjuntar = estadosAttachListMap.Contains(Convert.ToInt32(codEstadoPrestacion));
            return adjuntar;
        }

        /// <summary>
        /// Same test against EnumEstadosPuedeDesistir. CargarProcesoBono uses it to set
        /// PuedeDesistir, and Desistir repeats the check before writing.
        /// </summary>
        public bool PuedeDesistirPrestacion(decimal codEstadoPrestacion)
        {
            List<int> estadosDesistirListMap = Enum.GetValues(typeof(EnumEstadosPuedeDesistir))
                .Cast<EnumEstadosPuedeDesistir>()
                .Select(d => (int)d)
                .ToList();
            bool desistir = estadosDesistirListMap.Contains(Convert.ToInt32(codEstadoPrestacion));
            return desistir;
        }

        /// <summary>
        /// Same test against EnumEstadosPuedeGestionar. Convert.ToInt32 rounds a fractional code to
        /// the nearest even integer, for example 2.5 becomes 2, while whole codes compare directly.
        /// </summary>
        public bool PuedeGestionarPrestacion(decimal codEstadoPrestacion)
        {
            List<int> estadosGestionListMap = Enum.GetValues(typeof(EnumEstadosPuedeGestionar))
                .Cast<EnumEstadosPuedeGestionar>()
                .Select(d => (int)d)
                .ToList();
            bool desistir = estadosGestionListMap.Contains(Convert.ToInt32(codEstadoPrestacion));
            return desistir;
        }

        /// <summary>
        /// Loads the assignment list for coordinators, after the "CoordinarBono" permission check.
        /// With no state chosen in the filter, the BD receives ValidarDocumentos and Sustanciacion.
        /// With a state chosen, it receives an empty list alongside the filter.
        /// </summary>
        public void CargarFiltroReparto(BonoPensionalFiltroViewModel filtro)
        {
            var lstEstados = new List<decimal>();
            PrestacionPrc.ValidarPermiso(Motor,"CoordinarBono", "S");
            decimal estadosValDoc = EstadosPrestacionBono.ValidarDocumentos;
            decimal estadosSustancia = EstadosPrestacionBono.Sustanciacion;

            if (filtro.CodEstadoSolicitud == null)
            {
                lstEstados.Add(estadosValDoc);
                lstEstados.Add(estadosSustancia);
            }
            filtro.FiltroLista = _bonoPensionalBD.CargarFiltroReparto(filtro, lstEstados);
            // For rows in ValidarDocumentos, UsuarioAsignado is replaced by
            // UsuarioValidacionDocumentos. The Select is lazy, so ToList is what runs it. The
            // built list is dropped, and the change lives only on the items themselves.
            filtro.FiltroLista
                .Where(x => estadosValDoc == x.CodEstadoPrestacion)
                .Select(x => { x.UsuarioAsignado = x.UsuarioValidacionDocumentos; return x; })
                .ToList();
        }

        /// <summary>
        /// Assigns each listed benefit to usuarioAsig, recording Motor.Certificado.Usuario as the
        /// one who assigned it. Type 1 is used for bonds in ValidarDocumentos and type 2 for every
        /// other state. An existing assignment of that type is updated and a missing one is
        /// inserted, so repeating the call does not duplicate rows.
        /// </summary>
        public void AsignarMasivo(List<decimal> prestaciones, string usuarioAsig)
        {
            decimal codEstadoValidacionDocumentos = EstadosPrestacionBono.ValidarDocumentos;
            foreach (var codPrestacion in prestaciones)
            {
                var solicitud = SeleccionarBono(codPrestacion);
                decimal tipoAsignacion;
                if (codEstadoValidacionDocumentos == solicitud.CODESTADOPRESTACIONBONO)
                    tipoAsignacion = 1;
                else
                    tipoAsignacion = 2;

                var asignacionExiste = _bonoPensionalBD.SeleccionarAsignacionDetalle(codPrestacion, tipoAsignacion);

                if (asignacionExiste == null)
                {
                    _bonoPensionalBD.InsertarBonoAsignacionDte(codPrestacion, tipoAsignacion, usuarioAsig, Motor.Certificado.Usuario);
                }
                else
                {
                    _bonoPensionalBD.ActualizarBonoAsignacionDte(codPrestacion, tipoAsignacion, usuarioAsig, Motor.Certificado.Usuario);
                }
            }
        }

        /// <summary>
        /// Moves a request from validation or substantiation by action code. Web callers
        /// (HumanoWeb) must hold "SustanciarBono" when the bond is in Sustanciacion, or
        /// "ValidarBonoDoc" when it is in ValidarDocumentos. Other app ids skip both checks. When
        /// the move ends in DocumentosInvalidos through a rejection, a notice is sent to the
        /// requester.
        /// </summary>
        public void ActualizarSolicitud(decimal codPrestacion, decimal codEstadoPaso, decimal humanoAppId = 0)
        {
            bool insertarNotificacion = false;
            PrestacionBono_MPE prestacionBono1;
            prestacionBono1 = _bonoPensionalBD.SeleccionarBono(codPrestacion);
            decimal codProcesoPrestacionBono = _bonoPensionalBD.ObtenerActualCodProcesoPrestacion(prestacionBono1.CODPRESTACION);

            if (humanoAppId == (decimal)HumanoAppEnum.HumanoWeb.Id && prestacionBono1.CODESTADOPRESTACIONBONO == EstadosPrestacionBono.Sustanciacion)
                PrestacionEconomicaPrc.ValidarPermiso(Motor, "SustanciarBono", "S");
            if (humanoAppId == (decimal)HumanoAppEnum.HumanoWeb.Id && prestacionBono1.CODESTADOPRESTACIONBONO == EstadosPrestacionBono.ValidarDocumentos)
                PrestacionEconomicaPrc.ValidarPermiso(Motor, "ValidarBonoDoc", "S");

            // A substantiation user is picked whenever the bond is in ValidarDocumentos, before
            // the action is known. If no such user exists, the call fails even for a rejection.
            var usuarioSustanciacion = string.Empty;
            if (EstadosPrestacionBono.ValidarDocumentos == prestacionBono1.CODESTADOPRESTACIONBONO)
                usuarioSustanciacion = ObtenerUsuarioSustanciacion(codPrestacion);
            // The numeric action code is matched against EnumEstadoPaso. An unmatched code yields
            // the enum's zero value, which the transition table then resolves or rejects.
            EnumEstadoPaso enumEstadoPaso = Enum.GetValues(typeof(EnumEstadoPaso)).Cast<EnumEstadoPaso>().Select(d => d).Where(d => (decimal)d == codEstadoPaso).FirstOrDefault();
            // Only approving document validation sets the assignee, the filing date and the filing
            // number (see ObtenerNumeroRadicado) on the bond, and raises the local flag.
            if ((decimal)EnumEstadoPaso.GuardarEnviar == codEstadoPaso && EstadosPrestacionBono.ValidarDocumentos == prestacionBono1.CODESTADOPRESTACIONBONO)
            {
                prestacionBono1.USUARIOASIGNADO = usuarioSustanciacion;
                prestacionBono1.FECHARADICADO = DateTime.Now;
                prestacionBono1.NUMERORADICADO = ObtenerNumeroRadicado(codPrestacion);
                insertarNotificacion = true;
            }
            // The local flag is passed as actualizarRadicadoYAsignacion, so the filing and
            // assignment fields go to the BD with that flag true only after an approved
            // validation. The insertarNotificacion parameter keeps its default false.
            TransaccionSiguientePaso(prestacionBono: prestacionBono1, calculoBono: null, codProcesoPrestacionBono: codProcesoPrestacionBono, estadoPaso: enumEstadoPaso, actualizarRadicadoYAsignacion: insertarNotificacion, usuarioSustanciacion: usuarioSustanciacion);

            // prestacionBono1 already holds the new state set inside TransaccionSiguientePaso, so
            // this test sees the state after the move. Only a step 2 rejection produces
            // DocumentosInvalidos there.
            if (EstadosPrestacionBono.DocumentosInvalidos == prestacionBono1.CODESTADOPRESTACIONBONO && (decimal)EnumEstadoPaso.ValidarDocumentosRechazar == codEstadoPaso)
            {
                var nombreEmpleado = prestacionBono1.CODEMPLEADO.ToString() + " - " + prestacionBono1.EMPLEADO;
                var bonoTrasladoGeneralPrc = new BonoTrasladoGeneralPrc(Motor);
                bonoTrasladoGeneralPrc.EnviarCorrero(prestacionBono1.CODSOLICITANTE, "PREBONSOLDEV", nombreEmpleado, prestacionBono1.SOLICITANTE);
            }
        }

        /// <summary>
        /// Moves a request from liquidation by action code. Web callers (HumanoWeb) need
        /// "SustanciarBono" whatever the state. A GALBEDEX user is picked only when the bond is in
        /// Galbedex and is passed on to the BD call.
        /// </summary>
        public void GestionarLiquidacion(decimal codPrestacion, decimal codEstadoPaso, decimal humanoAppId = 0)
        {
            var prestacionBono = _bonoPensionalBD.SeleccionarBono(codPrestacion);
            decimal codProcesoPrestacionBono = _bonoPensionalBD.ObtenerActualCodProcesoPrestacion(prestacionBono.CODPRESTACION);
            if (humanoAppId == (decimal)HumanoAppEnum.HumanoWeb.Id)
                PrestacionEconomicaPrc.ValidarPermiso(Motor, "SustanciarBono", "S");
            var usuarioGALBEDEX = string.Empty;
            if (EstadosPrestacionBono.Galbedex == prestacionBono.CODESTADOPRESTACIONBONO)
                usuarioGALBEDEX = ObtenerUsuarioGALBEDEX(codPrestacion);
            EnumEstadoPaso enumEstadoPaso = Enum.GetValues(typeof(EnumEstadoPaso)).Cast<EnumEstadoPaso>().Select(d => d).Where(d => (decimal)d == codEstadoPaso).FirstOrDefault();
            TransaccionSiguientePaso(prestacionBono: prestacionBono, calculoBono: null, codProcesoPrestacionBono: codProcesoPrestacionBono, estadoPaso: enumEstadoPaso, usuarioGALBEDEX: usuarioGALBEDEX);
        }

        /// <summary>
        /// Picks the substantiation user from those bound to ReferenciaOrigen.SustanciarBono, with
        /// "U", Sustanciacion as the workload state and assignment type 2, matching AsignarMasivo's
        /// type for states other than ValidarDocumentos. Throws when no user is returned.
        /// </summary>
        public string ObtenerUsuarioSustanciacion(decimal codPrestacion)
        {
            PrestacionBono_MPE modelo = _bonoPensionalBD.SeleccionarBono(codPrestacion);
            string objeto = ReferenciaOrigen.SustanciarBono;
            string estadoAsignadoAutomatica = "U";
            List<decimal> estadosPrestacion = new List<decimal> { EstadosPrestacionBono.Sustanciacion };
            string usuarioAsignar = _bonoPensionalBD.ObtenerUsuarioAsignar(objeto, estadoAsignadoAutomatica, estadosPrestacion, 2);
            if (string.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + objeto + ".");
            return usuarioAsignar;
        }

        /// <summary>
        /// Picks the liquidation user through a separate BD query for
        /// ReferenciaOrigen.LiquidarBono, with Galbedex as the workload state and assignment type
        /// 3, and no automatic-assignment state. Throws when none is returned.
        /// </summary>
        public string ObtenerUsuarioGALBEDEX(decimal codPrestacion)
        {
            PrestacionBono_MPE modelo = _bonoPensionalBD.SeleccionarBono(codPrestacion);
            string objeto = ReferenciaOrigen.LiquidarBono;
            List<decimal> estadosPrestacion = new List<decimal> { EstadosPrestacionBono.Galbedex };
            string usuarioAsignar = _bonoPensionalBD.ObtenerUsuarioAsignarGALBEDEX(objeto, estadosPrestacion, 3);
            if (string.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + objeto + ".");
            return usuarioAsignar;
        }

        public List<ValidarSolicitudBono_M> SeleccionarBonoXEstado(decimal estadoTiempo)
        {
            return _bonoPensionalBD.SeleccionarBonoXEstado(estadoTiempo);
        }

        /// <summary>
        /// The filing number is the company SIGLA, today's date as yyyyMMdd, "BN" and the benefit
        /// code. Example: SIGLA "ABC" and benefit 123 give "ABC", eight date digits, then "BN123".
        /// Two filings of the same benefit on one day get the same number.
        /// </summary>
        private string ObtenerNumeroRadicado(decimal codPrestacion)
        {
            var prestacionBono = SeleccionarBono(codPrestacion);
            var SiglaEmpresa = _bonoTransladoGeneralBD.SeleccionarEntidad(Motor.Certificado.CodEmpresa);
            string numroRadicado = $"{SiglaEmpresa.SIGLA.ToString()}{DateTime.Now:yyyyMMdd}{"BN"}{prestacionBono.CODPRESTACION}";
            return numroRadicado;
        }

        public DatosEmpleadoInfo CargarDatosEmpleadoInfoTiemposServicio(decimal numVinculacion)
        {
            return _bonoPensionalBD.CargarDatosEmpleadoInfoTiemposServicio(numVinculacion);
        }

        /// <summary>
        /// Builds the service-time view for a benefit. It checks for a linked certificate, then
        /// loads the employee header and administrative situations and novedades, both cut at the
        /// entity's entry-into-force date. It also loads the private-fund history and the day
        /// totals from BonoTrasladoGeneralPrc. PuedeRecargarTiempos is always true.
        /// </summary>
        public TiemposDeServicioViewModel ObtenerModeloTiemposDeServicio(decimal codPrestacion)
        {
            var bonoTrasladoGeneralPrc = new BonoTrasladoGeneralPrc(Motor);

            TiemposDeServicioViewModel tiemposDeServicioViewModel = new TiemposDeServicioViewModel();
            tiemposDeServicioViewModel.CodPrestacion = codPrestacion;

            var solicitudBono = _bonoPensionalBD.CargarSolicitudBono(codPrestacion);
            var bono = solicitudBono.Bono;
            var prestacionInfo = solicitudBono.PrestacionInfo;

            // A missing or zero certificate code stops the view before any other data is loaded.
            ValidarCertificacion(bono.CodCertificado);

            tiemposDeServicioViewModel.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo.NumVinculacion.Value);
            tiemposDeServicioViewModel.DatosEmpleadoInfo.FechaNacimiento = prestacionInfo.FechaNacimiento;
            tiemposDeServicioViewModel.DatosEmpleadoInfo.TipoPrestacion = bono.TipoPrestacion;
            tiemposDeServicioViewModel.DatosEmpleadoInfo.TipoTramite = bono.TipoTramite;

            // Rows flagged ESNOVEDADVINCULACION "S" go to SituacionesAdministrativas and rows
            // flagged "N" go to Novedades. Both read the same employee history, and both use
            // FechaEntradaVigenciaEntidad as the end date for open rows.
            tiemposDeServicioViewModel.SituacionesAdministrativas = CargarSituacionesAdministrativasViewModel(bono.CodEmpleado, bono.FechaEntradaVigenciaEntidad);


            tiemposDeServicioViewModel.Novedades = CargarHistoriaLaboralConsolidadaViewModel(bono.CodEmpleado, bono.FechaEntradaVigenciaEntidad);

            tiemposDeServicioViewModel.EntidadesPrivadas = CargarEntidadesPrivadasViewModel(bono.CodPrestacion);

            // Index 0 of the result holds service days and index 1 absence days. Each count
            // becomes weeks by truncating to int, dividing by 7 and rounding to two decimals, so
            // 365 days give 52.14 weeks.
            var totalDias = bonoTrasladoGeneralPrc.CalcularDiasTotalesCotizados(bono.CodEmpleado);

            tiemposDeServicioViewModel.TiempoServicioDiasSE = totalDias[0];
            tiemposDeServicioViewModel.TiempoAusenciaDiasSE = totalDias[1];
            tiemposDeServicioViewModel.TiempoServicioSemanasSE = Math.Round((int)tiemposDeServicioViewModel.TiempoServicioDiasSE / 7m, 2);
            tiemposDeServicioViewModel.TiempoAusenciaSemanasSE = Math.Round((int)tiemposDeServicioViewModel.TiempoAusenciaDiasSE / 7m, 2);

            // Both totals take index 0 only, so absence days are not added into TiempoTotalDiasSE
            // or TiempoServicioTotalDias.
            tiemposDeServicioViewModel.TiempoTotalDiasSE = totalDias[0];
            tiemposDeServicioViewModel.TiempoTotalSemanasSE = Math.Round((int)tiemposDeServicioViewModel.TiempoTotalDiasSE / 7m, 2);

            tiemposDeServicioViewModel.TiempoServicioTotalDias = totalDias[0];
            tiemposDeServicioViewModel.TiempoServicioTotalSemanas = Math.Round((int)tiemposDeServicioViewModel.TiempoServicioTotalDias / 7m, 2);

            tiemposDeServicioViewModel.PuedeRecargarTiempos = true;

            return tiemposDeServicioViewModel;
        }

        /// <summary>
        /// Rejects a null or zero certificate code with a message asking for a certification, then
        /// loads the certificate through CertificacionPrc.Seleccionar.
        /// </summary>
        private void ValidarCertificacion(decimal? codCertificacion)
        {
            if(codCertificacion == null || codCertificacion == 0)
            {
                throw new ApplicationException("La prestacion no tiene una certificacion vinculada, por favor solicitar una certificacion antes de continuar");
            }

            using(var certificacionPrc = new CertificacionPrc(Motor))
            {
                var certificado = certificacionPrc.Seleccionar(codCertificacion.Value);
            }
        }

        /// <summary>
        /// Turns the employee's vinculación rows (ESNOVEDADVINCULACION "S") into view rows ordered
        /// by FECHAINI, with entity and state names resolved from lookup lists. An empty history
        /// skips the lookups and returns an empty list.
        /// </summary>
        private List<HistoriaLabConsolidadaViewModel> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                var situacionesAdministrativas = historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codSolicitante);

                var situacionesAdministrativasViewModel = new List<HistoriaLabConsolidadaViewModel>();

                if (situacionesAdministrativas.Count > 0)
                {
                    using (var procesoCertificacion = new ProcesoCertificacionPrc(Motor))
                    {
                        var entidades = procesoCertificacion.CargarEntidades();
                        var estados = historiaLabConsolidadaPrc.SeleccionarEstadoLista();

                        // A row without FECHAFIN runs to fechaCorte for both Hasta and the day
                        // count. Semanas is days divided by 7 rounded to two decimals, so 30 days
                        // give 4.29. Unknown entity or state codes leave the name null.
                        // FechaAfiliacion queries the BD once per row.
                        situacionesAdministrativasViewModel = situacionesAdministrativas.Where(x => x.ESNOVEDADVINCULACION == "S")
                        .OrderBy(x=>x.FECHAINI).Select(x => new HistoriaLabConsolidadaViewModel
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
                            Dias = Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                            Semanas = Math.Round(Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte) / 7m, 2),
                            DiasAusencia = x.DIASAUSENCIAS ?? 0,
                            FechaAfiliacion = FechaAfiliacionFondo(x.CODENTIDAD,x.CODEMPLEADO,x.NUMVINCULACION)
                        }).ToList();
                    }
                }

                return situacionesAdministrativasViewModel;
            }
        }

        /// <summary>
        /// Reads the fund-affiliation date for one entity, employee and link; null when the BD has
        /// none.
        /// </summary>
        private DateTime? FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado,decimal numVinculacion)
        {
            return _bonoPensionalBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        }
        /// <summary>
        /// Same shaping as the administrative situations, but for rows flagged "N". These rows
        /// carry no weeks, affiliation date or possession number.
        /// </summary>
        private List<HistoriaLabConsolidadaViewModel> CargarHistoriaLaboralConsolidadaViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                var situacionesAdministrativas = historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codSolicitante);

                var situacionesAdministrativasViewModel = new List<HistoriaLabConsolidadaViewModel>();

                if (situacionesAdministrativas.Count > 0)
                {
                    using (var procesoCertificacion = new ProcesoCertificacionPrc(Motor))
                    {
                        var entidades = procesoCertificacion.CargarEntidades();
                        var estados = historiaLabConsolidadaPrc.SeleccionarEstadoLista();

                        situacionesAdministrativasViewModel = situacionesAdministrativas.Where(x => x.ESNOVEDADVINCULACION == "N")
                        .OrderBy(x => x.FECHAINI).Select(x => new HistoriaLabConsolidadaViewModel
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
                            Dias = Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                            DiasAusencia = x.DIASAUSENCIAS ?? 0,
                        }).ToList();
                    }
                }

                return situacionesAdministrativasViewModel;
            }
        }

        /// <summary>
        /// The totals are summed from the private-fund rows themselves. An empty history gives 0
        /// days and 0 weeks, and 100 days give 14.29 weeks.
        /// </summary>
        private EntidadesPrivadasViewModel CargarEntidadesPrivadasViewModel(decimal codPrestacion)
        {
            var entidadesPrivadas = new EntidadesPrivadasViewModel();
            entidadesPrivadas.Entidades = CargarHistoriaFondosPrivados(codPrestacion);
            entidadesPrivadas.DiasCotizadas = entidadesPrivadas.Entidades.Sum(x => x.Dias);
            entidadesPrivadas.SemanasCotizadas = Math.Round((int)entidadesPrivadas.Entidades.Sum(x => x.Dias) / 7m, 2);
            return entidadesPrivadas;
        }

        /// <summary>
        /// fechaDesde defaults to null and is passed to the BD unchanged.
        /// </summary>
        public List<HistoriaFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return _bonoPensionalBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
        }

        /// <summary>
        /// Loads the stored liquidation and attaches the base-salary rows from
        /// ObtenerBasicoPromedio. FechaCorteSalario is read with .Value, so the calculation must
        /// have a salary cut-off date, and the call throws when ObtenerBasicoPromedio finds no rows
        /// in its window.
        /// </summary>
        public LiquidacionBono_M CargarLiquidacionBono(decimal codPrestacion)
        {
            var liquidacionBono = _bonoPensionalBD.CargarLiquidacionBono(codPrestacion);

            var basicoPromedio = ObtenerBasicoPromedio(liquidacionBono.Bono.CodEmpleado, liquidacionBono.CalculoBono.FechaCorteSalario.Value);

            liquidacionBono.LiqVinculacionDetLista = basicoPromedio.Item2?.ToList();

            return liquidacionBono;
        }

        public List<EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(decimal codEmpleado)
        {
            return _bonoPensionalBD.SeleccionarHistoriaLaboral(codEmpleado);
        }

        /// <summary>
        /// Returns the BASICO of the in-window row with the latest FECHAINI, together with those
        /// rows, whose open ends are set to fechaCorte. Only non-vinculación rows
        /// (ESNOVEDADVINCULACION "N") that overlap the 24-month window count. The decimal is that
        /// single BASICO, not an average of the rows.
        /// </summary>
        public Tuple<decimal, IEnumerable<LiqVinculacionPreDet>> ObtenerBasicoPromedio(decimal codEmpleado, DateTime fechaCorte)
        {
            decimal basicoPromedio = 0;
            IEnumerable<LiqVinculacionPreDet> liqVinculacionPreDet;
            var historiaLaboral = SeleccionarHistoriaLaboral(codEmpleado);
            var mesesIni = 24;
            // The window ends at fechaCorte when any history row is still open. Otherwise it ends
            // at the latest FECHAFIN, falling back to fechaCorte.
            var fechaFin = historiaLaboral.Any(x => x.FECHAFIN == null) ? fechaCorte : historiaLaboral.Max(x => x.FECHAFIN) ?? fechaCorte;
            // The window starts 24 months before its end plus one day, so both end dates are
            // inclusive and it spans exactly 24 months.
            var fechaIni = fechaFin.AddMonths(Convert.ToInt32(mesesIni * -1)).AddDays(1);

            // A row overlaps when it starts on or before the window end and ends on or after the
            // window start, or is still open. With no overlapping row the method throws, showing
            // both window dates.
            if (historiaLaboral == null || !historiaLaboral.Any(x => x.ESNOVEDADVINCULACION == "N"
                    && x.FECHAINI <= fechaFin
                    && (x.FECHAFIN >= fechaIni || x.FECHAFIN == null)))
                throw new ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " + fechaIni.ToShortDateString() + " al " + fechaFin.ToShortDateString());

            historiaLaboral = historiaLaboral.Where(x => x.ESNOVEDADVINCULACION == "N"
                    && x.FECHAINI <= fechaFin
                    && (x.FECHAFIN >= fechaIni || x.FECHAFIN == null)).OrderBy(x => x.FECHAINI).ToList();

            var vinculacionDetLista = historiaLaboral.Select(x => new LiqVinculacionPreDet
            {
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN ?? fechaCorte,
                BASICO = x.BASICO,
                BASICOENCARGO = x.BASICOENCARGO
            }).ToList();

            // The list is non-empty here because of the earlier check, so the latest row by
            // FECHAINI always exists.
            var basicoEmpleado = vinculacionDetLista.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;
            basicoPromedio = basicoEmpleado;

            liqVinculacionPreDet = vinculacionDetLista;

            return new Tuple<decimal, IEnumerable<LiqVinculacionPreDet>>(basicoPromedio, liqVinculacionPreDet);
        }


        /// <summary>
        /// Requires "SustanciarBono" before the stored calculation is changed, so a denied caller
        /// writes nothing.
        /// </summary>
        public void ModificarLiquidacionBono(CalculoPrestacionBono_MPE calculoBono)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor,"SustanciarBono", "S");
            _bonoPensionalBD.ModificarCalculoBono(calculoBono);
        }

        /// <summary>
        /// The schedule object is only checked for null, and the BD query is keyed by
        /// codCronograma, whose text also appears in the error.
        /// </summary>
        public List<BonoPago> CargarParaPagoListaBono(Cronograma_MFM cronograma,string codCronograma)
        {
            if (cronograma == null)
                throw new ApplicationException($"No se encontró un cronograma con identificador {codCronograma}");
            return _bonoPensionalBD.CargarParaPagoListaBono(codCronograma);
        }

        public PagoBonoItem SeleccionarPagoBono(decimal codPrestacion, bool cargarBancoLista)
        {
            return _bonoPensionalBD.SeleccionarPagoBono(codPrestacion, cargarBancoLista);
        }

        public void ReportarPagoBono(decimal codPrestacion)
        {
            _bonoPensionalBD.ReportarPagoBono(codPrestacion);
        }

        public void ReversarPagoBono(decimal codPrestacion, string codCronograma)
        {
            _bonoPensionalBD.ReversarPagoBono(codPrestacion, codCronograma);
        }

        /// <summary>
        /// Builds the withdrawal screen from three configured messages. In the top message,
        /// {TIPOPRESTACION} becomes "BONO", {NUMERORADICADO} becomes the filing number or the
        /// benefit code when there is none, and {CODPRESTACIONECONOMICA} becomes the benefit code.
        /// </summary>
        public DesistimientoBono_M CargarDesistir(decimal codPrestacion)
        {
            DesistimientoBono_M modelo = new DesistimientoBono_M();
            modelo.CodPrestacion = codPrestacion;
            modelo.MensajeBotton = Motor.LeerEscalar($@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("BONDESMBOT")}", "Configurar mensaje").ToString();
            modelo.MensajeConfirmar = Motor.LeerEscalar($@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("BONDESMCON")}", "Configurar mensaje").ToString();
            var mensajeTop = Motor.LeerEscalar($@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("BONDESMTOP")}", "Configurar mensaje").ToString();
            var SolicitudDesistimiento = _bonoPensionalBD.SeleccionarBono(codPrestacion);
            modelo.MensajeTop = mensajeTop
                .Replace("{TIPOPRESTACION}", "BONO")
                .Replace("{NUMERORADICADO}", !string.IsNullOrWhiteSpace(SolicitudDesistimiento.NUMERORADICADO) ? SolicitudDesistimiento.NUMERORADICADO : SolicitudDesistimiento.CODPRESTACION.ToString())
                .Replace("{CODPRESTACIONECONOMICA}", SolicitudDesistimiento.CODPRESTACION.ToString());
            return modelo;
        }

        /// <summary>
        /// Repeats the EnumEstadosPuedeDesistir check against the state stored now, so a request
        /// whose state changed after the screen was shown is refused. The cast truncates a
        /// fractional code, unlike Convert.ToInt32 in PuedeDesistirPrestacion.
        /// </summary>
        public void Desistir(DesistimientoBono_M modelo)
        {
            var prestacionBono = _bonoPensionalBD.SeleccionarBono(modelo.CodPrestacion);
            List<int> estadosDesistirListMap = Enum.GetValues(typeof(EnumEstadosPuedeDesistir))
                .Cast<EnumEstadosPuedeDesistir>()
                .Select(d => (int)d)
                .ToList();
            if (!estadosDesistirListMap.Contains((int)prestacionBono.CODESTADOPRESTACIONBONO))
                throw new ApplicationException("No puede desistir esta prestación");
            _bonoPensionalBD.Desistir(modelo);
        }
    }
}
