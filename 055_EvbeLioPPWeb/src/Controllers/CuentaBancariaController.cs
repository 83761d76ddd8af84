/*
 * Serves the MVC pages for managing bank accounts: a filter screen, one shared "Editar" view used
 * for both creating and editing, a JSON delete, and GET endpoints that feed dropdowns and a
 * partial view with data that depends on the chosen link. Each action opens a CuentaBancariaPrc or
 * ClasesGeneralesPrc over the inherited Motor inside a using block. The private helpers place
 * catalog SelectLists into ViewBag before a view renders. Crear and Editar also call the JSON
 * actions CargarListaVinculacion and CargarListaRepresentantes directly, only to fill ViewBag, and
 * discard their JSON result. ApplicationException messages are shown as information, and other
 * exceptions go through MostrarMensajes(e).
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Linq;
using System.Web.Mvc;

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Motor, Mensajes, MostrarMensajes, ConfigurarBotones and the SelectList helpers used below
    /// are inherited through PensionadoNominaBase.
    /// </summary>
    public class CuentaBancariaController : PensionadoNominaBase
    {
        /// <summary>
        /// Evento que se ejecuta antes de cualquier métodos del controlador.
        /// </summary>
        /// <param name="filterContext">Contexto</param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // This runs after the base hook, so every action here, including the JSON endpoints,
            // gets the same five-flag button configuration.
            ConfigurarBotones(true, true, false, true, true); 
        }

        #region Acciones
        [HttpGet]
        public ActionResult Filtro()
        {
            // The filter screen passes agregarItemSeleccionar=false and agregarItemTodos=true, so
            // its dropdowns get the "all" entry and no prompt entry. The other actions use the
            // defaults (true, false).
            CargarListaTipoCuenta(false, true); 
            CargarListaEstadoCuentaBancaria(false, true);

            return View(new CuentaBancariaFiltro_M());
        }

        [HttpPost]
        public ActionResult Filtro(CuentaBancariaFiltro_M modelo)
        {
            try
            {
                using (CuentaBancariaPrc prc = new CuentaBancariaPrc(Motor))
                {
                    // The posted filter model is handed to CargarFiltro, and that same instance is
                    // returned to the view. The lists are reloaded only after this call, so if
                    // CargarFiltro throws, the view renders without them.
                    prc.CargarFiltro(modelo); 
                }

                CargarListaTipoCuenta(false, true);
                CargarListaEstadoCuentaBancaria(false, true);
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            try
            {
                CargarListaTipoDocumento();
                CargarListaTipoCuenta(); 
                CargarListaEstadoCuentaBancaria();
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            // Creation reuses the Editar view with an empty model.
            return View("Editar", new CuentaBancaria_M());
        }

        [HttpPost]
        public ActionResult Crear(CuentaBancaria_M cuentaBancaria)
        {
            try
            {
                // The catalog lists are loaded before saving, so a failed save that redisplays the
                // Editar view still has its dropdowns.
                CargarListaTipoDocumento();
                CargarListaTipoCuenta();
                CargarListaEstadoCuentaBancaria();
                
                using (CuentaBancariaPrc prc = new CuentaBancariaPrc(Motor))
                {
                    // The JSON action is called only to fill ViewBag.ListaVinculacion. It catches
                    // its own exceptions and turns them into a JSON value, so a failure there does
                    // not stop the save.
                    if (cuentaBancaria.CodEmpleado != null)
                        CargarListaVinculacion(cuentaBancaria.CodEmpleado.Value);

                    if (cuentaBancaria.NumVinculacion != null)
                    {
                        // When no representatives exist, CargarListaRepresentantes returns before
                        // it sets ViewBag.ListaRepresentantes, and the view then gets no list.
                        CargarListaRepresentantes(cuentaBancaria.NumVinculacion.Value);
                        // DatosPrestacion is recomputed from NumVinculacion and replaces whatever
                        // value was posted with the form.
                        cuentaBancaria.DatosPrestacion = prc.CargarDatosPrestacion(cuentaBancaria.NumVinculacion.Value);
                    }

                    prc.CrearCuentaBancaria(cuentaBancaria); 
                }

                Mensajes.AgregarExitoso("I"); 
                MostrarMensajes(Mensajes);

                // After a successful insert, the action redirects to an empty create form, passing
                // TempData["IDMM"] as idm and "I" as vcmc.
                return RedirectToAction("Crear", new { idm = TempData["IDMM"], vcmc = "I" });
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            // This is reached only after a caught exception, and it redisplays the posted model
            // with its messages.
            return View("Editar", cuentaBancaria);
        }

        [HttpGet]
        public ActionResult Editar(decimal codCuentaBancaria)
        {
            CuentaBancaria_M cuentaBancaria = new CuentaBancaria_M();

            try
            {
                CargarListaTipoDocumento();
                CargarListaTipoCuenta();
                CargarListaEstadoCuentaBancaria();

                using (CuentaBancariaPrc prc = new CuentaBancariaPrc(Motor))
                {
                    // If this call throws, the view receives the empty model created above. If it
                    // returns null, the action redirects to Crear instead.
                    cuentaBancaria = prc.ObtenerCuentaBancaria(codCuentaBancaria);

                    if(cuentaBancaria == null)
                    {
                        Mensajes.Agregar("No se encontró la cuenta bancaria", null, ExcepcionTipo.Información);
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Crear");
                    }

                    if (cuentaBancaria.CodEmpleado != null)
                        CargarListaVinculacion(cuentaBancaria.CodEmpleado.Value);

                    if (cuentaBancaria.NumVinculacion != null)
                        CargarListaRepresentantes(cuentaBancaria.NumVinculacion.Value);
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View("Editar", cuentaBancaria);
        }

        [HttpPost]
        public ActionResult Editar(CuentaBancaria_M modelo)
        {
            try
            {
                CargarListaTipoDocumento();
                CargarListaTipoCuenta();
                CargarListaEstadoCuentaBancaria();

                using (CuentaBancariaPrc prc = new CuentaBancariaPrc(Motor))
                {
                    if (modelo.CodEmpleado != null)
                        CargarListaVinculacion(modelo.CodEmpleado.Value);

                    if (modelo.NumVinculacion != null)
                    {
                        CargarListaRepresentantes(modelo.NumVinculacion.Value);
                        // As in Crear, the benefit data is rebuilt on the server before the
                        // update.
                        modelo.DatosPrestacion = prc.CargarDatosPrestacion(modelo.NumVinculacion.Value);
                    }

                    prc.Actualizar(modelo);
                }

                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                // After a successful update, the action returns to the filter screen, not to the
                // edit form.
                return RedirectToAction("Filtro", new { idm = TempData["IDMM"] });
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            // With no view name given, this resolves to the "Editar" view through the action name.
            return View(modelo);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Eliminar(decimal codCuentaBancaria)
        {
            try
            {
                using (CuentaBancariaPrc prc = new CuentaBancariaPrc(Motor))
                {
                    prc.Eliminar(codCuentaBancaria); 
                }

                Mensajes.AgregarExitoso("D");
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Información); 
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e); 
            }

            // The action returns acceso=true in every case, including after a caught exception.
            // The user learns the real outcome only through MostrarMensajes.
            return Json(new { acceso = true }, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult CargarListaRepresentantes(decimal numVinculacion)
        {
            try
            {
                using (CuentaBancariaPrc prc = new CuentaBancariaPrc(Motor))
                {
                    var lstRepresentantes = prc.CargarListaRepresentantes(numVinculacion);

                    // An empty result yields resultado 0 with a message. Otherwise the action
                    // returns resultado 1 and the SelectList.
                    if (!lstRepresentantes.Any())
                    {
                        return Json(new { resultado = 0, mensaje = "No se encontraron representantes vinculados" }, JsonRequestBehavior.AllowGet);
                    }

                    var list = CargarSelectList(lstRepresentantes, "Codigo", "Representante", true, false, false);

                    ViewBag.ListaRepresentantes = list;
                    return Json(new { resultado = 1, list }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes resultado 0 with the text built by UtilHGPrc, so this
                // action never throws to its caller, including to Crear and Editar.
                var error = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { resultado = 0, mensaje = error }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult CargarDatosPrestacion(decimal numVinculacion)
        {
            // The model starts as an empty instance and keeps it if the call below throws. If the
            // call returns null, the partial view receives null along with the message.
            var modelo = new DatosPrestacionBancaria_M();

            try
            {
                using (CuentaBancariaPrc prc = new CuentaBancariaPrc(Motor)) 
                {
                    modelo = prc.CargarDatosPrestacion(numVinculacion);

                    if(modelo == null)
                    {
                        Mensajes.Agregar("No se encontró datos de la prestacion", null, ExcepcionTipo.Información);
                        MostrarMensajes(Mensajes);
                    }
                }
            }
            catch (Exception ex)
            {
                var error = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                Mensajes.Agregar(error, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }

            return PartialView("_DatosPrestacion", modelo);
        }

        [HttpGet]
        public JsonResult CargarCausantePrestacion(decimal numVinculacion)
        {
            try
            {
                using (CuentaBancariaPrc prc = new CuentaBancariaPrc(Motor))
                {
                    var datosPrestacion = prc.CargarDatosPrestacion(numVinculacion);

                    // A missing record and TipoPensionado "P" both produce resultado 0 with the
                    // same message. Only other values return the Causante.
                    if (datosPrestacion == null || datosPrestacion.TipoPensionado == "P")
                    {
                        return Json(new { resultado = 0, mensaje = "No se encontró el causante" }, JsonRequestBehavior.AllowGet);
                    }

                    return Json(new { resultado = 1, causante = datosPrestacion.Causante }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                var error = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { resultado = 0, mensaje = error }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult CargarListaVinculacion(decimal codEmpleado)
        {
            try
            {
                using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor)) 
                {
                    // The flags are passed as written here, not as parameters, so this list's
                    // extra items are fixed for every caller.
                    var data = prc.CargarListaVinculacion(codEmpleado, false, true, false);
                    var list = DataSourceASelectList(data.DataSource);

                    ViewBag.ListaVinculacion = list;
                    return Json(new { resultado = 1, list }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                var error = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { resultado = 0, mensaje = error }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Utilidades
        public ContentResult Mensaje(string codMensaje)
        {
            // The message code is passed through Motor.Sql.Cadena before it is appended to the
            // query text.
            string sql = "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje);
            // The second argument is a descriptive label for the read. Only inside that label is
            // the code HTML-encoded.
            object resultado = Motor.LeerEscalar(sql, "Configurar mensaje " + System.Web.HttpUtility.HtmlEncode(codMensaje) + " / Tabla: MENSAJE_TPE");

            // The scalar read is written back as plain text with ToString.
            return Content(resultado.ToString());
        }

        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // The document-type list always uses an empty first argument and fixed flags,
                // unlike the two helpers below that take their flags as parameters.
                var data = prc.CargarListaTipoDocumento("", false, true, false);
                var list = DataSourceASelectList(data.DataSource);

                ViewBag.ListaTipoDocumento = list;
            }
        }

        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = true, bool agregarItemTodos = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // The processor receives agregarItemTodos before agregarItemSeleccionar, the
                // reverse of this method's parameter order. For example, Filtro's call (false,
                // true) reaches the processor as ("", true, false, false).
                var data = prc.CargarListaTipoCuenta("", agregarItemTodos, agregarItemSeleccionar, false);
                var list = DataSourceASelectList(data.DataSource);

                ViewBag.ListaTipoCuenta = list;
            }
        }

        private void CargarListaEstadoCuentaBancaria(bool agregarItemSeleccionar = true, bool agregarItemTodos = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // The same reversed flag order applies here. The defaults (true, false) reach the
                // processor as ("", false, true, false).
                var data = prc.CargarListaEstadoCuentaBancaria("", agregarItemTodos, agregarItemSeleccionar, false);
                var list = DataSourceASelectList(data.DataSource);

                ViewBag.ListaEstadoCuentaBancaria = list;
            }
        }
        #endregion
    }
}
