/*
 * Serves the escalation screens and their AJAX calls: a filter and list screen, an edit screen, a
 * partial view for requesting a new escalation, JSON endpoints that feed dependent dropdowns and
 * configuration flags, and upload, download and delete of escalation documents. Each action
 * creates its own EscalamientoPrc or EscalamientoDocumentoPrc over this.Motor inside a using
 * block, so no process object lives beyond one request. Views get their dropdowns through ViewBag
 * entries that the Cargar helpers set before the view is returned. Document content goes through
 * EscalamientoDocumentoNas and document records through EscalamientoDocumentoPrc, and the two are
 * written and removed in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.EO.Web.Controllers;
using System.IO;
using EVROLIN.HG.Proceso.Archivos;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using NuevoEscalamientoViewModel = FendaNo.Modelo.PE.NuevoEscalamientoViewModel;
using EditarEscalamientoViewModel = FendaNo.Modelo.PE.EditarEscalamientoViewModel;
using FiltroEscalamientoViewModel = FendaNo.Modelo.PE.FiltroEscalamientoViewModel;
using EscalamientonDocumento = FendaNo.Modelo.PE.EscalamientonDocumento;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;
using EnumHGEscalamientoCarpeta = FendaNo.Modelo.PE.EnumHGEscalamientoCarpeta;

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Members used here but not declared in this class, such as Motor, Mensajes, MostrarMensajes
    /// and ConfigurarBotones, are reached through this controller's inheritance, so their behaviour
    /// is not visible in this code.
    /// </summary>
    public class EscalamientoController : HGBaseController
    {
        #region Metodos Privados

        /// <summary>
        /// Carga todas las listas comunes en la pantalla
        /// </summary>
        protected void CargarListas()
        {
            // Each helper writes its own ViewBag key, so their order does not matter.
            // ListaEstadoEsc and ListaTipoEscalamiento are set only when their query returns rows,
            // so a view may find those keys null.
            this.CargarListaAreas();
            this.CargarListaEstados();
            this.CargarListaTipoConsulta();
            this.CargarListaTipoEscalamiento();
        }

        protected void CargarListaAreas()
        {
            // The ClasesGeneralesPrc instance is disposed as soon as the list has been read,
            // before the view renders.
            using (ClasesGeneralesPrc mi = new ClasesGeneralesPrc(this.Motor))
            {
                // The returned DataSource must have Codigo and Descripcion columns, because the
                // DataTable overload of DataSourceASelectList reads them by name.
                LsSel ls = mi.CargarListaAreas(true, false, false);
                // This overload adds no placeholder item, so the area list starts directly with
                // the first area.
                ViewBag.ListaAreas = this.DataSourceASelectList(ls.DataSource);
            }
        }

        protected void CargarListaEstados()
        {
            // The process object is used for this single query and disposed right after the
            // ViewBag entry is set.
            using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
            {
                List<EstadoEscalamiento_MTH> estados = ecalamientoPrc.CargarListaEstados();
                // With a null or empty result the ViewBag key is never assigned, rather than being
                // set to an empty list.
                if (estados != null && estados.Any())
                {
                    // The "#0" format writes the decimal code with no decimal places, so code 3
                    // becomes the value "3". ToDictionary throws if two rows share the same
                    // formatted code.
                    Dictionary<string, string> estadosDictionary = estados.ToDictionary(x => x.CODESTADOESC.ToString("#0"), x => x.ESTADOESCALAMIENTO);
                    ViewBag.ListaEstadoEsc = this.DataSourceASelectList(estadosDictionary, "(Todos)");
                }
            }
        }

        protected void CargarListaTipoConsulta()
        {
            // This list is fixed in code and touches no database. "G" is marked Selected, so the
            // filter opens on the Gestionar option.
            List<SelectListItem> tipoConsulta = new List<SelectListItem>
            {
                new SelectListItem() { Value = "T", Text = "Todos"},
                new SelectListItem() { Value = "G", Text = "Gestionar", Selected = true },
                new SelectListItem() { Value = "C", Text = "Consultar" },
            };
            ViewBag.ListaTipoConsulta = tipoConsulta;
        }

        /// <summary>
        /// Fills ViewBag.ListaAreaEscalar with the areas an escalation can be sent to from the
        /// given request area. CargarSolicitudEscalamiento relies on it to build its partial view.
        /// </summary>
        public void CargarListaAreasAEscalar(decimal codAreaSolicitud)
        {
            using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
            {
                // The result depends on codAreaSolicitud, so each request area can offer a
                // different set of target areas.
                List<AreaEscalamiento_MTH> areas = ecalamientoPrc.CargarListaAreasAEscalar(codAreaSolicitud);
                if (areas != null && areas.Any())
                {
                    // Keys use the same "#0" format as the other lists, so the posted value is the
                    // integer text of CODAREAESC.
                    Dictionary<string, string> areasDictionary = areas.ToDictionary(x => x.CODAREAESC.ToString("#0"), x => x.AREA);
                    ViewBag.ListaAreaEscalar = this.DataSourceASelectList(areasDictionary, "(Seleccionar)");
                }
            }
        }

        /// <summary>
        /// Called both from CargarListas for the filter screen and from
        /// CargarSolicitudEscalamiento, so both screens read the same ViewBag.ListaTipoEscalamiento
        /// key.
        /// </summary>
        public void CargarListaTipoEscalamiento()
        {
            using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
            {
                List<TipoEscalamiento_MTH> tiposEscalamiento = ecalamientoPrc.CargarListaTipoEscalamiento();
                if (tiposEscalamiento != null && tiposEscalamiento.Any())
                {
                    // A duplicate CODTIPOESC would make ToDictionary throw an ArgumentException,
                    // and the exception is not caught inside this helper.
                    Dictionary<string, string> tiposEscalamientoDictionary = tiposEscalamiento.ToDictionary(x => x.CODTIPOESC.ToString("#0"), x => x.TIPOESCALAMIENTO);
                    // "(Seleccionar)" becomes the first item with an empty value, so a form can
                    // treat an empty post as "nothing chosen".
                    ViewBag.ListaTipoEscalamiento = this.DataSourceASelectList(tiposEscalamientoDictionary, "(Seleccionar)");
                }
            }
        }

        #region Listas Desplegables

        /// <summary>
		/// Hace la conversión de un data source a una lista de items
		/// </summary>
		/// <param name="dataSource"></param>
		/// <returns></returns>
		protected List<SelectListItem> DataSourceASelectList( System.Data.DataTable dataSource )
		{
			// A null table or a table with no rows yields an empty list rather than null, so
			// callers can always enumerate the result.
			List<SelectListItem> lista = new List<SelectListItem>();
			if ( dataSource != null && dataSource.Rows.Count > 0 )
			{
				for ( int i = 0; i < dataSource.Rows.Count; i++ )
				{
					SelectListItem nuevoItem = new SelectListItem();
					// ToString on a DBNull cell gives an empty string, so a null Codigo or
					// Descripcion becomes an empty value or label instead of throwing.
					nuevoItem.Value = dataSource.Rows[ i ][ "Codigo" ].ToString();
					nuevoItem.Text = dataSource.Rows[ i ][ "Descripcion" ].ToString();
					lista.Add( nuevoItem );
				}
			}
			return lista;
		}

        /// <summary>
		/// Hace la conversión de un diccionario a una lista de items
		/// </summary>
		/// <param name="diccionario"></param>
        /// <param name="valorInicial">Valor que se añade de primero (Seleccionar - Todos)</param>
		/// <returns></returns>
		protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
		{
			// Item order is the placeholder first, if there is one, then the dictionary entries in
			// enumeration order.
			List<SelectListItem> lista = new List<SelectListItem>();
			// The default valorInicial of "" adds no placeholder. Whitespace-only text is also
			// treated as "no placeholder".
			if (!string.IsNullOrWhiteSpace(valorInicial))
				lista.Add(new SelectListItem() { Value = "", Text = valorInicial });
			// Iterating a null dictionary would throw. Every caller in this class only passes a
			// dictionary built after a null-and-empty check.
			foreach (KeyValuePair<string, string> fila in diccionario)
			{
				lista.Add(new SelectListItem() { Value = fila.Key, Text = fila.Value });
			}
			return lista;
		}

        #endregion

        #endregion

        #region Metodos Httpget

        /// <summary>
		/// Método que se ejecuta al momento de utiizar el método GET para volver a la vista del listado
		/// </summary>
		/// <returns>La vista para consultar</returns>
		[HttpGet]
        public ActionResult Filtro()
        {
            // Only the dropdowns are prepared, and the view gets no model, so the first screen
            // shows an empty filter.
            this.CargarListas();
            return View();
        }

		/// <summary>
		/// Muestra la pantalla para la edición de la entidad seleccionada.
		/// Llama al formulario de consulta pasándole el mismo modelo y el atributo de acción cambia a Edición
		/// </summary>
		/// <param name="codEscalamiento" >Parámetro para identificar la entidad por el atributo llave</param>
		/// <returns>La vista del modelo seleccionado</returns>
		[HttpGet]
        public ActionResult Editar(decimal codEscalamiento, string entidad)
        {
            // Starts with an empty model so the variable is assigned, then replaces it with the
            // one from CargarEditar.
            EditarEscalamientoViewModel modelo = new EditarEscalamientoViewModel();
            try
            {
                using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    modelo = ecalamientoPrc.CargarEditar(codEscalamiento, entidad);
                }
            }
            catch (ApplicationException ex)
            {
                // A business error is shown as an informational message instead of an error before
                // going back to the filter screen.
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion, null);
                this.MostrarMensajes(this.Mensajes);
                return RedirectToAction("Filtro");
            }
            catch (Exception ex)
            {
                // Any other exception is handed whole to MostrarMensajes, and the user is also
                // sent back to the filter screen.
                this.MostrarMensajes(ex);
                return RedirectToAction("Filtro");
            }

            return View(modelo);        
        }

        

        #endregion        

        #region Metodos HttpPost

        /// <summary>
        /// Handles the filter form. The lists are loaded again because a returned view needs its
        /// ViewBag dropdowns on every request.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(FiltroEscalamientoViewModel filtro)
        {
            
            try
            {
                using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    //Carga las listas de la pantalla
                    CargarListas();

                    // CargarFiltro takes the posted criteria and returns the model that the view
                    // renders, including the results.
                    FiltroEscalamientoViewModel filtroViewModel = ecalamientoPrc.CargarFiltro(filtro);

                    return View(filtroViewModel);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion, null);
                this.MostrarMensajes(this.Mensajes);
                // The redirect goes to the GET Filtro action, so the user sees a fresh filter
                // screen and the posted criteria are lost.
                return RedirectToAction("Filtro");
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
                return RedirectToAction("Filtro");
            }            
        }

        /// <summary>
        /// Método que carga el partialview de solicitud de escalamiento
        /// </summary>
        /// <param name="codTipoOrigenEscalamiento">Codigo del tipo de Origen de escalamiento</param>
        /// <param name="codAreaSolicitud">Codigo del area de la solicitud</param>
        /// <param name="ref1">referencia 1 para busqueda</param>
        /// <param name="ref2">referencia 2 para busqueda</param>
        /// <param name="ref3">referencia 3 para busqueda</param>
        /// <param name="ref4">referencia 4 para busqueda</param>
        /// <param name="ref5">referencia 5 para busqueda</param>
        /// <returns></returns>
        [HttpGet]
        public PartialViewResult CargarSolicitudEscalamiento(decimal codTipoOrigenEscalamiento, decimal codAreaSolicitud, string ref1, string ref2, string ref3, string ref4, string ref5)
        {
            // Returns the HTML fragment of the new-escalation form. It has no try block, so any
            // exception here reaches the caller as a failed request.
            using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
            {
                // The five references are packed in order into one array. Any of them may be null
                // when the query string leaves it out.
                NuevoEscalamientoViewModel model = ecalamientoPrc.CargarVistaSolicitudEscalamiento(codTipoOrigenEscalamiento, codAreaSolicitud, new string[] { ref1, ref2, ref3, ref4, ref5 });
                // The alert text comes from message key MENALERDOC. The second argument is a text
                // asking to configure that key.
                ViewBag.MensajeAlerta = Motor.LeerMensaje("MENALERDOC", "Configurar mensaje [MENALERDOC] en la tabla MENSAJE_TH");
                // Areas to escalate to depend on the request area, so this list must be built with
                // the same codAreaSolicitud that was used for the model.
                CargarListaAreasAEscalar(codAreaSolicitud);
                CargarListaTipoEscalamiento();

                // Renders the "SolicitudEscalamiento" partial, which reads ViewBag.MensajeAlerta,
                // ListaAreaEscalar and ListaTipoEscalamiento set just above.
                return PartialView("SolicitudEscalamiento", model);
            }
        }

        /// <summary>
		/// Acción para guardar escalamiento
		/// </summary>
		/// <returns>Retorna JSon de Mensaje</returns>
		[HttpPost]
        public JsonResult SolicitarEscalamiento(NuevoEscalamientoViewModel modelo)
        {
            // Only ApplicationException is turned into a success = 0 response. Any other exception
            // leaves the action without a JSON body.
            try
            {

                using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    // CrearSolicitudEscalamiento returns the code of the new escalation, which is
                    // echoed to the user.
                    decimal codEscalamiento = ecalamientoPrc.CrearSolicitudEscalamiento(modelo);

                    // For example, a returned code 125 gives a message ending in "Código de
                    // escalamiento: 125".
                    string mensajeExito = "Se ha generado un nuevo escalamiento, Código de escalamiento: " + codEscalamiento.ToString();

                    return Json(new { success = 1, message = mensajeExito }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = 0, message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        

        /// <summary>
        /// The edit form can post several submit buttons. The action only acts on the ones whose
        /// field names ("guardar", "solicitud", "devolver") arrive with a non-empty value.
        /// </summary>
        [HttpPost]
        public ActionResult Editar(EditarEscalamientoViewModel modelo)
        {
            try
            {
                using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    // Each check below is independent. If more than one field came in, each
                    // matching Editar call runs, in the order save, request, return.
                    if (!string.IsNullOrEmpty(Request.Form["guardar"]))
                    {
                        ecalamientoPrc.Editar(modelo, EnumEstadoEscalamiento.Nuevo, true);
                    }

                    if (!string.IsNullOrEmpty(Request.Form["solicitud"]))
                    {
                        using (EscalamientoDocumentoPrc escalamientonDocumentoPrc = new EscalamientoDocumentoPrc(this.Motor))
                        {
                            // Called before the state moves to Solicitud, and any return value is
                            // ignored. It can only stop the change by throwing, which skips the
                            // Editar call that follows.
                            escalamientonDocumentoPrc.TieneDocumentosPorCargar(modelo.CodEscalamiento);
                        }

                        // Unlike the other two branches, this call passes false as its third
                        // argument.
                        ecalamientoPrc.Editar(modelo, EnumEstadoEscalamiento.Solicitud, false);
                    }

                    if (!string.IsNullOrEmpty(Request.Form["devolver"]))
                    {
                        // Moves the escalation to the Devuelto state, with true as the third
                        // argument, as in the save branch.
                        ecalamientoPrc.Editar(modelo, EnumEstadoEscalamiento.Devuelto, true);
                    }

                    //Mensaje exitoso
                    this.Mensajes.AgregarExitoso("U");
                    this.MostrarMensajes(this.Mensajes);
                    // The redirect goes to GET Filtro with the TempData "IDMM" entry and accion
                    // "I" as route values.
                    return RedirectToAction("Filtro", new { filtro = TempData["IDMM"], accion = "I"});
                }
            }
            catch (ApplicationException e)
            {
                // Only ApplicationException is caught here, and the user returns to the same edit
                // screen, identified by its code and entity.
                this.MostrarMensajes(e);
                return RedirectToAction("Editar", new { codEscalamiento = modelo.CodEscalamiento, entidad = modelo.Entidad });
            }

        }

        #region PartialViews

        /// <summary>
        /// codMotivo is cast straight to EnumMotivoEscalamiento, so the numeric code must match one
        /// of the enum's values for the intended adjustment model to be chosen.
        /// </summary>
        public PartialViewResult CargarModeloAjuste(decimal codMotivo,string ModeloAjuste)
        {
            ModeloReferenciaAjustable modelo;

            using (EscalamientoPrc escPrc = new EscalamientoPrc(this.Motor))
            {                
                modelo = escPrc.ObtenerModeloAjustes((EnumMotivoEscalamiento)codMotivo, ModeloAjuste);
            }

            // The partial is typed to ModeloDatosBasicos. Only a model of that type or a derived
            // type is passed through, and any other adjustment model is replaced by an empty one.
            if (typeof(ModeloDatosBasicos).IsAssignableFrom(modelo.GetType()))
                return PartialView("_AjusteDatosBasicos", (ModeloDatosBasicos)modelo);

            // Both branches render the same "_AjusteDatosBasicos" partial. A non-matching model
            // gets blank fields instead of an error.
            return PartialView("_AjusteDatosBasicos", new ModeloDatosBasicos());

        }

        #endregion

        /// <summary>
		/// Método que guarda un registro tipo ajuste utilizando las partial views
		/// </summary>
		/// <param name="modelo">Modelo</param>
		/// <returns>JSON convertido como mensaje</returns>
		[HttpPost]
        public JsonResult GuardarTramiteAjustes(decimal codEscalamiento, ModeloReferenciaAjustable modelo)
        {
            // Any exception becomes HTTP status 500 with its message in an "error" property, which
            // lets the client tell failure from success by the status code.
            try
            {
                using (EscalamientoPrc prestacionPrc = new EscalamientoPrc(this.Motor))
                {
                    // Saves the posted adjustment model against the given escalation code.
                    prestacionPrc.ActualizarAjustesGestionEscalamiento(codEscalamiento, modelo);
                }
                return Json(new { result = "Tramite Guardado con exito" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        /// <summary>
        /// Valida si la prestación del request ya tiene un escalamiento activo
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación</param>
        /// <param name="configuracion">Parámetro para leer la configuración que indica si escalamiento está habilitado</param>
        /// <returns>Resultado de "validando" si tiene escalamiento activo o no.</returns>        
        [HttpGet]
        public JsonResult ValidarProcesoEscalamientoPrestacionActivo(decimal codPrestacion, string configuracion)
        {
            // Returns resultado = false both when the feature is off and when an error occurs.
            // Only the error case also sets status 500 and an "error" property.
            try
            {
                // The configuration key comes from the caller, and "N" is passed as the default
                // value.
                string valor = Motor.LeerConfiguracion2(configuracion, "N");
                // Only the exact text "S" enables the check, so values such as "s" or "SI" count
                // as disabled.
                bool habilitado = valor == "S";
                // When disabled, the response leaves out tieneEscalamiento, so the client must
                // check resultado first.
                if (!habilitado) return Json(new { resultado = false }, JsonRequestBehavior.AllowGet);

                using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    EscalamientoExiste_M escActivo = ecalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion);
                    // A null result means no active escalation. codEscalamiento and entidad are
                    // then null through the ?. operator.
                    return Json(new { resultado = true, tieneEscalamiento = escActivo != null, codEscalamiento = escActivo?.CodEscalamiento, entidad = escActivo?.Entidad }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { resultado = false, error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Valida si la certificación del request ya tiene un escalamiento activo
        /// </summary>
        /// <param name="codCertificacion">Código de la certificación</param>
        /// <param name="configuracion">Parámetro para leer la configuración que indica si escalamiento está habilitado</param>
        /// <returns>Resultado de "validando" si tiene escalamiento activo o no.</returns>        
        [HttpGet]
        public JsonResult ValidarProcesoEscalamientoCertificacionActivo(decimal codCertificacion, string configuracion)
        {
            // Works the same way as the prestación check, but looks up the active escalation by
            // certification code.
            try
            {
                string valor = Motor.LeerConfiguracion2(configuracion, "N");
                bool habilitado = valor == "S";
                // When the configured value is anything other than "S", the answer is resultado =
                // false and no escalation lookup runs.
                if (!habilitado) return Json(new { resultado = false }, JsonRequestBehavior.AllowGet);

                using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    // A non-null result carries the code and entity of the escalation already
                    // active for this certification.
                    EscalamientoExiste_M escActivo = ecalamientoPrc.TieneProcesoEscalamientoCertificacion(codCertificacion);
                    return Json(new { resultado = true, tieneEscalamiento = escActivo != null, codEscalamiento = escActivo?.CodEscalamiento, entidad = escActivo?.Entidad }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { resultado = false, error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Cargar los tipos de tramite de certificaciones y prestaciones para determinar los motivos
        /// </summary>
        /// <param name="codMotivo"></param>
        /// <returns></returns>
        public async Task<JsonResult> ObtenerTipoTramite(decimal codMotivo)
        {
            // Only the TIPOTRAMITE field is sent back. If the lookup returns null, reading that
            // field throws, and the catch branch answers with status 500.
            try
            {
                TipoTramiteEscalamiento_MTH modelo;
                using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    // The await happens inside the using block, so the process object is disposed
                    // only after the task has finished.
                    modelo = await escalamientoPrc.ObtenerTipoTramite(codMotivo);
                }
                return Json(modelo.TIPOTRAMITE, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public async Task<JsonResult> ObtenerMotivosEscalamiento(decimal codSubArea)
        {
            try
            {
                List<MotivoEscalamiento_MTH> lista;
                using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    lista = await escalamientoPrc.ObtenerMotivosEscalamiento(codSubArea);
                }
                // Each motive is projected to a {code, label} pair, the shape the dropdown
                // endpoints here send to the client.
                Func<MotivoEscalamiento_MTH, object> asDictionary = x => new
                {
                    code = x.CODMOTIVOESC,
                    label = x.MOTIVOESCALAMIENTO
                }; ;
                // The projection is materialised with ToList before being serialised as a bare
                // JSON array.
                return Json(lista.Select(asDictionary).ToList(), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Takes no parameters and returns every entity the process gives back, as {code, label}
        /// pairs.
        /// </summary>
        public async Task<JsonResult> ObtenerEntidadesEscalamiento()
        {
            try
            {
                List<Entidad_MH> lista;
                using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    // The list is read while the process object is still open, and the projection
                    // below runs after it has been disposed.
                    lista = await escalamientoPrc.ObtenerEntidadesEscalamiento();
                }
                Func<Entidad_MH, object> asDictionary = x => new
                {
                    code = x.CODENTIDAD,
                    label = x.ENTIDAD
                }; ;
                return Json(lista.Select(asDictionary).ToList(), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Sub-areas are filtered by the chosen area code, which feeds the motive list in
        /// ObtenerMotivosEscalamiento.
        /// </summary>
        public async Task<JsonResult> ObtenerSubAreasAEscalar(decimal codArea)
        {
            try
            {
                List<SubAreaEscalamiento_MTH> lista;
                using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    lista = await ecalamientoPrc.ObtenerSubAreasAEscalar(codArea);
                }
                Func<SubAreaEscalamiento_MTH, object> asDictionary = x => new
                {
                    code = x.CODSUBAREA,
                    label = x.SUBAREA
                }; ;
                // Like the motive and entity lists, this answer is a bare array of {code, label}
                // objects.
                return Json(lista.Select(asDictionary).ToList(), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same {code, label} projection as the other lists, but the array is wrapped in an object
        /// under the "monetizacion" property, so the client must read that property.
        /// </summary>
        public async Task<JsonResult> ObtenerAreasAEscalar(decimal codArea)
        {
            try
            {
                List<AreaEscalamiento_MTH> lista;
                using (EscalamientoPrc ecalamientoPrc = new EscalamientoPrc(this.Motor))
                {
                    // The areas come from ObtenerAreasAEscalar for the given area code.
                    lista = await ecalamientoPrc.ObtenerAreasAEscalar(codArea);
                }
                Func<AreaEscalamiento_MTH, object> asDictionary = x => new
                {
                    code = x.CODAREAESC,
                    label = x.AREA
                }; ;
                return Json(new { monetizacion = lista.Select(asDictionary).ToList() }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Metodos Configuraciones

        /// <summary>
        /// Retorno de los datos de la configuraciòn con código HABESCMAN
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public JsonResult ValidarEscalamientoConfiguracion()
        {
            // The configuration check returns a bool, which is turned into 1 or 0 so the client
            // receives a number. This action has no try block.
            decimal habilitaEscalaminetoManual = default(decimal);

            using (EscalamientoPrc escPrc = new EscalamientoPrc(this.Motor))
            {
                //Se lee la configuración
                habilitaEscalaminetoManual = escPrc.ValidarConfiguracion("HABESCMAN") ? 1 : 0;
            }

            return Json(new { resultado = habilitaEscalaminetoManual }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Retorno de los datos de la configuraciòn con código HABESCAUTO
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public JsonResult ValidarEscalamientoAutoConfiguracion()
        {
            // Same as ValidarEscalamientoConfiguracion, but for the HABESCAUTO configuration code.
            decimal habilitaEscalaminetoAutomatico = default(decimal);

            using (EscalamientoPrc escPrc = new EscalamientoPrc(this.Motor))
            {
                //Se lee la configuración
                habilitaEscalaminetoAutomatico = escPrc.ValidarConfiguracion("HABESCAUTO") ? 1 : 0;
            }

            // The response is { resultado: 1 } when enabled and { resultado: 0 } otherwise.
            return Json(new { resultado = habilitaEscalaminetoAutomatico }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Leer el mensaje para mostrar en la creación del escalamiento.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public JsonResult LeerMensajeInfoEscalamiento()
        {
            // Reads the MENINFOESC message from MENSAJE_TPE, with a fallback text that asks to
            // configure it. This is a different table and call from the MENALERDOC message read
            // through LeerMensaje.
            string mensaje = Motor.LeerEscalar(string.Format("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = '{0}'", "MENINFOESC"), "Por favor configurar mensaje MENINFOESC").ToString();
            return Json(new { mensaje = mensaje }, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Metodos para Documentos

        /// <summary>
        /// Carga los documentos del escalamiento
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="esGestion">S, N</param>
        /// <returns></returns>
        public ActionResult CargarDocumentosSP(decimal codEscalamiento, string esGestion, bool esEntidadApi = false)
        {
            // Starts with an empty list, so if loading fails the partial still renders with no
            // documents.
            var documentos = new List<EscalamientonDocumento>();
            try
            {
                using (var escDocPrc = new EscalamientoDocumentoPrc(Motor))
                {
                    // esEntidadApi is passed on to the process, so the same partial can list
                    // documents for either kind of entity.
                    documentos = escDocPrc.CargarDocumentos(codEscalamiento, esEntidadApi);
                    // Only "S" means management mode, and any other value, including null, gives
                    // false. Both ViewBag flags are set only after CargarDocumentos succeeds.
                    ViewBag.EsGestion = (esGestion == "S");
                    ViewBag.EsEntidadApi = esEntidadApi;
                }
            }
            catch (Exception ex)
            {
                // On failure the error text goes to ViewBag.MensajeError instead of an error
                // status, and the flags above stay unset.
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_EscalamientoDocumentos", documentos);
        }

        /// <summary>
        /// Método para guardar los documentos del escalamiento
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                // No file in the request gives a success = 0 answer right away, before any form
                // field is read.
                if (Request.Files.Count == 0) return Json(new { success = 0, message = "No selecciono ningún archivo" });

                string fileName = "";
                //capturar el documento adjunto
                HttpFileCollectionBase archivo = Request.Files;


                // Only the first uploaded file is handled, and any extra files in the same request
                // are ignored. The size check below rejects files over 5,120,000 bytes.
                HttpPostedFileBase file = archivo[0];

                //Valida el tamaño del archivo.
                if (file.ContentLength > 5120000)
                    return Json(new { success = 0, message = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // Splitting on both slash kinds keeps only the last path segment, so
                // "C:\docs\acta.pdf" becomes "acta.pdf". A null FileName becomes an empty name,
                // which the next check rejects.
                string[] testfiles = (file.FileName ?? string.Empty).Split(new char[] { '\\', '/' });
                fileName = testfiles[testfiles.Length - 1];

                // Rejects names that are blank or made only of dots once trimmed, for example
                // "..". These would leave nothing usable to store.
                if (string.IsNullOrWhiteSpace(fileName) || fileName.Trim().Trim('.').Length == 0)
                    return Json(new { success = 0, message = "El nombre del archivo no es válido" });

                using (var escDocPrc = new EscalamientoDocumentoPrc(Motor))
                {
                    // Convert.ToDecimal and Convert.ToBoolean turn a missing field into 0 or
                    // false. Non-numeric text throws and ends in the catch below.
                    decimal codEscalamiento = Convert.ToDecimal(Request.Form["codEscalamiento"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                    bool esEntidadApi = Convert.ToBoolean(Request.Form["esEntidadApi"]);

                    //Revisa si ya existe documento con el mismo nombre y renombra
                    string nombre = escDocPrc.ObtenerNuevoNombreArchivo(fileName, codEscalamiento, codTipoDocumento);

                    //Sube al servidor
                    var escDocNas = new EscalamientoDocumentoNas();
                    // The file content is written before the database record. If the upload
                    // throws, no record is inserted.
                    escDocNas.CargarDocumento(codEscalamiento, EnumHGEscalamientoCarpeta.Escalamiento, file.InputStream, nombre);

                    //Guarda en la base de datos
                    escDocPrc.InsertarApi(codEscalamiento, codTipoDocumento, fileName, nombre, EnumHGEscalamientoCarpeta.Escalamiento.ToString(), esEntidadApi);
                }
                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
				// The exception is recorded through UtilHGPrc.EventoCatch with the arguments shown
				// before the user gets the error text.
				EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "EL", "PrestacionBase");

				return Json(new { success = 0, message = "Error cargando el documento: " + ex.Message });
            }
        }

        /// <summary>
        /// Método que permite exportar un documento del escalamiento
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public ActionResult CargarDocumentoSP(decimal codEscalamiento, decimal codTipoDocumento, bool esEntidadApi = false)
        {
            // Any failure, including a missing record, is returned as plain text starting with
            // "Error: " instead of a file, with a normal status code.
            try
            {
                using (var escDocPrc = new EscalamientoDocumentoPrc(Motor))
                {
                    // The record supplies NOMBRE, the stored name used to locate the content, and
                    // NOMBREORIGINAL, the name offered to the user.
                    var archivo = escDocPrc.SeleccionarApi(codEscalamiento, codTipoDocumento, esEntidadApi);
                    if (archivo == null)
                        throw new ApplicationException(string.Format("No se encontró un documento del escalamiento {0} con código {1}", codEscalamiento, codTipoDocumento));

                    var escDocNas = new EscalamientoDocumentoNas();
                    Stream file = escDocNas.DescargarDocumento(codEscalamiento, EnumHGEscalamientoCarpeta.Escalamiento, archivo.NOMBRE);

                    // The MIME type is worked out from the stored file name, not from the original
                    // name.
                    string contentType = MimeTypesUtil.GetContentType(archivo.NOMBRE);

                    // The stream goes to a FileStreamResult, which writes it to the response and
                    // then disposes it.
                    return File(file, contentType, archivo.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Método que elimina el documento de las notas de escalamiento
        /// </summary>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoSP(decimal codEscalamiento, decimal codTipoDocumento, bool esEntidadApi = false)
        {
            // This action requires an anti-forgery token, and every failure is returned as success
            // = 0 with the exception message.
            try
            {
                using (var escDocPrc = new EscalamientoDocumentoPrc(Motor))
                {
                    // The record is read first because its NOMBRE is needed to delete the stored
                    // file after the record itself is gone.
                    var archivo = escDocPrc.SeleccionarApi(codEscalamiento, codTipoDocumento, esEntidadApi);
                    if (archivo == null)
                        throw new ApplicationException(string.Format("No se encontró un documento del escalamiento {0} con código {1}", codEscalamiento, codTipoDocumento));

                    //Eliminar documento BD
                    escDocPrc.EliminarApi(codEscalamiento, codTipoDocumento, esEntidadApi);

                    var escDocNas = new EscalamientoDocumentoNas();
                    // The stored file is removed from the same Escalamiento folder that
                    // GuardarDocumentoSP wrote it to.
                    escDocNas.EliminarDocumento(codEscalamiento, EnumHGEscalamientoCarpeta.Escalamiento, archivo.NOMBRE);

                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
        #region Metodos Overrides

        /// <summary>
        /// Método que se invoca al iniciar el método de la vista y se usa para configurar los botones
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base handler runs first, then the same five button flags are applied before
            // every action of this controller.
            base.OnActionExecuting(filterContext);
            this.ConfigurarBotones(true, false, false, true, false);
        }

        #endregion
    }
}
