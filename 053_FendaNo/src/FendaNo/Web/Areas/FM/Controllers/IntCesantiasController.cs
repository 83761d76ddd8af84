/*
 * Backs the interest-on-severance screens of the FM area. A filter page loads assigned records.
 * JSON actions assign a schedule to selected records, remove it, liquidate them, or calculate
 * balance and liquidate one employee. A per-record detail view has AJAX actions for notes,
 * uploaded documents and adjustments ("novedades"). Uploaded files go to storage through
 * IntCesantiasDocumentoNasPrc and are registered through IntCesantiasPrc, and both sides locate a
 * file by the same "EN{entity}AS{assigned}" folder name. JSON answers use Respuesta 1 for success
 * and 0 with Mensaje for failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;

using FendaNo.BD;

using FendaNo.Web.Controllers;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class IntCesantiasController : BaseController
    {
        /// <summary>
        /// Handles the filter, detail, notes, documents and adjustments.
        /// </summary>
        private readonly IntCesantiasPrc _intCesantiasPrc;
        /// <summary>
        /// Handles the bulk assign, remove and liquidate actions and the balance calculation.
        /// </summary>
        private readonly PagoIntCesantiasPrc _pagoIntCesantiasPrc;

        public IntCesantiasController(Motor motor) : base(motor)
        {
            _intCesantiasPrc = new IntCesantiasPrc(motor);
            _pagoIntCesantiasPrc = new PagoIntCesantiasPrc(motor);
        }

        public async Task<IActionResult> AplicarCronogramaIntCesantias()
        {
            try
            {
                // The search-type and state drop-downs are rebuilt on GET and on POST alike,
                // because ViewData does not survive the round trip and the view needs them each
                // time it renders.
                CargarTipoBusquedaLista();
                await CargarEstadoAsignadoLista();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(new AplicarCronogramaIntCesantiasFiltro());
        }

        [HttpPost]
        public async Task<IActionResult> AplicarCronogramaIntCesantias(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            try
            {
                CargarTipoBusquedaLista();
                await CargarEstadoAsignadoLista();
                // The filter object is filled in place and returned to the same view, so results
                // and the user's criteria render together.
                await _intCesantiasPrc.CargarFiltroIntCesantiasAsync(filtro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<JsonResult> AplicarCronogramaIntCesantiasSeleccionado(string codCronogramaTexto, IEnumerable<string> lista, string tipo, decimal periodo)
        {
            try
            {
                // The schedule is read by its text code and its type checked before any record is
                // touched; only type 2 is accepted here, and any other type ends in the catch with
                // Respuesta 0.
                var cronogramaPrc = new CronogramaPrc(Motor);
                var cronograma = cronogramaPrc.ObtenerCronograma(codCronogramaTexto);
                if (cronograma.CODTIPOCRONOGRAMA != 2)
                    throw new ApplicationException($"No puede ejecutar esta acción para un cronograma que no sea de intereses de cesantías");

                // lista, tipo and periodo are forwarded unchanged; the same three parameters drive
                // the remove and liquidate actions below.
                await _pagoIntCesantiasPrc.AsignarIntCesantias(codCronogramaTexto, lista, tipo, periodo);

                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> RemoverCronogramaIntCesantiasSeleccionado(IEnumerable<string> lista, string tipo, decimal periodo)
        {
            try
            {
                await _pagoIntCesantiasPrc.RemoverIntCesantias(lista, tipo, periodo);

                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> LiquidarIntCesantiasSeleccionado(IEnumerable<string> lista, string tipo, decimal periodo)
        {
            try
            {
                await _pagoIntCesantiasPrc.LiquidarIntCesantias(lista, tipo, periodo);

                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpGet]
        public async Task<IActionResult> DetalleIntCesantias(decimal codEntidad, decimal codAsignado)
        {
            var modelo = new DetalleIntCesantiasViewModel();
            try
            {
                modelo = await _intCesantiasPrc.CargarDetalleIntCesantias(codEntidad, codAsignado);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        private async Task CargarEstadoAsignadoLista()
        {
            var lista = await this.CargarListaFM<EstadoAsignado_MFM>();
            // The SelectList uses CODESTADOASIGNADO as the option value and ESTADOASIGNADO as the
            // visible text.
            ViewData["EstadoAsignadoLista"] = new SelectList(lista, "CODESTADOASIGNADO", "ESTADOASIGNADO");
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservacion(decimal codEntidad, decimal codAsignado, string observacion, int devolver)
        {
            try
            {
                // Null and empty notes are refused; a note of only spaces passes this check.
                if (String.IsNullOrEmpty(observacion))
                    throw new ApplicationException("Debe agregar una observación.");

                // The client sends devolver as an int; only 1 becomes true, and any other value, 0
                // included, becomes false.
                await _intCesantiasPrc.InsertarObservacion(codEntidad, codAsignado, observacion, devolver == 1);

                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpGet]
        public async Task<JsonResult> CargarObservaciones(decimal codEntidad, decimal codAsignado)
        {
            try
            {
                var listaTemp = await _intCesantiasPrc.ConsultarObservacionLista(codEntidad, codAsignado);
                // Each note is reduced to a Key/Value pair (id and text) so the client gets a flat
                // list.
                var lista = listaTemp.Select(x => new { Key = x.CODASIGNADOOBSERVACION, Value = x.OBSERVACION }).ToList();

                return Json(new { Respuesta = 1, Lista = lista });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }


        [HttpPost]
        public async Task<JsonResult> AgregarDocumento()
        {
            try
            {
                // The file is read straight from the multipart form rather than from a bound
                // parameter; only the first file is used, and any further files are ignored.
                if (Request.Form.Files.Count == 0)
                    throw new ApplicationException("No selecciono ningún archivo");

                var file = Request.Form.Files[0];
                // The limit is counted in bytes: a file of exactly 5,120,000 bytes is accepted,
                // and one byte more is rejected.
                if (file.Length > 5_120_000)
                    throw new ApplicationException("No puede cargar un archivo cuyo peso supera los 5 Mb");

                // The client's file name comes from the Content-Disposition header, and the
                // surrounding double quotes are trimmed before the path part is cut off.
                string archivoRecibido = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                string nombreOriginal = EnsureCorrectFilename(archivoRecibido);

                // Entity and assignment codes come from form fields sent with the file; a
                // conversion error lands in the catch and returns Respuesta 0.
                decimal codEntidad = Convert.ToDecimal(Request.Form["codEntidad"]);
                decimal codAsignado = Convert.ToDecimal(Request.Form["codAsignado"]);

                // Folder name per record, e.g. codEntidad 7 and codAsignado 12 give "EN7AS12";
                // CargarDocumento rebuilds the same string to find the file again.
                string carpeta = $"EN{codEntidad}AS{codAsignado}";

                // The stored name comes from the process, given the original name and the folder,
                // so the name on disk can differ from the one shown to users, which stays in
                // nombreOriginal.
                string fileName = _intCesantiasPrc.ObtenerNuevoNombreArchivo(nombreOriginal, carpeta);
                var intCesantiasDocumentoNasPrc = new IntCesantiasDocumentoNasPrc(Motor);
                // The file is written to storage before its database row is inserted; if the
                // insert then fails, the client gets Respuesta 0 although the file is already
                // stored.
                intCesantiasDocumentoNasPrc.CargarDocumento(carpeta, EnumIntCesantiasCarpeta.InteresCesantias, file.OpenReadStream(), fileName);
                await _intCesantiasPrc.InsertarDocumento(codEntidad, codAsignado, fileName, nombreOriginal, EnumIntCesantiasCarpeta.InteresCesantias.ToString());

                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        private string EnsureCorrectFilename(string filename)
        {
            // Only backslashes are treated as separators: a name such as "C:\docs\carta.pdf"
            // becomes "carta.pdf", and a name without a backslash is returned unchanged.
            if (filename.Contains("\\"))
                filename = filename.Substring(filename.LastIndexOf("\\") + 1);
            return filename;
        }

        [HttpGet]
        public async Task<JsonResult> CargarDocumentos(decimal codEntidad, decimal codAsignado)
        {
            try
            {
                var listaTemp = await _intCesantiasPrc.ConsultarDocumentoLista(codEntidad, codAsignado);
                // Each entry carries its id, original name and the user from the record, which the
                // client uses to list the documents and request each one by id.
                var lista = listaTemp.Select(x => new { Key = x.CODASIGNADODOCUMENTO, Value = x.NOMBREORIGINAL, Usuario = x.USUARIO }).ToList();

                return Json(new { Respuesta = 1, Lista = lista });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpGet]
        public async Task<IActionResult> CargarDocumento(decimal codAsignadoDocumento)
        {
            try
            {
                var documento = await _intCesantiasPrc.SeleccionarDocumento(codAsignadoDocumento);
                // An unknown id gives an ApplicationException that names the code; like any other
                // error here it returns plain text starting with "Error: " instead of a file.
                if (documento == null)
                    throw new ApplicationException($"Error cargando el documento. Código {codAsignadoDocumento}");

                var intCesantiasDocumentoNasPrc = new IntCesantiasDocumentoNasPrc(Motor);
                string carpeta = $"EN{documento.CODENTIDAD}AS{documento.CODASIGNADO}";
                var stream = intCesantiasDocumentoNasPrc.DescargarDocumento(carpeta, documento.RUTA, documento.NOMBRE);
                // The content type is taken from the stored name NOMBRE, while the browser is
                // offered NOMBREORIGINAL as the download name.
                string contentType = MimeTypes.GetContentType(documento.NOMBRE);

                return File(stream, contentType, documento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public async Task<JsonResult> AgregarNovedad(decimal codEntidad, decimal codAsignado, string tipoNovedad, string novedad, string tipoValor, string valor)
        {
            try
            {
                await _intCesantiasPrc.InsertarNovedad(codEntidad, codAsignado, tipoNovedad, novedad, tipoValor, valor);

                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpGet]
        public async Task<JsonResult> CargarNovedades(decimal codEntidad, decimal codAsignado)
        {
            try
            {
                var listaTemp = await _intCesantiasPrc.ConsultarNovedadLista(codEntidad, codAsignado);
                var lista = listaTemp.Select(x => new
                {
                    Id = x.CODASIGNADONOVEDAD,
                    Tipo = x.TIPONOVEDAD,
                    Novedad = x.NOVEDAD,
                    TipoValor = x.TIPOVALOR,
                    Valor = x.TIPOVALOR == "F" ? x.VALOR.ToString("N") : x.VALOR.ToString("0.00") + "%",
                }).ToList();

                return Json(new { Respuesta = 1, Lista = lista });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> EliminarNovedad(decimal codAsignadoNovedad)
        {
            try
            {
                await _intCesantiasPrc.EliminarNovedad(codAsignadoNovedad);

                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> CalcularSaldoyLiquidar(decimal codEmpleado, decimal codEntidad, DateTime periodo, decimal codEstado, bool fallecido = false)
        {
            try
            {
                // Only state codes 5, 2 and 11 may proceed; the message casts the decimal code to
                // int and then to EnumEstadoAsignado, so it shows the enum name when one is
                // defined and the bare number otherwise.
                if (codEstado != 5 && codEstado != 2 && codEstado != 11)
                    throw new ApplicationException($"No tiene un estado que le permita calcular Saldo y liquidar. Estado actual: {(EnumEstadoAsignado)(int)codEstado}");

                // fallecido defaults to false when the client does not send it and is passed
                // through unchanged.
                await _pagoIntCesantiasPrc.CalcularSaldoyLiquidar(codEmpleado, codEntidad, periodo, fallecido);

                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }


        public async Task<IActionResult> FiltroConsultaEntidadesInt()
        {
            return View(new FiltroConsultaEntidadInt());
        }

        [HttpPost]
        public async Task<IActionResult> FiltroConsultaEntidadesInt(FiltroConsultaEntidadInt filtro)
        {
            try
            {
                // The filter is filled in place and rendered back, as in the schedule filter
                // above; errors are reported while the filter keeps the values the user entered.
                await _intCesantiasPrc.FiltroConsultaEntidadInt(filtro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        private void CargarTipoBusquedaLista()
        {
            var lista = new List<SelectListItem>();
            // "PER" (person) is the preselected option, so a fresh filter searches by person
            // unless the user picks "ENT".
            lista.Add(new SelectListItem("Persona", "PER", true));
            lista.Add(new SelectListItem("Entidad", "ENT"));
            ViewData["TipoBusquedaLista"] = lista;
        }
    }
}
