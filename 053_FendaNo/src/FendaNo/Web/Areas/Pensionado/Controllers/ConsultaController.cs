/*
 * Serves the pensioner search, the pension and auxilio detail pages, and the download of
 * supporting documents. The search pages load the document-type dropdown. The detail pages fetch a
 * Consulta_View by prestación and employee and fall back to an empty model on error. Each download
 * action looks up document metadata, finds the storage path, opens a stream through
 * RepositorioNAS, infers the MIME type from the stored file name and returns the file under its
 * original name. Download errors come back as plain text starting with "Error: " rather than as a
 * view.
 */
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using FendaNo.Proceso;
using FendaNo.Proceso.Pensionado;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Linq;
using System.Threading.Tasks;

using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Web.Areas.Pensionado.Controllers
{
    [Area("Pensionado")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ConsultaController : BaseController
    {
        readonly ConsultaPensionadoPrc _consultaPensionadoPrc;
        readonly PrestacionPensionPrc _prestacionPensionPrc;
        readonly PrestacionAuxilioPrc _prestacionAuxilioPrc;

        public ConsultaController(BD.Motor motor) : base(motor)
        {
            _consultaPensionadoPrc = new ConsultaPensionadoPrc(motor);
            _prestacionPensionPrc = new PrestacionPensionPrc(motor);
            _prestacionAuxilioPrc = new PrestacionAuxilioPrc(motor);
        }

        public async Task<IActionResult> Filtro()
        {
            var modelo = new ConsultarPensionadoFiltro_M();
            try
            {
                await CargarTipoDocumentoLista();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(ConsultarPensionadoFiltro_M modelo)
        {
            try
            {
                await CargarTipoDocumentoLista();
                // FiltroLista is enumerated with LINQ Count() twice, so Total and Cantidad always
                // hold the same number.
                modelo.FiltroLista = await _consultaPensionadoPrc.CargarFiltroAsync(modelo);
                ViewBag.Total = modelo.FiltroLista.Count();
                ViewBag.Cantidad = modelo.FiltroLista.Count();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(modelo);
        }

        public async Task<IActionResult> Pension(decimal codPrestacion, decimal codEmpleado)
        {
            var modelo = new Consulta_View();

            try
            {
                // If the lookup throws, the view renders the empty Consulta_View created above.
                modelo = await _consultaPensionadoPrc.PensionAsync(codPrestacion, codEmpleado);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(modelo);
        }
        public async Task<IActionResult> Auxilio(decimal codPrestacion, decimal codEmpleado)
        {
            var modelo = new Consulta_View();
            try
            {
                modelo = await _consultaPensionadoPrc.AuxilioAsync(codPrestacion, codEmpleado);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(modelo);
        }

        private async Task CargarTipoDocumentoLista()
        {
            var lista = await CargarListaPE<TipoDocumento_MPP>();

            ViewData["TipoDocumentoLista"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        [HttpGet]
        public ActionResult VerDocumentoAuxilio(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                // The document is found by prestación code and document type. A null result
                // becomes an ApplicationException, whose message is returned as text below.
                var doc = _prestacionAuxilioPrc.BuscarDocumento(codPrestacion, codTipoDocumento);
                if (doc == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                // A new repository is built for each download from the base controller's Motor.
                var repo = new RepositorioNAS(Motor);

                const EnumPECarpeta SubCarpeta = EnumPECarpeta.Carga;
                // The path uses backslashes and the enum's name. For example, codPrestacion 1234
                // gives "Auxilios\1234\Carga".
                var rutaDoc = $"Auxilios\\{codPrestacion.ToString()}\\{SubCarpeta}";
                var stream = repo.DescargarDocumento(rutaDoc, doc.NOMBRE);
                // The MIME type comes from the stored name NOMBRE, while the browser is offered
                // NOMBREORIGINAL as the download name.
                var mimeType = MimeTypes.GetContentType(doc.NOMBRE);

                return File(stream, mimeType, doc.NOMBREORIGINAL);
            }
            catch (Exception e)
            {
                // Any failure, including a missing document, returns text content instead of an
                // error status.
                return Content("Error: " + e.Message);
            }
        }

        [HttpGet]
        public ActionResult VerDocumentoPension(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                var doc = _prestacionPensionPrc.BuscarDocumento(codPrestacion, codTipoDocumento);

                if (doc == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                var repo = new RepositorioNAS(Motor);

                const EnumPECarpeta SubCarpeta = EnumPECarpeta.Carga;
                // Same layout as auxilios but under the "Pension" folder, for example
                // "Pension\1234\Carga".
                var rutaDoc = $"Pension\\{codPrestacion.ToString()}\\{SubCarpeta}";
                var stream = repo.DescargarDocumento(rutaDoc, doc.NOMBRE);
                var mimeType = MimeTypes.GetContentType(doc.NOMBRE);

                return File(stream, mimeType, doc.NOMBREORIGINAL);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }

        [HttpGet]
        public ActionResult VerDocumentoAuxilioAA(decimal codActo)
        {
            try
            {
                var doc = _prestacionAuxilioPrc.SeleccionarAuxilioActo(codActo);
                // For administrative acts the folder is read from the record's RUTA instead of
                // being built. The original name, stored name and path must all be non-blank
                // before a download is attempted.
                if (doc == null || string.IsNullOrWhiteSpace(doc.NOMBREARCHIVOORIGINAL) || string.IsNullOrWhiteSpace(doc.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(doc.RUTA))
                    throw new ApplicationException($"No fue posible cargar el acto administrativo de auxilios con código {codActo}");

                var repo = new RepositorioNAS(Motor);

                // RUTA and NOMBREARCHIVO are passed to the repository as stored.
                var stream = repo.DescargarDocumento(doc.RUTA, doc.NOMBREARCHIVO);
                var mimeType = MimeTypes.GetContentType(doc.NOMBREARCHIVO);

                return File(stream, mimeType, doc.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }

        [HttpGet]
        public ActionResult VerDocumentoPensionAA(decimal codActo)
        {
            try
            {
                var doc = _prestacionPensionPrc.SeleccionarPensionActo(codActo);
                // Same checks as the auxilio act, but the record comes from the pension process
                // and the message names a pension act.
                if (doc == null || string.IsNullOrWhiteSpace(doc.NOMBREARCHIVOORIGINAL) || string.IsNullOrWhiteSpace(doc.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(doc.RUTA))
                    throw new ApplicationException($"No fue posible cargar el acto administrativo de pensión con código {codActo}");

                var repo = new RepositorioNAS(Motor);

                var stream = repo.DescargarDocumento(doc.RUTA, doc.NOMBREARCHIVO);
                var mimeType = MimeTypes.GetContentType(doc.NOMBREARCHIVO);

                return File(stream, mimeType, doc.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }
    }
}
