/*
 * Drives the pension-benefit process screens: choosing a procedure type, identifying the pension
 * type, creating the process, listing an employee's processes, viewing one, cancelling and
 * withdrawing. Each action loads the dropdown lists it needs, builds or receives a view model,
 * hands it to a process class built on the shared Motor and disposed right away, and renders or
 * redirects. Session flags mark external users, whose session records are passed down to the
 * process layer. CodEntidad caches the entity code in a field for the controller's lifetime.
 * Business errors (ApplicationException) are added to Mensajes, while any other exception is
 * passed whole to MostrarMensajes.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using EvbeLio.PE.Web.Controllers;
using CrearPensionViewModel = FendaNo.Modelo.PE.TO.CrearPensionViewModel_TO;
using DesistirPensionViewModel = FendaNo.Modelo.PE.TO.DesistirPensionViewModel_TO;
using ProcesoPrestacionPensionFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionPensionFiltroViewModel_TO;
using ProcesoPrestacionPensionViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionPensionViewModel_TO;
using ProcesoPrestacionPension = FendaNo.Modelo.PE.TO.ProcesoPrestacionPension_TO;
using TipoTramitePension_MPE = FendaNo.Modelo.PE.TipoTramitePension_MPE;
using TipoPension_MPE = FendaNo.Modelo.PE.TipoPension_MPE;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class ProcesoPrestacionPensionController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Zero means not yet loaded; the CodEntidad getter fills it on first read.
        /// </summary>
        private decimal _codEntidad = 0;
        #region Métodos de Action
        [HttpGet]
        public ActionResult IdentificarTipoPension(decimal codEmpleado, decimal codTipoTramitePension)
        {
            // CodEntidad is read here, before the try block, so an unconfigured entity's
            // ApplicationException is not handled by the catches below.
            var crearViewModel = new CrearPensionViewModel()
            {
                CodEmpleado = codEmpleado,
                CodTipoTramitePension = codTipoTramitePension,
                CodEntidad = CodEntidad,
            };
            try
            {
                // Lists are loaded first so the form can still render its dropdown if the
                // identification step throws.
                CargarListaTipoPension();
                using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    HG.Modelo.UsuarioExterno_M usuarioExterno = null;
                    // The flag is checked for null before the cast, so a missing session key
                    // counts as an internal user and usuarioExterno stays null.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExterno = new HG.Modelo.UsuarioExterno_M
                        {
                            UsuarioExterno = (HG.Modelo.UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (HG.Modelo.UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"],
                        };
                    }
                    // The same model instance is passed in and then rendered, so the view shows
                    // whatever state it has after this call.
                    procesoPrestacionPensionPrc.IdentificarPrestacion(crearViewModel, usuarioExterno);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            // Reached on success and after a handled error alike; the view always gets the model
            // built above.
            return View(crearViewModel);
        }
        [HttpPost]
        public ActionResult IdentificarTipoPension(CrearPensionViewModel crearViewModel, string buscar, string crear)
        {
            try
            {
                CargarListaTipoPension();
                // A non-empty buscar value takes the search branch; otherwise the post is treated
                // as the create submit.
                if (!string.IsNullOrWhiteSpace(buscar))
                {
                    using (var procesoPrestacionPensionPrc = new EvbeLio.PE.Proceso.PrestacionPensionPrc(Motor))
                    {
                    }
                }
                else
                {
                    using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                    {
                        HG.Modelo.UsuarioExterno_M usuarioExterno = null;
                        if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                        {
                            usuarioExterno = new HG.Modelo.UsuarioExterno_M
                            {
                                UsuarioExterno = (HG.Modelo.UsuarioExterno_MH)Session["UsuarioExterno"],
                                UsuarioExternoEmpleado = (HG.Modelo.UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"],
                            };
                        }
                        // The returned value is used as the new process code (codPrestacion) for
                        // the redirect to the detail action.
                        var resultado = procesoPrestacionPensionPrc.CrearProcesoPrestacion(crearViewModel, usuarioExterno, true);
                        // nameof gives the action name "ProcesoPrestacionPension", so this targets
                        // the GET action below.
                        return RedirectToActionPermanent(nameof(ProcesoPrestacionPension), new { codPrestacion = resultado });
                    }
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            // Reached after the search branch or after an error, redisplaying the posted model
            // with any messages.
            return View(crearViewModel);
        }
        
        [HttpGet]
        public ActionResult Filtro()
        {
            var procesoPrestacionPensionFiltro = new ProcesoPrestacionPensionFiltroViewModel();
            try
            {
                // The filter screen is pre-filled from the current user's document and entity.
                CargarListaTipoTramite();
                procesoPrestacionPensionFiltro.CodTipoDocumento = CodTipoDocumento;
                procesoPrestacionPensionFiltro.NumeroDocumento = NumeroDocumento;
                procesoPrestacionPensionFiltro.CodEntidad = CodEntidad;
                // The certificate user is taken as the employee code; a value that cannot convert
                // to decimal raises an exception handled by the generic catch.
                procesoPrestacionPensionFiltro.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
                using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    // The process layer returns the loaded model, which replaces the local one
                    // before the fallos are appended.
                    procesoPrestacionPensionFiltro = procesoPrestacionPensionPrc.CargarProcesoPrestacionFiltro(procesoPrestacionPensionFiltro);
                }
                // Must run after the load so the appended fallo rows are added to the list that
                // the load produced.
                AgregarFallosAlFiltro(procesoPrestacionPensionFiltro);
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(procesoPrestacionPensionFiltro);
        }
        [HttpPost]
        public ActionResult Filtro(ProcesoPrestacionPensionFiltroViewModel procesoPrestacionPensionFiltro)
        {
            try
            {
                // The posted filter is reloaded by the same call as the GET action, so both render
                // the same shape.
                CargarListaTipoTramite();
                using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    procesoPrestacionPensionFiltro = procesoPrestacionPensionPrc.CargarProcesoPrestacionFiltro(procesoPrestacionPensionFiltro);
                }
                AgregarFallosAlFiltro(procesoPrestacionPensionFiltro);
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(procesoPrestacionPensionFiltro);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            var crearViewModel = new CrearPensionViewModel();
            try
            {
                // Only the procedure-type list is needed here; the pension-type list belongs to
                // the next step.
                CargarListaTipoTramite();
                crearViewModel.CodTipoDocumento = CodTipoDocumento;
                crearViewModel.NumeroDocumento = NumeroDocumento;
                crearViewModel.CodEntidad = CodEntidad;
                // The employee code comes from the certificate user, as in Filtro.
                crearViewModel.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(crearViewModel);
        }
        [HttpPost]
        public ActionResult Crear(CrearPensionViewModel crearViewModel)
        {
            try
            {
                CargarListaTipoTramite();
                // Procedure type 1 is validated and then moves on to pension-type identification,
                // with the employee and procedure codes passed as route values.
                if (crearViewModel.CodTipoTramitePension == 1)
                {
                    using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                    {
                        // If validation throws, the redirect is skipped and the catch below
                        // redisplays the form.
                        procesoPrestacionPensionPrc.ValidarPrestacionPension(crearViewModel);
                        return RedirectToActionPermanent(nameof(IdentificarTipoPension), new { codEmpleado = crearViewModel.CodEmpleado, codTipoTramitePension = crearViewModel.CodTipoTramitePension });
                    }
                }
                else if (crearViewModel.CodTipoTramitePension == 3) // fallo
                {
                    // Procedure type 3 is sent to the Crear action of the PrestacionPensionFallo
                    // controller. Any other code reaches the return below and redisplays the form.
                    return RedirectToActionPermanent(nameof(PrestacionPensionFalloController.Crear), "PrestacionPensionFallo");
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(crearViewModel);
        }

        [HttpGet]
        public ActionResult ProcesoPrestacionPension(decimal codPrestacion)
        {
            var procesoPrestacionPension = new ProcesoPrestacionPensionViewModel();
            try
            {
                CargarListaTipoTramite();
                // The code is set first because the load call below works from this model.
                procesoPrestacionPension.CodPrestacion = codPrestacion;
                using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    procesoPrestacionPension = procesoPrestacionPensionPrc.CargarProcesoPension(procesoPrestacionPension);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(procesoPrestacionPension);
        }
        #endregion
        
        #region Métodos auxiliares privados
        private void CargarListaTipoTramite()
        {
            var items = CargarListaPE<TipoTramitePension_MPE>();
            // Rows are bound by their CODTIPOTRAMITEPENSION value and TIPOTRAMITEPENSION text
            // columns.
            ViewData["TipoTramite"] = new SelectList(items, "CODTIPOTRAMITEPENSION", "TIPOTRAMITEPENSION");
        }
        private void CargarListaTipoPension()
        {
            var items = CargarListaPE<TipoPension_MPE>();
            // ViewBag and ViewData share one dictionary, so this is read by the view as
            // ListaTipoPension.
            ViewBag.ListaTipoPension = new SelectList(items, "CODTIPOPENSION", "TIPOPENSION");
        }
        #endregion

        #region Acciones de widgets
        /// <summary>
        /// Cancela una prestación de pensión
        /// </summary>
        /// <param name="codCertificacion">Código de la certificación</param>
        [HttpPost]
        public JsonResult Cancelar(decimal codCertificacion)
        {
            try
            {
                using (var prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.Cancelar(codCertificacion);
                }
                // Success is reported as respuesta = 1; the catch reports respuesta = 0 plus the
                // exception message, so the caller never receives an error status.
                return Json(new { respuesta = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) { return Json(new { respuesta = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet); }
        }

        public ActionResult Desistir(decimal codPrestacion)
        {
            var desistirModelo = new DesistirPensionViewModel();
            try
            {
                // The withdrawal-reason list gets a select item but no all item.
                CargarListaMotivoDesistimiento(false, true);
                using (var prestacionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    // The whole model comes from the process layer; if loading fails, the empty
                    // model created above is rendered.
                    desistirModelo = prestacionPrc.CargarDesistir(codPrestacion);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(desistirModelo);
        }
        [HttpPost]
        public ActionResult Desistir(DesistirPensionViewModel desistirModelo)
        {
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    // The document number defaults to the certificate user and is replaced by the
                    // external user's NUMERODOCUMENTO when the session flag is set.
                    var numeroDocumento = Motor.Certificado.Usuario;
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        var usuarioExterno = (HG.Modelo.UsuarioExterno_MH)Session["UsuarioExterno"];
                        numeroDocumento = usuarioExterno.NUMERODOCUMENTO;
                    }
                    procesoPrestacionPensionPrc.Desistir(desistirModelo, numeroDocumento);
                    // After a withdrawal the user is sent back to the detail page of the same
                    // process.
                    return RedirectToActionPermanent(nameof(ProcesoPrestacionPension), new { codPrestacion = desistirModelo.CodPrestacion });
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            // Reached only when Desistir throws; the posted model is redisplayed with the reason
            // list reloaded.
            return View(desistirModelo);
        }
        #endregion

        #region Métodos privados
        /// <summary>
        /// Appends the employee's fallo processes to the filter's list as ordinary rows flagged
        /// EsFallo, letting one grid show both kinds.
        /// </summary>
        private void AgregarFallosAlFiltro(ProcesoPrestacionPensionFiltroViewModel filtro)
        {
            // The setting defaults to "N" and only the exact value "S" turns this on, so a missing
            // setting adds nothing.
            if (Motor.LeerConfiguracion2("PRENDERFALLO", "N") != "S")
                return;
            using (var procesoPrePrc = new PrestacionPensionFalloPrc(Motor))
            {
                // Fallos are searched only by employee code, taken from the already loaded filter.
                var filtroPpfVm = new FiltroFalloViewModel()
                {
                    CodEmpleado = filtro.CodEmpleado,
                };
                filtroPpfVm = procesoPrePrc.CargarProcesoPrestacionFiltro(filtroPpfVm, null);
                // Each fallo row is copied into the pension row shape; its TipoPrestacion fills
                // TipoPension, and EsFallo marks it so the view can tell the two kinds apart.
                var fallos = filtroPpfVm.Procesos.Select(f => new ProcesoPrestacionPension()
                {
                    CodPrestacion = f.CodPrestacion,
                    TipoTramite = f.TipoTramite,
                    TipoPension = f.TipoPrestacion,
                    ProcesoPaso = f.ProcesoPaso,
                    Estado = f.Estado,
                    Fecha = f.Fecha,
                    NumeroDocumento = f.NumeroDocumento,
                    RadicadoPor = f.RadicadoPor,
                    RadicadoPorNit = f.RadicadoPorNit,
                    EsFallo = true,
                }).ToList();
                // Rows are appended after the pension processes, so fallos always appear last.
                filtro.Procesos.AddRange(fallos);
            }
        }

        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var procesoPrestacionPensionPrc = new ClasesGeneralesPrc(Motor))
            {
                var listaMetodos = procesoPrestacionPensionPrc.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar);
                // The data source is turned into a select list by the base class helper and stored
                // for the view.
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(listaMetodos.DataSource);
            }
        }
        #endregion

        #region Propiedades
        public decimal CodEntidad
        {
            get
            {
                // The lookup runs only while the cached value is zero, so later reads return the
                // stored code without a query.
                if (_codEntidad == 0)
                {
                    // The entity code is looked up in ENTIDAD_TH by the certificate's connection
                    // code, which is wrapped by Motor.Sql.Cadena before being placed in the SQL
                    // text.
                    _codEntidad = Convert.ToDecimal(Motor.LeerEscalar(string.Format("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = {0}", Motor.Sql.Cadena(Motor.Certificado.Entidad)), 0));
                    // A lookup that still yields zero throws, so an unconfigured entity surfaces
                    // as a business message in any action that reads this property inside its try
                    // block.
                    if (_codEntidad == 0)
                        throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }
                return _codEntidad;
            }
        }
        #endregion
    }
}
