using FendaNo.BD;
using FendaNo.Proceso.PE;
using Microsoft.AspNetCore.Authorization;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using FendaNo.Modelo.PE;
using Microsoft.Net.Http.Headers;
using System.Threading.Tasks;
using FendaNo.Modelo.AH;
using FendaNo.Modelo;

namespace FendaNo.Web.Areas.PE.Controllers
{
	[Area("PE")]
	[Authorize(Policy = "GalbedexAuthorization")]
	public class TramiteManualController : BaseController
	{
		private readonly TramiteManualPrc _tramiteManualPrc;
		private readonly IHttpContextAccessor _httpContextAccessor;

		public TramiteManualController(Motor motor, IHttpContextAccessor httpContextAccessor) : base(motor)
		{
			_tramiteManualPrc = new TramiteManualPrc(motor);
			_httpContextAccessor = httpContextAccessor;
		}

		[HttpGet]
		public ActionResult CargarArchivoProcesoMasivo()
		{
			return View();
		}

		[HttpPost]
		public async Task<ActionResult> CargarArchivoProcesoMasivo(IFormFileCollection file)
		{
			try
			{
				// validamos que exista un archivo seleccionado
				if (file.Count == 0) throw new ApplicationException("No selecciono ningún archivo");

				var nombreActual = "";
				// Only the first uploaded file is used; any others are ignored.
				var archivo = file[0];

				// The limit is 5,120,000 bytes (5 × 1,024,000), and the message calls it 5 Mb.
				// This check answers in JSON, while every other error redirects with a message.
				if (archivo.Length > 5120000)
					return Json(new { status = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

				var userAgent = _httpContextAccessor.HttpContext.Request.Headers[HeaderNames.UserAgent].ToString();
				/*Se detecta el tipo de navegador, ya que la información del archivo arroja diferente información dependiendo de que navegador*/
				if (EsInternetExplorer(userAgent))// Navegador internet Explorer
				{
					/*Internet explorer arroja la ruta completa y el documento en el archivo, se hace split en la barra para tomar la última posicion que es el nombre del archivo*/
					string[] nombreArchivoActual = archivo.FileName.Split('\\');
					nombreActual = nombreArchivoActual[nombreArchivoActual.Length - 1];

				}
				else
					nombreActual = archivo.FileName;

				// The returned request number leads to that request's screen in the AH area. The
				// "#0" format prints it with no decimals, so 1234 shows as "1234".
				var codPeticion = await _tramiteManualPrc.CargarArchivoProcesoMasivo(nombreActual, archivo.OpenReadStream());
				AgregarMensaje("Muy bien!", $"El documento se cargo y se inicio el proceso masivo. Petición # {codPeticion:#0}", "success");
				return RedirectToAction("FiltroIniciado", "Peticion", new { Area = "AH", PeticionId = codPeticion });
			}
			catch (ApplicationException ex)
			{
				AgregarMensaje(ex);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			// On any error the user goes back to an empty upload page and must choose the file
			// again.
			return RedirectToAction("CargarArchivoProcesoMasivo");
		}

		[HttpGet]
		public ActionResult CargarDocumento()
		{
			var modelo = new TramiteManualCargarDocumento_M();
			return View(modelo);
		}

		[HttpPost]
		public ActionResult CargarDocumento(TramiteManualCargarDocumento_M modelo, IFormFileCollection file)
		{
			try
			{
				// validamos que exista un archivo seleccionado
				if (file.Count == 0) throw new ApplicationException("No selecciono ningún archivo");

				var nombreActual = "";
				var archivo = file[0];

				if (archivo.Length > 5120000)
					return Json(new { status = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

				var userAgent = _httpContextAccessor.HttpContext.Request.Headers[HeaderNames.UserAgent].ToString();
				/*Se detecta el tipo de navegador, ya que la información del archivo arroja diferente información dependiendo de que navegador*/
				if (EsInternetExplorer(userAgent))// Navegador internet Explorer
				{
					/*Internet explorer arroja la ruta completa y el documento en el archivo, se hace split en la barra para tomar la última posicion que es el nombre del archivo*/
					string[] nombreArchivoActual = archivo.FileName.Split('\\');
					nombreActual = nombreArchivoActual[nombreArchivoActual.Length - 1];

				}
				else
					nombreActual = archivo.FileName;

				// The success message is added only if this call returns without throwing.
				_tramiteManualPrc.CargarDocumento(modelo.CodPrestacion, nombreActual, archivo.OpenReadStream());
				AgregarMensaje("Muy bien!", "El documento se cargo satisfactoriamente.", "success");
			}
			catch (ApplicationException ex)
			{
				AgregarMensaje(ex);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}
			// Success and failure both return here, so the outcome is seen only through the
			// message.
			return RedirectToAction("CargarDocumento");
		}

	}
}
