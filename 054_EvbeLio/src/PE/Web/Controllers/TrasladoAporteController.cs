/*
 * An ASP.NET MVC controller whose actions list, assign, review and settle transfer records
 * identified by a decimal codPrestacion. Each action creates a TrasladoAportePrc (or another
 * process class) over the base controller's Motor inside a using block, so every process object
 * lives only for that one call. Page actions fill ViewBag dropdown lists and then render a view.
 * Business errors (ApplicationException) become warnings through Mensajes and other errors go to
 * MostrarMensajes. JSON actions answer with Resultado 1 on success or Resultado 0 plus Mensaje on
 * failure. Document actions return partial views or stream a stored file.
 */
using EvbeLio.PE.Modelo;
using TrasladoAporteFiltroViewModel = FendaNo.Modelo.PE.TrasladoAporteFiltroViewModel;
using TrasladoDocumentoObservacion = EvbeLio.PE.Modelo.TrasladoDocumentoObservacion;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using EvbeLio.HG.BD;
using ActualizarPrestacionTraslado_M = FendaNo.Modelo.PE.ActualizarPrestacionTraslado_M;
using EstadoPrestacionTraslado_MPE = FendaNo.Modelo.PE.EstadoPrestacionTraslado_MPE;
using LiquidacionTraslado_M = FendaNo.Modelo.PE.LiquidacionTraslado_M;
using MimeTypes = FendaNo.Comun.MimeTypes;
using ProcesoPrestacionTraslado = FendaNo.Modelo.PE.ProcesoPrestacionTraslado;
using SolicitudTraslado_M = FendaNo.Modelo.PE.SolicitudTraslado_M;
using TiemposDeServicioTrasladoViewModel = FendaNo.Modelo.PE.TiemposDeServicioTrasladoViewModel;
using TrasladoDocumento = FendaNo.Modelo.PE.TrasladoDocumento;
using TrasladoDocumento_MPE = FendaNo.Modelo.PE.TrasladoDocumento_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Motor, Mensajes, MostrarMensajes and ConfigurarBotones are not declared here, so they are
    /// inherited from PEBaseController; every action depends on Motor being ready before it runs.
    /// </summary>
    public class TrasladoAporteController : PEBaseController
    {
        #region Seguridad

        /// <summary>
        /// Runs the base filter first, then applies the same five button flags to every action of
        /// this controller, whichever action is requested.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, false, false, true, false);
        }

        #endregion

        #region SolicitudTraslado

        [HttpGet]
        public ActionResult Filtro()
        {
            // The dropdown lists must be in ViewBag before the view renders; the new, empty filter
            // model starts the page with no criteria.
            CargarListasFiltro();

            TrasladoAporteFiltroViewModel filtro = new TrasladoAporteFiltroViewModel();

            return View(filtro);
        }

        [HttpPost]
        public ActionResult Filtro(TrasladoAporteFiltroViewModel filtro)
        {
            try
            {
                // CargarFiltro's result is not used here and the same filtro instance is passed to
                // the view, so any search results have to be written onto filtro itself.
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    CargarListasFiltro();

                    prc.CargarFiltro(filtro);
                }
            }
            catch (System.ApplicationException ex)
            {
                // An ApplicationException counts as an expected business message and is shown as a
                // warning; anything else reaches the general catch and is shown as an error.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The view is returned even after a failure, so the user's posted criteria stay on
            // screen.
            return View(filtro);
        }

        [HttpGet]
        public ActionResult RepartoTraslado()
        {
            try
            {
                // List loading is wrapped in try here, so a failure still renders the page with an
                // empty filter and a message.
                CargarListasFiltro();
            }
            catch (System.ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                MostrarMensajes(ex);
            }

            TrasladoAporteFiltroViewModel filtro = new TrasladoAporteFiltroViewModel();

            return View(filtro);
        }

        [HttpPost]
        public ActionResult RepartoTraslado(TrasladoAporteFiltroViewModel filtro)
        {
            try
            {
                CargarListasFiltro();

                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    // Same pattern as Filtro, but it uses the reparto variant of the loader, whose
                    // results also have to land on filtro.
                    prc.CargarFiltroReparto(filtro);
                }
            }
            catch (System.ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(filtro);
        }

        /// <summary>
        /// AJAX endpoint that AllowGet makes callable by GET. Both catch branches produce the same
        /// Resultado 0 payload, so the client cannot tell business errors from unexpected ones.
        /// </summary>
        public JsonResult AsignarUsuarios(List<decimal> prestaciones, string usuarioAsig)
        {
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    // All codes in prestaciones go to usuarioAsig in one process call, and success
                    // is reported only when that call returns without throwing.
                    prc.AsignarMasivo(prestaciones, usuarioAsig);
                    return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (System.ApplicationException ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (System.Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Sets up the shared "Buscar" partial view for picking a user. The defaults name the form
        /// fields USUARIO and DESCRIPCIONUSUARIO, and NombreAccion points the partial at
        /// BuscarUsuarioDescripcion in this controller.
        /// </summary>
        public PartialViewResult BuscarUsuarioTH(string CampoCodigo = "USUARIO", string CampoDescripcion = "DESCRIPCIONUSUARIO",
                                                  string Usuario = "", string Descripcion = "", string CampoEtiqueta = "UsuarioAsignado",
                                                  bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // The first argument is passed as an empty string; the two field names tell the
            // generated script which inputs to fill.
            ViewBag.JsBuscar = BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);

            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;

            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(string Codigo)
        {
            // A null, empty or whitespace code skips ValidaUsuario and returns empty content.
            string usuario = string.Empty;

            using (ClasesGeneralesHGBD prc = new ClasesGeneralesHGBD(this.Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    usuario = prc.ValidaUsuario(Codigo);
            }
            return Content(usuario);
        }

        [HttpGet]
        public ActionResult Solicitud(decimal codPrestacion)
        {
            // Created up front so the view still gets a non-null model when loading throws.
            SolicitudTraslado_M modelo = new SolicitudTraslado_M();
            try
            {
                CargarListaTipoDocumento();

                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    modelo = prc.CargarSolicitudTraslado(codPrestacion);
                    // Editing is allowed only when the transfer state code is exactly 1; whether
                    // the record can be managed is decided separately by the process from the same
                    // state code.
                    modelo.PuedeEditar = modelo.Traslado.CodEstadoPrestacionTraslado == 1;

                    // A fixed gestion type is handed to the view for this screen.
                    ViewBag.TipoGestion = "EnValidaciónDocumental";
                    modelo.PuedeGestionar = prc.PuedeGestionarPrestacion(modelo.Traslado.CodEstadoPrestacionTraslado);
                }
            }
            catch (System.ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public JsonResult ActualizarSolicitud(ActualizarPrestacionTraslado_M modelo)
        {
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    // A blank or whitespace observation is skipped. A non-blank one is stored
                    // through PrestacionPrc before the state change is applied.
                    if (!string.IsNullOrWhiteSpace(modelo.Observacion))
                    {
                        using (PrestacionPrc prcPrest = new PrestacionPrc(this.Motor))
                        {
                            prcPrest.InsertarObservacion(modelo.CodPrestacion, modelo.Observacion);
                        }
                    }

                    // The application id is taken by casting HumanoAppEnum.HumanoWeb to
                    // EnumHelper, and it travels with the step code so the process can record the
                    // update.
                    prc.ActualizarSolicitud(modelo.CodPrestacion, modelo.CodEstadoPaso, ((EnumHelper)HumanoAppEnum.HumanoWeb).Id);
                    return Json(new { Resultado = 1 });
                }
            }
            catch (System.ApplicationException ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
            catch (System.Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// fase defaults to 0 when the request omits it. On error the message goes into
        /// ViewBag.MensajeError and an empty list is still rendered, so the partial always receives
        /// a model.
        /// </summary>
        public ActionResult CargarDocumentos(decimal codPrestacion, decimal fase = 0)
        {
            List<TrasladoDocumento> listaModelo = new List<TrasladoDocumento>();
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    listaModelo = prc.CargarDocumentos(codPrestacion, fase, ((EnumHelper)HumanoAppEnum.HumanoWeb).Id);
                }
            }
            catch (System.Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_TrasladoDocumentos", listaModelo);
        }

        public ActionResult CargarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    TrasladoDocumento_MPE modelo = prc.BuscarDocumento(codPrestacion, codTipoDocumento);

                    // A missing record is turned into an ApplicationException. The single catch
                    // below converts it into a plain-text "Error:" response.
                    if (modelo == null)
                        throw new System.ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                    PrestacionDocumentoNasPrc prcNas = new PrestacionDocumentoNasPrc();
                    // The file is read from the "Traslados" folder in the corporate area under its
                    // stored NOMBRE. The content type also comes from NOMBRE, while the browser
                    // receives NOMBREORIGINAL as the download name.
                    Stream stream = prcNas.DescargarDocumentoPrestacion(codPrestacion, "Traslados", EnumPECarpeta.Corporativa, modelo.NOMBRE);

                    string contentType = MimeTypes.GetContentType(modelo.NOMBRE);
                    // The FileStreamResult takes over the stream and closes it after writing the
                    // response.
                    return File(stream, contentType, modelo.NOMBREORIGINAL);
                }
            }
            catch (System.Exception ex)
            {
                // Failures come back as plain text content rather than JSON or a view, so the
                // caller has to check the body.
                return Content("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the detailed observation list for one document type of a record. An error leaves
        /// the list empty and sets MensajeError.
        /// </summary>
        public ActionResult CargarObservacionesDoc(decimal codPrestacion, decimal codTipoDocumento)
        {
            List<TrasladoDocumentoObservacion> listaModelo = new List<TrasladoDocumentoObservacion>();
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    listaModelo = prc.CargarObservaciones(codPrestacion, codTipoDocumento);
                }
            }
            catch (System.Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_TrasladoDocumentoObsDet", listaModelo);
        }

        /// <summary>
        /// A single catch handles every exception type, so business and unexpected errors produce
        /// the same Resultado 0 response.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservacionesDoc(TrasladoDocumentoObservacion modelo)
        {
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    prc.InsertarObservaciones(modelo);
                    return Json(new { Resultado = 1 });
                }
            }
            catch (System.Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Unlike CargarObservacionesDoc, this loads a single base observation model for the
        /// document, which the "_TrasladoDocumentoObs" partial renders.
        /// </summary>
        public ActionResult MostrarObservacionesDoc(decimal codPrestacion, decimal codTipoDocumento)
        {
            TrasladoDocumentoObservacion modelo = new TrasladoDocumentoObservacion();
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    modelo = prc.CargarObservacionesBase(codPrestacion, codTipoDocumento);
                }
            }
            catch (System.Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_TrasladoDocumentoObs", modelo);
        }

        public JsonResult ActualizarDocumentoTraslado(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool cumple)
        {
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    // The boolean cumple is stored as "S" or "N". The returned phase state is
                    // passed back so the page can update without reloading.
                    string estadoFase = prc.GuardarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple == true ? "S" : "N");
                    return Json(new { Resultado = 1, EstadoFase = estadoFase }, JsonRequestBehavior.AllowGet);

                }
            }
            catch (System.ApplicationException ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (System.Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult TiempoServicio(decimal codPrestacion)
        {
            TiemposDeServicioTrasladoViewModel modelo = new TiemposDeServicioTrasladoViewModel();
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    modelo = prc.ObtenerModeloTiemposDeServicio(codPrestacion);
                    // On success the view is returned from inside the using block. Any exception
                    // falls through to the redirect to Filtro instead of rendering this view.
                    return View(modelo);
                }
            }
            catch (System.ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                MostrarMensajes(ex);
            }

            return RedirectToAction("Filtro");
        }
        #endregion

        #region Liquidacion

        [HttpGet]
        public ActionResult Liquidacion(decimal codPrestacion)
        {
            LiquidacionTraslado_M modelo = new LiquidacionTraslado_M();
            try
            {
                CargarListaTipoDocumento();

                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    modelo = prc.CargarLiquidacionTraslado(codPrestacion);
                    // Settlement can be managed only when the transfer state code is exactly 7,
                    // which is a different gate from the one the Solicitud screen uses.
                    modelo.PuedeGestionar = modelo.Traslado.CodEstadoPrestacionTraslado == 7;
                }
            }
            catch (System.ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public JsonResult GestionarLiquidacion(decimal codPrestacion, decimal codEstadoPaso)
        {
            try
            {
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    // As with ActualizarSolicitud, the step code and the web application id are
                    // passed on, and success means only that the process call did not throw.
                    prc.GestionarLiquidacion(codPrestacion, codEstadoPaso, ((EnumHelper)HumanoAppEnum.HumanoWeb).Id);
                    return Json(new { Resultado = 1 });
                }
            }
            catch (System.ApplicationException ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
            catch (System.Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }
        #endregion

        #region Metodos Privados

        /// <summary>
        /// Fills the three dropdowns that the filter and reparto views read from ViewBag. Any one
        /// of them throwing stops the remaining ones from loading.
        /// </summary>
        private void CargarListasFiltro()
        {
            CargarListaSubTipoPrestacion();
            CargarListaTipoTramite();
            CargarListaEstado();
        }

        private void CargarListaSubTipoPrestacion()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(this.Motor))
            {
                var ls = prc.CargarListaTipoPrestacionTraslado();

                ViewBag.ListaSubTipoPrestacion = this.DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaTipoTramite()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(this.Motor))
            {
                var ls = prc.CargarListaTipoTramiteTraslado();

                ViewBag.ListaTipoTramite = this.DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(this.Motor))
            {
                // The allowed document types are sent to the loader as a fixed comma-separated
                // list of codes 1 through 12.
                string lista = "1,2,3,4,5,6,7,8,9,10,11,12";

                var ls = prc.CargarListaTipoDocumento(lista);

                ViewBag.ListaTipoDocumento = this.DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaEstado()
        {
            // Only states 2 and 3 are offered in the filter's state dropdown.
            List<decimal> listaEstados = new List<decimal> { 2, 3 };

            // All state rows are loaded and then filtered in memory by code. A code missing from
            // the table simply does not appear in the list.
            var lista = this.CargarListaPE<EstadoPrestacionTraslado_MPE>().Where(x => listaEstados.Contains(x.CODESTADOPRESTACIONTRASLADO));
            ViewBag.ListaEstado = this.CargarSelectList(lista, "CODESTADOPRESTACIONTRASLADO", "ESTADOPRESTACIONTRASLADO");
        }

        [HttpGet]
        public ActionResult ProcesoPrestacionTraslado(decimal codPrestacion)
        {
            ProcesoPrestacionTraslado modelo = new ProcesoPrestacionTraslado();
            try
            {
                // The code is set first so the view still knows which record was requested if
                // loading fails. On success the whole model is replaced by the one the process
                // loads.
                modelo.CodPrestacion = codPrestacion;
                using (TrasladoAportePrc prc = new TrasladoAportePrc(this.Motor))
                {
                    modelo = prc.CargarProcesoTraslado(codPrestacion);
                }
            }
            catch (System.ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        #endregion
    }
}
