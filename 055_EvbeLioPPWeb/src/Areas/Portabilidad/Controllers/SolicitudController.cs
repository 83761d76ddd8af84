/*
 * Handles portability requests in an MVC area: filtering and export, creating, editing and
 * cancelling a request, and a three-step import flow. Each action opens a PortabilidadPrc or
 * PortabilidadBD on the shared Motor inside a using block, and most actions call CargarListas so
 * the views always get their dropdown lists. The import flow runs in order: ObtenerInformacion
 * fetches the origin entity's data and stores it in Session["PPPortabilidadInfo"], and
 * ValidarInformacion and EstadoProceso then read it from that session key. Errors are usually
 * caught and passed to MostrarMensajes, and the same view is shown again with the posted model.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.BD.Entidades;
using EvbeLio.PP.Proceso;

#endregion

namespace EvbeLio.PP.Web.Areas.Portabilidad.Controllers
{
    /// <summary>
    /// Clase que implementa el controlador para las solicitudes.
    /// </summary>
    public class SolicitudController : HGBaseController
    {
        /// <summary>
        /// Método que se llama antes de ejecutar la acción.
        /// </summary>
        /// <param name="filterContext">Información del contexto del filtro.</param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs before every action; Editar and Importar call ConfigurarBotones again later, so
            // their settings replace this default.
            ConfigurarBotones(true, true, false, true, true);
        }

        #region Listado

        /// <summary>
        /// Muestra la vista para filtrar información.
        /// </summary>
        /// <returns>Vista del filtro.</returns>
        public ActionResult Filtro()
        {
            // The filter form opens preset to SolicitudTipo "R", and that value is passed on to
            // the list loading.
            var modelo = new PortabilidadSolicitud_TPP { SolicitudTipo = "R" };
            CargarListas(modelo.SolicitudTipo);
            return View(modelo);
        }

        /// <summary>
        /// Procesa la vista de filtro.
        /// </summary>
        /// <param name="modelo">Los parámetros del filtro.</param>
        /// <param name="HG_Exportar">Indica si se desea exportar la consulta.</param>
        /// <returns>Vista del filtro.</returns>
        [HttpPost]
        public ActionResult Filtro(PortabilidadSolicitud_TPP modelo, bool HG_Exportar = false)
        {
            try
            {
                // Lists are loaded before querying, so the view still has its dropdowns if the
                // filter below throws.
                CargarListas(modelo.SolicitudTipo);

                List<PortabilidadSolicitud_TPP> lista = null;

                using (var obj = new PortabilidadPrc(Motor))
                {
                    // Se filtra la información.
                    lista = obj.Filtro(modelo);

                    // Stays null when Filtro throws, so the view then shows no result rows.
                    ViewBag.Filtro = lista;

                    if (HG_Exportar)
                    {
                        // The export uses the SQL form of the same filter, so the exported rows
                        // match the ones on screen; it runs while obj is still open.
                        var fsql = obj.FiltroSql(modelo);
                        Exportar(fsql, "PP", "Portabilidad");
                    }
                }
            }
            catch (Exception ex)
            {
                // On error the view is shown again with the filter values the user posted.
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        #endregion

        #region Crear

        /// <summary>
        /// Muestra la vista crear.
        /// </summary>
        /// <returns>Vista crear.</returns>
        public ActionResult Crear()
        {
            var modelo = new PortabilidadSolicitud_TPP();
            try
            {
                // "I" tells the shared "Solicitud" view that it is in insert mode; Editar sets
                // "U".
                ViewBag.Modo = "I";
                CargarListas(null);
                // New requests start in state "R", which CargarListas lists as "Registrada".
                modelo.Estado = "R";
                // The request is recorded under the user of the current certificate, not a value
                // from the form.
                modelo.Usuario = this.Motor.Certificado.Usuario;

                using (var obj = new EvbeLio.PP.BD.PortabilidadBD(Motor))
                {
                    // Loads every table so the user can choose which ones the request covers.
                    modelo.Tablas = obj.FiltroTabla();
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Solicitud", modelo);
        }

        /// <summary>
        /// Procesa la vista de crear.
        /// </summary>
        /// <param name="modelo">El parámetro de entrada.</param>
        /// <returns>Vista crear.</returns>
        [HttpPost]
        public ActionResult Crear(PortabilidadSolicitud_TPP modelo)
        {
            try
            {
                ViewBag.Modo = "I";
                CargarListas(null);

                using (var prc = new PortabilidadPrc(Motor))
                {
                    // The redirect below reads CodPortabilidadSolicitud from the model after this
                    // call, so the new id must be on the model by then.
                    prc.Insertar(modelo);
                }

                // On success the user goes to Editar for the new record, and TempData["IDMM"] is
                // carried along as a route value.
                return RedirectToAction("Editar", new { id = modelo.CodPortabilidadSolicitud, IDMM = TempData["IDMM"] });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Only reached when insertion fails; the form is shown again with what the user
            // posted.
            return View("Solicitud", modelo);
        }

        #endregion

        #region Editar

        /// <summary>
        /// Muestra la vista editar.
        /// </summary>
        /// <param name="id">El identificador del registro.</param>
        /// <returns>Vista editar.</returns>
        public ActionResult Editar(long id)
        {
            PortabilidadSolicitud_TPP modelo = null;

            try
            {
                ViewBag.Modo = "U";
                CargarListas(null);

                using (var prc = new PortabilidadPrc(Motor))
                {
                    // Loads the stored request; its state and connection codes decide roles and
                    // buttons below.
                    modelo = prc.Seleccionar(id);
                    // Se cargan todas las tablas
                    modelo.Tablas = prc.FiltroTabla();
                    // The tables already saved for this request, used below to tick the optional
                    // tables.
                    var tablas = prc.FiltroSolicitudTabla(modelo.CodPortabilidadSolicitud);
                    // Both flags compare the request's connection codes with the entity in the
                    // certificate, so one user may be requester, destination, both or neither.
                    ViewBag.EsEntidadSolicitante = modelo.CodConexionSolicita.Equals(Motor.Certificado.Entidad);
                    ViewBag.EsEntidadDestino = modelo.CodConexionDestino.Equals(Motor.Certificado.Entidad);
                    ViewBag.Estado = modelo.Estado;
                    // && binds tighter than ||, so this reads (state "T" and requester) or "A" or
                    // "Z" or "C". For example, a request in "T" opened by the destination entity
                    // keeps the default buttons.
                    if (modelo.Estado.Equals("T") && ViewBag.EsEntidadSolicitante ||
                        modelo.Estado.Equals("A") || modelo.Estado.Equals("Z") || modelo.Estado.Equals("C"))
                    {
                        // Replaces the button setup made in OnActionExecuting for these states.
                        ConfigurarBotones(true, true, true, true, false);
                    }

                    // Se recorren lás tablas para marcar las que están registradas en la solicitud.
                    foreach (var item in modelo.Tablas)
                    {
                        // Tables already selected, or whose EsObligatoria is not "N", keep their
                        // flag. An optional table is ticked only if the request's saved tables
                        // include the same Tabla name.
                        if (!item.EsSeleccionada)
                            if (item.EsObligatoria.Equals("N"))
                                item.EsSeleccionada = tablas.Any(x => x.Tabla.Equals(item.Tabla));
                    }
                }

                // Se informa si la solicitud ya fue enviada por la entidad solicitante.
                if (ViewBag.EsEntidadSolicitante == true && modelo != null && modelo.Estado.Equals("T"))
                {
                    // Informs only the requesting entity, and only while the request is in state
                    // "T".
                    Mensajes.Agregar("La solicitud fue enviada y se encuentra en proceso!", null, ExcepcionTipo.Informacion, null);
                    MostrarMensajes(Mensajes);
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Solicitud", modelo);
        }

        /// <summary>
        /// Procesa la vista editar.
        /// </summary>
        /// <param name="modelo">El parámetro de entrada.</param>
        /// <returns>Vista editar.</returns>
        [HttpPost]
        public ActionResult Editar(PortabilidadSolicitud_TPP modelo)
        {
            try
            {
                ViewBag.Modo = "U";
                CargarListas(null);
                PortabilidadSolicitud_TPP almacenada;
                using (var prcConsulta = new PortabilidadPrc(Motor))
                {
                    // The record is read again from storage, so the role flags come from the saved
                    // connection codes and not from posted form values.
                    almacenada = prcConsulta.Seleccionar(modelo.CodPortabilidadSolicitud);
                }
                ViewBag.EsEntidadSolicitante = almacenada.CodConexionSolicita.Equals(Motor.Certificado.Entidad);
                ViewBag.EsEntidadDestino = almacenada.CodConexionDestino.Equals(Motor.Certificado.Entidad);
                // The state shown afterwards is the one posted, not the saved one.
                ViewBag.Estado = modelo.Estado;

                // Blank observations are filled from ObservacionesOrigen when that one has text;
                // non-blank observations are kept as posted.
                if (string.IsNullOrWhiteSpace(modelo.Observaciones) && !string.IsNullOrWhiteSpace(modelo.ObservacionesOrigen))
                    modelo.Observaciones = modelo.ObservacionesOrigen;

                using (var prc = new PortabilidadPrc(Motor))
                {
                    // Tells Actualizar whether the current entity is the requester of this
                    // request.
                    prc.Actualizar(modelo, ViewBag.EsEntidadSolicitante == true);
                }

                // Builds the success message for mode "U".
                MostrarMensajes(Mensajes.AgregarExitoso(ViewBag.Modo));
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Solicitud", modelo);
        }

        #endregion

        #region Procesos personalizados

        /// <summary>
        /// Carga las listas necesarias para el formulario.
        /// </summary>
        private void CargarListas(string SolicitudTipo)
        {
            using (var obj = new EvbeLio.PP.BD.PortabilidadBD(Motor))
            {
                // Each list gets a "Seleccione..." entry at index 0 with value "0" (0 for
                // motives), so an empty choice can be told apart from real codes.
                var listaConexiones = obj.FiltroConexionEntidad();
                listaConexiones.Insert(0, new ConexionEntidad_TH { CodConexion = "0", ConexionEntidad = "Seleccione..." });
                ViewBag.ListaConexion = listaConexiones;

                var motivos = obj.FiltroMotivo();
                motivos.Insert(0, new PortabilidadMotivo_TPP { CodPortabilidadMotivo = 0, PortabilidadMotivo = "Seleccione..." });
                ViewBag.ListaMotivo = motivos;

                var tablas = obj.FiltroTabla();
                tablas.Insert(0, new PortabilidadTabla_TPP { Tabla = "0", Descripcion = "Seleccione..." });
                ViewBag.ListaTabla = tablas;

                // The fixed state codes P, R, T, C, A, Z and E are the same ones that Editar and
                // Cancelar check and set.
                List<System.Web.Mvc.SelectListItem> items = new List<System.Web.Mvc.SelectListItem>();
                items.Add(new System.Web.Mvc.SelectListItem { Text = "Seleccione...", Value = "0" });
                items.Add(new System.Web.Mvc.SelectListItem { Text = "En proceso", Value = "P" });
                items.Add(new System.Web.Mvc.SelectListItem { Text = "Registrada", Value = "R" });
                items.Add(new System.Web.Mvc.SelectListItem { Text = "Enviada", Value = "T" });
                items.Add(new System.Web.Mvc.SelectListItem { Text = "Cancelada", Value = "C" });
                items.Add(new System.Web.Mvc.SelectListItem { Text = "Aprobada", Value = "A" });
                items.Add(new System.Web.Mvc.SelectListItem { Text = "Rechazada", Value = "Z" });
                items.Add(new System.Web.Mvc.SelectListItem { Text = "Error", Value = "E" });
                ViewBag.ListaEstado = items;
            }
        }

        /// <summary>
        /// Cancela la solicitud seleccionada en el grid.
        /// </summary>
        /// <param name="id">El identificador de la solicitud.</param>
        /// <returns>El objeto json con el resultado.</returns>
        [HttpPost]
        public JsonResult Cancelar(long id)
        {
            try
            {
                using (var prc = new PortabilidadPrc(Motor))
                {
                    // Cancelling sets state "C" and always saves with false as the requester flag,
                    // whichever entity makes the call.
                    var modelo = prc.Seleccionar(id);
                    modelo.Estado = "C";
                    prc.Actualizar(modelo, false);
                }

                // The client reads Ejecuto: 1 on success, 0 on failure.
                return Json(new { Ejecuto = 1 });
            }
            catch (Exception ex)
            {
                // On failure the error goes through MostrarMensajes, and the JSON only carries
                // Ejecuto 0.
                MostrarMensajes(ex);
            }

            return Json(new { Ejecuto = 0 });
        }

        /// <summary>
        /// Muestra la vista importar.
        /// </summary>
        /// <param name="id">El identificador de la solicitud.</param>
        /// <returns>La vista importar.</returns>
        public ActionResult Importar(long id)
        {
            // Replaces the default button setup for the import view.
            ConfigurarBotones(true, true, false, false, true);
            PortabilidadSolicitud_TPP modelo = null;

            try
            {
                CargarListas(null);

                using (var prc = new PortabilidadPrc(Motor))
                {
                    // Loads the request and ticks its tables the same way Editar does, but changes
                    // no buttons by state and shows the "Importar" view.
                    modelo = prc.Seleccionar(id);
                    // Se cargan todas las tablas
                    modelo.Tablas = prc.FiltroTabla();
                    var tablas = prc.FiltroSolicitudTabla(modelo.CodPortabilidadSolicitud);
                    ViewBag.EsEntidadSolicitante = modelo.CodConexionSolicita.Equals(Motor.Certificado.Entidad);
                    ViewBag.EsEntidadDestino = modelo.CodConexionDestino.Equals(Motor.Certificado.Entidad);
                    ViewBag.Estado = modelo.Estado;

                    // Se recorren lás tablas para marcar las que están registradas en la solicitud.
                    foreach (var item in modelo.Tablas)
                    {
                        if (!item.EsSeleccionada)
                            if (item.EsObligatoria.Equals("N"))
                                item.EsSeleccionada = tablas.Any(x => x.Tabla.Equals(item.Tabla));
                    }
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Obtiene la información a portar.
        /// </summary>
        /// <param name="CodPortabilidadSolicitud">El identificador de la solicitud a portar.</param>
        /// <returns>Un objeto json con el resultado de la operación</returns>
        [HttpPost]
        public JsonResult ObtenerInformacion(long CodPortabilidadSolicitud)
        {
            int resultado = 0;
            string mensaje = string.Empty;

            try
            {
                using (var obj = new PortabilidadPrc(Motor))
                {
                    // The key comes from the application settings and is passed to the call that
                    // fetches data from the origin entity.
                    string ClaveHumanoWS = ConfigurationManager.AppSettings["ClaveHumanoWS"];

                    var model = obj.ObtenerInfoDeEntidadOrigen(CodPortabilidadSolicitud, ClaveHumanoWS);
                    if (model == null)
                        mensaje = "No fue posible obtener la información a portar.";
                    else
                    {
                        resultado = 1;
                        // Kept in the session because ValidarInformacion and EstadoProceso read it
                        // from there in later requests.
                        Session["PPPortabilidadInfo"] = model;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message built by UtilHGPrc.EventoCatch is returned to the client with
                // Ejecuto still 0.
                mensaje = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "HumanoWS");
            }

            return Json(new { Ejecuto = resultado, Mensaje = mensaje });
        }

        /// <summary>
        /// Valida la información recibida de la entidad origen.
        /// </summary>
        /// <param name="CodPortabilidadSolicitud">El identificador de la solicitud a portar.</param>
        /// <returns>Un objeto json con el resultado de la operación</returns>
        [HttpPost]
        public JsonResult ValidarInformacion(long CodPortabilidadSolicitud)
        {
            int resultado = 0;
            string mensaje = string.Empty; ;

            // Progress starts at 5% in the session before any validation work begins.
            Session["PPPortabilidadProgreso"] = new { Porcentaje = 5, Resultado = "Iniciando validación." };

            // If ObtenerInformacion has not stored data in this session, the response is Ejecuto 0
            // with an empty message.
            var model = Session["PPPortabilidadInfo"] as EvbeLio.PP.Modelo.PortabilidadE;
            if (model != null)
            {
                using (var obj = new PortabilidadPrc(Motor))
                {
                    // The application root from Url.Content("~") is passed along; a result of 0
                    // means inconsistencies were found. There is no try/catch here, so exceptions
                    // from processing reach the caller.
                    resultado = obj.ProcesarSolicitud(model, Url.Content("~"));

                    // Only a result of 0 produces this message; any other result is sent back with
                    // an empty message.
                    if (resultado == 0) mensaje = "Se encontraron inconsistencias en la información. Se deben solucionar a continuación:";
                }
            }

            return Json(new { Ejecuto = resultado, Mensaje = mensaje });
        }
        
        /// <summary>
        /// Actualiza la información de los estados de las tablas a portar.
        /// </summary>
        /// <returns>Una vista parcial con los estados como listas para mostrar.</returns>
        [HttpPost]
        public PartialViewResult EstadoProceso(long CodPortabilidadSolicitud)
        {
            using (var obj = new PortabilidadPrc(Motor))
            {
                // Reads the same session object that ObtenerInformacion stored, and passes it on
                // as it is.
                var solicitud = Session["PPPortabilidadInfo"] as EvbeLio.PP.Modelo.PortabilidadE;
                // Processes the request again on each call; the returned value is not used here.
                obj.ProcesarSolicitud(solicitud, Url.Content("~"));

                // The partial view gets three lists: all tables, the tables saved for this
                // request, and the execution rows from Filtro for this id.
                ViewBag.Tablas = obj.FiltroTabla();
                ViewBag.SolicitudTablas = obj.FiltroSolicitudTabla(CodPortabilidadSolicitud);
                ViewBag.EjecucionTablas = obj.Filtro(CodPortabilidadSolicitud);
            }

            // Renders the partial view named after this action, using the ViewBag lists set above.
            return PartialView();
        }

        #endregion
    }
}
