/*
 * Serves the web screens for a pension benefit request: it sends each request to the screen for
 * its pension category, loads and redisplays the request form, passes form button presses to the
 * request process layer, and answers small JSON validation calls. SolicitudPensionIndex and
 * Consultar look up the process, the benefit and the pension type, then redirect to the category's
 * action with an encrypted OP token; the target action compares that token to decide whether the
 * form is editable. Every form action first fills ViewData and ViewBag with the dropdown lists its
 * view needs, so the view can still render when a later step fails and only a message is added.
 * The private-fund history section adds, saves, lists and deletes history rows through the benefit
 * process object, and it writes the day total back each time the list is loaded.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE.TO;
using FendaNo.Proceso.PP.TO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClasesGeneralesPrc = FendaNo.Proceso.PE.TO.ClasesGeneralesPrc;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Controller in the PE area, open only to users who pass the named authorization policy; the
    /// motor and HTTP context accessor are handed to the base controller, which supplies Motor,
    /// CodEmpleado, CodEntidad, CodRegimenPension and the message and select-list helpers used
    /// below.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class GalbedexSolicitudPrestacionPensionController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Reads process records: a single process by its code, or every process of a benefit.
        /// </summary>
        private readonly ProcesoPrestacionPensionPrc _procesoPrestacionPensionPrc;
        /// <summary>
        /// Benefit process object used for benefit and pension-type lookups, configuration reads,
        /// validations and the private-fund history operations.
        /// </summary>
        private readonly PrestacionPensionPrc _prestacionPensionPrc;
        private readonly SolicitudPrestacionPensionPrc _solicitudPrestacionPensionPrc;
        /// <summary>
        /// Produces the encrypted OP tokens; edit mode works only if the same text always yields
        /// the same token.
        /// </summary>
        private readonly SeguridadBD _seguridadBD;
        /// <summary>
        /// General-lists object from the PP namespace, used only for the address nomenclature
        /// lists; the alias ClasesGeneralesPrc points to the PE one in the next field.
        /// </summary>
        private readonly FendaNo.Proceso.PP.TO.ClasesGeneralesPrc _clasesGeneralesPpPrc;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;

        /// <summary>
        /// Each process object is built per controller instance from the injected motor;
        /// SeguridadBD takes no motor.
        /// </summary>
        public GalbedexSolicitudPrestacionPensionController(Motor motor, IHttpContextAccessor httpContextAccessor) : base(motor, httpContextAccessor)
        {
            _procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(motor);
            _prestacionPensionPrc = new PrestacionPensionPrc(motor);
            _solicitudPrestacionPensionPrc = new SolicitudPrestacionPensionPrc(motor);
            _seguridadBD = new SeguridadBD();
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _clasesGeneralesPpPrc = new FendaNo.Proceso.PP.TO.ClasesGeneralesPrc(motor);
        }

        [HttpGet]
        public ActionResult SolicitudPensionIndex(decimal codProcesoPension)
        {
            // Process, then benefit, then pension type: each lookup needs the code read from the
            // one before it.
            var procesoPrestacion = _procesoPrestacionPensionPrc.Seleccionar(codProcesoPension);
            var prestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(procesoPrestacion.CODPRESTACION);
            var tipoPension = _prestacionPensionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION);

            // Token that the target action compares to its OP argument to set EsEditar to true.
            var editando = _seguridadBD.Encriptar_TO("EDITAR");

            // The decimal category code is cast to int and then to the enum; a category outside
            // the four handled cases throws NotSupportedException instead of redirecting.
            switch ((EnumCategoriaPension_TO)(int)tipoPension.CODCATEGORIAPENSION)
            {
                case EnumCategoriaPension_TO.Comun:
                    return RedirectToAction(nameof(SolicitudPension), new { codProcesoPension, OP = editando });
                case EnumCategoriaPension_TO.Fallecido:
                    return RedirectToAction(nameof(SolicitudPensionFallecido), new { codProcesoPension, OP = editando });
                case EnumCategoriaPension_TO.Invalidez:
                    return RedirectToAction(nameof(SolicitudPensionInvalidez), new { codProcesoPension, OP = editando });
                case EnumCategoriaPension_TO.Ajuste:
                    // Passed as a string literal because no action with this name appears in this
                    // controller.
                    return RedirectToAction("SolicitudPensionAjuste", new { codProcesoPension, OP = editando });
                default:
                    throw new NotSupportedException();
            }
        }

        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            // Loads every process of the benefit so that the view can open on the most recent one.
            var listPrestaciones = _procesoPrestacionPensionPrc.SeleccionarProcesoPrestacion(codPrestacion);
            // Sorting by process code and taking the last item picks the highest code, for example
            // 12 from codes 7, 12 and 9.
            var lastCodProceso = listPrestaciones.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault().CODPROCESOPRESTACIONPENSION;
            var prestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
            var tipoPension = _prestacionPensionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION);

            // Unlike EDITAR, this token never matches in the target action, so the form opens
            // read-only.
            var consultando = _seguridadBD.Encriptar_TO("CONSULTAR");

            switch ((EnumCategoriaPension_TO)(int)tipoPension.CODCATEGORIAPENSION)
            {
                case EnumCategoriaPension_TO.Comun:
                    return RedirectToAction(nameof(SolicitudPension), new { codProcesoPension = lastCodProceso, OP = consultando });
                case EnumCategoriaPension_TO.Fallecido:
                    return RedirectToAction(nameof(SolicitudPensionFallecido), new { codProcesoPension = lastCodProceso, OP = consultando });
                case EnumCategoriaPension_TO.Invalidez:
                    return RedirectToAction(nameof(SolicitudPensionInvalidez), new { codProcesoPension = lastCodProceso, OP = consultando });
                case EnumCategoriaPension_TO.Ajuste:
                    return RedirectToAction("SolicitudPensionAjuste", new { codProcesoPension = lastCodProceso, OP = consultando });
                default:
                    throw new NotSupportedException();
            }
        }

        //CU_PE_007 Solicitud de Prestacion Pension Sobreviviente
        public async Task<ActionResult> SolicitudPension(decimal codProcesoPension, string OP)
        {
            // Starts with an empty model, so if loading fails the view still gets an object and
            // shows the message added in the catch.
            SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPensionViewModel = new SolicitudPrestacionPensionViewModel_TO();
            try
            {
                await CargarListas();
                // The category code is passed here as the literal 1, while the other two forms
                // pass an enum value.
                await CargarListaTipoPension(1);
                // Replaces the empty model with the request loaded for this process code.
                solicitudPrestacionPensionViewModel = _solicitudPrestacionPensionPrc.CargarSolicitudPension(codProcesoPension);
                // EsEditar is true only when OP equals the encrypted EDITAR token; a missing OP or
                // the CONSULTAR token leaves it false.
                solicitudPrestacionPensionViewModel.EsEditar = _seguridadBD.Encriptar_TO("EDITAR") == OP;
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks do the same thing: record the message and fall through to
                // redisplay the view.
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(solicitudPrestacionPensionViewModel);
        }

        [HttpPost]
        public async Task<ActionResult> SolicitudPension(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension, string definir, string aceptar, string definirEmp)
        {
            try
            {
                // Lists are loaded before any branch runs, because every path except a successful
                // save ends by redisplaying this view.
                await CargarListas();
                await CargarListaTipoPension(1);
                if (!string.IsNullOrWhiteSpace(definir))
                {
                    // Each branch first completes the posted model through CargarSolicitudPension,
                    // so the later call works on a filled-in request rather than on the raw form
                    // fields.
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    // The logged-in employee code from the base controller is passed so the
                    // process layer can record who defined the type.
                    _solicitudPrestacionPensionPrc.DefinirTipoPension(solicitudPrestacionPension, CodEmpleado);
                }
                else if (!string.IsNullOrWhiteSpace(definirEmp))
                {
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    _solicitudPrestacionPensionPrc.DefinirTipoPensionElegida(solicitudPrestacionPension, CodEmpleado);
                }
                else if (!string.IsNullOrWhiteSpace(aceptar))
                {
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    // Saves the request and, only when that succeeds, leaves the form; a failure
                    // throws and the posted model is shown again with the error.
                    _solicitudPrestacionPensionPrc.GuardarSolicitudPrestacionPension(solicitudPrestacionPension);

                    // Permanent redirect (HTTP 301) to the ProcesoPrestacionPension action of the
                    // ProcesoPrestacionPension controller for the same benefit.
                    return RedirectToActionPermanent("ProcesoPrestacionPension",
                        "ProcesoPrestacionPension",
                        new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                }
                else
                {
                    // Reached when no known button value was posted; the catch below turns it into
                    // a page message.
                    throw new ApplicationException("Acción desconocida");
                }
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // Redisplays the posted model, including anything the define branches set on it.
            return View(solicitudPrestacionPension);
        }

        //CU_PE_009 Solicitud Prestacion Pension Fallecido
        public async Task<ActionResult> SolicitudPensionFallecido(decimal codProcesoPension, string OP)
        {
            SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPensionViewModel = new SolicitudPrestacionPensionViewModel_TO();
            try
            {
                await CargarListas();
                // The deceased form also loads the private-fund list, which the history partial
                // reuses.
                await CargarListaFondoPrivado();
                // The category code comes from the enum, so the pension-type dropdown shows only
                // types of this category.
                await CargarListaTipoPension((decimal)EnumCategoriaPension_TO.Fallecido);
                // Uses the loader for deceased cases; the POST branches below use the general
                // CargarSolicitudPension.
                solicitudPrestacionPensionViewModel = _solicitudPrestacionPensionPrc.CargarSolicitudPensionFallecido(codProcesoPension);
                solicitudPrestacionPensionViewModel.EsEditar = _seguridadBD.Encriptar_TO("EDITAR") == OP;
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(solicitudPrestacionPensionViewModel);
        }

        [HttpPost]
        public async Task<ActionResult> SolicitudPensionFallecido(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension, string definir, string aceptar, string definirEmp)
        {
            try
            {
                // Same list loading as the GET, so a redisplayed form keeps all its dropdowns.
                await CargarListas();
                await CargarListaFondoPrivado();
                await CargarListaTipoPension((decimal)EnumCategoriaPension_TO.Fallecido);
                // Same three-button dispatch as the common-pension POST.
                if (!string.IsNullOrWhiteSpace(definir))
                {
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    _solicitudPrestacionPensionPrc.DefinirTipoPension(solicitudPrestacionPension, CodEmpleado);
                }
                else if (!string.IsNullOrWhiteSpace(definirEmp))
                {
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    _solicitudPrestacionPensionPrc.DefinirTipoPensionElegida(solicitudPrestacionPension, CodEmpleado);
                }
                else if (!string.IsNullOrWhiteSpace(aceptar))
                {
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    _solicitudPrestacionPensionPrc.GuardarSolicitudPrestacionPension(solicitudPrestacionPension);

                    return RedirectToActionPermanent("ProcesoPrestacionPension",
                        "ProcesoPrestacionPension",
                        new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                }
                else
                {
                    throw new ApplicationException("Acción desconocida");
                }
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(solicitudPrestacionPension);
        }

        //CU_PE_008 Solicitud Prestacion Pension Invalidez
        public async Task<ActionResult> SolicitudPensionInvalidez(decimal codProcesoPension, string OP)
        {
            SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPensionViewModel = new SolicitudPrestacionPensionViewModel_TO();
            try
            {
                await CargarListas();
                // The disability form skips the private-fund list and filters pension types by the
                // disability category.
                await CargarListaTipoPension((decimal)EnumCategoriaPension_TO.Invalidez);
                // Uses the disability-specific loader for the initial view.
                solicitudPrestacionPensionViewModel = _solicitudPrestacionPensionPrc.CargarSolicitudPensionInvalidez(codProcesoPension);
                solicitudPrestacionPensionViewModel.EsEditar = _seguridadBD.Encriptar_TO("EDITAR") == OP;
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(solicitudPrestacionPensionViewModel);
        }

        [HttpPost]
        public async Task<ActionResult> SolicitudPensionInvalidez(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension, string definir, string aceptar, string definirEmp)
        {
            try
            {
                await CargarListas();
                await CargarListaTipoPension((decimal)EnumCategoriaPension_TO.Invalidez);
                if (!string.IsNullOrWhiteSpace(definir))
                {
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    _solicitudPrestacionPensionPrc.DefinirTipoPension(solicitudPrestacionPension, CodEmpleado);
                }
                else if (!string.IsNullOrWhiteSpace(definirEmp))
                {
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    _solicitudPrestacionPensionPrc.DefinirTipoPensionElegida(solicitudPrestacionPension, CodEmpleado);
                }
                else if (!string.IsNullOrWhiteSpace(aceptar))
                {
                    _solicitudPrestacionPensionPrc.CargarSolicitudPension(solicitudPrestacionPension);
                    _solicitudPrestacionPensionPrc.GuardarSolicitudPrestacionPension(solicitudPrestacionPension);

                    // Redirects to the ProcesoPrestacionPension action of the PrestacionPension
                    // controller.
                    return RedirectToActionPermanent("ProcesoPrestacionPension",
                        "PrestacionPension",
                        new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                }
                else
                {
                    throw new ApplicationException("Acción desconocida");
                }
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(solicitudPrestacionPension);
        }

        /// <summary>
        /// Redirige a la consulta del certificado del empleado de la prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ConsultarCertificado(decimal codPrestacion)
        {
            // The benefit gives the certification code; .Value throws InvalidOperationException if
            // CODCERTIFICACION is null.
            PrestacionPension_MPE prestacion = _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
            ProcesoCertificacionPrc _procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor);

            // Fetches the certification processes of that certification.
            List<ProcesoCertificacion_MPP> listProcesoCertificacion = _procesoCertificacionPrc.SeleccionarProcesoCertificacion(prestacion.CODCERTIFICACION.Value);
            // Goes to the validation screen of the last certification process in the order the
            // list was returned; the list is not sorted here.
            return Redirect($"~/PE/ValidacionInformacion/Consultar?codProcesoCertificacion={listProcesoCertificacion.LastOrDefault().CODPROCESOCERTIFICACION}");
        }

        /// <summary>
        /// Llama a procedimiento que valida solicitud
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoPension"></param>
        /// <returns>Retorna el resultado de la validacion</returns>
        public JsonResult ValidarSolicitud(decimal codPrestacion, decimal codTipoPension)
        {
            // Resultado 1 means the validation raised nothing; any exception becomes Resultado 0
            // with the exception's message.
            try
            {
                _prestacionPensionPrc.ValidarSolicitud(codPrestacion, codTipoPension);
                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        #region Listas

        /// <summary>
        /// Loads the lists shared by all three forms, one after another; none of these lists
        /// depends on the pension category.
        /// </summary>
        public async Task CargarListas()
        {
            await CargarListaBanco();
            await CargarListaTipoCuenta();
            await CargarListaTipoDocumentoMayor();
            await CargarListaParentesco();
            await CargarListaDireccion();
            await CargarListaMotivoInvalidez();
            // Drops any pending validation messages from TempData.
            TempData.Remove("VALIDACION_MENSAJES");
        }

        /// <summary>
        /// Cargar la lista tipo de documento mayores de 18 años
        /// </summary>
        private async Task CargarListaTipoDocumentoMayor(bool agregarItemSeleccionar = false)
        {
            // The allowed document types come from the PREPENTIPDOC setting, with "1" as the value
            // used by default.
            var tipo = _prestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "PREPENTIPDOC", "1");
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento(tipo);

            // Built without a leading select item, unlike the bank list.
            ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        /// <summary>
        /// Cargar la lista tipo de parentesco
        /// </summary>
        private async Task CargarListaParentesco()
        {
            // A separate benefit process instance is created to get the connection string for the
            // current entity code.
            var prestacionPrc = new PrestacionPensionPrc(Motor);
            var cadenaConexion = prestacionPrc.ObtenerCadenaConexion(Motor, CodEntidad);
            // The three false arguments are passed unchanged to the list loader.
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoParentescoPension(cadenaConexion, false, false, false);

            ViewData["ListaParentesco"] = new SelectList(lsSel, "CODPARENTESCO", "PARENTESCO");
        }

        /// <summary>
        /// Cargar la lista para el tipo cuenta
        /// </summary>
        private async Task CargarListaTipoCuenta()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoCuenta();

            ViewData["ListaTipoCuenta"] = new SelectList(lsSel, "CODCUENTATIPO", "CUENTATIPO");
        }

        /// <summary>
        /// Cargar la lista de bancos
        /// </summary>
        private async Task CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            var lista = await _clasesGeneralesPrc.CargarListaBanco();
            // Uses the base controller's helper; the true argument is passed to it, unlike the
            // SelectList used for the other lists.
            ViewBag.ListaBanco = CargarSelectList(lista, "CODBANCO", "BANCO", true);
        }

        /// <summary>
        /// Cargar la lista de motivos de invalidez
        /// </summary>
        private async Task CargarListaMotivoInvalidez()
        {
            var lista = await _clasesGeneralesPrc.CargarListaMotivoInvalidez();
            // Stored in ViewBag rather than ViewData.
            ViewBag.MotivoInvalidez = CargarSelectList(lista, "CODMOTIVOINVALIDEZ", "MOTIVOINVALIDEZ", true);
        }

        /// <summary>
        /// Cargar la lista de tipo de pension
        /// </summary>
        private async Task CargarListaTipoPension(decimal codCategoriaPension)
        {
            // Starts from every pension type of the requested category.
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoPension(codCategoriaPension);
            // The extra filter applies only when the PREPEN_VALTIPOPENINV setting is exactly "S";
            // its default is "N".
            var tipoPensionPpConInvalidez = MotorExtension.LeerConfiguracion2(Motor, "PREPEN_VALTIPOPENINV", "N");

            if (tipoPensionPpConInvalidez == "S")
            {
                // The allowed type codes are a comma-separated setting; each entry goes through
                // decimal.Parse, so an entry that is not a number throws and the calling action
                // reports it.
                List<decimal> tipoPensionInv = MotorExtension.LeerConfiguracion2(Motor, "PREPEN_TIPOPENINV_GALBEDEX", "92,10,11").Split(',').Select(decimal.Parse).ToList();
                // Keeps a type only if its code is in that list and ESCATEGORIA is null or "N";
                // with the default list, a type with code 10 and ESCATEGORIA "N" stays, code 10
                // with "S" is removed, and code 5 is removed.
                lsSel = lsSel.Where(p => tipoPensionInv.Contains(p.CODTIPOPENSION) && (p.ESCATEGORIA == null || p.ESCATEGORIA == "N"));
            }

            ViewData["ListaTipoPension"] = CargarSelectList(lsSel, "CODTIPOPENSION", "TIPOPENSION", true);
        }

        /// <summary>
        /// Loads the five address-part lists in sequence, each one from the same nomenclature query
        /// with a different condition.
        /// </summary>
        private async Task CargarListaDireccion()
        {
            await CargarListaParaDireccion();
            await CargarListaLiteral();
            await CargarListaPrefijo();
            await CargarListaSufijo();
            await CargarListaOrientacion();
        }

        private async Task CargarListaParaDireccion()
        {
            const string sCondicion = "TIPOVIA";
            var lsSel = await _clasesGeneralesPpPrc.CargarListaDireccionNomenclatura(sCondicion);

            ViewData["ListaDirecionNomenclatura"] = new SelectList(lsSel, "CODNOMENCLATURA", "NOMENCLATURA");
        }

        private async Task CargarListaLiteral()
        {
            const string sCondicion = "LETRA";
            var lsSel = await _clasesGeneralesPpPrc.CargarListaDireccionNomenclatura(sCondicion);

            // A single SelectList object is shared by three ViewData keys, so all three letter
            // dropdowns show the same options.
            var lista = new SelectList(lsSel, "CODNOMENCLATURA", "NOMENCLATURA");
            ViewData["ListaLetraViaPrincipal"] = lista;
            ViewData["ListaLetraViaSecundaria"] = lista;
            ViewData["ListaLetraPrefijo"] = lista;
        }

        private async Task CargarListaPrefijo()
        {
            const string sCondicion = "PREFIJO";
            var lsSel = await _clasesGeneralesPpPrc.CargarListaDireccionNomenclatura(sCondicion);

            ViewData["ListaPrefijo"] = new SelectList(lsSel, "CODNOMENCLATURA", "NOMENCLATURA");
        }

        private async Task CargarListaSufijo()
        {
            const string sCondicion = "SUFIJO";
            var lsSel = await _clasesGeneralesPpPrc.CargarListaDireccionNomenclatura(sCondicion);

            ViewData["ListaLetraSufijo"] = new SelectList(lsSel, "CODNOMENCLATURA", "NOMENCLATURA");
        }

        private async Task CargarListaOrientacion()
        {
            const string sCondicion = "ORIENTACION";
            var lsSel = await _clasesGeneralesPpPrc.CargarListaDireccionNomenclatura(sCondicion);

            ViewData["ListaOrientacion"] = new SelectList(lsSel, "CODNOMENCLATURA", "NOMENCLATURA");
        }
        #endregion

        /// <summary>
        /// Llama a procedimiento que valida los dias de incapacidad
        /// </summary>
        /// <param name="porcentaje"></param>
        /// <returns>Retorna el resultado de la validacion</returns>
        public JsonResult ValidarDiasIncapacidad(decimal porcentaje)
        {
            // Resultado 1 means a message came back for the client to show; Resultado 0 without
            // Mensaje means the percentage passed, and Resultado 0 with Mensaje means an exception
            // was raised.
            var mensaje = string.Empty;
            try
            {
                mensaje = _prestacionPensionPrc.ValidarDiasIncapacidad(porcentaje);
                // An empty or null message counts as passing validation.
                if (!string.IsNullOrEmpty(mensaje))
                    return Json(new { Resultado = 1, Mensaje = mensaje });

                return Json(new { Resultado = 0 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        #region Historia Fondos Privados

        [HttpGet]
        public ActionResult AdicionarHistoriaFondoPrivado()
        {
            HistoriaFondoPrivado_M_TO modelo = new HistoriaFondoPrivado_M_TO();
            // The action is synchronous, so it blocks on the async list load; the partial needs
            // ListaFondoPrivado in ViewData.
            CargarListaFondoPrivado().GetAwaiter().GetResult();

            // Returns the blank history-row form as a partial view.
            return PartialView("_HistoriaFondoPrivado", modelo);
        }

        [HttpPost]
        public JsonResult GuardarHistoriaFondoPrivado(HistoriaFondoPrivado_M_TO modelo)
        {
            try
            {
                CargarListaFondoPrivado();
                // Codes of the funds configured under CODFONPRIVADO, with an empty default.
                var fondosPrivados = _prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                // Regime codes configured under LEY33DE1985, with "202" as the value used by
                // default.
                decimal[] tipoRegimenGalbedex = _prestacionPensionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                // The fund is refused only when both conditions hold: it is one of those funds,
                // and the current regime is known and in the regime list.
                if (fondosPrivados.Contains(modelo.CodFondoPrivado) && CodRegimenPension.HasValue && tipoRegimenGalbedex.Contains(CodRegimenPension.Value))
                    throw new ApplicationException("Fondo no válido.");
                // The benefit supplies the cut-off date and pension type that the save needs.
                var prestacion = _prestacionPensionPrc.SeleccionarPrestacionPension(modelo.CodPrestacion);

                // Saves with recalcularFechaStatus set to false.
                _prestacionPensionPrc.GuardarHistoriaFondoPrivado(modelo, prestacion.FECHACORTE, prestacion.CODTIPOPENSION, recalcularFechaStatus: false);

                // Resultado 1 on success; every exception, including the refusal above, becomes
                // Resultado 0 with its message.
                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        public ActionResult CargarHistoriaFondosPrivados(decimal codPrestacion, decimal codEmpleado)
        {
            // Starts empty, so an early failure still renders the partial with no rows plus the
            // error text.
            List<HistoriaFondoPrivado_M_TO> listaHistoriaFP = new List<HistoriaFondoPrivado_M_TO>();

            try
            {
                listaHistoriaFP = _prestacionPensionPrc.CargarHistoriaFondosPrivados(codPrestacion);

                // The day total stays null when there is no history, and that null is passed to
                // the update below.
                decimal? totalDias = null;
                decimal? totalSemanas = 0;

                if (listaHistoriaFP.Any())
                {
                    decimal[] tipoRegimenGalbedex = _prestacionPensionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                    decimal[] fondosprivados = _prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                    // Fund codes listed in the CODFONCOLPENSIONES setting; blank entries are
                    // skipped, and an entry that is not a number makes Convert.ToDecimal throw.
                    List<string> codFondoColpensiones = _prestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "CODFONCOLPENSIONES", "").Split(',').ToList();
                    List<decimal> codFCPrensiones = codFondoColpensiones.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => Convert.ToDecimal(x)).ToList();

                    // For a regime in the LEY33DE1985 list, rows for the CODFONPRIVADO funds are
                    // removed before any total is computed and before the list is shown.
                    if (CodRegimenPension != null && tipoRegimenGalbedex.Contains(CodRegimenPension.Value))
                        listaHistoriaFP = listaHistoriaFP.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

                    var prestacion = _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                    // The day total is summed from the normalized rows built against the benefit's
                    // cut-off date, not from the raw Dias of each row.
                    var listaHistoriaFPNormalizada = _prestacionPensionPrc.CargarHistoriaFondosNormalizadas(listaHistoriaFP, prestacion.FECHACORTE);
                    totalDias = listaHistoriaFPNormalizada.Sum(a => a.Dias);

                    // Weeks are summed from the filtered rows, so this total can differ from the
                    // normalized day total.
                    foreach (var item in listaHistoriaFP)
                    {
                        // For the funds in that setting, the stored Semanas value is used as is
                        // and left unchanged.
                        if (codFCPrensiones.Contains(item.CodFondoPrivado))
                        {
                            totalSemanas += item.Semanas;
                            continue;
                        }
                        // Other rows get weeks from Dias / 7: 365 days adds 52.142857... to the
                        // running total, and the row shows 52.14; the total adds unrounded values.
                        totalSemanas += item.Dias / 7;
                        item.Semanas = decimal.Round(item.Dias / 7, 2);
                    }

                    // The computed day total is written back to the benefit each time the list is
                    // loaded.
                    _prestacionPensionPrc.ActualizarPensionDiasFondosPrivados(codPrestacion, totalDias);
                }
                else
                    _prestacionPensionPrc.ActualizarPensionDiasFondosPrivados(codPrestacion, totalDias);

                // Rounded to two decimals, then formatted with "#0" so it shows as a whole number,
                // for example 104.29 displays as "104".
                ViewBag.TotalSemanas = Math.Round(totalSemanas.GetValueOrDefault(), 2).ToString("#0");
            }
            catch (Exception ex)
            {
                // The error is shown inside the partial instead of failing the request.
                ViewBag.MensajeError = "Error cargando la historia de fondos privados: " + ex.Message;
            }

            return PartialView("_ListaHistoriaFondosPrivados", listaHistoriaFP);
        }

        [HttpPost]
        public JsonResult EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            try
            {
                // Resultado 1 when the delete call returns; any exception becomes Resultado 0 with
                // its message.
                _prestacionPensionPrc.EliminarHistoriaFondoPrivado(codPensionFondoPrivado);
                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        private async Task CargarListaFondoPrivado()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaFondoPrivado();
            // Filled into ViewData, which both the deceased form and the history-row partial read.
            ViewData["ListaFondoPrivado"] = new SelectList(lsSel, "CODFONDOPRIVADO", "FONDOPRIVADO");
        }
        #endregion

        public JsonResult ValidarTipoPrestacion(decimal codTipoPrestacion)
        {
            var mensaje = string.Empty;
            try
            {
                // The same PREPEN_VALTIPOPENINV switch as in CargarListaTipoPension; with any
                // value other than "S" no check is made and Resultado is 0.
                var tipoPensionPpConInvalidez = MotorExtension.LeerConfiguracion2(Motor, "PREPEN_VALTIPOPENINV", "N");

                if (tipoPensionPpConInvalidez == "S")
                {
                    List<decimal> tipoPensionInv = MotorExtension.LeerConfiguracion2(Motor, "PREPEN_TIPOPENINV_GALBEDEX", "92,10,11").Split(',').Select(decimal.Parse).ToList();
                    // A type code outside the configured list gets the VALTIPOPENINV message, and
                    // the response then carries Resultado 1 so the client shows it.
                    if (!tipoPensionInv.Contains(codTipoPrestacion))
                    {
                        var prestacionBD = new BD.PE.TO.PrestacionBD_TO(Motor);
                        mensaje = prestacionBD.ObtenerMensaje("VALTIPOPENINV", "", "");
                    }
                }

                // Resultado 1 here signals a message to display; it is not a success flag as in
                // ValidarSolicitud.
                if (!string.IsNullOrEmpty(mensaje))
                    return Json(new { Resultado = 1, Mensaje = mensaje });

                return Json(new { Resultado = 0 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }
    }
}
