/*
 * Serves as the shared base for the PE web controllers: it turns tables, dictionaries and typed
 * lists into dropdown items, renders the common search and header partial views, and exposes AJAX
 * actions for prestation documents, cuota parte supports, edict files, observations,
 * motivo/considerativa/resolutiva texts and manual factors. Each action opens a process object
 * over the inherited Motor in a using block, calls it, and maps the outcome to a partial view, a
 * file stream or JSON carrying exito 1 or 0. Most uploads check the first posted file, store it
 * through PrestacionDocumentoNasPrc and then record it; deletes remove the record before the
 * stored file.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using ActoNotifAuxilio_MPE = FendaNo.Modelo.PE.ActoNotifAuxilio_MPE;
using ActoNotifPension_MPE = FendaNo.Modelo.PE.ActoNotifPension_MPE;
using ActoNotificaPresOT_MPE = FendaNo.Modelo.PE.ActoNotificaPresOT_MPE;
using CuotasPartesOT_MPE = FendaNo.Modelo.PE.CuotasPartesOT_MPE;
using CuotasPartesPension_MPE = FendaNo.Modelo.PE.CuotasPartesPension_MPE;
using DatosEmpleadoInfo = FendaNo.Modelo.PE.DatosEmpleadoInfo;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionCarpetaEnum = FendaNo.Modelo.PE.PrestacionCarpetaEnum;
using PrestacionDocOT_MPE = FendaNo.Modelo.PE.PrestacionDocOT_MPE;
using PrestacionDocPension_MPE = FendaNo.Modelo.PE.PrestacionDocPension_MPE;
using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;
using PrestacionObs_MPE = FendaNo.Modelo.PE.PrestacionObs_MPE;
using PrestacionPension_MPE = FendaNo.Modelo.PE.PrestacionPension_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Declares no fields of its own; every action reaches the data layer through Motor, inherited
    /// from HGBaseController or above. The actions are public and inherited, so each derived
    /// controller exposes them under its own route, and the Url.Action calls in the search actions
    /// resolve against that derived controller.
    /// </summary>
    public class PEBaseController : HGBaseController
    {
        /// <summary>
        /// Maps each row to one item, reading the column "Codigo" into Value and "Descripcion" into
        /// Text with ToString, in row order. A null or empty table yields an empty list rather than
        /// null, so callers can bind the result directly. A table lacking either column makes the
        /// DataRow indexer throw, and a DBNull cell becomes an empty string.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> list = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a new PEListaPrc over Motor on every call and returns whatever its
        /// ObtenerLista&lt;T&gt; yields, unfiltered. CargarOtrosDocumentos and the four lookups in
        /// CargarListasFactorManual use this overload and, where needed, filter afterwards in
        /// memory.
        /// </summary>
        protected IEnumerable<T> CargarListaPE<T>() where T : class
        {
            PEListaPrc obtenerLista = new PEListaPrc(Motor);
            return obtenerLista.ObtenerLista<T>();
        }

        /// <summary>
        /// Same as the parameterless overload, but the predicate is handed over as an expression
        /// tree rather than a compiled delegate, so PEListaPrc receives it in a form it can inspect
        /// and not only run.
        /// </summary>
        protected IEnumerable<T> CargarListaPE<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            PEListaPrc obtenerLista = new PEListaPrc(Motor);
            return obtenerLista.ObtenerLista(filtro);
        }

        /// <summary>
        /// Builds dropdown items from typed objects by naming the properties used for Value and
        /// Text. With quitarDecimales set and a non-empty list, values are read through
        /// ObtenerValor, which drops the fraction of decimal properties: a code of 12.00m becomes
        /// "12" instead of "12.00". Otherwise the MVC SelectList reads the same properties and
        /// formats them itself. Either way the private overload adds the optional leading
        /// placeholder.
        /// </summary>
        protected IEnumerable<SelectListItem> CargarSelectList<T>(IEnumerable<T> lista, string valueField, string textField, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false, bool quitarDecimales = false) where T : class
        {
            IEnumerable<SelectListItem> selectList = null;
            // The Any() check sends an empty list to the SelectList branch, which produces no
            // items, so ObtenerValor never runs over an empty sequence; a null lista also takes
            // that branch.
            if (quitarDecimales && lista != null && lista.Any())
            {
                // ToList performs the reflection reads once per item here, so later enumerations
                // of the result reuse the same items instead of reading the properties again.
                selectList = lista.Select(x => new SelectListItem() { Value = ObtenerValor(x, valueField), Text = ObtenerValor(x, textField) }).ToList();
            }
            else
            {
                selectList = new SelectList(lista, valueField, textField);
            }
            return CargarSelectList(selectList, agregarItemSeleccionar, agregarItemTodo, agregarItemNinguno);
        }

        private IEnumerable<SelectListItem> CargarSelectList(IEnumerable<SelectListItem> selectList, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
        {
            var itemSeleccionar = agregarItemSeleccionar ? "(seleccionar)" : agregarItemTodo ? "(todo)" : agregarItemNinguno ? "(ninguno)" : "";
            if (!String.IsNullOrWhiteSpace(itemSeleccionar))
            {
                List<SelectListItem> listaSeleccionar = new List<SelectListItem>()
                {
                    new SelectListItem()
                    {
                        // An empty Value means a form left on the placeholder posts an empty
                        // string for the field instead of a code.
                        Value = "",
                        Text = itemSeleccionar
                    }
                };
                // Union yields the placeholder first and then the list items in their original
                // order. It is lazily evaluated, so selectList is read again each time the result
                // is enumerated, and it drops any item equal, under SelectListItem's default
                // equality, to one already yielded.
                return listaSeleccionar.Union(selectList);
            }
            return selectList;
        }

        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> list = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                list.Add(new SelectListItem() { Value = "", Text = valorInicial });
            foreach (KeyValuePair<string, string> item in diccionario)
            {
                list.Add(new SelectListItem() { Value = item.Key, Text = item.Value });
            }
            return list;
        }

        /// <summary>
        /// Opciones de búsqueda de solicitante de prestaciones
        /// </summary>
        /// <param name="CampoCodigo">Campo código asociado</param>
        /// <param name="CampoDescripcion">Campo descripcion asociado</param>
        /// <param name="CodSolicitante">Código solicitante precargado</param>
        /// <param name="Solicitante">Descripcion solicitante precargado</param>
        /// <param name="CampoEtiqueta">EtiquetaCampo del solicitante</param>
        /// <param name="EsRequerido">Campo requerido</param>
        public PartialViewResult BuscarSolicitante(string CampoCodigo = "CodSolicitante", string CampoDescripcion = "Solicitante", string CodSolicitante = "", string Solicitante = "", string CampoEtiqueta = "Solicitante", bool EsRequerido = false)
        {
            // Prepares the shared "Buscar" partial for a solicitante field: the script from
            // BuscarPEJs is bound to the two given field names, the preloaded code and description
            // fill the inputs, and NombreAccion tells the view which action turns a typed code
            // into its description.
            ViewBag.JsBuscar = BuscarPEJs.BuscarPrestacionSolicitante(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodSolicitante;
            ViewBag.Descripcion = Solicitante;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Url.Action with only an action name resolves against the controller of the current
            // request, so the description lookup goes to the same derived controller that rendered
            // this partial.
            ViewBag.NombreAccion = Url.Action("BuscarSolicitanteDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>
        /// Dado un código de solicitante retorna la descripción del campo
        /// </summary>
        /// <param name="Codigo">Código del solicitante</param>
        /// <returns>Cadena vacía si no se encuentra solicitante</returns>
        [HttpPost]
        public ContentResult BuscarSolicitanteDescripcion(string Codigo)
        {
            // Starts empty so a null or whitespace code returns an empty body without calling
            // ValidarPrestacionSolicitante; the process object is still created and disposed in
            // that case.
            string descripcion = String.Empty;
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    descripcion = proceso.ValidarPrestacionSolicitante(Codigo);
            }
            return Content(descripcion);
        }

        /// <summary>
        /// Same pattern as BuscarSolicitante for an employee field, with defaults
        /// CodEmpleado/Empleado and a script from BuscarPEJs.BuscarEmpleadoInfoPE; the description
        /// lookup goes to BuscarEmpleadoPEDescripcion.
        /// </summary>
        public PartialViewResult BuscarEmpleadoPE(string CampoCodigo = "CodEmpleado", string CampoDescripcion = "Empleado", string CodEmpleado = "", string Empleado = "", string CampoEtiqueta = "Empleado", bool EsRequerido = false)
        {
            ViewBag.JsBuscar = BuscarPEJs.BuscarEmpleadoInfoPE(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarEmpleadoPEDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>
        /// Dado un código de empleado retorna la descripción del campo
        /// </summary>
        /// <param name="Codigo">Código del empleado</param>
        /// <returns>Cadena vacía si no se encuentra empleado</returns>
        [HttpPost]
        public ContentResult BuscarEmpleadoPEDescripcion(string Codigo)
        {
            // A null or whitespace code returns the empty string without calling
            // ValidarEmpleadoInfoPE.
            string descripcion = String.Empty;
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    descripcion = proceso.ValidarEmpleadoInfoPE(Codigo);
            }
            return Content(descripcion);
        }

        /// <summary>
        /// Renders the pension document checklist for one prestation and pension type. On any
        /// exception the partial is still rendered, with an empty list and MensajeError set, so the
        /// client receives HTML instead of an error status. EsAprobacionFinal is assigned only
        /// after the documents load, so on failure the view does not receive it.
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codPrestacion, decimal codTipoPension, string esAprobacionFinal)
        {
            List<PrestacionDocumentoPension> documentos = new List<PrestacionDocumentoPension>();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documentos = prestacionDocumentoPrc.CargarDocumentosPension(codPrestacion, codTipoPension);
                    ViewBag.EsAprobacionFinal = esAprobacionFinal;
                }
            }
            catch (Exception ex)
            {
                // The exception text is shown to the user after a fixed Spanish prefix; nothing is
                // logged at this point.
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentosPension", documentos);
        }

        /// <summary>
        /// Devuelve el mensaje de parámetros de tabla
        /// </summary>
        public ContentResult Mensaje(String codMensaje)
        {
            // Reads a single MENSAJE value from MENSAJE_TPE for the given code, with the code
            // passed through Motor.Sql.Cadena before it is concatenated into the statement. The
            // scalar is turned into text with ToString and sent as the response body.
            return Content(Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE" +
                    " WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje").ToString());
        }

        /// <summary>
        /// Devuelve el valor de configuración
        /// </summary>
        public ContentResult Configuracion2(String codConfiguracion, String valorDefecto)
        {
            // Returns the result of Motor.LeerConfiguracion2 for the given code and default as
            // text/plain; it is the same call CargarListaMetodoEnvioCuotaParte uses for its "S"
            // switches.
            return Content(Motor.LeerConfiguracion2(codConfiguracion, valorDefecto), "text/plain");
        }

        /// <summary>
        /// Loads the economic-prestation header model and renders "_EncabezadoPrestacion". There is
        /// no try/catch, so a failing lookup surfaces as an error response. The view executes after
        /// this method returns, which is after the using block has disposed the process, so the
        /// model must already hold everything the view reads.
        /// </summary>
        public PartialViewResult CargarEncabezadoPrestacion(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                InformacionPrestacion formModel = prestacionEconomicaPrc.CargarInformacionPrestacion(codPrestacionEconomica);
                return PartialView("_EncabezadoPrestacion", formModel);
            }
        }

        /// <summary>
        /// Assembles the pension header in dependency order: the prestation info supplies
        /// NUMVINCULACION, which is needed to load employee and service-time data, and the pension
        /// record supplies the type and procedure codes whose names are then looked up.
        /// NUMVINCULACION.Value throws InvalidOperationException when the info has no value, and a
        /// missing pension or type record makes the property access throw; nothing here catches
        /// either.
        /// </summary>
        public PartialViewResult CargarEncabezadoPension(decimal codPrestacion)
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                PrestacionInfo_MPE prestacionInfo_MPE = prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);
                PrestacionPension_MPE prestacionPension_MPE = prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                DatosEmpleadoInfo datosEmpleadoInfo = prestacionPensionPrc.CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo_MPE.NUMVINCULACION.Value);

                // The lookups return whole records and only their name field is copied onto the
                // employee model, e.g. the TIPOPENSION text for CODTIPOPENSION.
                datosEmpleadoInfo.TipoPrestacion = prestacionPensionPrc.SeleccionarTipoPension(prestacionPension_MPE.CODTIPOPENSION).TIPOPENSION;
                datosEmpleadoInfo.TipoTramite = prestacionPensionPrc.SeleccionarTipoTramite(prestacionPension_MPE.CODTIPOTRAMITEPENSION).TIPOTRAMITEPENSION;
                datosEmpleadoInfo.FechaNacimiento = prestacionPensionPrc.SeleccionarFechaNacimiento(codPrestacion);

                return PartialView("_DatosEmpleadoInfo", datosEmpleadoInfo);
            }
        }

        /// <summary>
        /// Same assembly as the pension header for other procedures, with the OT record in place of
        /// the pension record. Two process objects are needed because the info, employee data and
        /// birth date still come from PrestacionPensionPrc while the type and procedure names come
        /// from PrestacionOTPrc.
        /// </summary>
        public PartialViewResult CargarEncabezadoOT(decimal codPrestacion)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    PrestacionInfo_MPE prestacionInfo_MPE = prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);
                    PrestacionOT_VPE prestacionOT_VPE = prestacionOTPrc.SeleccionarPrestacionOT(codPrestacion);
                    DatosEmpleadoInfo datosEmpleadoInfo = prestacionPensionPrc.CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo_MPE.NUMVINCULACION.Value);

                    // SeleccionarTipoPrestacionOT is called twice: with the parent code for
                    // TipoPrestacion and with the child code for SubTipoPrestacion, so a
                    // prestation whose parent and child codes are equal shows the same text in
                    // both.
                    datosEmpleadoInfo.TipoPrestacion = prestacionOTPrc.SeleccionarTipoPrestacionOT(prestacionOT_VPE.CODTIPOPRESTACIONPADRE).TIPOPRESTACION;
                    datosEmpleadoInfo.SubTipoPrestacion = prestacionOTPrc.SeleccionarTipoPrestacionOT(prestacionOT_VPE.CODTIPOPRESTACION).TIPOPRESTACION;
                    datosEmpleadoInfo.TipoTramite = prestacionOTPrc.SeleccionarTipoTramite(prestacionOT_VPE.CODTIPOTRAMITE).TIPOTRAMITE;
                    datosEmpleadoInfo.FechaNacimiento = prestacionPensionPrc.SeleccionarFechaNacimiento(codPrestacion);

                    return PartialView("_DatosEmpleadoInfo", datosEmpleadoInfo);
                }
            }
        }

        /// <summary>
        /// Streams one stored pension document. The database row supplies two names: NOMBRE locates
        /// the file under the "Pension" folder and gives the MIME type, while NOMBREORIGINAL is the
        /// name the browser saves it as. A missing row or a storage error becomes a plain-text
        /// "Error: ..." body instead of a file.
        /// </summary>
        public ActionResult CargarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionDocPension_MPE documento = prestacionDocumentoPrc.SeleccionarPrestacionDocPension(codPrestacion, codTipoDocumento);
                    // Throwing inside the try routes the not-found case into the same "Error: "
                    // content reply as storage failures.
                    if (documento == null)
                        throw new ApplicationException(String.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    Stream stream = nas.DescargarDocumentoPrestacion(codPrestacion, "Pension", EnumPECarpeta.Prestacion, documento.NOMBRE);
                    var mimeType = MimeTypes.GetContentType(documento.NOMBRE);
                    // The stream is handed to the FileStreamResult, which writes and disposes it
                    // after the action returns, so it is not closed here.
                    return File(stream, mimeType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Records whether a pension document meets a criterion. esAprobacionFinal must be exactly
        /// "S" (case-sensitive) to check the action ACCHWAPR; any other value, null included,
        /// checks ACCHWSOL. The check runs before the save, so if it throws nothing is written and
        /// the client gets exito 0 with the message. The same flag is passed to
        /// GuardarCumplePension, and cumple is stored as "S" or "N".
        /// </summary>
        public JsonResult ActualizarDocumentoPension(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, bool cumple, string esAprobacionFinal)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    var validarEstado = esAprobacionFinal == "S";
                    if (validarEstado)
                    {
                        PrestacionPensionPrc.ValidarEstadoEfecto(Motor, codPrestacion, "ACCHWAPR", true);
                    }
                    else
                    {
                        PrestacionPensionPrc.ValidarEstadoEfecto(Motor, codPrestacion, "ACCHWSOL", true);
                    }

                    var msg = prestacionDocumentoPrc.GuardarCumplePension(codPrestacion, codTipoDocumento, codCriterio, cumple ? "S" : "N", validarEstado);

                    // AllowGet is needed because this action has no HttpPost attribute; without it
                    // MVC refuses to return JSON to a GET request.
                    return Json(new { exito = 1, mensaje = msg }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        protected void CargarListaTipoConsulta()
        {
            var lista = new List<SelectListItem>();
            lista.Add(new SelectListItem() { Value = "T", Text = "Todos" });
            lista.Add(new SelectListItem() { Value = "G", Text = "Gestionar", Selected = true });
            lista.Add(new SelectListItem() { Value = "C", Text = "Consultar" });
            ViewBag.ListaTipoConsulta = lista;
        }

        /// <summary>
        /// Fills both cuota parte dropdowns in ViewBag; estado only affects the status list.
        /// </summary>
        protected void CargarListaCuotasPartes(decimal estado)
        {
            CargarListaEstadoCuotaParte(estado);
            CargarListaMetodoEnvioCuotaParte();
        }

        /// <summary>
        /// Builds the sending-method list from two configuration switches that default to "S" when
        /// unset. Only an exact "S" enables an option, and each option keeps its fixed code whether
        /// or not the other is shown. Example: PREPEN_CP_EMAIL = "N" with PREPEN_CP_CORREO unset
        /// gives "(seleccionar)" and "2" Correo certificado; with both switches off only the
        /// placeholder remains.
        /// </summary>
        protected void CargarListaMetodoEnvioCuotaParte()
        {
            var lista = new List<SelectListItem>();

            lista.Add(new SelectListItem() { Value = "", Text = "(seleccionar)" });
            bool esEmail = Motor.LeerConfiguracion2("PREPEN_CP_EMAIL", "S") == "S";
            if(esEmail)
                lista.Add(new SelectListItem() { Value = "1", Text = "Email" });
            bool esCorreo = Motor.LeerConfiguracion2("PREPEN_CP_CORREO", "S") == "S";
            if (esCorreo)
                lista.Add(new SelectListItem() { Value = "2", Text = "Correo certificado" });

            ViewBag.ListaMetodoEnvioCuotaParte = lista;
        }

        /// <summary>
        /// estado 0 gives a preselected placeholder plus "1" En Consulta. Any other value gives the
        /// five statuses 1 to 5 with "2" Aceptada preselected; the value of estado does not choose
        /// the selection, so estado 3 still preselects Aceptada.
        /// </summary>
        protected void CargarListaEstadoCuotaParte(decimal estado)
        {
            var lista = new List<SelectListItem>();
            if (estado == 0)
            {
                lista.Add(new SelectListItem() { Value = "", Text = "(seleccionar)", Selected = true });
                lista.Add(new SelectListItem() { Value = "1", Text = "En Consulta" });
            }
            else
            {
                lista.Add(new SelectListItem() { Value = "1", Text = "En Consulta" });
                lista.Add(new SelectListItem() { Value = "2", Text = "Aceptada", Selected = true });
                lista.Add(new SelectListItem() { Value = "3", Text = "Negada" });
                lista.Add(new SelectListItem() { Value = "4", Text = "Con Observaciones" });
                lista.Add(new SelectListItem() { Value = "5", Text = "Silencio Administrativo" });
            }
            ViewBag.ListaEstadoCuotaParte = lista;
        }
        
        /// <summary>
        /// Loads the document with its observations and renders the full observation partial. On
        /// error the default-constructed model is rendered with MensajeError set.
        /// </summary>
        public ActionResult MostrarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservacionesPre observaciones = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    observaciones = prestacionDocumentoPrc.CargarDocumentoPre(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoPreObs", observaciones);
        }

        /// <summary>
        /// Same load as MostrarObservaciones, but only the Observaciones collection is rendered,
        /// into the detail partial that the OT and SXM variants also use. After a failed load it
        /// passes Observaciones from the default-constructed model.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservacionesPre observaciones = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    observaciones = prestacionDocumentoPrc.CargarDocumentoPre(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoPreObsDet", observaciones.Observaciones);
        }

        /// <summary>
        /// The model binder builds DocumentoObservacionPre from the posted form. The reply carries
        /// only exito and, on failure, the message; the new row is not returned, and
        /// CargarObservaciones renders the updated list.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacionPre documentoObservacion)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    prestacionDocumentoPrc.InsertarObservaciones(documentoObservacion);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Renders the observations of a whole prestation, keyed only by codPrestacion and read
        /// through PrestacionPrc; on error an empty list is rendered with MensajeError set.
        /// </summary>
        public ActionResult CargarPrestacionObs(decimal codPrestacion)
        {
            List<PrestacionObs_MPE> observacionLista = new List<PrestacionObs_MPE>();
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    observacionLista = prestacionPrc.SeleccionarObservacionLista(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }
            return PartialView("_PrestacionObsDet", observacionLista);
        }

        /// <summary>
        /// Inserts one observation text for the prestation and replies exito 1, or exito 0 with the
        /// exception message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionObs(decimal codPrestacion, string observacion)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.InsertarObservacion(codPrestacion, observacion);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Uploads the support document of a pension cuota parte. Steps run in a fixed order:
        /// reject a request with no files or with a first file over 5120000 bytes, reduce the file
        /// name to its last path segment for IE, check the VALACCCUOPAR action for the prestation,
        /// compute the stored name, write the file through PrestacionDocumentoNasPrc, and only then
        /// record it. A failure at any step is logged with EventoCatch and returned as exito 0.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoCuotaParte()
        {
            try
            {
                if (Request.Files.Count == 0)
                    return Json(new { exito = 0, mensaje = "No selecciono ningún archivo" });

                string fileName = "";
                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];
                // 5120000 is 5000 × 1024 bytes; the comparison is strict, so a file of exactly
                // 5120000 bytes passes and one of 5120001 is rejected. Only files[0] is used;
                // further posted files are ignored.
                if (file.ContentLength > 5120000)
                    return Json(new { exito = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                //Nombre archivo
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    // These browsers can send the full client path as the file name; splitting on
                    // backslash keeps the last segment, e.g. "C:\docs\acta.pdf" gives "acta.pdf".
                    // A name without a backslash comes back unchanged as the single element. Names
                    // from other browsers are taken as sent.
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    // Convert.ToDecimal turns a missing CodPrestacion into 0 instead of throwing,
                    // whereas the decimal.Parse calls on CodFondo below throw for a missing value;
                    // both outcomes end in the catch or in the checks that follow.
                    decimal codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    string codFondo = Request.Form["CodFondo"];

                    // The action check comes first, so if it throws, neither storage nor the
                    // database has been touched.
                    PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCUOPAR");

                    // PrestacionPensionPrc derives the stored name from the client name,
                    // prestation and fund; the client name is kept as well and saved alongside it.
                    string newNombre = prestacionPensionPrc.ObtenerNuevoNombreArchivo(fileName, codPrestacion, codFondo);

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    // The fund code from the form is parsed here and again in the next call;
                    // "Pension" with EnumPECarpeta.CuotaParte selects the storage folder, which
                    // the download and delete actions repeat to reach the same file.
                    nas.CargarDocumentoCuotaParte(codPrestacion, decimal.Parse(codFondo), "Pension", EnumPECarpeta.CuotaParte, file.InputStream, newNombre);

                    // The record is written only after the upload returns, so a failed upload
                    // leaves no database row; both the client name and the generated name are
                    // passed.
                    prestacionPensionPrc.GuardarDocumento(codPrestacion, decimal.Parse(codFondo), fileName, newNombre, EnumPESharepointCarpeta.PrestacionPensionCuotaParte.ToString());
                }
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                // Besides returning the message, this failure is passed to UtilHGPrc.EventoCatch
                // with "EL" and "PrestacionBase".
                UtilHGPrc.EventoCatch(Motor, ex, "EL" , "PrestacionBase");
                return Json(new { exito = 0, mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        /// <summary>
        /// Renders the cuota parte support of one fund and prestation. The model starts as an empty
        /// CuotasPartesPension_MPE so the partial gets an object when loading throws; a null
        /// returned by the process replaces it with null.
        /// </summary>
        public ActionResult CargarDocumentosCuotaParte(decimal codFondo, decimal codPrestacion)
        {
            CuotasPartesPension_MPE cuotasPartes = new CuotasPartesPension_MPE();
            try
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    cuotasPartes = prestacionPensionPrc.ObtenerCuotasPartesPension(codFondo, codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_CuotaParteDocumento", cuotasPartes);
        }

        /// <summary>
        /// Downloads the stored cuota parte support: SOPORTENOMBRE locates the file under the same
        /// "Pension"/CuotaParte folder used on upload and gives the MIME type, and
        /// SOPORTENOMBREORIGINAL becomes the download name. A missing record or storage failure
        /// returns "Error: ..." as text.
        /// </summary>
        public ActionResult CargarDocumentoCuotaParte(decimal codFondo, decimal codPrestacion)
        {
            try
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    CuotasPartesPension_MPE cuotasPartes = prestacionPensionPrc.ObtenerCuotasPartesPension(codFondo, codPrestacion);
                    if (cuotasPartes == null)
                        throw new ApplicationException("No se encontró documento");

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    Stream stream = nas.DescargarDocumentoCuotaParte(codPrestacion, codFondo, "Pension", EnumPECarpeta.CuotaParte, cuotasPartes.SOPORTENOMBRE);
                    var mimeType = MimeTypes.GetContentType(cuotasPartes.SOPORTENOMBRE);
                    return File(stream, mimeType, cuotasPartes.SOPORTENOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Removes a cuota parte support in a set order: check the VALACCCUOPAR action, read the
        /// record to learn the stored file name, delete the database row, then delete the file.
        /// Reading first matters because the name is no longer available once the row is gone; if
        /// the file delete throws, the row has already been removed and the client receives exito
        /// 0.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarDocumentoCuotaParte(decimal codFondo, decimal codPrestacion)
        {
            try
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCUOPAR");

                    CuotasPartesPension_MPE cuotasPartes = prestacionPensionPrc.ObtenerCuotasPartesPension(codFondo, codPrestacion);
                    if (cuotasPartes == null)
                        throw new ApplicationException("No se encontró documento");

                    prestacionPensionPrc.EliminarDocumentoCuotaParte(codFondo, codPrestacion);

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    nas.EliminarDocumentoCuotaParte(codPrestacion, codFondo, "Pension", EnumPECarpeta.CuotaParte, cuotasPartes.SOPORTENOMBRE);


                    return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Opciones de búsqueda de factores
        /// </summary>
        /// <param name="CampoCodigo">Campo código asociado</param>
        /// <param name="CampoDescripcion">Campo descripcion asociado</param>
        /// <param name="CodFactor">Código factor precargado</param>
        /// <param name="Factor">Descripcion factor precargado</param>
        /// <param name="CampoEtiqueta">EtiquetaCampo del factor</param>
        /// <param name="EsRequerido">Campo requerido</param>
        public PartialViewResult BuscarPrestacionFactor(string CampoCodigo = "CodFactor", string CampoDescripcion = "Factor", string CodFactor = "", string Factor = "", string CampoEtiqueta = "Factor", bool EsRequerido = false)
        {
            // Prepares the shared "Buscar" partial for a factor field with
            // BuscarPEJs.BuscarPrestacionFactor; the typed code is resolved through
            // BuscarPrestacionFactorDescripcion on the current controller.
            ViewBag.JsBuscar = BuscarPEJs.BuscarPrestacionFactor(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodFactor;
            ViewBag.Descripcion = Factor;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarPrestacionFactorDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>
        /// Dado un código de factor retorna la descripción del campo
        /// </summary>
        /// <param name="Codigo">Código del factor</param>
        /// <returns>Cadena vacía si no se encuentra factor</returns>
        [HttpPost]
        public ContentResult BuscarPrestacionFactorDescripcion(string Codigo)
        {
            // A null or whitespace code skips ValidarPrestacionFactor and produces an empty body.
            string descripcion = String.Empty;
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    descripcion = proceso.ValidarPrestacionFactor(Codigo);
            }
            return Content(descripcion);
        }

        /// <summary>
        /// Renders the document checklist for other procedures. The three type codes are nullable
        /// and passed on as given, so the process decides what a missing code means.
        /// EsAprobacionFinal is set before loading, so unlike CargarDocumentosSP the view receives
        /// it even when loading fails.
        /// </summary>
        public ActionResult CargarDocumentosSPO(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite, string esAprobacionFinal)
        {
            List<PrestacionDocumentoOT> documentos = new List<PrestacionDocumentoOT>();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    ViewBag.EsAprobacionFinal = esAprobacionFinal;
                    documentos = prestacionDocumentoPrc.CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentosOT", documentos);
        }

        /// <summary>
        /// Same download flow as CargarDocumentoSP, but the row comes from
        /// SeleccionarPrestacionDocOT and the file is looked up under "OtrosTramites" instead of
        /// "Pension".
        /// </summary>
        public ActionResult CargarDocumentoSPO(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionDocOT_MPE documento = prestacionDocumentoPrc.SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
                    if (documento == null)
                        throw new ApplicationException(String.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    Stream stream = nas.DescargarDocumentoPrestacion(codPrestacion, "OtrosTramites", EnumPECarpeta.Prestacion, documento.NOMBRE);
                    var mimeType = MimeTypes.GetContentType(documento.NOMBRE);
                    return File(stream, mimeType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors ActualizarDocumentoPension for other procedures: the "S" flag selects ACCHWAPR
        /// or ACCHWSOL for PrestacionOTPrc.ValidarEstadoEfecto, and the result is saved with
        /// GuardarCumpleOT. The error reply adds codigo = 0 next to exito and mensaje.
        /// </summary>
        public JsonResult ActualizarDocumentoOT(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, bool cumple, string esAprobacionFinal)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    var validarEstado = esAprobacionFinal == "S";
                    if (validarEstado)
                    {
                        PrestacionOTPrc.ValidarEstadoEfecto(Motor, codPrestacion, "ACCHWAPR", true);
                    }
                    else
                    {
                        PrestacionOTPrc.ValidarEstadoEfecto(Motor, codPrestacion, "ACCHWSOL", true);
                    }

                    var msg = prestacionDocumentoPrc.GuardarCumpleOT(codPrestacion, codTipoDocumento, codCriterio, cumple ? "S" : "N", validarEstado);

                    return Json(new { exito = 1, mensaje = msg }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, codigo = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// OT counterpart of MostrarObservaciones: loads through CargarDocumentoPreOT and renders
        /// "_PrestacionDocumentoOTPreObs".
        /// </summary>
        public ActionResult MostrarObservacionesOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservacionesPre observaciones = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    observaciones = prestacionDocumentoPrc.CargarDocumentoPreOT(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoOTPreObs", observaciones);
        }

        /// <summary>
        /// Loads with CargarDocumentoPreOT but renders the same detail partial as the pension
        /// variant, so both kinds of observation list share one view.
        /// </summary>
        public ActionResult CargarObservacionesOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservacionesPre observaciones = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    observaciones = prestacionDocumentoPrc.CargarDocumentoPreOT(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoPreObsDet", observaciones.Observaciones);
        }

        /// <summary>
        /// Reads the same data as CargarEncabezadoOT through the same two processes; only the
        /// partial differs ("_DatosEmpleadoInfoSXM"), so a change to the header lookups has to be
        /// made in both methods.
        /// </summary>
        public PartialViewResult CargarEncabezadoSXM(decimal codPrestacion)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    PrestacionInfo_MPE prestacionInfo_MPE = prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);
                    PrestacionOT_VPE prestacionOT_VPE = prestacionOTPrc.SeleccionarPrestacionOT(codPrestacion);
                    DatosEmpleadoInfo datosEmpleadoInfo = prestacionPensionPrc.CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo_MPE.NUMVINCULACION.Value);

                    datosEmpleadoInfo.TipoPrestacion = prestacionOTPrc.SeleccionarTipoPrestacionOT(prestacionOT_VPE.CODTIPOPRESTACIONPADRE).TIPOPRESTACION;
                    datosEmpleadoInfo.SubTipoPrestacion = prestacionOTPrc.SeleccionarTipoPrestacionOT(prestacionOT_VPE.CODTIPOPRESTACION).TIPOPRESTACION;
                    datosEmpleadoInfo.TipoTramite = prestacionOTPrc.SeleccionarTipoTramite(prestacionOT_VPE.CODTIPOTRAMITE).TIPOTRAMITE;
                    datosEmpleadoInfo.FechaNacimiento = prestacionPensionPrc.SeleccionarFechaNacimiento(codPrestacion);

                    return PartialView("_DatosEmpleadoInfoSXM", datosEmpleadoInfo);
                }
            }
        }

        /// <summary>
        /// Loads exactly what CargarDocumentosSPO loads and renders it with
        /// "_PrestacionDocumentosSXM"; EsAprobacionFinal is again set before loading.
        /// </summary>
        public ActionResult CargarDocumentosSPOSXM(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite, string esAprobacionFinal)
        {
            List<PrestacionDocumentoOT> documentos = new List<PrestacionDocumentoOT>();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    ViewBag.EsAprobacionFinal = esAprobacionFinal;
                    documentos = prestacionDocumentoPrc.CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentosSXM", documentos);
        }

        /// <summary>
        /// Identical to CargarDocumentoSPO: it uses the OT document row and the "OtrosTramites"
        /// folder, so SXM documents are read from the same place as other-procedure documents.
        /// </summary>
        public ActionResult CargarDocumentoSPOSXM(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionDocOT_MPE documento = prestacionDocumentoPrc.SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
                    if (documento == null)
                        throw new ApplicationException(String.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    Stream stream = nas.DescargarDocumentoPrestacion(codPrestacion, "OtrosTramites", EnumPECarpeta.Prestacion, documento.NOMBRE);
                    var mimeType = MimeTypes.GetContentType(documento.NOMBRE);
                    return File(stream, mimeType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Same validation and save as ActualizarDocumentoOT, through PrestacionOTPrc and
        /// GuardarCumpleOT, with the same reply shapes.
        /// </summary>
        public JsonResult ActualizarDocumentoSXM(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, bool cumple,  string esAprobacionFinal)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    var validarEstado = esAprobacionFinal == "S";
                    if (validarEstado)
                    {
                        PrestacionOTPrc.ValidarEstadoEfecto(Motor, codPrestacion, "ACCHWAPR", true);
                    }
                    else
                    {
                        PrestacionOTPrc.ValidarEstadoEfecto(Motor, codPrestacion, "ACCHWSOL", true);
                    }

                    var msg = prestacionDocumentoPrc.GuardarCumpleOT(codPrestacion, codTipoDocumento, codCriterio, cumple ? "S" : "N", validarEstado);

                    return Json(new { exito = 1, mensaje = msg }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, codigo = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// SXM counterpart of MostrarObservacionesOT; the data comes from CargarDocumentoPreOT and
        /// only the partial "_PrestacionDocumentoSXMPreObs" differs.
        /// </summary>
        public ActionResult MostrarObservacionesSXM(decimal codPrestacion, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservacionesPre observaciones = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    observaciones = prestacionDocumentoPrc.CargarDocumentoPreOT(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoSXMPreObs", observaciones);
        }

        /// <summary>
        /// Renders the shared observation detail partial from the OT data, like
        /// CargarObservacionesOT.
        /// </summary>
        public ActionResult CargarObservacionesSXM(decimal codPrestacion, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservacionesPre observaciones = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    observaciones = prestacionDocumentoPrc.CargarDocumentoPreOT(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoPreObsDet", observaciones.Observaciones);
        }

        /// <summary>
        /// Uploads the edict file of a notified act. After the same file checks as the other
        /// uploads, the PrestacionCarpeta form value must appear in PrestacionCarpetaEnum.List();
        /// it then names the storage folder and selects which act process records the file. The
        /// file is written to storage before that selection, so recording is the last step for
        /// Auxilio, Pension, Traslado and Bono.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoEdicto()
        {
            try
            {
                if (Request.Files.Count == 0)
                    return Json(new { exito = 0, mensaje = "No selecciono ningún archivo" });

                string fileName = "";
                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];
                if (file.ContentLength > 5120000)
                    return Json(new { exito = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                //Nombre archivo
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }
                using (ActoNotificacionPrc actoNotificacionPrc = new ActoNotificacionPrc(Motor))
                {
                    decimal codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    decimal codActo = Convert.ToDecimal(Request.Form["CodActo"]);
                    string prestacionCarpeta = Request.Form["PrestacionCarpeta"];
                    // The carpeta is checked before a name is computed or anything is stored,
                    // since it becomes part of the storage path and the routing below; an unknown
                    // value ends the request with exito 0.
                    if (!PrestacionCarpetaEnum.List().Contains(prestacionCarpeta))
                        return Json(new { exito = 0, mensaje = "Carpeta prestación incorrecta" });
                    // ActoNotificacionPrc derives the stored name from the client name,
                    // prestation, act and carpeta.
                    string newNombre = actoNotificacionPrc.ObtenerNuevoNombreArchivo(fileName, codPrestacion, codActo, prestacionCarpeta);
                    
                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    // prestacionCarpeta itself is the folder argument here, where the cuota parte
                    // uploads pass a literal such as "Pension".
                    nas.CargarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta, EnumPECarpeta.Acto, file.InputStream, newNombre);

                    // Each of Auxilio, Pension, Traslado and Bono has its own act process; every
                    // one is given the client name, the stored name and "Acto", the name of
                    // EnumPECarpeta.Acto.
                    if (PrestacionCarpetaEnum.Auxilio.Nombre == prestacionCarpeta)
                    {
                        using (AuxilioActoPrc auxilioActoPrc = new AuxilioActoPrc(Motor))
                        {
                            auxilioActoPrc.GuardarDocumentoEdicto(codPrestacion, codActo, fileName, newNombre, EnumPECarpeta.Acto.ToString());
                        }
                    }
                    else if (PrestacionCarpetaEnum.Pension.Nombre == prestacionCarpeta)
                    {
                        using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                        {
                            //Se busca si es pensión o OtrosTramites
                            PrestacionPension_MPE prestacionPension = prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                            // A null result is taken to mean the prestation belongs to other
                            // procedures and its edict goes to PresOTActoPrc; no further check is
                            // made.
                            if (prestacionPension != null)
                            {
                                //Es pensión
                                using (PensionActoPrc pensionActoPrc = new PensionActoPrc(Motor))
                                {
                                    pensionActoPrc.GuardarDocumentoEdicto(codPrestacion, codActo, fileName, newNombre, EnumPECarpeta.Acto.ToString());
                                }
                            }
                            else
                            {
                                using (PresOTActoPrc presOTActoPrc = new PresOTActoPrc(Motor))
                                {
                                    presOTActoPrc.GuardarDocumentoEdicto(codPrestacion, codActo, fileName, newNombre, EnumPECarpeta.Acto.ToString());
                                }
                            }
                        }
                    }
                    else if (PrestacionCarpetaEnum.Traslado.Nombre == prestacionCarpeta)
                    {
                        using (TrasladoActoPrc trasladoActoPrc = new TrasladoActoPrc(Motor))
                        {
                            trasladoActoPrc.GuardarDocumentoEdicto(codPrestacion, codActo, fileName, newNombre, EnumPECarpeta.Acto.ToString());
                        }
                    }
                    else if (PrestacionCarpetaEnum.Bono.Nombre == prestacionCarpeta)
                    {
                        using (BonoActoPrc bonoActoPrc = new BonoActoPrc(Motor))
                        {
                            bonoActoPrc.GuardarDocumentoEdicto(codPrestacion, codActo, fileName, newNombre, EnumPECarpeta.Acto.ToString());
                        }
                    }
                    else
                    {
                        // Reached only for a carpeta accepted by PrestacionCarpetaEnum.List() but
                        // with no branch above; by this point the file has already been written to
                        // storage.
                        return Json(new { exito = 0, mensaje = "Carpeta prestación no implementada" });
                    }
                }
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                // The reported text comes from ObtenerCadenaMensajeException rather than
                // ex.Message, and unlike the cuota parte upload no EventoCatch call is made.
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = "Error cargando el documento: " + err });
            }
        }

        /// <summary>
        /// Downloads an edict file. Only the Auxilio and Pension carpetas are handled; Traslado and
        /// Bono, which GuardarDocumentoEdicto accepts, get the not-implemented JSON reply. Each
        /// branch reads the act notification for EDICTOARCHIVO, the stored name used for the
        /// storage lookup and MIME type, and EDICTOORIGINAL, the download name.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumentoEdicto(decimal codPrestacion, decimal codActo, String prestacionCarpeta)
        {
            try
            {
                // A bad carpeta is answered with JSON, while failures later in this action come
                // back as plain "Error: " content.
                if (!PrestacionCarpetaEnum.List().Contains(prestacionCarpeta))
                    return Json(new { exito = 0, mensaje = "Carpeta prestación incorrecta" }, JsonRequestBehavior.AllowGet);

                // Both names are filled only inside a branch that finds a row; a missing row
                // throws and an unhandled carpeta returns early, so the download is reached only
                // with values read from a notification.
                string rutaArchivo = String.Empty;
                string documentoOriginal = String.Empty;

                if (PrestacionCarpetaEnum.Auxilio.Nombre == prestacionCarpeta)
                {
                    using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
                    {
                        ActoNotifAuxilio_MPE documento = auxilioPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                        if (documento == null)
                            throw new ApplicationException("No se encontró documento");
                        rutaArchivo = documento.EDICTOARCHIVO;
                        documentoOriginal = documento.EDICTOORIGINAL;
                    }
                }
                else if (PrestacionCarpetaEnum.Pension.Nombre == prestacionCarpeta)
                {
                    using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                    {
                        //Se busca si es pensión o OtrosTramites
                        PrestacionPension_MPE prestacionPension = prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                        // Same pension-or-other-procedures split as on upload: a null pension row
                        // reads the notification from PresOTActoPrc instead.
                        if (prestacionPension != null)
                        {
                            //Es pensión
                            using (PensionActoPrc pensionActoPrc = new PensionActoPrc(Motor))
                            {
                                ActoNotifPension_MPE documento = pensionActoPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                                if (documento == null)
                                    throw new ApplicationException("No se encontró documento");
                                rutaArchivo = documento.EDICTOARCHIVO;
                                documentoOriginal = documento.EDICTOORIGINAL;
                            }
                        }
                        else
                        {
                            using (PresOTActoPrc presOTActoPrc = new PresOTActoPrc(Motor))
                            {
                                ActoNotificaPresOT_MPE documento = presOTActoPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                                if (documento == null)
                                    throw new ApplicationException("No se encontró documento");
                                rutaArchivo = documento.EDICTOARCHIVO;
                                documentoOriginal = documento.EDICTOORIGINAL;
                            }
                        }
                    }
                }
                else
                {
                    return Json(new { exito = 0, mensaje = "Carpeta prestación no implementada" }, JsonRequestBehavior.AllowGet);
                }

                PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                // The storage call gets the same carpeta and EnumPECarpeta.Acto used on upload, so
                // it addresses the folder GuardarDocumentoEdicto wrote to.
                Stream stream = nas.DescargarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta, EnumPECarpeta.Acto, rutaArchivo);
                var mimeType = MimeTypes.GetContentType(rutaArchivo);
                return File(stream, mimeType, documentoOriginal);
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Content("Error: " + err);
            }
        }

        /// <summary>
        /// Deletes an edict file; the anti-forgery attribute requires the POST to carry the token
        /// from the page. The act process's EliminarDocumentoEdicto returns the stored name, which
        /// is then removed from storage; if the storage delete throws, the database call has
        /// already run and the client gets exito 0.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoEdicto(decimal codPrestacion, decimal codActo, String prestacionCarpeta)
        {
            try
            {
                if (!PrestacionCarpetaEnum.List().Contains(prestacionCarpeta))
                    return Json(new { exito = 0, mensaje = "Carpeta prestación incorrecta" }, JsonRequestBehavior.AllowGet);

                string rutaArchivo = String.Empty;
                if (PrestacionCarpetaEnum.Auxilio.Nombre == prestacionCarpeta)
                {
                    using (AuxilioActoPrc auxilioActoPrc = new AuxilioActoPrc(Motor))
                    {
                        rutaArchivo = auxilioActoPrc.EliminarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta);
                    }
                }
                else if (PrestacionCarpetaEnum.Pension.Nombre == prestacionCarpeta)
                {
                    using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                    {
                        //Se busca si es pensión o OtrosTramites
                        PrestacionPension_MPE prestacionPension = prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                        if (prestacionPension != null)
                        {
                            //Es pensión
                            using (PensionActoPrc pensionActoPrc = new PensionActoPrc(Motor))
                            {
                                rutaArchivo = pensionActoPrc.EliminarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta);
                            }
                        }
                        else
                        {
                            using (PresOTActoPrc presOTActoPrc = new PresOTActoPrc(Motor))
                            {
                                rutaArchivo = presOTActoPrc.EliminarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta);
                            }
                        }
                    }
                }
                else
                {
                    // As in the download action, only Auxilio and Pension are handled; a valid
                    // Traslado or Bono carpeta ends here before storage is touched.
                    return Json(new { exito = 0, mensaje = "Carpeta prestación no implementada" }, JsonRequestBehavior.AllowGet);
                }

                PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                nas.EliminarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta, EnumPECarpeta.Acto, rutaArchivo);

                return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = err }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Cuota parte upload for other procedures, with the same checks and order as
        /// GuardarDocumentoCuotaParte but through PrestacionOTPrc and under the
        /// "PensionOT"/CuotaParteOT storage folder. The record is still saved with
        /// EnumPESharepointCarpeta.PrestacionPensionCuotaParte, the same value the pension variant
        /// passes.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoCuotaParteOT()
        {
            try
            {
                if (Request.Files.Count == 0)
                    return Json(new { exito = 0, mensaje = "No selecciono ningún archivo" });

                string fileName = "";
                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];
                // Same strict 5120000-byte limit as the pension upload; only the first file is
                // used.
                if (file.ContentLength > 5120000)
                    return Json(new { exito = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                //Nombre archivo
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    // Same backslash split as the pension upload, keeping only the last path
                    // segment sent by IE.
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    decimal codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    string codFondo = Request.Form["CodFondo"];

                    // PrestacionOTPrc's static check with the same VALACCCUOPAR action as the
                    // pension flow, run before storage or database work.
                    PrestacionOTPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCUOPAR");

                    string newNombre = prestacionOTPrc.ObtenerNuevoNombreArchivo(fileName, codPrestacion, codFondo);

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    nas.CargarDocumentoCuotaParte(codPrestacion, decimal.Parse(codFondo), "PensionOT", EnumPECarpeta.CuotaParteOT, file.InputStream, newNombre);

                    prestacionOTPrc.GuardarDocumento(codPrestacion, decimal.Parse(codFondo), fileName, newNombre,EnumPESharepointCarpeta.PrestacionPensionCuotaParte.ToString());
                }
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new { exito = 0, mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        /// <summary>
        /// Renders the OT cuota parte support; the OT process method is also named
        /// ObtenerCuotasPartesPension but returns the CuotasPartesOT_MPE model expected by
        /// "_CuotaParteOTDocumento".
        /// </summary>
        public ActionResult CargarDocumentosCuotaParteOT(decimal codFondo, decimal codPrestacion)
        {
            CuotasPartesOT_MPE cuotasPartes = new CuotasPartesOT_MPE();
            try
            {
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    cuotasPartes = prestacionOTPrc.ObtenerCuotasPartesPension(codFondo, codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_CuotaParteOTDocumento", cuotasPartes);
        }

        /// <summary>
        /// Download counterpart for other procedures; the folder pair "PensionOT" and
        /// EnumPECarpeta.CuotaParteOT must match what GuardarDocumentoCuotaParteOT used, or the
        /// file is not found.
        /// </summary>
        public ActionResult CargarDocumentoCuotaParteOT(decimal codFondo, decimal codPrestacion)
        {
            try
            {
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    CuotasPartesOT_MPE cuotasPartes = prestacionOTPrc.ObtenerCuotasPartesPension(codFondo, codPrestacion);
                    if (cuotasPartes == null)
                        throw new ApplicationException("No se encontró documento");

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    Stream stream = nas.DescargarDocumentoCuotaParte(codPrestacion, codFondo, "PensionOT", EnumPECarpeta.CuotaParteOT, cuotasPartes.SOPORTENOMBRE);
                    var mimeType = MimeTypes.GetContentType(cuotasPartes.SOPORTENOMBRE);
                    return File(stream, mimeType, cuotasPartes.SOPORTENOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Same check, read, delete-row, delete-file order as EliminarDocumentoCuotaParte, against
        /// the OT process and the "PensionOT" folder.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarDocumentoCuotaParteOT(decimal codFondo, decimal codPrestacion)
        {
            try
            {
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    PrestacionOTPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCUOPAR");

                    CuotasPartesOT_MPE cuotasPartes = prestacionOTPrc.ObtenerCuotasPartesPension(codFondo, codPrestacion);
                    if (cuotasPartes == null)
                        throw new ApplicationException("No se encontró documento");

                    prestacionOTPrc.EliminarDocumentoCuotaParte(codFondo, codPrestacion);

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    nas.EliminarDocumentoCuotaParte(codPrestacion, codFondo, "PensionOT", EnumPECarpeta.CuotaParteOT, cuotasPartes.SOPORTENOMBRE);


                    return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the additional-documents section. The model is built before the try, so the view
        /// gets codPrestacion and puedeEditar even if the type list fails; in that case
        /// ListaTipoOtroDocumento stays unset and the error text goes to MensajeErrorOtroDocumento,
        /// with null turned into "".
        /// </summary>
        [HttpGet]
        public ActionResult CargarOtrosDocumentos(decimal codPrestacion, bool puedeEditar)
        {
            PreOtroDocumento_M model = new PreOtroDocumento_M { CodPrestacion = codPrestacion, PuedeEditar = puedeEditar };

            try
            {
                var listaTipoOtroDocumento = CargarListaPE<TipoPreOtroDocumento_MPE>();
                // The type list gets a "(seleccionar)" first item with an empty value ahead of the
                // loaded types.
                ViewBag.ListaTipoOtroDocumento = CargarSelectList(listaTipoOtroDocumento, "CODTIPOPREOTRODOCUMENTO", "TIPOPREOTRODOCUMENTO", agregarItemSeleccionar: true);
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                ViewBag.MensajeErrorOtroDocumento = err ?? "";
            }

            return PartialView("_PrestacionOtroDocumento", model);
        }

        /// <summary>
        /// Uploads a free-form additional document. File checks match the other uploads, but the
        /// stream and client name go directly to PrestacionPrc.InsertarPreOtroDocumento, so this
        /// action itself makes no storage call and computes no stored name. The form keys here are
        /// "codPrestacion" and "codTipoDocumento".
        /// </summary>
        [HttpPost]
        public JsonResult GuardarOtroDocumento()
        {
            try
            {
                if (Request.Files.Count == 0)
                    return Json(new { exito = 0, mensaje = "No selecciono ningún archivo" });

                string fileName = "";
                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];
                if (file.ContentLength > 5120000)
                    return Json(new { exito = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                //Nombre archivo
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }

                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    // A missing value converts to 0 with Convert.ToDecimal instead of failing
                    // here.
                    decimal codPrestacion = Convert.ToDecimal(Request.Form["codPrestacion"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["codTipoDocumento"]);
                    
                    prestacionPrc.InsertarPreOtroDocumento(codPrestacion, codTipoDocumento, fileName, file.InputStream);
                    
                }

                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = "Error cargando el documento: " + err });
            }
        }

        /// <summary>
        /// Deletes one additional document identified by prestation and consecutivo; on failure
        /// exito 0 carries the text built by ObtenerCadenaMensajeException.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarOtroDocumento(decimal codPrestacion, Decimal consecutivo)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.EliminarPreOtroDocumento(codPrestacion, consecutivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = "Error eliminando el documento: " + err });
            }
        }

        /// <summary>
        /// Renders the list of additional documents; PuedeEditar is set before loading so the view
        /// has it even when loading fails and an empty list is rendered.
        /// </summary>
        [HttpGet]
        public ActionResult CargarOtroDocumentoDet(decimal codPrestacion, bool puedeEditar)
        {
            List<PreOtroDocumentoItem_M> lista = new List<PreOtroDocumentoItem_M>();
            ViewBag.PuedeEditar = puedeEditar;
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    lista = prestacionPrc.CargarPreOtroDocumentoLista(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                ViewBag.MensajeErrorOtroDocumentoDet = "Error cargando los documentos: " + err;
            }
            return PartialView("_PrestacionOtroDocumentoDet", lista);
        }

        /// <summary>
        /// Returns the motivo entries for one prestation and result as JSON with exito 1 and lista;
        /// the list is returned from inside the using block, so the initial empty list is never
        /// sent.
        /// </summary>
        [HttpPost]
        public JsonResult CargarPrestacionMotivo(decimal codPrestacion, decimal codResultado)
        {
            List<PrestacionMotivo_MPE> observacionLista = new List<PrestacionMotivo_MPE>();
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    observacionLista = prestacionPrc.SeleccionarMotivoLista(codPrestacion, codResultado);

                    return Json(new { exito = 1, lista = observacionLista});
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message});
            }
        }

        /// <summary>
        /// Inserts one motivo text under the prestation and result; the new entry is not echoed
        /// back, and CargarPrestacionMotivo returns the current list.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionMotivo(decimal codPrestacion, decimal codResultado,  string motivo)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.InsertarMotivo(codPrestacion, codResultado, motivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Deletes the motivo identified by prestation, result and consecutivo, the three-part key
        /// shared by every delete action in this group.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarPrestacionMotivo(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.EliminarMotivo(codPrestacion, codResultado, consecutivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Same shape as CargarPrestacionMotivo for considerativa entries, read with
        /// PrestacionPrc.SeleccionarConsiderativaLista.
        /// </summary>
        [HttpPost]
        public JsonResult CargarPrestacionConsiderativa(decimal codPrestacion, decimal codResultado)
        {
            List<PrestacionConsiderativa_MPE> observacionLista = new List<PrestacionConsiderativa_MPE>();
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    observacionLista = prestacionPrc.SeleccionarConsiderativaLista(codPrestacion, codResultado);

                    return Json(new { exito = 1, lista = observacionLista });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Inserts one considerativa text for the prestation and result; the reply holds only exito
        /// and, on failure, the message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionConsiderativa(decimal codPrestacion, decimal codResultado, string considerativa)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.InsertarConsiderativa(codPrestacion, codResultado, considerativa);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Deletes one considerativa by its consecutivo within the prestation and result.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarPrestacionConsiderativa(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.EliminarConsiderativa(codPrestacion, codResultado, consecutivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Lists resolutiva entries as JSON; the action is POST-only, so the reply needs no
        /// AllowGet.
        /// </summary>
        [HttpPost]
        public JsonResult CargarPrestacionResolutiva(decimal codPrestacion, decimal codResultado)
        {
            List<PrestacionResolutiva_MPE> observacionLista = new List<PrestacionResolutiva_MPE>();
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    observacionLista = prestacionPrc.SeleccionarResolutivaLista(codPrestacion, codResultado);

                    return Json(new { exito = 1, lista = observacionLista });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Inserts one resolutiva text for the prestation and result.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionResolutiva(decimal codPrestacion, decimal codResultado, string resolutiva)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.InsertarResolutiva(codPrestacion, codResultado, resolutiva);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Deletes one resolutiva by its consecutivo within the prestation and result.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarPrestacionResolutiva(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.EliminarResolutiva(codPrestacion, codResultado, consecutivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Begins the same motivo/considerativa/resolutiva set for economic prestations: the
        /// request and reply shapes are identical, but every call goes through
        /// PrestacionEconomicaPrc and uses separate model types such as
        /// PrestacionEconomicaMotivo_MPE.
        /// </summary>
        [HttpPost]
        public JsonResult CargarPrestacionEconomicaMotivo(decimal codPrestacion, decimal codResultado)
        {
            List<PrestacionEconomicaMotivo_MPE> observacionLista = new List<PrestacionEconomicaMotivo_MPE>();
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    observacionLista = prestacionEconomicaPrc.SeleccionarMotivoLista(codPrestacion, codResultado);

                    return Json(new { exito = 1, lista = observacionLista });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Inserts an economic-prestation motivo under the prestation and result.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionEconomicaMotivo(decimal codPrestacion, decimal codResultado, string motivo)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.InsertarMotivo(codPrestacion, codResultado, motivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Deletes an economic-prestation motivo by prestation, result and consecutivo.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarPrestacionEconomicaMotivo(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.EliminarMotivo(codPrestacion, codResultado, consecutivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Lists economic considerativa entries, typed PresEconomicaConside_MPE, inside the
        /// exito/lista reply.
        /// </summary>
        [HttpPost]
        public JsonResult CargarPrestacionEconomicaConsiderativa(decimal codPrestacion, decimal codResultado)
        {
            List<PresEconomicaConside_MPE> observacionLista = new List<PresEconomicaConside_MPE>();
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    observacionLista = prestacionEconomicaPrc.SeleccionarConsiderativaLista(codPrestacion, codResultado);

                    return Json(new { exito = 1, lista = observacionLista });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Inserts an economic considerativa text.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionEconomicaConsiderativa(decimal codPrestacion, decimal codResultado, string considerativa)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.InsertarConsiderativa(codPrestacion, codResultado, considerativa);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Deletes an economic considerativa by consecutivo.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarPrestacionEconomicaConsiderativa(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.EliminarConsiderativa(codPrestacion, codResultado, consecutivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Lists economic resolutiva entries, typed PresEconomicaResolutiva_MPE.
        /// </summary>
        [HttpPost]
        public JsonResult CargarPrestacionEconomicaResolutiva(decimal codPrestacion, decimal codResultado)
        {
            List<PresEconomicaResolutiva_MPE> observacionLista = new List<PresEconomicaResolutiva_MPE>();
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    observacionLista = prestacionEconomicaPrc.SeleccionarResolutivaLista(codPrestacion, codResultado);

                    return Json(new { exito = 1, lista = observacionLista });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Inserts an economic resolutiva text.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionEconomicaResolutiva(decimal codPrestacion, decimal codResultado, string resolutiva)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.InsertarResolutiva(codPrestacion, codResultado, resolutiva);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Deletes an economic resolutiva by consecutivo.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarPrestacionEconomicaResolutiva(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.EliminarResolutiva(codPrestacion, codResultado, consecutivo);
                    return Json(new { exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }




        /// <summary>
        /// Renders an empty manual-factor form. The four type strings restrict the dropdowns
        /// through CargarListasFactorManual; if loading them throws, MensajeError is set and the
        /// same "_FactorManual" partial is returned with the same empty model, so both paths render
        /// identically apart from the message.
        /// </summary>
        public ActionResult AdicionarFactorManual(string tipoOperacion, string tipoValor, string tipoAgrupacion, string tipoCalculo)
        {
            PrestacionFactorManual_MPE model = new PrestacionFactorManual_MPE();
            try
            {
                
                CargarListasFactorManual(tipoOperacion, tipoValor, tipoAgrupacion, tipoCalculo);
                
                
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                ViewBag.MensajeError = "Error cargando el formulario: " + err;
                return PartialView("_FactorManual", model);
            }
            return PartialView("_FactorManual", model);
        }

        /// <summary>
        /// The model carries the caller's type filters, edit flag and collection code unchanged;
        /// only the factor list is loaded. If loading fails the list property keeps its constructed
        /// value and the message refers to beneficiarios.
        /// </summary>
        public ActionResult CargarFactorManual(decimal codPrestacion, String tipoOperacion, String tipoValor, String tipoAgrupacion, String tipoCalculo, bool puedeModificar, String codColeccionFactor)
        {
            PrestacionFactorManual_M model = new PrestacionFactorManual_M() { 
                TipoOperacion = tipoOperacion, 
                TipoValor = tipoValor, 
                TipoAgrupacion = tipoAgrupacion, 
                TipoCalculo = tipoCalculo, 
                PuedeModificar = puedeModificar,
                CodColeccionFactor = codColeccionFactor};
            try
            {
                using (LiquidacionPrestacionProcesoPrc liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    model.PrestacionFactorManualLista = liquidacionPrestacionProcesoPrc.CargarFactorManualViewModel(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                ViewBag.MensajeError = "Error cargando los beneficiarios: " + err;
            }
            return PartialView("_ListaFactorManual", model);
        }

        /// <summary>
        /// The model binder fills PrestacionFactorManual_MPE from the post and saving is delegated
        /// to LiquidacionPrestacionProcesoPrc.GuardarFactorManual; any exception becomes exito 0
        /// with its message text.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarFactorManual(PrestacionFactorManual_MPE factorManual)
        {
            try
            {
                using (LiquidacionPrestacionProcesoPrc liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    liquidacionPrestacionProcesoPrc.GuardarFactorManual(factorManual);
                }
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = err });
            }
        }

        /// <summary>
        /// Requires the anti-forgery token. The factor is read first, so an unknown code ends with
        /// "No se encontró el Factor" followed by the code, and EliminarFactorManual runs only for
        /// a factor that was found.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarFactorManual(decimal codPrestacion, String codFactor)
        {
            try
            {
                using (LiquidacionPrestacionProcesoPrc liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    PrestacionFactorManual_MPE factorManual = liquidacionPrestacionProcesoPrc.SeleccionarFactorManual(codPrestacion, codFactor);
                    if (factorManual == null)
                        throw new ApplicationException("No se encontró el Factor " + codFactor);

                    liquidacionPrestacionProcesoPrc.EliminarFactorManual(codPrestacion, codFactor);
                }
                return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = err }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the factor strings for the given collection as JSON; the initial empty list is
        /// replaced before it is sent on success.
        /// </summary>
        [HttpPost]
        public JsonResult ListaFactores(String codColeccion)
        {
            List<String> lista = new List<string>();
            try
            {
                using (LiquidacionPrestacionProcesoPrc liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    lista = liquidacionPrestacionProcesoPrc.ListaFactores(codColeccion);
                }
                return Json(new { exito = 1, lista = lista });
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = err });
            }
        }

        /// <summary>
        /// codColeccion is not passed on: ListaConceptos is called without arguments, so the posted
        /// collection has no effect on the result.
        /// </summary>
        [HttpPost]
        public JsonResult ListaConceptos(String codColeccion)
        {
            List<String> lista = new List<string>();
            try
            {
                using (LiquidacionPrestacionProcesoPrc liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    lista = liquidacionPrestacionProcesoPrc.ListaConceptos();
                }
                return Json(new { exito = 1, lista = lista });
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = err });
            }
        }

        /// <summary>
        /// Like ListaConceptos, ignores codColeccion and returns ListaColecciones() unchanged.
        /// </summary>
        [HttpPost]
        public JsonResult ListaColecciones(String codColeccion)
        {
            List<String> lista = new List<string>();
            try
            {
                using (LiquidacionPrestacionProcesoPrc liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    lista = liquidacionPrestacionProcesoPrc.ListaColecciones();
                }
                return Json(new { exito = 1, lista = lista });
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = err });
            }
        }

        /// <summary>
        /// Fills the four manual-factor dropdowns. Each list is loaded in full and then filtered in
        /// memory by a comma-separated code string, and a blank string keeps every row. Codes are
        /// compared as whole numbers formatted with "#0", so tipoOperacion "1,3" keeps rows with
        /// codes 1 and 3; Split does not trim, so "1, 3" keeps only code 1.
        /// </summary>
        public void CargarListasFactorManual(String tipoOperacion, String tipoValor, String tipoAgrupacion, String tipoCalculo)
        {

            var listaTipoOperacion = CargarListaPE<FactorManualTipoOperacion_MPE>();
            // Where is lazy: the split and comparison run when the resulting select list is
            // enumerated, once per row, not at this line.
            listaTipoOperacion = listaTipoOperacion.Where(x => String.IsNullOrWhiteSpace(tipoOperacion) || tipoOperacion.Split(',').Contains(x.CODFACTORMANUALTIPOOPERACION.ToString("#0"))); 
            ViewBag.ListaTipoOperacion = CargarSelectList(listaTipoOperacion, "CODFACTORMANUALTIPOOPERACION", "FACTORMANUALTIPOOPERACION", agregarItemSeleccionar: true);

            var listaTipoValor = CargarListaPE<FactorManualTipoValor_MPE>();
            listaTipoValor = listaTipoValor.Where(x => String.IsNullOrWhiteSpace(tipoValor) || tipoValor.Split(',').Contains(x.CODFACTORMANUALTIPOVALOR.ToString("#0"))); 
            ViewBag.ListaTipoValor = CargarSelectList(listaTipoValor, "CODFACTORMANUALTIPOVALOR", "FACTORMANUALTIPOVALOR", agregarItemSeleccionar: true);

            var listaTipoAgrupacion = CargarListaPE<FactorManualTipoAgrupacion_MPE>();
            listaTipoAgrupacion = listaTipoAgrupacion.Where(x => String.IsNullOrWhiteSpace(tipoAgrupacion) || tipoAgrupacion.Split(',').Contains(x.CODFACTORMANUALTIPOAGRUPACION.ToString("#0"))); 
            ViewBag.ListaTipoAgrupacion = CargarSelectList(listaTipoAgrupacion, "CODFACTORMANUALTIPOAGRUPACION", "FACTORMANUALTIPOAGRUPACION", agregarItemSeleccionar: true);

            var listaTipoCalculo = CargarListaPE<FactorManualTipoCalculo_MPE>();
            listaTipoCalculo = listaTipoCalculo.Where(x => String.IsNullOrWhiteSpace(tipoCalculo) || tipoCalculo.Split(',').Contains(x.CODFACTORMANUALTIPOCALCULO.ToString("#0"))); 
            ViewBag.ListaTipoCalculo = CargarSelectList(listaTipoCalculo, "CODFACTORMANUALTIPOCALCULO", "FACTORMANUALTIPOCALCULO", agregarItemSeleccionar: true);

        }

        /// <summary>
        /// Calls PrestacionInfoPrc.RecargarPrestacionInfo for the prestation and replies with exito
        /// only, plus the message on failure.
        /// </summary>
        [HttpPost]
        public JsonResult RecargarPrestacionInfo(decimal codPrestacion)
        {
            try
            {
                using (PrestacionInfoPrc prestacionInfoPrc = new PrestacionInfoPrc(Motor))
                {
                    prestacionInfoPrc.RecargarPrestacionInfo(codPrestacion);
                }
                return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                String err = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { exito = 0, mensaje = err }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Reads a property by name, ignoring case, from the item's runtime type, so properties
        /// declared on a derived class are found. A missing property or a null value gives an empty
        /// string. Decimal values are truncated toward zero before formatting: 12.75m gives "12"
        /// and -3.9m gives "-3"; a decimal? holding a value boxes as decimal and is truncated too.
        /// Any other type uses its own ToString.
        /// </summary>
        internal static string ObtenerValor<T>(T item, string field) where T : class
        {
            PropertyInfo propiedad = item.GetType().GetProperties().FirstOrDefault(p => String.Equals(p.Name, field, StringComparison.OrdinalIgnoreCase));
            if (propiedad == null)
                return String.Empty;

            object valor = propiedad.GetValue(item);
            if (valor == null)
                return String.Empty;

            if (valor is decimal)
                return Math.Truncate((decimal)valor).ToString();

            return valor.ToString();
        }

    }
}
