/*
 * Serves the pension-act screens: a view of an act, a Recurso view, and a file download for each.
 * The two views load their model through PensionActoPrc; on error they record the message and
 * render the empty model created first. The two downloads get a stream and a file name from the
 * processor through an out parameter, derive the content type from that name, and return any
 * exception as plain text prefixed with "Error: ".
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE.TO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PensionActoController : PrestacionBaseController
    {
        private readonly PensionActoPrc _pensionActoPrc;

        public PensionActoController(Motor motor, IHttpContextAccessor httpContextAccessor)
            : base(motor, httpContextAccessor)
        {
            _pensionActoPrc = new PensionActoPrc(motor);
        }

        public ActionResult Consultar(decimal codPrestacion)
        {
            var modelo = new PensionActoEL_M_TO();
            try
            {
                modelo = _pensionActoPrc.CargarPensionActoEL(codPrestacion, "S");
            }
            catch (ApplicationException aex)
            {
                this.AgregarMensaje(aex);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpGet]
        public ActionResult CargarDocumento(decimal codPensionActo)
        {
            try
            {
                string nombreArchivo;
                // One call returns the stream and, through the out parameter, the name used for
                // both the content type and the download name.
                var stream = _pensionActoPrc.DescargarDocumento(codPensionActo, out nombreArchivo);

                var contentType = MimeTypes.GetContentType(nombreArchivo);
                return File(stream, contentType, nombreArchivo);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        public ActionResult Recurso(decimal codPrestacion, decimal codPensionActo)
        {
            var modelo = new PensionRecurso_M_TO();
            try
            {
                // Both the claim code and the act code are passed on; if loading fails, the view
                // receives the empty PensionRecurso_M_TO.
                modelo = _pensionActoPrc.CargarRecurso(codPrestacion, codPensionActo);
            }
            catch (ApplicationException aex)
            {
                this.AgregarMensaje(aex);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codPensionRecurso)
        {
            try
            {
                string nombreArchivo;
                // Unlike CargarDocumento, this download is keyed by claim code and Recurso code
                // rather than by act code.
                var stream = _pensionActoPrc.DescargarDocumentoRecurso(codPrestacion, codPensionRecurso, out nombreArchivo);

                var contentType = MimeTypes.GetContentType(nombreArchivo);
                return File(stream, contentType, nombreArchivo);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

    }
}
