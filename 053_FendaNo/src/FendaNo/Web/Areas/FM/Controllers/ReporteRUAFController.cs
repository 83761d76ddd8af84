/*
 * Serves RUAF annex pages. Each GET action renders an empty form, and its POST twin looks up
 * processes for the chosen process code and annex type through ReporteRUAFArchivoPrc, then
 * redisplays the filter with the results. Stored annex files are streamed back from the AnexoRUAF
 * repository folder. Uploads with a date range and annex number create new annex processes and are
 * answered in JSON.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.HG.TO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using FendaNo.Comun;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Authorize(Policy = "GalbedexAuthorization")]
    [Area("FM")]
    public class ReporteRUAFController : Web.Controllers.BaseController
    {
        public readonly AfiliadoPrc _afiliacionPrc;
        public readonly ReporteRUAFArchivoPrc _reporteRUAFArchivoPrc;
        public ReporteRUAFController(Motor motor) : base(motor)
        {
            _afiliacionPrc = new AfiliadoPrc(motor);
            _reporteRUAFArchivoPrc = new ReporteRUAFArchivoPrc(motor);
        }


        public IActionResult AfiliacionPensiones()
        {
            return View();
        }
        [HttpPost]
        public async Task<IActionResult> AfiliacionPensiones(FiltroAnexoDoc filtro)
        {
            // The found list is written back into the same filter object, so the view shows the
            // user's inputs and the matching processes together; the two Cesantias POST actions
            // repeat this step.
            var resultado = await _reporteRUAFArchivoPrc.ObtenerProcesoAnexoDoc(filtro.CodProceso, filtro.TipoAnexo);
            
            filtro.ListaProcesos = resultado;
            return View(filtro);
        }

        public IActionResult DescargarArchivo(string ruta, string nombreArchivo)
        {
            // Only the "AnexoRUAF" folder is accepted, and the name must be non-empty, not "..",
            // and free of forward and back slashes. For example, "x/y.pdf" returns 400 before the
            // repository is touched.
            if (ruta != "AnexoRUAF" || string.IsNullOrEmpty(nombreArchivo) || nombreArchivo == ".." || nombreArchivo.Contains('/') || nombreArchivo.Contains('\\'))
            {
                return BadRequest();
            }
            RepositorioNASPrc repositorioNASPrc = new RepositorioNASPrc(Motor);
            Stream stream = repositorioNASPrc.DescargarDocumento(ruta, nombreArchivo);
            
            // Passing a download name with the generic binary type makes the browser save the file
            // under that name instead of displaying it.
            return File(stream, "application/octet-stream", nombreArchivo);
        }

        public IActionResult AnexoTecnico2AfiliacionCesantias()
        {
            return View();
        }
        [HttpPost]
        public async Task<IActionResult> AnexoTecnico2AfiliacionCesantias(FiltroAnexoDoc filtro)
        {
            var resultado = await _reporteRUAFArchivoPrc.ObtenerProcesoAnexoDoc(filtro.CodProceso, filtro.TipoAnexo);
            filtro.ListaProcesos = resultado;
            return View(filtro);
        }
        public IActionResult AnexoTecnico4AfiliacionCesantias()
        {
            return View();
        }
        [HttpPost]
        public async Task<IActionResult> AnexoTecnico4AfiliacionCesantias(FiltroAnexoDoc filtro)
        {
            var resultado = await _reporteRUAFArchivoPrc.ObtenerProcesoAnexoDoc(filtro.CodProceso, filtro.TipoAnexo);
            filtro.ListaProcesos = resultado;
            return View(filtro);
        }

        [HttpPost]
        public async Task<JsonResult> CrearProcesoAnexo([FromForm] IFormFile archivo, DateTime fechaInicio, DateTime fechaFin, decimal anexo)
        {           
            try
            {
                // A missing or zero-length upload returns an error result with code 0 and never
                // reaches the process layer.
                if (archivo == null || archivo.Length == 0)
                {
                    return Json(new Error<int, string>(0, "Debe seleccionar un archivo."));
                }
                await _reporteRUAFArchivoPrc.CrearProcesoAnexo(archivo, fechaInicio, fechaFin, anexo);

                // Success is reported as 1. Any exception from the process is caught and returned
                // as code 0 with its message text, so the client gets JSON instead of an HTTP
                // error status.
                return Json(new Exito<int>(1));
            }
            catch (Exception e)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(e);
                return Json(new Error<int, string>(0,mensaje));
            }            
        }
    }
}
