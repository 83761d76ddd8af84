/*
 * Runs the embargo screens: a filter page, create and edit forms, deletion, attachments with
 * observations, and the lookup widgets those forms embed. Every action that renders a form first
 * reloads its dropdown lists into ViewBag, because ViewBag values do not survive from one request
 * to the next. Creating an embargo redirects to the GET Editar page with HGA = "C", and Eliminar
 * reads the same HGA query value to choose between a redirect and a JSON reply. Every EmbargoPrc
 * or ClasesGeneralesPrc instance is built from Motor inside a using block, so it is disposed
 * within the same request. Failures go either to MostrarMensajes or to a JSON payload whose
 * Resultado field tells the script whether the call succeeded.
 */
namespace EvbeLio.FM.Web.Controllers;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web.Mvc;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EmbargoEditar = FendaNo.Modelo.FM.EmbargoEditar;
using DocumentoEmbargo_M = FendaNo.Modelo.FM.DocumentoEmbargo_M;

/// <summary>
/// Controller de la pantalla <see cref="EvbeLio.FM.Web.Views.Embargo.Filtro"/> y Editar
/// </summary>
public class EmbargoController : FMBaseController
{
    protected override void OnActionExecuting(ActionExecutingContext filterContext)
    {
        base.OnActionExecuting(filterContext);
        // Called after the base hook has run, so this five-flag button setup applies to every
        // action of the controller, including the AJAX and partial-view endpoints.
        ConfigurarBotones(true, true, true, true, true);
    }

    /// <summary>
    /// Acción que llama la vista [Filtro]
    /// </summary>
    /// <returns></returns>
    public ActionResult Filtro()
    {
        // These defaults survive only if the try block throws before the assignments. A missing
        // UsaBDFOMAG key does not throw; the AppSettings indexer returns null, and that null
        // replaces "S".
        string usaBDFOMAG = "S";
        var _EsEsquemaPensionados = false;
        try
        {
            usaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            // If this call throws, usaBDFOMAG has already been read but the state list is not
            // loaded. The filter page still renders, with _EsEsquemaPensionados left false.
            _EsEsquemaPensionados = PensionadoPrc.EsEsquemaPensionado(Motor);
            CargarListaEstado();
        }
        catch (Exception ex)
        {
            MostrarMensajes(ex);
        }

        // The model is built outside the try block, so the view always receives a non-null filter,
        // even after an error.
        var filtro = new EmbargoFiltro()
        {
            EsBDFOMAG = usaBDFOMAG,
            EsEsquemaPensionados = _EsEsquemaPensionados
        };

        return View(filtro);
    }

    /// <summary>
    /// Usado para invocar el método POST para el view <see cref="EvbeLio.FM.Web.Views.Embargo.Filtro"/>
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost]
    public ActionResult Filtro(EmbargoFiltro filtro)
    {
        try
        {
            // The state list is loaded before the query so that it is already in ViewBag if the
            // query then throws and the same view is re-rendered.
            CargarListaEstado();

            using (EmbargoPrc procesoEmbargo = new EmbargoPrc(Motor))
            {
                // Results are stored on the posted filter itself, so the view shows the user's
                // criteria and the matching rows together.
                filtro.ResultadoFiltro = procesoEmbargo.CargarFiltroAPI(filtro);
            }
        }
        catch (Exception ex)
        {
            MostrarMensajes(ex);
        }

        return View(filtro);
    }

    /// <summary>
    /// Usado para invocar el método GET para el view <see cref="EvbeLio.FM.Web.Views.Embargo.Editar"/>
    /// </summary>
    /// <returns></returns>
    public ActionResult Crear()
    {
        // This read sits outside the try block, so an exception raised here is not passed to
        // MostrarMensajes.
        var pUsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
        try
        {
            CargarListaTipoDocumento();
            CargarListaBanco();
            CargarListaCuentaTipo();
            CargarListaEmbargoTipo();
            CargarListaSiNo();
        }
        catch (Exception ex)
        {
            MostrarMensajes(ex);
        }
        // The create form reuses the Editar view. Modo "I" pairs with the "I" success key that the
        // POST Crear adds after a successful insert.
        return View("Editar", new EmbargoEditar { Modo = "I", EsBDFOMAG = pUsaBDFOMAG });
    }

    /// <summary>
    /// Usado para invocar el método POST para el view <see cref="EvbeLio.FM.Web.Views.Embargo.Editar"/>
    /// </summary>
    /// <param name="embargoEditar"></param>
    /// <returns></returns>
    [HttpPost]
    public ActionResult Crear(EmbargoEditar embargoEditar)
    {
        try
        {
            // The lists are reloaded before saving because a failed save returns the Editar view
            // with the posted model, and its dropdowns need these lists.
            CargarListaTipoDocumento();
            CargarListaBanco();
            CargarListaCuentaTipo();
            CargarListaEmbargoTipo();
            CargarListaSiNo();

            using (EmbargoPrc procesoEmbargo = new EmbargoPrc(Motor))
            {
                // Both the Embargo part and the whole wrapper are passed to the process. The
                // returned code is the key used to open the new record for editing.
                var codEmbargo = procesoEmbargo.CrearEmbargoAPI(embargoEditar.Embargo, embargoEditar);
                // Cargar mensaje de exitoso
                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);

                // Sends the user to GET Editar for the new record. HGA = "C" is the same query
                // value that Eliminar compares against to decide whether to redirect or answer
                // with JSON.
                return RedirectToAction("Editar", new { codEmbargo = codEmbargo, HGA = "C" });
            }
        }
        catch (Exception ex)
        {
            MostrarMensajes(ex);
        }

        // Reached only on failure: the posted model is rendered again, so the user's input is
        // kept.
        return View("Editar", embargoEditar);
    }

    /// <summary>
    /// Usado para invocar el método GET para el view <see cref="EvbeLio.FM.Web.Views.Embargo.Editar"/>
    /// </summary>
    /// <param name="codEmbargo"></param>
    /// <returns></returns>
    public ActionResult Editar(decimal codEmbargo)
    {
        // An empty model is the fallback if loading fails, so the view never receives null.
        EmbargoEditar embargoEditar = new EmbargoEditar();
        try
        {
            CargarListaTipoDocumento();
            CargarListaBanco();
            CargarListaCuentaTipo();
            CargarListaEmbargoTipo();
            CargarListaSiNo();

            using (EmbargoPrc procesoEmbargo = new EmbargoPrc(Motor))
            {
                // The empty model is replaced only when the load succeeds.
                embargoEditar = procesoEmbargo.CargarEmbargoAPI(codEmbargo);
            }
        }
        catch (Exception ex)
        {
            MostrarMensajes(ex);
        }

        return View(embargoEditar);
    }

    /// <summary>
    /// Usado para invocar el método POST para el view <see cref="EvbeLio.FM.Web.Views.Embargo.Editar"/>
    /// </summary>
    /// <param name="embargoEditar"></param>
    /// <returns></returns>
    [HttpPost]
    public ActionResult Editar(EmbargoEditar embargoEditar)
    {
        try
        {
            CargarListaTipoDocumento();
            CargarListaBanco();
            CargarListaCuentaTipo();
            CargarListaEmbargoTipo();
            CargarListaSiNo();

            // On success the user returns to the filter page, not to the record that was just
            // saved.
            using (EmbargoPrc procesoEmbargo = new EmbargoPrc(Motor))
            {
                // Editar
                procesoEmbargo.EditarEmbargoAPI(embargoEditar.Embargo, embargoEditar);
                // Cargar mensaje de exitoso
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                return RedirectToAction("Filtro");
            }
        }
        catch (Exception ex)
        {
            MostrarMensajes(ex);
        }

        // On failure this redirects to GET Editar, which reloads the stored record. Unlike a
        // failed Crear, the posted changes are not shown again.
        return RedirectToAction("Editar", new { codEmbargo = embargoEditar.Embargo.CODEMBARGO });
    }

    /// <summary>
    /// Usado en eliminar un registro de <see cref="EvbeLio.FM.Web.Views.Embargo.Filtro"/> o  <see cref="EvbeLio.FM.Web.Views.Embargo.Editar"/>
    /// </summary>
    /// <param name="codEmbargo"></param>
    /// <returns></returns>
    [HttpPost]
    [ValidateAntiForgeryToken]
    public ActionResult Eliminar(decimal codEmbargo)
    {
        // The comparison ignores case. "C" and "c" both give true, while a missing HGA value
        // (null) sorts before "C", compares as non-zero, and gives false.
        var HGA = string.Compare(Request.QueryString["HGA"], "C", true) == 0;
        try
        {
            using (EmbargoPrc procesoEmbargo = new EmbargoPrc(Motor))
            {
                // With HGA set, deletion ends in a success message and a redirect to the filter
                // page. Without it, the caller gets JSON { Resultado = 1 }.
                procesoEmbargo.EliminarEmbargoAPI(codEmbargo);

                // Cargar mensaje de exitoso
                if (HGA)
                {
                    Mensajes.AgregarExitoso("D");
                    MostrarMensajes(Mensajes);
                    return RedirectToAction("Filtro");
                }

                return Json(new { Resultado = 1 });
            }
        }
        catch (Exception ex)
        {
            if (HGA)
            {
                MostrarMensajes(ex);
                // Redirects back to the same URL with the action name swapped. For example,
                // ".../Embargo/Eliminar?HGA=C" becomes ".../Embargo/Editar?HGA=C". Replace changes
                // every occurrence of the action name in the URL, not just the path segment.
                return
                    Redirect(Request.Url.AbsoluteUri.Replace(
                    Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
            }

            // Callers that did not send HGA receive the raw exception message as JSON.
            return Json(new { Resultado = 0, Error = ex.Message });
        }
    }

    /// <summary>
    /// Método para cargar la lista de tipo de documento
    /// </summary>
    /// <param name="agregarItemSeleccionar"></param>
    private void CargarListaTipoDocumento(bool agregarItemSeleccionar = true)
    {
        // The four list loaders share one pattern: a fresh ClasesGeneralesPrc, the flags (false,
        // agregarItemSeleccionar, false), and conversion through DataSourceASelectList into a
        // named ViewBag entry. Loading all the form's lists therefore opens four process instances
        // one after another.
        using (EvbeLio.PE.Proceso.ClasesGeneralesPrc process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
        {
            var datos = process.CargarListaTipoDocumento(false, agregarItemSeleccionar, false);
            ViewBag.ListaTipoDocumento = DataSourceASelectList(datos.DataSource);
        }
    }

    /// <summary>
    /// Método para cargar la lista de embargo tipo
    /// </summary>
    /// <param name="agregarItemSeleccionar"></param>
    private void CargarListaEmbargoTipo(bool agregarItemSeleccionar = true)
    {
        using (EvbeLio.PE.Proceso.ClasesGeneralesPrc process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
        {
            var datos = process.CargarListaEmbargoTipo(false, agregarItemSeleccionar, false);
            ViewBag.ListaEmbargoTipo = DataSourceASelectList(datos.DataSource);
        }
    }

    /// <summary>
    /// Método para cargar la lista de banco
    /// </summary>
    /// <param name="agregarItemSeleccionar"></param>
    private void CargarListaBanco(bool agregarItemSeleccionar = true)
    {
        using (EvbeLio.PE.Proceso.ClasesGeneralesPrc process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
        {
            // The bank list comes from the FM-specific variant CargarListaBancoFM.
            var datos = process.CargarListaBancoFM(false, agregarItemSeleccionar, false);
            ViewBag.ListaBanco = DataSourceASelectList(datos.DataSource);
        }
    }

    /// <summary>
    /// Método para cargar la lista de tipo de cuenta
    /// </summary>
    /// <param name="agregarItemSeleccionar"></param>
    private void CargarListaCuentaTipo(bool agregarItemSeleccionar = true)
    {
        using (EvbeLio.PE.Proceso.ClasesGeneralesPrc process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
        {
            var datos = process.CargarListaTipoCuenta(false, agregarItemSeleccionar, false);
            ViewBag.ListaTipoCuenta = DataSourceASelectList(datos.DataSource);
        }
    }

    /// <summary>
    /// Buscar Juzgado
    /// </summary>
    /// <returns></returns>
    public PartialViewResult BuscarJuzgado(
        string CampoCodigo = "CodJuzgado", string CampoDescripcion = "Juzgado",
        string CodJuzgado = "", string Juzgado = "",
        string CampoEtiqueta = "Juzgado", bool EsRequerido = false)
    {
        // The court lookup uses the tercero script BuscarTerceroFM, and its description action
        // validates through ValidarTerceroFM. Court codes and tercero codes are therefore checked
        // by the same routine.
        ViewBag.JsBuscar = BuscarPEJs.BuscarTerceroFM(CampoCodigo, CampoDescripcion);
        ViewBag.CampoCodigo = CampoCodigo;
        ViewBag.CampoDescripcion = CampoDescripcion;
        ViewBag.Codigo = CodJuzgado;
        ViewBag.Descripcion = Juzgado;
        ViewBag.CampoEtiqueta = CampoEtiqueta;
        ViewBag.EsRequerido = EsRequerido;
        // NombreAccion is the URL the shared partial posts a typed code to in order to fetch its
        // description.
        ViewBag.NombreAccion = Url.Action("BuscarJuzgadoDescripcion");

        // All Buscar* actions render the same "Buscar" partial. They differ only in the script and
        // the ViewBag values they supply.
        return PartialView("Buscar");
    }

    /// <summary>
    /// Buscar la descripción de un Juzgado
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public ContentResult BuscarJuzgadoDescripcion(string Codigo)
    {
        string resultado = string.Empty;

        using (EvbeLio.PE.Proceso.ClasesGeneralesPrc process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
        {
            // A null, empty or whitespace code skips the lookup and returns empty content. For
            // example, "   " returns "".
            if (!string.IsNullOrWhiteSpace(Codigo))
                resultado = process.ValidarTerceroFM(Codigo);
        }

        return Content(resultado);
    }

    /// <summary>
    /// Buscar Afiliado
    /// </summary>
    /// <returns></returns>
    public PartialViewResult BuscarAfiliado(
        string CampoCodigo = "CodAfiliado", string CampoDescripcion = "Afiliado",
        string CodAfiliado = "", string Afiliado = "",
        string CampoEtiqueta = "Afiliado", bool EsRequerido = false)
    {
        // The afiliado lookup pairs the BuscarAfiliado script with BuscarAfiliadoDescripcion,
        // which validates through ValidarAfiliado.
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

    /// <summary>
    /// Buscar la descripción de un Afiliado
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public ContentResult BuscarAfiliadoDescripcion(string Codigo)
    {
        string resultado = string.Empty;

        using (EvbeLio.PE.Proceso.ClasesGeneralesPrc process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
        {
            // The same blank-code rule applies here, with ValidarAfiliado doing the check.
            if (!string.IsNullOrWhiteSpace(Codigo))
                resultado = process.ValidarAfiliado(Codigo);
        }

        return Content(resultado);
    }

    /// <summary>
    /// Método para cargar la lista de si no
    /// </summary>
    private void CargarListaSiNo()
    {
        // Built in memory with no data access. The "(Seleccione)" placeholder comes first and
        // carries an empty value, ahead of "S" and "N".
        var lista = new List<SelectListItem>();

        lista.Add(new SelectListItem { Text = "(Seleccione)", Value = "" });
        lista.Add(new SelectListItem { Text = "Si", Value = "S" });
        lista.Add(new SelectListItem { Text = "No", Value = "N" });

        ViewBag.ListaSiNo = lista;
    }

    /// <summary>
    /// Acción para mostrar la lista de Afiliados
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public JsonResult ConsultarAfiliado(string pTextoABuscar)
    {
        try
        {
            using (NovPeriodicaPrc procesoNovPeriodica = new NovPeriodicaPrc(Motor))
            {
                // Afiliado search is served by NovPeriodicaPrc, not EmbargoPrc.
                var afiliados = procesoNovPeriodica.SeleccionarAfiliadosAPI(pTextoABuscar);

                // A null result becomes an empty array, so the script always receives Datos as an
                // array. Resultado here is "S"/"N", whereas most other JSON actions in this
                // controller use 1/0.
                return Json(new { Resultado = "S", Datos = (afiliados ?? new List<EvbeLio.FM.Modelo.Afiliado_M>()).ToArray() });
            }
        }
        catch (Exception ex)
        {
            // The error is both registered through MostrarMensajes and returned in the JSON
            // payload.
            MostrarMensajes(ex);
            return Json(new { Resultado = "N", Error = ex.Message });
        }
    }

    /// <summary>
    /// Método para cargar la lista del documento embargo
    /// </summary>
    /// <returns></returns>
    [HttpGet] // Invocado desde el JS
    public ActionResult CargarDocumentoEmbargo(decimal codEmbargo)
    {
        // The partial's model carries only the embargo key. The uploaded documents are loaded
        // separately by CargarDocumentoEmbargoDet.
        var documentoembargo = new DocumentoEmbargo_M() { CodEmbargo = codEmbargo };
        try
        {
            var listaTipoDocumento = CargarListaFM<TipoDocumentoEmbargo_MFM>();
            // If loading the type list fails, the error text is placed in ViewBag and the partial
            // is still returned, but without a ListaTipoDocumentoEmbargo entry.
            ViewBag.ListaTipoDocumentoEmbargo = CargarSelectList(listaTipoDocumento, "CODTIPODOCUMENTOEMBARGO", "TIPODOCUMENTOEMBARGO", agregarItemSeleccionar: true);
        }
        catch (Exception ex)
        {
            var errorConsultaDoc = UtilHGPrc.ObtenerCadenaMensajeException(ex);
            ViewBag.MensajeErrorDocumentoEmbargo = $"{errorConsultaDoc}";
        }
        return PartialView("_DocumentoEmbargo", documentoembargo);
    }

    /// <summary>
    /// Acción para cargar el documento embargo
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public JsonResult GuardarDocumentoEmbargo()
    {
        try
        {
            // Only a request with no files at all is rejected here. When several are sent, only
            // files[0] is used.
            if (Request.Files.Count == 0)
                return Json(new { Resultado = 0, Error = "No selecciono ningún archivo" });

            var path = "";
            var files = Request.Files;
            var file = files[0];
            // The limit is 5120000 bytes (5000 × 1024), which the message calls 5 Mb. A
            // 5,200,000-byte file is rejected, while a 5,120,000-byte file passes.
            if (file.ContentLength > 5120000)
                return Json(new { Resultado = 0, Error = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

            // Internet Explorer can send the full client path as the file name. Splitting on '\'
            // keeps the last segment, so "C:\docs\auto.pdf" becomes "auto.pdf". Other browsers'
            // names are used as sent.
            if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
            {
                string[] testfiles = file.FileName.Split(new char[] { '\\' });
                path = testfiles[testfiles.Length - 1];
            }
            else
            {
                path = file.FileName;
            }

            using (EmbargoPrc procesoNovEmbargo = new EmbargoPrc(Motor))
            {
                // Convert.ToDecimal returns 0 for a missing (null) form value. A non-numeric value
                // throws FormatException, which the catch turns into a JSON error.
                decimal codEmbargo = Convert.ToDecimal(Request.Form["codEmbargo"]);
                decimal codTipoDocumento = Convert.ToDecimal(Request.Form["codTipoDocumento"]);
                // The request's input stream is handed to the process directly, along with the
                // trimmed file name.
                procesoNovEmbargo.InsertarDocumentoEmbargoApi(codEmbargo, codTipoDocumento, path, file.InputStream);

                return Json(new { Resultado = 1 });
            }
        }
        catch (Exception ex)
        {
            // ObtenerCadenaMensajeException builds the error text, and a fixed prefix is added in
            // front of it.
            var errorInsertar = UtilHGPrc.ObtenerCadenaMensajeException(ex);
            return Json(new { Resultado = 0, Error = $"Error cargando el documento: {errorInsertar}" });
        }
    }

    /// <summary>
    /// Acción para eliminar un documento embargo
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public JsonResult EliminarDocumentoEmbargo(decimal codEmbargo, decimal consecutivo)
    {
        try
        {
            using (EmbargoPrc procesoNovEmbargo = new EmbargoPrc(Motor))
            {
                // A document is identified by the pair of embargo code and consecutivo.
                procesoNovEmbargo.EliminarDocumentoEmbargoApi(codEmbargo, consecutivo);

                return Json(new { Resultado = 1 });
            }
        }
        catch (Exception ex)
        {
            var errorEliminar = UtilHGPrc.ObtenerCadenaMensajeException(ex);
            return Json(new { Resultado = 0, Error = $"Error eliminando el documento: {errorEliminar}" });
        }
    }

    /// <summary>
    /// Método para cargar el detalle del documento del embargo
    /// </summary>
    /// <returns></returns>
    [HttpGet] // Invocado desde el JS
    public ActionResult CargarDocumentoEmbargoDet(decimal codEmbargo)
    {
        // An empty list is the fallback, so the detail partial renders an empty table when loading
        // fails, with the error text in ViewBag.
        List<DocumentoEmbargoItem_M> listaDocumentosEmbargo = new List<DocumentoEmbargoItem_M>();
        try
        {
            using (EmbargoPrc procesoDocumentoEmbargo = new EmbargoPrc(Motor))
            {
                listaDocumentosEmbargo = procesoDocumentoEmbargo.CargarDocumentoEmbargoListaApi(codEmbargo);
            }
        }
        catch (Exception ex)
        {
            string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
            ViewBag.MensajeErrorDocumentoEmbargo = $"Error cargando los documentos: {mensajeError}";
        }

        return PartialView("_DocumentoEmbargoDet", listaDocumentosEmbargo);
    }

    /// <summary>
    /// Acción para cargar los sub embargos que correspondan con beneficiarios
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    public JsonResult CargarEmbargoSubTipo(decimal codEmbargoTipo)
    {
        try
        {
            using (var process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
            {
                // The subtypes are filtered by the chosen embargo type and loaded with the flags
                // (false, true, false). This is the only ClasesGeneralesPrc list call here whose
                // middle flag is fixed at true.
                var datos = process.CargarListaEmbargoSubTipo(codEmbargoTipo, false, true, false);
                List<SelectListItem> FiltroListaEmbargoSubTipo = DataSourceASelectList(datos.DataSource);
                // AllowGet is required because this is a GET action, and ASP.NET MVC refuses to
                // return JSON to a GET request without it. The error path passes the same setting
                // for the same reason.
                return Json(new { Resultado = 1, Datos = FiltroListaEmbargoSubTipo }, JsonRequestBehavior.AllowGet);
            }
        }
        catch (Exception ex)
        {
            var errorCargar = UtilHGPrc.ObtenerCadenaMensajeException(ex);
            return Json(new { Resultado = 0, Error = errorCargar }, JsonRequestBehavior.AllowGet);
        }
    }
    /// <summary>
    /// Buscar ciudad externa
    /// </summary>
    /// <returns></returns>
    public PartialViewResult BuscarCiudadExt(
        string CampoCodigo = "CodCiudad", string CampoDescripcion = "Ciudad",
        string CodCiudad = "", string Ciudad = "",
        string CampoEtiqueta = "Ciudad", bool EsRequerido = false)
    {
        // The external-city lookup pairs the BuscarCiudadExt script with
        // BuscarCiudadExtDescripcion, which validates through ValidarCiudad.
        ViewBag.JsBuscar = BuscarPEJs.BuscarCiudadExt(CampoCodigo, CampoDescripcion);
        ViewBag.CampoCodigo = CampoCodigo;
        ViewBag.CampoDescripcion = CampoDescripcion;
        ViewBag.Codigo = CodCiudad;
        ViewBag.Descripcion = Ciudad;
        ViewBag.CampoEtiqueta = CampoEtiqueta;
        ViewBag.EsRequerido = EsRequerido;
        ViewBag.NombreAccion = Url.Action("BuscarCiudadExtDescripcion");

        return PartialView("Buscar");
    }

    /// <summary>
    /// Buscar la descripción de una ciudad externa
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public ContentResult BuscarCiudadExtDescripcion(string Codigo)
    {
        string resultado = string.Empty;

        using (EvbeLio.PE.Proceso.ClasesGeneralesPrc process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
        {
            // The same blank-code rule applies here, with ValidarCiudad doing the check.
            if (!string.IsNullOrWhiteSpace(Codigo))
                resultado = process.ValidarCiudad(Codigo);
        }

        return Content(resultado);
    }

    /// <summary>
    /// Buscar terceros from 3i
    /// </summary>
    /// <returns></returns>
    public PartialViewResult BuscarTercero(
        string CampoCodigo = "CodTercero", string CampoDescripcion = "Tercero",
        string CodTercero = "", string Tercero = "",
        string CampoEtiqueta = "Tercero", bool EsRequerido = false)
    {
        // Same script and validation as BuscarJuzgado, under tercero field names and with its own
        // description action.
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

    /// <summary>
    /// Buscar la descripción de un Tercero
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public ContentResult BuscarTerceroDescripcion(string Codigo)
    {
        string resultado = string.Empty;

        using (EvbeLio.PE.Proceso.ClasesGeneralesPrc process = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor))
        {
            if (!string.IsNullOrWhiteSpace(Codigo))
                resultado = process.ValidarTerceroFM(Codigo);
        }

        return Content(resultado);
    }

    /// <summary>
    /// Método para mostrar la ventana del detalle de la observación
    /// </summary>
    /// <param name="codEmbargo"></param>
    /// <param name="consecutivo"></param>
    /// <returns></returns>
    public ActionResult MostrarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo)
    {
        // No data access happens here. The tuple only carries both keys to the observation window,
        // which then calls CargarDocumentoEmbargoObs.
        var datos = new Tuple<decimal, decimal>(codEmbargo, consecutivo);
        return PartialView("_DocumentoEmbargoObs", datos);
    }

    /// <summary>
    /// Método para cargar el detalle de las observaciones del documento
    /// </summary>
    /// <returns></returns>
    public ActionResult CargarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo)
    {
        var observacionesDocumentoEmbargo = new List<DocumentoEmbargoObs_MFM>();

        try
        {
            using (EmbargoPrc procesoDocumentoEmbargo = new EmbargoPrc(Motor))
            {
                // Observations are selected per document, using the pair of embargo code and
                // consecutivo.
                observacionesDocumentoEmbargo = procesoDocumentoEmbargo.SeleccionarDocumentoEmbargoObsListaApi(codEmbargo, consecutivo);
            }
        }
        catch (Exception ex)
        {
            // This action uses ex.Message directly and the ViewBag key MensajeError, unlike the
            // other document actions, which use ObtenerCadenaMensajeException and
            // MensajeErrorDocumentoEmbargo.
            ViewBag.MensajeError = $"Error: {ex.Message}";
        }

        return PartialView("_DocumentoEmbargoObsDet", observacionesDocumentoEmbargo);
    }

    /// <summary>
    /// Método para agregar las observaciones del documento del embargo
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public JsonResult AgregarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo, string observacion)
    {
        try
        {
            using (EmbargoPrc procesoDocumentoEmbargo = new EmbargoPrc(Motor))
            {
                // The observation text is passed as received.
                procesoDocumentoEmbargo.InsertarDocumentoEmbargoObsApi(codEmbargo, consecutivo, observacion);

                return Json(new { Resultado = 1 });
            }
        }
        catch (Exception ex)
        {
            var errorMensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
            return Json(new { Resultado = 0, Error = errorMensaje });
        }
    }

    /// <summary>
    /// Both Filtro actions call this. The state list has no placeholder item and is sorted by
    /// description rather than by code.
    /// </summary>
    private void CargarListaEstado()
    {
        var novedadVinculacionEstado = CargarListaFM<NovedadVinculacionEstado_MFM>();

        ViewBag.ListaEstado =
            CargarSelectList(novedadVinculacionEstado, "CODNOVEDADVINCULACIONESTADO", "NOVEDADVINCULACIONESTADO",
                agregarItemSeleccionar: false, ordenarPorDescripcion: true);
    }

    /// <summary>
    /// Buscar usuario de 3i
    /// </summary>
    /// <returns></returns>
    public PartialViewResult BuscarUsuario(string CampoCodigo = "Usuario", string CampoDescripcion = "DescripcionUsuario",
         string Usuario = "", string DescripcionUsuario = "", string CampoEtiqueta = "Usuario",
         bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "", bool disabled = false)
    {
        // The user lookup takes its script from BuscarJs.BuscaUsuario_TH with an empty first
        // argument. It also sets three extra ViewBag values (CampoDescripcionHabilitado, Clase,
        // disabled) that the other Buscar* actions do not set.
        ViewBag.JsBuscar = BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
        ViewBag.CampoCodigo = CampoCodigo;
        ViewBag.CampoDescripcion = CampoDescripcion;
        ViewBag.Codigo = Usuario;
        ViewBag.Descripcion = DescripcionUsuario;
        ViewBag.CampoEtiqueta = CampoEtiqueta;
        ViewBag.EsRequerido = EsRequerido;
        ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
        ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
        ViewBag.Clase = Clase;
        ViewBag.disabled = disabled;

        return PartialView("Buscar");
    }

    /// <summary>
    /// Buscar usuario de 3i
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    public ContentResult BuscarUsuarioDescripcion(string Codigo)
    {
        string resultado = string.Empty;

        // Unlike the other description lookups, this one uses the PP-namespace ClasesGeneralesPrc
        // and calls ValidarUsuario with false as its second argument.
        using (EvbeLio.PP.Proceso.ClasesGeneralesPrc process = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
        {
            if (!string.IsNullOrWhiteSpace(Codigo))
                resultado = process.ValidarUsuario(Codigo, false);
        }

        return Content(resultado);
    }
}
