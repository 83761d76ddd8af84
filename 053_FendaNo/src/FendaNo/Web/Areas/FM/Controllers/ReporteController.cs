/*
 * Serves the FM area's report and file screens. A GET action builds an empty filter or payment
 * model, puts any drop-down lists it needs into ViewData, and renders the form. The matching POST
 * hands the bound model to the shared ReportePrc, which starts a request. On success the user gets
 * a success message and a redirect to the AH area's Peticion tracker: either its general Filtro
 * page, or FiltroIniciado with the code the process returned. On any exception the error becomes a
 * message and the same model is shown again; ReporteNominaPrestaciones instead builds a PDF in
 * memory and returns it directly.
 */
using FendaNo.BD;
using FendaNo.Proceso.FM;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    /// <summary>
    /// Report and file screens of the FM area, open only to users who meet the GalbedexAuthorization
    /// policy. Each GET shows an empty filter form. Each POST hands the filter to ReportePrc to
    /// start a request and, on success, redirects to the request tracker in the AH area.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.Area("FM")]
    [Microsoft.AspNetCore.Authorization.Authorize(Policy = "GalbedexAuthorization")]
    public class ReporteController : BaseController
    {
        /// <summary>
        /// Built in the constructor from the same Motor given to the base controller. Every POST
        /// that starts a request uses it, and so does the PDF builder; the controller keeps no
        /// other state between actions.
        /// </summary>
        private readonly ReportePrc _reportePrc;
        public ReporteController(Motor motor) : base(motor)
        { 
            _reportePrc = new ReportePrc(motor);
        }
        /// <summary>
        /// Unlike the other GETs it is synchronous and loads no drop-down lists, so nothing here
        /// can fail into a message.
        /// </summary>
        public IActionResult NominaPrestaciones()
        {
            CronogramaFiltroViewModel modelo = new CronogramaFiltroViewModel();
            return View(modelo);
        }
        /// <summary>
        /// Returns the PDF in this same response instead of starting a tracked request, and has no
        /// try/catch. An error while querying or drawing therefore goes up the pipeline instead of
        /// onto the form as a message.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReporteNominaPrestaciones(CronogramaFiltroViewModel CodCronograma)
        {
            // Loads the PE rows whose CODCRONOGRAMA equals the schedule code typed in the form. A
            // code that matches nothing gives an empty list, which is still passed on to the PDF
            // builder.
            var lista = await CargarListaPE<PrestacionEconomica_MFM>(x => x.CODCRONOGRAMA == CodCronograma.CodCronogramaTexto);            
            
            MemoryStream ms = new MemoryStream();
            // The writer targets the in-memory stream, so the PDF bytes never touch disk;
            // ReportePrc receives the writer and the rows and does the drawing.
            iText.Kernel.Pdf.PdfWriter pw = new iText.Kernel.Pdf.PdfWriter(ms);

            
            // pdfDocument is not read afterwards; what counts is the bytes the writer has put into
            // ms by the time this call returns.
            var pdfDocument = _reportePrc.obtnerPdf(pw, lista);

            // ToArray copies the whole buffer and still works after a MemoryStream has been
            // closed, so the bytes are recovered even if the writer closed ms when the document
            // ended.
            byte[] bytesStream = ms.ToArray();


            // A fresh, open stream is needed because FileStreamResult reads from the stream it is
            // given after the action has returned.
            ms = new MemoryStream();
            ms.Write(bytesStream, 0, bytesStream.Length);

            // Write leaves Position at the end, so without this rewind the result would read zero
            // bytes and send an empty body. For example, after writing 12,000 bytes Position is
            // 12000 and must go back to 0.
            ms.Position = 0;
            // No download name is set, so no attachment header is sent and the browser decides
            // whether to show the PDF inline.
            return new FileStreamResult(ms, "application/pdf");


        }
        /// <summary>
        /// The list load sits in a try so that a failing query still renders the empty form, with
        /// the error added as a message instead of an error page.
        /// </summary>
        public async Task<IActionResult> NovedadCotizante()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                // Must run before View is returned so the view finds ListaTipoNovCotizante in
                // ViewData.
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        /// <summary>
        /// POST pattern shared by most actions below: reload lists, start the request, then
        /// redirect. If any step throws, the catch records the error and the bound model is shown
        /// again, so the user keeps what they entered.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> NovedadCotizante(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Reloaded ahead of the request so the form shown again after a failure still has
                // its drop-down; ViewData lives only for the current request.
                await CargarListaTipoNovCotizante();
                await _reportePrc.NovedadCotizante(novedadCotizanteFiltro);
                // Reached only if the process call returned without throwing. This message names
                // no request, unlike the Pago actions that get a code back.
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                // The area value AH leaves the FM area. The general Filtro page is used because
                // this process returns no request code.
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Only reached after a caught exception. Returning the view rather than redirecting
            // keeps the posted values and the message in the same response.
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same form model and drop-down as NovedadCotizante; only the process method called on
        /// POST differs.
        /// </summary>
        public async Task<IActionResult> NovedadesCotizante()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> NovedadesCotizante(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Reloaded before the request for the same reason as in NovedadCotizante.
                await CargarListaTipoNovCotizante();
                await _reportePrc.NovedadesCotizante(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same empty filter and single list as the other cotizante forms.
        /// </summary>
        public async Task<IActionResult> AfiliadosCotizante()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();                
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> AfiliadosCotizante(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Reloaded first so a failed request still shows the drop-down on the form shown
                // again.
                await CargarListaTipoNovCotizante();
                await _reportePrc.AfiliadosCotizante(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Fills the shared drop-down: each NovedadIXDEDOR_MFM row becomes an option whose value is
        /// CODNOVEDAD and whose text is NOVEDAD. The views look the list up by its ViewData key, so
        /// renaming the key breaks every form that uses this list. An empty table gives an empty
        /// list, not an error.
        /// </summary>
        private async Task CargarListaTipoNovCotizante()
        {
            var lista = await CargarListaFM<NovedadIXDEDOR_MFM>();
            ViewData["ListaTipoNovCotizante"] = new SelectList(lista, "CODNOVEDAD", "NOVEDAD");
        }
        /// <summary>
        /// Loaded only by ReportePadreCotizante; option value CODMOTIVORETIROPC, text
        /// MOTIVORETIROPC.
        /// </summary>
        private async Task CargarMotivoRetiroLista()
        {
            var lista = await CargarListaFM<MotivoRetiroPC_MFM>();
            ViewData["MotivoRetiroLista"] = new SelectList(lista, "CODMOTIVORETIROPC", "MOTIVORETIROPC");
        }
        private async Task CargarListaTipoNovedad()
        {
            // Only rows whose ESNOVEDADPADRECOTIZANTE equals "S" are offered; any other value,
            // null included, is left out of the list.
            var lista = await CargarListaFM<TipoNovedad_MFM>(x=>x.ESNOVEDADPADRECOTIZANTE=="S");
            ViewData["TipoNovedadLista"] = new SelectList(lista, "CODTIPONOVEDAD", "TIPONOVEDAD");
        }
        /// <summary>
        /// Used only by MensualidadPago, which reads it under the TipoEstados key.
        /// </summary>
        private async Task CargarListaEstados()
        {
            var lista = await CargarListaFM<EstadoPago_MFM>();
            ViewData["TipoEstados"] = new SelectList(lista, "CODESTADOPAGO", "ESTADOPAGO");
        }
        /// <summary>
        /// Payment-file forms need no lookup lists, so their GETs are synchronous and cannot fail
        /// into a message.
        /// </summary>
        public IActionResult PagoArchivo()
        {
            return View(new PagoArchivoViewModel());
        }

        [HttpPost]
        public async Task<IActionResult> PagoArchivo(PagoArchivoViewModel modelo)
        {
            try
            {
                // The process returns the code of the request it started, and that code becomes
                // the tipoPeticion route value on the redirect. For example, a returned 57 sends
                // the user to FiltroIniciado with tipoPeticion 57.
                var  codPeticion= await _reportePrc.PagoArchivo(modelo);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("FiltroIniciado", "Peticion", new {area="AH", tipoPeticion= codPeticion });
                
                
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Shown again only after a caught exception; there are no lists to reload for this
            // form.
            return View(modelo);
        }
        /// <summary>
        /// Same form shape as PagoArchivo, but its process returns nothing, so the POST redirects
        /// to the general Filtro page.
        /// </summary>
        public IActionResult EmbargoArchivo()
        {
            return View(new EmbargoArchivoViewModel());
        }

        [HttpPost]
        public async Task<IActionResult> EmbargoArchivo(EmbargoArchivoViewModel modelo)
        {
            try
            {
                await _reportePrc.EmbargoArchivo(modelo);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });


            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Loads the shared list for the form, same as the Novedad screens.
        /// </summary>
        public async Task<IActionResult> FormatoUnicoAfiliacion()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> FormatoUnicoAfiliacion(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Unlike the Novedad actions, this POST does not reload ListaTipoNovCotizante
                // before the call. A view shown again after an exception therefore gets no list
                // from this action.
                await _reportePrc.ArchivoFormatoUnicoAfiliacionPrc(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same GET shape as FormatoUnicoAfiliacion.
        /// </summary>
        public async Task<IActionResult> FormatoUnicoNovedades()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> FormatoUnicoNovedades(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // No list reload precedes this call, as in FormatoUnicoAfiliacion.
                await _reportePrc.ArchivoFormatoUnicoNovedadesPrc(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same filter model and list as the other cotizante screens.
        /// </summary>
        public async Task<IActionResult> ReporteDocenteActivos()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> ReporteDocenteActivos(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Starts the request; the general Filtro page follows because no code comes back.
                await _reportePrc.ArchivoDocenteActivoPrc(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same GET shape as the other cotizante screens.
        /// </summary>
        public async Task<IActionResult> ReporteDatosActualizado()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> ReporteDatosActualizado(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // As above, the list is not reloaded before the request.
                await _reportePrc.ArchivoActualizaconDatosPrc(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Reuses PagoArchivoViewModel, so it binds the same fields as PagoArchivo.
        /// </summary>
        public IActionResult PagoAuxiliosArchivo()
        {
            return View(new PagoArchivoViewModel());
        }

        [HttpPost]
        public async Task<IActionResult> PagoAuxiliosArchivo(PagoArchivoViewModel modelo)
        {
            try
            {
                // The returned code feeds both the message and the redirect.
                var codPeticion = await _reportePrc.PagoAuxiliosArchivo(modelo);
                // Unlike PagoArchivo, the code is written into the message. For example, code 57
                // reads "La petición 57 se inicio satisfactoriamente."
                AgregarMensaje("Muy bien!", $"La petición {codPeticion} se inicio satisfactoriamente.", "success");
                return RedirectToAction("FiltroIniciado", "Peticion", new { area = "AH", tipoPeticion = codPeticion });

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Uses its own model type, PagoPensionadosArchivo_M, unlike the other payment forms that
        /// share PagoArchivoViewModel.
        /// </summary>
        public IActionResult PagoPensionadosArchivo()
        {
            return View(new PagoPensionadosArchivo_M());
        }

        [HttpPost]
        public async Task<IActionResult> PagoPensionadosArchivo(PagoPensionadosArchivo_M modelo)
        {
            try
            {
                // Same code-returning flow as PagoAuxiliosArchivo.
                var codPeticion = await _reportePrc.PagoPensionadosArchivo(modelo);
                AgregarMensaje("Muy bien!", $"La petición {codPeticion} se inicio satisfactoriamente.", "success");
                return RedirectToAction("FiltroIniciado", "Peticion", new { area = "AH", tipoPeticion = codPeticion });

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Shares PagoArchivoViewModel with PagoArchivo.
        /// </summary>
        public IActionResult PagoOTArchivo()
        {
            return View(new PagoArchivoViewModel());
        }

        [HttpPost]
        public async Task<IActionResult> PagoOTArchivo(PagoArchivoViewModel modelo)
        {
            try
            {
                // Returned code goes into the message and the FiltroIniciado redirect.
                var codPeticion = await _reportePrc.PagoOTArchivo(modelo);
                AgregarMensaje("Muy bien!", $"La petición {codPeticion} se inicio satisfactoriamente.", "success");
                return RedirectToAction("FiltroIniciado", "Peticion", new { area = "AH", tipoPeticion = codPeticion });

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Shares PagoArchivoViewModel with PagoArchivo.
        /// </summary>
        public IActionResult PagoBonoArchivo()
        {
            return View(new PagoArchivoViewModel());
        }

        [HttpPost]
        public async Task<IActionResult> PagoBonoArchivo(PagoArchivoViewModel modelo)
        {
            try
            {
                // Same code-returning flow as the other payment files.
                var codPeticion = await _reportePrc.PagoBonoArchivo(modelo);
                AgregarMensaje("Muy bien!", $"La petición {codPeticion} se inicio satisfactoriamente.", "success");
                return RedirectToAction("FiltroIniciado", "Peticion", new { area = "AH", tipoPeticion = codPeticion });

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Shares PagoArchivoViewModel with PagoArchivo.
        /// </summary>
        public IActionResult PagoTrasladoArchivo()
        {
            return View(new PagoArchivoViewModel());
        }

        [HttpPost]
        public async Task<IActionResult> PagoTrasladoArchivo(PagoArchivoViewModel modelo)
        {
            try
            {
                // Same code-returning flow as the other payment files.
                var codPeticion = await _reportePrc.PagoTrasladoArchivo(modelo);
                AgregarMensaje("Muy bien!", $"La petición {codPeticion} se inicio satisfactoriamente.", "success");
                return RedirectToAction("FiltroIniciado", "Peticion", new { area = "AH", tipoPeticion = codPeticion });

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Loads the shared cotizante list for the filter form.
        /// </summary>
        public async Task<IActionResult> IXDEDORAfiliacionesArchivoV1()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> IXDEDORAfiliacionesArchivoV1(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // No list reload precedes this call; redirects to the general Filtro page on
                // success.
                await _reportePrc.IXDEDORAfiliacionesArchivoV1(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same GET shape as IXDEDORAfiliacionesArchivoV1.
        /// </summary>
        public async Task<IActionResult> IXDEDORNovedadesArchivoV1()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> IXDEDORNovedadesArchivoV1(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Same flow as IXDEDORAfiliacionesArchivoV1, with a different process method.
                await _reportePrc.IXDEDORNovedadesArchivoV1(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Loads three lists inside one try. If an earlier query throws, the later ones are skipped
        /// and the form renders with only the lists loaded before the failure.
        /// </summary>
        public async Task<IActionResult> ReportePadreCotizante()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovedad();
                await CargarMotivoRetiroLista();
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> ReportePadreCotizante(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // None of the three lists is reloaded before this call.
                await _reportePrc.ReportePadreCotizante(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Loads the shared cotizante list for the filter form.
        /// </summary>
        public async Task<IActionResult> ValidacionDocumentos()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> ValidacionDocumentos(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Starts the request; no code comes back, so the redirect goes to Filtro.
                await _reportePrc.ValidacionDocumentos(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Two lists share one try: if CargarListaEstados throws, the cotizante list is not loaded
        /// either.
        /// </summary>
        public async Task<IActionResult> MensualidadPago()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaEstados();
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> MensualidadPago(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Neither list is reloaded before this call.
                await _reportePrc.MensualidadPago(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same GET shape as the other cotizante screens.
        /// </summary>
        public async Task<IActionResult> ReporteCantAfiliado()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> ReporteCantAfiliado(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Starts the request and redirects to the general Filtro page.
                await _reportePrc.ReporteCantAfiliado(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same GET shape as ReporteCantAfiliado.
        /// </summary>
        public async Task<IActionResult> ReporteCantAfiliadoRes()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> ReporteCantAfiliadoRes(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Same flow as ReporteCantAfiliado, with a different process method.
                await _reportePrc.ReporteCantAfiliadoRes(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Same GET shape as the other cotizante screens.
        /// </summary>
        public async Task<IActionResult> ReporteDescNom()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }
        [HttpPost]
        public async Task<IActionResult> ReporteDescNom(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                // Starts the request and redirects to the general Filtro page.
                await _reportePrc.ReporteDescNom(novedadCotizanteFiltro);
                AgregarMensaje("Muy bien!", "La petición se inicio satisfactoriamente.", "success");
                return RedirectToAction("Filtro", "Peticion", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Uses its own model type, PagoIntCesantiasArchivo_M.
        /// </summary>
        public IActionResult PagoIntCesantiasArchivo()
        {
            return View(new PagoIntCesantiasArchivo_M());
        }

        [HttpPost]
        public async Task<IActionResult> PagoIntCesantiasArchivo(PagoIntCesantiasArchivo_M modelo)
        {
            try
            {
                // Same code-returning flow as the other payment files: the code appears in the
                // message and becomes tipoPeticion.
                var codPeticion = await _reportePrc.PagoIntCesantiasArchivo(modelo);
                AgregarMensaje("Muy bien!", $"La petición {codPeticion} se inicio satisfactoriamente.", "success");
                return RedirectToAction("FiltroIniciado", "Peticion", new { area = "AH", tipoPeticion = codPeticion });

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Reached only after a caught exception; the posted model is shown again with the
            // error message.
            return View(modelo);
        }
    }
}
