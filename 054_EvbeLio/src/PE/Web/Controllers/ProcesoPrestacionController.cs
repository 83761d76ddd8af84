/*
 * Drives the web flow for an employee's benefit requests: choosing an employee, searching their
 * requests, creating a new one, viewing one, and withdrawing it. Each action checks a permission
 * through Motor.Seguridad, loads its dropdown lists into the ViewBag, and calls a process object
 * (ProcesoPrestacionPrc, PrestacionEconomicaPrc or ClasesGeneralesPrc) inside a using block.
 * Session carries the state between requests: "codEmpleadoCesantias" holds the current employee,
 * and the external-user keys are reset by FiltroEmpleado, switched on by the GET Filtro, and read
 * back by the POST Filtro and the POST CrearPrestacion. Errors become on-page messages, so most
 * actions still render their view when something fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using CrearViewModel = FendaNo.Modelo.PE.TO.CrearViewModel_TO;
using DesistirViewModel = FendaNo.Modelo.PE.TO.DesistirViewModel_TO;
using ProcesoPrestacionFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionFiltroViewModel_TO;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using ProcesoPrestacionViewModel = FendaNo.Modelo.PE.ProcesoPrestacionViewModel;

namespace EvbeLio.PE.Web.Controllers
{
    public class ProcesoPrestacionController : PrestacionBaseController
    {
        #region Filtrar

        /// <summary>
        /// Entry page for choosing an employee. It clears every external-user session key so that
        /// no earlier external session leaks into the searches that follow.
        /// </summary>
        [HttpGet]
        public ActionResult FiltroEmpleado()
        {
            try
            {
                //Inicializar las sesiones
                Session["EsUsuarioExternoWeb"] = false;
                Session["UsuarioExterno"] = null;
                Session["UsuarioExternoEmpleado"] = null;
                CargarListaTipoDocumentoIdentificacion();
                CargarListaMotivoAcceso();
                // The permission check comes after the lists are loaded. If it fails with an
                // ApplicationException, the page still renders with its dropdowns, and the button
                // is disabled by the catch below.
                Motor.Seguridad.Permiso("ConsultarTO", "S");
            }
            catch (ApplicationException excepcion)
            {
                // Only ApplicationException disables the button. Any other exception only shows
                // its message.
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Interna);
                MostrarMensajes(Mensajes);
                ViewBag.DeshabilitarBoton = true;
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View();
        }

        /// <summary>
        /// Search page for one employee. Here EsUsuarioExterno can only set the session flag, never
        /// clear it, so resetting it is left to FiltroEmpleado.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro(decimal CodEmpleado, bool EsUsuarioExterno)
        {
            ProcesoPrestacionFiltroViewModel procesoPrestacionFiltro = new ProcesoPrestacionFiltroViewModel();
            try
            {
                Motor.Seguridad.Permiso("ConsultarTO", "S");
                // The employee code is written to session before the inherited employee properties
                // below are read. Every action in this controller that reads them keeps this
                // order.
                Session["codEmpleadoCesantias"] = CodEmpleado;
                // Search screens ask for the "all" option (true, false). The create screens ask
                // for the "select" option (false, true) instead.
                CargarListaTipoPrestacionPadre(true, false);
                CargarListaTipoTramite(true, false);
                procesoPrestacionFiltro.CodEmpleado = CodEmpleado;
                procesoPrestacionFiltro.NombreEmpleado = NombreCompletoEmpleado;
                procesoPrestacionFiltro.IdentificacionEmpleado = NumeroDocumento;
                procesoPrestacionFiltro.SecretariaEmpleado = NombreEntidad;
                procesoPrestacionFiltro.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
                if (EsUsuarioExterno)
                {
                    Session["EsUsuarioExternoWeb"] = true;
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Interna);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(procesoPrestacionFiltro);
        }

        /// <summary>
        /// Re-renders the search with the results. The posted model is kept, and its display fields
        /// are filled again because they are not expected back from the form.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(ProcesoPrestacionFiltroViewModel procesoPrestacionFiltro)
        {
            try
            {
                // CodEmpleado here is the inherited property, not a posted value, so the search
                // stays bound to the employee already in session.
                Session["codEmpleadoCesantias"] = CodEmpleado;
                CargarListaTipoPrestacionPadre(true, false);
                CargarListaTipoTramite(true, false);
                procesoPrestacionFiltro.NombreEmpleado = NombreCompletoEmpleado;
                procesoPrestacionFiltro.IdentificacionEmpleado = NumeroDocumento;
                procesoPrestacionFiltro.SecretariaEmpleado = NombreEntidad;
                procesoPrestacionFiltro.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
                Motor.Seguridad.Permiso("ConsultarTO", "S");

                using (ProcesoPrestacionPrc procesoPrestacionProceso = new ProcesoPrestacionPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;                    

                    // The null check comes before the unboxing cast. A session that never went
                    // through FiltroEmpleado or Filtro therefore counts as an internal user rather
                    // than throwing.
                    if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                    {
                        usuarioExterno = new UsuarioExterno_M
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    // The returned model replaces the posted one, so the view shows what the
                    // process filled in.
                    procesoPrestacionFiltro = procesoPrestacionProceso.CargarProcesoPrestacionFiltroEl(procesoPrestacionFiltro, usuarioExterno);
                }

            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Interna);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(procesoPrestacionFiltro);
        }

        #endregion

        #region Generar Nuevo Tramite

        /// <summary>
        /// Empty creation form for the session employee. It needs the "GestionarTO" permission,
        /// which is stricter than the consultation pages.
        /// </summary>
        [HttpGet]
        public ActionResult CrearPrestacion()
        {
            CrearViewModel crearViewModel = new CrearViewModel();
            try
            {
                Motor.Seguridad.Permiso("GestionarTO", "U");
                Session["codEmpleadoCesantias"] = CodEmpleado;
                CargarListaTipoPrestacionPadre(false, true);
                CargarListaTipoTramite(false, true);
                crearViewModel.CodEmpleado = CodEmpleado;
                crearViewModel.NombreEmpleado = NombreCompletoEmpleado;
                crearViewModel.IdentificacionEmpleado = NumeroDocumento;
                crearViewModel.SecretariaEmpleado = NombreEntidad;
                crearViewModel.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);

            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Interna);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(crearViewModel);
        }

        /// <summary>
        /// Creates the request, sends its notification mail, and redirects to its detail page. On
        /// any exception the form is shown again with the posted values.
        /// </summary>
        [HttpPost]
        public ActionResult CrearPrestacion(CrearViewModel crearViewModel)
        {
            try
            {
                Motor.Seguridad.Permiso("GestionarTO", "U");
                // The lists and display fields are loaded before the create call so that the form
                // can be re-rendered with them if creation fails.
                Session["codEmpleadoCesantias"] = CodEmpleado;
                CargarListaTipoPrestacionPadre(false, true);
                CargarListaTipoTramite(false, true);
                crearViewModel.NombreEmpleado = NombreCompletoEmpleado;
                crearViewModel.IdentificacionEmpleado = NumeroDocumento;
                crearViewModel.SecretariaEmpleado = NombreEntidad;
                crearViewModel.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
                using (ProcesoPrestacionPrc procesoPrestacionProceso = new ProcesoPrestacionPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;

                    // The external-user data is built from session the same way as in the POST
                    // Filtro, so a request created by an external user carries that user's
                    // details.
                    if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                    {
                        usuarioExterno = new UsuarioExterno_M
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // The filing reference is built from the certificate user and entity. For
                    // example, user "U1" and entity "E7" give "SE-U1-E7".
                    crearViewModel.RadicadoPorOficio = "SE-" + Motor.Certificado.Usuario + "-" + Motor.Certificado.Entidad;
                    // CrearProcesoPrestacion returns the new request code, and that code is used
                    // for both the mail and the redirect.
                    decimal codPrestacionEconomica = procesoPrestacionProceso.CrearProcesoPrestacion(crearViewModel, usuarioExterno, true);
                    // The mail is sent only after the record exists. An exception here reaches the
                    // catch blocks after creation has already happened, and the form is shown
                    // again.
                    procesoPrestacionProceso.EnviarCorreo(codPrestacionEconomica, "PRECESSOLINIWEB", null);
                 
                    // This is a permanent (301) redirect to the detail page, so a browser refresh
                    // does not post the form again. The using block disposes the process before
                    // the result is returned.
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacionEconomica = codPrestacionEconomica });
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Interna);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(crearViewModel);
        }

        #endregion

        #region Proceso de Pestación

        /// <summary>
        /// Detail page for one request. It switches the session employee to the request's owner, so
        /// the header shows that employee whoever was selected before.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacionEconomica)
        {
            // Validation messages kept in TempData from an earlier request are dropped so that
            // they do not show on this page.
            TempData.Remove("VALIDACION_MENSAJES");
            // This lookup runs outside the try block. Exceptions from it are not turned into page
            // messages and propagate out of the action.
            using (PrestacionEconomicaPrc procesoPrestacionProceso = new PrestacionEconomicaPrc(Motor))
            {
                PrestacionEconomica_MPE registro = procesoPrestacionProceso.Seleccionar(codPrestacionEconomica);
                Session["codEmpleadoCesantias"] = registro.CODEMPLEADO;
            }

            // The header fields are filled before the try block, so they still appear if loading
            // the details fails.
            ProcesoPrestacionViewModel procesoPrestacionViewModel = new ProcesoPrestacionViewModel();
            procesoPrestacionViewModel.NombreEmpleado = NombreCompletoEmpleado;
            procesoPrestacionViewModel.IdentificacionEmpleado = NumeroDocumento;
            procesoPrestacionViewModel.SecretariaEmpleado = NombreEntidad;

            try
            {
                procesoPrestacionViewModel.CodPrestacionEconomica = codPrestacionEconomica;
                using (ProcesoPrestacionPrc procesoPrestacionProceso = new ProcesoPrestacionPrc(Motor))
                {
                    // CargarProcesoPrestacion takes the model that already holds the code and
                    // header and returns the model the view displays.
                    procesoPrestacionViewModel = procesoPrestacionProceso.CargarProcesoPrestacion(procesoPrestacionViewModel);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Interna);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }


            return View(procesoPrestacionViewModel);
        }

        #endregion

        #region Desistir

        /// <summary>
        /// With no verb attribute, this overload serves the GET request. It loads the withdrawal
        /// reasons and the data of the request to be withdrawn.
        /// </summary>
        public ActionResult Desistir(decimal codPrestacionEconomica)
        {
            DesistirViewModel desistirModelo = new DesistirViewModel();
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (ProcesoPrestacionPrc procesoPrestacionProceso = new ProcesoPrestacionPrc(Motor))
                {
                    // The model from CargarDesistir replaces the empty one. If loading fails, the
                    // view gets the empty model with the messages.
                    desistirModelo = procesoPrestacionProceso.CargarDesistir(codPrestacionEconomica);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Interna);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(desistirModelo);
        }

        /// <summary>
        /// Records the withdrawal and goes back to the request's detail page. The reasons list is
        /// loaded first so that the form can be re-rendered if the withdrawal fails.
        /// </summary>
        [HttpPost]
        public ActionResult Desistir(DesistirViewModel desistirModelo)
        {
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (ProcesoPrestacionPrc procesoPrestacionProceso = new ProcesoPrestacionPrc(Motor))
                {
                    // string.Empty is passed as the second argument of Desistir.
                    procesoPrestacionProceso.Desistir(desistirModelo, string.Empty);

                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacionEconomica = desistirModelo.CodPrestacionEconomica });
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Interna);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(desistirModelo);
        }

        #endregion

        #region Funciones de JQuery

        /// <summary>
        /// Called from client script to refill the dependent benefit-type dropdown when the parent
        /// type changes. It returns the same SelectListItem list the ViewBag holds, serialized as
        /// JSON and allowed over GET.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            CargarListaTipoPrestacion(codTipoPrestacionPadre, false, true);
            
            return Json(ViewBag.ListaTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Funciones Complementarias   

        /// <summary>
        /// Top-level benefit types. The call is the same one CargarListaTipoPrestacion makes, but
        /// with the fixed value -1 where that method passes a parent code.
        /// </summary>
        private void CargarListaTipoPrestacionPadre(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesComunProceso = new ClasesGeneralesPrc(Motor))
            {
                var data = clasesGeneralesComunProceso.CargarListaTipoPrestacionSolicitud(-1, agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoPrestacionPadre = DataSourceASelectList(data.DataSource);
            }
        }

        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre, bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesComunProceso = new ClasesGeneralesPrc(Motor))
            {                
                var data = clasesGeneralesComunProceso.CargarListaTipoPrestacionSolicitud(codTipoPrestacionPadre, agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoPrestacion = DataSourceASelectList(data.DataSource);
            }
        }        

        /// <summary>
        /// Procedure types, always queried with the fixed argument "S". Only the extra first item
        /// changes between callers.
        /// </summary>
        private void CargarListaTipoTramite(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesProceso = new ClasesGeneralesPrc(Motor))
            {
                var data = clasesGeneralesProceso.CargarListaTipoTramiteCes("S", agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoTramite = DataSourceASelectList(data.DataSource);
            }
        }

        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesProceso = new ClasesGeneralesPrc(Motor))
            {
                var data = clasesGeneralesProceso.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(data.DataSource);
            }
        }

        /// <summary>
        /// Document types for the employee search page, always with the "select" option.
        /// </summary>
        private void CargarListaTipoDocumentoIdentificacion()
        {
            using (ClasesGeneralesPrc clasesGeneralesProceso = new ClasesGeneralesPrc(Motor))
            {
                var data = clasesGeneralesProceso.CargarListaTipoDocumento(false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(data.DataSource);
            }
        }

        /// <summary>
        /// Turns a document-type code into its display text. It reloads the full list and matches
        /// on the item's string Value.
        /// </summary>
        private string ObtenerTipoDocumentoIdentificacion(decimal codTipoIdentificacion)
        {
            string tipoDocumento = string.Empty;
            using (ClasesGeneralesPrc clasesGeneralesProceso = new ClasesGeneralesPrc(Motor))
            {
                var data = clasesGeneralesProceso.CargarListaTipoDocumento(false, true, false);

                List<SelectListItem> tipoDoc = DataSourceASelectList(data.DataSource);

                // The match is an exact string comparison with decimal.ToString(), so the scale
                // counts. For example, 3m gives "3" and matches "3", but 3.0m gives "3.0" and does
                // not. If nothing matches, FirstOrDefault returns null and reading Text throws,
                // and the caller's general Exception handler reports it.
                tipoDocumento = tipoDoc.FirstOrDefault(w => w.Value.CompareTo(codTipoIdentificacion.ToString()) ==  0).Text;
            }
            return tipoDocumento;
        }

        /// <summary>
        /// Lookup for the employee chooser, called by script. It either returns the employee's code
        /// and full name or returns both as empty strings.
        /// </summary>
        [HttpGet]
        public JsonResult ConsultarEmpleado(decimal CodEmpleadoFiltro, decimal CodTipoDocumentoFiltro)
        {
            try
            {
                Motor.Seguridad.Permiso("ConsultarTO", "S");
                // The requested employee becomes the session employee before the check. It stays
                // set even when the document type turns out not to match.
                Session["codEmpleadoCesantias"] = CodEmpleadoFiltro;
                // The typed document type must equal the one held for the employee. For example,
                // asking with type 2 for an employee registered with type 1 throws and falls into
                // the empty result.
                if (CodTipoDocumentoFiltro != CodTipoDocumento)
                    throw new Exception("El tipo de identificación no corresponde");
                // The code returned is the inherited CodEmpleado, not the CodEmpleadoFiltro
                // argument.
                var json = new { codEmpleado = this.CodEmpleado, NombreCompleto = NombreCompletoEmpleado };
                return Json(json, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                var json = new { codEmpleado = "", NombreCompleto = ""};
                return Json(json, JsonRequestBehavior.AllowGet);
            }
            
        }

        [HttpGet]
        public ActionResult ConsultaGeneral()
        {
            return View();
        }

        /// <summary>
        /// General query by employee, by request, or by both. Both values are nullable and are
        /// passed on to ConsultaGeneral as given.
        /// </summary>
        [HttpPost]
        public ActionResult ConsultaGeneral(decimal? codEmpleado, decimal? codPrestacionEconomica)
        {
            // Stays null if the query throws, so the view must handle a null model alongside the
            // message.
            Dictionary<string, DataTable> datos = null;
            try
            {
                using (ProcesoPrestacionPrc procesoPrestacionProceso = new ProcesoPrestacionPrc(Motor))
                {                    
                    datos = procesoPrestacionProceso.ConsultaGeneral(codEmpleado, codPrestacionEconomica);                    
                }
            }
            catch (Exception e)
            {
                base.MostrarMensajes(e);
            }            
            return View(datos);
        }    

        #endregion

    }

}
