using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;


namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Creación del Controlador encargado de los datos el representante
    /// </summary>
    public class PensionadoRepresentanteController : PensionadoNominaBase
    {
        /// <summary>
        /// Configura los botones antes de ejecutar la acción
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base setup runs first, and then the buttons are set the same way for every
            // action of this controller.
            base.OnActionExecuting(filterContext);

            ConfigurarBotones(true, true, false, true, true);
        }

        /// <summary>
        /// Configura el filtro en que aplica
        /// </summary>
        /// <returns>resultado con el enrutamiento segun la página</returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // The filter offers "all" and no "select" item, the reverse of the defaults used by
            // the edit forms.
            this.CargarListaEstadoRepresentante(false, true);
            return View(new PensionadoRepresentanteFiltro_M());
        }

        /// <summary>
        /// Configura el filtro y el estado
        /// </summary>
        /// <param name="modelo">Item de la coleccion</param>
        /// <returns>resultado con las acciones si es correcta o incorrecta</returns>
        [HttpPost]
        public ActionResult Filtro(PensionadoRepresentanteFiltro_M modelo)
        {
            try
            {
                using (PensionadoRepresentantePrc prc = new PensionadoRepresentantePrc(Motor))
                {
                    prc.CargarFiltro(modelo);
                }

                // ViewBag does not survive between requests, so the POST reloads the status list.
                this.CargarListaEstadoRepresentante(false, true);
            }
            catch (ApplicationException excepcion)
            {
                // An ApplicationException shows its own message. Any other exception goes through
                // the general handler.
                Mensajes.Agregar(excepcion.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcionGeneral)
            {
                MostrarMensajes(excepcionGeneral);
            }

            // The same modelo instance goes to the view, so the view shows whatever CargarFiltro
            // left in it.
            return View(modelo);
        }

        /// <summary>
        /// Ingreso a la página de operaciones mediante el método get
        /// </summary>
        /// <returns>A que ruta va ser enrutado después de realizada la acción</returns>
        [HttpGet]
        public ActionResult Crear()
        {
            try
            {
                // Se carga la lista de tipo de documento para diferenciarlo del solicitante
                this.CargarListaTipoDocumento();

                // Se carga la lista de tipo de cuenta para el pensionado
                this.CargarListaTipoCuenta();

                // Se carga la lista de tipo de documento para diferenciarlo del solicitante
                this.CargarListaTipoDocumentoFallecimiento();

                // Se carga la lista del estado segun el representante
                this.CargarListaEstadoRepresentante();

                ViewBag.CamposInformacionBancaria = Motor.LeerConfiguracion2("CBCAMRPTE", "N") == "S" ? true : false;
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcionGeneral)
            {
                MostrarMensajes(excepcionGeneral);
            }

            // Crear has no view of its own. It reuses the Editar view with an empty model.
            return View("Editar", new PensionadoRepresentante_M());
        }

        /// <summary>
        /// Método que envía información al servidor mediante el método post.
        /// </summary>
        /// <param name="modelo">El modelo del parámetro que será enviado al servidor.</param>
        /// <returns>A que ruta va a ser enrutado después de realizada la acción.</returns>
        [HttpPost]
        public ActionResult Crear(PensionadoRepresentante_M modelo)
        {
            try
            {
                // Se carga la lista de tipo de documento para diferenciarlo del solicitante
                this.CargarListaTipoDocumento();

                // Se carga la lista de tipo de cuenta para el pensionado
                this.CargarListaTipoCuenta();

                // Se carga la lista de tipo de documento para diferenciarlo del solicitante
                this.CargarListaTipoDocumentoFallecimiento();

                // Se carga la lista del estado segun el representante
                this.CargarListaEstadoRepresentante();

                // Only the exact value "S" shows the banking fields. Any other value hides them.
                ViewBag.CamposInformacionBancaria = Motor.LeerConfiguracion2("CBCAMRPTE", "N") == "S" ? true : false;

                using (PensionadoRepresentantePrc prc = new PensionadoRepresentantePrc(Motor))
                {
                    prc.Insertar(modelo);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);

                // Redirecting after a successful insert means a browser refresh cannot post the
                // insert again. The IDMM value read from TempData is carried on the route, and
                // IDAccion "I" marks the new request as coming from an insert.
                return RedirectToAction("Crear", new RouteValueDictionary() { { "IDMM", TempData["IDMM"] }, { "IDAccion", "I" } });
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcionGeneral)
            {
                MostrarMensajes(excepcionGeneral);
            }

            return View("Editar", modelo);
        }

        /// <summary>
        /// Editar representante
        /// </summary>
        /// <param name="numVinculacion">Vinculacion relacionada</param>
        /// <returns>Manda a la operación seleccionada</returns>
        [HttpGet]
        public ActionResult Editar(decimal numVinculacion)
        {
            // Starts as an empty model so the view never gets null when loading the lists or the
            // record fails.
            PensionadoRepresentante_M response = new PensionadoRepresentante_M();
            try
            {
                // Se carga la lista de tipo de documento para diferenciarlo del solicitante
                this.CargarListaTipoDocumento();

                // Se carga la lista de tipo de cuenta para el pensionado
                this.CargarListaTipoCuenta();

                // Se carga la lista de tipo de documento para diferenciarlo del solicitante
                this.CargarListaTipoDocumentoFallecimiento();

                // Se carga la lista del estado segun el representante
                this.CargarListaEstadoRepresentante();

                ViewBag.CamposInformacionBancaria = Motor.LeerConfiguracion2("CBCAMRPTE", "N") == "S" ? true : false;

                using (PensionadoRepresentantePrc prc = new PensionadoRepresentantePrc(Motor))
                {
                    response = prc.SeleccionarParaEditar(numVinculacion);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcionGeneral)
            {
                MostrarMensajes(excepcionGeneral);
            }

            return View(response);
        }

        /// <summary>
        /// Editar representante para guardar el formulario
        /// </summary>
        /// <param name="modelo">Modelo con los datos a cargar</param>
        /// <returns>redireccionar a la operación editar</returns>
        [HttpPost]
        public ActionResult Editar(PensionadoRepresentante_M modelo)
        {
            try
            {
                // Se carga la lista de tipo de documento para diferenciarlo del solicitante
                this.CargarListaTipoDocumento();

                // Se carga la lista de tipo de cuenta para el pensionado
                this.CargarListaTipoCuenta();

                // Se carga la lista de tipo de documento para diferenciarlo del solicitante
                this.CargarListaTipoDocumentoFallecimiento();

                // Se carga la lista del estado segun el representante
                this.CargarListaEstadoRepresentante();

                ViewBag.CamposInformacionBancaria = Motor.LeerConfiguracion2("CBCAMRPTE", "N") == "S" ? true : false;

                using (PensionadoRepresentantePrc prc = new PensionadoRepresentantePrc(Motor))
                {
                    prc.Actualizar(modelo);
                }

                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                // A successful update returns to the filter screen, not to the edited record.
                return RedirectToAction("Filtro", new RouteValueDictionary() { { "IDMM", TempData["IDMM"] } });
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcionGeneral)
            {
                MostrarMensajes(excepcionGeneral);
            }

            // A failed update redisplays the values the user submitted, not the stored ones.
            return View(modelo);
        }

        /// <summary>
        /// Cargar la lista del tipo de documento
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                LsSel lista = prcClasesGenerales.CargarListaTipoDocumento(
                    agregarItemSeleccionar: true);

                ViewBag.ListaTipoDocumento = DataSourceASelectList(lista.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista del tipo de cuenta
        /// </summary>
        private void CargarListaTipoCuenta()
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                LsSel lista = prcClasesGenerales.CargarListaTipoCuenta(
                    agregarItemSeleccionar: true);

                ViewBag.ListaTipoCuenta = DataSourceASelectList(lista.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de tipo de documento para diferenciarlo del solicitante
        /// </summary>
        private void CargarListaTipoDocumentoFallecimiento()
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                // The death document list is built from the administrative act list, with
                // unicoActivo false.
                LsSel lista = prcClasesGenerales.CargarListaActoAdministrativo(
                    agregarItemSeleccionar: true);

                ViewBag.ListaTipoDocumentoFallecimiento = DataSourceASelectList(lista.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista del estado del representante
        /// </summary>
        /// <param name="agregarItemSeleccionar">Bool si es true se muestra el item de seleccionar</param>
        /// <param name="agregarItemTodos">Bool si es true se muestra el item de todos</param>
        private void CargarListaEstadoRepresentante(bool agregarItemSeleccionar = true, bool agregarItemTodos = false)
        {
            // Defaults suit the edit forms, which add "select" and no "all". Filtro passes the
            // opposite pair.
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                LsSel lista = prcClasesGenerales.CargarListaEstadoRepresentante(
                    agregarItemTodo: agregarItemTodos,
                    agregarItemSeleccionar: agregarItemSeleccionar);

                // Both the filter and the edit variants write to the same ViewBag.ListaEstado key.
                ViewBag.ListaEstado = DataSourceASelectList(lista.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de Bancos y Sucursales.
        /// </summary>
        /// <param name="codBanco">Código del banco.</param>
        /// <returns>Lista de Sucursales.</returns>
        [HttpGet]
        public JsonResult CargarListaBancoSucursal(decimal codBanco)
        {
            try
            {
                using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                {
                    LsSel lista = prcClasesGenerales.CargarListaBancoSucursal(
                        condicion: "CODBANCO = " + Motor.Sql.Numero(codBanco),
                        agregarItemSeleccionar: true);

                    var sucursales = DataSourceASelectList(lista.DataSource);

                    // GET requests get JSON only with AllowGet, because MVC refuses JSON on GET by
                    // default. Callers must check success, which is 1 here and 0 on error.
                    return Json(new { success = 1, sucursales }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception excepcion)
            {
                // Errors come back as a JSON body with success 0, not as an error status. The
                // client has to read excepcionMensaje.
                string excepcionMensaje = UtilHGPrc.ObtenerCadenaMensajeException(excepcion);

                return Json(new { success = 0, excepcionMensaje }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Carga de lista de vinculación
        /// </summary>
        /// <param name="codEmpleado">Número de codigo de empleado</param>
        /// <returns>Lista de vinculación</returns>
        [HttpGet]
        public JsonResult CargarListaVinculacion(decimal codEmpleado)
        {
            try
            {
                using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                {
                    // The engagements are only those of the given employee code, with a leading
                    // "select" item.
                    var lista = prcClasesGenerales.CargarListaVinculacion(
                        codEmpleado: codEmpleado,
                        agregarItemSeleccionar: true);

                    var vinculaciones = DataSourceASelectList(lista.DataSource);

                    return Json(new { success = 1, vinculaciones }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception excepcion)
            {
                string excepcionMensaje = UtilHGPrc.ObtenerCadenaMensajeException(excepcion);

                return Json(new { success = 0, excepcionMensaje }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
