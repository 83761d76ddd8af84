/*
 * Serves the MVC screens and AJAX endpoints for periodic novedad records: filtering, creating,
 * editing and deleting them, lookup pop-ups for factor, tercero and afiliado, and managing a
 * novedad's pension links. Each action opens a NovPeriodicaPrc or ClasesGeneralesPrc on the shared
 * Motor inside a using block and makes one processing call. It then turns the result, or the
 * caught exception, into a view, a redirect or a JSON envelope. Dropdown lists live in ViewBag,
 * which does not survive between requests, so every action that returns a view reloads its lists
 * first. Origin code 2 ties a novedad to a record in the Embargo controller, whose key travels in
 * DETORIGEN.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Web;
using NovedadCrear = FendaNo.Modelo.FM.NovedadCrear;
using NovedadEditar = FendaNo.Modelo.FM.NovedadEditar;
using NovedadFiltro = FendaNo.Modelo.FM.NovedadFiltro;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using VinculacionPension_M = FendaNo.Modelo.FM.VinculacionPension_M;

namespace EvbeLio.FM.Web.Controllers
{
    public class NovedadController : FMBaseController
    {
        /// <summary>
        /// Runs for every action of this controller, GET and POST alike; the base hook runs first
        /// and the button setup follows it.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Se configuran los permisos para todas las acciones
            ConfigurarBotones(true, true, true, true, true);
        }

        #region Novedad Periodica

        #region Filtro y Acciones comunes

        /// <summary>
        /// Shows the empty filter form. Only the estado list is needed here, and the EsBDFOMAG flag
        /// is copied into the model for the view.
        /// </summary>
        public ActionResult Filtro()
        {
            CargarListaEstado();

            // The setting is passed on as a raw string, not parsed; if the key is absent
            // AppSettings yields null and EsBDFOMAG is null.
            string pUsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            NovedadFiltro pFiltro = new NovedadFiltro() { EsBDFOMAG = pUsaBDFOMAG };

            return View(pFiltro);
        }

        /// <summary>
        /// Runs the search and stores its result in filtro.ResultadoFiltro. The posted filter is
        /// always redisplayed, so the user's criteria stay on screen. On an exception
        /// ResultadoFiltro keeps whatever value it was posted with and the error is shown through
        /// MostrarMensajes.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(NovedadFiltro filtro)
        {
            try
            {
                // The list is loaded before the search so the view still has its dropdown if the
                // search throws.
                CargarListaEstado();

                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    filtro.ResultadoFiltro = novPeriodicaPrc.CargarFiltroAPI(filtro);
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(filtro);
        }

        /// <summary>
        /// Opens the Editar view in insert mode ("I") with a blank novedad. DetOrigen picks the
        /// entry path. For example, DetOrigen = 15 gives CODORIGEN 2, DETORIGEN 15 and
        /// VieneDeFiltro "N". DetOrigen = 0 gives CODORIGEN 1 and VieneDeFiltro "S". The POST
        /// actions later read these values to decide where to redirect.
        /// </summary>
        public ActionResult Crear(NovedadCrear novPeriodica)
        {
            NovedadEditar pNovedad = new NovedadEditar();
            string pUsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];

            // Set before the try block so the flag reaches the view even when loading the lists or
            // the afiliado fails.
            pNovedad.EsBDFOMAG = pUsaBDFOMAG;
            try
            {
                CargarListaTipoValor();
                if (novPeriodica.DetOrigen > 0)
                {
                    pNovedad.VieneDeFiltro = "N";
                    pNovedad.Modo = "I";
                    pNovedad.NovPeriodica = new NovPeriodica_MFM
                    {
                        CODORIGEN = 2,
                        DETORIGEN = novPeriodica.DetOrigen,
                        CODAFILIADO = novPeriodica.CodAfiliado,
                        CODTERCERO = novPeriodica.CodTercero
                    };
                    // Used only to prefill the afiliado label; if no afiliado is found, the
                    // null-conditional leaves AfiliadoFiltro null instead of throwing.
                    using (NovPeriodicaPrc objAfiliadoPrc = new NovPeriodicaPrc(Motor))
                    {
                        Afiliado_M objAfiliado = objAfiliadoPrc.SeleccionarAfiliadoAPI(novPeriodica.CodAfiliado);
                        pNovedad.AfiliadoFiltro = objAfiliado?.DOCUMENTOYNOMBRE;
                    }
                }
                else
                {
                    pNovedad.VieneDeFiltro = "S";
                    pNovedad.Modo = "I";
                    pNovedad.NovPeriodica = new NovPeriodica_MFM()
                                            {
                                                CODORIGEN = 1
                                            };
                }

            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Editar", pNovedad);
        }

        /// <summary>
        /// Inserts the posted novedad together with its separate Valor field. On success it queues
        /// the "I" success message and redirects. An origin-2 novedad returns to the Embargo editor
        /// for DETORIGEN with vieneDeFiltro "C"; any other origin gets a fresh Crear form. On
        /// failure it re-renders Editar with the posted model, so the user's input is kept.
        /// </summary>
        [HttpPost]
        public ActionResult Crear(NovedadEditar novedadEditar)
        {
            try
            {
                CargarListaTipoValor();
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    decimal pCodNovPrd = novPeriodicaPrc.CrearNovedadAPI(novedadEditar.NovPeriodica, novedadEditar.Valor);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    if (novedadEditar.NovPeriodica.CODORIGEN == 2)
                    {
                        return RedirectToAction("Editar", "Embargo", new { codEmbargo = novedadEditar.NovPeriodica.DETORIGEN, vieneDeFiltro = "C" });
                    }
                    return RedirectToAction("Crear");
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View("Editar", novedadEditar);
        }

        /// <summary>
        /// Loads an existing novedad for editing. VieneDeFiltro comes from the query string and is
        /// stored on the model so the POST can choose its redirect. If loading throws, the view
        /// receives an empty NovedadEditar with VieneDeFiltro unset.
        /// </summary>
        public ActionResult Editar(decimal codNovPeriodica, string vieneDeFiltro)
        {
            NovedadEditar pNovedad = new NovedadEditar();

            try
            {
                CargarListaTipoValor();
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    pNovedad = novPeriodicaPrc.CargarNovedadAPI(codNovPeriodica);
                    // Must come after CargarNovedadAPI, because that call replaces pNovedad with a
                    // new object and would drop a value set earlier.
                    pNovedad.VieneDeFiltro = vieneDeFiltro;
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(pNovedad);
        }

        /// <summary>
        /// Saves the changes and redirects to Embargo only when the novedad has origin 2 and the
        /// edit did not start from the filter. For example, CODORIGEN 2 with VieneDeFiltro "N" goes
        /// to Embargo, while CODORIGEN 2 with "S" goes to Filtro. A null VieneDeFiltro also counts
        /// as "not S".
        /// </summary>
        [HttpPost]
        public ActionResult Editar(NovedadEditar novedadEditar)
        {
            try
            {
                CargarListaTipoValor();
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    novPeriodicaPrc.EditarNovedadAPI(novedadEditar.NovPeriodica, novedadEditar.Valor);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    if (novedadEditar.NovPeriodica.CODORIGEN == 2 && novedadEditar.VieneDeFiltro != "S")
                    {
                        return RedirectToAction("Editar", "Embargo", new { codEmbargo = novedadEditar.NovPeriodica.DETORIGEN, vieneDeFiltro = "C" });
                    }
                    return RedirectToAction("Filtro");
                }
            }
            catch (Exception exEditar)
            {
                MostrarMensajes(exEditar);
            }
            return View(novedadEditar);
        }

        /// <summary>
        /// Serves two kinds of callers, told apart by the HGA query value. "C" gets a full-page
        /// flow with messages and redirects. Any other caller gets JSON with RESULTADO 1 on
        /// success, or RESULTADO 0 and the exception message on failure.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Eliminar(decimal codNovPeriodica)
        {

            // The comparison ignores case, so "c" also matches. A missing HGA gives null, which
            // does not compare equal to "C", so that request takes the JSON path.
            bool pVieneDeConsultar = string.Compare(Request.QueryString["HGA"], "C", true) == 0;

            try
            {
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    novPeriodicaPrc.EliminarNovedadAPI(codNovPeriodica);
                    if (pVieneDeConsultar)
                    {
                        Mensajes.AgregarExitoso("D");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro");
                    }
                    return Json(new { RESULTADO = 1 });
                }
            }
            catch (Exception ex)
            {
                if (pVieneDeConsultar)
                {
                    MostrarMensajes(ex);
                    // Sends the user back to the edit page by swapping the action name in the
                    // current URL. For example, .../Novedad/Eliminar?codNovPeriodica=5&HGA=C
                    // becomes .../Novedad/Editar?codNovPeriodica=5&HGA=C. The edit page receives
                    // its code only if the code travels in the query string. String.Replace
                    // changes every occurrence of the action name in the URL, not just the path
                    // segment.
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                return Json(new { RESULTADO = 0, MENSAJE = ex.Message });
            }
        }

        #endregion

        #region === BuscarFactor ===

        /// <summary>Formulario Buscar - Factor</summary>
        public PartialViewResult BuscarFactor(
            string CampoCodigo = "CodFactor",
            string CampoDescripcion = "Factor",
            string CodFactor = "",
            string Factor = "",
            string CampoEtiqueta = "Factor",
            bool EsRequerido = false)
        {
            // The three lookup partials render the same "Buscar" view. ViewBag carries the form
            // field names, the initial code and description, the label, the required flag and the
            // script built for this entity.
            ViewBag.JsBuscar = BuscarPEJs.BuscarFactorFMIl(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodFactor;
            ViewBag.Descripcion = Factor;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Points the shared partial at the sibling POST action that turns a typed code into
            // its description.
            ViewBag.NombreAccion = Url.Action("BuscarFactorDescripcion");
            return PartialView("Buscar");
        }


        /// <summary>Buscar Descripción por medio de una petición por Ajax</summary>
        [HttpPost]
        public ContentResult BuscarFactorDescripcion(string Codigo)
        {
            // A blank or whitespace code returns empty content without calling the validator.
            // Otherwise the response body is whatever ValidarFactorFM returns.
            string Descripcion = string.Empty;
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Descripcion = clasesGeneralesPrc.ValidarFactorFM(Codigo);
            }
            return Content(Descripcion);
        }

        #endregion

        #region === BuscarTercero ===

        /// <summary>Formulario Buscar - Novedad Periodica</summary>
        public PartialViewResult BuscarTercero(
            string CampoCodigo = "CodTercero",
            string CampoDescripcion = "Tercero",
            string CodTercero = "",
            string Tercero = "",
            string CampoEtiqueta = "Tercero",
            bool EsRequerido = false)
        {
            // Same layout as BuscarFactor, but wired to the tercero script and to
            // BuscarTerceroDescripcion.
            ViewBag.JsBuscar = BuscarPEJs.BuscarTerceroFM(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodTercero;
            ViewBag.Descripcion = Tercero;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarTerceroDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>Buscar la descripción del Tercero</summary>
        [HttpPost]
        public ContentResult BuscarTerceroDescripcion(string Codigo)
        {
            // Same empty-code rule as the factor lookup, answered by ValidarTerceroFM.
            string Descripcion = string.Empty;
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Descripcion = clasesGeneralesPrc.ValidarTerceroFM(Codigo);
            }
            return Content(Descripcion);
        }
        #endregion

        #region === BuscarAfiliado ===

        /// <summary>Formulario Buscar - Novedad Periodica</summary>
        public PartialViewResult BuscarAfiliado(
            string CampoCodigo = "CodAfiliado",
            string CampoDescripcion = "Afiliado",
            string CodAfiliado = "",
            string Afiliado = "",
            string CampoEtiqueta = "Afiliado",
            bool EsRequerido = false)
        {
            // Same layout again, using the BuscarAfiliado script and BuscarAfiliadoDescripcion.
            ViewBag.JsBuscar = BuscarPEJs.BuscarAfiliado(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodAfiliado;
            ViewBag.Descripcion = Afiliado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarAfiliadoDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>Buscar la descripción del Afiliado</summary>
        [HttpPost]
        public ContentResult BuscarAfiliadoDescripcion(string Codigo)
        {
            // Same empty-code rule, answered by ValidarAfiliado.
            string Descripcion = string.Empty;
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Descripcion = clasesGeneralesPrc.ValidarAfiliado(Codigo);
            }
            return Content(Descripcion);
        }
        #endregion

        /// <summary>
        /// Searches afiliados by free text for client-side use. A null result becomes an empty
        /// array, so a successful response always has Resultado "S" and an Afiliados array.
        /// Failures return Resultado "N" with the exception message and are also passed to
        /// MostrarMensajes.
        /// </summary>
        [HttpPost]
        public JsonResult ConsultarAfiliado(string pTextoABuscar)
        {
            try
            {
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    List<Afiliado_M> pIdentidad = novPeriodicaPrc.SeleccionarAfiliadosAPI(pTextoABuscar);
                    return Json(new
                    {
                        Resultado = "S",
                        Afiliados = (pIdentidad ?? new List<Afiliado_M>()).ToArray()
                    });
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return Json(new
                {
                    Resultado = "N",
                    Mensaje = ex.Message
                });
            }
        }
        #region Privados
        /// <summary>
        /// Fills the value-type dropdown: "F" for a fixed value and "P" for a percentage. The
        /// leading item has an empty Value, so a form with no choice posts an empty string. Every
        /// create and edit action calls this before any view can be returned.
        /// </summary>
        private void CargarListaTipoValor()
        {
            List<SelectListItem> pListaTipoValor = new List<SelectListItem>
            {
                new SelectListItem{ Text = "(seleccionar)", Value = "" },
                new SelectListItem{ Text = "Fijo", Value = "F" },
                new SelectListItem{ Text = "Porcentaje", Value = "P" },
            };
            ViewBag.ListaTipoValor = pListaTipoValor;
        }
        #endregion
        #endregion

        #region Vinculacion Pension
        /// <summary>
        /// Builds the pension-link partial for one novedad and afiliado. Links not yet associated
        /// feed a dropdown of candidates, and associated ones are listed separately. On an
        /// exception the partial still renders, with the message in ViewBag.MensajeError and the
        /// model left as returned or as a new empty one.
        /// </summary>
        public ActionResult CargarVinculacionPension(decimal codNovedad, decimal codAfiliado, string usuarioConfirmar)
        {
            VinculacionPension_M model = new VinculacionPension_M();
            try
            {
                // Loaded before the processing call so the estado dropdown exists even if that
                // call fails.
                CargarListaVinculacionPension();
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    model = novPeriodicaPrc.CargarVinculacionPensionMA(codNovedad, codAfiliado, usuarioConfirmar);

                    // Dictionary keys are NumVinculacion formatted "#0", so 1234 becomes "1234"
                    // with no decimals. Each text reads "Name (DocType DocNumber) Prestacion -
                    // (short date) [Type State]". ToDictionary throws on duplicate keys, and that
                    // exception is caught below and shown as the error message. A null list makes
                    // the whole expression null.
                    Dictionary<string, string> vinculacionPensionDictionary =
                        model.VinculacionPensionLista
                        ?.Where(x => !x.Asociada)
                        .ToDictionary(x => x.PensionadoInfo.NumVinculacion.ToString("#0"),
                                      x => string.Format("{0} ({1} {2}) {3} - ({4}) [{5} {6}]",
                                                         x.PensionadoInfo.NombreCompleto,
                                                         x.PensionadoInfo.TipoDocumento,
                                                         x.PensionadoInfo.NumDocumento,
                                                         x.PensionadoInfo.CodPrestacion,
                                                         x.PensionadoInfo.FechaIngresoEmpresa.ToShortDateString(),
                                                         x.PensionadoInfo.TipoPrestacion,
                                                         x.PensionadoInfo.VinculacionEstado));


                    // A null dictionary is replaced by an empty one, so the helper always gets a
                    // collection; "(seleccionar)" is passed as the placeholder text.
                    ViewBag.ListaVinculacionPension = DataSourceASelectList(vinculacionPensionDictionary ?? new Dictionary<string, string>(), "(seleccionar)");
                    // Stays null when the model has no list, so the view must handle a null value
                    // here.
                    ViewBag.ListaVinculacionPensionAsociadas = model.VinculacionPensionLista?.Where(x => x.Asociada).ToList();
                }
            }
            catch (Exception ex)
            {
                string pMensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                ViewBag.MensajeError = "Error: " + pMensaje;
            }
            return PartialView("_VinculacionPension", model);
        }

        /// <summary>
        /// Links a pension record to the novedad. It answers Resultado "S", or "N" with the message
        /// built by ObtenerCadenaMensajeException, the same envelope the other pension actions use.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            try
            {
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    novPeriodicaPrc.AgregarNovedadVinculacionPensionMA(codNovedad, numVinculacion);
                    return Json(new { Resultado = "S" });
                }
            }
            catch (Exception ex)
            {
                string pMensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { Resultado = "N", Mensaje = pMensaje });
            }
        }

        /// <summary>
        /// Removes the link between the novedad and the pension record, using the same S/N JSON
        /// envelope.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            try
            {
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    novPeriodicaPrc.EliminarNovedadVinculacionPensionMA(codNovedad, numVinculacion);
                    return Json(new { Resultado = "S" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                string pMensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { Resultado = "N", Mensaje = pMensaje }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Changes a link's estado. The estado dropdown built by CargarListaVinculacionPension uses
        /// the enum's integer values, the same kind of number codEstado carries.
        /// </summary>
        [HttpPost]
        public JsonResult CambiarEstadoNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion, decimal codEstado)
        {
            try
            {
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    novPeriodicaPrc.CambiarEstadoNovedadVinculacionPensionMA(codNovedad, numVinculacion, codEstado);
                    return Json(new { Resultado = "S" });
                }
            }
            catch (Exception ex)
            {
                string pMensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { Resultado = "N", Mensaje = pMensaje });
            }
        }

        /// <summary>
        /// The Text of each item is the enum member name and the Value is its integer formatted
        /// "#0". Renaming or renumbering the enum therefore changes both what the user sees and
        /// what is posted.
        /// </summary>
        private void CargarListaVinculacionPension()
        {
            List<SelectListItem> pListaEstado = new List<SelectListItem>
            {
                new SelectListItem{ Text = "(seleccionar)", Value = "" },
                new SelectListItem{ Text = EnumNovedadVinculacionEstado.Activo.ToString(), Value = ((int)EnumNovedadVinculacionEstado.Activo).ToString("#0") },
                new SelectListItem{ Text = EnumNovedadVinculacionEstado.Inactivo.ToString(), Value = ((int)EnumNovedadVinculacionEstado.Inactivo).ToString("#0") },
            };
            ViewBag.ListaVinculacionPensionEstado = pListaEstado;
        }
        #endregion

        #region Privados
        private void CargarListaEstado()
        {
            List<SelectListItem> pListaEstado = new List<SelectListItem>
            {
                new SelectListItem{ Text = "(todos)", Value = "" },
                new SelectListItem{ Text = "Registrado", Value = "R" },
                new SelectListItem{ Text = "Historico", Value = "H" }
            };
            ViewBag.ListaEstado = pListaEstado;
        }
        #endregion
    }
}
