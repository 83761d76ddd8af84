/*
 * Serves the MVC pages and AJAX endpoints for "otros trámites" cases inside pension benefits. A
 * case starts with an employee search (FiltroEmpleado, ConsultarEmpleado), then case filtering
 * (Filtro) and creation (CrearOtrosTramites). From there the user reaches the case page
 * (ProcesoPrestacion), its request form (Solicitud), withdrawal (Desistir) and late-payment
 * sanctions (SancionMora). The actions share state through Session: "codEmpleadoPension" holds the
 * selected employee, and "EsUsuarioExterno" marks external users, whose user and employee records
 * also come from Session. Private Cargar* helpers fill ViewBag select lists before views render or
 * before JSON serialises them. Page actions turn ApplicationException messages into Mensajes and
 * show other exceptions through MostrarMensajes, then still return the view. JSON actions report
 * success with Codigo = 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using CrearOTViewModel = FendaNo.Modelo.PE.TO.CrearOTViewModel_TO;
using DesistirOTViewModel = FendaNo.Modelo.PE.TO.DesistirOTViewModel_TO;
using ProcesoOTFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoOTFiltroViewModel_TO;
using ProcesoPrestacionOTViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionOTViewModel_TO;
using TipoOTXTipoTramite_MPE = FendaNo.Modelo.PE.TipoOTXTipoTramite_MPE;
using TipoTramiteOT_MPE = FendaNo.Modelo.PE.TipoTramiteOT_MPE;
using EnumMotivoAcceso = FendaNo.Modelo.HG.TO.EnumMotivoAcceso_TO;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Members such as Motor, Mensajes, CodEmpleado, NombreCompletoEmpleado, NumeroDocumento,
    /// NombreEntidad, CodEntidad, CodTipoDocumento, CodRegimenPension and CargarListaPE are not
    /// declared in this class; they are used through PrestacionPensionBaseController.
    /// </summary>
    public class PrestacionOtrosTramitesController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Runs before every action of this controller: the base hook runs first, then
        /// NoImplementaNavegacion is applied, so both take effect on all pages and JSON endpoints
        /// below.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        //Filtra el valor inicial para el empleado
        [HttpGet]
        public ActionResult FiltroEmpleado()
        {
            // The document type list is loaded before the ConsultarTO permission check with "S".
            // If the check throws, ViewBag.ListaTipoDocumento is already set, and the view still
            // renders with the error messages.
            try
            {
                CargarListaTipoDocumentoIdentificacion();

                Motor.Seguridad.Permiso(AppPEPermisos.ConsultarTO.ToString(), "S");
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();
        }

        /// <summary>
        /// Entry point after an employee is chosen: the code arrives in the query string and is
        /// stored in Session for the later actions of the flow.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro(decimal CodEmpleado)
        {
            ProcesoOTFiltroViewModel procesoPrestacionFiltro = new ProcesoOTFiltroViewModel();

            try
            {
                Motor.Seguridad.Permiso(AppPEPermisos.ConsultarTO.ToString(), "S");

                // The session value is written before NombreCompletoEmpleado, NumeroDocumento,
                // NombreEntidad and CodTipoDocumento are read, so those reads happen with the
                // chosen employee already stored.
                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoPrestacionPadre();
                procesoPrestacionFiltro.CodEmpleado = CodEmpleado;
                procesoPrestacionFiltro.NombreEmpleado = NombreCompletoEmpleado;
                procesoPrestacionFiltro.IdentificacionEmpleado = NumeroDocumento;
                procesoPrestacionFiltro.SecretariaEmpleado = NombreEntidad;
                // ObtenerTipoDocumentoIdentificacion turns the numeric document type into its
                // display text; if no list item matches, it throws and the model is returned
                // partly filled.
                procesoPrestacionFiltro.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(procesoPrestacionFiltro);
        }

        /// <summary>
        /// Runs the case search. The posted filter is enriched with employee data and then replaced
        /// by the provider's result, which the same view renders.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(ProcesoOTFiltroViewModel procesoPrestacionFiltro)
        {
            try
            {
                // Writes the current CodEmpleado back into Session, so the key is set again on
                // each search post.
                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoPrestacionPadre();
                procesoPrestacionFiltro.NombreEmpleado = NombreCompletoEmpleado;
                procesoPrestacionFiltro.IdentificacionEmpleado = NumeroDocumento;
                procesoPrestacionFiltro.SecretariaEmpleado = NombreEntidad;
                procesoPrestacionFiltro.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);

                // Unlike the GET overload, the permission check here runs after the display fields
                // are filled but still before any provider call, so a denied user never reaches
                // the search.
                Motor.Seguridad.Permiso(AppPEPermisos.ConsultarTO.ToString(), "S");

                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    UsuarioExterno_M uext = null;
                    // External users are identified only by the boolean in
                    // Session["EsUsuarioExterno"]; for them both the external user and the linked
                    // employee record are taken from Session and passed along. For internal users
                    // uext stays null.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        uext = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // The provider returns the model that the view renders, so fields set above
                    // reach the view only as far as that returned object carries them.
                    procesoPrestacionFiltro = provider.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro, uext);
                }
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(procesoPrestacionFiltro);
        }

        /// <summary>
        /// Crea el proceso de otros trámites
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CrearOtrosTramites()
        {
            CrearOTViewModel crearViewModel = new CrearOTViewModel();

            try
            {
                // Creating a case needs the GestionarTO permission with "U", whereas the filter
                // pages check ConsultarTO with "S".
                Motor.Seguridad.Permiso(AppPEPermisos.GestionarTO.ToString(), "U");
                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoPrestacionPadre();
                crearViewModel.CodEmpleado = CodEmpleado;
                crearViewModel.NombreEmpleado = NombreCompletoEmpleado;
                crearViewModel.IdentificacionEmpleado = NumeroDocumento;
                crearViewModel.SecretariaEmpleado = NombreEntidad;
                // CodEntidad is only set here on GET; the POST overload does not reassign it, so
                // it must come back from the form.
                crearViewModel.CodEntidad = CodEntidad;
                crearViewModel.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(crearViewModel);
        }

        /// <summary>
        /// Crea el proceso de otros trámites
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CrearOtrosTramites(CrearOTViewModel crearViewModel)
        {
            try
            {
                Motor.Seguridad.Permiso(AppPEPermisos.GestionarTO.ToString(), "U");
                Session["codEmpleadoPension"] = CodEmpleado;
                CargarListaTipoPrestacionPadre();
                crearViewModel.NombreEmpleado = NombreCompletoEmpleado;
                crearViewModel.IdentificacionEmpleado = NumeroDocumento;
                crearViewModel.SecretariaEmpleado = NombreEntidad;
                crearViewModel.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    UsuarioExterno_M uext = null;
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        uext = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // The office filing reference is built from the certificate's user and entity,
                    // e.g. user "abc" in entity 7 gives "SE-abc-7". It is set right before
                    // creation so the posted form cannot supply it.
                    crearViewModel.RadicadoPorOficio = "SE-" + Motor.Certificado.Usuario + "-" + Motor.Certificado.Entidad;
                    var codPrestacion = provider.CrearProcesoPrestacion(crearViewModel, uext);

                    // On success the browser is sent with a permanent redirect to the new case
                    // page, using the code returned by CrearProcesoPrestacion. On failure control
                    // falls through and the form is shown again with the posted data and messages.
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = codPrestacion });
                }
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(crearViewModel);
        }

        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            // Clears validation messages carried over in TempData from a previous request, so the
            // case page starts without stale messages.
            TempData.Remove("VALIDACION_MENSAJES");

            ProcesoPrestacionOTViewModel procesoPrestacionViewModel = new ProcesoPrestacionOTViewModel();

            //Cargar los datos del empleado para mostrarlo - no cambia mientras se esté usando el proceso.
            Session["codEmpleadoPension"] = CodEmpleado;
            procesoPrestacionViewModel.NombreEmpleado = NombreCompletoEmpleado;
            procesoPrestacionViewModel.IdentificacionEmpleado = NumeroDocumento;
            procesoPrestacionViewModel.SecretariaEmpleado = NombreEntidad;

            try
            {
                procesoPrestacionViewModel.CodPrestacion = codPrestacion;

                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    // CargarProcesoOT receives the model with CodPrestacion and the employee
                    // fields and returns the model the view shows.
                    procesoPrestacionViewModel = provider.CargarProcesoOT(procesoPrestacionViewModel);
                }

            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(procesoPrestacionViewModel);
        }

        /// <summary>
        /// Loads the withdrawal form for a case; the motive list includes a "select" entry so that
        /// no motive is preselected.
        /// </summary>
        public ActionResult Desistir(decimal codPrestacion)
        {
            DesistirOTViewModel desistirViewModel = new DesistirOTViewModel();

            try
            {
                CargarListaMotivoDesistimiento(agregarItemSeleccionar: true);

                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    desistirViewModel = provider.CargarDesistir(codPrestacion);
                }

            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(desistirViewModel);
        }

        [HttpPost]
        public ActionResult Desistir(DesistirOTViewModel desistirModelo)
        {
            try
            {
                // The motive list is reloaded before the provider call so that, if Desistir
                // throws, the re-rendered form still has its dropdown.
                CargarListaMotivoDesistimiento(agregarItemSeleccionar: true);

                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    provider.Desistir(desistirModelo);
                    // After a successful withdrawal the user returns to the case page of the same
                    // CodPrestacion with a permanent redirect.
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = desistirModelo.CodPrestacion });
                }
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(desistirModelo);
        }

        /// <summary>
        /// AJAX helper for cascading dropdowns: it reuses the ViewBag-based loader and serialises
        /// the resulting select list, and GET requests are allowed to receive the JSON.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            CargarListaTipoPrestacion(codTipoPrestacionPadre);
            return Json(new { ListaTipoPrestacion = ViewBag.ListaTipoPrestacion }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult FiltrarTipoTramite(decimal codTipoPrestacion)
        {
            CargarListaTipoTramite(codTipoPrestacion);

            return Json(new { ListaTipoTramite = ViewBag.ListaTipoTramite }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Builds the child benefit types of a parent type, with a restriction that depends on the
        /// parent code and on whether the user is external.
        /// </summary>
        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            var filtro = new
            {
                codTipoPrestacionPadre = codTipoPrestacionPadre
            };

            IEnumerable<TipoPrestacionOT_MPE> lista;
            bool esUsuarioExt = Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"];

            // For internal users, parent type 3 is limited to child types 30 and 31; external
            // users fall through to the unrestricted branch.
            if (3 == filtro.codTipoPrestacionPadre && !esUsuarioExt)
            {
                decimal[] listaTipoPrestacion = { 30, 31 };

                lista = CargarListaPE<TipoPrestacionOT_MPE>
                    (x => x.CODTIPOPRESTACIONPADRE == filtro.codTipoPrestacionPadre &&
                    listaTipoPrestacion.Contains(x.CODTIPOPRESTACION));
            }
            else if (filtro.codTipoPrestacionPadre == 2 && !esUsuarioExt)
            {
                // For internal users under parent 2, the allowed child codes come from the
                // comma-separated TRAMSUBPREST setting (default "0"). For example "4,9" gives [4,
                // 9]. Any entry that is not a decimal makes decimal.Parse throw.
                var tipoTram = Motor.LeerConfiguracion2("TRAMSUBPREST", "0").Split(',').Select(decimal.Parse).ToList();
                lista = CargarListaPE<TipoPrestacionOT_MPE>
                       (x => x.CODTIPOPRESTACIONPADRE == filtro.codTipoPrestacionPadre &&
                       tipoTram.Contains(x.CODTIPOPRESTACION));
            }
            else
            {
                lista = CargarListaPE<TipoPrestacionOT_MPE>
                       (x => x.CODTIPOPRESTACIONPADRE == filtro.codTipoPrestacionPadre);
            }

            // The ViewBag entry is what both the views and FiltrarListaTipoPrestacion read.
            ViewBag.ListaTipoPrestacion = CargarSelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION", true, false);
            
        }
        /// <summary>
        /// Builds the procedure types allowed for a benefit type, either from a setting or from the
        /// benefit-to-procedure mapping table.
        /// </summary>
        private void CargarListaTipoTramite(decimal codTipoPrestacion)
        {

            var filtro = new
            {
                codTipoPrestacion = codTipoPrestacion
            };

            IEnumerable<TipoTramiteOT_MPE> lista;

            // TIPOTRAOTCONF is read and parsed on every call, even though its list is used only
            // for benefit type 12. A malformed value therefore throws for every benefit type.
            string valorConfiguracion2 = Motor.LeerConfiguracion2("TIPOTRAOTCONF", "0");
            List<decimal> tipoTram = valorConfiguracion2.Split(',')
                        .Select(decimal.Parse)
                        .ToList();

            // The explicit cast succeeds only when CargarListaPE returns a
            // List<TipoOTXTipoTramite_MPE> at runtime; any other IEnumerable would raise
            // InvalidCastException.
            List<TipoOTXTipoTramite_MPE> TipoOTXTipoTramite = (List<TipoOTXTipoTramite_MPE>)CargarListaPE<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == filtro.codTipoPrestacion);
            List<decimal> listId = TipoOTXTipoTramite.Select(c => c.CODTIPOTRAMITE).ToList();

            // Benefit type 12 uses the configured codes, e.g. TIPOTRAOTCONF "5,8" yields procedure
            // types 5 and 8. Every other type uses the CODTIPOTRAMITE values mapped to it in
            // TipoOTXTipoTramite.
            if(filtro.codTipoPrestacion == 12)
                lista = CargarListaPE<TipoTramiteOT_MPE>(x => tipoTram.Contains(x.CODTIPOTRAMITE));
            else
                lista = CargarListaPE<TipoTramiteOT_MPE>(x => listId.Contains(x.CODTIPOTRAMITE));

            ViewBag.ListaTipoTramite = CargarSelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE", true, false);
        }

        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc provider = new ClasesGeneralesPrc(Motor))
            {
                var ls = provider.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar);
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Fills the top-level benefit type dropdown: rows with OPCIONES == 2, sorted by name.
        /// </summary>
        private void CargarListaTipoPrestacionPadre(bool agregarItemSeleccionar = false)
        {
            IEnumerable<TipoPrestacionOT_MPE> lista;
            if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
            {
                // Precondition for external users: Session["MovitoAcceso"] must hold an
                // EnumMotivoAcceso value. It is unboxed to the enum and converted to decimal so it
                // can be compared with CODMOTIVOACCESOUE.
                decimal motivoAccesoUE = (decimal)(EnumMotivoAcceso)Session["MovitoAcceso"];
                lista = CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && x.CODMOTIVOACCESOUE == motivoAccesoUE)
                 .OrderBy(o => o.TIPOPRESTACION);
            }
            else
            {
                // Internal users see every OPCIONES == 2 type except code 6.
                lista = CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && x.CODTIPOPRESTACION != 6).OrderBy(o => o.TIPOPRESTACION);
            }

            ViewBag.ListaTipoPrestacionPadre = CargarSelectList<TipoPrestacionOT_MPE>(lista, "CODTIPOPRESTACION", "TIPOPRESTACION", true, false);
        }

        /// <summary>
        /// Sends the user to the request form in edit mode. The mode travels as the encrypted text
        /// of "EDITAR" in the OP parameter.
        /// </summary>
        [HttpGet]
        public ActionResult SolicitudOT(decimal codProceso)
        {
            var confEditar = Motor.Seguridad.Encriptar("EDITAR");
            // Solicitud encrypts "EDITAR" again and compares the result to OP, so this works only
            // while Encriptar gives the same output for the same input across requests.
            return RedirectToAction("Solicitud", new { codProceso, OP = confEditar });
        }
        /// <summary>
        /// Shows a request in edit or read mode. Lists that do not depend on the request load
        /// first; lists keyed by request fields load after CargarSolicitud returns.
        /// </summary>
        [HttpGet]
        public ActionResult Solicitud(decimal codProceso, string OP)
        {
            SolicitudOTViewModel solicitud = new SolicitudOTViewModel();
            UsuarioExterno_M uext = null;
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    CargarListas();
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        uext = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    solicitud = provider.CargarSolicitud(codProceso, uext);
                    // The motive list is filtered by the request's parent type, benefit type and
                    // procedure type together.
                    CargarListaMotivo(solicitud.CodTipoPrestacionPadre,
                        solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);
                    CargarListaRadicacionPrevia(CodEmpleado, solicitud.CodTipoPrestacion);
                    CargarListaPensionReconocida(solicitud.DatosEmpleado.NumeroDocumento,
                        solicitud.DatosEmpleado.CodTipoDocumento, solicitud.CodTipoPrestacionHomologoPensionado);
                    CargarListaTipoCesantia();
                    // When the request has no cesantía type, GetValueOrDefault gives 0, so the
                    // motive setting read is "PREOT_TXM_HL_0".
                    CargarListaMotivoCesantia(solicitud.CodTipoCesantia.GetValueOrDefault());
                    // Any OP other than the encrypted "EDITAR", including the encrypted
                    // "CONSULTAR" from Consultar or a missing value, leaves EsEditar false.
                    solicitud.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(solicitud);
        }
        /// <summary>
        /// Saves a posted request. All dropdowns are rebuilt first, so a failed save can re-render
        /// the form with its lists.
        /// </summary>
        [HttpPost]
        public ActionResult Solicitud(SolicitudOTViewModel solicitud)
        {
            try
            {
                CargarListas();
                CargarListaMotivo(solicitud.CodTipoPrestacionPadre, solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);
                CargarListaRadicacionPrevia(CodEmpleado, solicitud.CodTipoPrestacion);
                CargarListaPensionReconocida(solicitud.DatosEmpleado.NumeroDocumento,
                    solicitud.DatosEmpleado.CodTipoDocumento, solicitud.CodTipoPrestacionHomologoPensionado);
                CargarListaTipoCesantia();
                CargarListaMotivoCesantia(solicitud.CodTipoCesantia.GetValueOrDefault());
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {

                    // The steps run in order: load through the provider, save with false as the
                    // second argument, send the notification mail, then redirect. If the mail step
                    // throws, GuardarSolicitud has already run and the form is shown again with
                    // the error.
                    provider.CargarSolicitud(solicitud);
                    provider.GuardarSolicitud(solicitud, false);
                    provider.EnviarCorreoNotificacion(solicitud);
                    return RedirectToAction("ProcesoPrestacion", new { codPrestacion = solicitud.CodPrestacion });
                }
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(solicitud);
        }
        /// <summary>
        /// Opens the latest process of a case in read mode. The process with the highest
        /// CODPROCESOPRESTACION is taken by sorting ascending and taking the last.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            using (PrestacionOTPrc p = new PrestacionOTPrc(Motor))
            {
                var procesos = p.SeleccionarProcesoPrestacion(codPrestacion);
                // If the case has no processes, LastOrDefault returns null and reading
                // CODPROCESOPRESTACION throws; this action has no try block to turn that into a
                // message.
                var procesoPrestacion = procesos.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
                var confEditar = Motor.Seguridad.Encriptar("CONSULTAR");
                return RedirectToAction("Solicitud", new { codProceso = procesoPrestacion, OP = confEditar });
            }
        }

        /// <summary>
        /// OT - Para poder cargar los datos de los radicados anteriores
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ObtenerRadicados(decimal codPrestacionRef, decimal codPrestacion, string tipo)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    // Looks up the earlier filing by its code and its type text. When none
                    // matches, FirstOrDefault passes null on to ObtenerRadicados.
                    PrestacionPrevias_VPE radicadoPrevio = CargarListaPE<PrestacionPrevias_VPE>(x => x.CODPRESTACIONECONOMICA
                    == codPrestacionRef && x.TIPO == tipo).FirstOrDefault();

                    PrestacionOTData_M data = provider.ObtenerRadicados(radicadoPrevio, codPrestacionRef, codPrestacion);

                    // Dates go out as short date strings in the server's current culture, and
                    // missing dates as empty strings. Codigo = 1 marks success; the error reply
                    // below carries only Mensaje, so clients tell the two apart by whether Codigo
                    // is present.
                    return Json(new
                    {
                        Codigo = 1,
                        NumRadicado = data.NumRadicado,
                        FechaRadicado = data.FechaRadicado.HasValue ? data.FechaRadicado.Value.ToShortDateString() : string.Empty,
                        NumActo = data.NumActo,
                        FechaActo = data.FechaActo.HasValue ? data.FechaActo.Value.ToShortDateString() : string.Empty,
                        FechaNotificacion = data.FechaNotificacion.HasValue ? data.FechaNotificacion.Value.ToShortDateString() : string.Empty,
                        FechaStatusRef = data.FechaStatusRef.HasValue ? data.FechaStatusRef.Value.ToShortDateString() : string.Empty,
                        ValorMesadaStatusRef = data.ValorMesadaStatusRef,
                        FechaEfectividadRef = data.FechaEfectividadRef.HasValue ? data.FechaEfectividadRef.Value.ToShortDateString() : string.Empty,
                        ValorMesadaEfectividadRef = data.ValorMesadaEfectividadRef,
                        NumVinculacionRef = data.NumVinculacionRef
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Mensaje = e.Message });
            }
        }

        /// <summary>
        /// Returns only the status and effective-date figures of a recognised pension chosen by its
        /// link number; the null-date handling and success and error shapes match ObtenerRadicados.
        /// </summary>
        [HttpPost]
        public ActionResult ObtenerRadicadosPension(decimal codPrestacion, decimal numVinculacionRef)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    PrestacionOTData_M data = provider.ObtenerRadicadosPension(codPrestacion, numVinculacionRef);
                    return Json(new
                    {
                        Codigo = 1,
                        FechaStatusRef = data.FechaStatusRef.HasValue ? data.FechaStatusRef.Value.ToShortDateString() : string.Empty,
                        ValorMesadaStatusRef = data.ValorMesadaStatusRef,
                        FechaEfectividadRef = data.FechaEfectividadRef.HasValue ? data.FechaEfectividadRef.Value.ToShortDateString() : string.Empty,
                        ValorMesadaEfectividadRef = data.ValorMesadaEfectividadRef
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Mensaje = e.Message });
            }
        }

        /// <summary>
        /// A null fechaStatus is passed to the provider unchanged.
        /// </summary>
        [HttpPost]
        public ActionResult ActualizarFechaStatus(decimal codPrestacion, DateTime? fechaStatus)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    provider.ActualizarFechaStatus(codPrestacion, fechaStatus);
                    return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Mensaje = e.Message });
            }
        }

        /// <summary>
        /// Clears the previous-filing data of one type for the case; the JSON reply follows the
        /// same Codigo / Mensaje convention as the endpoints above.
        /// </summary>
        [HttpPost]
        public ActionResult ResetRadicadoPrevioOT(decimal codPrestacion, string tipo)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    provider.ResetRadicadoPrevioOT(codPrestacion, tipo);
                    return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Mensaje = e.Message });
            }
        }

        [HttpPost]
        public ActionResult ResetRadicadoPrevioPensionOT(decimal codPrestacion)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    provider.ResetRadicadoPrevioPensionOT(codPrestacion);
                    return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Mensaje = e.Message });
            }
        }

        /// <summary>
        /// The provider signals a failed validation by throwing, so the exception message becomes
        /// the reply. Unlike most JSON endpoints here, the failure reply sets Codigo = 0
        /// explicitly.
        /// </summary>
        public JsonResult ValidarSolicitud(
            decimal codPrestacion,
            decimal codTipoPrestacionPadre,
            decimal codTipoPrestacion,
            decimal codTipoTramite)
        {
            try
            {
                using (PrestacionOTPrc proceso = new PrestacionOTPrc(Motor))
                {
                    proceso.ValidarSolicitud(
                        codPrestacion,
                        codTipoPrestacionPadre,
                        codTipoPrestacion,
                        codTipoTramite
                        );
                }
                return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new { Codigo = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        //OT carga de listas 
        private void CargarListas()
        {
            TempData.Remove("VALIDACION_MENSAJES");
            CargarListaParentesco();
            CargarListaTipoCuenta(true);
            CargarListaBanco(true);
            CargarListaTipoFallo(true);
            CargarListaTipoDocumento(true);
            CargarListaInstancia(true);
        }

        /// <summary>
        /// Filters motives by all three classification levels; a motive appears only when parent
        /// type, benefit type and procedure type all match.
        /// </summary>
        private void CargarListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var filtro = new
            {
                codTipoPrestacionPadre = codTipoPrestacionPadre,
                codTipoPrestacion = codTipoPrestacion,
                codTipoTramite = codTipoTramite
            };

            var lista = CargarListaPE<PrestacionOTMotivo_VPE>(x => x.CODTIPOPRESTACIONPADRE == filtro.codTipoPrestacionPadre
            && x.CODTIPOPRESTACION == filtro.codTipoPrestacion
            && x.CODTIPOTRAMITE == filtro.codTipoTramite);
            ViewBag.ListaMotivo = CargarSelectList(lista, "CODMOTIVO", "MOTIVO", true, false);
        }
        private void CargarListaRadicacionPrevia(decimal codEmpleado, decimal codTipoPrestacion)
        {
            var filtro = new
            {
                codEmpleado = codEmpleado,
                codTipoPrestacion = codTipoPrestacion
            };

            // Lists the employee's earlier filings of the same benefit type, showing RADICADOXAA
            // and posting back CODPRESTACIONECONOMICA.
            var lista = CargarListaPE<PrestacionPrevias_VPE>(x => x.CODEMPLEADO == filtro.codEmpleado
            && x.CODTIPOPRESTACION == filtro.codTipoPrestacion);
            ViewBag.ListaRadicacionPrevia = CargarSelectList(lista, "CODPRESTACIONECONOMICA", "RADICADOXAA", true, false);
        }
        /// <summary>
        /// Offers recognised pensions of the person identified by document number and type. Each
        /// option's value is its NumVinculacionRef and its text joins filing and act numbers, e.g.
        /// "Radicado: 123 / Acto: 45".
        /// </summary>
        private void CargarListaPensionReconocida(string numDocumento, decimal codTipoDocumento, decimal codTipoPrestacion)
        {
            using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
            {
                var pensionReconocida = provider.ObtenerListaPensionReconocida(numDocumento, codTipoDocumento, codTipoPrestacion);
                if (pensionReconocida != null && pensionReconocida.Any())
                {
                    var pensionReconocidaLista = pensionReconocida.Select(x => new
                    {
                        key = x.NumVinculacionRef,
                        value = "Radicado: " + x.NumeroRadicado + " / Acto: " + x.NumeroActo
                    }).ToList();
                    ViewBag.ListaPensionReconocida = CargarSelectList(pensionReconocidaLista, "key", "value", true, false);
                }
                else
                {
                    // With no results the view still gets an empty list rather than a missing
                    // ViewBag entry.
                    ViewBag.ListaPensionReconocida = new List<System.Web.Mvc.SelectListItem>();
                }
            }
        }
        private void CargarListaParentesco()
        {
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc provider = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                // Relationship codes in PREOT_NOPARENTESCO (default "13,14") are excluded only
                // from the beneficiary list.
                var listaNo = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREOT_NOPARENTESCO", "13,14");
                var lista = CargarListaPE<ParentescoRepresentante_MPE>().ToList();
                // The full list is published first; FindAll then builds a new filtered list for
                // ListaParentescoBen, so ListaParentesco keeps every relationship.
                ViewBag.ListaParentesco = CargarSelectList(lista, "CODPARENTESCO", "PARENTESCO", true, false);
                lista = lista.FindAll(x => !listaNo.Contains(x.CODPARENTESCO));
                ViewBag.ListaParentescoBen = CargarSelectList(lista, "CODPARENTESCO", "PARENTESCO", true, false);
            }
        }
        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc provider = new ClasesGeneralesPrc(Motor))
            {
                var ls = provider.CargarListaTipoCuenta(false, agregarItemSeleccionar);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(ls.DataSource);
            }
        }
        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            // Bank code 0 is left out of the dropdown.
            var lista = CargarListaPE<Banco_MPE>(x => x.CODBANCO != 0);
            ViewBag.ListaBanco = CargarSelectList(lista, "CODBANCO", "BANCO", true, false);
        }
        private void CargarListaTipoFallo(bool agregarItemSeleccionar = false)
        {
            // Ruling types with code 0 are left out, and the rest are ordered by code rather than
            // by name.
            var lista = CargarListaPE<TipoOTFallo_MPE>(x => x.CODTIPOFALLO != 0).OrderBy(x => x.CODTIPOFALLO);
            ViewBag.ListaTipoFallo = CargarSelectList(lista, "CODTIPOFALLO", "TIPOFALLO", true, false);
        }
        private void CargarListaInstancia(bool agregarItemSeleccionar = false)
        {
            var lista = CargarListaPE<TipoInstanciaOT_MPE>(x => x.CODTIPOINSTANCIA != 0).OrderBy(x => x.CODTIPOINSTANCIA);
            ViewBag.ListaInstancia = CargarSelectList(lista, "CODTIPOINSTANCIA", "TIPOINSTANCIA", true, false);
        }

        /// <summary>
        /// Restricts the document types to the codes configured under PREPENTIPDOC (default "1").
        /// It writes the same ViewBag.ListaTipoDocumento key as CargarListaTipoDocumentoTodos, so
        /// whichever runs last decides the list the view sees.
        /// </summary>
        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            var codTipoDocumentos = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "PREPENTIPDOC", "1");
            using (ClasesGeneralesPrc provider = new ClasesGeneralesPrc(Motor))
            {
                var ls = provider.CargarListaTipoDocumento(codTipoDocumentos, false, agregarItemSeleccionar);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaCiudad()
        {
            using (ClasesGeneralesPrc provider = new ClasesGeneralesPrc(Motor))
            {
                var ls = provider.CargarListaCiudadColombia(false, true);
                ViewBag.ListaCiudad = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Loads every document type without the PREPENTIPDOC restriction; the beneficiary forms
        /// use this version.
        /// </summary>
        private void CargarListaTipoDocumentoTodos(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc provider = new ClasesGeneralesPrc(Motor))
            {
                var ls = provider.CargarListaTipoDocumento(false, agregarItemSeleccionar);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaFondoPrivado(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc provider = new ClasesGeneralesPrc(Motor))
            {
                var ls = provider.CargarListaFondoPrivado(agregarItemSeleccionar);
                ViewBag.ListaFondoPrivado = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Adds a private-fund history entry after checking that the fund is allowed for the
        /// employee's pension regime.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarHistoriaFondoPrivado(HistoriaOTFondoPrivado_M modelo)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    using (PrestacionPensionPrc providerPen = new PrestacionPensionPrc(Motor))
                    {

                        #region Validacion fondo

                        CargarListaFondoPrivado(agregarItemSeleccionar: true);
                        var fondosprivados = providerPen.ObtenerArrayDecimal("CODFONPRIVADO", string.Empty);
                        //Validacion si el regimen de pension es Ley 33 de 1985 debe ser minimo con el registro de un fondo privado de cesantia
                        var regimenes = providerPen.ObtenerArrayDecimal("LEY33DE1985", "202");
                        // A fund listed in CODFONPRIVADO is rejected when the employee has a
                        // regime code that appears in LEY33DE1985 (default "202"). With no regime
                        // code the check passes.
                        if (fondosprivados.Contains(modelo.CodFondoPrivado) && CodRegimenPension.HasValue && regimenes.Contains(CodRegimenPension.Value))
                            throw new ApplicationException("Fondo no válido.");
                        #endregion Validacion fondo

                        var prestacion = provider.SeleccionarPrestacionPen(modelo.CodPrestacion);
                        var tipoPrestacion = provider.SeleccionarTipoPrestacionOT(prestacion.CODTIPOPRESTACION);
                        // The history is stored against the benefit's FECHASTATUS, or the current
                        // server time when that date is null.
                        DateTime fechaStatus = prestacion.FECHASTATUS ?? DateTime.Now;

                        provider.GuardarHistoriaFondoPrivado(modelo, fechaStatus);
                    }
                }

                return Json(new { Codigo = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, Mensaje = ex.Message });
            }
        }

        public ActionResult AdicionarHistoriaFondoPrivado()
        {
            var modelo = new HistoriaOTFondoPrivado_M();
            CargarListaFondoPrivado(true);

            return PartialView("_HistoriaFondoPrivado", modelo);
        }

        /// <summary>
        /// Renders the private-fund history with a weeks total. It also stores the normalised day
        /// total on the case, so opening this partial updates data.
        /// </summary>
        public ActionResult CargarHistoriaFondosPrivados(decimal codPrestacion)
        {
            var fondos = new List<HistoriaOTFondoPrivado_M>();

            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    using (PrestacionPensionPrc providerPen = new PrestacionPensionPrc(Motor))
                    {

                        fondos = provider.CargarHistoriaFondosPrivados(codPrestacion);

                        decimal? totalSemanas = default(decimal?);
                        decimal? decTotalSemanas = 0;

                        if (fondos.Any())
                        {
                            var regimenes = providerPen.ObtenerArrayDecimal("LEY33DE1985", "202");
                            var fondosprivados = providerPen.ObtenerArrayDecimal("CODFONPRIVADO", string.Empty);

                            var listaEnteros = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);

                            //Validacion si el regimen de pension es Ley 33 de 1985 y fondos privados de cesantia
                            if (CodRegimenPension.HasValue && regimenes.Contains(CodRegimenPension.Value))
                                fondos = fondos.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

                            var prestacion = provider.SeleccionarPrestacionPen(codPrestacion);
                            //Cargamos el calculo de dias de los fondo privados
                            var fondosLstNorm = provider.CargarHistoriaFondosNormalizadas(fondos, prestacion.FECHASTATUS ?? prestacion.FECHASOLICITUD);

                            // Despite its name, totalSemanas is the sum of normalised days; it is
                            // the value sent to ActualizarDiasFondosPrivados.
                            totalSemanas = fondosLstNorm.Sum(a => a.Dias);

                            foreach (var fondo in fondos)
                            {
                                //Este proceso se realiza porque solo para pensiones en verificación se saca el el dato de semanas al trio de dias
                                if (listaEnteros.Contains(fondo.CodFondoPrivado))
                                    decTotalSemanas += fondo.Semanas;
                                else
                                {
                                    decTotalSemanas += fondo.Dias / 7;
                                    fondo.Semanas = decimal.Round((fondo.Dias / 7), 2);
                                }
                            }
                        }

                        //Actualizamos los días en verificación PREPAGO_PRESOLICITUD
                        provider.ActualizarDiasFondosPrivados(codPrestacion, totalSemanas);

                        // The total is rounded to two decimals and then shown with the "#0"
                        // format, which prints no decimals, e.g. 24.29 shows as "24"; no funds
                        // shows "0".
                        ViewBag.TotalSemanas = decimal.Round(decTotalSemanas ?? 0,2).ToString("#0");
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the partial still renders, with the list as loaded so far and the
                // error text in ViewBag.
                ViewBag.MensajeError = "Error cargando la historia de fondos privados: " + ex.Message;
            }

            return PartialView("_ListaHistoriaFondosPrivados", fondos);
        }

        /// <summary>
        /// Deletion needs a valid anti-forgery token in addition to POST.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    provider.EliminarHistoriaFondoPrivado(codPensionFondoPrivado);
                }

                return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                using (PrestacionEconomicaPrc provider = new PrestacionEconomicaPrc(Motor))
                {
                    String dias;
                    // The provider parses the birth date string and returns the age plus a days
                    // value through the out parameter.
                    var edad = provider.CalcularEdad(fechaNacimiento, out dias);

                    return Json(new { Codigo = 1, Edad = edad, Dias = dias }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns an empty beneficiary form. Its dropdowns use every document type and the full
        /// relationship list, with Colombian cities included.
        /// </summary>
        public ActionResult AdicionarBeneficiario()
        {
            var modelo = new PrestacionOTBeneficiario();
            CargarListaTipoDocumentoTodos(true);
            CargarListaParentesco();
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaCiudad();

            return PartialView("_Beneficiario", modelo);
        }

        public ActionResult CargarBeneficiarios(decimal codPrestacion)
        {
            var beneficiarios = new List<PrestacionOTBeneficiario_M>();

            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    // CargarBeneficiarios loads the case record first, before the dropdowns and
                    // the beneficiary rows; the rows then use the same lists as
                    // AdicionarBeneficiario.
                    var prestacionOT = provider.SeleccionarPrestacionOT(codPrestacion);

                    CargarListaTipoDocumentoTodos(true);
                    CargarListaParentesco();
                    CargarListaBanco(true);
                    CargarListaTipoCuenta(true);
                    CargarListaCiudad();

                    beneficiarios = provider.CargarBeneficiarios(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los beneficiarios: " + ex.Message;
            }

            return PartialView("_ListaBeneficiario", beneficiarios);
        }

        [HttpPost]
        public JsonResult GuardarBeneficiario(PrestacionOTBeneficiario pensionBeneficiario)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    provider.GuardarBeneficiario(pensionBeneficiario);
                }

                return Json(new { Codigo = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
                {
                    // The beneficiary is read first so that an unknown code produces a message
                    // naming that code, returned as Codigo = 0.
                    var beneficiario = provider.SeleccionarBeneficiario(codBeneficiario);

                    if (beneficiario == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codBeneficiario));

                    provider.EliminarBeneficiario(codBeneficiario);
                }

                return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Sets up the shared "Buscar" partial for a city lookup. The parameters name the form
        /// fields to fill and their starting values, and NombreAccion points the partial at
        /// BuscarCiudadExtDescripcion to resolve a typed code.
        /// </summary>
        public PartialViewResult BuscarCiudadExt(
            string CampoCodigo = "CodCiudad",
            string CampoDescripcion = "Ciudad",
            string CodCiudad = "",
            string Ciudad = "",
            string CampoEtiqueta = "Ciudad",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false)
        {
            ViewBag.JsBuscar = BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCiudad;
            ViewBag.Descripcion = Ciudad;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.NombreAccion = Url.Action("BuscarCiudadExtDescripcion");
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(String Codigo)
        {
            String descripcion = String.Empty;
            try
            {
                EvbeLio.PP.Proceso.ClasesGeneralesPrc provider = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                // A blank code returns an empty description without calling the provider, and any
                // exception also yields empty content, so the client gets no error details.
                if (!String.IsNullOrWhiteSpace(Codigo))
                    descripcion = provider.ValidarCiudadColombiaExt(Codigo);
            }
            catch
            {
                descripcion = String.Empty;
            }
            return Content(descripcion);
        }

        /// <summary>
        /// Delegates to the provider with a provider instance created and disposed for this one
        /// call.
        /// </summary>
        private void ModificarBeneficiariosOT(decimal codPrestacion, decimal codPrestacionRef, string modo, string tipo)
        {
            using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
            {
                provider.ModificarBeneficiariosOT(codPrestacion, codPrestacionRef, modo, tipo);
            }
        }

        private void ModificarFondosPrivadoOT(decimal codPrestacion, decimal codPrestacionRef, string modo)
        {
            using (PrestacionOTPrc provider = new PrestacionOTPrc(Motor))
            {
                provider.ModificarFondosPrivadoOT(codPrestacion, codPrestacionRef, modo);
            }
        }

        [HttpGet]
        public ActionResult SancionMora(decimal codPrestacion)
        {
            PrestacionOTSancionMora_M sancionMora = new PrestacionOTSancionMora_M();

            try
            {
                // The response dropdown is loaded before the sanction data, so it is available
                // even if CargarSancionMora throws.
                CargarListaSancionMoraRespuesta();

                using (PreOTSancionMoraPrc provider = new PreOTSancionMoraPrc(Motor))
                {
                    sancionMora = provider.CargarSancionMora(codPrestacion, true);
                }
            }
            catch (ApplicationException f)
            {
                Mensajes.Agregar(f.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(sancionMora);
        }

        private void CargarListaSancionMoraRespuesta()
        {
            var lista = CargarListaPE<SancionMoraRespuesta_MPE>();
            ViewBag.ListaSancionMoraRespuesta = CargarSelectList(lista, "CODSANCIONMORARESPUESTA", "SANCIONMORARESPUESTA", true, false);
        }
        private void CargarListaTipoCesantia()
        {
            var lista = CargarListaPE<PresOTTipoCes_TPE>();
            ViewBag.ListaTipoCesantia = CargarSelectList(lista, "CODTIPOCES", "TIPOCES", true, false);
        }

        /// <summary>
        /// AJAX counterpart of CargarListaMotivoCesantia for the cascading dropdown; it serialises
        /// the select list that helper leaves in ViewBag.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaMotivoCesantia(decimal codTipoCesantia)
        {
            CargarListaMotivoCesantia(codTipoCesantia);
            return Json(new { ListaMotivoCesantia = ViewBag.ListaMotivoCesantia }, JsonRequestBehavior.AllowGet);
        }

        private void CargarListaMotivoCesantia(decimal codTipoCesantia)
        {
            // Each cesantía type has its own setting key, e.g. type 3 reads "PREOT_TXM_HL_3". A
            // value "5,7" keeps motives 5 and 7, and only those with FASE == 1 are offered.
            var listaTipoCesantiaxMotivoCesantia = Motor.LeerConfiguracion2($"PREOT_TXM_HL_{codTipoCesantia}", "0").Split(',').Select(decimal.Parse).ToList();
            var lista = CargarListaPE<PresOTCesMotivo_TPE>
                       (x => x.FASE == 1 && listaTipoCesantiaxMotivoCesantia.Contains(x.CODMOTIVOCES));
            ViewBag.ListaMotivoCesantia = CargarSelectList(lista, "CODMOTIVOCES", "MOTIVO", true, false);
        }

        private void CargarListaTipoDocumentoIdentificacion()
        {
            using (ClasesGeneralesPrc provider = new ClasesGeneralesPrc(Motor))
            {
                var ls = provider.CargarListaTipoDocumento(false, true);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Maps a document type code to its display text by loading the full list and matching on
        /// the item's Value string.
        /// </summary>
        private string ObtenerTipoDocumentoIdentificacion(decimal codTipoIdentificacion)
        {
            String descTipoIdentificacion = string.Empty;
            using (ClasesGeneralesPrc provider = new ClasesGeneralesPrc(Motor))
            {
                var ls = provider.CargarListaTipoDocumento(false, true);
                var listaTipoDoc = DataSourceASelectList(ls.DataSource);
                // Matching compares the code's ToString() form with Value. When nothing matches,
                // FirstOrDefault returns null and reading Text throws; the calling actions' catch
                // blocks then show the message.
                descTipoIdentificacion = listaTipoDoc.FirstOrDefault(w => w.Value.CompareTo(codTipoIdentificacion.ToString()) == 0).Text;
            }
            return descTipoIdentificacion;
        }

        /// <summary>
        /// Obtiene la información básica del empleado que se está consultando.
        /// </summary>
        /// <param name="CodEmpleadoFiltro"></param>
        /// <param name="CodTipoDocumentoFiltro"></param>
        /// <returns></returns>
        [HttpGet]
        public JsonResult ConsultarEmpleado(decimal CodEmpleadoFiltro, decimal CodTipoDocumentoFiltro)
        {
            try
            {
                Motor.Seguridad.Permiso(AppPEPermisos.ConsultarTO.ToString(), "S");

                // The session is overwritten with the requested employee before the document type
                // check. A mismatch therefore still leaves this employee selected for later
                // requests.
                Session["codEmpleadoPension"] = CodEmpleadoFiltro;

                // The requested document type must equal the CodTipoDocumento read after the
                // session change; otherwise the generic exception leads to the empty reply below.
                if (CodTipoDocumentoFiltro != CodTipoDocumento)
                    throw new Exception("El tipo de identificación no corresponde");

                var datos = new
                {
                    CodEmpleado = CodEmpleado,
                    NombreCompletoEmpleado = NombreCompletoEmpleado
                };

                return Json(datos, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // Every failure, including a denied permission, returns the same shape with empty
                // strings, so the client can only see that no employee was found.
                var datos = new
                {
                    CodEmpleado = "",
                    NombreCompletoEmpleado = ""
                };

                return Json(datos, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
