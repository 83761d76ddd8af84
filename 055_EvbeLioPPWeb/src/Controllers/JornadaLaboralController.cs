/*
 * Serves the screens for JornadaLaboral records: filtering, creating, editing, deleting, a code
 * lookup widget, and a validity check before saving. Each action opens a JornadaLaboralPrc on the
 * shared Motor inside a using block and fills the ViewBag dropdown lists, so the form can render
 * again if a later step fails. Create and edit share the "Crear" view. Results and errors go into
 * Mensajes and are shown through MostrarMensajes. Successful saves redirect to Filtro and carry
 * IDMM from TempData.
 */
namespace EvbeLio.PP.Web.Controllers
{
    #region [Librerias utilizadas]

    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Mvc;

    using EVROLIN.HG.Comun;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;

    using EvbeLio.PP.Modelo;
    using EvbeLio.PP.Proceso;
    using EvbeLio.HG.BD;
    #endregion

    /// <summary>
    /// Motor, Mensajes, MostrarMensajes and ConfigurarBotones are used here without qualification
    /// and are not declared in this class, so they come from HGBaseController.
    /// </summary>
    public class JornadaLaboralController : EVROLIN.HG.Web.Controllers.HGBaseController
    {
        #region [Procesos]

        /// <summary>
        /// Runs before every action. The base setup goes first, then the default button set is
        /// applied with its third flag off. Editar GET calls ConfigurarBotones again with all five
        /// flags on, which overrides this default for that screen.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Ejecutar proceso padre
            base.OnActionExecuting(filterContext);

            // Establecer botones en la vista
            base.ConfigurarBotones(true, true, false, true, true);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            // The GET filter screen starts with an empty filter model, and ViewBag.Filtro is never
            // set here, so no results reach the view until a POST.
            JornadaLaboralFiltro Modelo = new JornadaLaboralFiltro();

            // If loading a list fails, the exception is reported and the view still renders, with
            // only the lists assigned before the failure.
            try
            {
                using (JornadaLaboralPrc Proceso = new JornadaLaboralPrc(Motor))
                {
                    // CARGAR DATOS VISTA
                    ViewBag.ListaCargoTipo = Proceso.ListaCargoTipo();
                    ViewBag.ListaTurno = Proceso.ListaTurno();
                    ViewBag.ListaEstado = Proceso.ListaEstado();
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(Modelo);
        }

        [HttpPost]
        public ActionResult Filtro(JornadaLaboralFiltro Modelo)
        {
            // Stays null if Filtrar throws, because the exception skips the assignment to
            // ViewBag.Filtro.
            List<JornadaLaboral_MPP> Resultados = null;
            try
            {
                // Filtrar runs before the lists are loaded, so a filtering error leaves all three
                // dropdown lists unset for this render.
                using (JornadaLaboralPrc Proceso = new JornadaLaboralPrc(Motor))
                {
                    // Filtrar resultados
                    Resultados = Proceso.Filtrar(Modelo);

                    // CARGAR DATOS VISTA
                    ViewBag.ListaCargoTipo = Proceso.ListaCargoTipo();
                    ViewBag.ListaTurno = Proceso.ListaTurno();
                    ViewBag.ListaEstado = Proceso.ListaEstado();
                }
                // REGISTRAR DATOS FILTRO
                ViewBag.Filtro = Resultados;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Returns the posted filter model, so the user's filter inputs keep their values next
            // to the results.
            return View(Modelo);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            // A blank model for a new record. The create form needs two more lists than the filter
            // screen: time measures and work-day types.
            JornadaLaboral_MPP Modelo = new JornadaLaboral_MPP();

            try
            {
                using (JornadaLaboralPrc Proceso = new JornadaLaboralPrc(Motor))
                {

                    // CARGAR DATOS VISTA
                    ViewBag.ListaCargoTipo = Proceso.ListaCargoTipo();
                    ViewBag.ListaTurno = Proceso.ListaTurno();
                    ViewBag.ListaEstado = Proceso.ListaEstado();
                    ViewBag.ListaMedidaTiempo = Proceso.ListaMedidaTiempo();

                    // The work-day type list comes from HorarioNormativoPrc, opened on the same
                    // Motor and nested inside the first process, so both are open while it loads.
                    using (HorarioNormativoPrc ProcesoNormativo = new HorarioNormativoPrc(Motor))
                    {
                        ViewBag.ListaTipoJornada = ProcesoNormativo.ListaTipoJornada();
                    }
                }
            }
            catch (Exception ex)
            {
                // Mostrar mensajes
                MostrarMensajes(ex);
            }


            return View(Modelo);
        }

        [HttpPost]
        public ActionResult Crear(JornadaLaboral_MPP Modelo)
        {

            try
            {
                // The lists are loaded before Insertar so that, if the insert fails, the returned
                // Crear view still has every dropdown filled.
                using (JornadaLaboralPrc Proceso = new JornadaLaboralPrc(Motor))
                {
                    // CARGAR DATOS VISTA
                    ViewBag.ListaCargoTipo = Proceso.ListaCargoTipo();
                    ViewBag.ListaTurno = Proceso.ListaTurno();
                    ViewBag.ListaEstado = Proceso.ListaEstado();
                    ViewBag.ListaMedidaTiempo = Proceso.ListaMedidaTiempo();

                    using (HorarioNormativoPrc ProcesoNormativo = new HorarioNormativoPrc(Motor))
                    {
                        ViewBag.ListaTipoJornada = ProcesoNormativo.ListaTipoJornada();
                    }

                    //Insertar registro
                    Modelo.FECHACREACION = DateTime.Now;
                    // The server sets both timestamps to the current time and ESTADO to "A",
                    // replacing whatever the form posted for these fields.
                    Modelo.FECHAMODIFICACION = DateTime.Now;
                    Modelo.ESTADO = "A";
                    Proceso.Insertar(Modelo);

                    // AGREGAR MENSAJE DE PROCESO EXITOSO
                    Mensajes.AgregarExitoso("I");

                    // Mostrar mensajes
                    MostrarMensajes(Mensajes);
                    // On success the browser is redirected to the filter screen instead of getting
                    // a rendered view, so a refresh does not resend the insert.
                    return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
                }
            }
            catch (ApplicationException ex)
            {
                // Mostrar mensajes
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AccesoDatos, null);
                // An ApplicationException message is shown as it is, tagged AccesoDatos. Any other
                // exception gets a "could not insert" prefix, tagged Excepcion.
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                // Mostrar mensajes
                Mensajes.Agregar("No fue posible ingresar el registro: " + ex.Message, null, ExcepcionTipo.Excepcion, null);
                MostrarMensajes(Mensajes);
            }

            // On failure the posted model is returned to the form, so the user's input is kept and
            // can be corrected.
            return View(Modelo);
        }

        /// <summary>
        /// If the route gives no id, id defaults to 0, and that value is passed to Seleccionar like
        /// any other code.
        /// </summary>
        [HttpGet]
        public ActionResult Editar(decimal id = 0)
        {

            // ACTIVAR BOTONERA
            ConfigurarBotones(true, true, true, true, true);

            JornadaLaboral_MPP Modelo = new JornadaLaboral_MPP();
            Modelo.CODJORNADALABORAL = id;

            try
            {
                using (JornadaLaboralPrc Proceso = new JornadaLaboralPrc(Motor))
                {
                    // CARGAR DATOS VISTA
                    ViewBag.ListaCargoTipo = Proceso.ListaCargoTipo();
                    ViewBag.ListaTurno = Proceso.ListaTurno();
                    ViewBag.ListaEstado = Proceso.ListaEstado();
                    ViewBag.ListaMedidaTiempo = Proceso.ListaMedidaTiempo();

                    //Cargar Tipo jornada
                    using (HorarioNormativoPrc ProcesoNormativo = new HorarioNormativoPrc(Motor))
                    {
                        ViewBag.ListaTipoJornada = ProcesoNormativo.ListaTipoJornada();
                    }

                    // Seleccionar takes a filter object that carries only the record code and
                    // returns that filter type with nullable fields, or null when nothing matches.
                    JornadaLaboralFiltro ModeloConsulta = Proceso.Seleccionar(new JornadaLaboralFiltro { CODJORNADALABORAL = id});

                    // VALIDAR CONSULTA
                    if (ModeloConsulta == null)
                    {
                        // The not-found case is raised as an ApplicationException, so the catch
                        // below reports it and redirects to Filtro instead of showing an empty
                        // form.
                        throw new ApplicationException("Registro de horas trabajadas no encontrado.");
                    }
                    // Each .Value throws InvalidOperationException when the stored field is null.
                    // The general catch handles that case and redirects to Filtro with the
                    // message.
                    Modelo.CODJORNADALABORAL = ModeloConsulta.CODJORNADALABORAL.Value;
                    Modelo.JORNADALABORAL = ModeloConsulta.JORNADALABORAL;
                    Modelo.CODCARGOTIPO = ModeloConsulta.CODCARGOTIPO;
                    Modelo.FECHAINI = ModeloConsulta.FECHAINI.Value;
                    // FECHAFIN is copied without .Value, so a record with no end date loads
                    // normally.
                    Modelo.FECHAFIN = ModeloConsulta.FECHAFIN;
                    Modelo.HORAS = ModeloConsulta.HORAS.Value;
                    Modelo.ESTADO = ModeloConsulta.ESTADO;
                    Modelo.FECHACREACION = ModeloConsulta.FECHACREACION.Value;
                    // The modification time is set to the current time at load, not read from the
                    // stored record.
                    Modelo.FECHAMODIFICACION = DateTime.Now;
                    Modelo.CODMEDIDATIEMPOPH = ModeloConsulta.CODMEDIDATIEMPOPH.Value;
                    Modelo.CODTIPOJORNADA = ModeloConsulta.CODTIPOJORNADA.Value;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AccesoDatos, null);
                MostrarMensajes(Mensajes);
                // Both error paths leave the edit screen and return to the filter list with the
                // message queued.
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion, null);
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            // The "Crear" view is named explicitly, so editing reuses the create form, filled from
            // the loaded record.
            return View("Crear", Modelo);
        }

        [HttpPost]
        public ActionResult Editar(JornadaLaboral_MPP Modelo)
        {
            try
            {
                // The edit POST sets no timestamps itself. Actualizar receives whatever values the
                // posted model carries.
                using (JornadaLaboralPrc Proceso = new JornadaLaboralPrc(Motor))
                {
                    // CARGAR DATOS VISTA
                    ViewBag.ListaCargoTipo = Proceso.ListaCargoTipo();
                    ViewBag.ListaTurno = Proceso.ListaTurno();
                    ViewBag.ListaEstado = Proceso.ListaEstado();
                    ViewBag.ListaMedidaTiempo = Proceso.ListaMedidaTiempo();

                    //Cargar Tipo jornada
                    using (HorarioNormativoPrc ProcesoNormativo = new HorarioNormativoPrc(Motor))
                    {
                        ViewBag.ListaTipoJornada = ProcesoNormativo.ListaTipoJornada();
                    }

                    // Modificar registro
                    Proceso.Actualizar(Modelo);
                }

                // AGREGAR MENSAJE DE PROCESO EXITOSO
                Mensajes.Agregar("El registro se actualizó correctamente.", null, ExcepcionTipo.Exitoso, null);

                // Mostrar mensajes
                MostrarMensajes(Mensajes);
                // The success message is built inline here, while create uses AgregarExitoso("I").
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            catch (ApplicationException ex)
            {
                // Mostrar mensajes
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AccesoDatos, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                // Mostrar mensajes
                MostrarMensajes(ex);
            }

            return View(Modelo);
        }

        /// <summary>
        /// Delete answers in two modes. When the query string has HGA equal to "C", it queues
        /// messages and redirects. Otherwise it returns JSON with codRes "1" for success or "0"
        /// plus msnRes for failure.
        /// </summary>
        [HttpPost]
        public ActionResult Eliminar(decimal id)
        {
            // The comparison ignores case, so "c" also selects modal mode. A missing HGA value
            // never equals "C", so it selects JSON mode.
            bool PantallaModal = string.Compare(Request.QueryString["HGA"], "C", true) == 0;

            try
            {
                // Inicializar Modelo                
                JornadaLaboralFiltro Modelo = new JornadaLaboralFiltro();
                Modelo.CODJORNADALABORAL = id;
                using (JornadaLaboralPrc Proceso = new JornadaLaboralPrc(Motor))
                {
                    // Eliminar registro
                    if (Proceso.Eliminar(Modelo))
                    {
                        if (PantallaModal)
                        {
                            // AGREGAR MENSAJE DE PROCESO EXITOSO
                            Mensajes.AgregarExitoso("D");

                            // Mostrar mensajes
                            MostrarMensajes(Mensajes);
                            // The redirect target is the current URL with the action name swapped.
                            // For example, .../JornadaLaboral/Eliminar/5?IDMM=3&HGA=C becomes
                            // .../JornadaLaboral/Crear/5?IDMM=3. String.Replace changes every
                            // occurrence of the action text in the URL.
                            return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace("&HGA=C", ""));
                        }
                        else
                        {
                            // Recargar panel
                            RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], DSA = "I" });

                            // Disparar mensaje de resultado
                            return Json(new { codRes = "1" });
                        }

                    }
                    else
                    {
                        // A false result from Eliminar, with no exception, takes this branch and
                        // gets a generic failure message.
                        if (PantallaModal)
                        {
                            // Agragar error genérico
                            Mensajes.Agregar("No fue posible eliminar el registro.", null, ExcepcionTipo.Excepcion, null);

                            // Mostrar mensajes
                            MostrarMensajes(Mensajes);
                            // In modal mode a failed delete goes back to Editar rather than Crear,
                            // and "&HGA=C" is stripped in the same way.
                            return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                        }
                        else
                        {
                            // Recargar panel
                            RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], DSA = "I" });

                            // Disparar mensaje de error
                            return Json(new { codRes = "0", msnRes = "No fue posible eliminar el registro." });
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Inside this catch, the modal branch tags the message AccesoDatos and the JSON
                // branch tags it Excepcion. Both build the text with UtilHGPrc.EventoCatch, using
                // the Motor, the exception and the "PP" and "JornadaLaboral/Eliminar" labels.
                if (PantallaModal)
                {
                    // Agragar error aplicación
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/Eliminar"), null, ExcepcionTipo.AccesoDatos, null);

                    // Mostrar mensajes
                    MostrarMensajes(Mensajes);

                    // Redirigir a la vista
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                else
                {
                    // Agragar error aplicación
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/Eliminar"), null, ExcepcionTipo.Excepcion, null);

                    // Mostrar mensajes
                    MostrarMensajes(Mensajes);

                    // Disparar mensaje de error
                    return Json(new { codRes = "0", msnRes = UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/Eliminar") });
                }
            }
            catch (Exception ex)
            {
                // Exceptions of other kinds get the same handling, except that both branches use
                // the Excepcion tag.
                if (PantallaModal)
                {
                    // Agragar error de capa controlador
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/Eliminar"), null, ExcepcionTipo.Excepcion, null);

                    // Mostrar mensajes
                    MostrarMensajes(Mensajes);

                    // Redirigir a la vista
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                else
                {
                    // Agragar error de capa controlador
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/Eliminar"), null, ExcepcionTipo.Excepcion, null);

                    // Mostrar mensajes
                    MostrarMensajes(Mensajes);

                    // Disparar mensaje de error
                    return Json(new { codRes = "0", msnRes = UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/Eliminar") });
                }
            }
        }

        /// <summary>
        /// Sets up the shared "Buscar" partial as a code-and-description lookup field. Every
        /// parameter is optional, and the defaults point the field at CODJORNADALABORAL and
        /// JORNADALABORAL on the model.
        /// </summary>
        public PartialViewResult BuscarJornadaLaboral(string CampoCodigo = "CODJORNADALABORAL", string CampoDescripcion = "JORNADALABORAL", string Codigo = "", string Descripcion = "", string CampoEtiqueta = "Código Jornada Laboral", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "", bool disabled = false)
        {

            // The lookup script comes from BuscarPPJs with an empty first argument and the two
            // field names, so it is tied to the fields this partial renders.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarPPJs.BuscarJornadaLaboral(string.Empty, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Codigo;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The partial receives the URL of BuscarJornadaLaboralDescripcion, the action that
            // turns a typed code into its description.
            ViewBag.NombreAccion = Url.Action("BuscarJornadaLaboralDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            ViewBag.disabled = disabled;

            if (string.IsNullOrWhiteSpace(Codigo))
            {
                // With no starting code, the stored description is cleared. The key combines
                // "Descripcion" with the description field name, which is
                // "DescripcionJORNADALABORAL" with the defaults.
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            }

            // Desplegar formulario->   Buscar.cshtml <-
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarJornadaLaboralDescripcion(string Codigo)
        {
            // Stays empty when Codigo is null, empty or whitespace. The database object is still
            // opened and disposed in that case, but no query runs.
            string Respuesta = string.Empty;
            // BaseDatos
            using (ClasesGeneralesHGBD DatosHG = new ClasesGeneralesHGBD(Motor))
            {
                // Consultar detalle
                if (!string.IsNullOrWhiteSpace(Codigo))
                {
                    // The text returned by ValidaJornadaLaboral is sent as plain content, not
                    // JSON.
                    Respuesta = DatosHG.ValidaJornadaLaboral(Codigo);
                }
            }

            // Retornar respuesta de la busqueda
            return Content(Respuesta);
        }

        /// <summary>
        /// Called before saving. It returns codRes "0" with a confirmation question when
        /// ValidarVigencia finds a record, and codRes "1" with "OK." when it returns null. Errors
        /// also return codRes "0", so only msnRes tells a conflict apart from a failure.
        /// </summary>
        [HttpPost]
        public JsonResult ValidarVigencia(JornadaLaboral_MPP Modelo)
        {

            try
            {
                using (JornadaLaboralPrc Proceso = new JornadaLaboralPrc(Motor))
                {

                    //Validar vigencia
                    JornadaLaboral_MPP Resultado = Proceso.ValidarVigencia(Modelo);
                    if (Resultado != null)
                    {
                        // The closing date offered is one day before the new FECHAINI. A new start
                        // on the first of a month shows the last day of the previous month,
                        // formatted by the current culture's short date pattern.
                        return Json(new { codRes = "0", msnRes = "Existe un registro activo para esta jornada, se cerrará el periodo a " + Modelo.FECHAINI.AddDays(-1).ToShortDateString() + " para el nuevo ingreso ¿Está seguro?" });
                    }
                }

            }
            catch (ApplicationException ex)
            {
                // Agragar error aplicación a mensajes
                Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/ValidarVigencia"), null, ExcepcionTipo.Excepcion, null);

                // Mostrar mensajes
                MostrarMensajes(Mensajes);

                // Disparar mensaje de error
                return Json(new { codRes = "0", msnRes = UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/ValidarVigencia") });
            }
            catch (Exception ex)
            {
                // Agragar error de capa controlador a mensajes
                Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/ValidarVigencia"), null, ExcepcionTipo.Excepcion, null);
                // Mostrar mensajes
                MostrarMensajes(Mensajes);

                // Disparar mensaje de error
                return Json(new { codRes = "0", msnRes = UtilHGPrc.EventoCatch(Motor, ex, "PP", "JornadaLaboral/ValidarVigencia") });
            }

            //Mensaje Correcto
            return Json(new { codRes = "1", msnRes = "OK." });
        }




        #endregion
    }
}
