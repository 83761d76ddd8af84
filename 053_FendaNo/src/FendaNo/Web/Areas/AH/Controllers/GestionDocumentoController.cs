/*
 * Serves a page whose form either uploads one file to a location given in the model or returns a
 * stored file as a download. The GET action shows an empty model. The POST action chooses the
 * operation by which submit value arrived, cargar or descargar, and hands the stream and names to
 * GestionDocumentoPrc. Any exception in either branch becomes a page message through
 * AgregarMensaje, and the form is shown again with the posted model.
 */
using System;
using FendaNo.Modelo.AH;
using FendaNo.Proceso.AH;
using FendaNo.BD;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace FendaNo.Web.Areas.AH.Controllers
{
    [Area("AH")]
    [Authorize(Policy = "GalbedexAuthorization")]

    public class GestionDocumentoController : FendaNo.Web.Controllers.BaseController
    {
        private readonly GestionDocumentoPrc _gestionDocumentoPrc;

        public GestionDocumentoController(Motor motor) : base(motor)
        {
            _gestionDocumentoPrc = new GestionDocumentoPrc(Motor);
        }

        public IActionResult Index()
        {
            var modelo = new GestionDocumento_M();
            return View(modelo);
        }

        [HttpPost]
        public IActionResult Index(GestionDocumento_M modelo, string cargar, string descargar)
        {
            Stream archivo = null;
            string nombreOriginal = null;
            try
            {
                // Upload is checked first, so if both button values are posted only the upload
                // runs.
                if (!string.IsNullOrWhiteSpace(cargar))
                {
                    if (Request.Form.Files.Count > 0)
                    {
                        IFormFile file = Request.Form.Files[0];
                        // The limit is 1024 * 1000 * 5 = 5,120,000 bytes; a larger file throws an
                        // ApplicationException, and the catch block shows its message to the user.
                        if (file.Length > 1024 * 1000 * 5) throw new ApplicationException("No puede cargar un archivo cuyo peso supera los 5 Mb");
                        archivo = file.OpenReadStream();
                        nombreOriginal = file.FileName;
                    }
                    else throw new ApplicationException("Debe adjuntar un documento");

                    _gestionDocumentoPrc.CargarDocumento(archivo, modelo.RutaCargar, nombreOriginal, modelo.NombreArchivoCargar);
                    AgregarMensaje("Muy bien!", "El documento se cargo satisfactoriamente.", "success");
                    // Redirecting after a successful upload means a browser refresh repeats the
                    // GET instead of posting the file again.
                    return RedirectToAction(nameof(Index));
                }
                else if(!string.IsNullOrWhiteSpace(descargar))
                {
                    archivo = _gestionDocumentoPrc.DescargarDocumento(modelo.RutaDescargar, modelo.NombreArchivoDescargar);
                    // The content type is application/pdf whatever the stored file is, and the
                    // download is named with the requested file name.
                    return File(archivo, "application/pdf", modelo.NombreArchivoDescargar);
                }
              
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // Reached after an exception, or when neither button value was posted, in which case
            // nothing is loaded or saved.
            return View(modelo);
        }
        
    }
}
