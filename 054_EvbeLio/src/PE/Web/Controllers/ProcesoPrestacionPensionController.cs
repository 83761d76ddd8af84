/*
 * Runs the web flow for one employee's pension benefit case: an employee filter screen with a JSON
 * lookup, a case filter, and a creation form that validates and redirects to pension type
 * identification. That step creates the case and redirects to its detail page, and cancellation
 * and withdrawal are also handled. Actions share session keys: FiltroEmpleado clears the
 * external-user entries, the GET Filtro can set the flag, and other actions rebuild an external
 * user from session only while that flag is true. Work goes to process objects built on Motor and
 * disposed per call; ApplicationException becomes an alert and the view is redisplayed.
 */
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
using System;
using System.Web.Mvc;
using CrearPensionViewModel = FendaNo.Modelo.PE.TO.CrearPensionViewModel_TO;
using DesistirPensionViewModel = FendaNo.Modelo.PE.TO.DesistirPensionViewModel_TO;
using ProcesoPrestacionPensionFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionPensionFiltroViewModel_TO;
using ProcesoPrestacionPensionViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionPensionViewModel_TO;
using TipoPension_MPE = FendaNo.Modelo.PE.TipoPension_MPE;
using TipoTramitePension_MPE = FendaNo.Modelo.PE.TipoTramitePension_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    public class ProcesoPrestacionPensionController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Cache for CodEntidad. Zero means not yet looked up, so the first read runs the query and
        /// later reads reuse the stored value.
        /// </summary>
        private decimal _codEntidad = 0;

        /// <summary>
        /// Runs the base setup first, then calls NoImplementaNavegacion before every action of this
        /// controller.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        /// <summary>
        /// Shows the pension type screen for an employee and procedure type. It loads the pension
        /// type list, then lets IdentificarPrestacion work on the model, passing an external user
        /// only when the session flag marks the request as coming from one.
        /// </summary>
        [HttpGet]
        public ActionResult IdentificarTipoPension(decimal codEmpleado, decimal codTipoTramitePension)
        {
            // Built before the try so the view always gets a model. CodEntidad is also read here,
            // so the ApplicationException it throws for an unconfigured entity is not caught by
            // the handlers below.
            CrearPensionViewModel crearPensionViewModel = new CrearPensionViewModel() { CodEmpleado = codEmpleado, CodTipoTramitePension = codTipoTramitePension, CodEntidad = CodEntidad };
            try
            {
                CargarListaTipoPension();
                using (ProcesoPrestacionPensionPrc ProcesoPrestacionPension = new ProcesoPrestacionPensionPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;
                    // The null check comes first because the unboxing cast to bool would throw on
                    // a missing key. When the flag is absent or false, usuarioExterno stays null.
                    if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                    {
                        usuarioExterno = new UsuarioExterno_M() { UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"], UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"] };
                    }
                    ProcesoPrestacionPension.IdentificarPrestacion(crearPensionViewModel, usuarioExterno);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearPensionViewModel);
        }


        /// <summary>
        /// Handles the form's two buttons. A non-blank buscar value skips case creation and the
        /// form is redisplayed; otherwise the case is created and the user is sent to its detail
        /// page with the new code.
        /// </summary>
        [HttpPost]
        public ActionResult IdentificarTipoPension(CrearPensionViewModel crearViewModel, string buscar, string crear)
        {
            try
            {
                CargarListaTipoPension();
                if (!string.IsNullOrWhiteSpace(buscar))
                {
                    using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                    {
                    }

                }
                else
                {
                    using (ProcesoPrestacionPensionPrc ProcesoPrestacionPension = new ProcesoPrestacionPensionPrc(Motor))
                    {
                        UsuarioExterno_M usuarioExterno = null;
                        if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                            usuarioExterno = new UsuarioExterno_M() { UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"], UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"] };
                        
                        // The filing reference is built from the certificate: for example, user
                        // u01 and entity E5 give SE-u01-E5. The POST CrearPrestacionPension builds
                        // the same format.
                        crearViewModel.RadicadoPorOficio = "SE-" + Motor.Certificado.Usuario + "-" + Motor.Certificado.Entidad;

                        // The returned object is passed unchanged as the codPrestacion route
                        // value, which ProcesoPrestacionPension binds as a decimal.
                        object crear_ = ProcesoPrestacionPension.CrearProcesoPrestacion(crearViewModel, usuarioExterno);

                        return RedirectToActionPermanent(nameof(ProcesoPrestacionPensionController.ProcesoPrestacionPension), new { codPrestacion = crear_ });


                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Reached after the buscar path or an exception, showing the posted model again.
            return View(crearViewModel);
        }


        /// <summary>
        /// Entry screen for choosing an employee. Before loading any list, it resets the session to
        /// a non-external user, so flags from an earlier external flow do not carry into this one.
        /// </summary>
        [HttpGet]
        public ActionResult FiltroEmpleado()
        {
            try
            {
                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                {
                    Session["EsUsuarioExternoWeb"] = false;
                    Session["UsuarioExterno"] = null;
                    Session["UsuarioExternoEmpleado"] = null;
                    CargarListaMotivoAcceso();
                    ViewBag.ListaTipoDocumento = DataSourceASelectList(clasesGeneralesPrc.CargarListaTipoDocumento().DataSource);


                    // Checked after the lists are loaded. An ApplicationException here or above
                    // disables the screen's button through ViewBag, while other exceptions leave
                    // it enabled.
                    Motor.Seguridad.Permiso("ConsultarTO", "S");

                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
                ViewBag.DeshabilitarBoton = true;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();
        }

        /// <summary>
        /// JSON lookup for the employee filter. The code is stored in session before the document
        /// type comparison, so it stays even when the check fails. A mismatch or any other
        /// exception yields blank fields, so the caller cannot tell the cases apart.
        /// </summary>
        [HttpGet]
        public JsonResult ConsultarEmpleado(decimal CodEmpleadoFiltro, decimal CodTipoDocumentoFiltro)
        {
            try
            {
                Session["codEmpleadoPension"] = CodEmpleadoFiltro;
                if (CodTipoDocumentoFiltro != CodTipoDocumento)
                    throw new Exception("El tipo de identificación no corresponde");
                var var = new
                {
                    IDENTIFICACION = CodEmpleado,
                    NOMBRECOMPLETO = NombreCompletoEmpleado,
                };
                return Json(var, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(new
                {
                    IDENTIFICACION = "",
                    NOMBRECOMPLETO = "",
                }, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Case filter for an employee. EsUsuarioExterno true marks the session as external and
        /// builds the external user from the objects already in session, while false leaves the
        /// session flag as it was and passes no external user.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro(decimal CodEmpleado, decimal? CodTipoDocumentoFiltro, bool EsUsuarioExterno)
        {
            ProcesoPrestacionPensionFiltroViewModel procesoPrestacionPensionFiltroViewModel = new ProcesoPrestacionPensionFiltroViewModel();
            try
            {
                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoTramite();
                procesoPrestacionPensionFiltroViewModel.CodTipoDocumento = CodTipoDocumento;
                procesoPrestacionPensionFiltroViewModel.NumeroDocumento = NumeroDocumento;
                procesoPrestacionPensionFiltroViewModel.CodEntidad = CodEntidad;
                procesoPrestacionPensionFiltroViewModel.CodEmpleado = CodEmpleado;
                procesoPrestacionPensionFiltroViewModel.NombreEmpleado = NombreCompletoEmpleado;
                procesoPrestacionPensionFiltroViewModel.IdentificacionEmpleado = NumeroDocumento;
                procesoPrestacionPensionFiltroViewModel.SecretariaEmpleado = NombreEntidad;

                // The permission check runs after the model is filled, so if it throws the view
                // still shows the employee data.
                Motor.Seguridad.Permiso("ConsultarTO", "S");


                UsuarioExterno_M usuarioExterno = null;
                if (EsUsuarioExterno)
                {
                    Session["EsUsuarioExternoWeb"] = true;
                    usuarioExterno = new UsuarioExterno_M() { UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"], UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"] };
                }

                using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    // The model is replaced with the returned object. If the call throws, the view
                    // keeps the model filled above.
                    procesoPrestacionPensionFiltroViewModel = procesoPrestacionPensionPrc.CargarProcesoPrestacionFiltro(procesoPrestacionPensionFiltroViewModel, usuarioExterno);
                }

                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                {
                    ViewBag.ListaTipoDocumento = DataSourceASelectList(clasesGeneralesPrc.CargarListaTipoDocumento().DataSource);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoPrestacionPensionFiltroViewModel);
        }

        /// <summary>
        /// Re-runs the case filter on a posted model. The employee display fields are refilled from
        /// the current employee rather than from posted values, and the external user is rebuilt
        /// from session rather than from a request parameter.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(ProcesoPrestacionPensionFiltroViewModel procesoPrestacionPensionFiltro)
        {
            try
            {
                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoTramite();
                // Zero counts as no document type chosen: a posted 0 falls back to
                // CodTipoDocumento, while a posted 3 is kept.
                procesoPrestacionPensionFiltro.CodTipoDocumento = (procesoPrestacionPensionFiltro.CodTipoDocumento != 0) ? procesoPrestacionPensionFiltro.CodTipoDocumento : CodTipoDocumento;
                procesoPrestacionPensionFiltro.NombreEmpleado = NombreCompletoEmpleado;
                procesoPrestacionPensionFiltro.IdentificacionEmpleado = NumeroDocumento;
                procesoPrestacionPensionFiltro.SecretariaEmpleado = NombreEntidad;

                Motor.Seguridad.Permiso("ConsultarTO", "S");

                UsuarioExterno_M usuarioExterno = null;
                if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                    usuarioExterno = new UsuarioExterno_M() { UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"], UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"] };

                using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    procesoPrestacionPensionFiltro = (procesoPrestacionPensionPrc.CargarProcesoPrestacionFiltro(procesoPrestacionPensionFiltro, usuarioExterno));
                }

                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                {
                    ViewBag.ListaTipoDocumento = DataSourceASelectList(clasesGeneralesPrc.CargarListaTipoDocumento().DataSource);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoPrestacionPensionFiltro);
        }


        /// <summary>
        /// Blank creation form filled with the current employee's data. The GestionarTO permission
        /// is checked first, so when it throws the view receives an empty model.
        /// </summary>
        [HttpGet]
        public ActionResult CrearPrestacionPension()
        {
            CrearPensionViewModel crearViewModel = new CrearPensionViewModel();
            try
            {
                Motor.Seguridad.Permiso("GestionarTO", "U");

                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoTramite();
                crearViewModel.CodTipoDocumento = CodTipoDocumento;
                crearViewModel.NumeroDocumento = NumeroDocumento;
                crearViewModel.CodEntidad = CodEntidad;
                crearViewModel.CodEmpleado = CodEmpleado;
                crearViewModel.NombreEmpleado = NombreCompletoEmpleado;
                crearViewModel.IdentificacionEmpleado = NumeroDocumento;
                crearViewModel.SecretariaEmpleado = NombreEntidad;
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearViewModel);
        }

        /// <summary>
        /// Validates the posted case and, if ValidarPrestacionPension does not throw, redirects to
        /// IdentificarTipoPension with the employee and procedure type codes; the case itself is
        /// created there.
        /// </summary>
        [HttpPost]
        public ActionResult CrearPrestacionPension(CrearPensionViewModel crearViewModel)
        {
            try
            {
                Motor.Seguridad.Permiso("GestionarTO", "U");
                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoTramite();
                // Display fields are reset from the current employee so the redisplayed form still
                // shows them after a validation failure.
                crearViewModel.NombreEmpleado = NombreCompletoEmpleado;
                crearViewModel.IdentificacionEmpleado = NumeroDocumento;
                crearViewModel.SecretariaEmpleado = NombreEntidad;

                using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    crearViewModel.RadicadoPorOficio = "SE-" + Motor.Certificado.Usuario + "-" + Motor.Certificado.Entidad;
                    procesoPrestacionPensionPrc.ValidarPrestacionPension(crearViewModel);
                    return RedirectToActionPermanent(nameof(ProcesoPrestacionPensionController.IdentificarTipoPension), new { codEmpleado = crearViewModel.CodEmpleado, codTipoTramitePension = crearViewModel.CodTipoTramitePension });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearViewModel);
        }

        /// <summary>
        /// Detail page for one case. The display fields set here go into CargarProcesoPension,
        /// whose result replaces the model; on failure the partly filled model is shown.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacionPension(decimal codPrestacion)
        {
            ProcesoPrestacionPensionViewModel procesoPrestacionPensionViewModel = new ProcesoPrestacionPensionViewModel();
            try
            {
                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoTramite();
                procesoPrestacionPensionViewModel.CodPrestacion = codPrestacion;
                procesoPrestacionPensionViewModel.NombreEmpleado = NombreCompletoEmpleado;
                procesoPrestacionPensionViewModel.IdentificacionEmpleado = NumeroDocumento;
                procesoPrestacionPensionViewModel.SecretariaEmpleado = NombreEntidad;

                using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    procesoPrestacionPensionViewModel = procesoPrestacionPensionPrc.CargarProcesoPension(procesoPrestacionPensionViewModel);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoPrestacionPensionViewModel);
        }

        /// <summary>
        /// Both list helpers pass CargarListaPE results to a SelectList keyed by upper-case column
        /// names, so those names must match the item properties.
        /// </summary>
        private void CargarListaTipoTramite()
        {
            var datos = CargarListaPE<TipoTramitePension_MPE>();
            ViewData["TipoTramite"] = new SelectList(datos, "CODTIPOTRAMITEPENSION", "TIPOTRAMITEPENSION");
        }

        private void CargarListaTipoPension()
        {
            var datos = CargarListaPE<TipoPension_MPE>();
            ViewBag.ListaTipoPension = new SelectList(datos, "CODTIPOPENSION", "TIPOPENSION");
        }

        /// <summary>
        /// JSON endpoint that returns Ok 1 when PrestacionPrc.Cancelar completes. For any exception
        /// type it returns Ok 0 with the exception message.
        /// </summary>
        public JsonResult Cancelar(decimal codCertificacion)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.Cancelar(codCertificacion);
                }
                return Json(new { Ok = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Ok = 0, Error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Withdrawal form for a case. The reason list is loaded first with a select item and no
        /// all item, and the model from CargarDesistir replaces the empty one, which stays if
        /// loading fails.
        /// </summary>
        public ActionResult Desistir(decimal codPrestacion)
        {
            DesistirPensionViewModel desistirModelo = new DesistirPensionViewModel();
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    desistirModelo = procesoPrestacionPensionPrc.CargarDesistir(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(desistirModelo);
        }

        /// <summary>
        /// Applies the withdrawal and redirects to the case detail page. The reason list is
        /// reloaded first because the form is redisplayed on failure.
        /// </summary>
        [HttpPost]
        public ActionResult Desistir(DesistirPensionViewModel desistirModelo)
        {
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    procesoPrestacionPensionPrc.Desistir(desistirModelo, "");
                    return RedirectToActionPermanent(nameof(ProcesoPrestacionPensionController.ProcesoPrestacionPension), new { codPrestacion = desistirModelo.CodPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(desistirModelo);
        }

        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(clasesGeneralesPrc.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar).DataSource);
            }
        }

        /// <summary>
        /// Entity code for the certificate's connection, looked up lazily from ENTIDAD_TH by
        /// CODCONEXION and cached in _codEntidad. A result of zero raises ApplicationException, and
        /// because zero also means not cached, every read repeats the query until a non-zero code
        /// is found.
        /// </summary>
        public decimal CodEntidad
        {
            get
            {
                if (_codEntidad == 0)
                {
                    // The connection value goes through Motor.Sql.Cadena before being joined into
                    // the query text.
                    _codEntidad = Convert.ToDecimal(Motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = " + Motor.Sql.Cadena(Motor.Certificado.Entidad), 0));
                    if (_codEntidad == 0)
                        throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }
                return _codEntidad;
            }
        }
    }
}
