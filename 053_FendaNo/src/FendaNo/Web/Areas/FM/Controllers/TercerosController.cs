/*
 * Manages Terceros records through TercerosPrc with a filter page, an edit page shared by insert
 * and update, and two delete endpoints that return JSON. Editar loads the document-type and
 * account-type dropdowns first. It then takes up to two uploaded files, CertificacionBancaria and
 * OrdenJudicial, from the form in a fixed order and passes their names and streams to
 * TercerosPrc.Editar. Upload problems come back as JSON with success 0, while other errors are
 * shown on the edit page.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class TercerosController : FendaNo.Web.Controllers.BaseController
    {
        readonly TercerosPrc _tercerosPrc;

        public TercerosController(Motor motor) : base(motor)
        {
            _tercerosPrc = new TercerosPrc(motor);
        }

        /// <summary>
        /// The GET shows an empty filter without searching; results appear only after a POST.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            TercerosFiltro_M modeloFiltro = new TercerosFiltro_M();
       
            try
            {              
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modeloFiltro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(TercerosFiltro_M modeloFiltro)
        {

  
            try
            {
                // CargarFiltro fills modeloFiltro through the passed reference, so the same object
                // is rendered with its results.
                await _tercerosPrc.CargarFiltro(modeloFiltro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modeloFiltro);
        }

        /// <summary>
        /// Modo is carried in the model; on POST a Modo of "I" produces the insert message, and any
        /// other value produces the update message.
        /// </summary>
        public async Task<IActionResult> Editar(string modo, decimal codTercero)
        {
            TercerosEditar_M modelo = new TercerosEditar_M
            {
                Modo = modo,
                CodTercero = codTercero,

            };


            try
            {
                await CargarListaTipoDocumento();
                await CargarListaTipoCuenta();
                // The dropdowns are loaded first so the view can still render them if
                // CargarTercero throws.
                await _tercerosPrc.CargarTercero(modelo);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Editar(TercerosEditar_M modelo)
        {            
            try
            {
                await CargarListaTipoDocumento();
                await CargarListaTipoCuenta();
                // The document list is reloaded onto the posted model before saving, so the view
                // has it if any later step fails.
                await _tercerosPrc.CargarTercerosDocumentoLista(modelo);
                string? nombreCertificacionBancaria = null;
                Stream? archivoCertificacionBancaria = null;

                // Files are taken by position, and a flagged CertificacionBancaria file is always
                // Files[0].
                if (modelo.ModificarCertificacionBancaria)
                {
                    // These early returns send JSON instead of the view, so the caller must handle
                    // a success 0 object; they skip both the catch and AgregarMensaje.
                    if (Request.Form.Files.Count == 0) return Json(new { success = 0, message = "No selecciono ningún archivo" });
                    IFormFile file = Request.Form.Files[0];                                    
                    // The limit is 1024 * 1000 * 5 = 5,120,000 bytes.
                    if (file.Length > 1024 * 1000 * 5) return Json(new { success = 0, message = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                    nombreCertificacionBancaria = file.FileName;
                    archivoCertificacionBancaria = file.OpenReadStream();
                }

                string? nombreOrdenJudicial = null;
                Stream? archivoOrdenJudicial = null;
                if (modelo.ModificarOrdenJudicial)
                {
                    if (Request.Form.Files.Count == 0) return Json(new { success = 0, message = "No selecciono ningún archivo" });
                    // With both flags set, two files are required. For example, both flags with
                    // one file are rejected, while only ModificarOrdenJudicial with one file reads
                    // Files[0].
                    if (modelo.ModificarCertificacionBancaria && Request.Form.Files.Count == 1) return Json(new { success = 0, message = "No selecciono ningún archivo" });
                    IFormFile file = Request.Form.Files[modelo.ModificarCertificacionBancaria? 1 : 0];
                    if (file.Length > 1024 * 1000 * 5) return Json(new { success = 0, message = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                    nombreOrdenJudicial = file.FileName;
                    archivoOrdenJudicial = file.OpenReadStream();
                }

                await _tercerosPrc.Editar(modelo, nombreCertificacionBancaria, archivoCertificacionBancaria, nombreOrdenJudicial, archivoOrdenJudicial);
                AgregarMensaje(modelo.Modo == "I" ? Modelo.AH.EnumModoMensaje.Insertar : Modelo.AH.EnumModoMensaje.Actualizar);
                return RedirectToAction(nameof(Filtro));
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Eliminar(decimal codTercero)
        {
            try
            {
                await _tercerosPrc.Eliminar(codTercero);

                // The delete endpoints answer HTTP 200 on both paths; the client learns the
                // outcome from success 1 or 0 in the body, plus the exception message on failure.
                return Ok(new { success = 1 });
            }
            catch (Exception ex) 
            {
                return Ok(new { success = 0, message = ex.Message });
            }

        }

        [HttpPost]
        public async Task<IActionResult> EliminarDocumento(decimal codTercero, decimal codTipoDocumento)
        {
            try
            {
                await _tercerosPrc.EliminarDocumento(codTercero, codTipoDocumento);

                return Ok(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { success = 0, message = ex.Message });
            }
        }

        private async Task CargarListaTipoDocumento()
        {
            // Each option's value and text come from the CODTIPODOCUMENTO and TIPODOCUMENTO
            // properties of TipoDocumento_MPP.
            var lista = await this.CargarListaPE<Modelo.PE.TipoDocumento_MPP>();
            ViewData["TipoDocumentoLista"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        private async Task CargarListaTipoCuenta()
        {
            var lista = await this.CargarListaPE<Modelo.PE.CuentaTipo_MPP>();
            ViewData["TipoCuentaLista"] = new SelectList(lista, "CODCUENTATIPO", "CUENTATIPO");
        }
    }
}
