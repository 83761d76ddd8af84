/*
 * Serves the pages and AJAX endpoints for one family of benefit requests: finding an employee's
 * requests, creating one, loading and saving its request form, withdrawing it, and editing its
 * beneficiaries and private-fund history. Page actions fill the dropdown lists their views need
 * into ViewData, then hand lookups and writes to the process objects built in the constructor.
 * Filtro and Crear save the employee code in session under codEmpleadoPension. Crear, Desistir and
 * the posted Solicitud redirect to ProcesoPrestacion for the request they touched. Page actions
 * catch errors and show them through AgregarMensaje, while JSON actions return them in a
 * mensajeError field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG.TO;
using FendaNo.Proceso.PE.TO;
using FendaNo.Web.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using OServ = Oracle.EntityFrameworkCore;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PE;
using System.Linq.Expressions;
using MotivoDesistimiento_MPE = FendaNo.Modelo.PE.TO.MotivoDesistimiento_MPE_TO;
using ParentescoRepresentante_MPE = FendaNo.Modelo.PE.TO.ParentescoRepresentante_MPE_TO;
using EnumMotivoAcceso_TO = FendaNo.Modelo.HG.TO.EnumMotivoAcceso_TO;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action sits in the PE area and is subject to the GalbedexAuthorization policy. Filtro
    /// (POST) and both Crear actions also run their own role check through _usuarioBD.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PrestacionOtrosTramitesController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Each process object below is created once per controller instance from the injected
        /// Motor, so all of them work through the same Motor within a request.
        /// </summary>
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        /// <summary>
        /// A second ClasesGeneralesPrc from another namespace. Only BuscarCiudadExtDescripcion uses
        /// it, to look up a city description.
        /// </summary>
        private readonly FendaNo.Proceso.PP.TO.ClasesGeneralesPrc _clasesGeneralesPPPrc;
        /// <summary>
        /// The main process object. Most actions here delegate their reads, validations and writes
        /// for requests, beneficiaries and fund history to it.
        /// </summary>
        private readonly PrestacionOTPrc _prestacionOTPrc;
        /// <summary>
        /// Used for configuration reads: the document-type restriction, the fund and regime code
        /// arrays, and the CodigosFondoColpensiones list.
        /// </summary>
        private readonly PrestacionPensionPrc _prestacionPensionPrc;
        private readonly PreOTSancionMoraPrc _preOTSancionMoraPrc;
        /// <summary>
        /// Used only by CalcularEdad.
        /// </summary>
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        /// <summary>
        /// Produces the EDITAR and CONSULTAR tokens that SolicitudOT and Consultar pass to
        /// Solicitud, and that Solicitud compares with OP.
        /// </summary>
        private readonly FendaNo.BD.FM.SeguridadBD _seguridadBD;
        /// <summary>
        /// Runs the role checks for the filter search and request creation.
        /// </summary>
        private readonly FendaNo.BD.AH.UsuarioBD _usuarioBD;
        /// <summary>
        /// Assigned in the constructor. Filtro and Crear use it to write the employee code into the
        /// session.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor = null;

        /// <summary>
        /// Forwards Motor and the context accessor to the base controller, then builds each process
        /// object from the same Motor. SeguridadBD is the only one built without it.
        /// </summary>
        public PrestacionOtrosTramitesController(FendaNo.BD.Motor motor, 
            IHttpContextAccessor httpContextAccessor):base(motor, httpContextAccessor)
        {
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _clasesGeneralesPPPrc = new FendaNo.Proceso.PP.TO.ClasesGeneralesPrc(motor);
            _prestacionOTPrc = new PrestacionOTPrc(motor);
            _prestacionPensionPrc = new PrestacionPensionPrc(motor);
            _preOTSancionMoraPrc = new PreOTSancionMoraPrc(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _seguridadBD = new FendaNo.BD.FM.SeguridadBD();
            _httpContextAccessor = httpContextAccessor;
            _usuarioBD = new FendaNo.BD.AH.UsuarioBD(motor);
        }

        #region Acciones 

        /// <summary>
        /// Renders the empty search form. If loading either dropdown fails, the form still renders,
        /// with the error shown as a message.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> Filtro()
        {
            ProcesoOTFiltroViewModel_TO procesoPrestacionFiltro = new ProcesoOTFiltroViewModel_TO();
            try
            {
                CargarListaTipoPrestacionPadre();
                await CargarListaTipoDocumento();

            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(procesoPrestacionFiltro);
        }

        /// <summary>
        /// Runs a search for one employee. It checks the role first, reloads the dropdowns, rejects
        /// a missing employee code, saves the code in session, and finally replaces the posted
        /// model with the one CargarProcesoPrestacionFiltro returns.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Filtro(ProcesoOTFiltroViewModel_TO procesoPrestacionFiltro)
        {
            try
            {
                // GestionarTO and ConsultorTO are both passed to the role check. If the check
                // returns false, the exception lands in the ApplicationException handler, so the
                // posted form is redisplayed with the message and no search runs.
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO", "ConsultorTO" });
                if (!tieneRol.Result)
                    throw new System.ApplicationException("No tiene permisos para realizar esta acción.");
                // ViewData does not survive between requests, so the lists must be rebuilt on
                // every post or the redisplayed form would have empty dropdowns.
                CargarListaTipoPrestacionPadre();
                await CargarListaTipoDocumento();

                // A zero or negative code stops here. The dropdowns are already loaded, so the
                // form can still render alongside the message.
                if (procesoPrestacionFiltro.CodEmpleado <= 0)
                {
                    AgregarMensaje(new Exception("El código de empleado es requerido"));
                    return View(procesoPrestacionFiltro);
                }
                // The code is stored before the search runs, so it stays in session even if
                // CargarProcesoPrestacionFiltro throws.
                _httpContextAccessor.HttpContext.Session.SetString("codEmpleadoPension", procesoPrestacionFiltro.CodEmpleado.ToString());
                procesoPrestacionFiltro = _prestacionOTPrc.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro);
            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(procesoPrestacionFiltro);
        }

        /// <summary>
        /// Renders the empty creation form. Only GestionarTO is accepted here, whereas the search
        /// also accepts ConsultorTO. A refused user still gets the form, with the message.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> Crear()
        {
            CrearOTViewModel_TO crearViewModel = new CrearOTViewModel_TO();
            try
            {
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
                if (!tieneRol.Result)
                    throw new System.ApplicationException("No tiene permisos para realizar esta acción.");
                CargarListaTipoPrestacionPadre();
                await CargarListaTipoDocumento();

            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(crearViewModel);
        }

        /// <summary>
        /// Creates a request from the posted form. On success it redirects to the new request's
        /// page. Any exception falls through to redisplay the posted form with the message.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Crear(CrearOTViewModel_TO crearViewModel)
        {
            try
            {
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
                if (!tieneRol.Result)
                    throw new System.ApplicationException("No tiene permisos para realizar esta acción.");

                // A form posted without an entity code gets 1, so CrearProcesoPrestacion never
                // receives 0 from this action.
                if (crearViewModel.CodEntidad == 0)
                {
                    crearViewModel.CodEntidad = 1;
                }

                CargarListaTipoPrestacionPadre();
                await CargarListaTipoDocumento();

                // The employee-code check happens after the lists are reloaded, so the early
                // return below still renders full dropdowns.
                if (crearViewModel.CodEmpleado <= 0)
                {
                    AgregarMensaje(new Exception("El código de empleado es requerido"));
                    return View(crearViewModel);
                }

                _httpContextAccessor.HttpContext.Session.SetString("codEmpleadoPension", crearViewModel.CodEmpleado.ToString());

                // CrearProcesoPrestacion returns the new request's code, which becomes the
                // codPrestacion route value for the redirect.
                var codPrestacion = _prestacionOTPrc.CrearProcesoPrestacion(crearViewModel);

                // This is a permanent redirect (HTTP 301). The posted Solicitud instead uses the
                // ordinary RedirectToAction.
                return RedirectToActionPermanent(nameof(ProcesoPrestacion), new { codPrestacion = codPrestacion });
            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(crearViewModel);
        }

        /// <summary>
        /// Shows one request. A fresh model gets only CodPrestacion, and CargarProcesoOT fills in
        /// the rest and returns the model that the view receives.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            // TempData entries persist until they are read, so any VALIDACION_MENSAJES left by an
            // earlier request are dropped here and not shown on this page.
            TempData.Remove("VALIDACION_MENSAJES");
            
            var procesoPrestacionOTViewModel = new ProcesoPrestacionOTViewModel_TO();
            try
            {
                procesoPrestacionOTViewModel.CodPrestacion = codPrestacion;
                // If this throws, the view receives the model holding only CodPrestacion, plus the
                // error message.
                procesoPrestacionOTViewModel = _prestacionOTPrc.CargarProcesoOT(procesoPrestacionOTViewModel);

            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(procesoPrestacionOTViewModel);
        }

        /// <summary>
        /// Loads the withdrawal form for a request code.
        /// </summary>
        public async Task<ActionResult> Desistir(decimal codPrestacion)
        {
            var desistirModelo = new DesistirOTViewModel_TO();
            try
            {
                // The reasons list is loaded before the model, so the dropdown exists even if
                // CargarDesistir throws and the empty model is shown.
                await CargarListaMotivoDesistimiento();
                desistirModelo = _prestacionOTPrc.CargarDesistir(codPrestacion);
            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(desistirModelo);
        }

        /// <summary>
        /// Applies a withdrawal, then returns to the request page. Desistir signals failure by
        /// throwing, which keeps the user on the form with the message.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Desistir(DesistirOTViewModel_TO desistirModelo)
        {
            try
            {
                // Reloaded before Desistir runs, so a failed withdrawal still redisplays the form
                // with its reasons list.
                await CargarListaMotivoDesistimiento();

                _prestacionOTPrc.Desistir(desistirModelo);

                return RedirectToActionPermanent(nameof(ProcesoPrestacion), new { codPrestacion = desistirModelo.CodPrestacion });
            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(desistirModelo);
        }

        /// <summary>
        /// Endpoint for the cascading dropdown. It runs the same loader the pages use and returns
        /// the select list it left in ViewData as JSON, so the client gets exactly the items a page
        /// would show.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            CargarListaTipoPrestacion(codTipoPrestacionPadre);
            return Json(ViewData["ListaTipoPrestacion"]);
        }

        /// <summary>
        /// Same pattern as FiltrarListaTipoPrestacion, returning the tramite types allowed for a
        /// prestacion type.
        /// </summary>
        public ActionResult FiltrarTipoTramite(decimal codTipoPrestacion)
        {
            CargarListaTipoTramite(codTipoPrestacion);

            return Json(ViewData["ListaTipoTramite"]);
        }

        /// <summary>
        /// Builds the child-type dropdown for a parent type. For internal users asking for the
        /// Consultas parent, it keeps only children whose code is in the two-item array. Any other
        /// parent, or any request from an external user, gets every child of that parent.
        /// </summary>
        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            var listaTipoPrestacion = Enumerable.Empty<TipoPrestacionOT_MPE>();

            // A missing EsUsuarioExterno entry counts as an internal user.
            bool esUsuarioExterno = ViewData["EsUsuarioExterno"] != null && (bool)ViewData["EsUsuarioExterno"];
            if (TipoPrestacionOTEnum.Consultas == codTipoPrestacionPadre && !esUsuarioExterno)
            {
                var listaTipoPrestacionOculta = new decimal[] { TipoPrestacionOTEnum.AlertaEmbargoGALBEDEX, TipoPrestacionOTEnum.EmbargoTramiteInterno };
                listaTipoPrestacion = CargarListaPE_TO<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre && listaTipoPrestacionOculta.Contains(x.CODTIPOPRESTACION));
            }
            else
            {
                listaTipoPrestacion = CargarListaPE_TO<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre);
            }

            ViewData["ListaTipoPrestacion"] = CargarSelectList(listaTipoPrestacion, "CODTIPOPRESTACION", "TIPOPRESTACION", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        /// <summary>
        /// Two-step lookup: the TipoOTXTipoTramite link rows give the tramite codes allowed for the
        /// type, then the tramite table is filtered to those codes. A type with no link rows gives
        /// an empty code list and so an empty dropdown.
        /// </summary>
        private void CargarListaTipoTramite(decimal codTipoPrestacion)
        {
            var lsTipoOTXTipoTramite = CargarListaPE_TO<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion);
            var listId = lsTipoOTXTipoTramite.Select(c => c.CODTIPOTRAMITE).ToList();

            var lsTipoTramite = CargarListaPE_TO<TipoTramiteOT_MPE>(x => listId.Contains(x.CODTIPOTRAMITE));

            ViewData["ListaTipoTramite"] = CargarSelectList(lsTipoTramite, "CODTIPOTRAMITE", "TIPOTRAMITE", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        /// <summary>
        /// The SelectList binds its value and text through nameof, so renaming those properties on
        /// MotivoDesistimiento_MPE_TO breaks the build instead of the page.
        /// </summary>
        private async Task CargarListaMotivoDesistimiento()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaMotivoDesistimiento();
            ViewData["ListaMotivoDesistimiento"] = new SelectList(lsSel, nameof(MotivoDesistimiento_MPE.CODMOTIVODESISTIMIENTO), nameof(MotivoDesistimiento_MPE.MOTIVODESISTIMIENTO));
        }

        /// <summary>
        /// Builds the top-level type dropdown from rows with OPCIONES equal to 2, sorted by name.
        /// External users see only rows whose CODMOTIVOACCESOUE matches their access reason.
        /// Internal users see every such row except CorreccionDatosGalbedex.
        /// </summary>
        private void CargarListaTipoPrestacionPadre()
        {
            var listaTipoPrestacion = Enumerable.Empty<TipoPrestacionOT_MPE>();

            if (ViewData["EsUsuarioExterno"] != null && (bool)ViewData["EsUsuarioExterno"])
            {
                // Whenever EsUsuarioExterno is true, the MovitoAcceso entry must hold an
                // EnumMotivoAcceso_TO or this cast throws. The enum is converted to decimal so it
                // can be compared with the column.
                var motivoAccesoUE = (decimal)((EnumMotivoAcceso_TO)ViewData["MovitoAcceso"]);
                listaTipoPrestacion = CargarListaPE_TO<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2
                                                                 && x.CODMOTIVOACCESOUE == motivoAccesoUE
                                                                 ).OrderBy(o => o.TIPOPRESTACION);
            }
            else
            {
                listaTipoPrestacion = CargarListaPE_TO<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2
                                                                    && x.CODTIPOPRESTACION != TipoPrestacionOTEnum.CorreccionDatosGalbedex
                                                                    ).OrderBy(o => o.TIPOPRESTACION);
            }
            ViewData["ListaTipoPrestacionPadre"] = CargarSelectList(listaTipoPrestacion, "CODTIPOPRESTACION", "TIPOPRESTACION", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        /// <summary>
        /// Opens the request form in edit mode by sending Encriptar_TO("EDITAR") as OP.
        /// </summary>
        [HttpGet]
        public ActionResult SolicitudOT(decimal codProceso)
        {
            string opEditar = _seguridadBD.Encriptar_TO("EDITAR");
            return RedirectToAction(nameof(Solicitud), new { codProceso = codProceso, OP = opEditar });
        }

        /// <summary>
        /// Loads the form for one process. EsEditar becomes true only when OP equals
        /// Encriptar_TO("EDITAR"), so the CONSULTAR token, any other value or a missing OP leaves
        /// it false.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> Solicitud(decimal codProceso, string OP)
        {
            
            var solicitud = new SolicitudOTViewModel_TO();
            UsuarioExterno_M_TO usuarioExterno = null;

            try
            {
                // These lists don't depend on the request, and they are loaded first so they exist
                // even if CargarSolicitud throws.
                await CargarListas();

                solicitud = _prestacionOTPrc.CargarSolicitud(codProceso, usuarioExterno);

                // These lists depend on values from the loaded request, so they must follow
                // CargarSolicitud. A request without a cesantia type passes 0 to the motive
                // loader.
                CargarListaMotivo(solicitud.CodTipoPrestacionPadre, solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);
                CargarListaRadicacionPrevia(CodEmpleado, solicitud.CodTipoPrestacion);
                // DatosEmpleado must be set on the loaded model. If it is null, the
                // NullReferenceException is caught by the general handler and the view gets the
                // partly loaded model.
                CargarListaPensionReconocida(solicitud.DatosEmpleado.NumeroDocumento, solicitud.DatosEmpleado.CodTipoDocumento, solicitud.CodTipoPrestacionHomologoPensionado);
                CargarListaTipoCesantia();
                CargarListaMotivoCesantia(solicitud.CodTipoCesantia ?? 0);

                solicitud.EsEditar = _seguridadBD.Encriptar_TO("EDITAR") == OP;
                // The message stored under the key SOOTPRAPR is given to the view as its
                // confirmation text.
                solicitud.MensajeConfirmacion = Motor.LeerMensaje("SOOTPRAPR").ToString();
            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(solicitud);
        }

        /// <summary>
        /// Saves the posted form. Every list is rebuilt first, so an error can redisplay the form.
        /// The employee code comes from the CodEmpleado property rather than from the posted model.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Solicitud(SolicitudOTViewModel_TO solicitud)
        {
            try
            {
                await CargarListas();
                CargarListaMotivo(solicitud.CodTipoPrestacionPadre, solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);
                CargarListaRadicacionPrevia(CodEmpleado, solicitud.CodTipoPrestacion);
                CargarListaPensionReconocida(solicitud.DatosEmpleado.NumeroDocumento, solicitud.DatosEmpleado.CodTipoDocumento, solicitud.CodTipoPrestacionHomologoPensionado);
                CargarListaTipoCesantia();
                CargarListaMotivoCesantia(solicitud.CodTipoCesantia ?? 0);

                // ObtenerUltimaEntidad takes a list, so the single employee code is wrapped in a
                // one-item list.
                var listaCodempleado = new List<decimal>();
                listaCodempleado.Add(CodEmpleado);

                var codUltimaEntidad = _prestacionOTPrc.ObtenerUltimaEntidad(listaCodempleado);
                // The connection string is chosen from the employee's last entity and is handed to
                // CargarSolicitud together with the posted model.
                var cadenaConexion = _prestacionOTPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);

                _prestacionOTPrc.CargarSolicitud(solicitud, cadenaConexion);

                // Uses the CodPrestacion carried by the posted model, which the CargarSolicitud
                // call above receives as well.
                return RedirectToAction(nameof(ProcesoPrestacion), new { codPrestacion = solicitud.CodPrestacion });
            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(solicitud);
        }

        /// <summary>
        /// Opens a request's form read-only. It orders the request's process rows by
        /// CODPROCESOPRESTACION and takes the last, so for processes 10, 12 and 11 it opens 12. The
        /// request needs at least one process row, because reading the code from a null
        /// LastOrDefault throws outside any handler.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            var lsProceso = _prestacionOTPrc.SeleccionarProcesoPrestacion(codPrestacion);
            var codProceso = lsProceso.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
            var mensaje = _seguridadBD.Encriptar_TO("CONSULTAR");
            return RedirectToAction(nameof(Solicitud), new { codProceso = codProceso, OP = mensaje });
        }



        /// <summary>
        /// Returns the filing and act data of an earlier request as JSON. Dates use
        /// ToShortDateString in the server's current culture and become empty strings when absent.
        /// Amounts and references pass through unchanged.
        /// </summary>
        [HttpPost]
        public ActionResult ObtenerRadicados(decimal codPrestacionRef, decimal codPrestacion, string tipo)
        {
            try
            {
                // The earlier request is matched by both code and TIPO in ListaPrestacionPrevias.
                // When nothing matches, FirstOrDefault yields null and that null is passed to
                // ObtenerRadicados as is.
                var prestacionEconomicaPrevia = _prestacionOTPrc.ListaPrestacionPrevias.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionRef &&
                                                                                                            x.TIPO == tipo);
                var data = _prestacionOTPrc.ObtenerRadicados(prestacionEconomicaPrevia, codPrestacionRef, codPrestacion);

                return Json(new
                {
                    estado = 1,
                    numeroRadicado = data.NumRadicado,
                    fechaRadicado = data.FechaRadicado.HasValue ? data.FechaRadicado.Value.ToShortDateString() : string.Empty,
                    numeroActo = data.NumActo,
                    fechaActo = data.FechaActo.HasValue ? data.FechaActo.Value.ToShortDateString() : string.Empty,
                    fechaNotificacion = data.FechaNotificacion.HasValue ? data.FechaNotificacion.Value.ToShortDateString() : string.Empty,
                    fechaStatus = data.FechaStatusRef.HasValue ? data.FechaStatusRef.Value.ToShortDateString() : string.Empty,
                    valorMesadaStatus = data.ValorMesadaStatusRef,
                    fechaEfectividad = data.FechaEfectividadRef.HasValue ? data.FechaEfectividadRef.Value.ToShortDateString() : string.Empty,
                    valorMesadaEfectividad =data.ValorMesadaEfectividadRef,
                    numVinculacionRef=data.NumVinculacionRef
                });
            }
            catch (Exception ex)
            {
                // A failure returns only mensajeError, without estado, so the client has to test
                // for estado 1 to detect success.
                return Json(new { mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Returns only the status and effectivity data for a recognized pension, chosen by its
        /// NumVinculacionRef, formatted the same way as ObtenerRadicados.
        /// </summary>
        [HttpPost]
        public ActionResult ObtenerRadicadosPension(decimal codPrestacion, decimal numVinculacionRef)
        {
            try
            {
                var data = _prestacionOTPrc.ObtenerRadicadosPension(codPrestacion, numVinculacionRef);

                return Json(new
                {
                    estado = 1,
                    fechaStatus = data.FechaStatusRef.HasValue ? data.FechaStatusRef.Value.ToShortDateString() : string.Empty,
                    valorMesadaStatus = data.ValorMesadaStatusRef,
                    fechaEfectividad = data.FechaEfectividadRef.HasValue ? data.FechaEfectividadRef.Value.ToShortDateString() : string.Empty,
                    valorMesadaEfectividad = data.ValorMesadaEfectividadRef
                });
            }
            catch (Exception ex)
            {
                return Json(new { mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Stores the status date, which may be null. GuardarHistoriaFondoPrivado refuses to save
        /// fund history until the request has one.
        /// </summary>
        [HttpPost]
        public ActionResult ActualizarFechaStatus(decimal codPrestacion, DateTime? fechaStatus)
        {
            try
            {
                _prestacionOTPrc.ActualizarFechaStatus(codPrestacion, fechaStatus);
                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Clears the earlier-request reference of the given TIPO. The JSON shape matches the other
        /// small update endpoints: estado 1 on success, or mensajeError alone on failure.
        /// </summary>
        [HttpPost]
        public ActionResult ResetRadicadoPrevioOT(decimal codPrestacion, string tipo)
        {
            try
            {
                _prestacionOTPrc.ResetRadicadoPrevioOT(codPrestacion, tipo);
                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { mensajeError = ex.Message });
            }
        }


        /// <summary>
        /// The pension counterpart of ResetRadicadoPrevioOT; it takes no TIPO argument.
        /// </summary>
        [HttpPost]
        public ActionResult ResetRadicadoPrevioPensionOT(decimal codPrestacion)
        {
            try
            {
                _prestacionOTPrc.ResetRadicadoPrevioPensionOT(codPrestacion);
                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// ValidarSolicitud signals a rule violation by throwing. This action turns that into
        /// estado 0 plus the message, so the client can branch on estado alone.
        /// </summary>
        public JsonResult ValidarSolicitud(decimal codPrestacion, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            try
            {
                _prestacionOTPrc.ValidarSolicitud(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { estado = 0, mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Loads the request form's lists that don't depend on the request, in sequence; each await
        /// finishes before the next starts. ListaTipoDocumento here is the restricted list from
        /// CargarListaTipoDocumento.
        /// </summary>
        private async Task CargarListas()
        {
            TempData.Remove("VALIDACION_MENSAJES");
            CargarListaParentesco();
            await CargarListaTipoCuenta();
            await CargarListaBanco();
            CargarListaTipoFallo();
            await CargarListaTipoDocumento();
            CargarListaInstancia();
        }

        /// <summary>
        /// Motives are keyed by all three codes together, so a mismatch on any one of them gives an
        /// empty dropdown.
        /// </summary>
        private void CargarListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var lsMotivo = CargarListaPE_TO<PrestacionOTMotivo_VPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre &&
                                                                        x.CODTIPOPRESTACION == codTipoPrestacion &&
                                                                        x.CODTIPOTRAMITE == codTipoTramite);
            ViewData["ListaMotivo"] = CargarSelectList(lsMotivo, "CODMOTIVO", "MOTIVO", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        /// <summary>
        /// Offers the employee's earlier requests of the same type. Each option's value is
        /// CODPRESTACIONECONOMICA and its text comes from RADICADOXAA.
        /// </summary>
        private void CargarListaRadicacionPrevia(decimal codEmpleado, decimal codTipoPrestacion)
        {
            var lsPrestacionPrevias = CargarListaPE_TO<PrestacionPrevias_VPE>(x => x.CODEMPLEADO == codEmpleado
                                                                                 && x.CODTIPOPRESTACION == codTipoPrestacion
                );
            ViewData["ListaRadicacionPrevia"] = CargarSelectList(lsPrestacionPrevias, "CODPRESTACIONECONOMICA", "RADICADOXAA", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        /// <summary>
        /// Option values are NumVinculacionRef, and the text joins the filing and act numbers, so
        /// NumeroRadicado 123 and NumeroActo 45 show "Radicado: 123 / Acto: 45". A null or empty
        /// result stores an empty list, so the view still finds a list under the key.
        /// </summary>
        private void CargarListaPensionReconocida(string numDocumento, decimal codTipoDocumento, decimal codTipoPrestacion)
        {
            var lsPensiones = _prestacionOTPrc.ObtenerListaPensionReconocida(numDocumento, codTipoDocumento, codTipoPrestacion);
            if (lsPensiones != null && lsPensiones.Any())
            {
                var lsPensionesMapped = lsPensiones.Select(x => new
                                                             { key = x.NumVinculacionRef, value = $"Radicado: {x.NumeroRadicado} / Acto: {x.NumeroActo}" }).ToList();

                ViewData["ListaPensionReconocida"] = CargarSelectList(lsPensionesMapped, "key", "value",
                                                                        agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
            }
            else
                ViewData["ListaPensionReconocida"] = new List<SelectListItem>();

        }

        /// <summary>
        /// Builds two lists from the same relationship table: ListaParentesco with every row, and
        /// ListaParentescoBen without the codes read from the PREOT_NOPARENTESCO setting.
        /// </summary>
        private void CargarListaParentesco()
        {
            // Despite the local's name, this is a PrestacionPrc, created on each call only to read
            // the setting.
            var clasesGeneralesPrc = new FendaNo.Proceso.PE.TO.PrestacionPrc(Motor);
            var listaNo = clasesGeneralesPrc.ObtenerListaDecimalConfig(Motor, "PREOT_NOPARENTESCO", "13,14");
            var lsParentesco = CargarListaPE_TO<ParentescoRepresentante_MPE>().ToList();
            ViewData["ListaParentesco"] = CargarSelectList(lsParentesco, "CODPARENTESCO", "PARENTESCO", agregarItemTodo: false, agregarItemSeleccionar: false, agregarItemNinguno: false);
            // FindAll returns a new list, and the full list has already been turned into
            // ListaParentesco, so the filtering affects only the beneficiary list.
            lsParentesco = lsParentesco.FindAll(x => !listaNo.Contains(x.CODPARENTESCO));
            ViewData["ListaParentescoBen"] = CargarSelectList(lsParentesco, "CODPARENTESCO", "PARENTESCO", agregarItemTodo: false, agregarItemSeleccionar: false, agregarItemNinguno: false);
        }

        private async Task CargarListaTipoCuenta()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoCuenta();
            ViewData["ListaTipoCuenta"] = new SelectList(lsSel, nameof(CuentaTipo_MPP.CODCUENTATIPO), nameof(CuentaTipo_MPP.CUENTATIPO));
        }

        private async Task CargarListaBanco()
        {
            var lista = await _clasesGeneralesPrc.CargarListaBanco(false, false, false);
            ViewData["ListaBanco"] = new SelectList(lista, nameof(Banco_MFM.CODBANCO), nameof(Banco_MFM.BANCO));
        }

        /// <summary>
        /// Rows with code 0 are left out and the rest are sorted by code. CargarListaInstancia does
        /// the same for instances.
        /// </summary>
        private void CargarListaTipoFallo()
        {
            var listaTipoFallo = CargarListaPE_TO<TipoOTFallo_MPE>(x => x.CODTIPOFALLO != 0).OrderBy(x => x.CODTIPOFALLO);
            ViewData["ListaTipoFallo"] = CargarSelectList(listaTipoFallo, "CODTIPOFALLO", "TIPOFALLO", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        private void CargarListaInstancia()
        {
            var listaTipoInstancia = CargarListaPE_TO<TipoOTInstancia_MPE>(x => x.CODTIPOINSTANCIA != 0).OrderBy(x => x.CODTIPOINSTANCIA);
            ViewData["ListaInstancia"] = CargarSelectList(listaTipoInstancia, "CODTIPOINSTANCIA", "TIPOINSTANCIA", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        /// <summary>
        /// Document types are limited by the PREPENTIPDOC setting. CargarListaTipoDocumentoTodos
        /// writes the same ViewData key without that limit, so whichever of the two runs last
        /// decides the dropdown.
        /// </summary>
        private async Task CargarListaTipoDocumento()
        {
            var tipo = _prestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "PREPENTIPDOC", "1");
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento(tipo);
            ViewData["ListaTipoDocumento"] = new SelectList(lsSel, nameof(TipoDocumento_MPP.CODTIPODOCUMENTO), nameof(TipoDocumento_MPP.TIPODOCUMENTO));
        }

        /// <summary>
        /// Fills ListaCiudad with CIUDADEXT as the text, for the beneficiary editor.
        /// </summary>
        private async Task CargarListaCiudad()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaCiudadColombia();
            ViewData["ListaCiudad"] = new SelectList(lsSel, nameof(CiudadColombia_VPP.CODCIUDAD), nameof(CiudadColombia_VPP.CIUDADEXT));
        }

        /// <summary>
        /// Unrestricted document types, used by the beneficiary actions in place of the
        /// PREPENTIPDOC-limited list.
        /// </summary>
        private async Task CargarListaTipoDocumentoTodos()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento();
            ViewData["ListaTipoDocumento"] = new SelectList(lsSel, nameof(TipoDocumento_MPP.CODTIPODOCUMENTO), nameof(TipoDocumento_MPP.TIPODOCUMENTO));
        }

        private async Task CargarListaFondoPrivado()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaFondoPrivado();
            ViewData["ListaFondoPrivado"] = new SelectList(lsSel, nameof(FondoPrivado_MPE.CODFONDOPRIVADO), nameof(FondoPrivado_MPE.FONDOPRIVADO));
        }

        /// <summary>
        /// Validates and saves one private-fund history row. A fund in the CODFONPRIVADO array is
        /// refused only when the pension regime is also in the LEY33DE1985 array. For example, a
        /// listed fund with a null CodRegimenPension is accepted.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarHistoriaFondoPrivado(HistoriaOTFondoPrivado_M_TO modelo)
        {
            try
            {
                CargarListaFondoPrivado();

                var codFondoPrivadoNoVálidos = _prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                var codRegimenNoValidos = _prestacionPensionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                if (codFondoPrivadoNoVálidos.Contains(modelo.CodFondoPrivado) && CodRegimenPension.HasValue && codRegimenNoValidos.Contains(CodRegimenPension.Value))
                    throw new System.ApplicationException("Fondo no válido.");

                // Reads the request to get its status date. The row must already have FECHASTATUS,
                // which is passed to the save as its reference date.
                var prestacionPen = _prestacionOTPrc.SeleccionarPrestacionPen(modelo.CodPrestacion);
                var tipoPrestacionOT = _prestacionOTPrc.SeleccionarTipoPrestacionOT(prestacionPen.CODTIPOPRESTACION);
                if (!prestacionPen.FECHASTATUS.HasValue)
                    throw new System.ApplicationException("Seleccionar Fecha Status");

                _prestacionOTPrc.GuardarHistoriaFondoPrivado(modelo, prestacionPen.FECHASTATUS.Value);

                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { estado = 0, mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Returns a blank fund-history editor. The action is synchronous, so the async fund list
        /// is awaited with GetAwaiter().GetResult() before the partial renders.
        /// </summary>
        public ActionResult AdicionarHistoriaFondoPrivado()
        {
            var pensionHistoria = new HistoriaOTFondoPrivado_M_TO();

            CargarListaFondoPrivado().GetAwaiter().GetResult();
            return PartialView("_HistoriaFondoPrivado", pensionHistoria);
        }

        /// <summary>
        /// Renders the fund history and recomputes its totals. Total days come from the history
        /// normalized by CargarHistoriaFondosNormalizadas against FECHASTATUS, or FECHASOLICITUD
        /// when that is unset, and are written back through ActualizarDiasFondosPrivados. Total
        /// weeks come from the rows before normalization.
        /// </summary>
        public ActionResult CargarHistoriaFondosPrivados(decimal codPrestacion)
        {
            var lstHistoria = new List<HistoriaOTFondoPrivado_M_TO>();

            // totalDias stays null when there is no history, and null is then written back.
            // totalSemanas starts at 0.
            decimal? totalDias = null;
            decimal? totalSemanas = 0;

            try
            {
                lstHistoria = _prestacionOTPrc.CargarHistoriaFondosPrivados(codPrestacion);
                if (lstHistoria.Any())
                {
                    var codRegimenNoValidos = _prestacionPensionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                    var fondosprivados = _prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                    var listaFondos = _prestacionPensionPrc.CodigosFondoColpensiones();
                    // For regimes in the LEY33DE1985 array, rows of CODFONPRIVADO funds are
                    // dropped. They are excluded from both totals and from the rendered list.
                    if (CodRegimenPension.HasValue && codRegimenNoValidos.Contains(CodRegimenPension.Value))
                        lstHistoria = lstHistoria.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

                    var prestacionPen = _prestacionOTPrc.SeleccionarPrestacionPen(codPrestacion);

                    var historiaNormalizadas = _prestacionOTPrc.CargarHistoriaFondosNormalizadas(lstHistoria,
                                                    prestacionPen.FECHASTATUS ?? prestacionPen.FECHASOLICITUD);

                    totalDias = historiaNormalizadas.Sum(a => a.Dias);

                    // For funds in CodigosFondoColpensiones the stored Semanas is added as is. For
                    // other funds, weeks are derived from days: Dias 100 adds 100/7 ≈ 14.2857 to
                    // the total and sets the row's Semanas to 14.29.
                    foreach (var item in lstHistoria)
                    {
                        if (listaFondos.Contains(item.CodFondoPrivado))
                            totalSemanas += item.Semanas;
                        else
                        {
                            totalSemanas += item.Dias / 7;
                            item.Semanas = System.Math.Round(item.Dias / 7, 2);
                        }
                    }
                }

                // Runs even when the history is empty, so the stored day total is refreshed on
                // every load that gets this far.
                _prestacionOTPrc.ActualizarDiasFondosPrivados(codPrestacion, totalDias);

                // The total is rounded to two places, then formatted with "#0", which drops the
                // decimals: 14.2857 becomes 14.29 and displays as 14.
                ViewData["TotalSemanas"] = Math.Round(totalSemanas ?? 0, 2).ToString("#0");
            }
            catch (Exception ex)
            {
                // On failure the partial still renders, with whatever list was loaded and the
                // message in ViewData. If the failure comes before ActualizarDiasFondosPrivados,
                // the stored total is not updated.
                ViewData["MensajeError"] = "Error cargando la historia de fondos privados: " + ex.Message;
            }

            return PartialView("_ListaHistoriaFondosPrivados", lstHistoria);
        }

        [HttpPost]
        public JsonResult EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            try
            {
                _prestacionOTPrc.EliminarHistoriaFondoPrivado(codPensionFondoPrivado);
                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { estado = 0, mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Passes the date text as received to CalcularEdad, which returns the age text and also
        /// supplies fechaNombres through its out parameter.
        /// </summary>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                string fechaNombres;

                string edad = _prestacionEconomicaPrc.CalcularEdad(fechaNacimiento, out fechaNombres);
                return Json(new { estado = 1, edad = edad, fechaNombres = fechaNombres });
            }
            catch (Exception ex)
            {
                return Json(new { estado = 0, mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Loads every list the beneficiary editor uses, including the unrestricted document types,
        /// each awaited synchronously, and then returns a blank editor.
        /// </summary>
        public ActionResult AdicionarBeneficiario()
        {
            var pensionBeneficiario = new PrestacionOTBeneficiario_TO();
            CargarListaTipoDocumentoTodos().GetAwaiter().GetResult();
            CargarListaParentesco();
            CargarListaBanco().GetAwaiter().GetResult();
            CargarListaTipoCuenta().GetAwaiter().GetResult();
            CargarListaCiudad().GetAwaiter().GetResult();

            return PartialView("_Beneficiario", pensionBeneficiario);
        }

        /// <summary>
        /// Loads the beneficiary list and the lists its rows use. On failure the partial shows the
        /// empty list with the message in ViewData.
        /// </summary>
        public ActionResult CargarBeneficiarios(decimal codPrestacion)
        {
            var lstBeneficiario = new List<PrestacionOTBeneficiario_M_TO>();

            try
            {
                var prestacionOT = _prestacionOTPrc.SeleccionarPrestacionOT(codPrestacion);
                CargarListaTipoDocumentoTodos().GetAwaiter().GetResult();
                CargarListaParentesco();
                CargarListaBanco().GetAwaiter().GetResult();
                CargarListaTipoCuenta().GetAwaiter().GetResult();
                CargarListaCiudad().GetAwaiter().GetResult();
                lstBeneficiario = _prestacionOTPrc.CargarBeneficiarios(codPrestacion);

            }
            catch (Exception ex)
            {
                ViewData["MensajeError"] = "Error cargando los beneficiarios: " + ex.Message;
            }

            return PartialView("_ListaBeneficiario", lstBeneficiario);
        }

        [HttpPost]
        public JsonResult GuardarBeneficiario(PrestacionOTBeneficiario_TO pensionBeneficiario)
        {
            try
            {
                // Copies the posted fields one by one into the storage entity. A field added to
                // both types must also be added here, or it will not reach GuardarBeneficiario.
                var beneficiario = new PrestacionOTBeneficiario_MPE
                {
                    CODPRESTACIONOTBENEFICIARIO = pensionBeneficiario.CODPRESTACIONOTBENEFICIARIO,
                    CODPRESTACION = pensionBeneficiario.CODPRESTACION,
                    NOMBRECOMPLETO = pensionBeneficiario.NOMBRECOMPLETO,
                    NOMBRE1 = pensionBeneficiario.NOMBRE1,
                    NOMBRE2 = pensionBeneficiario.NOMBRE2,
                    APELLIDO1 = pensionBeneficiario.APELLIDO1,
                    APELLIDO2 = pensionBeneficiario.APELLIDO2,
                    CODTIPODOCUMENTO = pensionBeneficiario.CODTIPODOCUMENTO,
                    NUMDOCUMENTO = pensionBeneficiario.NUMDOCUMENTO,
                    CODPARENTESCO = pensionBeneficiario.CODPARENTESCO,
                    FECHANACIMIENTO = pensionBeneficiario.FECHANACIMIENTO,
                    EDAD = pensionBeneficiario.EDAD,
                    DIRECCION = pensionBeneficiario.DIRECCION,
                    PORCENTAJEPAGO = pensionBeneficiario.PORCENTAJEPAGO,
                    PORCENTAJEPAGOREF = pensionBeneficiario.PORCENTAJEPAGOREF,
                    EMAIL = pensionBeneficiario.EMAIL,
                    TELEFONO = pensionBeneficiario.TELEFONO,
                    CODCIUDAD = pensionBeneficiario.CODCIUDAD,
                    TIENEDISCAPACIDAD = pensionBeneficiario.TIENEDISCAPACIDAD,
                    PORCENTAJEINVALIDEZ = pensionBeneficiario.PORCENTAJEINVALIDEZ,
                    RPTECODTIPODOCUMENTO = pensionBeneficiario.RPTECODTIPODOCUMENTO,
                    RPTENUMDOCUMENTO = pensionBeneficiario.RPTENUMDOCUMENTO,
                    RPTENOMBRECOMPLETO = pensionBeneficiario.RPTENOMBRECOMPLETO,
                    RPTEAPELLIDO1 = pensionBeneficiario.RPTEAPELLIDO1,
                    RPTEAPELLIDO2 = pensionBeneficiario.RPTEAPELLIDO2,
                    RPTENOMBRE1 = pensionBeneficiario.RPTENOMBRE1,
                    RPTENOMBRE2 = pensionBeneficiario.RPTENOMBRE2,
                    RPTEDIRECCION = pensionBeneficiario.RPTEDIRECCION,
                    RPTECODCIUDAD = pensionBeneficiario.RPTECODCIUDAD,
                    RPTETELEFONO = pensionBeneficiario.RPTETELEFONO,
                    RPTEEMAIL = pensionBeneficiario.RPTEEMAIL,
                    RPTERELACION = pensionBeneficiario.RPTERELACION,
                    SUSPENDIDO=pensionBeneficiario.SUSPENDIDO,
                    ESPREVIO=pensionBeneficiario.ESPREVIO,
                    MENSAJEPAGO=pensionBeneficiario.MENSAJEPAGO,
                    CODBANCO=pensionBeneficiario.CODBANCO,
                    CODCUENTATIPO=pensionBeneficiario.CODCUENTATIPO,
                    NUMCUENTA=pensionBeneficiario.NUMCUENTA
                };

                _prestacionOTPrc.GuardarBeneficiario(beneficiario);

                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { estado = 0, mensajeError = ex.Message });
            }
        }

        [HttpPost]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                // The existence check comes first, so an unknown code gets a message naming the
                // code instead of whatever EliminarBeneficiario would report.
                var prestacionOTBeneficiario = _prestacionOTPrc.SeleccionarBeneficiario(codBeneficiario);
                if (prestacionOTBeneficiario == null)
                    throw new System.ApplicationException($"No se encontró el beneficiario con código {codBeneficiario}");

                _prestacionOTPrc.EliminarBeneficiario(codBeneficiario);

                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { estado = 0, mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Renders the shared Buscar partial, configured through ViewBag: the names of the code and
        /// description fields, their initial values, the label, the required flag and whether the
        /// description can be edited. NombreAccion carries the URL of BuscarCiudadExtDescripcion.
        /// </summary>
        public PartialViewResult BuscarCiudadExt(string CampoCodigo = "CodCiudad",
                                          string CampoDescripcion = "Ciudad",
                                          string CodCiudad = "",
                                          string Ciudad = "",
                                          string CampoEtiqueta = "Ciudad",
                                          bool EsRequerido = false,
                                          bool CampoDescripcionHabilitado = false)
        {

            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCiudad;
            ViewBag.Descripcion = Ciudad;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.NombreAccion = this.Url.Action("BuscarCiudadExtDescripcion");

            return PartialView("Buscar");
        }

        /// <summary>
        /// Returns a city code's description as plain text. A blank code and any lookup failure
        /// both return an empty string, so the caller cannot tell them apart.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            string descripcion = string.Empty;
            try
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = _clasesGeneralesPPPrc.ValidarCiudadColombiaExt(Codigo);
            }
            catch
            {
                descripcion = string.Empty;
            }


            return Content(descripcion);
        }

        #endregion Acciones 

        private void ModificarBeneficiariosOT(decimal codPrestacion, decimal codPrestacionRef, string modo, string tipo)
        {
        }

        private void ModificarFondosPrivadoOT(decimal codPrestacion, decimal codPrestacionRef, string modo)
        {
        }

        [HttpGet]
        public ActionResult SancionMora(decimal codPrestacion) 
        {
            var sancionMoraMViewModel = new PrestacionOTSancionMora_M_TO();
            try
            { 
            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(sancionMoraMViewModel);
        }


        /// <summary>
        /// Fills ListaSancionMoraRespuesta with every response row, unfiltered.
        /// </summary>
        private void CargarListaSancionMoraRespuesta()
        {
            var lsMotivoSancion = CargarListaPE_TO<SancionMoraRespuesta_MPE_TO>();
            ViewData["ListaSancionMoraRespuesta"] = CargarSelectList(lsMotivoSancion, "CODSANCIONMORARESPUESTA", "SANCIONMORARESPUESTA", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        /// <summary>
        /// Every cesantia type row, unfiltered. The selected type then drives
        /// CargarListaMotivoCesantia.
        /// </summary>
        private void CargarListaTipoCesantia()
        {
            var lsTipoCesantia = CargarListaPE_TO<PresOTTipoCes_TPE>();
            ViewData["ListaTipoCesantia"] = CargarSelectList(lsTipoCesantia, "CODTIPOCES", "TIPOCES", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
        }

        /// <summary>
        /// Endpoint for the cascading cesantia-motive dropdown. It returns the select list that
        /// CargarListaMotivoCesantia leaves in ViewData.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaMotivoCesantia(decimal codTipoCesantia)
        {
            CargarListaMotivoCesantia(codTipoCesantia);

            return Json(ViewData["ListaMotivoCesantia"]);
        }

        /// <summary>
        /// The allowed motive codes for a type come from the setting named PREOT_TXM_HL_ followed
        /// by the type code, so type 3 reads PREOT_TXM_HL_3. A value such as "4,7" is split on
        /// commas and parsed into decimals, and only motives with FASE 1 and a code in that list
        /// are kept.
        /// </summary>
        private void CargarListaMotivoCesantia(decimal codTipoCesantia)
        {
            // decimal.Parse throws on any blank or non-numeric entry, such as the empty piece left
            // by a trailing comma. From Solicitud that exception reaches the general handler.
            var listaTipoCesantiaxMotivoCesantia = FendaNo.BD.MotorExtension.LeerConfiguracion2(Motor, $"PREOT_TXM_HL_{codTipoCesantia}", "0")
                                        .Split(',').Select(decimal.Parse).ToList();

            var lsMotivoCesantia = CargarListaPE_TO<PresOTCesMotivo_TPE>(x => x.FASE ==1
                                    && listaTipoCesantiaxMotivoCesantia.Contains(x.CODMOTIVOCES));
            ViewData["ListaMotivoCesantia"] = CargarSelectList(lsMotivoCesantia, "CODMOTIVOCES", "MOTIVO", agregarItemSeleccionar: false, agregarItemTodo: false, agregarItemNinguno: false);
            
        }


    }
}
