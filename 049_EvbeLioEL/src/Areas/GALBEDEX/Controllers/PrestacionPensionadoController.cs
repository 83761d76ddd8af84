/*
 * An MVC controller that runs the pensioner benefit workflow: searching requests, creating a
 * benefit process, editing its request and recording a withdrawal, plus endpoints that feed
 * cascading dropdowns. Creation posts to Crear, which builds the process and redirects to
 * Solicitud with the new code and an OP token; saving Solicitud returns to Filtro. Most actions
 * open a PrestacionPensionadoPrc over the shared Motor inside a using block, and build an
 * external-user model from Session only when the "EsUsuarioExterno" flag is true. Dropdown data
 * travels through ViewBag and is loaded before the business call, so a view redisplayed after an
 * error still has its lists.
 */
using EVROLIN.HG.BD;
using EvbeLio.EL.Areas.GALBEDEX.Controllers;
using EvbeLio.ED.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using EvbeLio.PE.Web.Controllers;
using DesistirOTViewModel = FendaNo.Modelo.PE.TO.DesistirOTViewModel_TO;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using TipoOTXTipoTramite_MPE = FendaNo.Modelo.PE.TipoOTXTipoTramite_MPE;
using TipoTramiteOT_MPE = FendaNo.Modelo.PE.TipoTramiteOT_MPE;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class PrestacionPensionadoController : PrestacionPensionBaseController
    {
        /// <summary>
        /// La solicitud en curso, cuyo tipo de trámite decide si la lista de tipos de prestación es la de pagos a nómina
        /// o la de pensionados; sin solicitud (CodTipoTramite 0) es la de pensionados.
        /// </summary>
        public SolicitudPrestacionPensionadoViewModel SolicitudPrestacion { get; set; } = new SolicitudPrestacionPensionadoViewModel();

        #region Filtro

        [HttpGet]
        public ActionResult Filtro()
        {
            // The model is created before the try block, so the view still gets a model with an
            // empty CodEmpleado if the list load throws.
            var filtro = new PrestacionPensionadoFiltroViewModel();
            try
            {
                CargarListaTipoPrestacionPadre();
                filtro.CodEmpleado = CodEmpleado;
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are added to Mensajes for display. Any other
                // exception is passed whole to MostrarMensajes.
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Filtro", filtro);
        }

        [HttpPost]
        public ActionResult Filtro(PrestacionPensionadoFiltroViewModel filtro)
        {
            try
            {
                // The list is loaded before CargarFiltro so that the redisplayed view keeps its
                // dropdown even when the search throws.
                this.CargarListaTipoPrestacionPadre();
                using (var bl = new PrestacionPensionadoPrc(Motor))
                {
                    // Stays null for internal users. The process class receives it only when the
                    // session flag is present and true, and both session objects are then cast to
                    // their types.
                    UsuarioExterno_M UsuarioExterno_M = null;
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        UsuarioExterno_M = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // The same filtro instance is passed to the process call and then rendered, so
                    // the view shows whatever CargarFiltro writes into it.
                    bl.CargarFiltro(filtro, UsuarioExterno_M);
                }
            }
            catch (Exception ex)
            {
                // Unlike the GET action, every exception type is handled the same way here: its
                // message goes into Mensajes.
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            return View("Filtro", filtro);
        }

        #endregion

        #region Crear

        [HttpGet]
        public ActionResult Crear()
        {
            var nuevoViewModel = new CrearPrestacionPensionadoViewModel();
            try
            {
                CargarListaTipoPrestacionPadre();
                nuevoViewModel.CodEmpleado = this.CodEmpleado;
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Crear", nuevoViewModel);
        }

        [HttpPost]
        public ActionResult Crear(CrearPrestacionPensionadoViewModel crearViewModel)
        {
            try
            {
                using (var bl = new PrestacionPensionadoPrc(Motor))
                {
                    CargarListaTipoPrestacionPadre();
                    // The first dash-separated segment of CodigoEnlace is used as the benefit type
                    // code; for "12-34" the tramite list is loaded for 12. A non-numeric segment
                    // makes Convert.ToDecimal throw FormatException, which the general catch
                    // handles.
                    CargarListaTipoTramite(Convert.ToDecimal(crearViewModel.CodigoEnlace.Split('-')[0]));

                    UsuarioExterno_M UsuarioExterno_M = null;
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        UsuarioExterno_M = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    var codProceso = bl.CrearProcesoPrestacion(crearViewModel, UsuarioExterno_M);
                    // OP carries the value Encriptar returns for "EDITAR". The Solicitud GET
                    // action compares against the same call to decide whether the request opens in
                    // edit mode.
                    var OP1 = Motor.Seguridad.Encriptar("EDITAR");
                    // Permanent redirect (HTTP 301) to the request screen of the newly created
                    // process.
                    return RedirectToActionPermanent("Solicitud", new { codProceso, OP = OP1 });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                // The inner exception's message is appended directly after the outer one, with no
                // separator.
                var mensaje = ex.Message;
                if (ex.InnerException != null)
                {
                    mensaje += ex.InnerException.Message;
                }
                Mensajes.Agregar(mensaje);
                MostrarMensajes(ex);
            }
            return View("Crear", crearViewModel);
        }

        #endregion

        #region Solicitud

        [HttpGet]
        public ActionResult Solicitud(decimal codProceso, string OP)
        {
            // If loading fails, this empty model is rendered instead.
            var solicitud = new SolicitudPrestacionPensionadoViewModel();
            UsuarioExterno_M UsuarioExterno_M = null;
            try
            {
                using (var bl = new PrestacionPensionadoPrc(Motor))
                {
                    CargarListasSolicitud();

                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        UsuarioExterno_M = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    solicitud = bl.CargarSolicitud(codProceso, UsuarioExterno_M);
                    // EsEditar is true only when OP equals the value produced for "EDITAR". Any
                    // other or missing OP opens the request without edit mode.
                    solicitud.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(solicitud);
        }

        [HttpPost]
        public ActionResult Solicitud(SolicitudPrestacionPensionadoViewModel solicitud)
        {
            try
            {
                UsuarioExterno_M UsuarioExterno_M = null;
                using (var bl = new PrestacionPensionadoPrc(Motor))
                {
                    CargarListasSolicitud();

                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        UsuarioExterno_M = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    // The posted model is passed through the CargarSolicitud overload and then to
                    // GuardarSolicitud on the same instance, in that order. On success the user
                    // goes back to the search screen.
                    bl.CargarSolicitud(solicitud);
                    bl.GuardarSolicitud(solicitud);

                    return RedirectToAction("Filtro");
                }

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only after an exception; the posted model is redisplayed, and the lists were
            // already loaded at the start of the try block.
            return View(solicitud);
        }

        #endregion

        #region Combos

        private void CargarListaTipoPrestacionPadre(bool agregarItemSeleccionar = false)
        {
            //'Para pagos a nomina para los tipo tramite 1.Inicial 2.Definitivo 3. Adicional 4. Corrección Valor 5. Reajuste Pensional 6. incorporacion
            bool IsPagoNomina = (new List<decimal?> { 1, 2, 3, 4,5,6 }).Contains(SolicitudPrestacion.CodTipoTramite);

            IEnumerable<TipoPrestacionOT_MPE> ids;

            if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
            {
                // An external user's session must also hold "MovitoAcceso". Unboxing a missing
                // value to int throws.
                var motivoAccesoUE = (int)Session["MovitoAcceso"];
                // External users see the OPCIONES 2 benefit types tied to their access motive.
                // Internal users see every OPCIONES 2 type except codes 1 and 6.
                ids = CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && x.CODMOTIVOACCESOUE == motivoAccesoUE).OrderBy(o => o.TIPOPRESTACION);
            }
            else
            {
                ids= CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && x.CODTIPOPRESTACION != 6 && x.CODTIPOPRESTACION != 1).OrderBy(o => o.TIPOPRESTACION);
            }

            // The final filter compares each entry's ESPENSIONADO with the negated payroll flag
            // computed above.
            ViewBag.ListaTipoPrestacionPadre = CargarSelectList(ids.Where(x => x.ESPENSIONADO == !IsPagoNomina),
                "CODTIPOPRESTACION", "TIPOPRESTACION", true, false);
        }

        /// <summary>
        /// JSON endpoint for the cascading dropdown. It returns the list that
        /// CargarListaTipoPrestacion stores in ViewBag and allows GET requests.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            CargarListaTipoPrestacion(codTipoPrestacionPadre);
            return Json(ViewBag.ListaTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// JSON endpoint returning the tramite types enabled for the chosen benefit type, built
        /// through the same ViewBag list.
        /// </summary>
        public ActionResult FiltrarTipoTramite(decimal codTipoPrestacion)
        {
            CargarListaTipoTramite(codTipoPrestacion);
            return Json(ViewBag.ListaTipoTramite, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Loads all five dropdowns used by the request view; both Solicitud actions call it before
        /// touching the process class.
        /// </summary>
        public void CargarListasSolicitud()
        {
            CargarListaTipoFallo();
            CargarListaInstanciasFallo();
            CargarListaTipoParentesco();
            CargarListaTipoDocumento();
            CargarListaTipoRepresentante();
        }

        private void CargarListaTipoRepresentante()
        {
            // A fixed two-entry list whose values are the strings "1" and "2".
            var datos = new[]
            {
                new { Value = "1", Text = "Apoderado" },
                new { Value = "2", Text = "Representante Legal" }
            }.ToList();

            ViewBag.ListaTipoRepresentante = CargarSelectList(datos, "Value", "Text", true);
        }

        private void CargarListaTipoDocumento()
        {
            // Each catalog is fetched through its own short-lived ClasesGeneralesPrc, and its
            // DataSource is converted into a select list.
            using (var bl = new ClasesGeneralesPrc(Motor))
            {
                var listaTipoDocumento = bl.CargarListaTipoDocumento(false, true);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(listaTipoDocumento.DataSource);
            }
        }

        private void CargarListaTipoParentesco()
        {
            using (var bl = new ClasesGeneralesPrc(Motor))
            {
                LsSel listaTipoParentesco = bl.CargarListaTipoParentesco(false, true);
                ViewBag.ListaParentesco = DataSourceASelectList(listaTipoParentesco.DataSource);
            }
        }

        private void CargarListaTipoFallo()
        {
            using (var bl = new ClasesGeneralesPrc(Motor))
            {
                LsSel listaTipoFallo = bl.CargarListaTipoFalloPrestacion(false, true);
                ViewBag.ListaTipoFallo = DataSourceASelectList(listaTipoFallo.DataSource);
            }
        }

        private void CargarListaInstanciasFallo()
        {
            using (var bl = new ClasesGeneralesPrc(Motor))
            {
                LsSel listaInstanciasFallo = bl.CargarListaInstanciasFallo(false, true);
                ViewBag.ListaInstancia = DataSourceASelectList(listaInstanciasFallo.DataSource);
            }
        }

        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            // The configuration value "FILTPRPENOM" is read as comma-separated decimal codes:
            // "3,7" gives [3, 7], and a blank value gives an empty list. An empty segment, as in
            // "3,,7" or a trailing comma, makes decimal.Parse throw FormatException.
            string idsFiltrar = Motor.LeerConfiguracion2("FILTPRPENOM", "");
            var ids = string.IsNullOrWhiteSpace(idsFiltrar) ?
                new List<decimal>() :
                idsFiltrar.Split(',').Select(decimal.Parse).ToList();

            IEnumerable<TipoPrestacionReconocidaItem> datos;
            using (var bl = new PrestacionPensionadoPrc(Motor))
            {
                // Recognized benefits are looked up from the configured codes and the current
                // employee. The parent code received by this method is not used in this call.
                datos = bl.CargarListaPrestacionReconocida(ids, CodEmpleado);
            }

            ViewBag.ListaTipoPrestacion = CargarSelectList(datos, "CODTIPOPRESTACION", "DESCRIPCION", true);
        }

        private void CargarListaTipoTramite(decimal codTipoPrestacion)
        {
            // First step of two: collect the tramite codes linked to this benefit type, excluding
            // links whose HABILITARHL is "N".
            IEnumerable<TipoOTXTipoTramite_MPE> aux = CargarListaPE<TipoOTXTipoTramite_MPE>(
                x => x.CODTIPOPRESTACION == codTipoPrestacion && x.HABILITARHL != "N");
            List<decimal> listId = aux.Select(c => c.CODTIPOTRAMITE).ToList();

            // Second step: keep the tramite catalog rows whose code appears in those links. With
            // no enabled links the resulting list has no catalog rows.
            IEnumerable<TipoTramiteOT_MPE> lista = CargarListaPE<TipoTramiteOT_MPE>(x => listId.Contains(x.CODTIPOTRAMITE));

            ViewBag.ListaTipoTramite = CargarSelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE", true);
        }

        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var bl = new ClasesGeneralesPrc(Motor))
            {
                LsSel listaMotivoDesistimiento = bl.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar);
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(listaMotivoDesistimiento.DataSource);
            }

        }

        #endregion

        #region Crear Proceso

        /// <summary>
        /// Returns a partial view rather than a full page. On failure the error text goes to
        /// ViewBag.MensajeError and the partial is rendered with an empty document list.
        /// </summary>
        public ActionResult CargarDocumentosPP(decimal codPrestacion, decimal codTipoTramite, decimal codTipoPrestacion, decimal codTipoPrestacionPadre)
        {
            var datos = new List<PrestacionDocumentoOT>();
            try
            {
                using (var bl = new PrestacionPensionadoPrc(Motor))
                {
                    datos = bl.CargarDocumentosPrestacion(codPrestacion, codTipoTramite, codTipoPrestacion, codTipoPrestacionPadre);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = $"Error cargando los documentos: {ex.Message}";
            }
            return PartialView("_PrestacionDocumentosOT", datos);
        }

        #endregion

        #region Desistimiento - Gestion Administrativa

        [HttpGet]
        public ActionResult Desistir(decimal codPrestacion)
        {
            // The GET action loads the withdrawal data through PrestacionOTPrc, while the POST
            // saves it through PrestacionPensionadoPrc.
            var solicitud = new DesistirOTViewModel();
            try
            {
                // The reasons list is loaded with its selection entry before the data load, so the
                // view has it even when loading fails.
                CargarListaMotivoDesistimiento(false, true);
                using (var bl = new PrestacionOTPrc(Motor))
                {
                    solicitud = bl.CargarDesistir(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(solicitud);
        }

        [HttpPost]
        public ActionResult Desistir(DesistirOTViewModel desistirModelo)
        {
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (var bl = new PrestacionPensionadoPrc(Motor))
                {
                    // On success the browser is sent to Filtro with CodPrestacion as a route
                    // value, using a permanent redirect. On failure the posted model is
                    // redisplayed with the reasons list already loaded.
                    bl.Desistir(desistirModelo);
                    return RedirectToActionPermanent("Filtro", new { desistirModelo.CodPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(desistirModelo);
        }

        /// <summary>
        /// Partial-view endpoint for the legal representative's details.
        /// </summary>
        public ActionResult CargarDatosRepresentanteLegal(decimal numVinculacion, decimal codPrestacion)
        {
            try
            {
                using (var bl = new PrestacionPensionadoPrc(Motor))
                {
                    var lista = bl.CargarDatosRepresentanteLegal(numVinculacion, codPrestacion);

                    return PartialView("_DatosRepresentanteLegal", lista);
                }
            }
            catch (ApplicationException ex)
            {
                ViewBag.MensajeError = $"Error cargando los documentos: {ex.Message}";
                // Only ApplicationException is turned into an error message with an empty
                // DatosRepresentanteLegal. Any other exception leaves the action unhandled.
                return PartialView("_DatosRepresentanteLegal", new DatosRepresentanteLegal());
            }
        }
        #endregion
    }
}
