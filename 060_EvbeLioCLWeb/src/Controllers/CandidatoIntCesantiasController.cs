/*
 * Serves the MVC screens and AJAX endpoints for InteresesCesantias candidates: filtering the
 * candidate list, starting assignment runs, and managing each assigned record's observations,
 * documents and novedades. Each action creates its own InteresesCesantiasPrc, mostly inside a
 * using block. Each action either renders a view or returns a JSON envelope with Resultado 1 on
 * success, or Resultado 0 plus Mensaje when an exception is caught. Both Consultar actions need
 * the CargarLista helpers to fill the ViewBag drop-downs before rendering. Document files go to
 * IntCesantiasDocumentoNasPrc under a folder key built from the entity and assigned codes, while
 * their records go through InteresesCesantiasPrc.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using MimeTypes = FendaNo.Comun.MimeTypes;

namespace EvbeLio.CL.Web.Controllers
{
    public class CandidatoIntCesantiasController : HGBaseController
    {
        /// <summary>
        /// The base filter logic runs first, then NoImplementaNavegacion is called before every
        /// action in this controller.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        /// <summary>
        /// First load of the filter screen. Modo "I" marks it as the initial visit, and an empty
        /// ConsultarViewModel is rendered even when loading a list throws, because the exception is
        /// only reported through MostrarMensajes.
        /// </summary>
        public ActionResult Consultar()
        {
            try
            {
                ViewBag.Modo = "I";
                CargarListaEsquema();
                CargarListaEstado();
                CargarListaValidarSaldo();
                CargarListaEstadoCandidato();
                CargarListaFallecido();
                CargarListaValidarReportes();
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(new ConsultarViewModel());
        }

        /// <summary>
        /// Every drop-down is reloaded before querying because ViewBag does not carry over between
        /// requests. Modo becomes "U" once a search has been posted, and on failure the posted
        /// model is rendered back unchanged.
        /// </summary>
        [HttpPost]
        public ActionResult Consultar(ConsultarViewModel consultarViewModel)
        {
            try
            {
                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    CargarListaEsquema();
                    CargarListaEstado();
                    CargarListaValidarSaldo();
                    CargarListaEstadoCandidato();
                    CargarListaFallecido();
                    CargarListaValidarReportes();

                    ViewBag.Modo = "U";
                    consultarViewModel.ConsultaLista = prc.CargarFiltro(consultarViewModel);
                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(consultarViewModel);
        }

        /// <summary>
        /// Renders the assignment form with an empty model.
        /// </summary>
        public ActionResult Asignar()
        {
            return View(new AsignarViewModel());
        }

        [HttpPost]
        public ActionResult Asignar(AsignarViewModel asignarViewModel, string asignar, string revertir, string confirmar)
        {
            try
            {
                // All three button values blank means the post did not come from any of the form's
                // action buttons.
                if (string.IsNullOrWhiteSpace(asignar) && string.IsNullOrWhiteSpace(revertir) && string.IsNullOrWhiteSpace(confirmar))
                    throw new ApplicationException("Acción desconocida");

                // An unbound DateTime defaults to year 1, so a missing date fails here, as does
                // any date whose year is 2000 or earlier.
                if(asignarViewModel.Fecha.Year<=2000)
                    throw new ApplicationException("Debe seleccionar una fecha válida");

                // prc is not wrapped in a using block; the background thread started below keeps
                // calling its Asignar method after this action has returned.
                InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor);
                // Priority is asignar, then revertir, then confirmar. With both asignar and
                // revertir filled the mode is "A", and "C" applies only when both are blank, which
                // the check above means confirmar is set.
                string modo = !string.IsNullOrWhiteSpace(asignar) ? "A" : !string.IsNullOrWhiteSpace(revertir) ? "R" : "C";

                // Configuration 6416 read with default "N": the value "N" selects the in-process
                // run, and any other value hands the work to IniciarAsignacionExterna.
                bool asignacionInterna = Motor.LeerConfiguracion(6416, "N") == "N";
                long codigoProceso = 0;
                if (asignacionInterna)
                {
                    // IniciarAsignacion runs synchronously and returns the process code shown to
                    // the user, with 0 as its third argument. Asignar then runs on the same prc
                    // instance in a new thread, so the response does not wait for the assignment
                    // to finish.
                    codigoProceso = prc.IniciarAsignacion(asignarViewModel, modo, 0);
                    Thread thread = new Thread((ThreadStart)prc.Asignar);
                    // Exceptions raised inside the thread are outside this try block and never
                    // reach the catch below.
                    thread.Start();
                }
                else
                {
                    codigoProceso = prc.IniciarAsignacionExterna(asignarViewModel, modo);
                }

                Mensajes.Agregar(string.Format("Se inicio satisfactoriamente el proceso {0}", codigoProceso));
                MostrarMensajes(Mensajes);
                // A successful start leaves for the process status page. Validation or start
                // errors fall through to re-render the form with the posted model.
                return Redirect("~/Default.aspx?IdControl=HG/ProcesoEstadoUC&IDMM=PR&Modo=I");

            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(asignarViewModel);
        }

        /// <summary>
        /// ApplicationException messages are queued as plain Error messages; any other exception
        /// goes through MostrarMensajes(Exception). If the lookup throws, the freshly created empty
        /// model is rendered.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoInteresesCes(decimal codEntidad, decimal codAsignado, decimal codEmpleado)
        {
            ProcesoInteresesCesViewModel model = new ProcesoInteresesCesViewModel();
            try
            {
                using (InteresesCesantiasPrc prcInteresesCes = new InteresesCesantiasPrc(Motor))
                {
                    model = prcInteresesCes.SeleccionarProcesoInteresesCes(codEntidad, codAsignado, codEmpleado);
                }
            }
            catch (ApplicationException exception)
            {
                Mensajes.Agregar(exception.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(this.Mensajes);
            }
            catch (Exception exception)
            {
                MostrarMensajes(exception);
            }
            return View(model);
        }

        /// <summary>
        /// Requires an antiforgery token and POST, so AJAX callers must send the token with the
        /// request. Deletion failures come back as Resultado 0 with the exception text.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Eliminar(decimal codEntidad, decimal codAsignado)
        {
            try
            {
                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    prc.EliminarAsignado(codEntidad, codAsignado);
                    return this.Json(new { Resultado = 1 }, JsonRequestBehavior.DenyGet);
                }
            }
            catch (Exception excepcion)
            {
                return this.Json(new { Resultado = 0, Mensaje = excepcion.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        public ActionResult ConsultarCesantias(decimal codEntidad, decimal codAsignado, decimal codEmpleado)
        {
            // Set before the try so the view has the assigned code even when loading the data
            // fails.
            ViewBag.CodAsignado = codAsignado;

            ConsultarCesantiasViewModel model = new ConsultarCesantiasViewModel();
            try
            {
                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    model = prc.SeleccionarCesantias(codEntidad, codAsignado, codEmpleado);
                }
            }
            catch (ApplicationException exception)
            {
                Mensajes.Agregar(exception.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(this.Mensajes);
            }
            catch (Exception exception)
            {
                MostrarMensajes(exception);
            }

            return View(model);
        }

        private void CargarListaEsquema()
        {
            using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
            {
                List<Esquema_MCL> lista = prc.CargarEsquemaLista();
                Dictionary<string, string> diccionario = lista.ToDictionary(x => x.CODESQUEMA.ToString(), x => x.ESQUEMA);
                ViewBag.ListaEsquema = DiccionarioASelectList(diccionario, "(Todos)");
            }
        }

        /// <summary>
        /// Same shape as the schema list, keyed by CODESTADOASIGNADO; a repeated code also makes
        /// ToDictionary throw.
        /// </summary>
        private void CargarListaEstadoCandidato()
        {
            using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
            {
                List<EstadoAsignado_MFM> lista = prc.SeleccionarEstadoAsignadoLista();
                Dictionary<string, string> diccionario = lista.ToDictionary(x => x.CODESTADOASIGNADO.ToString(), x => x.ESTADOASIGNADO);
                ViewBag.ListaEstadoCandidato = DiccionarioASelectList(diccionario, "(Todos)");
            }
        }

        private void CargarListaEstado()
        {
            List<SelectListItem> lista = new List<SelectListItem>()
                                            {
                                                new SelectListItem() { Text = "(Todos)", Value = "" },
                                                new SelectListItem() { Text = "Activo", Value = "1" },
                                                new SelectListItem() { Text = "Inactivo", Value = "2" }
                                            };
            ViewBag.ListaEstado = lista;
        }

        private void CargarListaValidarSaldo()
        {
            List<SelectListItem> lista = new List<SelectListItem>()
                                            {
                                                new SelectListItem() { Text = "(Todos)", Value = "" },
                                                new SelectListItem() { Text = "Sí", Value = "S" },
                                                new SelectListItem() { Text = "No", Value = "N" }
                                            };
            ViewBag.ListaValidarSaldo = lista;
        }
        /// <summary>
        /// Same S/N options as ListaValidarSaldo, stored under its own ViewBag key for the reports
        /// filter.
        /// </summary>
        private void CargarListaValidarReportes()
        {
            List<SelectListItem> lista = new List<SelectListItem>()
                                            {
                                                new SelectListItem() { Text = "(Todos)", Value = "" },
                                                new SelectListItem() { Text = "Sí", Value = "S" },
                                                new SelectListItem() { Text = "No", Value = "N" }
                                            };
            ViewBag.ListaValidarReportes = lista;
        }

        /// <summary>
        /// Same S/N options again, exposed as ViewBag.ListaFallecido.
        /// </summary>
        private void CargarListaFallecido()
        {
            List<SelectListItem> lista = new List<SelectListItem>()
                                            {
                                                new SelectListItem() { Text = "(Todos)", Value = "" },
                                                new SelectListItem() { Text = "Sí", Value = "S" },
                                                new SelectListItem() { Text = "No", Value = "N" }
                                            };
            ViewBag.ListaFallecido = lista;
        }

        protected List<SelectListItem> DiccionarioASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> retorno = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                retorno.Add(new SelectListItem() { Value = "", Text = valorInicial });

            foreach (var modelo in diccionario)
            {
                retorno.Add(new SelectListItem() { Value = modelo.Key, Text = modelo.Value });
            }
            return retorno;
        }

        /// <summary>
        /// confirmar arrives as an int, and only 1 is passed on as true; 0 or any other number
        /// means false. Null or empty observacion is rejected here, but whitespace-only text passes
        /// IsNullOrEmpty.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservacion(decimal codEntidad, decimal codAsignado, string observacion, int confirmar)
        {
            try
            {
                if (string.IsNullOrEmpty(observacion))
                    throw new ApplicationException("Debe agregar una observación.");

                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    prc.InsertarObservacion(codEntidad, codAsignado, observacion, confirmar == 1);
                    return this.Json(new { Resultado = 1 });
                }
            }
            catch (Exception excepcion)
            {
                return this.Json(new { Resultado = 0, Mensaje = excepcion.Message });
            }
        }

        /// <summary>
        /// AllowGet is needed because MVC refuses to return JSON to GET requests by default. Rows
        /// are projected to Codigo and Descripcion.
        /// </summary>
        [HttpGet]
        public JsonResult CargarObservaciones(decimal codEntidad, decimal codAsignado)
        {
            try
            {
                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    var lista = prc.ConsultarObservacionLista(codEntidad, codAsignado);
                    var nuevaLista = lista.Select(x => new { Codigo = x.CODASIGNADOOBSERVACION, Descripcion = x.OBSERVACION }).ToList();

                    return this.Json(new { Resultado = 1, Lista = nuevaLista }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception excepcion)
            {
                return this.Json(new { Resultado = 0, Mensaje = excepcion.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Only the first posted file is read; the entity and assigned codes come from the same
        /// multipart form.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarDocumento()
        {
            try
            {
                if (Request.Files.Count == 0)
                    throw new ApplicationException("No selecciono ningún archivo");

                string filename = "";
                HttpPostedFileBase file = Request.Files[0];

                // The limit is 5 * 1000 * 1024 = 5,120,000 bytes, a little under 5,242,880, so a
                // file of exactly 5,120,000 bytes is still accepted.
                if (file.ContentLength > 5 * 1000 * 1024)
                    throw new ApplicationException("No puede cargar un archivo cuyo peso supera los 5 Mb");

                // Internet Explorer can post the full client path as FileName, for example
                // C:\docs\a.pdf, so only the part after the last backslash is kept. Other
                // browsers' names are used as sent.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    filename = testfiles[testfiles.Length - 1];
                }
                else
                {
                    filename = file.FileName;
                }

                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    // Convert.ToDecimal returns 0 for a missing (null) form field and throws
                    // FormatException for non-numeric text, which comes back as Resultado 0.
                    decimal codEntidad = Convert.ToDecimal(Request.Form["codEntidad"]);
                    decimal codAsignado = Convert.ToDecimal(Request.Form["codAsignado"]);

                    // Entity 5 and assigned 12 give "EN5AS12". CargarDocumento rebuilds this exact
                    // format to find the file again.
                    string codCarpeta = string.Format("EN{0}AS{1}", codEntidad, codAsignado);
                    // The generated name is used both for storage and for the stored record, while
                    // the uploaded filename is kept as the original name for display and download.
                    string nuevoNombre = prc.ObtenerNuevoNombreArchivo(filename, codCarpeta);

                    IntCesantiasDocumentoNasPrc nasPrc = new IntCesantiasDocumentoNasPrc(Motor);
                    // The upload runs before InsertarDocumento, so an exception from the insert is
                    // reported as Resultado 0 after the file has already been sent to storage.
                    nasPrc.CargarDocumento(codCarpeta, EnumIntCesantiasCarpeta.Candidato, file.InputStream, nuevoNombre);

                    prc.InsertarDocumento(codEntidad, codAsignado, nuevoNombre, filename, EnumIntCesantiasCarpeta.Candidato.ToString());

                    return this.Json(new { Resultado = 1 });
                }
            }
            catch (Exception excepcion)
            {
                return this.Json(new { Resultado = 0, Mensaje = excepcion.Message });
            }
        }

        /// <summary>
        /// Rows are projected to Codigo, Descripcion (the original file name) and Usuario, with
        /// AllowGet for the GET caller.
        /// </summary>
        [HttpGet]
        public JsonResult CargarDocumentos(decimal codEntidad, decimal codAsignado)
        {
            try
            {
                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    var lista = prc.ConsultarDocumentoLista(codEntidad, codAsignado);
                    var nuevaLista = lista.Select(x => new { Codigo = x.CODASIGNADODOCUMENTO, Descripcion = x.NOMBREORIGINAL, Usuario = x.USUARIO }).ToList();

                    return this.Json(new { Resultado = 1, Lista = nuevaLista }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception excepcion)
            {
                return this.Json(new { Resultado = 0, Mensaje = excepcion.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Looks up the record, rebuilds the EN{entity}AS{assigned} folder from it, and reads the
        /// file by RUTA and NOMBRE. The content type is taken from NOMBRE and the file is sent with
        /// NOMBREORIGINAL as the download name. Any failure returns plain text beginning with
        /// "Error: " instead of a file.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumento(decimal codAsignadoDocumento)
        {
            try
            {
                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    AsignadoDocumento_MFM documento = prc.SeleccionarDocumento(codAsignadoDocumento);
                    if (documento == null)
                        throw new ApplicationException(string.Format("Error cargando el documento. Código {0}", codAsignadoDocumento));

                    IntCesantiasDocumentoNasPrc nasPrc = new IntCesantiasDocumentoNasPrc(Motor);
                    string codCarpeta = string.Format("EN{0}AS{1}", documento.CODENTIDAD, documento.CODASIGNADO);
                    var stream = nasPrc.DescargarDocumento(codCarpeta, documento.RUTA, documento.NOMBRE);
                    string contentType = MimeTypes.GetContentType(documento.NOMBRE);

                    return File(stream, contentType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception excepcion)
            {
                return Content("Error: " + excepcion.Message);
            }
        }

        /// <summary>
        /// tipoNovedad, novedad, tipoValor and valor are passed to InsertarNovedad as raw strings,
        /// with no checks in this action.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarNovedad(decimal codEntidad, decimal codAsignado, string tipoNovedad, string novedad, string tipoValor, string valor)
        {
            try
            {

                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    prc.InsertarNovedad(codEntidad, codAsignado, tipoNovedad, novedad, tipoValor, valor);
                    return this.Json(new { Resultado = 1 });
                }
            }
            catch (Exception excepcion)
            {
                return this.Json(new { Resultado = 0, Mensaje = excepcion.Message });
            }
        }

        [HttpGet]
        public JsonResult CargarNovedades(decimal codEntidad, decimal codAsignado)
        {
            try
            {
                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    var lista = prc.ConsultarNovedadLista(codEntidad, codAsignado);
                    // TIPOVALOR "F" formats VALOR with "N" (grouping and two decimals in the
                    // current culture), so 1234.5 shows as "1,234.50" under en-US. Any other type
                    // gets "0.00" plus a percent sign, so 2.5 shows as "2.50%".
                    var nuevaLista = lista.Select(x => new
                                                                                {
                                                                                    Codigo = x.CODASIGNADONOVEDAD, TipoNovedad = x.TIPONOVEDAD, Novedad = x.NOVEDAD, TipoValor = x.TIPOVALOR,
                                                                                    Valor = x.TIPOVALOR == "F" ? x.VALOR.ToString("N"):x.VALOR.ToString("0.00")+"%"
                                                                                }).ToList();

                    return this.Json(new { Resultado = 1, Lista = nuevaLista }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception excepcion)
            {
                return this.Json(new { Resultado = 0, Mensaje = excepcion.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Requires POST and an antiforgery token; the HttpPost attribute already limits the
        /// method, so AllowGet in the responses does not open it to GET.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarNovedad(decimal codAsignadoNovedad)
        {
            try
            {
                using (InteresesCesantiasPrc prc = new InteresesCesantiasPrc(Motor))
                {
                    prc.EliminarNovedad(codAsignadoNovedad);
                    return this.Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception excepcion)
            {
                return this.Json(new { Resultado = 0, Mensaje = excepcion.Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
