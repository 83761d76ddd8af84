/*
 * Serves the FM-area screens for "padre cotizante" novedades: searching them, opening each one by
 * its type, moving it through its phases, reviewing monthly payments, and handling the attached
 * documents and observations. Consulta sends a selected novedad to the GET action for its type.
 * That action loads the dropdown lists into ViewData, fetches the novedad through
 * _padreCotizantePrc using the caller's roles and entity, and builds the action dropdown from the
 * novedad's FASE. The matching POST saves the novedad and goes back to Filtro unless the saved
 * novedad comes back in FASE 4. ViewData is rebuilt on every request because views read their
 * lists from it, so the list loaders must run before any View call. Page actions report errors
 * through AgregarMensaje, and Ajax actions return either JSON shaped { ok, mens } or a partial
 * view with ViewBag.MensajeError.
 */
namespace FendaNo.Web.Areas.FM.Controllers
{
    using FendaNo.BD;
    using  FendaNo.Comun;
    using FendaNo.Modelo.AH;
    using FendaNo.Modelo.FM;
    using FendaNo.Modelo.PE;
    using FendaNo.Proceso.FM;
    using FendaNo.Proceso.PE;
    using FendaNo.Web.Controllers;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Every action sits under the FM area and requires the "GalbedexAuthorization" policy. Role
    /// checks inside the actions only narrow what the view offers to a user who has already passed
    /// this policy.
    /// </summary>
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PadreCotizanteController : BaseController
    {
        #region <Propiedades>
        /// <summary>
        /// The three process objects are created per controller instance from the same Motor.
        /// _padreCotizantePrc loads, saves and searches novedades and monthly payments, _novedadPrc
        /// handles novedad observations, and _novedadDocumentoPrc handles document records. Several
        /// Ajax actions below create their own NovedadDocumentoPrc instead of using this field.
        /// </summary>
        public readonly PadreCotizantePrc _padreCotizantePrc;
        public readonly NovedadPrc _novedadPrc;
        public readonly NovedadDocumentoPrc _novedadDocumentoPrc;
        #endregion

        /// <summary>
        /// The same motor instance goes to the base controller and to each process object, so they
        /// all share its settings and connections.
        /// </summary>
        public PadreCotizanteController(Motor motor, ILogger<PadreCotizanteController> logger) : base(motor)
        {
            _padreCotizantePrc = new PadreCotizantePrc(motor);
            _novedadPrc = new NovedadPrc(motor);
            _novedadDocumentoPrc = new NovedadDocumentoPrc(motor);
        }

        /// <summary>
        /// Every role check in this controller reads roles through this method. Roles are compared
        /// with exact, case-sensitive string equality.
        /// </summary>
        private List<string> CargarRolUsuarioLista()
        {
            return RolUsuarioLista;
        }

        /// <summary>
        /// First visit to the search page: it starts with an empty filter and runs no search. If a
        /// list loader throws, the message is recorded and the page still renders, but any dropdown
        /// not yet loaded is missing from ViewData.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            PadreCotizanteFiltro filtro = new PadreCotizanteFiltro();

            try
            {
                await CargarListaEstadoNovedad();
                await CargarListaTipoNovedad();
                await CargarListaTipoSolicitante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(PadreCotizanteFiltro filtro)
        {

            try
            {
                await CargarListaEstadoNovedad();
                await CargarListaTipoNovedad();
                await CargarListaTipoSolicitante();

                var rolUsuarioLista = CargarRolUsuarioLista();

                // The view reads "S" or "N" for the coordinator flag. For example, roles
                // ["PadreCotizanteAfiliacion"] give "N", and only the exact role
                // "CoordPadreCotizante" gives "S".
                ViewData["EsCoordPadreCotizante"] = (rolUsuarioLista.Any(x => x == "CoordPadreCotizante")) ? "S" : "N";

                // The search results ride back to the view inside the same filter object the user
                // posted.
                filtro.FiltroLista = await _padreCotizantePrc.CargarFiltroApiAsync(filtro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        [HttpGet]
        public IActionResult Consulta(decimal codNovedad, decimal codTipoNovedad, decimal codEntidad)
        {
            try
            {
                // An explicit decimal-to-enum conversion drops any fractional part, so 3.7 is
                // treated as 3. A value too large for the enum's underlying type throws, and that
                // exception is caught below.
                EnumFMTipoNovedad codTipoNovedadId = (EnumFMTipoNovedad)codTipoNovedad;

                switch (codTipoNovedadId)
                {
                    // Retiro, Actualizar, TrasladoIPS, Reintegro, CambioPadresCotizantes and
                    // CambioTipoAfiliacion are reached the same way. Each target has a GET
                    // overload taking (codNovedad, codEntidad), which is why both values are
                    // forwarded.
                    case EnumFMTipoNovedad.Afiliacion:
                        return RedirectToAction(nameof(Afiliacion), new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Retiro_PadreCotizante:
                        return RedirectToAction(nameof(Retiro), new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Actualizar_PadreCotizante:
                        return RedirectToAction(nameof(Actualizar), new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.TrasladoIPS_PadreCotizante:
                        return RedirectToAction(nameof(TrasladoIPS), new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Reintegro_PadreCotizante:
                        return RedirectToAction(nameof(Reintegro), new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.CambioPadresCotizantes:
                        return RedirectToAction(nameof(CambioPadresCotizantes), new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.CambioTipoAfiliacion_PadreCotizante:
                        return RedirectToAction(nameof(CambioTipoAfiliacion), new { codNovedad, codEntidad });
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // Reached when the type matches no case or when the cast or redirect threw. No model
            // is passed in either case.
            return View();
        }

        #region Afiliacion

        /// <summary>
        /// Opens an affiliation novedad. The order matters: the lists and repoDocumentos are set
        /// first, then the novedad is loaded, then CargarListaAccion runs on the loaded FASE. The
        /// action list cannot be built before the load. If the load fails, the view gets an empty
        /// view model and AccionesLista is never set.
        /// </summary>
        public async Task<IActionResult> Afiliacion(decimal codNovedad, decimal codEntidad)
        {
            PadreCotizanteViewModel novedad = new PadreCotizanteViewModel();

            try
            {
                await CargarListas();

                // The configured document repository setting is passed to the view, which uses it
                // to build document references.
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                var rolUsuarioLista = CargarRolUsuarioLista();

                // The user's roles and the entity code go to the loader together with the novedad
                // code. The Actualizar screen uses a different loader, CargarNovedadPCApiAsync.
                novedad = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(codNovedad, rolUsuarioLista, codEntidad);

                await CargarListaAccion(novedad.FASE);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(novedad);
        }

        [HttpPost]
        public async Task<IActionResult> Afiliacion(PadreCotizanteViewModel modelo)
        {
            PadreCotizanteViewModel novedad = null;

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                // The entity code comes from the posted novedad itself. The returned novedad's
                // FASE alone decides the next step.
                novedad = await _padreCotizantePrc.GuardarNovedadApi(modelo, modelo.Novedad.CODENTIDAD);
                AgregarMensaje(EnumModoMensaje.Actualizar);

                if (novedad.FASE != 4)
                {
                    return RedirectToAction(nameof(Filtro));
                }

                await CargarListaAccion(modelo.FASE);
                // The returned phase is overwritten so that the rendered form matches the action
                // list built from modelo.FASE on the line above.
                novedad.FASE = modelo.FASE;

                return View(novedad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);

                var rolUsuarioLista = CargarRolUsuarioLista();

                // The novedad is reloaded by its code and entity, so the error view shows stored
                // data. The posted FASE is still used for the action list.
                var modelo2 = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(modelo.Novedad.CODNOVEDAD, rolUsuarioLista, modelo.Novedad.CODENTIDAD);

                await CargarListaAccion(modelo.FASE);
                return View(modelo2);
            }
        }

        [HttpPost]
        public async Task<IActionResult> CrearMensualidadPago(PadreCotizanteViewModel modelo)
        {
            try
            {
                modelo.MensualidadPago.CodEmpleado = modelo.Novedad.CODEMPLEADO.Value;
                modelo.MensualidadPago.CodNovedad = modelo.Novedad.CODNOVEDAD;

                await _padreCotizantePrc.GuardarMensualidadPagoApi(modelo, modelo.Novedad.CODENTIDAD);

                AgregarMensaje(EnumModoMensaje.Insertar);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return RedirectToAction(nameof(Filtro));
        }

        #endregion

        #region Actualiza Datos

        /// <summary>
        /// Opens a data-update novedad. It follows the same steps as the other GET actions but
        /// loads with CargarNovedadPCApiAsync instead of CargarNovedadPadCotApiAsync.
        /// </summary>
        public async Task<IActionResult> Actualizar(decimal codNovedad, decimal codEntidad)
        {
            PadreCotizanteViewModel novedad = new PadreCotizanteViewModel();

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                var rolUsuarioLista = CargarRolUsuarioLista();

                novedad = await _padreCotizantePrc.CargarNovedadPCApiAsync(codNovedad, rolUsuarioLista, codEntidad);

                await CargarListaAccion(novedad.FASE);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(novedad);
        }

        [HttpPost]
        public async Task<IActionResult> Actualizar(PadreCotizanteViewModel modelo)
        {
            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                await _padreCotizantePrc.GuardarNovedadActDatosApi(modelo, modelo.Novedad.CODENTIDAD);

                AgregarMensaje(EnumModoMensaje.Actualizar);

                return RedirectToAction(nameof(Filtro));

            }
            catch (Exception ex)
            {
                await CargarListaAccion(modelo.FASE);
                AgregarMensaje(ex);
            }

            // Reached only after a failure. The action list is built from the posted FASE, then
            // the stored novedad is reloaded so the view shows server data, not the rejected
            // edits.
            await CargarListaAccion(modelo.FASE);

            var rolUsuarioLista = CargarRolUsuarioLista();

            PadreCotizanteViewModel novedad = await _padreCotizantePrc.CargarNovedadPCApiAsync(modelo.Novedad.CODNOVEDAD, rolUsuarioLista, modelo.Novedad.CODENTIDAD);

            return View(novedad);
        }

        #endregion

        #region Traslado IPS
        /// <summary>
        /// Opens an IPS transfer novedad, with the same load order as Afiliacion: lists, repository
        /// setting, novedad, then the action list from its FASE.
        /// </summary>
        public async Task<IActionResult> TrasladoIPS(decimal codNovedad, decimal codEntidad)
        {
            PadreCotizanteViewModel novedad = new PadreCotizanteViewModel();

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                var rolUsuarioLista = CargarRolUsuarioLista();

                novedad = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(codNovedad, rolUsuarioLista, codEntidad);

                await CargarListaAccion(novedad.FASE);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(novedad);
        }

        [HttpPost]
        public async Task<IActionResult> TrasladoIPS(PadreCotizanteViewModel modelo)
        {
            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                var novedad = await _padreCotizantePrc.GuardarNovedadApi(modelo, modelo.Novedad.CODENTIDAD);

                AgregarMensaje(EnumModoMensaje.Actualizar);

                if (novedad.FASE != 4)
                {
                    return RedirectToAction(nameof(Filtro));
                }

            }
            catch (Exception ex)
            {
                await CargarListaAccion(modelo.FASE);
                AgregarMensaje(ex);
            }

            await CargarListaAccion(modelo.FASE);

            var rolUsuarioLista = CargarRolUsuarioLista();

            // The posted model is replaced by the stored novedad. The action list was already
            // built from the posted FASE before this reassignment.
            modelo = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(modelo.Novedad.CODNOVEDAD, rolUsuarioLista, modelo.Novedad.CODENTIDAD);

            return View(modelo);
        }

        #endregion

        #region Retiro 
        /// <summary>
        /// Opens a withdrawal novedad, following the same GET pattern as the other types.
        /// </summary>
        public async Task<IActionResult> Retiro(decimal codNovedad, decimal codEntidad)
        {
            PadreCotizanteViewModel novedad = new PadreCotizanteViewModel();

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                var rolUsuarioLista = CargarRolUsuarioLista();

                novedad = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(codNovedad, rolUsuarioLista, codEntidad);

                await CargarListaAccion(novedad.FASE);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(novedad);
        }

        [HttpPost]
        public async Task<IActionResult> Retiro(PadreCotizanteViewModel modelo)
        {
            var rolUsuarioLista = CargarRolUsuarioLista();
            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                var novedad = await _padreCotizantePrc.GuardarNovedadApi(modelo, modelo.Novedad.CODENTIDAD);

                AgregarMensaje(EnumModoMensaje.Actualizar);

                if (novedad.FASE != 4)
                {
                    return RedirectToAction(nameof(Filtro));
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);

                // After this reassignment, modelo.FASE is the stored phase. Both the action list
                // built in this catch block and the one after it use the stored phase.
                modelo = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(modelo.Novedad.CODNOVEDAD, rolUsuarioLista, modelo.Novedad.CODENTIDAD);
                await CargarListaAccion(modelo.FASE);
            }

            await CargarListaAccion(modelo.FASE);
            return View(modelo);
        }
        #endregion

        #region Reintegro Sucursal
        /// <summary>
        /// Opens a reinstatement novedad, following the same GET pattern as Afiliacion.
        /// </summary>
        public async Task<IActionResult> Reintegro(decimal codNovedad, decimal codEntidad)
        {
            PadreCotizanteViewModel novedad = new PadreCotizanteViewModel();

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                var rolUsuarioLista = CargarRolUsuarioLista();

                novedad = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(codNovedad, rolUsuarioLista, codEntidad);

                await CargarListaAccion(novedad.FASE);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(novedad);
        }
        /// <summary>
        /// Saves a reinstatement novedad with the same flow as the Afiliacion POST. A FASE other
        /// than 4 redirects to Filtro. FASE 4 renders the saved novedad with its FASE set to the
        /// posted one. An error reloads the stored novedad.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Reintegro(PadreCotizanteViewModel modelo)
        {
            PadreCotizanteViewModel novedad = null;

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                novedad = await _padreCotizantePrc.GuardarNovedadApi(modelo, modelo.Novedad.CODENTIDAD);
                AgregarMensaje(EnumModoMensaje.Actualizar);

                if (novedad.FASE != 4)
                {
                    return RedirectToAction(nameof(Filtro));
                }
                await CargarListaAccion(modelo.FASE);
                novedad.FASE = modelo.FASE;

                return View(novedad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);

                var rolUsuarioLista = CargarRolUsuarioLista();
                var modelo2 = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(modelo.Novedad.CODNOVEDAD, rolUsuarioLista, modelo.Novedad.CODENTIDAD);
                await CargarListaAccion(modelo.FASE);
                return View(modelo2);
            }
        }
        #endregion

        #region Cambio Tipo Afiliado
        /// <summary>
        /// Opens a change-of-affiliation-type novedad, following the same GET pattern as the other
        /// types.
        /// </summary>
        public async Task<IActionResult> CambioTipoAfiliacion(decimal codNovedad, decimal codEntidad)
        {
            PadreCotizanteViewModel novedad = new PadreCotizanteViewModel();

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                var rolUsuarioLista = CargarRolUsuarioLista();

                novedad = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(codNovedad, rolUsuarioLista, codEntidad);

                await CargarListaAccion(novedad.FASE);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(novedad);
        }
        /// <summary>
        /// Saves a change-of-affiliation-type novedad with the same redirect rule and error reload
        /// as the Afiliacion POST.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CambioTipoAfiliacion(PadreCotizanteViewModel modelo)
        {
            PadreCotizanteViewModel novedad = null;

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                novedad = await _padreCotizantePrc.GuardarNovedadApi(modelo, modelo.Novedad.CODENTIDAD);
                AgregarMensaje(EnumModoMensaje.Actualizar);

                if (novedad.FASE != 4)
                {
                    return RedirectToAction(nameof(Filtro));
                }
                await CargarListaAccion(modelo.FASE);
                novedad.FASE = modelo.FASE;

                return View(novedad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);

                var rolUsuarioLista = CargarRolUsuarioLista();
                var modelo2 = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(modelo.Novedad.CODNOVEDAD, rolUsuarioLista, modelo.Novedad.CODENTIDAD);
                await CargarListaAccion(modelo.FASE);
                return View(modelo2);
            }
        }
        #endregion

        #region Cambio Datos Padre Cotizantes y Preexistencia
        /// <summary>
        /// Opens a change-of-parents-cotizantes novedad, following the same GET pattern as the
        /// other types.
        /// </summary>
        public async Task<IActionResult> CambioPadresCotizantes(decimal codNovedad, decimal codEntidad)
        {
            PadreCotizanteViewModel novedad = new PadreCotizanteViewModel();

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                var rolUsuarioLista = CargarRolUsuarioLista();

                novedad = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(codNovedad, rolUsuarioLista, codEntidad);

                await CargarListaAccion(novedad.FASE);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(novedad);
        }

        /// <summary>
        /// Saves a change-of-parents-cotizantes novedad. It redirects to Filtro unless the saved
        /// FASE is 4. Otherwise it re-renders with the posted FASE, and on error it reloads the
        /// stored novedad.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CambioPadresCotizantes(PadreCotizanteViewModel modelo)
        {
            PadreCotizanteViewModel novedad = null;

            try
            {
                await CargarListas();

                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;

                novedad = await _padreCotizantePrc.GuardarNovedadApi(modelo, modelo.Novedad.CODENTIDAD);

                AgregarMensaje(EnumModoMensaje.Actualizar);

                if (novedad.FASE != 4)
                {
                    return RedirectToAction(nameof(Filtro));
                }

                await CargarListaAccion(modelo.FASE);
                novedad.FASE = modelo.FASE;

                return View(novedad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);

                var rolUsuarioLista = CargarRolUsuarioLista();

                var modelo2 = await _padreCotizantePrc.CargarNovedadPadCotApiAsync(modelo.Novedad.CODNOVEDAD, rolUsuarioLista, modelo.Novedad.CODENTIDAD);

                await CargarListaAccion(modelo.FASE);
                return View(modelo2);
            }
        }

        #endregion

        #region Mensualidad Padre Cotizante

        /// <summary>
        /// First visit to the monthly-payment search. It loads the same three dropdowns as Filtro
        /// and runs no search.
        /// </summary>
        public async Task<IActionResult> FiltroPagoMensual()
        {
            PadreCotizanteFiltroPagoMensual filtro = new PadreCotizanteFiltroPagoMensual();

            try
            {
                await CargarListaEstadoNovedad();
                await CargarListaTipoNovedad();
                await CargarListaTipoSolicitante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> FiltroPagoMensual(PadreCotizanteFiltroPagoMensual filtro)
        {
            try
            {
                await CargarListaTipoSolicitante();

                var rolUsuarioLista = CargarRolUsuarioLista();

                ViewData["EsCoordPadreCotizante"] = (rolUsuarioLista.Any(x => x == "CoordPadreCotizante")) ? "S" : "N";

                // The search runs only for a positive entity code. For example, CODENTIDAD null or
                // 0 skips the search and leaves FiltroLista as posted. The cast on the next line
                // can only run after the null check has passed.
                if (filtro.CODENTIDAD != null && filtro.CODENTIDAD > 0)
                {
                    filtro.FiltroLista = await _padreCotizantePrc.CargarFiltroPagoMensualApi(filtro, (decimal)filtro.CODENTIDAD);
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);

        }

        /// <summary>
        /// Shows one monthly payment. It loads the return-reason and payment-state lists, then
        /// fetches the detail by novedad, document number, sequence number and entity. When a
        /// detail is found, it attaches the coupon document, marks that document ESVALIDO "S", and
        /// flags the detail as coming from the main table. When the loader returns null, the view
        /// receives null.
        /// </summary>
        public async Task<IActionResult> DetallePagoMensual(decimal codNovedad, string numeroDocumento, decimal consecutivo, decimal codEntidad)
        {
            PadreCotizantePagoMensualDetalle modelo = new PadreCotizantePagoMensualDetalle();

            try
            {
                // This fills the same ViewData key, "MotivoDevolucionLista", that
                // CargarListaMotivoDevolucion uses, but from the payment return-reason source.
                await CargarListaMotivoDevolucionPagoMes();
                await CargarListaEstadoPago();

                modelo = await _padreCotizantePrc.CargarPagoMensualDetalleApi(codNovedad, numeroDocumento, consecutivo, codEntidad);

                if (modelo != null)
                {
                    modelo.Documentos = await _novedadDocumentoPrc.SeleccionarNovDocuCuponApi(modelo, codEntidad);
                    if (modelo.Documentos != null)
                        modelo.Documentos.ESVALIDO = "S";
                    modelo.EsTablaPrincipal = true;
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Alternate detail lookup that takes no sequence number. It reuses the DetallePagoMensual
        /// view but fetches coupon documents through a loader that takes no entity. It leaves
        /// ESVALIDO as loaded and sets EsTablaPrincipal to false, which lets the shared view tell
        /// the two sources apart.
        /// </summary>
        public async Task<IActionResult> DetallePagoMensualAlterno(decimal codEntidad, decimal codNovedad, string numeroDocumento)
        {
            PadreCotizantePagoMensualDetalle modelo = new PadreCotizantePagoMensualDetalle();

            try
            {
                await CargarListaMotivoDevolucionPagoMes();
                await CargarListaEstadoPago();

                modelo = await _padreCotizantePrc.CargarPagoMensualDetalleAlterno(codEntidad, codNovedad, numeroDocumento);

                if (modelo != null)
                {
                    modelo.Documentos = await _novedadDocumentoPrc.SeleccionarNovedadDocumentoCuponAsync(modelo);

                    modelo.EsTablaPrincipal = false;
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View("DetallePagoMensual", modelo);
        }

        [HttpPost]
        public async Task<IActionResult> EnviarRespuestaPagoMensual(PadreCotizantePagoMensualDetalle modelo)
        {
            try
            {
                await _padreCotizantePrc.ActualizarDetallePagoMensualaApi(modelo);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return RedirectToActionPermanent(nameof(FiltroPagoMensual));
        }

        [HttpGet]
        public async Task<IActionResult> AprobarRespuestaPagoMensual(decimal codNovedad, string numeroDocumento, string periodoPago, decimal consecutivo, decimal codEntidad)
        {
            try
            {
                await _padreCotizantePrc.AprobarDetallePagoMensualApi(codNovedad, numeroDocumento, periodoPago, consecutivo, codEntidad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return RedirectToActionPermanent(nameof(FiltroPagoMensual));
        }

        #endregion

        #region Ajax

        #region Documento

        [HttpPost]
        public async Task<IActionResult> CargarDocumentosNovedadPCFase(decimal codNovedad, decimal fase,decimal codEntidad)
        {
            var lista = new List<NovedadDocumentoPC>();

            try
            {
                lista = await _padreCotizantePrc.CargarDocumentosNovedadPCAPI(codNovedad, fase, codEntidad);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_NovedadDocumentosPC", lista);
        }

        [HttpPost]
        public async Task<IActionResult> CargarDocumentosNovedadPCSinFase(decimal codNovedad, decimal codEntidad)
        {
            var lista = new List<NovedadDocumentoPC>();

            try
            {
                lista = await _padreCotizantePrc.CargarDocumentosNovedadSinFasePCAPI(codNovedad, codEntidad);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_NovedadDocumentosPC", lista);
        }

        [HttpPost]
        public async Task<JsonResult> ActualizarDocumento(decimal codNovedad, decimal codTipoDocumento, string esValido, decimal codEntidad)
        {
            try
            {
                await _novedadDocumentoPrc.ActualizarEsValidoApi(codNovedad, codTipoDocumento, esValido, codEntidad);

                return Json(new { ok = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mens = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservaciones(DocumentoObservacionNovedad documentoObservacion)
        {
            try
            {
                var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor);
                await novedadDocumentoPrc.InsertarObservacionesApiAsync(documentoObservacion);

                return Json(new { ok = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mens = ex.Message });
            }
        }

        public async Task<ActionResult> CargarObservaciones(decimal codNovedad, decimal codTipoDocumento, decimal codEntidad)
        {
            NovedadDocumentoObservaciones novedadDocumentoObservaciones = new NovedadDocumentoObservaciones();

            try
            {
                var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor);
                novedadDocumentoObservaciones = await novedadDocumentoPrc.CargarDocumentoAsync(codNovedad, codTipoDocumento, codEntidad);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_NovedadDocumentoObs", novedadDocumentoObservaciones);
        }

        private async Task CargarListas()
        {
            await CargarListaParentesco();
            await CargarListaTipoDocumento();
            await CargarListaSexo();
            await CargarListaEstadoCivil();
            await CargarListaGrupoSanguineo();
            await CargarListaTipoDiscapacidad();
            await CargarListaGradoDiscapacidad();
            await CargarListaMotivoRechazo();
            await CargarListaMotivoDevolucion();
            await CargarListaTipoFallo();
            await MedioPagoLista();
            await CargarMotivoRetiroLista();
            await CargarListaTipoAfiliado();
        }

        private async Task CargarListaEstadoNovedad()
        {
            // Only states flagged exactly "S" for padre cotizante novedades are listed. The
            // SelectList value and text property names are plain strings, so they must match the
            // model's property names exactly.
            var lista = await CargarListaFM<EstadoNovedad_MFM>(x=> x.ESNOVEDADPADRECOTIZANTE == "S");
            ViewData["EstadoNovedadLista"] = new SelectList(lista, "CODESTADONOVEDAD", "ESTADONOVEDAD");
        }

        private async Task CargarListaTipoSolicitante()
        {

            // Requester types are loaded without a filter, so every entry the FM list source
            // returns is offered.
            var lista = await CargarListaFM<TipoSolicitante_MFM>();
            ViewData["TipoSolicitanteLista"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }

        private async Task CargarListaParentesco()
        {
            // Kinship options are limited to those flagged "S" for padre cotizante novedades.
            var lista = await CargarListaFM<Parentesco_MFM>(x=> x.ESNOVEDADPADRECOTIZANTE == "S");
            ViewData["ListaParentesco"] = new SelectList(lista, "CODPARENTESCO", "PARENTESCO");
        }

        private async Task CargarListaTipoDocumento()
        {
            // Document types, sex, marital status, blood group and disability lists come from the
            // PE source through CargarListaPE. The other lists come from the FM source.
            var lista = await CargarListaPE<TipoDocumento_MPP>();
            ViewData["ListaTipoDocumento"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        private async Task CargarListaSexo()
        {
            var lista = await CargarListaPE<Sexo_MPP>();
            ViewData["ListaSexo"] = new SelectList(lista, "CODSEXO", "SEXO");
        }

        private async Task CargarListaEstadoCivil()
        {
            var lista = await CargarListaPE<EstadoCivil_MPP>();
            ViewData["ListaEstadoCivil"] = new SelectList(lista, "CODESTADOCIVIL", "ESTADOCIVIL");
        }

        private async Task CargarListaGrupoSanguineo()
        {
            var lista = await CargarListaPE<GrupoSanguineo_MPP>();
            ViewData["ListaGrupoSanguineo"] = new SelectList(lista, "CODGRUPOSANGUINEO", "GRUPOSANGUINEO");
        }

        private async Task CargarListaTipoDiscapacidad()
        {
            var lista = await CargarListaPE<TipoDiscapacidad_MPP>();
            ViewData["ListaTipoDiscapacidad"] = new SelectList(lista, "CODTIPODISCAPACIDAD", "TIPODISCAPACIDAD");
        }

        private async Task CargarListaGradoDiscapacidad()
        {
            var lista = await CargarListaPE<GradoDiscapacidad_MPP>();
            ViewData["ListaGradoDiscapacidad"] = new SelectList(lista, "CODGRADODISCAPACIDAD", "GRADODISCAPACIDAD");

        }

        private async Task CargarListaTipoNovedad()
        {
            // Novedad types are filtered by the same "S" flag, so the search offers only padre
            // cotizante types.
            var lista = await CargarListaFM<TipoNovedad_MFM>(x=> x.ESNOVEDADPADRECOTIZANTE == "S");
            ViewData["TipoNovedadLista"] = new SelectList(lista, "CODTIPONOVEDAD", "TIPONOVEDAD");
        }

        private async Task CargarListaMotivoRechazo()
        {
            var lista = await CargarListaFM<MotivoRechazoNovedad_MFM>();
            ViewData["MotivoRechazoLista"] = new SelectList(lista, "CODMOTIVO", "MOTIVO");
        }

        private async Task CargarListaMotivoDevolucion()
        {
            // Shares the "MotivoDevolucionLista" key with CargarListaMotivoDevolucionPagoMes.
            // Whichever runs last in a request decides which list the view sees.
            var lista = await CargarListaFM<MotivoDevolucionNovedad_MFM>();
            ViewData["MotivoDevolucionLista"] = new SelectList(lista, "CODMOTIVO", "MOTIVO");
        }

        private async Task CargarListaTipoFallo()
        {
            var lista = await CargarListaFM<TipoFallo_MFM>();
            ViewData["TipoFalloLista"] = new SelectList(lista, "CODTIPOFALLO", "TIPOFALLO");
        }

        /// <summary>
        /// This loader keeps the key name "MedioPagoLista" and loads an unfiltered FM list, like
        /// the others.
        /// </summary>
        private async Task MedioPagoLista()
        {
            var lista = await CargarListaFM<MedioPago_MFM>();
            ViewData["MedioPagoLista"] = new SelectList(lista, "CODMEDIOPAGO", "MEDIOPAGO");
        }

        private async Task CargarMotivoRetiroLista()
        {
            // Withdrawal reasons specific to padre cotizante novedades, keyed by
            // CODMOTIVORETIROPC.
            var lista = await CargarListaFM<MotivoRetiroPC_MFM>();
            ViewData["MotivoRetiroLista"] = new SelectList(lista, "CODMOTIVORETIROPC", "MOTIVORETIROPC");
        }

        private async Task CargarListaTipoAfiliado()
        {
            var lista = await CargarListaFM<TipoAfiliado_MFM>();
            ViewData["TipoAfiliadoLista"] = new SelectList(lista, "CODTIPOAFILIADO", "TIPOAFILIADO");
        }

        private async Task CargarListaMotivoDevolucionPagoMes()
        {
            // The payment detail screens use this loader in place of CargarListaMotivoDevolucion,
            // under the same ViewData key.
            var lista = await CargarListaFM<MotivoDevolucionPagoMes_MFM>();
            ViewData["MotivoDevolucionLista"] = new SelectList(lista, "CODMOTIVO", "MOTIVO");
        }

        private async Task CargarListaEstadoPago()
        {
            var lista = await CargarListaFM<EstadoPago_MFM>();
            // Payment states for the monthly-payment detail screen.
            ViewData["EstadoPagoLista"] = new SelectList(lista, "CODESTADOPAGO", "ESTADOPAGO");
        }

        private async Task CargarListaAccion(decimal fase)
        {
            await Task.Run(() =>
            {
                var rolUsuarioLista = CargarRolUsuarioLista();

                // Phase 1 is open to CoordPadreCotizante or PadreCotizanteAfiliacion. Phases 2 and
                // 3 are open to CoordPadreCotizante or PadreCotizanteIngresoRecaudo, so a
                // coordinator qualifies for every phase.
                var esCoordPadreCotizante = rolUsuarioLista.Any(x => x == "CoordPadreCotizante" || x == "PadreCotizanteAfiliacion");
                var esUsuarioColaborActivo = rolUsuarioLista.Any(x => x == "CoordPadreCotizante" || x == "PadreCotizanteIngresoRecaudo");

                var lista = new List<SelectListItem>();

                // Phases are compared as decimals to int literals, so a FASE of 1.0 matches but
                // 1.5 matches none and falls to the placeholder-only list.
                if ((1 == fase) && (esCoordPadreCotizante))
                {
                    lista.Add(new SelectListItem() { Text = "(Seleccionar)", Value = "" });
                    // Option values are the integer form of EnumAccionFase written as text, so the
                    // posted choice can be cast back to that enum.
                    lista.Add(new SelectListItem() { Text = "Aprobar", Value = $"{((int)EnumAccionFase.Aprobar)}" });
                    lista.Add(new SelectListItem() { Text = "Devolver", Value = $"{((int)EnumAccionFase.Devolver)}" });
                    lista.Add(new SelectListItem() { Text = "Rechazar", Value = $"{((int)EnumAccionFase.Rechazar)}" });
                }
                else if ((2 == fase) && (esUsuarioColaborActivo))
                {
                    lista.Add(new SelectListItem() { Text = "(Seleccionar)", Value = "" });
                    lista.Add(new SelectListItem() { Text = "Aprobar", Value = $"{((int)EnumAccionFase.Aprobar)}" });
                    lista.Add(new SelectListItem() { Text = "Devolver", Value = $"{((int)EnumAccionFase.Devolver)}" });
                    lista.Add(new SelectListItem() { Text = "Rechazar", Value = $"{((int)EnumAccionFase.Rechazar)}" });
                }
                else if ((3 == fase) && (esUsuarioColaborActivo))
                {
                    // Phase 3 offers Aprobar and Devolver but no Rechazar. For example, FASE 3
                    // with role PadreCotizanteIngresoRecaudo gives the placeholder, Aprobar and
                    // Devolver.
                    lista.Add(new SelectListItem() { Text = "(Seleccionar)", Value = "" });
                    lista.Add(new SelectListItem() { Text = "Aprobar", Value = $"{((int)EnumAccionFase.Aprobar)}" });
                    lista.Add(new SelectListItem() { Text = "Devolver", Value = $"{((int)EnumAccionFase.Devolver)}" });
                }
                else
                {
                    // Any other case, such as FASE 4 or a user without a matching role, gets only
                    // the placeholder, so no action can be chosen.
                    lista.Add(new SelectListItem() { Text = "(Seleccionar)", Value = "" });
                }
                ViewData["AccionesLista"] = lista;
            });
        }
        #endregion

        #region Carga Documentos

        public async Task<IActionResult> CargarDocumento(decimal codNovedad, decimal codTipoDocumento, decimal codEntidad, decimal consecutivo = 0, string periodoPago = null)
        {
            try
            {
                DocumentoNovMensPago_MFM novedadDocumentoMP = null;
                string nombre = "";
                string nombreOriginal = "";

                var novedadDocumento = await _novedadDocumentoPrc.SeleccionarApiAsync(codNovedad, codTipoDocumento, codEntidad);

                if (novedadDocumento != null)
                {
                    nombre = novedadDocumento.NOMBRE;
                    nombreOriginal = novedadDocumento.NOMBREORIGINAL;
                }
                else
                {
                    // The payment-document lookup is used only as a fallback, and periodoPago is
                    // what distinguishes payment documents. With the default null period, this
                    // lookup runs without a period.
                    novedadDocumentoMP = await _novedadDocumentoPrc.SeleccionarMensPagApi(codNovedad, codTipoDocumento, periodoPago, codEntidad);

                    if (novedadDocumentoMP != null)
                    {
                        nombre = novedadDocumentoMP.NOMBRE;
                        nombreOriginal = novedadDocumentoMP.NOMBREORIGINAL;
                    }
                }

                if (novedadDocumento == null && novedadDocumentoMP == null)
                    throw new ApplicationException($"Error cargando el documento. Noveda {codNovedad}, Tipo Documento {codTipoDocumento}");

                var novedadDocumentoNasPrc = new NovedadDocumentoNasPrc(Motor);
                // The file is read from the PadreCotizante folder under its stored name, while the
                // download is offered under the original upload name.
                var stream = novedadDocumentoNasPrc.DescargarDocumento(codNovedad, EnumNovedadCarpeta.PadreCotizante, nombre);
                // The content type is chosen from the stored name's extension. For example, a name
                // ending in ".pdf" yields "application/pdf".
                var contentType = MimeTypes.GetContentType(nombre);

                // File takes ownership of the stream and disposes it after writing the response.
                return File(stream, contentType, nombreOriginal);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public async Task<JsonResult> GuardarDocumentoPC()
        {
            try
            {
                // An empty upload is turned into a user-facing message through the ok = 0 JSON
                // path.
                if (Request.Form.Files.Count == 0)
                    throw new ApplicationException("No selecciono ningún archivo");

                var file = Request.Form.Files[0];
                string nombreActual = file.FileName;

                // A field that does not parse as a decimal throws here and is reported through the
                // same JSON error path.
                var codNovedad = Convert.ToDecimal(Request.Form["CodNovedad"]);
                var codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor);
                string nuevoNombre = await novedadDocumentoPrc.ObtenerNuevoNombreArchivoAsync(nombreActual, codNovedad, codTipoDocumento);
                await novedadDocumentoPrc.AlmacenarDocumentoAsync(codNovedad, EnumNovedadCarpeta.PadreCotizante, file.OpenReadStream(), nuevoNombre);
                // The record keeps both the user's file name and the generated stored name.
                // CargarDocumento later reads the file by the stored name and offers it under the
                // user's name.
                await novedadDocumentoPrc.InsertarDocumentoAsync(codNovedad, codTipoDocumento, nombreActual, nuevoNombre, EnumPESharepointCarpeta.Empleado.ToString());
                return Json(new { ok = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mens = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> EliminarDocumentoPC(decimal codNovedad, decimal codTipoDocumento)
        {
            try
            {
                var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor);

                var novedadDocumento = await novedadDocumentoPrc.SeleccionarAsync(codNovedad, codTipoDocumento);
                // A missing record is reported with ok = 0 and nothing is deleted.
                if (novedadDocumento == null) throw new ApplicationException($"No se encontró un documento de la novedad {codNovedad} con código {codTipoDocumento}");

                await novedadDocumentoPrc.EliminarDocumentoAsync(codNovedad, codTipoDocumento);
                await novedadDocumentoPrc.EliminarArchivoAsync(codNovedad, EnumNovedadCarpeta.PadreCotizante, novedadDocumento.NOMBRE);

                return Json(new { ok = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mens = ex.Message });
            }
        }
        #endregion

        #region Observaciones Novedad

        public async Task<ActionResult> CargarNovedadObservacion(decimal codNovedad, decimal codEntidad)
        {
            List<NovedadObservacion_MFM> novedadObservacionLista = new List<NovedadObservacion_MFM>();

            try
            {
                novedadObservacionLista = await _novedadPrc.SeleccionarNovedadObservacionApiAsync(codNovedad, codEntidad);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_NovedadObservacionDet", novedadObservacionLista);
        }

        /// <summary>
        /// Adds a free-text observation to a novedad for the given entity and reports the outcome
        /// with the same { ok, mens } JSON used by the other Ajax actions.
        /// </summary>
        [HttpPost]

        public async Task<JsonResult> AgregarNovedadObservacion(decimal codNovedad, string observacion, decimal codEntidad)
        {
            try
            {
                await _novedadPrc.InsertarNovedadObservacionApiAsync(codNovedad, observacion, codEntidad);

                return Json(new { ok = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mens = ex.Message });
            }
        }
        #endregion
        #endregion
    }
}
