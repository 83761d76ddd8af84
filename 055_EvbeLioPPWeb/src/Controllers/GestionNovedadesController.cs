/*
 * Controller for staff-change screens: bulk rewriting of the administrative act recorded on
 * appointments, moving an employee onto a vacancy, queuing document report requests, swaps between
 * two teaching employees, and updating threat-state occurrences. Each action opens a process or
 * data object built on Motor inside a using block, places lists and flags in ViewBag, and returns
 * a view, partial view, JSON, plain text or redirect. GET actions fill ViewBag through the Cargar*
 * helpers before the view renders, because the views read those keys. Most data-changing POSTs
 * reply with JSON carrying success 1 or 0 and responseText. In those, ApplicationException goes to
 * Mensajes.Agregar and any other exception goes to MostrarMensajes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Motor, Mensajes, ConfigurarBotones and MostrarMensajes are not declared in this class and
    /// are reached through the base HGBaseController.
    /// </summary>
    public class GestionNovedadesController : HGBaseController
    {

        /// <summary>
        /// Returns the default view with no model and no ViewBag data.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        #region Actualizar Acto Administrativo

        /// <summary>
        /// Carga la vista que permite actualizar los nombramientos en masa.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ActualizarActo()
        {
            // Passes false for the filter, new, delete and save buttons, so none of the four
            // standard toolbar buttons is enabled on this screen; the other screens here make the
            // same call.
            ConfigurarBotones(bImplementaBtnFiltro: false, bImplementaBtnNuevo: false, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);

            // Must run before View() because the view reads ListaActoAnt, ListaActo and
            // ListaFormato from ViewBag.
            CargarListas();

            return View();
        }

        /// <summary>
        /// Realiza la actualización de los datos del Acto Administrativo utilizado en los nombramientos.
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ActualizarActo(ActualizarNombramiento_E Model)
        {
            // Flow: take the old act type from configuration, validate the form, load the matching
            // vinculaciones, then copy the new act type, date and number onto each one and onto
            // its detail row when it has one. Each record is saved before the next is handled, and
            // the count of saved records is returned in the JSON text.
            try
            {
                // Counts only records whose updates finished; if an update throws partway, the
                // catch replies with the error text and this count is never reported.
                var numeroRegistrosProcesados = 0;
                using (var prc = new NombramientosPrc(Motor)) {
                    // Overwrites any posted CODACTOADMINTIPOANTERIOR with configuration 6911, so
                    // the old act type always comes from configuration. decimal.Parse throws
                    // FormatException on a non-numeric setting, and the general catch handles it.
                    Model.CODACTOADMINTIPOANTERIOR = decimal.Parse(Motor.LeerConfiguracion(6911, "0").ToString());

                    // A zero here means the setting is absent (its default is "0") or set to 0.
                    // This is a plain Exception, so it reaches MostrarMensajes rather than
                    // Mensajes.Agregar.
                    if (Model.CODACTOADMINTIPOANTERIOR == 0) throw new Exception("El Acto Administrativo Configurado para OP NO es valido. Revise la parametrizacion.");

                    // Validation runs before any record is read or written, so a rejection here
                    // leaves every record as it was.
                    prc.ValidarFormulario(Model);

                    // The records to change are chosen by the process from Model, which at this
                    // point already holds the configured old act type.
                    var vinculaciones = prc.ObtenerVinculaciones(Model);
                    foreach (var vinculacion in vinculaciones)
                    {
                        // These assignments only change the object in memory; nothing is stored
                        // until ActualizarNombramiento is called below.
                        vinculacion.NOMBRAMIENTOCODACTOADMIN = Model.CODACTOADMINTIPONUEVO;
                        vinculacion.NOMBRAMIENTOFECHA = Model.FECHAACTOADMINNUEVO;
                        vinculacion.NOMBRAMIENTONUMERO = Model.CODACTOADMINNUMERONUEVO;

                        // A detail row is optional. When it is null, only the header record gets
                        // the new act data.
                        var vinculacionDet = prc.ObtenerVinculacionDet(Model, vinculacion);

                        if (vinculacionDet != null)
                        {
                            vinculacionDet.CODACTOADMINISTRATIVO = Model.CODACTOADMINTIPONUEVO;
                            vinculacionDet.FECHAACTOADMINISTRATIVO = Model.FECHAACTOADMINNUEVO;
                            vinculacionDet.NUMEROACTOADMINISTRATIVO = Model.CODACTOADMINNUMERONUEVO;
                        }

                        // The header is saved before the detail row, and both are saved before the
                        // counter is incremented.
                        prc.ActualizarNombramiento(vinculacion);

                        if (vinculacionDet != null)
                            prc.ActualizarNombramientoDet(vinculacionDet);
                        numeroRegistrosProcesados++;
                    }
                }
                // For example, three matching vinculaciones give "Registros Procesados: 3". With
                // no matches the reply still has success 1 and a count of 0.
                return Json(new { success = 1, responseText = string.Format("El proceso de actualizacion se ejecuto de manera correcta. Registros Procesados: {0}", numeroRegistrosProcesados) });
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is logged as an internal message, and any other
                // exception goes to MostrarMensajes below. Both branches return the same JSON
                // shape with success 0, so client script needs only one error path.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Interno, null);
                return Json(new { success = 0, responseText = ex.Message });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return Json(new { success = 0, responseText = ex.Message });
            }
        }

        /// <summary>
        /// Carga las listas de actos administrativos y formatos de salida.
        /// </summary>
        public void CargarListas()
        {
            using (var prc = new NombramientosPrc(Motor))
            {
                // One list backs both drop-downs; only the preselected value differs.
                List<ActoAdministrativo_MTH> listaActo = prc.ListaActo();
                // Reads the same setting 6911 that the POST uses, so the "previous act" drop-down
                // opens on the value the update will actually apply.
                decimal codActoAnterior = decimal.Parse(Motor.LeerConfiguracion(6911, "0").ToString());

                ViewBag.ListaActoAnt = new SelectList(listaActo, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO", codActoAnterior);
                // Selected value 0 leaves no act preselected unless some act really has code 0.
                ViewBag.ListaActo = new SelectList(listaActo, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO", 0);
            }

            // Each Value is the string that gets posted as the output format; Excel posts "XLS"
            // and Texto posts "TXT". GeneracionDocumento reuses this list, and there the posted
            // value ends up escaped in the <Formato> element built by XML.
            ViewBag.ListaFormato = new List<SelectListItem>
            {
                new SelectListItem { Text = "PDF", Value = "PDF" },
                new SelectListItem { Text = "Word", Value = "Word" },
                new SelectListItem { Text = "Excel", Value = "XLS" },
                new SelectListItem { Text = "RTF", Value = "RTF" },
                new SelectListItem { Text = "CSV", Value = "CSV" },
                new SelectListItem { Text = "Texto", Value = "TXT" }
            };
        }

        #endregion

        #region Traslado de Empleado

        /// <summary>
        /// Carga la vista del filtro de traslados.
        /// </summary>
        [HttpGet]
        public ActionResult Traslados()
        {
            ConfigurarBotones(bImplementaBtnFiltro: false, bImplementaBtnNuevo: false, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);

            // Renders the shared "Filtro" view with no model and no results.
            return View("Filtro");
        }

        /// <summary>
        /// Filtra los empleados para el traslado de ocurrencias
        /// </summary>
        /// <param name="Modelo"></param>
        [HttpPost]
        public ActionResult Traslados(TrasladoEmpleado_M Modelo)
        {
            ConfigurarBotones(bImplementaBtnFiltro: false, bImplementaBtnNuevo: false, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);
            // Stays null when filtering throws, and in that case ViewBag.Filtro is never set.
            List<TrasladoEmpleado_E> listFiltro = null;
            try
            {
                using (TrasladoEmpleadoPrc procT = new TrasladoEmpleadoPrc(Motor)) {

                    listFiltro = procT.Filtrar(Modelo);

                }
                // Assigned only after filtering succeeds, so after an error the "Filtro" view must
                // cope with a missing Filtro entry.
                ViewBag.Filtro = listFiltro;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Passing Modelo back lets the view show the filter values the user entered next to
            // the results or the error.
            return View("Filtro", Modelo);
        }

        /// <summary>
        /// Carga la información del empleado a trasladar y la visibilidad de los tipos de traslado.
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="Modo"></param>
        /// <returns></returns>
        public ActionResult InformacionTraslado(decimal CodEmpleado, string Modo)
        {
            ConfigurarBotones(bImplementaBtnFiltro: false, bImplementaBtnNuevo: false, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);

            // Stays null if ObtenerInformacionEmpleado finds nothing. That null becomes the view
            // model.
            TrasladoInformacionEmpleado_M informacion = null;

            using (var prc = new TrasladoEmpleadoPrc(Motor))
            {
                informacion = prc.ObtenerInformacionEmpleado(CodEmpleado);
                decimal motivoReserva = prc.ObtenerMotivoReserva(CodEmpleado);
                // The reservation flag and the reservation reason are read separately. Only
                // together do they decide the *Disable flags below.
                bool tieneReserva = prc.TieneReservaEmpleado(CodEmpleado);

                // Each visibility flag is the number from the TRASLATIPOSEL alias group, converted
                // to a string, with "0" when the alias is missing; the view therefore receives
                // text and not a bool. EsAmenazaisible is spelled that way and the view must use
                // the same key.
                ViewBag.EsSaludVisible = Motor.LeerAliasNumero("TRASLATIPOSEL", "Salud", "0").ToString();
                ViewBag.EsAmenazaisible = Motor.LeerAliasNumero("TRASLATIPOSEL", "Amenaza", "0").ToString();
                ViewBag.EsSinAsigVisible = Motor.LeerAliasNumero("TRASLATIPOSEL", "SinAsignacion", "0").ToString();
                ViewBag.EsExcenteVisible = Motor.LeerAliasNumero("TRASLATIPOSEL", "ExcedenteParam", "0").ToString();
                ViewBag.EsReuEspVisible = Motor.LeerAliasNumero("TRASLATIPOSEL", "ReubicacionEsp", "0").ToString();
                ViewBag.EsReinVisible = Motor.LeerAliasNumero("TRASLATIPOSEL", "Reintegro", "0").ToString();
                ViewBag.EsConvivenVisible = Motor.LeerAliasNumero("TRASLATIPOSEL", "Convivencia", "0").ToString();
                ViewBag.EsNeceSerVisible = Motor.LeerAliasNumero("TRASLATIPOSEL", "NecesidadesSer", "0").ToString();

                // A reservation reason of 0 is read as no reason.
                bool tieneMotivo = motivoReserva != 0;
                ViewBag.EsReserva = tieneReserva;

                // The *Disable flags are set only for an employee who has both a reservation and a
                // non-zero reason. Otherwise those ViewBag keys are never assigned and read as
                // null in the view.
                if (tieneReserva && tieneMotivo)
                {
                    // Each flag is true when the reservation reason equals the code stored for
                    // that alias in group TRASLATIPOMOV. For example, with motivoReserva 4 and
                    // AMENAZA reading "4", EsAmenazaDisable is true, and so is any other flag
                    // whose alias also reads 4. A missing alias gives "0", which cannot match here
                    // because motivoReserva is non-zero. decimal.Parse throws on a non-numeric
                    // alias, and this action has no try/catch.
                    ViewBag.EsAmenazaDisable = motivoReserva.Equals(decimal.Parse(Motor.LeerAliasNumero("TRASLATIPOMOV", "AMENAZA", "0").ToString()));
                    ViewBag.EsConvivenDisable = motivoReserva.Equals(decimal.Parse(Motor.LeerAliasNumero("TRASLATIPOMOV", "CONVIVENCIA", "0").ToString()));
                    ViewBag.EsExcenteDisable = motivoReserva.Equals(decimal.Parse(Motor.LeerAliasNumero("TRASLATIPOMOV", "EXCEDENTEDEPARAMETRO", "0").ToString()));
                    ViewBag.EsNeceSerDisable = motivoReserva.Equals(decimal.Parse(Motor.LeerAliasNumero("TRASLATIPOMOV", "NECESIDADESSER", "0").ToString()));
                    ViewBag.EsReinDisable = motivoReserva.Equals(decimal.Parse(Motor.LeerAliasNumero("TRASLATIPOMOV", "ESREINTEGRO", "0").ToString()));
                    ViewBag.EsReuEspDisable = motivoReserva.Equals(decimal.Parse(Motor.LeerAliasNumero("TRASLATIPOMOV", "REUBESPECIALIDAD", "0").ToString()));
                    ViewBag.EsSaludDisable = motivoReserva.Equals(decimal.Parse(Motor.LeerAliasNumero("TRASLATIPOMOV", "SALUD", "0").ToString()));
                    ViewBag.SinAsigDisable = motivoReserva.Equals(decimal.Parse(Motor.LeerAliasNumero("TRASLATIPOMOV", "SINASIGNACION", "0").ToString()));
                }
            }

            // The view model may be null when the employee was not found.
            return View(informacion);
        }

        /// <summary>
        /// Carga las vacantes disponibles para el traslado del empleado.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public PartialViewResult CargarVistaOcurrencias(string CodDependencia, decimal CodEmpleado, decimal CodNivelContratacion, decimal CodVinculacionEstado, string checkSeleccionado, decimal CodEsquema, string Funcion, string CodCargoEmpresa, string Grado)
        {
            List<OcurrenciasVacantes_E> ocurrencias = null;
            // These starting values are replaced inside the using block; they only give the
            // variables a definite value.
            decimal[] estadosOcurrencia = new decimal[0];
            string dependencia = string.Empty;

            using (var prc = new TrasladoEmpleadoPrc(Motor))
            {
                // The occurrence states included in the search depend on the employee's contract
                // level.
                estadosOcurrencia = prc.ObtenerEstadoOcurrencia(CodNivelContratacion);
                // The dependency code posted by the page is first turned into the value the
                // listing query expects, and that value is what gets passed on.
                dependencia = prc.ObtenerDependencia(CodDependencia);
                ocurrencias = prc.ObtenerOcurrenciasListado(dependencia, CodEmpleado, estadosOcurrencia, checkSeleccionado, CodEsquema, Funcion, CodCargoEmpresa, Grado);

                ViewBag.CodVinculacionEstado = CodVinculacionEstado;
                ViewBag.Seleccion = checkSeleccionado;
                // True when at least one returned vacancy carries a reserving employee code above
                // zero. Any throws ArgumentNullException if the listing returns null, so
                // ObtenerOcurrenciasListado must return a list, even an empty one.
                ViewBag.EsEmpleadoReserva = ocurrencias.Any(x => x.CODEMPLEADORESERVA > 0);
                ViewBag.CodNivelContratacion = CodNivelContratacion;
            }

            // Renders the vacancy table as a fragment for the page to insert.
            return PartialView("_VacantesDisponibles", ocurrencias);
        }

        /// <summary>
        /// Redirecciona a la reserva de la ocurrencia.
        /// </summary>
        public ActionResult ReservarOcurrencia(decimal codEmpleado, decimal codOcurrencia, string Seleccion)
        {
            // Sends the browser to the Default.aspx page with the employee, occurrence and
            // selection written into a fixed query string. Url.Content resolves "~" against the
            // application root. The closing "#" starts an empty fragment, so HGA carries the value
            // C.
            return Redirect(Url.Content(string.Format("~/Default.aspx?IdMenu=EORO&IdControl=PP/ReservarOcurrenciaFltUC&IDMM=EORO&Modo=U&CODEMPLEADO={0}&CODOCURRENCIA={1}&SELECCION={2}&ModoTras=D&OrigenT=S&AutoClick=S&HGA=C#", codEmpleado, codOcurrencia, Seleccion)));
        }

        /// <summary>
        /// Redirecciona a la eliminación de la reserva de la ocurrencia.
        /// </summary>
        public ActionResult EliminarReservaOcurrencia(decimal codEmpleado, decimal codOcurrencia, string Seleccion)
        {
            // Targets the same page and control as ReservarOcurrencia. The query carries only the
            // occurrence and the selection, with no CODEMPLEADO and no ModoTras.
            return Redirect(Url.Content(string.Format("~/Default.aspx?IdMenu=EORO&IdControl=PP/ReservarOcurrenciaFltUC&IDMM=EORO&Modo=U&CODOCURRENCIA={0}&SELECCION={1}&OrigenT=S&AutoClick=S&HGA=C#", codOcurrencia, Seleccion)));
        }

        /// <summary>
        /// Retorna la dirección de la vinculación del empleado.
        /// </summary>
        [HttpPost]
        public ActionResult RedireccionVinculacion(decimal CodEmpleado)
        {
            // Builds the URL of the vinculación screen for this employee. It is sent back as the
            // plain response body, and going to it is left to the caller.
            string url = Url.Content(string.Format("~/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionUC&IDMM=PPVIN&Modo=I&autoClick=N&CodEmpleado={0}&OrigenT=S", CodEmpleado));
            return Content(url);
        }

        /// <summary>
        /// Carga la ventana para la gestión del traslado de ocurrencias.
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="CodOcurrencia"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult DatosTraslado(string codEmpleado, string codOcurrencia, string EstadoOcurrencia, decimal codOcurrenciaHistoria, decimal CodNivelContratacion, string Seleccion)
        {
            // The two lists are fully loaded into List<T> before the using block ends. The partial
            // view, which renders after prc has been disposed, therefore enumerates data in memory
            // only.
            using (var prc = new TrasladoEmpleadoPrc(Motor))
            {
                List<SucursalE> ListaSucursal = prc.ObtenerSucursalesListado();
                List<ActoAdministrativo_MTH> ListaActoAdministrativo = prc.ListaActo();

                // Preselected value 0 leaves no act chosen. The branch list below has no
                // preselection at all.
                ViewBag.ListaActo = new SelectList(ListaActoAdministrativo, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO", 0);
                ViewBag.ListaSucursal = new SelectList(ListaSucursal, "CODSUCURSAL", "SUCURSAL");
                // Echoes the query parameters into ViewBag so the partial view can carry them
                // forward when the transfer is submitted.
                ViewBag.CodEmpleado = codEmpleado;
                ViewBag.CodOcurrencia = codOcurrencia;
                ViewBag.CodOcurrenciaHistoria = codOcurrenciaHistoria;
                ViewBag.EstadoOcurrencia = EstadoOcurrencia;
                ViewBag.CodNivelContratacion = CodNivelContratacion;
                ViewBag.Seleccion = Seleccion;
                // The model starts with only the employee and occurrence codes, as strings; the
                // user fills in the other transfer fields in the partial view.
                var modelo = new DatosTraslado_M
                {
                    CODEMPLEADO = codEmpleado,
                    CODOCURRENCIA = codOcurrencia
                };

                return PartialView("_DatosTraslado", modelo);
            }
        }

        /// <summary>
        /// Realiza el proceso para el traslado de una ocurrencia.
        /// </summary>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult TrasladarOcurrencia(DatosTraslado_M Modelo)
        {
            try
            {
                using (TrasladoEmpleadoPrc prc = new TrasladoEmpleadoPrc(Motor)) {
                    // All transfer work happens in IniciarProcesoTraslado. Whatever it throws is
                    // sorted by the two catches below, following the same JSON convention as
                    // ActualizarActo.
                    prc.IniciarProcesoTraslado(Modelo);
                }
                return Json(new { success = 1, responseText = "El proceso de traslado se ejecuto de manera correcta." });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Interno, null);
                return Json(new { success = 0, responseText = ex.Message });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return Json(new { success = 0, responseText = ex.Message });
            }
        }

        #endregion

        #region Buscar Centro de Costo

        /// <summary>
        /// Retorna la vista de búsqueda para Centro de costo
        /// </summary>
        /// <param name="CampoCodigo"></param>
        /// <param name="CampoDescripcion"></param>
        /// <param name="CampoEtiqueta"></param>
        /// <param name="EsRequerido"></param>
        /// <returns></returns>
        public PartialViewResult BuscarCentroCostoTraslados(string CampoCodigo = "CodCentroCosto",
           string CampoDescripcion = "CentroCosto",
           string CodCentroCosto = "", string CentroCosto = "", string CampoEtiqueta = "CentroCosto",
           bool EsRequerido = false, bool disabled = false)
        {
            // The generated search script gets the fixed filter fragment ACTIVO='S' and the names
            // of the form fields it should fill with the chosen code and description.
            ViewBag.JsBuscar = BuscarJs.BuscarCentroCostoIl(" ACTIVO='S'", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCentroCosto;
            ViewBag.Descripcion = CentroCosto;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Url.Action with only an action name is resolved against the current controller.
            ViewBag.NombreAccion = Url.Action("BuscarCentroCostoDescripcion");
            ViewBag.disabled = disabled;
            // The shared "Buscar" partial view reads every ViewBag key set above, so they must all
            // be assigned before it renders.
            return PartialView("Buscar");
        }

        #endregion

        #region Generacion Documentos

        /// <summary>
        /// Loads the act and format lists through CargarListas and the contract levels through
        /// CargarTipoNombramiento before the report-request form renders.
        /// </summary>
        [HttpGet]
        public ActionResult GeneracionDocumento()
        {
            ConfigurarBotones(bImplementaBtnFiltro: false, bImplementaBtnNuevo: false, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);

            CargarListas();
            CargarTipoNombramiento();

            return View();
        }

        /// <summary>
        /// Función para cargar los tipos de nombramiento.
        /// </summary>
        public void CargarTipoNombramiento()
        {
            using (var prc = new NombramientosPrc(Motor))
            {
                // The contract levels double as appointment types. Their CODNIVELCONTRATACION is
                // posted back and compared with VALOR3 in GuardarPeticiones.
                List<NivelContratacion_MPP> listaNivelContratacion = prc.ListaNivelContratacion();
                ViewBag.ListaNivelContratacion = new SelectList(listaNivelContratacion, "CODNIVELCONTRATACION",
                    "NIVELCONTRATACION");
            }
        }

        /// <summary>
        /// Función para guardar la información de los reportes.
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult GuardarPeticiones(PosesionNombramiento_E Model)
        {
            // Flow: load the VISREPNOM list rows, keep those that fit the posted appointment type,
            // report kind and extension flag, and for each one build the parameter XML, check for
            // a pending duplicate and insert a request. The new request numbers are collected into
            // the reply.
            try
            {
                // Builds text such as "12, 13, " with a trailing separator. When no row matches,
                // it stays empty and the reply ends right after the colon.
                var numerosPeticiones = "";
                List<ListaValor_MTH> reportes;
                using (var prcRep = new NombramientosReportesPrc(Motor))
                {
                    reportes = prcRep.ObtenerListaValor("VISREPNOM");
                }

                // VALOR7 is uppercased but REPORTEVINCULACION is compared exactly as posted, so it
                // must arrive in upper case for any row to survive. A row whose VALOR7 is null
                // raises NullReferenceException.
                reportes = reportes.Where(
                    x => x.VALOR3 == Model.CODTIPONOMBRAMIENTO.ToString() && x.VALOR7.ToUpper() == Model.REPORTEVINCULACION)
                    .ToList();

                // Kind "N" selects rows by VALOR8 ("A" when ESPRORROGA is set, otherwise "D");
                // every other kind selects by VALOR4 ("1" or "0"). For example, kind "P" with
                // ESPRORROGA true keeps only rows whose VALOR4 is "1".
                if (Model.REPORTEVINCULACION.ToUpper() == "N")
                {
                    reportes = reportes.Where(x => x.VALOR8 == (Model.ESPRORROGA ? "A" : "D")).ToList();
                }
                else
                {
                    reportes = reportes.Where(x => x.VALOR4 == (Model.ESPRORROGA ? "1" : "0")).ToList();
                }

                // Each surviving row becomes exactly one request. An empty list still returns
                // success 1.
                foreach (var reporte in reportes)
                {
                    Reporte_MTH datosReporte;
                    using (var prcRep = new NombramientosReportesPrc(Motor))
                    {
                        // VALOR5 holds the report code, used here to load the report definition
                        // and below as the code placed in the XML and passed to Insertar.
                        datosReporte = prcRep.ObtenerReporte(Convert.ToDecimal(reporte.VALOR5));
                    }
                    string[] mensajesCplantilla = Motor.LeerConfiguracion(5039, "0").Split(',');
                    using (var prc = new NombramientosPrc(Motor))
                    {
                        //Se arma el xml y el mensaje que se mostrará en la peticion.
                        dynamic codReporte = reporte.VALOR5;
                        // REPORTETIPO is written onto the shared Model on every pass, so XML
                        // always sees the current row's VALOR2; it is emitted as a parameter only
                        // for report 513 with kind "P".
                        Model.REPORTETIPO = reporte.VALOR2;
                        var parametros = XML(Model, codReporte.ToString());
                        var xmlString = parametros.Item1;
                        var mensajePeticion = parametros.Item2;
                        // Wraps the parameter text in the report name. With report name R and
                        // parameter text "5,A-1," the result is "R(5,A-1,)", and the trailing
                        // comma stays inside the parentheses.
                        mensajePeticion = datosReporte.REPORTE + "(" + mensajePeticion + ")";

                        //Se adiciona el manejo de las peticiones.
                        PeticionBD petBD = new PeticionBD(Motor);
                        // Duplicates are found by exact message text among requests in state "I".
                        // The throw ends the loop, so requests inserted on earlier passes remain
                        // but their numbers are missing from the reply.
                        if (petBD.Existe(mensajePeticion, Estado: "I"))
                        {
                            throw new Exception("Ya existe una peticion igual esperando a ser procesada");
                        }

                        dynamic PESO = datosReporte.PESO;
                        var liReemplazarClase = false;
                        var reporteTipo = datosReporte.TIPO;

                        var operacion = "I";

                        liReemplazarClase = Motor.LeerConfiguracion(119, "N") == "S";
                        // Stores the message, report type, XML, the fixed values "ND" and "I", the
                        // weight and the report code as an int, and returns the new request
                        // number. Convert.ToInt32 throws if VALOR5 is not an integer.
                        long numeroPeticion = petBD.Insertar(mensajePeticion, reporteTipo, xmlString, "ND", operacion, PESO,
                            Convert.ToInt32(reporte.VALOR5));

                        numerosPeticiones = numerosPeticiones + numeroPeticion.ToString() + ", ";
                    }
                }
                return Json(new
                {
                    success = 1,
                    responseText = "Los reportes se han creado correctamente con el siguiente número de petición(es): " +
                                   numerosPeticiones
                });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Interno, null);
                return Json(new { success = 0, responseText = ex.Message });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return Json(new { success = 0, responseText = ex.Message });
            }
        }

        /// <summary>
        /// Prepara el xml y el mensaje dependiendo del reporte.
        /// </summary>
        /// <param name="Model"></param>
        /// <param name="codReporte"></param>
        /// <returns></returns>
        private (string, string) XML(PosesionNombramiento_E model, string codReporte)
        {
            // Parameters are numbered by k starting at 1 in the order they are appended, so the
            // position of each value fixes its Cod. Report 513 with kind "P" gives act type 1, act
            // number 2, date 3, appointment type 4, REPORTETIPO 5, ELABORO 6, REVISO 7, APROBO 8.
            // Report 1125 with kind "N" gives the two employees as 1 and 2 and shifts the rest to
            // 3 through 9.
            string xmlString = "";
            string params1 = "";
            string mensajePeticion = "";
            var k = 1;
            //Parámetros comunes.
            if (model.REPORTEVINCULACION.ToUpper() == "N" && (codReporte == "1124" || codReporte == "1125"))
            {
                if (string.IsNullOrEmpty(model.EMPLEADONOMBRAMIENTO))
                    throw new Exception("Debe ingresar el campo Empleado Nombramiento.");
                params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(model.EMPLEADONOMBRAMIENTO)}</Valor><TipoDato>{"N"}</TipoDato></Param>";
                mensajePeticion = mensajePeticion + model.EMPLEADONOMBRAMIENTO + ",";

                if (codReporte == "1125")
                {
                    if (string.IsNullOrEmpty(model.EMPLEADOTERMINACION))
                        throw new Exception("Debe ingresar el campo Empleado de Terminación.");
                    params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(model.EMPLEADOTERMINACION)}</Valor><TipoDato>{"N"}</TipoDato></Param>";
                    mensajePeticion = mensajePeticion + model.EMPLEADOTERMINACION + ",";
                }
            }

            // Every value goes through EscaparXml. mensajePeticion receives the raw values, each
            // followed by a comma.
            params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(model.CODACTOADMINTIPO)}</Valor><TipoDato>{"N"}</TipoDato></Param>";
            mensajePeticion = mensajePeticion + model.CODACTOADMINTIPO.ToString() + ",";
            params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(model.CODACTOADMINNUMERO)}</Valor><TipoDato>{"C"}</TipoDato></Param>";
            mensajePeticion = mensajePeticion + model.CODACTOADMINNUMERO + ",";
            // The date becomes a short date string in the current culture and is then passed to
            // Convertir.FechaLocalANeutral. The message uses the same converted text.
            params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(Convertir.FechaLocalANeutral(model.FECHAACTOADMIN.ToShortDateString()))}</Valor><TipoDato>{"F"}</TipoDato></Param>";
            mensajePeticion = mensajePeticion + Convertir.FechaLocalANeutral(model.FECHAACTOADMIN.ToShortDateString()) + ",";
            params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(model.CODTIPONOMBRAMIENTO)}</Valor><TipoDato>{"N"}</TipoDato></Param>";
            mensajePeticion = mensajePeticion + model.CODTIPONOMBRAMIENTO.ToString() + ",";

            //Parámetros específicos
            if (codReporte == "513" && model.REPORTEVINCULACION.ToUpper() == "P")
            {
                params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(model.REPORTETIPO)}</Valor><TipoDato>{"C"}</TipoDato></Param>";
                mensajePeticion = mensajePeticion + model.REPORTETIPO + ",";
            }
            // An empty ELABORO, REVISO or APROBO is sent as "0", both in the XML and in the
            // message, so these three parameters are always present.
            params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(string.IsNullOrEmpty(model.ELABORO) ? "0" : model.ELABORO)}</Valor><TipoDato>{"N"}</TipoDato></Param>";
            mensajePeticion = mensajePeticion + (string.IsNullOrEmpty(model.ELABORO) ? "0" : model.ELABORO) + ",";
            params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(string.IsNullOrEmpty(model.REVISO) ? "0" : model.REVISO)}</Valor><TipoDato>{"N"}</TipoDato></Param>";
            mensajePeticion = mensajePeticion + (string.IsNullOrEmpty(model.REVISO) ? "0" : model.REVISO) + ",";
            params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{EscaparXml(string.IsNullOrEmpty(model.APROBO) ? "0" : model.APROBO)}</Valor><TipoDato>{"N"}</TipoDato></Param>";
            mensajePeticion = mensajePeticion + (string.IsNullOrEmpty(model.APROBO) ? "0" : model.APROBO) + ",";

            if ((codReporte == "1121" || codReporte == "1122" || codReporte == "1123") &&
                model.REPORTEVINCULACION.ToUpper() == "P")
            {
                // For reports 1121, 1122 and 1123 with kind "P", the extension flag is sent as "1"
                // or "0".
                params1 = params1 + $"<Param><Cod>{k++}</Cod><Valor>{(model.ESPRORROGA ? "1" : "0")}</Valor><TipoDato>{"C"}</TipoDato></Param>";
                mensajePeticion = mensajePeticion + model.REPORTETIPO + ",";
            }

            // The verbatim string adds a line break and spaces between the declaration and
            // <PeticionReporte>. The code and format are escaped, while the already escaped
            // parameter elements are inserted as they are.
            xmlString = @"<?xml version='1.0' encoding='ISO-8859-1' ?>
             <PeticionReporte>" + $"<CodReporte>{EscaparXml(codReporte)}</CodReporte>" +
                $"<Formato>{EscaparXml(model.FORMATO)}</Formato>" +
                $"<Params>{params1}</Params></PeticionReporte>";

            return (xmlString, mensajePeticion);
        }

        /// <summary>
        /// Convierte un valor a texto apto para el contenido de un elemento XML.
        /// </summary>
        private static string EscaparXml(object valor)
        {
            // Convert.ToString turns a null object into an empty string, SecurityElement.Escape
            // replaces <, >, &, " and ' with entities, and the ?? covers the null that Escape
            // returns for null input. For example, "A&B" becomes "A&amp;B".
            return SecurityElement.Escape(Convert.ToString(valor)) ?? string.Empty;
        }
        #endregion

        #region Permutas

        /// <summary>
        /// Opens the swap screen with the act list already in ViewBag.ListaActoAdministrativo.
        /// </summary>
        [HttpGet]
        public ActionResult Permutas()
        {
            ConfigurarBotones(bImplementaBtnFiltro: false, bImplementaBtnNuevo: false, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);

            CargarActoAdministrativo();

            return View();
        }


        /// <summary>
        /// Muestra la cédula en el componente Permuta y obtiene información si se es Docente y está Activo
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        public JsonResult EsDocente(decimal CodEmpleado, int tipo)
        {
            // Looks up one side of a swap by employee code and returns that side's details as
            // rendered HTML inside JSON; tipo chooses which side is filled.
            using (PermutaPrc prcDocente = new PermutaPrc(Motor))
            {
                var datos = prcDocente.ObtenerInformacionEmpleado(CodEmpleado);

                // No data means no active vinculación, or none held in propiedad. The reply has
                // success false and contains no HTML.
                if (datos == null)
                {
                    return Json(
                        new
                        {
                            success = false,
                            responseText = "Empleado no tiene Vinculaciones Activas o no se encuentra en Propiedad"
                        },
                        JsonRequestBehavior.AllowGet);
                }

                // The teacher check uses the vinculación number from the lookup, not the employee
                // code.
                var esDocente = prcDocente.EsDocente(datos.NUMVINCULACION);

                // Only state code 1 counts as active.
                var estaActivo = datos.CODVINCULACIONESTADO == 1;

                // When both checks fail, the teacher message wins. msg stays null when the
                // employee is a teacher and active.
                string msg = null;
                if (!esDocente)
                    msg = "Empleado no es docente.";
                else if (!estaActivo)
                    msg = "Empleado no está activo.";

                Permuta_E permuta;

                // tipo 1 fills the NOM_ properties and any other value fills the TER_ properties,
                // so each partial view receives a Permuta_E with only its own side set.
                if (tipo == 1)
                {
                    permuta = new Permuta_E() {
                        NOM_CODEMPLEADO = datos.CODEMPLEADO.ToString(),
                        NOM_EMPLEADO = datos.EMPLEADO,
                        NOM_CODDEPENDENCIA = datos.CODDEPENDENCIA,
                        NOM_DEPENDENCIA = datos.DEPENDENCIA,
                        NOM_ESTADO = datos.VINCULACIONESTADO,
                        NOM_CODLOCALIDAD = datos.CODLOCALIDAD,
                        NOM_LOCALIDAD = datos.LOCALIDAD,
                        NOM_CODCARGO = datos.CODCARGOEMPRESA,
                        NOM_CARGO = datos.CARGOEMPRESA,
                        NOM_ENCARGO = datos.CARGOENCARGO,
                        NOM_CODNIVELCONTRATACION = datos.CODNIVELCONTRATACION,
                        NOM_NIVELCONTRATACION = datos.NIVELCONTRATACION,
                        NOM_AREA = datos.AREA,
                        NOM_CODINSTITUCION = datos.CODINSTITUCION,
                        NOM_INSTITUCION = datos.INSTITUCION,
                        NOM_SEDE = datos.SEDE,
                        NOM_CODSEDE = datos.CODSEDE,
                        NOM_CODCENTROCOSTO = datos.CODCENTROCOSTO,
                        NOM_CENTROCOSTO = datos.CENTROCOSTO,
                        NOM_CODSUCURSAL = datos.CODSUCURSAL,
                        NOM_SUCURSAL = datos.SUCURSAL,
                        NOM_NUMVINCULACION = datos.NUMVINCULACION,
                        NOM_VINCULACIONDET = datos.VINCULACIONDET,
                        NOM_CODAREAEDUCATIVA = datos.CODAREAEDUCATIVA,
                        NOM_CODAREAEDUCATIVATECNICA = datos.CODAREAEDUCATIVATECNICA,
                        NOM_OTRAAREAEDUCATIVATECNICA = datos.OTRAAREAEDUCATIVATECNICA,
                    };
                }
                else
                {
                    permuta = new Permuta_E() {
                        TER_CODEMPLEADO = datos.CODEMPLEADO.ToString(),
                        TER_EMPLEADO = datos.EMPLEADO,
                        TER_CODDEPENDENCIA = datos.CODDEPENDENCIA,
                        TER_DEPENDENCIA = datos.DEPENDENCIA,
                        TER_ESTADO = datos.VINCULACIONESTADO,
                        TER_CODLOCALIDAD = datos.CODLOCALIDAD,
                        TER_LOCALIDAD = datos.LOCALIDAD,
                        TER_CODCARGO = datos.CODCARGOEMPRESA,
                        TER_CARGO = datos.CARGOEMPRESA,
                        TER_ENCARGO = datos.CARGOENCARGO,
                        TER_CODNIVELCONTRATACION = datos.CODNIVELCONTRATACION,
                        TER_NIVELCONTRATACION = datos.NIVELCONTRATACION,
                        TER_AREA = datos.AREA,
                        TER_CODINSTITUCION = datos.CODINSTITUCION,
                        TER_INSTITUCION = datos.INSTITUCION,
                        TER_SEDE = datos.SEDE,
                        TER_CODSEDE = datos.CODSEDE,
                        TER_CODCENTROCOSTO = datos.CODCENTROCOSTO,
                        TER_CENTROCOSTO = datos.CENTROCOSTO,
                        TER_CODSUCURSAL = datos.CODSUCURSAL,
                        TER_SUCURSAL = datos.SUCURSAL,
                        TER_NUMVINCULACION = datos.NUMVINCULACION,
                        TER_VINCULACIONDET = datos.VINCULACIONDET,
                        TER_CODAREAEDUCATIVA = datos.CODAREAEDUCATIVA,
                        TER_CODAREAEDUCATIVATECNICA = datos.CODAREAEDUCATIVATECNICA,
                        TER_OTRAAREAEDUCATIVATECNICA = datos.OTRAAREAEDUCATIVATECNICA
                };
                }

                // Cargar Sucursal
                CargarSucursal(datos.CODSUCURSAL);

                var viewName = tipo == 1 ? "_EmpleadoDetalleDocente1" : "_EmpleadoDetalleDocente2";
                var html = RenderRazorViewToString(viewName, permuta);

                // success is true even for an employee who is not a teacher or not active. The
                // caller has to check esDocente and estaActivo and show responseText.
                return Json(
                    new
                    {
                        success = true,
                        esDocente,
                        estaActivo,
                        html,
                        responseText = msg
                    }, JsonRequestBehavior.AllowGet);
            }
        }

        protected string RenderRazorViewToString(string viewName, object model)
        {
            // Copying the controller's ViewData carries over ViewBag entries such as
            // ListaSucursal, while the model is replaced.
            var viewData = new ViewDataDictionary(ViewData) { Model = model };
            using (var sw = new StringWriter())
            {
                // When no partial view with this name is found, viewResult.View is null and the
                // next two lines throw NullReferenceException.
                var viewResult = ViewEngines.Engines.FindPartialView(ControllerContext, viewName);
                // A fresh TempDataDictionary keeps this inner render separate from the request's
                // TempData.
                var viewContext = new ViewContext(ControllerContext, viewResult.View, viewData, new TempDataDictionary(), sw);
                viewResult.View.Render(viewContext, sw);
                return sw.ToString();
            }
        }

        /// <summary>
        /// Carga sucursales
        /// </summary>
        public void CargarSucursal(decimal CODSUCURSAL)
        {
            using (var prc = new PermutaPrc(Motor))
            {
                List<Sucursal_MPP> ListaSucursal = prc.ListaSucursal();
                // The given branch code becomes the preselected item.
                ViewBag.ListaSucursal = new SelectList(ListaSucursal, "CODSUCURSAL", "SUCURSAL", CODSUCURSAL);
            }
        }

        /// <summary>
        /// Carga Actos Administrativos
        /// </summary>
        public void CargarActoAdministrativo()
        {
            using (var prc = new PermutaPrc(Motor))
            {
                List<ActoAdministrativo_MTH> ListaActoAdministrativo = prc.ListaActoAdministrativo();

                ViewBag.ListaActoAdministrativo = new SelectList(ListaActoAdministrativo, "CODACTOADMINISTRATIVO",
                    "ACTOADMINISTRATIVO");
            }
        }

        /// <summary>
        /// Flow: reload the act list, stop on model-binding errors, then validate and run the swap.
        /// Any exception comes back as a warning on the same view.
        /// </summary>
        [HttpPost]
        public ActionResult Permutas(Permuta_E modelo)
        {

            try
            {
                ConfigurarBotones(bImplementaBtnFiltro: false, bImplementaBtnNuevo: false, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);

                using (var prc = new PermutaPrc(Motor))
                {
                    // Loaded before the validity check so every return path that renders the view
                    // has the drop-down data.
                    var ListaActoAdministrativo = prc.ListaActoAdministrativo();
                    ViewBag.ListaActoAdministrativo = new SelectList(ListaActoAdministrativo, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO");

                    // On binding errors the swap is neither validated nor run.
                    if (!ModelState.IsValid)
                    {
                        ViewBag.MensajeWarning = "Hay campos obligatorios sin diligenciar.";
                        return View(modelo);
                    }

                    // ValidarFormulario runs before EjecutarPermuta, so a validation failure never
                    // reaches the swap itself.
                    prc.ValidarFormulario(modelo);

                    prc.EjecutarPermuta(modelo);
                }
                ViewBag.MensajeExito = "Permuta realizada correctamente.";
                return View(modelo);
            }
            catch (Exception ex)
            {
                // The list is loaded again with a new instance because the failure may have
                // happened before ViewBag was filled. If ListaActoAdministrativo itself failed,
                // this call can throw again and leave the action unhandled.
                using (var prc = new PermutaPrc(Motor))
                {
                    var ListaActoAdministrativo = prc.ListaActoAdministrativo();
                    ViewBag.ListaActoAdministrativo = new SelectList(ListaActoAdministrativo, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO");
                }
                // Every exception type is shown the same way, as a warning carrying its message.
                ViewBag.MensajeWarning = ex.Message;
                return View(modelo);
            }
        }


        /// <summary>
        /// Calcula la fecha inicial del proceso de cálculo partiendo de la fecha ingresada
        /// </summary>
        [HttpPost]
        public JsonResult ValidarFechaInicialLiquidacion(string fechaInicial, string numVinculacion,
            string vinculacionDet)
        {
            try
            {
                // Setting 6137 turns the calculation off only when it reads "n" or "N" (the
                // default); any other value turns it on.
                string ValidarFecha = Motor.LeerConfiguracion(6137, "N");

                if (ValidarFecha.Equals("N", StringComparison.OrdinalIgnoreCase))
                {
                    return Json(new { success = true, changed = false,
                        responseText = "Configuración desactivada para calcular fechas"
                    });
                }

                // DateTime.Parse follows the current culture and throws on bad input, and the
                // catch turns that into success false.
                var fIni = DateTime.Parse(fechaInicial);

                using (PermutaPrc procPermuta = new PermutaPrc(Motor))
                {

                    using (var prcGeneral = new ClasesGeneralesBD(Motor))
                    {
                        // The pay frequency comes from the vinculación and detail numbers, which
                        // arrive as strings and must parse as decimals.
                        var codFrecuencia = prcGeneral.ObtenerCodFrecuencia(decimal.Parse(numVinculacion),
                            decimal.Parse(vinculacionDet));

                        var validarFechasOcurrencia = false;
                        var fechaIni = default(System.DateTime);

                        using (var prcVinculacionDet = new VinculacionDetPrc(Motor))
                        {
                            // The flag is set by reference. When it comes back true, the start of
                            // the frequency period replaces the entered date.
                            prcVinculacionDet.ValidarFechasOcurrencia(fIni, codFrecuencia, ref validarFechasOcurrencia);

                            if (validarFechasOcurrencia)
                                fechaIni =
                                    prcVinculacionDet.ObtenerFechaIniFrecuenciaXFrecuencia(codFrecuencia);
                            else
                                fechaIni = fIni;

                            DateTime fIniCronograma = DateTime.MinValue;
                            var ExisteInicioLiquidacion = false;
                            var msgOutFecha = string.Empty;

                            using (var prcCL = new VinculacionDetBD(Motor))
                            {
                                // Each pass first lets ValidarCronograma move the date to the
                                // schedule date for "PERMUTA", then tests whether a liquidation
                                // already starts on that date. If one does, the date moves one day
                                // forward and the cycle repeats. For example, an entered 10th kept
                                // by the schedule, with a liquidation already starting on the
                                // 10th, becomes the 11th, which is checked against the schedule
                                // again. The message, once set, remains for the rest of the loop.
                                while (!ExisteInicioLiquidacion)
                                {
                                    prcVinculacionDet.ValidarCronograma("PERMUTA", false, false, fechaIni, 1, out fIniCronograma);

                                    if (fIniCronograma != fechaIni)
                                    {
                                        fechaIni = fIniCronograma;
                                        msgOutFecha = "La fecha inicial de liquidación será mayor o igual al primer día de la siguiente frecuencia de pago.";
                                    }

                                    // The existence check uses the vinculación number with 0 as
                                    // the second argument and the date as a short date string.
                                    if (!prcCL.ExisteFechaIniliq(decimal.Parse(numVinculacion), 0, fechaIni.ToShortDateString()))
                                        ExisteInicioLiquidacion = true;
                                    else
                                        fechaIni = fechaIni.AddDays(1);
                                }
                            }

                            // changed is always true once the calculation is on, even when the
                            // final date equals the entered one. strFecha is sent in short date
                            // format.
                            return Json(new { success = true, changed = true, strFecha = fechaIni.ToShortDateString(),
                                responseText = string.IsNullOrWhiteSpace(msgOutFecha) ? "La fecha inicial de liquidación será " + fechaIni.ToShortDateString() + "."
                                : msgOutFecha
                            });
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, responseText = ex.Message });
            }
        }

        #endregion

        #region Estado Amenaza

        [HttpGet]
        public ActionResult EstadoAmenaza()
        {
            // Only sets up the toolbar. The results appear after the search form posts back.
            ConfigurarBotones(bImplementaBtnFiltro: false, bImplementaBtnNuevo: false, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);
            return View();
        }

        [HttpPost]
        public ActionResult EstadoAmenaza(EstadoAmenazaFilto_M model, decimal[] Seleccionados, string accion)
        {
            try
            {
                // A null accion means a search. A null code converts to 0 through
                // Convert.ToDecimal.
                if (accion == null)
                {
                    using (var estadoAmenazaOcurrenciaPrc = new EstadoAmenazaOcurrenciaPrc(Motor))
                    {
                        ViewBag.EstadoOcurrencia = estadoAmenazaOcurrenciaPrc.ObtenerListaOcurrencia(
                            Convert.ToDecimal(model.CodEmpleado),
                            Convert.ToDecimal(model.CodOcurrencia));

                        // The same list goes to ViewBag and to the model, so the view can read it
                        // from either.
                        model.ListaResultados = ViewBag.EstadoOcurrencia;
                    }
                }

                // Each selected occurrence is updated with its own process instance. The result
                // list is not reloaded, so the view shows whatever ListaResultados the form
                // posted. Any accion other than null or "procesar" changes nothing and just
                // renders the view.
                if (accion == "procesar")
                {
                    if (Seleccionados != null)
                    {
                        foreach (var codigo in Seleccionados)
                        {
                            using (var prc = new EstadoAmenazaOcurrenciaPrc((Motor)))
                            {
                                var ejecutado = prc.ActualizarOcurrencia(codigo);
                            }
                        }
                    }
                    else
                    {
                        // An empty selection does not throw; it only adds a message and still
                        // renders the view.
                        Mensajes.Agregar("Debe seleccionar al menos un registro.", null, ExcepcionTipo.Interno, null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Interno, null);
                // On failure this action answers with JSON instead of the view, following the
                // convention of the other POST actions.
                return Json(new { success = 0, responseText = ex.Message });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return Json(new { success = 0, responseText = ex.Message });
            }

            // Rendered after a search, after processing or when neither applies, always with the
            // posted model.
            return View(model);
        }

        #endregion
    }
}
