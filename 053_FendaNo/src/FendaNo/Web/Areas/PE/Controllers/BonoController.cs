/*
 * Serves the PE area's bond screens: searching and assigning cases, showing one case, recording
 * observations and document criteria, moving a case forward or back, and moving files to and from
 * NAS storage. Each action hands its work to one of the two process objects built from the shared
 * Motor in the constructor. HTML actions pass caught exceptions to AgregarMensaje and still render
 * their view. JSON actions report an exito flag plus a message. The payment file is looked up,
 * served and deleted under the fixed name BON-{codPrestacion}-PAGO.pdf, while GuardarDocumento
 * builds that name from the uploaded file's own extension.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;

using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action in this controller requires the GalbedexAuthorization policy.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class BonoController : BaseController
    {
        /// <summary>
        /// Both process objects are created once per controller instance and shared by every
        /// action; bond data and workflow calls go through this one.
        /// </summary>
        private readonly BonoPensionalPrc _bonoPensionalPrc;
        /// <summary>
        /// Reads and writes files in the EnumPECarpeta.Bonos folder of a given prestación on NAS
        /// storage.
        /// </summary>
        private readonly BonoDocumentoNasPrc _bonoDocumentoNasPrc;

        public BonoController(Motor motor) : base(motor)
        {
            _bonoPensionalPrc = new BonoPensionalPrc(motor);
            _bonoDocumentoNasPrc = new BonoDocumentoNasPrc(motor);
        }

        [HttpGet]
        public async Task<ActionResult> FiltroAsync()
        {
            // The EsCoordinador flag is computed by the process layer and is set again on the
            // POST, so the view always gets it.
            ViewBag.EsCoordinador = await _bonoPensionalPrc.EsCoordinador();
            return View(new BonoPensionalFiltroViewModel());
        }


        [HttpPost]
        public async Task<ActionResult> Filtro(BonoPensionalFiltroViewModel filtro)
        {
            try
            {
                // The count below is read from filtro.FiltroLista after this call, so the results
                // are expected on the filter object itself; RepartoBono instead assigns the
                // returned list.
                await _bonoPensionalPrc.CargarFiltroAsync(filtro);

                // Total and Cantidad receive the same count.
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.EsCoordinador = await _bonoPensionalPrc.EsCoordinador();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // The posted filter goes back to the view even after an error, so the user's search
            // fields are kept.
            return View(filtro);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleExpediente(decimal codPrestacion)
        {
            var modelo = new SolicitudBono_M();
            try
            {
                // Codes of zero or less are rejected before any load; the exception is caught
                // below and the view gets an empty SolicitudBono_M.
                if (codPrestacion <= 0)
                {
                    throw new Exception("El codigo de prestación no es válido. Por favor, intente nuevamente.");
                }

                // After loading, ExisteDocPago is set by checking the case folder for the fixed
                // payment name, e.g. codPrestacion 1234 gives BON-1234-PAGO.pdf.
                modelo = await _bonoPensionalPrc.CargarSolicitudBonoAsync(codPrestacion);

                // validamos si ya cargaron doc de pago
                modelo.ExisteDocPago = _bonoDocumentoNasPrc.ValidarExisteArchivo(codPrestacion, EnumPECarpeta.Bonos,$"BON-{codPrestacion}-PAGO.pdf");

                // EsConsultor is set only when the load and file check both succeed.
                ViewBag.EsConsultor = true;
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }


        public async Task<ActionResult> CargarObservacionPEEntidad(decimal codPrestacion, decimal codEntidad)
        {
            List<ObservacionPE> observaciones = new List<ObservacionPE>();
            try
            {
                // On failure the partial still renders, with an empty list and the error text in
                // ViewBag.MensajeError.
                observaciones = await _bonoPensionalPrc.CargarObservacionPE(codPrestacion);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PrestacionObservacionDet", observaciones);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservacionPEEntidad(ObservacionPE modelo)
        {
            try
            {
                await _bonoPensionalPrc.InsertarObservacionPE(modelo);
                // This action reports exito as 1 or 0, while the approve and return actions use
                // true or false.
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> AprobarProceso(decimal codPrestacion, string obs, decimal fase)
        {
            try
            {
                // Documents for the given phase are loaded, then narrowed to this prestación.
                var documentos = _bonoPensionalPrc.CargarDocumentosBono(codPrestacion, fase);
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion)).ToList();
                // Approval needs at least one document, and every criterion of every document must
                // have Cumple equal to "S"; a null counts as not met. A document with no criteria
                // passes, since All on an empty list is true.
                bool itemsCumplen = documentos.Count > 0 && documentos.All(x => x.Criterios.All(a=> a.Cumple!=null && a.Cumple.Equals("S")));
                if (itemsCumplen)
                {
                    // Nothing is saved unless the check passes; otherwise the client gets exito
                    // false and the message below.
                    await _bonoPensionalPrc.GestionarSolicitudYLiquidacion(codPrestacion, obs, EnumEstadoPaso.Aprobado);
                }


                return Json(new
                {
                    exito = itemsCumplen,
                    mensaje = itemsCumplen ? string.Empty : "Es necesario aprobar todos los criterios de los documentos para continuar con el proceso."
                });
            }
            catch (Exception ex)
            {
                return Json(new { exito = false, mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> DevolverProceso(decimal codPrestacion, string obs)
        {
            try
            {
                // Returning a case skips the criteria check and accepts an empty observation,
                // unlike DevolverProcesoAA.
                await _bonoPensionalPrc.GestionarSolicitudYLiquidacion(codPrestacion, obs, EnumEstadoPaso.Devuelto);
                return Json(new { exito = true });
            }
            catch (Exception ex)
            {
                return Json(new { exito = false, mensaje = ex.Message });
            }
        }

        public async Task<JsonResult> NotificarPago(decimal codPrestacion)
        {
            try
            {
                // The payment notification is always sent with the Aprobado step state.
                await _bonoPensionalPrc.NotificarPago(codPrestacion, EnumEstadoPaso.Aprobado);

                return Json(new { exito = true, mensaje = string.Empty });
            }
            catch (Exception ex)
            {
                return Json(new { exito = false, mensaje = ex.Message });
            }
        }

        [HttpGet]
        public async Task<IActionResult> RepartoBono()
        {
            // The view is built synchronously; Task.Run only wraps it to match the async
            // signature.
            return await Task.Run(() =>
            {
                return View(new BonoRepartoFiltroViewModel());
            });
        }

        [HttpPost]
        public async Task<IActionResult> RepartoBono(BonoRepartoFiltroViewModel filtro)
        {
            try
            {
                filtro.FiltroLista = await _bonoPensionalPrc.CargarFiltroRepartoBonoAsync(filtro);

                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<JsonResult> AsignarUsuarios(List<string> prestaciones, string usuarioAsig)
        {
            try
            {
                // AsignarMasivo reports problems as a string. Only an exact empty string counts as
                // success, and any other value is sent back as the message.
                var mensajeError = await _bonoPensionalPrc.AsignarMasivo(prestaciones, usuarioAsig);

                if (mensajeError == "") return Json(new { exito = 1 });
                else return Json(new { exito = 0, mensaje = mensajeError });
            }
            catch (ApplicationException ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }

        }

        [HttpPost]
        public JsonResult ActualizarCriterio(decimal codBono, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool valor)
        {
            try
            {
                // The checkbox value is stored as "S" for true and "N" for false.
                _bonoPensionalPrc.GuardarDocumentoCriterio(codBono, codTipoDocumento, codCriterio, fase, valor ? "S" : "N");

                //Verificamos si cambió los criterios
                var documentos = _bonoPensionalPrc.CargarDocumentosBono(codBono, fase);
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codBono) && x.CodTipoDocumento.Equals(codTipoDocumento)).ToList();
                // exito is true when every criterion of that document type is "S". This is also
                // true when no matching document is found.
                bool itemsCambiaron = documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S")));

                return Json(new { exito = itemsCambiaron });

            }
            catch (ApplicationException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        [HttpGet]
        public async Task<ActionResult> CargarObservaciones(decimal codBono, decimal codTipoDocumento)
        {
            var observaciones = new BonoDocumentoObservacion();
            try
            {
                // On failure an empty BonoDocumentoObservacion is rendered with the error in
                // ViewBag.MensajeError.
                observaciones = await _bonoPensionalPrc.CargarObservaciones(codBono, codTipoDocumento);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_BonoDocumentoObs", observaciones);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservaciones(ObservacionDocumentoBono modelo)
        {
            try
            {
                await _bonoPensionalPrc.InsertarObservaciones(modelo);
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = ex.Message });
            }
        }

        public ActionResult CargarDocumento(decimal codBono, decimal codTipoDocumento)
        {
            try
            {
                // The record gives two names. NOMBRE is the stored file, used to read it and pick
                // the content type. NOMBREORIGINAL is the name offered for download.
                var documento = _bonoPensionalPrc.Seleccionar(codBono, codTipoDocumento);
                if (documento == null) throw new ApplicationException($"No se encontró un documento del bono {codBono} con código {codTipoDocumento}");

                Stream stream = _bonoDocumentoNasPrc.DescargarDocumento(codBono, EnumPECarpeta.Bonos, documento.NOMBRE);
                string contentType = MimeTypes.GetContentType(documento.NOMBRE);

                return File(stream, contentType, documento.NOMBREORIGINAL);
            }
            catch (Exception e)
            {
                // Errors come back as plain text content with the normal status, not as an error
                // status code.
                return Content("Error: " + e.Message);
            }
        }

        [HttpGet]
        public async Task<JsonResult> CargarHistoriaSalarialView(decimal codPrestacion)
        {
            try
            {
                var historiaSalarialLista = await _bonoPensionalPrc.ObtenerModeloHistoriaSalConsolidadaViewModel(codPrestacion);
                // The list is flattened through ConvertirHistoriaSalarial before it is serialized.
                return Json(new { exito = 1, listHistoria = ConvertirHistoriaSalarial(historiaSalarialLista.HistoriaSalarialLista) });
            }
            catch (Exception ex)
            {
                // Here the failure is signalled with status 500 as well as a message.
                this.HttpContext.Response.StatusCode = 500;
                return Json(new { Mensaje = ex.Message });

            }
        }
        /// <summary>
        /// Projects each entry to an anonymous object with the same fields and adds dia, the
        /// two-digit day of FechaFin. A day of 7 gives "07", and a null FechaFin gives an empty
        /// string.
        /// </summary>
        private object ConvertirHistoriaSalarial(List<HistoriaSalConsolidada> historia)
        {
            return historia.ConvertAll(item => new
            {
                item.CodHistoriaSalarial,
                item.CodEntidad,
                item.Periodo,
                item.Mes,
                item.Entidad,
                item.CodConcepto,
                item.Concepto,
                item.Valor,
                item.FechaFin,
                item.FechaIni,
                item.TipoConcepto,
                item.Tipo,
                item.Estado,
                item.CodEstadoHistoriaSal,
                item.ValorTexto,
                item.MesLetras,
                dia = $"{item.FechaFin?.ToString("dd")}"
            });
        }

        [HttpGet]
        public ActionResult VerDocumentoAA(decimal codPrestacion, decimal codBonoActo, decimal codEntidad)
        {
            try
            {
                // The current act is found from codPrestacion alone; codBonoActo only appears in
                // the error message.
                var bonoActo = _bonoPensionalPrc.SeleccionarBonoActoActual(codPrestacion);
                // The download needs the original name, the stored name and the path, so any blank
                // one stops it before storage is touched.
                if (bonoActo == null || string.IsNullOrWhiteSpace(bonoActo.BonoActo.NOMBREARCHIVOORIGINAL) ||
                    string.IsNullOrWhiteSpace(bonoActo.BonoActo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(bonoActo.BonoActo.RUTA)) throw new ApplicationException($"No fue posible cargar el acto administrativo de auxilios con código {codBonoActo}");

                // Unlike the payment file, this act is read from its own RUTA through a separate
                // repository object created per request.
                var documentoNasPrc = new RepositorioNAS(Motor);

                Stream stream = documentoNasPrc.DescargarDocumento(bonoActo.BonoActo.RUTA, bonoActo.BonoActo.NOMBREARCHIVO);
                string contentType = MimeTypes.GetContentType(bonoActo.BonoActo.NOMBREARCHIVO);

                return File(stream, contentType, bonoActo.BonoActo.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }


        [HttpPost]
        public async Task<JsonResult> AprobarProcesoAA(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                await _bonoPensionalPrc.GestionarActoAdministrativo(codPrestacion, obs, EnumEstadoPaso.Aprobado);
                return Json(new { exito = true });
            }
            catch (Exception ex)
            {
                return Json(new { exito = false, mensaje = ex.Message });
            }

        }

        [HttpPost]
        public async Task<JsonResult> DevolverProcesoAA(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                // A return must carry an observation; a blank one is rejected before the process
                // layer is called.
                if (string.IsNullOrWhiteSpace(obs)) throw new ApplicationException("El campo observación es requerido en caso de devolución de la prestación");
                await _bonoPensionalPrc.GestionarActoAdministrativo(codPrestacion, obs, EnumEstadoPaso.Devuelto);

                return Json(new { exito = true });
            }
            catch (Exception ex)
            {
                return Json(new { exito = false, mensaje = ex.Message });
            }
        }
        public JsonResult GuardarDocumento()
        {
            try
            {
                // Only the first file of the multipart form is used, and it must exist.
                if (Request.Form.Files.Count == 0) return Json(new { exito = 0, mensaje = "No selecciono ningún archivo" });

                string nombreArchivo = "";
                // The limit is 5,120,000 bytes, so a file of exactly that size is accepted.
                if (Request.Form.Files[0].Length > 5120000) return Json(new { exito = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                // Internet Explorer user agents (MSIE or Trident) can send the full client path,
                // so only the part after the last backslash is kept, e.g. C:\docs\pago.pdf becomes
                // pago.pdf.
                var sistemaOperativo = (string)Request.Headers["User-Agent"] ?? string.Empty;
                //Se obtiene el nombre del archivo dependiendo del sistema operativo

                if (sistemaOperativo.Contains("MSIE") || sistemaOperativo.Contains("Trident"))
                {
                    var nombreArchivoRef = (Request.Form.Files[0].FileName).Split('\\');
                    nombreArchivo = nombreArchivoRef[nombreArchivoRef.Length - 1];
                }
                else
                    nombreArchivo = Request.Form.Files[0].FileName;

                decimal codPrestacion = Convert.ToDecimal(Request.Form["codPrestacion"]);

                // Only the extension of the client name survives; the stored name is rebuilt from
                // codPrestacion.
                string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivo, codPrestacion);

                // The upload stream is written into the Bonos folder of this prestación under the
                // rebuilt name.
                _bonoDocumentoNasPrc.CargarDocumento(codPrestacion, EnumPECarpeta.Bonos, Request.Form.Files[0].OpenReadStream(), nuevoNombreArchivo);

                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, mensaje = "Error cargando el documento: " + ex.Message });
            }
        }
        [HttpPost]
        public JsonResult EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                // The fixed payment name is deleted whatever codTipoDocumento holds.
                _bonoDocumentoNasPrc.EliminarDocumento(codPrestacion, EnumPECarpeta.Bonos, $"BON-{codPrestacion}-PAGO.pdf");
                return Json(new { exito = 1 });
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message });
            }
        }

        public ActionResult CargarDocumentoPago(decimal codPrestacion)
        {
            try
            {
                // The fixed payment name is used for lookup, content type and download name alike.
                Stream stream = _bonoDocumentoNasPrc.DescargarDocumento(codPrestacion, EnumPECarpeta.Bonos, $"BON-{codPrestacion}-PAGO.pdf");
                string contentType = MimeTypes.GetContentType($"BON-{codPrestacion}-PAGO.pdf");

                return File(stream, contentType, $"BON-{codPrestacion}-PAGO.pdf");
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }

        private string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacion)
        {
            // The extension is the text after the last dot. A name with no dot gives the whole
            // name, and "recibo.final.pdf" gives "pdf", which becomes BON-77-PAGO.pdf for
            // codPrestacion 77.
            var arrayNombre = nombreActual.Split('.');
            var extension = arrayNombre[arrayNombre.Length - 1];

            // An extension containing a slash, a backslash or a character not allowed in file
            // names is rejected, so the built name stays a single file name inside the folder.
            if (extension.IndexOfAny(new[] { '/', '\\' }) >= 0 || extension.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ApplicationException("La extensión del archivo no es válida");

            return $"BON-{codPrestacion}-PAGO.{extension}";
        }
    }
}
