/*
 * MVC controller in the PE area for searching economic benefit records, showing one record's
 * detail, downloading its stored files and running certificate and registry actions. The filter
 * actions first fill the dropdown lists in ViewData through the private loaders, then query
 * PrestacionEconomicaPrc. Any exception is turned into a page message, and the view is still
 * returned. Download actions look up a stored file name and stream it through
 * PrestacionDocumentoNasPrc. The JSON actions report their outcome in an Exito field.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.PE.Controllers
{
	/// <summary>
	/// Every action here requires the "GalbedexAuthorization" policy.
	/// </summary>
	[Area("PE")]
	[Authorize(Policy = "GalbedexAuthorization")]

	public class ExpedienteController : BaseController
	{
		/// <summary>
		/// Both process objects are built in the constructor from the same Motor and live for one
		/// controller instance.
		/// </summary>
		private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
		private readonly RegistraduriaServicioPrc _registraduriaPrc;
		public ExpedienteController(Motor motor) : base(motor)
		{
			_prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
			_registraduriaPrc = new RegistraduriaServicioPrc(motor);
		}
		/// <summary>
		/// Only fills the dropdowns and returns an empty filter. No search runs until a POST or
		/// FiltroIniciado.
		/// </summary>
		public async Task<IActionResult> Filtro()
		{
			ExpedienteFiltroViewModel filtro = new ExpedienteFiltroViewModel();

			try
			{
				// The loaders run in sequence. If one throws, the later lists and the registry
				// flag are left unset, but the view still renders.
				await CargarTipoPrestacionPadreLista();
				await CargarTipoPrestacionLista();
				await CargarEstadoPrestacionLista();
				await CargarTipoTramiteLista();
				// The registry flag is true only when the configuration value equals "S" exactly.
				ViewBag.RegistraduriaActiva = this.Motor.LeerConfiguracion2("RNEC_PCESH", "N") == "S";
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(filtro);
		}

		/// <summary>
		/// Runs the search with the submitted criteria. The dropdowns are reloaded because ViewData
		/// is not kept between requests.
		/// </summary>
		[HttpPost]
		public async Task<IActionResult> Filtro(ExpedienteFiltroViewModel filtro)
		{
			try
			{
				await CargarTipoPrestacionPadreLista();
				await CargarTipoPrestacionLista();
				await CargarEstadoPrestacionLista();
				await CargarTipoTramiteLista();

				// FiltroLista must not be null, or the Count call below throws and only the error
				// message reaches the view.
				filtro.FiltroLista = await _prestacionEconomicaPrc.CargarFiltroAsyncAPI(filtro);

				// Total comes from a separate query, while Cantidad counts the rows actually
				// returned, so the view gets both figures.
				ViewBag.Total = await _prestacionEconomicaPrc.CargarTotalFiltroAsyncAPI(filtro);
				ViewBag.Cantidad = filtro.FiltroLista.Count();
				ViewBag.RegistraduriaActiva = this.Motor.LeerConfiguracion2("RNEC_PCESH", "N") == "S";
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(filtro);
		}


		/// <summary>
		/// Runs the search at once with a blank filter and reuses the Filtro view.
		/// </summary>
		public async Task<IActionResult> FiltroIniciado()
		{
			ExpedienteFiltroViewModel filtro = new ExpedienteFiltroViewModel();

			try
			{
				await CargarTipoPrestacionPadreLista();
				await CargarTipoPrestacionLista();
				await CargarEstadoPrestacionLista();
				await CargarTipoTramiteLista();

				filtro.FiltroLista = await _prestacionEconomicaPrc.CargarFiltroAsyncAPI(filtro);

				ViewBag.Total = await _prestacionEconomicaPrc.CargarTotalFiltroAsyncAPI(filtro);
				ViewBag.Cantidad = filtro.FiltroLista.Count();
				ViewBag.RegistraduriaActiva = this.Motor.LeerConfiguracion2("RNEC_PCESH", "N") == "S";
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			// The view name is given explicitly because the action name does not match the view.
			return View("Filtro", filtro);
		}

		/// <summary>
		/// If the header or detail lookup throws, the view gets an empty DetalleExpedienteViewModel
		/// plus the message.
		/// </summary>
		[HttpGet]
		public async Task<IActionResult> DetalleExpediente(decimal codPrestacionEconomica)
		{
			DetalleExpedienteViewModel detalleExpediente = new DetalleExpedienteViewModel();

			try
			{
				ViewData["PrestacionEncabezado"] = await CargarEncabezadoAsync(codPrestacionEconomica);
				// Passes the document repository setting to the view.
				ViewData["repoDocumentos"] = this.Motor.Settings.RepoDocumentos;
				ViewBag.RegistraduriaActiva = this.Motor.LeerConfiguracion2("RNEC_PCESH", "N") == "S";
				detalleExpediente = await _prestacionEconomicaPrc.CargarExpedienteAsyncAPI(codPrestacionEconomica);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(detalleExpediente);
		}

		/// <summary>
		/// Finds the document record by benefit and document type, then reads the file from the
		/// General folder under its stored NOMBRE. The browser receives it as NOMBREORIGINAL.
		/// </summary>
		public async Task<IActionResult> CargarDocumento(decimal codPrestacionEconomica, decimal codTipoDocumento)
		{
			try
			{
				PrestacionDocumento_MPE prestacionDocumento = await _prestacionEconomicaPrc.CargarDocumentoAsyncAPI(codPrestacionEconomica, codTipoDocumento);

				if (prestacionDocumento == null)
					throw new System.ApplicationException($"Error cargando el documento. Prestación {codPrestacionEconomica}, Tipo Documento {codTipoDocumento}");

				var prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc(Motor);
				var stream = prestacionDocumentoNasPrc.DescargarDocumento(codPrestacionEconomica, EnumPECarpeta.General, prestacionDocumento.NOMBRE);
				// The content type is taken from the stored name, not from the original name.
				var contentType = Comun.MimeTypes.GetContentType(prestacionDocumento.NOMBRE);

				return File(stream, contentType, prestacionDocumento.NOMBREORIGINAL);
			}
			catch (Exception ex)
			{
				// Failures come back as plain text instead of a file, so the caller sees an
				// "Error:" body.
				return Content("Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Same flow as CargarDocumento, but for an act record, reading from the Acto folder.
		/// </summary>
		public async Task<IActionResult> CargarDocumentoActo(decimal codPrestacionEconomica, decimal codPrestacionActo)
		{
			try
			{
				PrestacionActo_MPE prestacionActo = await _prestacionEconomicaPrc.CargarDocumentoActoAsyncAPI(codPrestacionEconomica, codPrestacionActo);

				if (prestacionActo == null)
					throw new System.ApplicationException($"Error cargando el documento. Prestación {codPrestacionEconomica}, Acto {codPrestacionActo}");

				var prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc(Motor);
				var stream = prestacionDocumentoNasPrc.DescargarDocumento(codPrestacionEconomica, EnumPECarpeta.Acto, prestacionActo.NOMBRE);
				var contentType = Comun.MimeTypes.GetContentType(prestacionActo.NOMBRE);

				return File(stream, contentType, prestacionActo.NOMBREORIGINAL);
			}
			catch (Exception ex)
			{
				return Content("Error: " + ex.Message);
			}
		}

		private async Task CargarTipoPrestacionPadreLista()
		{
			List<TipoPrestacion_MPE> lista = await _prestacionEconomicaPrc.SeleccionarTipoPrestacionListAsync();
			// Keeps only types whose OPCIONES marks them as parent types.
			ViewData["TipoPrestacionPadreLista"] = new SelectList(lista.Where(x => x.OPCIONES == (int)EnumTipoPrestacionOpciones.Padre), "CODTIPOPRESTACION", "TIPOPRESTACION");
		}

		private async Task CargarTipoPrestacionLista()
		{
			List<TipoPrestacion_MPE> lista = await _prestacionEconomicaPrc.SeleccionarTipoPrestacionListAsync();
			// Keeps only child types under the Licencia, InvalidezVejez or Sustitutas parents.
			ViewData["TipoPrestacionLista"] = new SelectList(lista.Where(x => x.CODTIPOPRESTACIONPADRE == (int)EnumTipoPrestacion.Licencia
																				|| x.CODTIPOPRESTACIONPADRE == (int)EnumTipoPrestacion.InvalidezVejez
																				|| x.CODTIPOPRESTACIONPADRE == (int)EnumTipoPrestacion.Sustitutas), "CODTIPOPRESTACION", "TIPOPRESTACION");
		}

		private async Task CargarEstadoPrestacionLista()
		{
			List<EstadoPrestacion_MPE> lista = await _prestacionEconomicaPrc.SeleccionarEstadoPrestacionListAsync();
			// Keeps only states whose code is greater than CuentaLiquidada.
			ViewData["EstadoPrestacionLista"] = new SelectList(lista.Where(x => x.CODESTADOPRESTACION > (int)EnumEstadoPrestacion.CuentaLiquidada),
																								"CODESTADOPRESTACION",
																								"ESTADOPRESTACION");
		}
		private async Task CargarTipoTramiteLista()
		{
			// Uses the shared generic loader from the base controller.
			IEnumerable<TipoTramite_MPE> lista = await CargarListaPE<TipoTramite_MPE>();
			ViewData["TipoTramiteLista"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
		}

		/// <summary>
		/// The stored file name arrives straight from the request, so it is validated before any
		/// file path is built. Reads from the Acto folder.
		/// </summary>
		public IActionResult DescargarDocumentoEntidad(decimal codPrestacionEconomica, string nombre, string nombreOriginal)
		{
			try
			{
				if (!EsNombreArchivoSimple(nombre))
					throw new System.ApplicationException($"Error cargando el documento. Prestación {codPrestacionEconomica}, nombre de archivo no válido");

				var prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc(Motor);
				var stream = prestacionDocumentoNasPrc.DescargarDocumento(codPrestacionEconomica, EnumPECarpeta.Acto, nombre);
				var contentType = Comun.MimeTypes.GetContentType(nombre);

				return File(stream, contentType, nombreOriginal);

			}
			catch (Exception ex)
			{
				return Content("Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Accepts only a bare file name. "acta.pdf" passes. "../a.pdf" and "dir\a.pdf" fail on the
		/// separators, and "C:a.pdf" fails on the colon. The final GetFileName comparison rejects
		/// anything that still carries a directory part.
		/// </summary>
		private static bool EsNombreArchivoSimple(string nombre)
		{
			if (string.IsNullOrWhiteSpace(nombre) || nombre == "." || nombre == "..")
				return false;

			if (nombre.IndexOfAny(new[] { '/', '\\', ':' }) >= 0 || nombre.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
				return false;

			return System.IO.Path.GetFileName(nombre) == nombre;
		}

		[HttpPost]
		public async Task<JsonResult> ActualizarValorConfirmado(decimal codPrestacionEconomica, string valorConfirmado)
		{
			try
			{
				await _prestacionEconomicaPrc.ActualizarValorConfirmadoApi(codPrestacionEconomica, valorConfirmado);
				// Exito is numeric here (1 or 0), unlike ConsultarPrestacionesRegistraduria, which
				// returns a boolean.
				return Json(new { Exito = 1 });
			}
			catch (Exception ex)
			{
				// The message is built by Util from the exception before it is sent back as JSON.
				string mensaje = Util.ObtenerCadenaMensajeException(ex);
				return Json(new { Exito = 0, MENSAJE = mensaje });
			}
		}

		[HttpGet]
		public async Task<JsonResult> GenerarCertificado(decimal codPrestacionEconomica)
		{
			try
			{
				await _prestacionEconomicaPrc.GenerarCertificadoCesantiasApi(codPrestacionEconomica);
				return Json(new { Exito = 1 });
			}
			catch (Exception ex)
			{
				string mensaje = Util.ObtenerCadenaMensajeException(ex);
				return Json(new { Exito = 0, MENSAJE = mensaje });
			}
		}

		[HttpGet]
		public async Task<JsonResult> DescargarCertificado(decimal codPrestacionEconomica)
		{
			try
			{
				// The file is returned inside the JSON payload instead of as a streamed download.
				PeticionArchivo_M peticionArchivo = await _prestacionEconomicaPrc.DescargarCertificadoCesantiasApi(codPrestacionEconomica);
				return Json(new { Exito = 1, Archivo = peticionArchivo.ARCHIVO, Nombre = peticionArchivo.NOMBREARCHIVOCORTO });
			}
			catch (Exception ex)
			{
				string mensaje = Util.ObtenerCadenaMensajeException(ex);
				return Json(new { Exito = 0, MENSAJE = mensaje });
			}
		}

		/// <summary>
		/// Sends the given benefit identifiers to the registry service in one-time mode (UnicaVez).
		/// </summary>
		[HttpPost]
		public async Task<JsonResult> ConsultarPrestacionesRegistraduria(string[] prestaciones)
		{
			try
			{
				await _registraduriaPrc.ActualizarConsultaPrestaciones(prestaciones, EnumTipoPrestacionConsulta.UnicaVez);
				return Json(new { Exito = true, Mensaje = "Consulta al servicio de registraduría realizada con éxito." });
			}
			catch (Exception ex)
			{
				// The raw exception message is returned here, not the Util-formatted one the other
				// JSON actions use.
				return Json(new { Exito = false, Mensaje = ex.Message });
			}
		}
	}
}
