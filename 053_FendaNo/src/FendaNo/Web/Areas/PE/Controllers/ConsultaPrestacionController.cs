/*
 * Serves the PE area's benefit query screens: a filter page, a process view for one record, and a
 * certificate shown either as HTML in the Report view or downloaded as a PDF. Each action builds a
 * new PrestacionConsultaPrc on the shared Motor and lets it fill the model. Any exception is
 * turned into a message through AgregarMensaje and the view is still returned with whatever the
 * model holds. The certificate action is the exception: it redirects to the filter page instead.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action requires the GalbedexAuthorization policy and is routed under the PE area.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ConsultaPrestacionController : BaseController
    {
        public ConsultaPrestacionController(Motor motor) : base(motor)
        {
        }

        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            // An empty filter model is rendered with only the document-type dropdown loaded, so a
            // load failure still shows the page, with a message.
            var modelo = new ConsultaPrestacionFiltro_M();

            try
            {
                await CargarTipoDocumentoLista();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);

        }

        [HttpPost]
        public async Task<IActionResult> Filtro(ConsultaPrestacionFiltro_M modelo)
        {

            try
            {
                var consultaPrestacionPrc = new PrestacionConsultaPrc(Motor);

                // The dropdown is reloaded before the search so it exists when the posted form is
                // shown again; if loading it throws, CargarFiltro is skipped.
                await CargarTipoDocumentoLista();
                await consultaPrestacionPrc.CargarFiltro(modelo);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);

        }


        [HttpGet]
        public async Task<IActionResult> ConsultarProceso(decimal codPrestacionEconomica)
        {
            // The code is set before the try, so the view still receives it when CargarProceso
            // fails.
            var modelo = new ConsultaPrestacionProceso_M { CodPrestacionEconomica = codPrestacionEconomica };

            try
            {
                var consultaPrestacionPrc = new PrestacionConsultaPrc(Motor);
                await consultaPrestacionPrc.CargarProceso(modelo);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);

        }

        [HttpGet]
        public async Task<IActionResult> GenerarCertificado(decimal codPrestacionEconomica, int generarReporte, string destino, string numeroRadicado, string elaboroFicha, string revisoFicha)
        {

            try
            {
                var consultaPrestacionPrc = new PrestacionConsultaPrc(Motor);
                var htmlContent = await consultaPrestacionPrc.CargarHtmlContent(codPrestacionEconomica, destino, numeroRadicado, elaboroFicha, revisoFicha);

                // Convert.ToBoolean treats any nonzero integer as true: 1 or -1 gives the PDF
                // download, while 0 gives the HTML view.
                if (Convert.ToBoolean(generarReporte))
                {
                    var reportePrc = new ReportePrc(Motor);
                    var archivo = await consultaPrestacionPrc.ObtenerArchivo(htmlContent);
                    // The download name embeds the code, so 15 becomes
                    // CertificadoPrestacion15.pdf.
                    return File(archivo, "application/pdf", $"CertificadoPrestacion{codPrestacionEconomica}.pdf");
                }

                // The Report view reads the generated HTML from ViewData under this key.
                ViewData["HtmlContent"] = htmlContent;
                return View("Report");

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                // A failure at any step, including HTML generation, sends the user to the filter
                // page rather than to an error view.
                return RedirectToAction(nameof(Filtro));
            }
        }

        private async Task CargarTipoDocumentoLista()
        {
            var lista = await this.CargarListaPE<TipoDocumento_MPP>();
            // Option values come from CODTIPODOCUMENTO and labels from TIPODOCUMENTO on each list
            // item.
            ViewData["TipoDocumentoLista"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }
    }
}
