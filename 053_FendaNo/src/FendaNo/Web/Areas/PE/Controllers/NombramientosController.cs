/*
 * Serves the appointment screens: a filter page with its search results, detail pages for a link
 * record and for one appointment or absence, and a document download. Every action gets its data
 * through the single NombramientoPrc built in the constructor, awaiting each call in turn. The
 * filter view needs two dropdown lists that the private loaders place in ViewData, so both Filtro
 * actions fill them on every request. View actions catch every exception, record it with
 * AgregarMensaje and still render whatever part of the model was filled; the download returns the
 * error as plain text instead.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using NivelContratacion_MPP = FendaNo.Modelo.PE.TO.NivelContratacion_MPE_TO;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class NombramientosController : BaseController
    {
        /// <summary>
        /// Shared by every action and created from the same Motor that is passed to the base
        /// controller.
        /// </summary>
        public readonly NombramientoPrc _nombramientoPrc;

        public NombramientosController(Motor motor, ILogger<NombramientosController> logger) 
            : base (motor)
        {
            _nombramientoPrc = new NombramientoPrc(motor);
        }

        /// <summary>
        /// The GET shows an empty filter; only the dropdowns are loaded and no search runs.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            var filtro = new NombramientosFiltroViewModel();
            try
            {
                await CargarListaNivelContratacion();
                await CargarListaVinculacionEstado();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(NombramientosFiltroViewModel filtro)
        {
            try
            {
                // ViewData does not persist between requests, so the dropdowns must be loaded
                // again before the posted filter is shown again.
                await CargarListaNivelContratacion();
                await CargarListaVinculacionEstado();

                // CodEntidad and Entidad are saved before the search and written back after it.
                // Whatever CargarFiltroAsync does to these two fields, the page shows the values
                // the user posted.
                var codEntidad = filtro.CodEntidad;
                var entidad = filtro.Entidad;

                filtro.FiltroLista = await _nombramientoPrc.CargarFiltroAsync(filtro);

                filtro.CodEntidad = codEntidad;
                filtro.Entidad = entidad;
                // The view reads the result count from ViewBag.Cantidad; if the search throws, it
                // is never set.
                ViewBag.Cantidad = filtro.FiltroLista.Count;

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleVinculacion(decimal codempleado, decimal numVinculacion, decimal codEntidad, string entidad)
        {
            var detallesVinculacion = new DetalleNombramientoViewmodel();
            try
            {
                // The five loads run one after another; if one throws, the later ones are skipped
                // and the view gets a partly filled model.
                detallesVinculacion.DatosBasicos = await _nombramientoPrc.DatosBasicosApi(codempleado, codEntidad);
                detallesVinculacion.FiltroLista = await _nombramientoPrc.DetalleVinculacionApi(codempleado, numVinculacion, codEntidad, entidad);
                detallesVinculacion.FiltroListaAusencia = await _nombramientoPrc.DetalleAusenciasVinculacionApi(codempleado, numVinculacion, codEntidad, entidad);
                detallesVinculacion.DatosOrigen.OrigenVinculacion = await _nombramientoPrc.DatosOrigenVinculacionApi(codEntidad, numVinculacion);
                detallesVinculacion.DatosOrigen.Documentos = await _nombramientoPrc.CargarDocumentosApi(numVinculacion, codEntidad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(detallesVinculacion);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleNombramiento(decimal codempleado, decimal numVinculacion, decimal codEntidad, decimal vinculacionDet, string esAusencia, decimal secuencia = 0)
        {
            var detallesNombramiento = new DetalleNombramientoViewmodel();
            try
            {
                
                detallesNombramiento.DatosBasicos = await _nombramientoPrc.DatosBasicosApi(codempleado, codEntidad);
                detallesNombramiento.Vinculacion = await _nombramientoPrc.DatosVinculacionApi(codempleado, codEntidad, numVinculacion);
                // TraerActos is the only synchronous load in this action.
                detallesNombramiento.ActoAdministrativoLista = _nombramientoPrc.TraerActos();

                // Contains is an ordinal, case-sensitive check, so any esAusencia containing "N"
                // (for example "N") loads the appointment detail. Any other value, including "n",
                // loads the absence keyed by secuencia, which defaults to 0. A null esAusencia
                // throws here, and the view then shows only the basic, link and act data.
                if (esAusencia.Contains("N"))
                    detallesNombramiento.VinculacionDet = await _nombramientoPrc.DatosVinculacionDetApi(codempleado, codEntidad,numVinculacion, vinculacionDet);
                else
                    detallesNombramiento.Ausencias = await _nombramientoPrc.DatosAusenciasApi(codempleado, numVinculacion, secuencia, codEntidad);

                detallesNombramiento.DatosOrigen.OrigenVinculacion = await _nombramientoPrc.DatosOrigenVinculacionApi(codEntidad,numVinculacion);
                detallesNombramiento.DatosOrigen.Documentos = await _nombramientoPrc.CargarDocumentosApi(numVinculacion, codEntidad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(detallesNombramiento);
        }

        public async Task<IActionResult> CargarDocumento(decimal numVinculacion, decimal codTipoDocumento, decimal codEntidad)
        {
            try
            {
                var origenDocumento = await _nombramientoPrc.SeleccionarAsync(numVinculacion, codTipoDocumento, codEntidad);
                // A missing document record becomes an ApplicationException naming the link and
                // document-type codes, which the catch below returns as plain text.
                if (origenDocumento == null) throw new ApplicationException($"Error cargando el documento. numvinculacion {numVinculacion}, Tipo Documento {codTipoDocumento}");
                
                var novedadDocumentoNasPrc = new NovedadDocumentoNasPrc(Motor);
                var stream = _nombramientoPrc.DescargarDocumento(numVinculacion, origenDocumento, codEntidad);

                // The content type comes from the stored NOMBRE, while the browser is offered
                // NOMBREORIGINAL as the download name, so the two names can differ.
                var contentType = MimeTypes.GetContentType(origenDocumento.NOMBRE);
                return File(stream, contentType, origenDocumento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Each loader fetches a catalogue and stores a SelectList in ViewData, with the code
        /// column as value and the name column as text; the view must use the same ViewData key.
        /// </summary>
        private async Task CargarListaTipoSolicitante()
        {
            var lista = await CargarListaPE<TipoSolicitante_MFM>();
            ViewData["TipoSolicitanteLista"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }

        private async Task CargarListaParentesco()
        {
            // Parentesco comes from CargarListaFM, unlike the other lists, which use
            // CargarListaPE.
            var lista = await CargarListaFM<Parentesco_MFM>();
            ViewData["ListaParentesco"] = new SelectList(lista, "CODPARENTESCO", "PARENTESCO");
        }
        
        private async Task CargarListaTipoDocumento()
        {
            var lista = await CargarListaPE<TipoDocumento_MPP>();
            ViewData["ListaTipoDocumento"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        private async Task CargarListaNivelContratacion()
        {
            // Only rows whose ACTIVO equals "S" are offered as appointment types.
            var lista = await CargarListaPE<NivelContratacion_MPP>(x=>x.ACTIVO == "S");
            ViewData["TipoNombramientoLista"] = new SelectList(lista, "CODNIVELCONTRATACION", "NIVELCONTRATACION");
        }

        private async Task CargarListaVinculacionEstado()
        {
            var lista = await CargarListaPE<VinculacionEstado_MPP>();
            ViewData["EstadoVinculacionLista"] = new SelectList(lista, "CODVINCULACIONESTADO", "VINCULACIONESTADO");
        }
    }
}
