/*
 * Serves the screens that list, create, edit and delete normative schedule records, plus a lookup
 * widget and a check run before saving. Each action opens a HorarioNormativoPrc over the base
 * controller's Motor inside a using block. Actions that draw the create or edit form also open a
 * JornadaLaboralPrc to get the cargo type list. Create and edit share the "Crear" view, and both
 * fill the ViewBag dropdown lists it reads. Errors are gathered in Mensajes and shown through
 * MostrarMensajes. A successful save redirects to Filtro and passes along the IDMM value kept in
 * TempData. The JSON replies use Estado "1" for success and "0" for failure or a warning.
 */
#region

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

#endregion
namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Inherits Motor, Mensajes, MostrarMensajes and ConfigurarBotones from HGBaseController, and
    /// every action here depends on them.
    /// </summary>
    public class HorarioNormativoController : HGBaseController
    {
        /// <summary>
        ///     Ejecuta antes de iniciar la acción
        /// </summary>
        /// <param name="filterContext">Contiene la información del controlador actual</param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base setup runs first, so Motor and the shared state are ready before the
            // buttons are set. The edit flag starts off and is turned on only after Editar has
            // loaded a record.
            base.OnActionExecuting(filterContext);
                                          //Consultar, consultarTodo editar eliminar nuevo
            ConfigurarBotones(true, true, false, true, true);
        }

        /// <summary>
        ///     Opción de filtro del encabezado del Horario Normativo
        /// </summary>
        /// <returns>Parámetros para filtrar</returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // The filter starts empty. If a lookup fails, the lists already loaded stay in
            // ViewBag, the later ones stay unset, and the view still renders.
            HorarioNormativoFiltro Modelo = new HorarioNormativoFiltro();

            try
            {
                // Combos
                using (HorarioNormativoPrc ConsultaBD = new HorarioNormativoPrc(Motor))
                {
                    ViewBag.ListaTipoJornada = ConsultaBD.ListaTipoJornada();
                    ViewBag.ListaEstado = ConsultaBD.ListaEstado();
                }
                // The cargo type list comes from JornadaLaboralPrc, not from the schedule process
                // class, so it needs its own disposable instance.
                using (JornadaLaboralPrc ConsultaBD = new JornadaLaboralPrc(Motor))
                {
                    ViewBag.ListaCargoTipo = ConsultaBD.ListaCargoTipo();
                }
            }
            catch (Exception e)
            {
                // The error is shown but the user stays on the filter page, not on an error page.
                MostrarMensajes(e);
            }
            return View(Modelo);
        }

        /// <summary>
        ///     Opción de filtro del encabezado del Horario Normativo
        /// </summary>
        /// <returns>Parámetros para filtrar</returns>
        /// <param name="Modelo">Horarios que cumplen con el filtro</param>
        [HttpPost]
        public ActionResult Filtro(HorarioNormativoFiltro Modelo)
        {
            // Stays null if Filtrar throws. In that case the assignment to ViewBag.Filtro below
            // never runs.
            List<HorarioNormativo_MPP> lista = null;

            try
            {
                using (HorarioNormativoPrc ConsultaBD = new HorarioNormativoPrc(Motor))
                {
                    // Consultar la información de los Horarios según los filtros
                    lista = ConsultaBD.Filtrar(Modelo);

                    // Combos
                    ViewBag.ListaTipoJornada = ConsultaBD.ListaTipoJornada();
                    ViewBag.ListaEstado = ConsultaBD.ListaEstado();
                }
                using (JornadaLaboralPrc ConsultaBD = new JornadaLaboralPrc(Motor))
                {
                    ViewBag.ListaCargoTipo = ConsultaBD.ListaCargoTipo();
                }
                // The results go to the view through ViewBag.Filtro. The posted filter is returned
                // as the model, so the fields the user typed stay filled in.
                ViewBag.Filtro = lista;
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View(Modelo);
        }

        /// <summary>
        ///     Muestra el formulario de Horario Normativo para ingresarlo
        /// </summary>
        /// <returns>Objeto de Horario Normativo</returns>
        [HttpGet]
        public ActionResult Crear()
        {
            HorarioNormativo_MPP Modelo = new HorarioNormativo_MPP();
            try
            {
                using (HorarioNormativoPrc ConsultaBD = new HorarioNormativoPrc(Motor))
                {
                    // Combos
                    ViewBag.HoraIni = ConsultaBD.CargarTiempo(24);
                    // CargarTiempo is called with 24 for the hour dropdowns and with 60 for the
                    // minute dropdowns of the start and end times.
                    ViewBag.HoraFin = ConsultaBD.CargarTiempo(24);
                    ViewBag.MinIni = ConsultaBD.CargarTiempo(60);
                    ViewBag.MinFin = ConsultaBD.CargarTiempo(60);
                    ViewBag.ListaTipoJornada = ConsultaBD.ListaTipoJornada();
                    ViewBag.ListaEstado = ConsultaBD.ListaEstado();
                }
                using (JornadaLaboralPrc ConsultaBD = new JornadaLaboralPrc(Motor))
                {
                    ViewBag.ListaCargoTipo = ConsultaBD.ListaCargoTipo();
                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            // A blank model gives the create form empty fields.
            return View(Modelo);
        }

        /// <summary>
        ///     Ingreso de Horario Normativo
        /// </summary>
        /// <param name="Modelo">Objeto de Horario Normativo</param>
        /// <returns>Confirmación de ingreso</returns>
        [HttpPost]
        public ActionResult Crear(HorarioNormativo_MPP Modelo)
        {
            try
            {
                // The dropdown lists are loaded before the insert. If Insertar throws, the form
                // returned at the end still has its lists to redraw.
                using (HorarioNormativoPrc ConsultaBD = new HorarioNormativoPrc(Motor))
                {
                    // Combos
                    ViewBag.HoraIni = ConsultaBD.CargarTiempo(24);
                    ViewBag.HoraFin = ConsultaBD.CargarTiempo(24);
                    ViewBag.MinIni = ConsultaBD.CargarTiempo(60);
                    ViewBag.MinFin = ConsultaBD.CargarTiempo(60);
                    ViewBag.ListaTipoJornada = ConsultaBD.ListaTipoJornada();
                    using (JornadaLaboralPrc ConsultaBD2 = new JornadaLaboralPrc(Motor))
                    {
                        ViewBag.ListaCargoTipo = ConsultaBD2.ListaCargoTipo();
                    }
                    // Every new record is saved with ESTADO "A", whatever the form sent for that
                    // field.
                    Modelo.ESTADO = "A";
                    // Insertar el  horario normativo
                    ConsultaBD.Insertar(Modelo);
                    // The "I" code picks the base class's standard success message for an insert.
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    // The redirect returns inside the using block, so ConsultaBD is still
                    // disposed. IDMM is carried from TempData to the filter page.
                    return RedirectToAction("Filtro", new {IDMM = TempData["IDMM"]});
                }
            }
            catch (ApplicationException e)
            {
                // An ApplicationException is treated as a business rule and its message is shown
                // as it is. Any other exception gets the "could not insert" prefix.
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Restriccion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                Mensajes.Agregar("No fue posible ingresar el registro: " + e.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }

            // Reached only on failure. It returns the posted model so the user keeps what they
            // typed.
            return View(Modelo);
        }

        /// <summary>
        ///     Muestra el formulario de Horario Normativo para editarlo
        /// </summary>
        /// <param name="id">Código del Horario</param>
        /// <returns>Objeto de Horario</returns>
        [HttpGet]
        public ActionResult Editar(decimal id = 0)
        {
            // The id defaults to 0 when the route gives none, and that value is passed to
            // Seleccionar.
            HorarioNormativo_MPP Modelo = new HorarioNormativo_MPP();
            Modelo.CODHORARIONORMATIVO = id;

            try
            {
                using (HorarioNormativoPrc ConsultaBD = new HorarioNormativoPrc(Motor))
                {
                    // Combos
                    ViewBag.HoraIni = ConsultaBD.CargarTiempo(24);
                    ViewBag.HoraFin = ConsultaBD.CargarTiempo(24);
                    ViewBag.MinIni = ConsultaBD.CargarTiempo(60);
                    ViewBag.MinFin = ConsultaBD.CargarTiempo(60);
                    ViewBag.ListaTipoJornada = ConsultaBD.ListaTipoJornada();
                    using (JornadaLaboralPrc ConsultaBD2 = new JornadaLaboralPrc(Motor))
                    {
                        ViewBag.ListaCargoTipo = ConsultaBD2.ListaCargoTipo();
                    }
                    // Traer los datos del Horario a Editar
                    var datos = ConsultaBD.Seleccionar(new HorarioNormativoFiltro
                    {
                        CODHORARIONORMATIVO = id,
                    });
                    // A missing record becomes an ApplicationException, which the restriction
                    // handler below turns into a message and a redirect to Filtro.
                    if (datos == null)
                        throw new ApplicationException("Horario no encontrado.");

                    // Fields are copied one by one from the loaded record. A null in any column
                    // read with .Value throws InvalidOperationException, which the general handler
                    // turns into a redirect.
                    Modelo.CODHORARIONORMATIVO = (decimal)datos.CODHORARIONORMATIVO;
                    Modelo.HORARIONORMATIVO = datos.HORARIONORMATIVO;
                    Modelo.CODTIPOJORNADA = datos.CODTIPOJORNADA.Value;
                    Modelo.FECHAINI = datos.FECHAINI.Value;
                    // FECHAFIN is the only date copied as nullable, so a record with no end date
                    // loads without error.
                    Modelo.FECHAFIN = (DateTime?)datos.FECHAFIN;
                    Modelo.HORAINI = datos.HORAINI.Value;
                    Modelo.HORAFIN = datos.HORAFIN.Value;
                    Modelo.MININI = datos.MININI.Value;
                    Modelo.MINFIN = datos.MINFIN.Value;
                    Modelo.ESTADO = datos.ESTADO;
                    Modelo.CODCARGOTIPO = datos.CODCARGOTIPO;
                    
                    // All five buttons are enabled, which turns on the edit flag that
                    // OnActionExecuting left off.
                    ConfigurarBotones(true, true, true, true, true); 
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Restriccion);
                MostrarMensajes(Mensajes);
                // On any load failure the user goes back to the filter page, not to an empty edit
                // form.
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            catch (Exception e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }

            // Reuses the create view with the loaded record, so both screens share one form.
            return View("Crear", Modelo);
        }

        /// <summary>
        ///     Actualizar Horario Normativo
        /// </summary>
        /// <param name="Modelo">Objeto de Horario Normativo</param>
        /// <returns>Confirmación de ingreso</returns>
        [HttpPost]
        public ActionResult Editar(HorarioNormativo_MPP Modelo)
        {
            try
            {
                // This post path loads no dropdown lists. Only Actualizar runs inside the using
                // block.
                using (HorarioNormativoPrc ConsultaBD = new HorarioNormativoPrc(Motor))
                {
                    // Actualizar el horario normativo
                    ConsultaBD.Actualizar(Modelo);
                }

                // On success the message is added directly as Exito, not through AgregarExitoso.
                Mensajes.Agregar(
                    "El registro se actualizó correctamente.",
                    null, ExcepcionTipo.Exito);
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            catch (ApplicationException e)
            {
                // Business rule failures from Actualizar are shown as restrictions, and the form
                // is shown again.
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Restriccion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            // Shows the shared form again with the posted values when the update fails.
            return View("Crear", Modelo);
        }
        
        /// <summary>
        ///     Eliminar  Horario Normativo
        /// </summary>
        /// <param name="id">Horario Normativo  a eliminar</param>
        /// <returns>Confirmación de ingreso</returns>
        [HttpPost]
        public ActionResult Eliminar(decimal id)
        {
            // Confirmado is true when the HGA query value equals "C", ignoring case. It decides
            // the reply type: confirmed calls get redirects, and the rest get JSON.
            bool Confirmado = string.Compare(Request.QueryString["HGA"], "C", true) == 0;
            try
            {
                HorarioNormativoFiltro Filtro = new HorarioNormativoFiltro();
                Filtro.CODHORARIONORMATIVO = id;
                using (HorarioNormativoPrc ConsultaBD = new HorarioNormativoPrc(Motor))
                {
                    //Eliminar registro
                    if (ConsultaBD.Eliminar(Filtro))
                    {
                        if (Confirmado)
                        {
                            Mensajes.AgregarExitoso("D");
                            MostrarMensajes(Mensajes);
                            // Builds the target from the current URL by replacing the action name
                            // with "Crear" and removing "&HGA=C". For example,
                            // .../HorarioNormativo/Eliminar/5?IDMM=3&HGA=C becomes
                            // .../HorarioNormativo/Crear/5?IDMM=3. String.Replace changes every
                            // place the action name appears in the URL.
                            return
                                Redirect(
                                    Request.Url.AbsoluteUri.Replace(
                                        Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace(
                                        "&HGA=C", ""));
                        }
                        RedirectToAction("Crear", new {IDMM = Request.Params["IDMM"], Opcion = "I"});
                        // The result of the RedirectToAction call above is not returned. The
                        // caller gets only this JSON, where Estado "1" means the delete succeeded.
                        return Json(new {Estado = "1"});
                    }
                    // Eliminar returned false. Confirmed callers go back to the edit page of the
                    // same id, and the "&HGA=C" marker is removed the same way as above.
                    if (Confirmado)
                    {
                        Mensajes.Agregar("No fue posible eliminar el registro.",
                                         null, ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);
                        return
                            Redirect(
                                Request.Url.AbsoluteUri.Replace(
                                    Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C",
                                                                                                                ""));
                    }
                    RedirectToAction("Crear", new {IDMM = Request.Params["IDMM"], Opcion = "I"});
                    // The unconfirmed failure reply carries Estado "0" and a fixed message.
                    return Json(new
                    {
                        Estado = "0",
                        mensaje = "No fue posible eliminar el registro.",
                    });
                }
            }
            catch (ApplicationException e)
            {
                // In the exception handlers the confirmed redirect to Editar replaces only the
                // action name and leaves the rest of the query string as it is.
                if (Confirmado)
                {
                    // EventoCatch receives the Motor, the exception, module "PP" and the source
                    // action, and returns the text to show. Here it is called once for the message
                    // list and once more for the JSON reply.
                    Mensajes.Agregar(
                        UtilHGPrc.EventoCatch(Motor, e, "PP","HorarioNormativo/Eliminar"),
                        null,
                        ExcepcionTipo.Restriccion);
                    MostrarMensajes(Mensajes);
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                Mensajes.Agregar(
                    UtilHGPrc.EventoCatch(Motor, e, "PP","HorarioNormativo/Eliminar"),
                    null,
                    ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                return Json(new
                {
                    Estado = "0",
                    mensaje = UtilHGPrc.EventoCatch(Motor, e, "PP", "HorarioNormativo/Eliminar"),
                });
            }
            catch (Exception e)
            {
                // Other exceptions follow the same two paths as above, but the confirmed branch
                // records them as Error, not Restriccion.
                if (Confirmado)
                {
                    Mensajes.Agregar(
                        UtilHGPrc.EventoCatch(Motor, e, "PP","HorarioNormativo/Eliminar"),
                        null,
                        ExcepcionTipo.Error);
                    MostrarMensajes(Mensajes);
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                Mensajes.Agregar(
                        UtilHGPrc.EventoCatch(Motor, e, "PP", "HorarioNormativo/Eliminar"),
                    null,
                    ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                return Json(new
                {
                    Estado = "0",
                    mensaje = UtilHGPrc.EventoCatch(Motor, e, "PP", "HorarioNormativo/Eliminar"),
                });
            }
        }
        #region Aco. Horario Normativo

        /// <summary>
        ///  Buscar  Horario Normativo
        /// </summary>
        /// <param name="CampoCodigo">Nombre del campo código</param>
        /// <param name="CampoDescripcion">Nombre del campo Descripcion </param>
        /// <param name="Codigo">Valor del campo código</param>
        /// <param name="Descripcion">Valor del campo Descripcion</param>
        /// <param name="CampoEtiqueta">Texto de la etiqueta</param>
        /// <param name="EsRequerido">Indica si el campo es requerido</param>
        /// <param name="CampoDescripcionHabilitado">Indica si el campo de descripción debe estar habilitado</param>
        /// <returns></returns>
        public PartialViewResult BuscarHorarioNormativo(string CampoCodigo = "CODHORARIONORMATIVO",
                                                      string CampoDescripcion = "HORARIONORMATIVO", string Codigo = "",
                                                      string Descripcion = "", string CampoEtiqueta = "Código Horario Normativo",
                                                      bool EsRequerido = false, bool CampoDescripcionHabilitado = false,
                                                      string Clase = "", bool disabled = false)
        {
            // The lookup script is built for the given code and description field names, so one
            // page can hold several lookups with different field names.
            ViewBag.JsBuscar = BuscarPPJs.BuscarHorarioNormativo("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Codigo;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Points the partial at the description lookup action below, which fills in the
            // description from a typed code.
            ViewBag.NombreAccion = Url.Action("BuscarHorarioNormativoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            ViewBag.disabled = disabled;

            // With no code given, the TempData description entry for this field is cleared. The
            // key is "Descripcion" followed by the description field name, for example
            // "DescripcionHORARIONORMATIVO".
            if (string.IsNullOrWhiteSpace(Codigo))
            {
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            }

            // Renders the shared "Buscar" partial with the values set in ViewBag.
            return PartialView("Buscar");
        }

        /// <summary>
        /// Buscar la descripción del horario normativo.
        /// </summary>
        /// <param name="Codigo">Código del horario normativo</param> 
        /// <returns></returns>
        [HttpPost]
        public ContentResult BuscarHorarioNormativoDescripcion(string Codigo)
        {
            // A blank or whitespace code returns empty content without calling
            // ValidaHorarioNormativo, though the database helper is still created and disposed.
            string Resultado = string.Empty;

            using (ClasesGeneralesHGBD ConsultaBD = new ClasesGeneralesHGBD(Motor))
            {
                // The code is passed through as a string. The reply body is whatever text
                // ValidaHorarioNormativo returns.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Resultado = ConsultaBD.ValidaHorarioNormativo(Codigo);
            }

            return Content(Resultado);
        }
        #endregion horario normativo
        /// <summary>
        /// Valida si el horario va a cerrar un horario vigente
        /// </summary>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult ValidarVigencia(HorarioNormativo_MPP Modelo)
        {
            try
            {
                using (HorarioNormativoPrc ConsultaBD = new HorarioNormativoPrc(Motor))
                {
                    // A non-null result means ValidarVigencia found an existing record that
                    // matches the posted one.
                    HorarioNormativo_MPP horario = ConsultaBD.ValidarVigencia(Modelo);
                    // The warning gives the day before the new FECHAINI as the closing date. A new
                    // start on the 10th gives the 9th, written with ToShortDateString in the
                    // current culture. Estado "0" with this text lets the page ask the user to
                    // confirm before saving.
                    if (horario != null)
                        return Json(new
                        {
                            Estado = "0",
                            mensaje = "Existe un registro activo para este horario, se cerrará el periodo a " + 
                                Modelo.FECHAINI.AddDays(-1).ToShortDateString() + " para el nuevo ingreso ¿Está seguro?",
                        });
                    }
            }
            catch (ApplicationException e)
            {
                    // Errors are both queued in Mensajes and returned in the JSON, so the page can
                    // read Estado and the message directly.
                    Mensajes.Agregar(
                        UtilHGPrc.EventoCatch(Motor, e, "PP","HorarioNormativo/ValidarVigencia"),
                        null,
                        ExcepcionTipo.Error);
                    MostrarMensajes(Mensajes);
                
                // This JSON message is built with the source "HorarioNormativo/Eliminar", while
                // the Mensajes entry above uses "HorarioNormativo/ValidarVigencia".
                return Json(new
                {
                    Estado = "0",
                    mensaje = UtilHGPrc.EventoCatch(Motor, e, "PP", "HorarioNormativo/Eliminar"),
                });
            }
            catch (Exception e)
            {
                Mensajes.Agregar(
                        UtilHGPrc.EventoCatch(Motor, e, "PP", "HorarioNormativo/ValidarVigencia"),
                    null,
                    ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                return Json(new
                {
                    Estado = "0",
                    mensaje = UtilHGPrc.EventoCatch(Motor, e, "PP", "HorarioNormativo/ValidarVigencia"),
                });
            }
            // Reached only when no existing record was found, so the caller can save without
            // asking for confirmation.
            return Json(new
            {
                Estado = "1",
                mensaje = "OK."
            });
        }
    }
}
