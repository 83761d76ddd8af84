/*
 * Runs the lifecycle of a tutela request tied to an employee's prestación: creating the request
 * and its first process step, assigning a filing number and a user, and moving it through its
 * steps. It also validates documents against criteria, builds the sorted work lists and does bulk
 * reassignment. All database work goes through the single _prestacionTutelaBD object created in
 * the constructor and released in Dispose. The usual order is CargarSolicitudTutela,
 * CrearProcesoTutela, document upload, then CrearTramiteTutela. After that, each
 * Aprobar/devolver/rechazar method reads the latest process row and calls
 * TransaccionSiguientePaso, which looks up the next step in the fixed table in
 * SeleccionarProcesoAccion. Permissions are checked with PrestacionPrc.ValidarPermiso, which
 * signals denial by throwing. Several loaders catch that exception to fall back to read-only mode.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Polly;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using EnumEstadoPasoTutela = EvbeLio.PE.Modelo.EnumEstadoPasoTutela;
using EnumTutelaAsignacion = EvbeLio.PE.Modelo.EnumTutelaAsignacion;
using JuzgadoTutela_MPE = EvbeLio.PE.Modelo.JuzgadoTutela_MPE;
using TipoInstanciaTutela_MPE = EvbeLio.PE.Modelo.TipoInstanciaTutela_MPE;
using EnumTipoTerminoTutela = EvbeLio.PE.Modelo.EnumTipoTerminoTutela;
using AliasNumeroDet_MH = EvbeLio.PP.Modelo.AliasNumeroDet_MH;
using PresDocTutCriterio_MPE = EvbeLio.PE.Modelo.PresDocTutCriterio_MPE;
using FasesEnum = EvbeLio.PE.Modelo.FasesEnum;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Business layer for tutela requests; it inherits Motor and the dispose pattern from BasePrc
    /// and shares one data-access object across all of its instance methods.
    /// </summary>
    public class PrestacionTutelaPrc : BasePrc
    {
        #region Proceso

        /// <summary>
        /// Data-access object used by every instance method; it is set to null in Dispose, so any
        /// call after disposal fails with a NullReferenceException.
        /// </summary>
        public PrestacionTutelaBD _prestacionTutelaBD { get; set; }

        public PrestacionTutelaPrc(Motor MotorBD) : base(MotorBD)
        {
            _prestacionTutelaBD = new PrestacionTutelaBD(MotorBD);
        }

        /// <summary>
        /// The data-access object is disposed only on an explicit dispose, but the reference is
        /// cleared on both paths before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prestacionTutelaBD.Dispose();
            }
            _prestacionTutelaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Requires the "SolicitarTutela" permission with operation "I" (the check throws if it is
        /// missing). An unknown employee ends here with an ApplicationException; otherwise the
        /// model is marked valid and filled with the employee's prestaciones.
        /// </summary>
        public SolicitudTutelaViewModel CargarSolicitudTutela(SolicitudTutelaViewModel modelo)
        {
            //Valida permiso
            PrestacionPrc.ValidarPermiso(Motor, "SolicitarTutela", "I");


            if (!_prestacionTutelaBD.ExisteEmpleado(modelo.CodEmpleado))
                throw new ApplicationException("Empleado no encontrado.");

            modelo.EsValido = true;
            modelo.Prestaciones = CargarListaPrestacion(modelo.CodEmpleado);

            return modelo;
        }
        /// <summary>
        /// Builds the tutela record and its first process row in memory and lets the data layer
        /// store both. CodPrestacion must have a value, or .Value throws InvalidOperationException.
        /// </summary>
        public SolicitudTutelaViewModel CrearProcesoTutela(SolicitudTutelaViewModel modelo)
        {
            PrestacionPrc.ValidarPermiso(Motor, "SolicitarTutela", "I");

            var processpasos = SeleccionarProcesoPasos();
            // The first step is the one with the lowest ORDEN; if no steps are configured,
            // FirstOrDefault returns null and reading CODPROCEOPASO throws.
            var codprocess = processpasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCEOPASO;
            // The first process row starts in EnValidacionDocs with CODESTADOPASO 1, the same
            // default that TransaccionSiguientePaso gives to every later step.
            var procesorel = new ProcesoPrestacionTutela_MPE { CODPROCESOPASO = codprocess, CODESTADOTUTELA = (decimal)EnumEstadoPasoTutela.EnValidacionDocs, CODESTADOPASO = 1 };
            var tramite = new PrestacionTutela_MPE
            {
                CODESTADOPRESTACION = 1,
                CODEMPLEADO = modelo.CodEmpleado,
                CODJUZGADO = modelo.CodJuzgado,
                CODPRESTACIONSOLICITUD = modelo.CodPrestacion.Value,
                CODTIPOINSTANCIA = modelo.CodTipoInstancia,
                CODTIPOTERMINO = modelo.CodTipoTermino,
                DIAS = (decimal)modelo.DiasTermino,
                HORAS = (decimal)modelo.HoraTermino,
                ENTIDADCREACION = Motor.Certificado.Entidad,
                FECHASOLICITUD = DateTime.Today,
                FECHAESTADO = DateTime.Today,
                OBSERVACIONES = modelo.Observaciones,
                TIPOPRESTACION = modelo.TipoPrestacion
            };
            // The next lines read CODPRESTACION and CODPROCESO back from these same objects, so
            // this method relies on the data layer writing the generated keys into them.
            _prestacionTutelaBD.CrearProcesoInicialTutela(tramite, procesorel);
            modelo.CodPrestacionTutela = tramite.CODPRESTACION;
            modelo.CodProceso = procesorel.CODPROCESO;
            modelo.EsValido = true;
            modelo.EsCargaDocumentos = true;
            // The list of prestaciones is reloaded so the returned model shows the current records
            // for the same employee.
            modelo.Prestaciones = CargarListaPrestacion(modelo.CodEmpleado);

            return modelo;
        }

        /// <summary>
        /// Registers the request created by CrearProcesoTutela. CodPrestacionTutela, FechaRadicado
        /// and CodProceso must all have values. The filing number and assignee are set in memory
        /// first, then saved by TransaccionSiguientePaso, which gets both update flags and the
        /// model.
        /// </summary>
        public void CrearTramiteTutela(SolicitudTutelaViewModel modelo)
        {
            // Loads a fresh copy of the record so the radicado fields are set on the stored data,
            // not on the view model.
            var tramiteTutela = Seleccionar(modelo.CodPrestacionTutela.Value);
            RadicarYAsignarTramite(tramiteTutela, modelo.FechaRadicado.Value);

            // Passing ValidacionDocs from step 1 maps to step 2 with prestación state 3 in
            // SeleccionarProcesoAccion.
            TransaccionSiguientePaso(tramiteTutela, modelo.CodProceso.Value, EnumEstadoPasoTutela.ValidacionDocs, actualizarRadicadoYAsignacion: true, actualizarEstadoPrestacion: true, modeloActualizar: modelo);
        }

        /// <summary>
        /// Loads the documents with phase 0 and collects the TipoDocumento of each required ("S")
        /// document whose Ruta is null or empty. For example, two missing required types A and B
        /// give a message ending "A, B"; if nothing is missing the method just returns.
        /// </summary>
        public void ValidarDocumentos(decimal codPrestacion)
        {
            //Obtener documentos
            var documentos = _prestacionTutelaBD.CargarDocumentos(codPrestacion, 0, 0);
            //Validar documentos obligatorios que estén pendientes
            var pendientes = documentos.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();
            if (pendientes.Count() > 0)
                throw new ApplicationException(string.Format("Documento(s) obligatorio(s) para esta novedad: {0}", string.Join(", ", pendientes)));
        }
        #endregion
        #region Tutela
        #region Paso1Registro
        /// <summary>
        /// Only changes the object in memory; nothing is saved until TransaccionSiguientePaso runs
        /// with actualizarRadicadoYAsignacion true.
        /// </summary>
        private void RadicarYAsignarTramite(PrestacionTutela_MPE tramiteTutela, DateTime fechaRadicado)
        {
            tramiteTutela.NUMERORADICADO = ObtenerNumeroRadicado(tramiteTutela.CODPRESTACION);
            tramiteTutela.FECHARADICADO = fechaRadicado;
            tramiteTutela.USUARIOASIGNADO = ObtenerUsuarioAsignar(EnumTutelaAsignacion.ASIGNVALDOC);
        }
        /// <summary>
        /// Maps the assignment kind to a role, operation "U" and a one-item group list, then asks
        /// the data layer for a user. The enum value is also passed as a decimal. Any other enum
        /// value leaves the role empty and the group list empty but still runs the query. A blank
        /// result always throws, naming the role.
        /// </summary>
        private String ObtenerUsuarioAsignar(EnumTutelaAsignacion asignacion)
        {
            string rol = "";
            string operacion = "";
            List<decimal> grupos = new List<decimal>();
            
            if (asignacion == EnumTutelaAsignacion.ASIGNVALDOC)
            {
                rol = "ValidarDocTutela";
                operacion = "U";
                grupos = new List<decimal>() { 3 }; //grupo de funcionario de tutela
            }
            else if (asignacion == EnumTutelaAsignacion.ASIGNSUST)
            {
                rol = "SustanciacionTutela";
                operacion = "U";
                grupos = new List<decimal>() { 4 }; //grupo de sustanciador de tutela
            }
            string usuarioAsignar = _prestacionTutelaBD.ObtenerUsuarioAsignar(rol, operacion, grupos, (decimal)asignacion);
            if (string.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + rol + ".");

            return usuarioAsignar;
        }
        /// <summary>
        /// Builds the filing number from the creating entity in upper case, the current date as
        /// yyyyMMdd, the "TT" marker and the prestación code. For entity "abc" and code 57 the
        /// result is "ABC", eight date digits, then "TT57".
        /// </summary>
        public string ObtenerNumeroRadicado(decimal codPrestacion)
        {
            var preAuxilio = _prestacionTutelaBD.SeleccionarPrestacion(codPrestacion);
            string nomTipoPrestacion = "TT"; //Tipo de prestación tutela
            // The date part comes from DateTime.Now at the time of the call, not from
            // FECHARADICADO. A missing prestación or a null ENTIDADCREACION throws here.
            string prefijoRad = preAuxilio.ENTIDADCREACION.ToUpper() + DateTime.Now.ToString("yyyyMMdd") + nomTipoPrestacion;
            // The "#0" format prints the code with no decimal places, rounding any fraction, so 57
            // becomes "57".
            prefijoRad += codPrestacion.ToString("#0");

            return prefijoRad;
        }
        #endregion
        #region Paso1Lista
        //Método para cargar la lista 
        public List<TutelaItemFiltro> CargarFiltroLista(TutelaFiltroViewModel modelo)
        {
            //Valida permiso
            PrestacionPrc.ValidarPermiso(Motor, "FiltroTutela", "S");

            //Verificar si tiene permiso para gestionar. 
            var visualizarTodo = true;
            // visualizarTodo starts as true and becomes false only when the "GestionarTutelas"
            // check succeeds. Any exception from the check is swallowed, so a denial just leaves
            // the flag as true.
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "GestionarTutelas", "S");
                visualizarTodo = false;
            }
            catch { }

            //Obtener los estados permitidos por config
            var codigosEstadoGestion = ObtenerListaDecimal(Motor, "ESTGES", "2,3");
            // Both state lists come from the TRATUCONF configuration through ConfiguracionTutela;
            // the defaults apply only when no non-blank value is set.
            var codigosEstadoValidacion = ObtenerListaDecimal(Motor, "ESTVAL", "4,5,7");

            //Consultar lista de bd
            var codigosEstado = codigosEstadoGestion;
            // codigosEstado is the same list object as codigosEstadoGestion, so AddRange extends
            // it in place. With the defaults the combined filter is 2, 3, 4, 5, 7.
            codigosEstado.AddRange(codigosEstadoValidacion);

            //Cargar lista filtrada
            var lista = _prestacionTutelaBD.CargarFiltro(modelo, visualizarTodo, codigosEstado);

            // The raw rows get their deadline computed and are then sorted by urgency before being
            // returned.
            return OrdenarListaFiltro(lista);
        }
        #endregion

        #region Paso2Validación
        /// <summary>
        /// Approves document validation and hands the request to a sustanciación user. A missing
        /// "ValidarDocTutela"/"U" permission is reported with this method's own message instead of
        /// the original exception.
        /// </summary>
        public void AprobarValidacionDocumentos(SolicitudTutela_M modelo)
        {
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "ValidarDocTutela", "U"); //Validar rol
            }
            catch
            {
                throw new ApplicationException("El usuario no tiene permisos para aprobar la validacion de documentos del tramite.");
            }

            var tramiteTutela = _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            // The current process is the newest one by FECHACREACION. If there are none,
            // LastOrDefault returns null and the call below fails at CODPROCESO.
            ProcesoPrestacionTutela_MPE procesoAnterior = _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramiteTutela.CODPRESTACION).OrderBy(x => x.FECHACREACION).LastOrDefault();
            // The new assignee is chosen from the sustanciación group and is saved because the
            // next call passes actualizarRadicadoYAsignacion true.
            tramiteTutela.USUARIOASIGNADO = ObtenerUsuarioAsignar(EnumTutelaAsignacion.ASIGNSUST);

            // From step 1, ValidacionDocs moves to step 2 with state 3; from any step without a
            // table entry, SeleccionarProcesoAccion throws.
            TransaccionSiguientePaso(tramiteTutela, procesoAnterior.CODPROCESO, EnumEstadoPasoTutela.ValidacionDocs, true, true);
        }

        /// <summary>
        /// Viewing needs "ValidarDocTutela"/"S", and that check is allowed to throw. Having "U" as
        /// well gives Modo 1 with management enabled; otherwise the caught exception leaves Modo 3,
        /// read-only.
        /// </summary>
        public SolicitudTutela_M CargarValidacionDocumentos(decimal codTutela)
        {
            //Primero validad si tiene permiso para visualizar
            PrestacionPrc.ValidarPermiso(Motor, "ValidarDocTutela", "S");

            var modelo = new SolicitudTutela_M();

            //Validar si tiene permiso para gestionar
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "ValidarDocTutela", "U");
                modelo.PuedeGestionar = true;
                modelo.Modo = 1;
            }
            catch
            {
                modelo.PuedeGestionar = false;
                modelo.Modo = 3;
            }
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteTutela(codTutela);

            return modelo;
        }

        /// <summary>
        /// Runs no permission check and always returns Modo 3, read-only. The record is found by
        /// the code of the originating prestación rather than by the tutela code.
        /// </summary>
        public SolicitudTutela_M CargarTutelaXPrestacionSolicitud(decimal codPrestacion)
        {
            var modelo = new SolicitudTutela_M();
            modelo.PuedeGestionar = false;
            modelo.Modo = 3;
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteTutelaXCodSolicitud(codPrestacion);
            return modelo;
        }
        #endregion

        #region Paso3Sustancion
        /// <summary>
        /// Same pattern as CargarValidacionDocumentos but with the "SustanciacionTutela"
        /// permission; management gives Modo 2 instead of 1.
        /// </summary>
        public SolicitudTutela_M CargarSustanciacion(decimal codTutela)
        {
            //Primero validad si tiene permiso para visualizar
            PrestacionPrc.ValidarPermiso(Motor, "SustanciacionTutela", "S");

            var modelo = new SolicitudTutela_M();

            //Validar si tiene permiso para gestionar
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "SustanciacionTutela", "U");
                modelo.PuedeGestionar = true;
                modelo.Modo = 2; //caando es 2 es una gestion por parte del aprobador
            }
            catch
            {
                modelo.PuedeGestionar = false;
                modelo.Modo = 3;
            }
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteTutela(codTutela);

            return modelo;
        }
        /// <summary>
        /// Same permission pattern with Modo 4 when the user can manage; the extra true argument
        /// changes how the data layer loads the record.
        /// </summary>
        public SolicitudTutela_M CargarFinalizacion(decimal codTutela)
        {
            //Primero validad si tiene permiso para visualizar
            PrestacionPrc.ValidarPermiso(Motor, "SustanciacionTutela", "S");

            var modelo = new SolicitudTutela_M();

            //Validar si tiene permiso para gestionar
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "SustanciacionTutela", "U");
                modelo.PuedeGestionar = true;
                modelo.Modo = 4;
            }
            catch
            {
                modelo.PuedeGestionar = false;
                modelo.Modo = 3;
            }
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteTutela(codTutela, true);

            return modelo;
        }

        /// <summary>
        /// Runs no permission check. FinalizaPrestacion is always forced to false on the result,
        /// whatever the data layer returned.
        /// </summary>
        public SolicitudTutela_M CargarConsultar(decimal codTutela)
        {
            var modelo = new SolicitudTutela_M();
            modelo.PuedeGestionar = false;
            modelo.Modo = 3;
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteConsulta(codTutela);
            // Overridden even when the record has reached finalization, so this consultation view
            // never shows it as finished.
            modelo.tramiteTutela.FinalizaPrestacion = false; //Ni si quiera cuando paso a finalizar es cuando el paso ha quedado finalizado de forma oficial 
            return modelo;
        }

        /// <summary>
        /// The next step depends on where the request is now: ValidacionDocs from step 2 goes to
        /// step 3 with state 4, and from step 3 it goes to step 4 with state 7. The assignee is
        /// left unchanged because actualizarRadicadoYAsignacion is false.
        /// </summary>
        public void AprobarSustanciacion(SolicitudTutela_M modelo)
        {
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "SustanciacionTutela", "U"); //Validar rol
            }
            catch
            {
                throw new ApplicationException("El usuario no tiene permisos para aprobar la sustanciacion del tramite.");
            }

            var tramiteTutela = _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            ProcesoPrestacionTutela_MPE procesoAnterior = _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramiteTutela.CODPRESTACION).OrderBy(x => x.FECHACREACION).LastOrDefault();
            TransaccionSiguientePaso(tramiteTutela, procesoAnterior.CODPROCESO, EnumEstadoPasoTutela.ValidacionDocs, false, true);
        }

        /// <summary>
        /// Copies the reply note onto the stored record before the transition so it is saved with
        /// it. From step 4, ValidacionDocs leads to step 5 with state 5.
        /// </summary>
        public void AprobarFinalizacion(SolicitudTutela_M modelo)
        {
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "SustanciacionTutela", "U"); //Validar rol
            }
            catch
            {
                throw new ApplicationException("El usuario no tiene permisos para aprobar la finalización del tramite.");
            }

            var tramiteTutela = _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            ProcesoPrestacionTutela_MPE procesoAnterior = _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramiteTutela.CODPRESTACION).OrderBy(x => x.FECHACREACION).LastOrDefault();
            tramiteTutela.OBSERVACIONRESPUESTA = modelo.tramiteTutela.ObservacionRespuesta;
            TransaccionSiguientePaso(tramiteTutela, procesoAnterior.CODPROCESO, EnumEstadoPasoTutela.ValidacionDocs, false, true);
        }

        /// <summary>
        /// Sends the request back within step 3: Consulta from step 3 creates another step 3 row
        /// with state 3. Calling it twice in a row makes the second call stop early, because the
        /// newest row already has step 3 and state 3.
        /// </summary>
        public void devolverSustanciacion(SolicitudTutela_M modelo)
        {
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "SustanciacionTutela", "U"); //Validar rol
            }
            catch
            {
                throw new ApplicationException("El usuario no tiene permisos para aprobar la sustanciacion del tramite.");
            }

            var tramiteTutela = _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            ProcesoPrestacionTutela_MPE procesoAnterior = _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramiteTutela.CODPRESTACION).OrderBy(x => x.FECHACREACION).LastOrDefault();
            TransaccionSiguientePaso(tramiteTutela, procesoAnterior.CODPROCESO, EnumEstadoPasoTutela.Consulta, false, true);
        }

        /// <summary>
        /// From step 3, DenegadaValidacionDocs goes to step 5 with state 6; at any other step
        /// SeleccionarProcesoAccion throws "No hay una accion configurada".
        /// </summary>
        public void rechazarSustanciacion(SolicitudTutela_M modelo)
        {
            try
            {
                PrestacionPrc.ValidarPermiso(Motor, "SustanciacionTutela", "U"); //Validar rol
            }
            catch
            {
                throw new ApplicationException("El usuario no tiene permisos para aprobar la sustanciacion del tramite.");
            }

            var tramiteTutela = _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            ProcesoPrestacionTutela_MPE procesoAnterior = _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramiteTutela.CODPRESTACION).OrderBy(x => x.FECHACREACION).LastOrDefault();
            TransaccionSiguientePaso(tramiteTutela, procesoAnterior.CODPROCESO, EnumEstadoPasoTutela.DenegadaValidacionDocs, false, true);
        }

        #endregion

        /// <summary>
        /// Changes each item in place and returns them as a new sorted list. Rows without
        /// FechaRadicado keep their FechaMaxima unchanged.
        /// </summary>
        public List<TutelaItemFiltro> OrdenarListaFiltro(IList<TutelaItemFiltro> lista)
        {
            TimeSpan horaInicio = new DateTime(2023, 1, 1, 08, 00, 0).TimeOfDay;
            TimeSpan horaFin = new DateTime(2023, 1, 1, 18, 00, 0).TimeOfDay;
            var prc = new UtilHGBD(Motor);
            // Sorts with URGENTE first, then REGULAR, then by Tiempo; any other term type gets key
            // 0, so those rows come before both.
            var result = lista
                .Select(x =>
                {
                    // For term type 2, Tiempo counts days: Tiempo 3 adds 4 business days from the
                    // filing date.
                    if (x.CodTipoTermino == 2 && x.FechaRadicado.HasValue)
                    {
                        //calcular fecha+dias
                        x.FechaMaxima = prc.SumaDiasHabiles(1, x.FechaRadicado.Value, (int)x.Tiempo + 1);
                    }
                    // For term type 1, Tiempo counts hours. It is converted to whole days, cutting
                    // off any fraction, and one more day is added: 36 hours is 1.5, which becomes
                    // 1, so 2 business days are added.
                    if (x.CodTipoTermino == 1 && x.FechaRadicado.HasValue)
                    {
                        decimal dias = x.Tiempo / 24;
                        //calcular fecha+dias
                        x.FechaMaxima = prc.SumaDiasHabiles(1, x.FechaRadicado.Value, (int)dias + 1);
                    }
                    return x;
                }).OrderBy(x => (EnumTipoTerminoTutela)x.CodTipoTermino switch
                {
                    EnumTipoTerminoTutela.URGENTE => 1,
                    EnumTipoTerminoTutela.REGULAR => 2,
                    _ => 0,
                }).ThenBy(x => x.Tiempo).ToList();
            return result;
        }
        /// <summary>
        /// Moves a request from the given process to the next one. It sets the new prestación state
        /// on the record and builds the next process row, then lets the data layer save everything
        /// with the requested update flags. SeleccionarProcesoAccion either returns an action or
        /// throws, so siguienteProceso is always set when the final call is reached.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionTutela_MPE tramiteTutela, decimal codProcesoPrestacionTutela, EnumEstadoPasoTutela estadoPaso, bool actualizarRadicadoYAsignacion = false, bool actualizarEstadoPrestacion = false, SolicitudTutelaViewModel modeloActualizar = null)
        {
            ProcesoPrestacionTutela_MPE siguienteProceso = null;

            var codEstadoPaso = (decimal)estadoPaso;

            // The step of the process being closed, not the newest process, is what selects the
            // table entry.
            var procesoAnterior = _prestacionTutelaBD.SeleccionarProceso(codProcesoPrestacionTutela);
            var procesoAccion = SeleccionarProcesoAccion(tramiteTutela.CODPRESTACION, procesoAnterior.CODPROCESOPASO, estadoPaso);

            if (procesoAccion != null)
            {
                // The new prestación state is set in memory before the duplicate check, so an
                // early return leaves this object changed but not saved.
                tramiteTutela.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;
                siguienteProceso = new ProcesoPrestacionTutela_MPE()
                {
                    CODPRESTACION = tramiteTutela.CODPRESTACION,
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASO = (decimal)EnumEstadoPasoTutela.EnValidacionDocs,//por defecto nuevos pasos
                    CODESTADOTUTELA = tramiteTutela.CODESTADOPRESTACION
                };
                var listaProcesos = SeleccionarProcesoPrestacion(tramiteTutela.CODPRESTACION);
                // The duplicate check uses the highest CODPROCESO, while callers choose the
                // current process by FECHACREACION. An empty list makes maxOrdenProceso null, and
                // the comparison then throws.
                var maxOrdenProceso = listaProcesos.OrderBy(x => x.CODPROCESO).LastOrDefault();

                // Stops without saving when the newest process already has the same step and
                // state. This keeps a repeated request from adding a second identical row.
                if (maxOrdenProceso.CODPROCESOPASO == siguienteProceso.CODPROCESOPASO && maxOrdenProceso.CODESTADOTUTELA == siguienteProceso.CODESTADOTUTELA)
                {
                    return; // Si ya se encontró el proceso no crear el siguiente paso
                }
            }
            // The state passed for the closing process is the action value itself, such as
            // ValidacionDocs for an approval.
            _prestacionTutelaBD.TransaccionSiguientePaso(tramiteTutela, codProcesoPrestacionTutela, codEstadoPaso, siguienteProceso, actualizarEstadoPrestacion, actualizarRadicadoYAsignacion, modeloActualizar);
        }

        private List<ProcesoPrestacionTutela_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return _prestacionTutelaBD.SeleccionarProcesosPrestacion(codPrestacion);
        }

        /// <summary>
        /// Fixed transition table keyed by the current step and the action. Each entry gives the
        /// next step and the new prestación state; any pair not listed throws an
        /// ApplicationException, so the method never returns null.
        /// </summary>
        private ProcesoAccion_MPE SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPaso, EnumEstadoPasoTutela estadoPaso)
        {
            //Validar documentos > Aprobar
            if (codProcesoPaso == 1 && estadoPaso == EnumEstadoPasoTutela.ValidacionDocs)
            {
                return new ProcesoAccion_MPE() { CODPROCESOPASOSIGUIENTE = 2, CODESTADOPRESTACION = 3 };
            }
            //Sustanciacion > Aprobar
            else if (codProcesoPaso == 2 && estadoPaso == EnumEstadoPasoTutela.ValidacionDocs)
            {
                return new ProcesoAccion_MPE() { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACION = 4 };
            }
            //Paso 3 > Devolver
            else if (codProcesoPaso == 3 && estadoPaso == EnumEstadoPasoTutela.Consulta)
            {
                // Sending back keeps the request on step 3 and only changes the prestación state
                // to 3.
                return new ProcesoAccion_MPE() { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACION = 3 };
            }
            //Paso 3 > Aprobar
            else if (codProcesoPaso == 3 && estadoPaso == EnumEstadoPasoTutela.ValidacionDocs)
            {
                return new ProcesoAccion_MPE() { CODPROCESOPASOSIGUIENTE = 4, CODESTADOPRESTACION = 7 };
            }
            //Paso 3 > Rechazar
            else if (codProcesoPaso == 3 && estadoPaso == EnumEstadoPasoTutela.DenegadaValidacionDocs)
            {
                // Rejection and finalization both lead to step 5, but they set different
                // prestación states, 6 and 5.
                return new ProcesoAccion_MPE() { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACION = 6 };
            }
            //Finalizar > Aprobar
            else if (codProcesoPaso == 4 && estadoPaso == EnumEstadoPasoTutela.ValidacionDocs)
            {
                return new ProcesoAccion_MPE() { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACION = 5 };
            }

            else throw new ApplicationException("No hay una accion configurada para el estado");

        }
        #endregion

        #region "Auxiliares"
        public PrestacionTutela_MPE Seleccionar(decimal codPrestacion)
        {
            return _prestacionTutelaBD.SeleccionarPrestacion(codPrestacion);
        }

        /// <summary>
        /// Returns every configured step; CrearProcesoTutela picks the one with the lowest ORDEN as
        /// the start.
        /// </summary>
        public List<ProcesoPasoTutela_MPE> SeleccionarProcesoPasos()
        {
            //Se obtiene todo el flujo de pasos del proceso
            return _prestacionTutelaBD.SeleccionarProcesoPasos();
        }

        //Servicios para cargar los listados
        #region "Listas"

        //Método para cargar la lista de prestaciones
        public List<PrestacionItem> CargarListaPrestacion(decimal codEmpleado)
        {
            // The states are read from configuration key PREBUSTUT with default "1,2" and passed
            // on as strings, not parsed as numbers as ObtenerListaDecimal does.
            var estadosFiltro = Motor.LeerConfiguracion2("PREBUSTUT", "1,2"); //Estados a filtrar en config                
            var codigosEstadoFilter = estadosFiltro.Split(',');
            return _prestacionTutelaBD.CargarListaPrestaciones(codEmpleado, codigosEstadoFilter);
        }
        //Método para cargar la lista de juzgados
        public List<JuzgadoTutela_MPE> CargarListaJuzgados()
        {
            return _prestacionTutelaBD.CargarListaJuzgados();
        }
        //Método para cargar la lista de tipos de término
        public List<TipoTerminoTutela_MPE> CargarListaTipoTermino()
        {
            return _prestacionTutelaBD.CargarListaTipoTermino();
        }
        //Método para cargar la lista de estados
        public List<EstadoPrestacionTutela_MPE> CargarListaEstados()
        {
            return _prestacionTutelaBD.CargarListaEstados();
        }
        //Método para cargar la lista de tipos de instancia
        public List<TipoInstanciaTutela_MPE> CargarListaTipoInstancia()
        {
            return _prestacionTutelaBD.CargarListaTipoInstancia();
        }



        #endregion
        //Obtener configuración
        public static string ConfiguracionTutela(Motor motor, string configuracion, string valorDefecto)
        {
            // Each call opens and disposes its own PrestacionBD, so it can be used statically
            // without an instance of this class.
            using (PrestacionBD BD = new PrestacionBD(motor))
            {
                //Obtener alias activo
                AliasNumeroDet_MH alias = BD.SeleccionarAlias("TRATUCONF", configuracion);
                // Looks up the alias in group "TRATUCONF" under the given key. A missing alias or
                // a blank CODSALIDA falls back to the default.
                if (alias != null && !string.IsNullOrWhiteSpace(alias.CODSALIDA))
                {
                    return alias.CODSALIDA;
                }
                return valorDefecto;
            }
        }
        /// <summary>
        /// Turns a comma-separated configuration value into decimals, so "4,5,7" gives 4, 5 and 7.
        /// An empty value gives an empty list; a non-numeric or empty item such as in "2,,3" makes
        /// decimal.Parse throw FormatException.
        /// </summary>
        public static List<decimal> ObtenerListaDecimal(Motor motor, string valor, string valorDefecto)
        {
            var configuracion = ConfiguracionTutela(motor, valor, valorDefecto);
            if (string.IsNullOrEmpty(configuracion))
                return new List<decimal>(); //por si está vacío
            return configuracion.Split(',').Select(decimal.Parse).ToList();
        }
        #endregion

        #region Documentos     
        public List<TutelaDocumento> CargarDocumentos(decimal codTramite, decimal fase = 0)
        {
            // For each document that exists (Existe not 0), validity is recomputed. That also
            // writes the stored valid flag whenever all criteria for the phase have answers;
            // documents that do not exist get an empty string.
            var resultado = _prestacionTutelaBD.CargarDocumentos(codTramite, fase, 0);
            resultado.ForEach(x => x.EsValido = x.Existe != 0 ? ConfirmarDocumentoEsValido(codTramite, x.CodTipoDocumento, fase, false) : "");

            return resultado;
        }

        public PreTutelaDocumento_MPE BuscarDocumento(decimal codTramite, decimal codTipoDocumento)
        {
            return _prestacionTutelaBD.BuscarDocumento(codTramite, codTipoDocumento);
        }

        /// <summary>
        /// The document row is deleted first; criteria answers are then cleared only when the
        /// request is in a returned state.
        /// </summary>
        public void EliminarDocumento(decimal codTramite, decimal codTipoDocumento)
        {
            _prestacionTutelaBD.EliminarDocumento(codTramite, codTipoDocumento);

            //Al eliminar los documentos, no se tiene validados los criterios
            LimpiarCriteriosEliminar(codTramite, codTipoDocumento);
        }

        /// <summary>
        /// Saves both the original file name and the generated name, such as the one from
        /// ObtenerNuevoNombreArchivo, along with the storage path.
        /// </summary>
        public void GuardarDocumento(decimal codTramite, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            PreTutelaDocumento_MPE matDocumento = new PreTutelaDocumento_MPE()
            {
                CODPRESTACION = codTramite,
                CODTIPODOCPRESTACION = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _prestacionTutelaBD.GuardarDocumento(matDocumento);
        }
        public TutelaDocumentoBase CargarObservacionesBase(decimal codTramite, decimal codTipoDocumento)
        {
            return _prestacionTutelaBD.CargarObservacionesBase(codTramite, codTipoDocumento);
        }
        public List<TutelaDocumentoObservacion> CargarObservaciones(decimal codTramite, decimal codTipoDocumento)
        {
            return _prestacionTutelaBD.CargarObservaciones(codTramite, codTipoDocumento);
        }
        public void InsertarObservaciones(TutelaDocumentoObservacion modelo)
        {
            _prestacionTutelaBD.InsertarObservaciones(modelo);
        }
        #endregion

        #region DocumentosCriterios
        /// <summary>
        /// Updates the answer if one already exists for the same prestación, document type,
        /// criterion and phase, or inserts a new one. It then recomputes and returns the document's
        /// validity for that phase.
        /// </summary>
        public string GuardarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            if (_prestacionTutelaBD.ExisteDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase))
            {
                _prestacionTutelaBD.ActualizarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
            }
            else
            {
                PresDocTutCriterio_MPE matDocTut = new PresDocTutCriterio_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };
                _prestacionTutelaBD.InsertarDocumentoCriterio(matDocTut);
            }
            return ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase, false);
        }

        /// <summary>
        /// Compares the criteria configured for the document type in this phase with the stored
        /// answers. With no answers it returns "" and writes nothing. With fewer answers than
        /// criteria it returns "N" without writing. When every criterion is answered, the stored
        /// flag becomes "S" only if all answers are "S", and "N" otherwise.
        /// </summary>
        private string ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, decimal fase, bool primeraVal = true)
        {
            var docTpAuxCriterios = _prestacionTutelaBD.SeleccionarTdocTTutelaCriterios(codTipoDocumento);
            var criteriosList = docTpAuxCriterios.Where(x => x.FASE == fase).Select(x => x.CODCRITERIODOCUMENTO).ToList(); ;
            var documentoCriterios = _prestacionTutelaBD.SeleccionarDocTutCriterio(codPrestacion, codTipoDocumento, criteriosList);
            var criteriosDoc = documentoCriterios.Where(x => x.FASE == fase).ToList();

            var cantidadCriterios = criteriosList.Count();
            var cantidadCriteriosDoc = criteriosDoc.Count();

            // This early return comes before any write, so a document with no answers keeps its
            // stored valid flag.
            if (!criteriosDoc.Any()) return "";

            //Se guarda si existen todos los criterios
            if (cantidadCriterios == cantidadCriteriosDoc)
            {
                var cantidadCriterosCumple = criteriosDoc.Count(x => x.CUMPLE == "S");

                if (cantidadCriteriosDoc == cantidadCriterosCumple)
                {
                    _prestacionTutelaBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "S");
                    return "S";
                }
                else 
                {
                    // Example: 3 criteria, 3 answers, 2 of them "S" stores "N". The return value
                    // is "N" only when primeraVal is false, which both callers in this class pass;
                    // the default true returns "S" here.
                    _prestacionTutelaBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "N");

                    //Si se devolvio, se valida de nuevo pero sin intentar reemplazar el flag de cumple
                    if (!primeraVal)
                        return "N";
                    else
                        return "S";
                }
            }
            else return "N";
        }

        /// <summary>
        /// Takes the text after the last dot as the extension: "acta.final.pdf" for request 12 and
        /// type 3 gives "TRA-TUT12-TD3.pdf". A name with no dot uses the whole name as the
        /// extension.
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codTramite, decimal codTipoDocumento)
        {
            var extension = nombreActual.Split('.');
            var nombreExt = extension[extension.Length - 1];
            return string.Format("TRA-TUT{0}-TD{1}.{2}", codTramite, codTipoDocumento, nombreExt);
        }

        /// <summary>
        /// Returns true when a tutela record exists for the originating prestación and the given
        /// type.
        /// </summary>
        public bool BuscarTutelaXCodPrestacionSoliciud(decimal codPrestacionSolicitud, string tipo)
        {
            var tutela = _prestacionTutelaBD.PrestacionXCodPrestacionSolicitud(codPrestacionSolicitud,tipo);
            return tutela != null; //si la tutela está vacía es falso
        }
        #endregion

        #region EliminarCriterios
        /// <summary>
        /// Runs only when the request's state is in the returned-states list. It clears the answers
        /// for each criterion of the document type in the matching phase: the validation phase when
        /// returned from document validation, otherwise sustanciación.
        /// </summary>
        private void LimpiarCriteriosEliminar(decimal codTramite, decimal codTipoDocumento)
        {
            var tramiteAux = _prestacionTutelaBD.SeleccionarPrestacion(codTramite);
            //Si el estado de la tutela es de subsanar, limpiar los criterios
            if (EstadoPrestacionAuxilioEnum.ListaProcesarDevuelta().Contains(tramiteAux.CODESTADOPRESTACION))
            {
                //Si está devuelta en validación de documentos, se limpian los criterios de esa fase, sino los de sustanciación
                var fase = (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id == tramiteAux.CODESTADOPRESTACION
                    ? FasesEnum.ValidacionDocumentos.Id : FasesEnum.Sustanciacion.Id;

                var criterios = _prestacionTutelaBD.SeleccionarTdocTauxCriteriosFase(codTramite, codTipoDocumento, fase);
                foreach (var criterio in criterios)
                {
                    _prestacionTutelaBD.LimpiarCriterios(criterio);
                }
            }
        }
        #endregion

        #region ReparticionTutela
        /// <summary>
        /// Requires "GestionarTutelas"/"S" and writes the result into filtro.FiltroLista instead of
        /// returning it.
        /// </summary>
        public void CargarFiltroReparto(TutelaFiltroViewModel filtro)
        {
            var estadosGestion = new List<decimal>();
            //Valida que tenga permiso para gestionar tutelas
            PrestacionPrc.ValidarPermiso(Motor, "GestionarTutelas", "S");

            const decimal estGestionAprobar = 2;
            const decimal estGestionRevisar = 3;
            const decimal estShowSust = 4;
            const decimal estShowFin = 7;

            // With no state chosen, the filter is limited to states 2, 3, 4 and 7. When a state is
            // chosen, an empty list is passed and the data layer receives the filter as given.
            if (!filtro.CodEstadoTutela.HasValue)
            {
                //solo mostrar los estados que pueda gestionar.
                estadosGestion.Add(estGestionAprobar);
                estadosGestion.Add(estGestionRevisar);
                estadosGestion.Add(estShowSust);
                estadosGestion.Add(estShowFin);
            }
            filtro.FiltroLista = _prestacionTutelaBD.CargarFiltroReparto(filtro, estadosGestion);
        }

        /// <summary>
        /// Reassigns each listed prestación to usuarioAsig, recording the current user as the one
        /// who made the change. An empty list does nothing, and a code repeated in the list is
        /// processed again, updating the row written on the first pass.
        /// </summary>
        public void AsignarMasivo(List<decimal> prestaciones, string usuarioAsig)
        {
            decimal estadoApvalidar = 2;
            foreach (var codPre in prestaciones)
            {
                //Si la prestación está en estado 2 la asignación es de validación de documentos (1), sino de sustanciación (2)

                var prestacion = _prestacionTutelaBD.SeleccionarPrestacion(codPre);
                decimal estado;
                // State 2 means the assignment belongs to document validation (kind 1); any other
                // state is treated as sustanciación (kind 2). A code with no prestación makes this
                // comparison throw.
                if (estadoApvalidar == prestacion.CODESTADOPRESTACION)
                    
                    estado = 1;
                else
                    estado = 2;
                // Looks for an existing assignment row for this prestación and kind, so that it is
                // updated instead of inserted again.
                var asignacion=_prestacionTutelaBD.SeleccionarAsignacionDetalle(codPre,estado);
                if (asignacion == null)
                {
                    _prestacionTutelaBD.InsertarTutelaAsignacionDte(codPre, estado, usuarioAsig, Motor.Certificado.Usuario);
                    // In both branches the prestación's assigned user is also updated, so the
                    // record and the assignment detail agree.
                    _prestacionTutelaBD.ActualizarUsuario(codPre,usuarioAsig);
                }
                else
                {
                    _prestacionTutelaBD.ActualizarTutelaAsignacionDte(codPre, estado, usuarioAsig, Motor.Certificado.Usuario);
                    _prestacionTutelaBD.ActualizarUsuario(codPre, usuarioAsig);
                }
                
                
            }
        }
        #endregion
    }

}
