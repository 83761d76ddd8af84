/*
 * Handles the auxilio act screens of a prestación in the PE area: viewing the act, downloading its
 * document, listing and uploading recursos against it, and approving it. All data access goes
 * through an AuxilioActoPrc built from the Motor. The IHttpContextAccessor is used only to read
 * the User-Agent when a file is uploaded. View actions report errors through AgregarMensaje and
 * still render a model, while Aprobar answers with JSON carrying Resp and Error.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.PE.TO;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;
using System.Linq;
using Microsoft.Net.Http.Headers;
using Microsoft.AspNetCore.Routing;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class AuxilioActoController : BaseController
    {
        private readonly AuxilioActoPrc _auxilioActo;
        private readonly IHttpContextAccessor _httpContextAccessor;
        public AuxilioActoController(Motor motor, IHttpContextAccessor httpContextAccessor) : base(motor)
        {
            _auxilioActo = new AuxilioActoPrc(motor);
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// ApplicationException and other exceptions are handled the same way. On failure, the
        /// empty AuxilioActo_M_TO is rendered.
        /// </summary>
        public ActionResult Consultar(decimal codPrestacion)
        {
            var auxillioActo = new AuxilioActo_M_TO();
            try
            {
                auxillioActo = _auxilioActo.CargarAuxilioActoEL(codPrestacion, "S");
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(auxillioActo);
        }

        [HttpGet]
        public ActionResult CargarDocumento(decimal codAuxilioActo)
        {
            try
            {
                // The stored file name comes back through the out parameter and sets both the
                // content type and the download name.
                var doc = _auxilioActo.DescargarDocumento(codAuxilioActo,out var nombreArchivo);
                var mimeType = MimeTypes.GetContentType(nombreArchivo);
                return File(doc, mimeType, nombreArchivo);
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return null;
        }

        public ActionResult Recurso(decimal codPrestacion, decimal codAuxilioActo)
        {
            var auxillioRecurso = new AuxilioRecurso_M_TO();
            try
            {
                auxillioRecurso = _auxilioActo.CargarRecurso(codPrestacion, codAuxilioActo);
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(auxillioRecurso);
        }

        /// <summary>
        /// Only the first uploaded file is stored, and any others in the collection are ignored.
        /// </summary>
        [HttpPost]
        public ActionResult Recurso(AuxilioRecurso_M_TO modelo, IFormFileCollection file)
        {
            try
            {
                if (file.Count == 0)
                    throw new ApplicationException("No selecciono ningún archivo");
                var nombreArchivo = "";
                var archivo = file[0];
                // The limit is 5 × 1,024,000 = 5,120,000 bytes. A larger file gets a JSON error
                // instead of a view.
                if (archivo.Length > (5 * 1024000))
                    return Json(new { Resp = 0, Error = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                var userAgent = _httpContextAccessor.HttpContext.Request.Headers[HeaderNames.UserAgent].ToString();
                // Internet Explorer can send the full client path as FileName, so for
                // C:\docs\acta.pdf only acta.pdf is kept. Names from other browsers are used
                // unchanged.
                if (EsInternetExplorer(userAgent))
                {
                    var arrArchivo = archivo.FileName.Split('\\');
                    nombreArchivo = arrArchivo[arrArchivo.Length - 1];
                }
                else
                    nombreArchivo = archivo.FileName;
                _auxilioActo.InsertarRecurso(modelo, nombreArchivo, archivo.OpenReadStream());
                // Redirects to the GET Recurso for the same prestación and act, so refreshing the
                // page does not post the file again.
                return RedirectToAction("Recurso", new { codPrestacion = modelo.CodPrestacion, codAuxilioActo =  modelo.CodAuxilioActo});
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(modelo);
        }

        /// <summary>
        /// Checks for either marker, since older Internet Explorer versions report MSIE and version
        /// 11 reports only Trident.
        /// </summary>
        private bool EsInternetExplorer(string userAgent)
        {
            return (userAgent.Contains("Trident") || userAgent.Contains("MSIE"));
        }

        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codAuxilioRecurso)
        {
            try
            {
                var doc = _auxilioActo.DescargarDocumentoRecurso(codPrestacion, codAuxilioRecurso, out var nombreArchivo);
                var mimeType = MimeTypes.GetContentType(nombreArchivo);
                return File(doc, mimeType, nombreArchivo);
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return null;
        }

        /// <summary>
        /// Returns Resp 1 on success, or Resp 0 with the exception message. The error is also
        /// passed to AgregarMensaje.
        /// </summary>
        [HttpPost]
        public JsonResult Aprobar(decimal codPrestacion, decimal codAuxilioActo)
        {
            try
            {
                _auxilioActo.AprobarActo(codPrestacion, codAuxilioActo);
                return Json(new  { Resp = 1 });
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
                return Json(new { Resp = 0, Error = e.Message });
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
                return Json(new { Resp = 0, Error = e.Message });
            }
        }
    }
}
