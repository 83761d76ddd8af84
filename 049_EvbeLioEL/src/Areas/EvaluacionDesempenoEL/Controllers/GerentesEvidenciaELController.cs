/*
 * Handles editing of evidence for managerial commitments in a performance evaluation, where each
 * record is keyed by evaluation code, employee code and sequence. The GET Editar action loads the
 * commitment dropdown and the view model. The POST Editar action reads uploaded files into byte
 * arrays, fills in defaults, saves through EvaluacionEvidenciaPrc and redirects back to the GET.
 * The JSON and file actions serve the page's asynchronous calls: listing files with per-file edit
 * permission, loading one commitment's evidence, and deleting or downloading a stored file. Every
 * action opens its own EvaluacionEvidenciaPrc over Motor inside a using block, so it is disposed
 * before the response is returned.
 */
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    public class GerentesEvidenciaELController : GerentesBaseController
    {
        [HttpGet]
        public ActionResult Editar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Starts with an empty model so that when loading fails, the catch blocks fall through
            // and the view still renders with it.
            var gerentesEvidenciaViewModel = new GerentesEvidenciaViewModel();
            try
            {
                // EsEvaluador is true when the viewed employee differs from the signed-in user;
                // employee 1050 with user "1050" gives false. A non-numeric user makes
                // Convert.ToDecimal throw, and the general catch handles it.
                ViewBag.EsEvaluador = (codEmpleado != Convert.ToDecimal(Motor.Certificado.Usuario));
                CargarListasEvidencia(codEvaluacion, codEmpleado, secuencia);
                using (var evaluacionEvidencia = new EvbeLio.ED.Proceso.EvaluacionEvidenciaPrc(Motor))
                    gerentesEvidenciaViewModel = evaluacionEvidencia.CargarGerentesEvidenciaViewModel(
                                            codEvaluacion, codEmpleado, secuencia);
            }
            catch (ApplicationException ax)
            {
                // ApplicationException messages are meant for the user, so they are queued in
                // Mensajes; any other exception is handed to MostrarMensajes directly.
                Mensajes.Agregar(ax.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(gerentesEvidenciaViewModel);
        }

        [HttpPost]
        public ActionResult Editar(GerentesEvidenciaViewModel gerentesEvidenciaViewModel)
        {
            try
            {
                // ViewBag does not survive between requests, so the flag and the dropdown are
                // rebuilt here, in case the view is rendered again after an error.
                ViewBag.EsEvaluador = (gerentesEvidenciaViewModel.CodEmpleado != Convert.ToDecimal(Motor.Certificado.Usuario));
                CargarListasEvidencia(gerentesEvidenciaViewModel.CodEvaluacion, gerentesEvidenciaViewModel.CodEmpleado,
                    gerentesEvidenciaViewModel.Secuencia);
                using (var evaluacionEvidencia = new EvbeLio.ED.Proceso.EvaluacionEvidenciaPrc(Motor))
                {
                    // Any Archivos value bound from the form is discarded, so only files uploaded
                    // in this request are saved.
                    gerentesEvidenciaViewModel.Archivos = new List<EvaEvidenciaArchivo_MED>();
                    // Files are processed only when the first one has content. After that, an
                    // empty input at any later position aborts the whole save with "Debe
                    // seleccionar un archivo".
                    if (Request.Files.Count > 0)
                        if (Request.Files[0].ContentLength > 0)
                        {
                            var files = Request.Files;
                            for (int i = 0; i < files.Count; i++)
                            {
                                if (!(files[i].ContentLength > 0)) throw new ApplicationException("Debe seleccionar un archivo");
                                // The limit is 10,000,000 bytes. A file of 10,000,001 bytes throws
                                // before anything is saved, because saving happens only after the
                                // loop.
                                if (files[i].ContentLength > 10000000) throw new ApplicationException("El tamaño del archivo debe ser menor a 10Mb");
                                var ImageBytes = new byte[files[i].ContentLength];
                                files[i].InputStream.Read(ImageBytes, 0, ImageBytes.Length);
                                // The client file name is split in two: "report.pdf" gives NOMBRE
                                // "report" and FORMATO ".pdf", which DescargarEvidenciaArchivo
                                // joins again. KBYTES receives the byte length of the array.
                                gerentesEvidenciaViewModel.Archivos.Add(new EvaEvidenciaArchivo_MED
                                {
                                    CODEVALUACION = gerentesEvidenciaViewModel.CodEvaluacion,
                                    CODEMPLEADO = gerentesEvidenciaViewModel.CodEmpleado,
                                    SECUENCIA = gerentesEvidenciaViewModel.Secuencia,
                                    NOMBRE = Path.GetFileNameWithoutExtension(files[i].FileName),
                                    ARCHIVO = ImageBytes,
                                    KBYTES = ImageBytes.Length,
                                    FORMATO = Path.GetExtension(files[i].FileName),
                                    RESPONSABLE = Motor.Certificado.Usuario
                                });
                            }
                        }

                    // The current user becomes Responsable only when the field is blank, so an
                    // existing responsible user is kept when editing.
                    if (string.IsNullOrWhiteSpace(gerentesEvidenciaViewModel.Responsable))
                        gerentesEvidenciaViewModel.Responsable = Motor.Certificado.Usuario;

                    // A CodAtributo of zero means no commitment was chosen. Nothing is saved and a
                    // required-field message is queued, but the redirect below still happens.
                    if (gerentesEvidenciaViewModel.CodAtributo != decimal.Zero)
                    {
                        evaluacionEvidencia.EditarEvidencia(gerentesEvidenciaViewModel);
                        Mensajes.AgregarExitoso("U");
                    }
                    else
                        Mensajes.AgregarRequerido("CodAtributo");

                    MostrarMensajes(Mensajes);
                    // Redirecting after the post means a browser refresh does not resubmit the
                    // upload. The anonymous members are named to match the GET parameters, so they
                    // bind to them.
                    return RedirectToAction("Editar", new { gerentesEvidenciaViewModel.CodEvaluacion, gerentesEvidenciaViewModel.CodEmpleado, gerentesEvidenciaViewModel.Secuencia });
                }
            }
            catch (ApplicationException app)
            {
                Mensajes.Agregar(app.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Reached only after an exception. It re-renders the posted model together with the
            // queued messages.
            return View(gerentesEvidenciaViewModel);
        }

        /// <summary>
        /// Needs an anti-forgery token. Mensaje is "Ok" on success and the exception text on
        /// failure, so callers tell the outcome apart by that field.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codEvidencia, decimal codArchivo)
        {
            var resultado = new EvbeLio.ED.Modelo.Resultado();
            try
            {
                using (var evaluacionEvidencia = new EvbeLio.ED.Proceso.EvaluacionEvidenciaPrc(Motor))
                    evaluacionEvidencia.EliminarEvidenciaArchivo(codEvaluacion, codEmpleado, secuencia, codEvidencia, codArchivo);
                resultado.Valido = 1;
                resultado.Mensaje = "Ok";
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                resultado.Valido = 1;
                resultado.Mensaje = ex.Message;
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Sends the stored bytes as a generic binary download named NOMBRE plus FORMATO. Any
        /// exception propagates unchanged, because the catch only rethrows it.
        /// </summary>
        [HttpGet]
        public FileResult DescargarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codEvidencia, decimal codArchivo)
        {
            var resultado = new EvbeLio.ED.Modelo.Resultado();
            try
            {
                using (var evaluacionEvidencia = new EvbeLio.ED.Proceso.EvaluacionEvidenciaPrc(Motor))
                {
                    var evaluacionEvidenciaArchivo = evaluacionEvidencia.SeleccionarEvidenciaArchivo(codEvaluacion,
                        codEmpleado, secuencia, codEvidencia, codArchivo);
                    return File(evaluacionEvidenciaArchivo.ARCHIVO, "application/octet-stream",
                        evaluacionEvidenciaArchivo.NOMBRE + evaluacionEvidenciaArchivo.FORMATO);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Has no verb attribute, so it answers any HTTP method. On failure it returns an object
        /// with Valor 0 and Mensaje instead of a list, so callers can receive either shape.
        /// </summary>
        public JsonResult ObtenerEvidenciaArchivos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codEvidencia)
        {
            List<EvidenciaArchivoViewModel> lstArchivos = new List<EvidenciaArchivoViewModel>();
            try
            {
                using (var evaluacionEvidencia = new EvbeLio.ED.Proceso.EvaluacionEvidenciaPrc(Motor))
                {
                    lstArchivos = evaluacionEvidencia.ObtenerEvidenciaArchivos(codEvaluacion, codEmpleado, secuencia,
                        codEvidencia);

                    // Edit permission is worked out for each file separately, from that file's
                    // Responsable and the current user.
                    if (lstArchivos.Count > 0)
                        foreach (var item in lstArchivos)
                            item.PermisoEdicionEvidencias = evaluacionEvidencia.ValidaEdicionEvidencia(
                                Convert.ToDecimal(item.Responsable), Convert.ToDecimal(Motor.Certificado.Usuario));
                }

                return Json(lstArchivos, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Valor = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult ObtenerEvidenciaDatosPorCompromiso(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            // PermisoEdicionCampos starts at 0, so when no evidence exists for the commitment the
            // returned empty record carries a 0 permission value.
            var evaluacionEvidenciaViewModel = new EvidenciaArchivoViewModel() { PermisoEdicionCampos = 0 };
            try
            {
                using (var evaluacionEvidencia = new EvbeLio.ED.Proceso.EvaluacionEvidenciaPrc(Motor))
                {
                    EvaluacionEvidencia_MED evaluacionEvidence;
                    // A codAtributo of zero throws here, and the catch below turns that into a
                    // Valor 0 response.
                    if (codAtributo != 0)
                        evaluacionEvidence = evaluacionEvidencia.SeleccionarEvidencia(codEvaluacion, codEmpleado, secuencia, codAtributo);
                    else
                        throw new ApplicationException("No fue posible cargar las evidencias");

                    if (evaluacionEvidence != null)
                    {
                        // FECHA.Value throws when the stored date is null, which also ends in the
                        // Valor 0 response. The date is formatted with the current culture's short
                        // date pattern.
                        evaluacionEvidenciaViewModel = new EvidenciaArchivoViewModel()
                        {
                            CodEvidencia = evaluacionEvidence.CODEVIDENCIA,
                            Fecha = evaluacionEvidence.FECHA.Value.ToShortDateString(),
                            Evidencia = evaluacionEvidence.EVIDENCIA,
                            PermisoEdicionCampos = evaluacionEvidencia.ValidaEdicionEvidencia(
                                Convert.ToDecimal(evaluacionEvidence.RESPONSABLE), Convert.ToDecimal(Motor.Certificado.Usuario)),
                            Ubicacion = evaluacionEvidence.UBICACION,
                            Responsable = evaluacionEvidence.RESPONSABLE
                        };
                    }
                }
                return Json(evaluacionEvidenciaViewModel, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Valor = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Fills ViewBag.ListaCompromisos with the commitments for this evaluation, employee and
        /// sequence. EvaluacionEmpleado3Prc is used only to supply
        /// CodAtributoTipoCompromisosGerenciales.
        /// </summary>
        private void CargarListasEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            using (var evaluacionEmpleado = new EvbeLio.ED.Proceso.EvaluacionEmpleado3Prc(Motor, true))
            {
                var proceso = new EvbeLio.ED.Proceso.ClasesGeneralesPrc(Motor);
                var ls = proceso.CargarListaGerenteAtributoConcertados(codEvaluacion, codEmpleado, secuencia,
                    evaluacionEmpleado.CodAtributoTipoCompromisosGerenciales, false, true, false, true);
                ViewBag.ListaCompromisos = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Turns each row into an option, with Codigo as the value and Descripcion as the text. A
        /// null or empty table gives an empty list, a DBNull cell becomes an empty string, and a
        /// missing column makes the DataRow indexer throw.
        /// </summary>
        private List<SelectListItem> DataSourceASelectList(System.Data.DataTable dataSource)
        {
            List<SelectListItem> elementos = new List<SelectListItem>();
            if (dataSource != null)
                if (dataSource.Rows.Count > 0)
                {
                    for (int i = 0; i < dataSource.Rows.Count; i++)
                    {
                        SelectListItem elemento = new SelectListItem();
                        elemento.Value = dataSource.Rows[i]["Codigo"].ToString();
                        elemento.Text = dataSource.Rows[i]["Descripcion"].ToString();
                        elementos.Add(elemento);
                    }
                }
            return elementos;
        }
    }
}
