/*
 * Holds the pages for checking employees against the national registry ("Registraduría"), one at a
 * time or in bulk. The single check loads document types for the form, marks the model as
 * processed and then reports through AgregarMensaje that the service is not available. The bulk
 * check branches on which submit value is filled in, on screen or as a file. A file request
 * returns a plain-text download with the same notice; a screen request builds a result list and
 * then reports the notice. Each page action ends by re-rendering its own model.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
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
    public class InteroperacionController : BaseController
    {
        public InteroperacionController(Motor motor) : base(motor)
        {
        }

        [HttpGet]
        public async Task<IActionResult> RegistraduriaEmpleado()
        {
            var modelo = new RegistraduriaEmpleadoViewModel();
            try
            {
                // The document-type drop-down is loaded in ViewData before the form renders; a
                // failure is reported and the empty form is still shown.
                await CargarTipoDocumentoLista();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> RegistraduriaEmpleado(RegistraduriaEmpleadoViewModel modelo)
        {
            try
            {
                // The drop-down is reloaded on POST because ViewData is empty again on the new
                // request.
                await CargarTipoDocumentoLista();
                // The flag is set before the exception, so the view rendered in the catch path
                // gets InteroperacionRealizada true together with the message.
                modelo.InteroperacionRealizada = true;
                throw new ApplicationException("La interoperación con registraduria no esta disponible aún");
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpGet]
        public async Task<IActionResult> RegistraduriaMasivo()
        {
            var modelo = new RegistraduriaMasivoViewModel();
            try
            {
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> RegistraduriaMasivo(RegistraduriaMasivoViewModel modelo)
        {
            try
            {
                // EnPantalla and EnArchivo carry the pressed submit button; EnPantalla is checked
                // first, so it wins when both are filled, and a request with neither gets "Acción
                // desconocida".
                if(!string.IsNullOrWhiteSpace(modelo.EnPantalla))
                {
                    // A one-item list with a default RegistraduriaMasivoRespuestaItem is attached,
                    // then control falls through to the exception below, so the view gets both
                    // that list and the message.
                    modelo.RespuestaLista = new System.Collections.Generic.List<RegistraduriaMasivoRespuestaItem>
                    {
                        new RegistraduriaMasivoRespuestaItem()
                    };
                } 
                else if (!string.IsNullOrWhiteSpace(modelo.EnArchivo))
                {
                    // The notice is encoded as ASCII, so characters outside ASCII, such as the
                    // accented "ó", become '?' in the downloaded text.
                    var arregloBytes = Encoding.ASCII.GetBytes("La interoperación con registraduria no esta disponible aún");

                    // This is the only path that leaves without rendering the view; it sends the
                    // bytes as an attachment named InteroperacionResultado.txt.
                    return File(arregloBytes, "text/plain", "InteroperacionResultado.txt");
                }
                else
                    throw new ApplicationException("Acción desconocida");

                throw new ApplicationException("La interoperación con registraduria no esta disponible aún");
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }


        private async Task CargarTipoDocumentoLista()
        {
            var lista = await this.CargarListaPE<TipoDocumento_MPP>();
            // CODTIPODOCUMENTO is the option value and TIPODOCUMENTO the visible text in the
            // drop-down.
            ViewData["TipoDocumentoLista"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }
    }
}
