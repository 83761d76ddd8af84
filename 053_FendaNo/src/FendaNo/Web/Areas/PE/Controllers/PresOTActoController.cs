/*
 * Shows the PresOTActoEL_M_TO model loaded for a codPrestacion and offers the stored document of a
 * given codPresOTActo as a download. Both actions go through a PresOTActoPrc built on the injected
 * database engine. Errors are reported rather than thrown: Consultar adds them as view messages,
 * and CargarDocumento returns them as text.
 */
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE.TO;
using FendaNo.Comun;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]

    [Authorize(Policy = "GalbedexAuthorization")]
    public class PresOTActoController : PrestacionBaseController
    {
        private readonly PresOTActoPrc _presOTActoPrc;

        public PresOTActoController(FendaNo.BD.Motor motor, IHttpContextAccessor httpContextAccessor)
            : base(motor, httpContextAccessor)
        {
            // The process object is built from the same motor that is passed to the base
            // constructor.
            _presOTActoPrc = new PresOTActoPrc(motor);
        }

        public ActionResult Consultar(decimal codPrestacion)
        {
            // Starting from an empty model lets the view still render when loading throws.
            var modelo = new PresOTActoEL_M_TO();
            try
            {
                modelo = _presOTActoPrc.CargarPresOTActoEL(codPrestacion);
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

        [HttpGet]
        public ActionResult CargarDocumento(decimal codPresOTActo)
        {
            try
            {
                string nombreArchivo;
                // The file name comes back as an out parameter and sets both the download name and
                // the content type resolved by MimeTypes.
                var flujoArchivo = _presOTActoPrc.DescargarDocumento(codPresOTActo, out nombreArchivo);
                var tipoArchivo = MimeTypes.GetContentType(nombreArchivo);
                return File(flujoArchivo, tipoArchivo, nombreArchivo);
            }
            catch (Exception ex)
            {
                // Any failure returns plain text with the default 200 status instead of a file, so
                // callers must read the body to tell an error from a download.
                return Content("Error: " + ex.Message);
            }
        }
    }
}
