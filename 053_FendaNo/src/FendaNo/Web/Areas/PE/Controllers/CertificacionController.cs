/*
 * Provides the certification search, detail and document download screens in the PE area for
 * callers that pass the "GalbedexAuthorization" policy. Both search actions first fill the motive
 * and status dropdowns through CargarListas, each trimmed to the codes configured under alias
 * group "CERTCONF". The detail and download actions delegate to CertificacionPrc. The download
 * then streams the file from the NAS folder of the certification. Errors go to AgregarMensaje and
 * the view is still rendered, except in the download, which returns plain error text.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MotivoCertificacion_MPP = FendaNo.Modelo.PP.TO.MotivoCertificacion_MPP_TO;
using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class CertificacionController : BaseController
    {
        private readonly CertificacionPrc _certificacionPrc;
        private readonly UtilPrc _utilPrc;

        public CertificacionController(Motor motor) : base(motor) 
        {
            _certificacionPrc = new CertificacionPrc(motor);
            _utilPrc = new UtilPrc(motor);
        }

        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            var model = new CertificacionFiltroViewModel();
            try
            {
                // Errors while loading lists are reported, but the empty filter form is still
                // shown.
                await CargarListas();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(model);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(CertificacionFiltroViewModel filtro)
        {
            try
            {
                // Lists are reloaded on every post because ViewData does not survive between
                // requests; without this the dropdowns would be empty after searching.
                await CargarListas();
                filtro.FiltroLista = await _certificacionPrc.FiltroAsyncAPI(filtro);
                // Total and Cantidad both hold the full result count.
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        [HttpGet]
        public async Task<IActionResult> Detalle(decimal codCertificacion, decimal codEntidad)
        {
            var modelo = new DetalleViewModel();
            try
            {
                // A zero or negative code is reported like any other error, and the view receives
                // an empty DetalleViewModel; codEntidad is not checked here.
                if (codCertificacion <= 0) { throw new Exception("El código de certificación solicitado no es válido. Por favor, intente nuevamente."); }

                modelo = await _certificacionPrc.DetalleApi(codCertificacion, codEntidad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpGet]
        public async Task<IActionResult> VerDocumentoCertificacion(decimal codCertificacion, decimal codTipodocumento, decimal codEntidad)
        {
            try
            {
                // 1. Seleccionar el documento
                var documento = await _certificacionPrc.SeleccionarDocumentoCertificacionApi(codCertificacion, codTipodocumento, codEntidad);

                // A missing record becomes an exception, so the user gets the plain-text "Error:"
                // response instead of a file.
                if (documento == null) throw new ApplicationException($"No se encontró un documento de la certificación {codCertificacion} con código {codTipodocumento}, entidad {codEntidad}");

                // The folder is Certificaciones\Finaliza\{code}, for example
                // Certificaciones\Finaliza\120. The file is read by its stored Nombre, typed from
                // that name's extension, and downloaded under NombreOriginal.
                var serviceNas = new RepositorioNAS(Motor);

                //2. Construir ruta en el NAS
                string ruta = $@"Certificaciones\{EnumPECarpeta.Finaliza}\{codCertificacion}";

                //3. Cargar el archivo
                var stream = serviceNas.DescargarDocumento(ruta, documento.Nombre);

                //6. Obtener MIME type dinámicamente
                string contentType = MimeTypes.GetContentType(documento.Nombre);

                // 7. Retornar archivo
                return File(stream, contentType, documento.NombreOriginal);
            }
            catch (Exception ex)
            {
                // Any failure, including a NAS read error, returns plain text rather than an error
                // page or status code.
                return Content("Error: " + ex.Message);
            }
        }


        /// <summary>
        /// The motive list is loaded before the status list, one after the other; each writes its
        /// own ViewData key.
        /// </summary>
        private async Task CargarListas()
        {
            await CargarMotivoCertificacion();
            await CargarEstadoCertificacion();
        }

        private async Task CargarMotivoCertificacion()
        {
            var lista = await CargarListaPE<MotivoCertificacion_MPP>();
            var filtro = await _utilPrc.CargarAliasNumeroConvertToList<decimal>("CERTCONF", "CERFILLISMOT");

            // Only catalog entries whose code appears in the configured list are kept; for
            // example, codes 1, 2, 3 filtered by [1, 3] leave 1 and 3.
            var listaEstado = lista.Where(x => filtro.Contains(x.CODMOTIVOCERTIFICACION)).ToList();

            ViewData["Cert_ListaMotivos"] = new SelectList(listaEstado, "CODMOTIVOCERTIFICACION", "MOTIVOCERTIFICACION");
        }

        /// <summary>
        /// Same pattern as the motive list, using configuration key "CERFILLISEST" and the status
        /// code and name columns.
        /// </summary>
        private async Task CargarEstadoCertificacion()
        {
            var lista = await CargarListaPE<EstadoCertificacion_MPP>();
            var filtro = await _utilPrc.CargarAliasNumeroConvertToList<decimal>("CERTCONF", "CERFILLISEST");

            var listaEstado = lista.Where(x => filtro.Contains(x.CODESTADOCERTIFICACION)).ToList();

            ViewData["Cert_ListaEstados"] = new SelectList(listaEstado, "CODESTADOCERTIFICACION", "ESTADOCERTIFICACION");
        }
    }
}
