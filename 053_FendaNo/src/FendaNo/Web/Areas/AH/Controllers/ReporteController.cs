/*
 * Manages reports and signatures through ReportePrc. Filtro loads the report filter. Firma GET
 * loads a signature by code or shows a blank one, and Firma POST saves it with an optional
 * uploaded file. ReporteFirma GET and POST load and save the signature assignment of one report,
 * and both first fill the FirmaLista options with CargarListaFirma.
 */
using System;
using FendaNo.Modelo.AH;
using FendaNo.Proceso.AH;
using FendaNo.BD;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.IO;
using Microsoft.AspNetCore.Http;

namespace FendaNo.Web.Areas.AH.Controllers
{
    [Area("AH")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ReporteController : FendaNo.Web.Controllers.BaseController
    {
        private readonly ReportePrc _reportePrc;

        public ReporteController(Motor motor) : base(motor)
        {
            _reportePrc = new ReportePrc(Motor);
        }
        
        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            var modeloFiltro = new ReporteFiltro_M();

            try
            {
                // CargarFiltro fills modeloFiltro through the passed reference, and the same
                // object is rendered.
                await _reportePrc.CargarFiltro(modeloFiltro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modeloFiltro);
        }

        [HttpGet]
        public async Task<IActionResult> Firma(decimal codFirma)
        {
            var modelo = new Firma_M();

            try
            {
                // A code of 0 or less means a new signature, so the empty Firma_M is shown.
                if (codFirma > 0)
                {
                    modelo = await _reportePrc.CargarFirma(codFirma);
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Firma(Firma_M modelo)
        {
            Stream stream = null;
            string nombreOriginal = null;
            try
            {
                // The file is optional here: with no upload, EditarFirma receives a null stream
                // and a null name.
                if (Request.Form.Files.Count > 0)
                {
                    IFormFile file = Request.Form.Files[0];
                    // This is the same 5,120,000-byte limit (1024 * 1000 * 5) used elsewhere, and
                    // the catch shows the exception message.
                    if (file.Length > 1024 * 1000 * 5) throw new ApplicationException("No puede cargar un archivo cuyo peso supera los 5 Mb");
                    stream = file.OpenReadStream();
                    nombreOriginal = file.FileName;
                }

                await _reportePrc.EditarFirma(modelo, stream, nombreOriginal);
                return RedirectToAction(nameof(Filtro));
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public async Task<IActionResult> ReporteFirma(decimal codReporte)
        {
            var modelo = new ReporteFirma_M { CodReporte = codReporte };
            
            try
            {
                // The list is loaded before the report so that the dropdown exists even if
                // CargarReporteFirma throws.
                await CargarListaFirma();
                await _reportePrc.CargarReporteFirma(modelo);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> ReporteFirma(ReporteFirma_M modelo)
        {
            try
            {
                // The list is loaded before saving because a failed save falls through to
                // View(modelo), which needs FirmaLista again.
                await CargarListaFirma();
                await _reportePrc.EditarReporteFirma(modelo);
                return RedirectToAction(nameof(Filtro));
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        private async Task CargarListaFirma()
        {
            // The SelectList uses the CODFIRMA property as each option's value and FIRMA as its
            // text, so those names must match Firma_MFM members.
            var lista = await this.CargarListaFM<Modelo.AH.Firma_MFM>();
            ViewData["FirmaLista"] = new SelectList(lista, "CODFIRMA", "FIRMA");
        }
    }
}
