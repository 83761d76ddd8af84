/*
 * Serves the pages and AJAX endpoints for creating, filtering, editing and withdrawing assistance
 * benefit requests, and for managing their beneficiaries. Each action delegates the business work
 * to AuxiliosPrc and fills ViewData with select lists built from ClasesGeneralesPrc, sometimes
 * narrowed by configuration values read through CargarDatosAlias. Errors are usually caught and
 * passed to AgregarMensaje, so the same view is returned with the submitted model instead of an
 * error page. Successful saves redirect to ProcesoPrestacion with the benefit code and employee
 * code. The JSON endpoints report success as 1 or 0, with the exception message on failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Authorization;
using FendaNo.BD;
using FendaNo.Modelo;
using FendaNo.Modelo.HG;
using FendaNo.Proceso.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE.TO;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.AH;
using FendaNo.BD.AH;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PrestacionAuxilioController : AuxiliosBaseController
    {
        /// <summary>
        /// Each helper below is built in the constructor from the same Motor passed to the base
        /// controller, so all of them share that instance.
        /// </summary>
        private readonly AuxiliosPrc _auxiliosPrc;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        private readonly UsuarioBD _usuarioBD;
        private readonly UsuarioExternoPrc _usuarioExternoPrc;

        /// <summary>
        /// The base constructor receives the motor and HTTP context accessor first; the helpers are
        /// then created from the same motor.
        /// </summary>
        public PrestacionAuxilioController(Motor motor, IHttpContextAccessor httpContextAccessor)
        : base(motor, httpContextAccessor)
        {
            _auxiliosPrc = new AuxiliosPrc(motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _usuarioBD = new UsuarioBD(motor);
            _usuarioExternoPrc = new UsuarioExternoPrc(motor);
        }

        #region Crear

        /// <summary>
        /// Loads the filter, document type and access reason lists for an empty filter form; unlike
        /// the POST, it makes no role check.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> Filtro()
        {
            AuxilioFiltroViewModel_TO respuesta = new AuxilioFiltroViewModel_TO();

            try
            {
                await CargarListasFiltro();
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }

            return View(respuesta);
        }

        /// <summary>
        /// Requires GestionarTO or ConsultorTO. The lists are loaded before the employee check, so
        /// the dropdowns are filled even when the form comes back with the missing-code message.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Filtro(AuxilioFiltroViewModel_TO filtro)
        {
            try
            {
                // The role task is read through Result here rather than awaited, and a false
                // result raises ApplicationException, which the catch below turns into a page
                // message.
                Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO", "ConsultorTO" });
                if (!tieneRol.Result)
                    throw new ApplicationException("No tiene permisos para realizar esta acción.");

                await CargarListasFiltro();
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();

                // A code of zero or less stops processing here; the search helper is never called
                // for it.
                if (filtro.CodEmpleado <= 0)
                {
                    AgregarMensaje(new Exception("El código de empleado es requerido"));
                    return View(filtro);
                }

                // The same filtro object goes to the view afterwards, so whatever CargarFiltro
                // sets on it is what the page shows.
                _auxiliosPrc.CargarFiltro(filtro);
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }
            return View(filtro);
        }

        /// <summary>
        /// Viewing the creation form accepts either GestionarTO or ConsultorTO, but saving it in
        /// the POST below accepts only GestionarTO.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> Crear()
        {
            CrearAuxilio_TO crear = new CrearAuxilio_TO();

            try
            {
                Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO", "ConsultorTO" });
                if (!tieneRol.Result)
                    throw new ApplicationException("No tiene permisos para realizar esta acción.");
                await CargarListasFiltro();
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }

            return View(crear);
        }

        /// <summary>
        /// Lists are loaded before CrearAuxilio runs, so if creation throws, the form re-renders
        /// with its dropdowns and the user's input intact.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Crear(CrearAuxilio_TO modelo)
        {
            try
            {
                Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
                if (!tieneRol.Result)
                    throw new ApplicationException("No tiene permisos para realizar esta acción.");

                await CargarListasFiltro();
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();

                // The returned code identifies the new benefit and, together with the employee
                // code, becomes the route values for the permanent (301) redirect.
                var codPrestacion = _auxiliosPrc.CrearAuxilio(modelo);

                return RedirectToActionPermanent(nameof(ProcesoPrestacion), new { codPrestacion, codigoEmpleado = modelo.CodEmpleado });
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }
            return View(modelo);
        }


        /// <summary>
        /// If loading fails, the view gets an empty ProcesoPrestacion_TO plus the message added by
        /// AgregarMensaje.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacion(
            decimal codPrestacion,
            [Required] decimal codigoEmpleado)
        {
            // Clears any validation messages left in TempData by an earlier request, so they are
            // not shown on this page.
            TempData.Remove("VALIDACION_MENSAJES");
            ProcesoPrestacionAuxilio_TO respuesta = new ProcesoPrestacionAuxilio_TO();
            try
            {
                respuesta = _auxiliosPrc.CargarProcesoAuxilio(codPrestacion, codigoEmpleado);
                // The employee code from the query string is copied onto the result after loading,
                // so it overrides any value CargarProcesoAuxilio set.
                respuesta.CodEmpleado = codigoEmpleado;
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }
            return View(respuesta);
        }

        /// <summary>
        /// Read-only variant of Solicitud: it renders the Solicitud view with every action flag off
        /// and no process step selected.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> Consultar(decimal codPrestacion, [Required] decimal codigoEmpleado)
        {
            TempData.Remove("VALIDACION_MENSAJES");
            SolicitudAuxilio_M_TO respuesta = new SolicitudAuxilio_M_TO();
            // When model binding or validation of the parameters fails, an empty model is shown
            // with the required-code message, and no data is loaded.
            if (!ModelState.IsValid) { AgregarMensaje(new Exception("El código de empleado es requerido")); return View(respuesta); }
            // The employee code is stored on the controller before the lists load;
            // CargarListaPensionesReconocidas reads CodEmpleado from the base class when building
            // its list.
            _codEmpleado = codigoEmpleado;

            try
            {
                await CargarListas();

                respuesta = _auxiliosPrc.CargarSolicitudAuxilio(codPrestacion);
                // A process code of zero, with the three flags false, keeps the shared view in
                // consultation mode.
                respuesta.Prestacion.CodProcesoPrestacion = 0;
                respuesta.PuedeDesistir = false;
                respuesta.PuedeEditar = false;
                respuesta.PuedeAdjuntar = false;
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }
            return View("Solicitud", respuesta);
        }

        /// <summary>
        /// Editable variant: the edit and attach permissions are derived from the loaded benefit's
        /// state code, and withdrawal is always off on this page.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> Solicitud(decimal codPrestacion, decimal codProcesoPrestacion, [Required] decimal codigoEmpleado)
        {
            TempData.Remove("VALIDACION_MENSAJES");
            SolicitudAuxilio_M_TO respuesta = new SolicitudAuxilio_M_TO();
            if (!ModelState.IsValid) { AgregarMensaje(new Exception("El código de empleado es requerido")); return View(respuesta); }
            _codEmpleado = codigoEmpleado;

            try
            {
                await CargarListas();

                respuesta = _auxiliosPrc.CargarSolicitudAuxilio(codPrestacion);
                respuesta.Prestacion.CodProcesoPrestacion = codProcesoPrestacion;
                respuesta.PuedeDesistir = false;
                respuesta.PuedeEditar = _auxiliosPrc.PuedeEditar(respuesta.Auxilio.CodEstadoPrestacion);
                respuesta.PuedeAdjuntar = _auxiliosPrc.PuedeAdjuntar(respuesta.Auxilio.CodEstadoPrestacion);

                // EsFallecido is true when the subtype code appears in ListaDocenteFallecido, and
                // it tells the view to treat the request as a deceased-member case.
                ViewBag.EsFallecido = Modelo.PE.TO.TipoPrestacionAuxilioEnum_TO.ListaDocenteFallecido().Contains(respuesta.Auxilio.CodSubTipoPrestacion);
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }
            return View(respuesta);
        }

        /// <summary>
        /// The employee code for the pensions list comes from the posted applicant instead of the
        /// query string.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Solicitud(SolicitudAuxilio_M_TO modelo)
        {

            TempData.Remove("VALIDACION_MENSAJES");
            try
            {
                _codEmpleado = modelo.Auxilio.CodSolicitante;
                await CargarListas();

                // Flags and EsFallecido are recomputed from the posted state before saving, so if
                // ActualizarSolicitud throws, the redisplayed view has the same permissions as the
                // GET.
                modelo.PuedeDesistir = false;

                modelo.PuedeEditar = _auxiliosPrc.PuedeEditar(modelo.Auxilio.CodEstadoPrestacion);
                modelo.PuedeAdjuntar = _auxiliosPrc.PuedeAdjuntar(modelo.Auxilio.CodEstadoPrestacion);

                ViewBag.EsFallecido = Modelo.PE.TO.TipoPrestacionAuxilioEnum_TO.ListaDocenteFallecido().Contains(modelo.Auxilio.CodSubTipoPrestacion);

                _auxiliosPrc.ActualizarSolicitud(modelo);

                // The redirect takes its codes from the posted Prestacion section, not from the
                // Auxilio section.
                return RedirectToActionPermanent(nameof(ProcesoPrestacion), new { codPrestacion = modelo.Prestacion.CodPrestacion, codigoEmpleado = modelo.Prestacion.CodEmpleado });
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }
            return View(modelo);
        }

        #endregion

        #region Beneficiario

        /// <summary>
        /// Returns the _ListaBeneficiario partial. On any exception it still renders, with an empty
        /// list and the error text in ViewBag.MensajeError.
        /// </summary>
        public ActionResult CargarBeneficiarios(decimal codPrestacion)
        {
            List<AuxilioBeneficiario_L_TO> lista = new List<AuxilioBeneficiario_L_TO>();
            try
            {
                lista = _auxiliosPrc.CargarBeneficiarios(codPrestacion);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los beneficiarios: " + ex.Message;
            }
            return PartialView("_ListaBeneficiario", lista);
        }

        /// <summary>
        /// Loads the full set of request lists so the blank beneficiary form has its dropdowns,
        /// then returns it as a partial view.
        /// </summary>
        public async Task<ActionResult> AdicionarBeneficiario()
        {
            AuxilioBeneficiario_M_TO respuesta = new AuxilioBeneficiario_M_TO();
            await CargarListas();
            return PartialView("_Beneficiario", respuesta);
        }

        /// <summary>
        /// The AJAX caller gets success 1 on save, or success 0 with the exception message; no
        /// exception reaches the pipeline.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarBeneficiario(AuxilioBeneficiario_M_TO modelo)
        {
            try
            {
                _auxiliosPrc.GuardarBeneficiario(modelo);
                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Same JSON contract as GuardarBeneficiario, applied to deleting by beneficiary code.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                _auxiliosPrc.EliminarBeneficiario(codBeneficiario);
                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message });
            }
        }

        [HttpGet]
        public ActionResult CalcularEdad(string fechaNacimiento, string fechaComparar = "")
        {
            try
            {
                // An empty or null comparison date passes through as is. A longer one is cut to
                // its first ten characters, so a 19-character date-time becomes its 10-character
                // date part, and an 8-character value stays whole.
                string comparar = string.IsNullOrEmpty(fechaComparar) ? fechaComparar : fechaComparar.Substring(0, Math.Min(10, fechaComparar.Length));
                // The birth date is always cut to ten characters, so a null or shorter input
                // throws. The catch turns that into success 0 with the message.
                string edad = _auxiliosPrc.CalcularEdad(fechaNacimiento.Substring(0, 10), comparar);
                return Json(new { success = 1, edad });
            }
            catch (Exception ex) { return Json(new { success = 0, mensaje = ex.Message }); }
        }

        #endregion

        /// <summary>
        /// Rebuilds the subtype SelectList for the chosen type and returns it as JSON for dependent
        /// dropdowns.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> FiltrarListaSubTipoPrestacion(decimal codTipoPrestacion)
        {
            await CargarListaSubTipoPrestacion(codTipoPrestacion);
            return Json(ViewData["ListaSubTipoPrestacion"]);
        }

        /// <summary>
        /// ViewBag and ViewData share one dictionary, so ViewBag.ListaListaBanco reads the list
        /// CargarListaBanco stored under "ListaListaBanco". With the default codTipoPago of 0,
        /// CargarListaBanco takes its final else branch.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> FiltrarListaBanco(decimal codTipoPago = 0)
        {
            await CargarListaBanco(codTipoPago);
            return Json(ViewBag.ListaListaBanco);
        }

        /// <summary>
        /// With the default codTipoPago of 0, no filter applies and the full account type list is
        /// returned.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> FiltrarListaTipoCuenta(decimal codTipoPago = 0)
        {
            await CargarListaTipoCuenta(codTipoPago);
            return Json(ViewBag.ListaTipoCuenta);
        }

        #region Desistir

        /// <summary>
        /// Loads the withdrawal reasons and the benefit's withdrawal data; on failure the view gets
        /// an empty Desistimiento_M_TO.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> Desistir(decimal codPrestacion)
        {
            Desistimiento_M_TO modelo = new Desistimiento_M_TO();
            try
            {
                await CargarListaMotivoDesistimiento();

                modelo = _auxiliosPrc.CargarDesistir(codPrestacion);
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }
            return View(modelo);
        }

        [HttpPost]
        public async Task<ActionResult> Desistir(Desistimiento_M_TO modelo)
        {
            try
            {
                // The reasons list is loaded before Desistir runs, so the form can be redisplayed
                // with its dropdown if the withdrawal throws.
                await CargarListaMotivoDesistimiento();

                _auxiliosPrc.Desistir(modelo);
                return RedirectToActionPermanent(nameof(ProcesoPrestacion), new { modelo.CodPrestacion });
            }
            catch (ApplicationException aex) { AgregarMensaje(aex); }
            catch (Exception ex) { AgregarMensaje(ex); }
            return View(modelo);
        }

        #endregion

        #region Verificar

        /// <summary>
        /// Carga la prestación reconocida asociada a un auxilio de prestación
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación del auxilio</param>
        /// <returns>JSON con los datos de la prestación reconocida</returns>
        public JsonResult CargarPrestacionReconocida(decimal codPrestacion)
        {
            try
            {
                // FechaRadicado is read through Value, so a missing filing date throws and is
                // returned as success 0 with the message. The date is formatted with the current
                // culture's short date pattern.
                PrestacionReconocidaXAuxilio_TO prestacion = new PrestacionReconocidaXAuxilio_TO();

                prestacion = _auxiliosPrc.CargarPrestacionReconocida(codPrestacion);

                return Json(new 
                { 
                    success = 1, 
                    tipoPrestacion = prestacion.TipoPrestacion, 
                    numRadicado = prestacion.NumRadicado, 
                    fechaRadicado = prestacion.FechaRadicado.Value.ToShortDateString()
                });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message });
            }
        }
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Loads every list used by the request and beneficiary forms, one after another. Bank and
        /// account type are loaded with codTipoPago 0, and the pensions list depends on the
        /// employee code already set.
        /// </summary>
        private async Task CargarListas()
        {
            await CargarListaTipoDocumento();
            await CargarListaTipoPersona();
            await CargarListaParentesco();
            await CargarListaParentescoTodos();
            await CargarListaBanco();
            await CargarListaTipoCuenta();
            await CargarListaCausaFallecimiento();
            await CargarListaPensionesReconocidas();
            await CargarListaTipoPago();
        }

        /// <summary>
        /// Only the benefit type and process type lists; the subtype list is fetched later through
        /// FiltrarListaSubTipoPrestacion.
        /// </summary>
        private async Task CargarListasFiltro()
        {
            await CargarListaTipoPrestacion();
            await CargarListaTipoTramite();
        }

        private async Task CargarListaTipoDocumento()
        {
            string condicion = "";
            // The PREAUXTIPDOC setting under PREAUXCONF restricts the document types. A blank or
            // whitespace setting leaves condicion empty, and that empty condition is what reaches
            // CargarListaTipoDocumento.
            var filtro = _auxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXTIPDOC", "");

            if (!string.IsNullOrWhiteSpace(filtro)) condicion = filtro;
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento(condicion);
            ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        private async Task CargarListaTipoPersona()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoPersona();
            ViewData["ListaTipoPersona"] = new SelectList(lsSel, "CODTIPOPERSONA", "TIPOPERSONA");
        }

        /// <summary>
        /// Filtered relationship list under ListaTipoParentesco; the unfiltered list is stored
        /// separately under ListaTipoParentescoTodos.
        /// </summary>
        private async Task CargarListaParentesco()
        {
            string condicion = "";
            var filtro = _auxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLISPAR", "");
            
            if (!string.IsNullOrWhiteSpace(filtro)) condicion = filtro;
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoParentescoFiltro(condicion, false);
            ViewData["ListaTipoParentesco"] = new SelectList(lsSel, "CODPARENTESCO", "PARENTESCO");
        }

        private async Task CargarListaParentescoTodos()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoParentesco();
            ViewData["ListaTipoParentescoTodos"] = new SelectList(lsSel, "CODPARENTESCO", "PARENTESCO");
        }

        /// <summary>
        /// Payment type 1 and 2 each read their own bank setting. The match is a substring test on
        /// the setting text: with a setting of "7,13", bank 13 is kept and bank 9 is dropped.
        /// </summary>
        private async Task CargarListaBanco(decimal codTipoPago = 0)
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaBanco();
            // Buscar parámetro filtro en DATOSALIAS si no, devolver lista completa
            if (codTipoPago == 1) //ACH
            {
                var filtro = _auxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBACO", ""); // Filtro en DATOSALIAS para BANCO con TIPOPAGO = ACH

                if (!string.IsNullOrWhiteSpace(filtro))
                    lsSel = lsSel.Where(q => filtro.Contains(q.CODBANCO.ToString())).ToList();
            }
            else if (codTipoPago == 2) //VEP
            {
                var filtro = _auxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAVE", ""); // Filtro en DATOSALIAS para BANCO con TIPOPAGO = VEP

                if (!string.IsNullOrWhiteSpace(filtro))
                    lsSel = lsSel.Where(q => filtro.Contains(q.CODBANCO.ToString())).ToList();
            }
            else
            {
                var filtro = _auxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAOM", ""); // Filtro en DATOSALIAS para BANCO con TIPOPAGO = OTRO MEDIO

                if (!string.IsNullOrWhiteSpace(filtro))
                    lsSel.Where(q => !q.CODBANCO.ToString().Contains(filtro));
            }
            ViewData["ListaListaBanco"] = new SelectList(lsSel, "CODBANCO", "BANCO");
        }

        /// <summary>
        /// Only payment types 1 and 2 are filtered, using the same substring test on the account
        /// type code against their own setting. Any other value, including 0, keeps every account
        /// type.
        /// </summary>
        private async Task CargarListaTipoCuenta(decimal codTipoPago = 0)
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoCuenta();

            if (codTipoPago == 1) //ACH
            {
                var filtro = _auxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLITCCO", ""); // Filtro en DATOSALIAS para CUENTATIPO con TIPOPAGO = ACH

                if (!string.IsNullOrWhiteSpace(filtro))
                    lsSel = lsSel.Where(q => filtro.Contains(q.CODCUENTATIPO)).ToList();
            }
            else if (codTipoPago == 2) //VEP
            {
                var filtro = _auxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLITCVE", ""); // Filtro en DATOSALIAS para CUENTATIPO con TIPOPAGO = VEP

                if (!string.IsNullOrWhiteSpace(filtro))
                    lsSel = lsSel.Where(q => filtro.Contains(q.CODCUENTATIPO)).ToList();
            }

            ViewData["ListaTipoCuenta"] = new SelectList(lsSel, "CODCUENTATIPO", "CUENTATIPO");
        }

        private async Task CargarListaCausaFallecimiento()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaCausaFallecimiento();
            ViewData["ListaCausaFallecimiento"] = new SelectList(lsSel, "CODCAUSAFALLECIMIENTO", "CAUSAFALLECIMIENTO");
        }

        /// <summary>
        /// Passes -1 and an empty external-user filter for the top-level types, whereas the subtype
        /// loader passes the chosen type code.
        /// </summary>
        private async Task CargarListaTipoPrestacion()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoPrestacionAuxilios(-1, "");
            ViewData["ListaTipoPrestacion"] = new SelectList(lsSel, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async Task CargarListaSubTipoPrestacion(decimal codTipoPrestacion)
        {
            // The filter is "S" only when ViewData holds an EsUsuarioExterno entry that is true; a
            // missing entry or false gives "N".
            string filtroUsuarioExterno = "N";
            if (ViewData["EsUsuarioExterno"] != null && (bool)ViewData["EsUsuarioExterno"])
            {
                filtroUsuarioExterno = "S";
            }
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoPrestacionAuxilios(codTipoPrestacion, filtroUsuarioExterno);
            ViewData["ListaSubTipoPrestacion"] = new SelectList(lsSel, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async Task CargarListaTipoTramite()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoTramiteAux();
            ViewData["ListaTipoTramite"] = new SelectList(lsSel, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        private async Task CargarListaMotivoDesistimiento()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaMotivoDesistimiento();
            ViewData["ListaMotivoDesistimiento"] = new SelectList(lsSel, "CODMOTIVODESISTIMIENTO", "MOTIVODESISTIMIENTO");
        }

        private async Task CargarListaPensionesReconocidas()
        {
            // The employee code is converted to text for the lookup, so it must be set before
            // CargarListas runs, as Consultar and Solicitud do.
            var lsSel = await _clasesGeneralesPrc.CargarListaPensionesReconocidas(CodEmpleado.ToString());
            ViewData["ListaPensionesReconocidas"] = new SelectList(lsSel, "CODIGO", "DESCRIPCION");
        }

        private async Task CargarListaTipoPago()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoPago();
            ViewData["ListaTipoPago"] = new SelectList(lsSel, "CODTIPOPAGO", "TIPOPAGO");
        }

        #endregion

        /// <summary>
        /// Renders the BuscarValidaciones partial for a city lookup field. Every display and
        /// validation option is copied into ViewBag, and the field ids default to IdCodigo and
        /// IdDescripcion.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> BuscarCiudadValidaciones(
            string CampoCodigo = "IdCodigo",
            string Codigo = "",
            string CampoDescripcion = "IdDescripcion",
            string Descripcion = "",
            string CampoEtiqueta = "Etiqueta",
            bool EsRequerido = false,
            bool SoloLetras = false,
            string TextoSoloLetras = "Texto no valido",
            bool SoloNumeros = false,
            string TextoSoloNumeros = "Número no valido",
            string disabled = "",
            string alterClass = ""
        )
        {
            // The value returned by BuscarCiudadColombiaExt depends only on the two field names.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Codigo;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.SoloLetras = SoloLetras;
            ViewBag.TextoSoloLetras = TextoSoloLetras;
            ViewBag.SoloNumeros = SoloNumeros;
            ViewBag.TextoSoloNumeros = TextoSoloNumeros;
            ViewBag.Disabled = disabled;
            ViewBag.AlterClass = alterClass;
            // The view gets the URL of the POST lookup below with the current code as a route
            // value, and the current city description is resolved on the server.
            ViewBag.NombreAccion = Url.Action(nameof(BuscarCiudadDescripcionValidaciones), new { Codigo = Codigo });
            ViewBag.Ciudad = await BuscarCiudadDescripcionValidacionesString(Codigo);

            return PartialView("BuscarValidaciones");
        }

        /// <summary>
        /// A blank or whitespace code returns empty content without a lookup. Any lookup exception
        /// also returns empty content, so the caller cannot tell a failure from an unknown code.
        /// </summary>
        [HttpPost]
        public async Task<ContentResult> BuscarCiudadDescripcionValidaciones(string Codigo)
        {
            string descripcion = string.Empty;

            try
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = await _clasesGeneralesPrc.ValidarCiudadColombiaExtAsync(Codigo);
            }
            catch
            {
                descripcion = string.Empty;
            }
             return Content(descripcion);
        }

        /// <summary>
        /// Same lookup and fallback as the POST action, but it returns the string directly so
        /// BuscarCiudadValidaciones can fill ViewBag.Ciudad.
        /// </summary>
        private async Task<string> BuscarCiudadDescripcionValidacionesString(string Codigo)
        {
            string descripcion = string.Empty;

            try
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = await _clasesGeneralesPrc.ValidarCiudadColombiaExtAsync(Codigo);
            }
            catch
            {
                descripcion = string.Empty;
            }

            return descripcion;
        }
    }
}
