/*
 * Routes severance-benefit requests to one of three request forms by benefit type, and serves the
 * forms, their dropdown lists, beneficiary and observation partials, and JSON checks.
 * SolicitudCesantias (edit) and Consultar (read-only) find the process, encrypt an operation
 * marker, and redirect to the GET action for the form. Consultar also stores the employee's
 * connection string in TempData under a key built from the process code, and that GET action reads
 * it back. Each POST and beneficiary write calls ValidarEstadoEfecto with "ACCHESOL" before
 * saving. Dropdown data travels to the views through ViewData and ViewBag, filled by the
 * CargarLista helpers.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE.TO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parentesco_MPP = FendaNo.Modelo.PP.TO.Parentesco_MPP_TO;

namespace FendaNo.Web.Areas.PE.Controllers
{
	[Area("PE")]
	[Authorize(Policy = "GalbedexAuthorization")]
	public class GalbedexSolicitudPrestacionCesantiasController : PrestacionBaseController
	{
		/// <summary>
		/// The helper objects are built from the injected Motor in the constructor and kept for the
		/// life of this controller instance; PrestacionDocumentoPrc is instead created inside each
		/// action that uses it.
		/// </summary>
		private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;
		private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
		private readonly SolicitudPrestacionCesantiasPrc _solicitudPrestacionCesantiasPrc;
		private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
		private readonly SeguridadBD _seguridadBD;

		public GalbedexSolicitudPrestacionCesantiasController(Motor motor, IHttpContextAccessor httpContextAccessor) : base(motor, httpContextAccessor)
		{
			_procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
			_prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
			_solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(motor);
			_clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
			// SeguridadBD is used here only to encrypt the "EDITAR" and "CONSULTAR" markers that
			// travel in the OP query value.
			_seguridadBD = new SeguridadBD();
		}

		[HttpGet]
		public ActionResult SolicitudCesantias(decimal codProcesoPrestacion)
		{
			// The process is loaded only to reach its economic benefit, whose CODTIPOPRESTACION
			// decides which form the user is sent to.
			var procesoPrestacion = _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion, "");
			var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);

			// Any type value not listed in the switch reaches the default branch and throws
			// NotImplementedException instead of redirecting.
			EnumTipoPrestacion_TO enumTipoPrestacion = (EnumTipoPrestacion_TO)prestacionEconomica.CODTIPOPRESTACION;

			// The GET form actions set ESEDITAR by encrypting "EDITAR" again and comparing the
			// result with OP, so this token is what turns on edit mode.
			string OP = _seguridadBD.Encriptar_TO("EDITAR");
			switch (enumTipoPrestacion)
			{
				case EnumTipoPrestacion_TO.CesantiasDefinitivas:
				case EnumTipoPrestacion_TO.CesantiasDefinitivasBeneficiarios:
					// Unlike Consultar, this action stores no connection string in TempData, so
					// the target action finds only an entry already left under the same key, or
					// null.
					return RedirectToAction(nameof(SolicitudCesantiasDefinitivas), new { codProcesoPrestacion, OP });
				case EnumTipoPrestacion_TO.CesantiasParcialesVivienda:
				case EnumTipoPrestacion_TO.CesantiasParcialesRemodelacion:
				case EnumTipoPrestacion_TO.CesantiasParcialesConstruccion:
				case EnumTipoPrestacion_TO.CesantiasParcialesLiberacionGravamen:
					return RedirectToAction(nameof(SolicitudCesantiasParcialesVivienda), new { codProcesoPrestacion, OP });
				case EnumTipoPrestacion_TO.CesantiasParcialesEducacion:
					return RedirectToAction(nameof(SolicitudCesantiasParcialesEducacion), new { codProcesoPrestacion, OP });
				default:
					throw new NotImplementedException();
			}
		}

		[HttpGet]
		public ActionResult Consultar(decimal codPrestacionEconomica)
		{
			// The connection string is resolved from the employee's most recent entity: the
			// benefit gives CODEMPLEADO, ObtenerUltimaEntidad maps it to an entity code, and
			// ObtenerCadenaConexion maps that to a connection string.
			var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
			List<decimal> codigosEmpleado = new List<decimal>();
			codigosEmpleado.Add(prestacionEconomica.CODEMPLEADO);
			decimal codUltimaEntidad = _procesoPrestacionPrc.ObtenerUltimaEntidad(codigosEmpleado);
			string cadenaConexion = _procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);

			var lstProcesosPrestacion = _procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica, cadenaConexion);
			// The process with the highest code is the one opened; for processes 3, 7 and 5 the
			// ordering gives 3, 5, 7 and code 7 is chosen.
			decimal codProcesoPrestacion = lstProcesosPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;

			var procesoPrestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

			// The same type-to-form mapping as in SolicitudCesantias applies here, but with the
			// "CONSULTAR" marker, so the form opens read-only.
			EnumTipoPrestacion_TO enumTipoPrestacion = (EnumTipoPrestacion_TO)procesoPrestacionEconomica.CODTIPOPRESTACION;

			string OP = _seguridadBD.Encriptar_TO("CONSULTAR");
			// For process 7 the key is "CadenaConexion_7"; TempData carries the value across the
			// redirect, and the GET form action reads it with that same key.
			TempData[ClaveCadenaConexion(codProcesoPrestacion)] = cadenaConexion;
			switch (enumTipoPrestacion)
			{
				case EnumTipoPrestacion_TO.CesantiasDefinitivas:
				case EnumTipoPrestacion_TO.CesantiasDefinitivasBeneficiarios:
					return RedirectToAction(nameof(SolicitudCesantiasDefinitivas), new { codProcesoPrestacion, OP });
				case EnumTipoPrestacion_TO.CesantiasParcialesVivienda:
				case EnumTipoPrestacion_TO.CesantiasParcialesRemodelacion:
				case EnumTipoPrestacion_TO.CesantiasParcialesConstruccion:
				case EnumTipoPrestacion_TO.CesantiasParcialesLiberacionGravamen:
					return RedirectToAction(nameof(SolicitudCesantiasParcialesVivienda), new { codProcesoPrestacion, OP });
				case EnumTipoPrestacion_TO.CesantiasParcialesEducacion:
					return RedirectToAction(nameof(SolicitudCesantiasParcialesEducacion), new { codProcesoPrestacion, OP });
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// One key per process code, so entries for different processes kept in TempData at the
		/// same time do not overwrite each other.
		/// </summary>
		private static string ClaveCadenaConexion(decimal codProcesoPrestacion)
		{
			return $"CadenaConexion_{codProcesoPrestacion}";
		}

		public async Task<ActionResult> SolicitudCesantiasDefinitivas(decimal codProcesoPrestacion, string OP, string cadenaConexion)
		{
			// The cadenaConexion parameter is replaced by the TempData value, so a value supplied
			// in the request is ignored; with no stored entry it becomes null.
			cadenaConexion = TempData[ClaveCadenaConexion(codProcesoPrestacion)] as string;
			SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel_TO();

			try
			{
				// Lists are loaded before the model so that, if loading the model throws, the
				// rendered view still has whatever dropdowns were filled.
				await CargarListas(cadenaConexion: cadenaConexion);
				solicitudPrestacionCesantiasViewModel = await _solicitudPrestacionCesantiasPrc
					.CargarSolicitudCesantiasDefinitivas(codProcesoPrestacion, true, cadenaConexion);
				solicitudPrestacionCesantiasViewModel.ESEDITAR = _seguridadBD.Encriptar_TO("EDITAR") == OP;
			}
			catch (ApplicationException ex)
			{
				// Both handlers pass the exception to AgregarMensaje and fall through, so the view
				// is rendered with the model built so far, or the empty one created above.
				AgregarMensaje(ex);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(solicitudPrestacionCesantiasViewModel);
		}

		[HttpPost]
		public async Task<ActionResult> SolicitudCesantiasDefinitivas(SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantias)
		{
			try
			{
				// Lists are reloaded without a connection string because ViewData does not survive
				// the post; they are needed if the form is shown again after an error.
				await CargarListas();
				_solicitudPrestacionCesantiasPrc.CargarSolicitudCesantias(solicitudPrestacionCesantias);

				// Validation runs after the posted model is filled and before saving, so an
				// exception here skips the save and the redirect and re-renders the form with the
				// posted data.
				_prestacionEconomicaPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHESOL", true);

				_solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, false);
				// On success the browser gets a permanent (301) redirect to ProcesoPrestacion in
				// the PrestacionCesantias controller for the same benefit.
				return RedirectToActionPermanent("ProcesoPrestacion", "PrestacionCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
			}
			catch (ApplicationException ex)
			{
				AgregarMensaje(ex);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(solicitudPrestacionCesantias);
		}

		/// <summary>
		/// Education variant of the GET form: same TempData lookup, list loading, edit-flag rule
		/// and error handling as the definitive one, with the education loader.
		/// </summary>
		public async Task<ActionResult> SolicitudCesantiasParcialesEducacion(decimal codProcesoPrestacion, string OP, string cadenaConexion)
		{
			cadenaConexion = TempData[ClaveCadenaConexion(codProcesoPrestacion)] as string;
			SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel_TO();

			try
			{
				await CargarListas(cadenaConexion: cadenaConexion);
				solicitudPrestacionCesantiasViewModel = await _solicitudPrestacionCesantiasPrc
					.CargarSolicitudCesantiasParcialesEducacion(codProcesoPrestacion, true, cadenaConexion: cadenaConexion);
				solicitudPrestacionCesantiasViewModel.ESEDITAR = _seguridadBD.Encriptar_TO("EDITAR") == OP;
			}
			catch (ApplicationException ex)
			{
				AgregarMensaje(ex);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(solicitudPrestacionCesantiasViewModel);
		}

		/// <summary>
		/// Returns an empty beneficiary partial whose view name is "_BeneficiarioEducacion" plus
		/// formulario, so the default "1" renders "_BeneficiarioEducacion1"; with codTipoPrestacion
		/// 0 the document and kinship lists fall back to the general ones.
		/// </summary>
		public async Task<ActionResult> AdicionarBeneficiario(decimal codTipoPrestacion = 0, string formulario = "1")
		{
			BeneficiarioEducacion_TO beneficiarioEducacion = new BeneficiarioEducacion_TO();
			await CargarListaTipoDocumentoBeneficiario(codTipoPrestacion);
			await CargarListaTipoParentesco(codTipoPrestacion);
			await CargarListaBanco();
			await CargarListaTipoCuenta();
			await CargarListaCiudad();
			return PartialView("_BeneficiarioEducacion" + formulario, beneficiarioEducacion);
		}

		[HttpPost]
		public JsonResult GuardarBeneficiario(BeneficiarioEducacion_TO beneficiarioEducacion)
		{
			try
			{
				// The owning benefit is validated before the beneficiary is written; any
				// exception, including from validation, comes back as resultado 0 with its message
				// instead of an error page.
				_prestacionEconomicaPrc.ValidarEstadoEfecto(Motor, beneficiarioEducacion.CODPRESTACIONECONOMICA, "ACCHESOL", true);

				_solicitudPrestacionCesantiasPrc.GuardarBeneficiarioEducacion(beneficiarioEducacion);
				return Json(new { resultado = 1 });
			}
			catch (Exception ex)
			{
				return Json(new { resultado = 0, mensaje = ex.Message });
			}
		}

		[HttpPost]
		public async Task<ActionResult> SolicitudCesantiasParcialesEducacion(SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantias)
		{
			try
			{
				// Same load, fill, validate, save and redirect order as the definitive POST; only
				// the view re-rendered on failure differs.
				await CargarListas();
				_solicitudPrestacionCesantiasPrc.CargarSolicitudCesantias(solicitudPrestacionCesantias);

				_prestacionEconomicaPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHESOL", true);

				_solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, false);
				return RedirectToActionPermanent("ProcesoPrestacion", "PrestacionCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
			}
			catch (ApplicationException ex)
			{
				AgregarMensaje(ex);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(solicitudPrestacionCesantias);
		}

		public async Task<ActionResult> SolicitudCesantiasParcialesVivienda(decimal codProcesoPrestacion, string OP, string cadenaConexion)
		{
			cadenaConexion = TempData[ClaveCadenaConexion(codProcesoPrestacion)] as string;
			SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel_TO();

			try
			{
				await CargarListas(cadenaConexion: cadenaConexion);
				// Housing variant, used for the vivienda, remodelación, construcción and
				// liberación de gravamen types routed above.
				solicitudPrestacionCesantiasViewModel = await _solicitudPrestacionCesantiasPrc.CargarSolicitudCesantiasParcialesVivienda(codProcesoPrestacion, true, cadenaConexion: cadenaConexion);
				solicitudPrestacionCesantiasViewModel.ESEDITAR = _seguridadBD.Encriptar_TO("EDITAR") == OP;
			}
			catch (ApplicationException ex)
			{
				AgregarMensaje(ex);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(solicitudPrestacionCesantiasViewModel);
		}

		[HttpPost]
		public async Task<ActionResult> SolicitudCesantiasParcialesVivienda(SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantias)
		{
			try
			{
				// Same sequence as the other POST actions; the housing-type list built here uses
				// the default connection string of CargarListas.
				await CargarListas();
				_solicitudPrestacionCesantiasPrc.CargarSolicitudCesantias(solicitudPrestacionCesantias);

				_prestacionEconomicaPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHESOL", true);

				_solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, false);
				return RedirectToActionPermanent("ProcesoPrestacion", "PrestacionCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
			}
			catch (ApplicationException ex)
			{
				AgregarMensaje(ex);
			}
			catch (Exception ex)
			{
				AgregarMensaje(ex);
			}

			return View(solicitudPrestacionCesantias);
		}

		/// <summary>
		/// Fills ViewData with bank, account type, document type and housing type lists and ViewBag
		/// with the yes/no list; only the housing list uses the connection string.
		/// </summary>
		public async Task CargarListas(string cadenaConexion = "")
		{
			await CargarListaBanco();
			await CargarListaTipoCuenta();
			await CargarListaTipoDocumento();
			await CargarListaTipoVivienda(cadenaConexion);
			CargarListaSeleccionSimple();
		}

		private void CargarListaSeleccionSimple()
		{
			// The first entry is a prompt, followed by "S" and "N" as the stored values for yes
			// and no.
			List<SelectListItem> listaSeleccion = new List<SelectListItem>()
			{
				new SelectListItem { Text = "<Seleccionar>", Value = "" },
				new SelectListItem { Text = "Si", Value = "S"},
				new SelectListItem { Text = "No", Value = "N"}
			};

			ViewBag.ListaSeleccionSimple = listaSeleccion;
		}

		private async Task CargarListaTipoDocumento()
		{
			IEnumerable<TipoDocumento_MPP> lsSel = null;
			lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento();
			// Each SelectList names the value and text properties of the loaded items, and the
			// view reads it back by the ViewData key.
			ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
		}

		private async Task CargarListaTipoDocumentoBeneficiario(decimal codTipoPrestacion)
		{
			// A positive type code loads the document types for that benefit type; zero or
			// negative loads the general list, and both go to the same key so the partial needs no
			// change.
			if (codTipoPrestacion > 0)
			{
				IEnumerable<TipoDocumento_MPP> lsSel = null;
				lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumentoBeneficiario(codTipoPrestacion);
				ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
			}
			else
			{
				IEnumerable<TipoDocumento_MPP> lsSel = null;
				lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento();
				ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
			}
		}

		private async Task CargarListaTipoCuenta()
		{
			IEnumerable<CuentaTipo_MPP> lsSel = null;
			lsSel = await _clasesGeneralesPrc.CargarListaTipoCuenta();
			ViewData["ListaTipoCuenta"] = new SelectList(lsSel, "CODCUENTATIPO", "CUENTATIPO");
		}

		private async Task CargarListaBanco()
		{
			IEnumerable<FendaNo.Modelo.FM.Banco_MFM> lsSel = null;
			// The three false arguments are passed through unchanged to the list loader.
			lsSel = await _clasesGeneralesPrc.CargarListaBanco(false, false, false);
			ViewData["ListaBanco"] = new SelectList(lsSel, "CODBANCO", "BANCO");
		}

		private async Task CargarListaTipoVivienda(string cadenaConexion)
		{
			IEnumerable<TipoVivienda_MPE> lsSel = null;
			lsSel = await _clasesGeneralesPrc.CargarListaTipoVivienda(cadenaConexion);
			ViewData["ListaTipoVivienda"] = new SelectList(lsSel, "CODTIPOVIVIENDA", "TIPOVIVIENDA");
		}

		private async Task CargarListaTipoParentesco(decimal codTipoPrestacion)
		{
			// Only CesantiasDefinitivasBeneficiarios gets the definitive-severance kinship list;
			// any other code, including 0, gets the general kinship list under the same key.
			if (codTipoPrestacion != 0 && codTipoPrestacion == (decimal)EnumTipoPrestacion_TO.CesantiasDefinitivasBeneficiarios)
			{
				IEnumerable<Parentesco_MPP> lsSel = null;
				lsSel = await _clasesGeneralesPrc.CargarListaTipoParentescoCesantiasDefinitivas();
				ViewData["ListaTipoParentesco"] = new SelectList(lsSel, "CODPARENTESCO", "PARENTESCO");
			}
			else
			{
				IEnumerable<Parentesco_MPP> lsSel = null;
				lsSel = await _clasesGeneralesPrc.CargarListaTipoParentesco();
				ViewData["ListaTipoParentesco"] = new SelectList(lsSel, "CODPARENTESCO", "PARENTESCO");
			}
		}

		private async Task CargarListaCiudad()
		{
			IEnumerable<Modelo.PE.Ciudad_MH> lsSel = null;
			lsSel = await _clasesGeneralesPrc.CargarListaCiudad(false, false, false);
			ViewData["ListaCiudad"] = new SelectList(lsSel, "CODCIUDAD", "CIUDAD");
		}

		/// <summary>
		/// Builds the beneficiary list partial for a benefit, resolving the connection string from
		/// the employee's latest entity as Consultar does.
		/// </summary>
		public async Task<ActionResult> CargarBeneficiariosEducacion(decimal codPrestacionEconomica)
		{
			List<BeneficiarioPrestacion_M_TO> lista = new List<BeneficiarioPrestacion_M_TO>();

			try
			{
				var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
				//Obtiene el código de la última entidad donde trabajó el empleado
				List<decimal> codigosEmpleado = new List<decimal>();
				codigosEmpleado.Add(prestacionEconomica.CODEMPLEADO);
				decimal codUltimaEntidad = _procesoPrestacionPrc.ObtenerUltimaEntidad(codigosEmpleado);

				var cadenaConexion = _procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);
				await CargarListaTipoDocumento();
				// The benefit's own type picks the kinship list, so definitive-beneficiary
				// benefits show their specific relationships.
				await CargarListaTipoParentesco(prestacionEconomica.CODTIPOPRESTACION);
				await CargarListaCiudad();
				lista = _solicitudPrestacionCesantiasPrc.CargarBeneficiariosEducacion(codPrestacionEconomica, cadenaConexion);
			}
			catch (Exception ex)
			{
				// On any failure the partial is still returned with an empty list and the error
				// text in ViewBag.MensajeError.
				ViewBag.MensajeError = "Error cargando los beneficiarios: " + ex.Message;
			}

			return PartialView("_ListaBeneficiarioEducacion", lista);
		}

		[HttpPost]
		public JsonResult EliminarBeneficiario(decimal codBeneficiarioSolicitud)
		{
			try
			{
				// The beneficiary is loaded first only to learn its CODPRESTACIONECONOMICA, so the
				// state check runs against the benefit that owns it before deletion.
				var beneficiario = _solicitudPrestacionCesantiasPrc.SeleccionarBeneficiarioEducacion(codBeneficiarioSolicitud, "");
				if (beneficiario == null)
					throw new ApplicationException($"No se encontró el beneficiario con código {codBeneficiarioSolicitud}");

				_prestacionEconomicaPrc.ValidarEstadoEfecto(Motor, beneficiario.CODPRESTACIONECONOMICA, "ACCHESOL", true);

				_solicitudPrestacionCesantiasPrc.EliminarBeneficiarioEducacion(codBeneficiarioSolicitud);
				return Json(new { resultado = 1 });
			}
			catch (Exception ex)
			{
				return Json(new { resultado = 0, mensaje = ex.Message });
			}
		}

		/// <summary>
		/// Loads the document of the given type for a benefit into the observations partial; on
		/// failure the partial gets an empty document and ViewBag.MensajeError.
		/// </summary>
		public ActionResult MostrarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
		{
			PrestacionDocumentoObservaciones_TO documento = new PrestacionDocumentoObservaciones_TO();

			try
			{
				PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
				documento = prestacionDocumentoPrc.CargarDocumento(codPrestacionEconomica, codTipoDocumento);
			}
			catch (Exception ex)
			{
				ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
			}

			return PartialView("_PrestacionDocumentoObs", documento);
		}

		[HttpPost]
		public JsonResult AgregarObservaciones(DocumentoObservacion_TO documentoObservacion)
		{
			try
			{
				PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
				// Inserts the posted observation; success is reported as resultado 1, and any
				// exception as resultado 0 with its message.
				prestacionDocumentoPrc.InsertarObservaciones(documentoObservacion);
				return Json(new { resultado = 1 });
			}
			catch (Exception ex)
			{
				return Json(new { resultado = 0, mensaje = ex.Message });
			}
		}

		public ActionResult CargarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
		{
			PrestacionDocumentoObservaciones_TO documento = new PrestacionDocumentoObservaciones_TO();

			try
			{
				PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
				documento = prestacionDocumentoPrc.CargarDocumento(codPrestacionEconomica, codTipoDocumento);
			}
			catch (Exception ex)
			{
				ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
			}

			// Only the Observaciones collection goes to the detail partial; if loading failed, it
			// comes from the freshly created document.
			return PartialView("_PrestacionDocumentoObsDet", documento.Observaciones);
		}

		public JsonResult CalcularEdad(string fechaNacimiento)
		{
			try
			{
				string unidadMedida;
				// The age and its unit come back together from CalcularEdad, the unit through the
				// out parameter, and both are returned to the client.
				var edad = _prestacionEconomicaPrc.CalcularEdad(fechaNacimiento, out unidadMedida);
				return Json(new { Resultado = 1, Edad = edad, UnidadMedida = unidadMedida });
			}
			catch (Exception ex)
			{
				return Json(new { Resultado = 0, Mensaje = ex.Message });
			}
		}
		public JsonResult ValidarSolicitud(decimal codPrestacionEconomica)
		{
			try
			{
				var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

				List<decimal> codigosEmpleado = new List<decimal>();
				codigosEmpleado.Add(prestacionEconomica.CODEMPLEADO);
				decimal codUltimaEntidad = _procesoPrestacionPrc.ObtenerUltimaEntidad(codigosEmpleado);

				string cadenaConexion = _procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);
				// Validation is run against the database of the employee's latest entity, found
				// the same way as in Consultar; any exception becomes Resultado 0 with its
				// message.
				_prestacionEconomicaPrc.ValidarSolicitud(codPrestacionEconomica, cadenaConexion);
				return Json(new { Resultado = 1 });
			}
			catch (Exception ex)
			{
				return Json(new { Resultado = 0, Mensaje = ex.Message });
			}
		}

		/// <summary>
		/// Confirmar matrícula inmobiliaria
		/// </summary>
		/// <param name="codPrestacionEconomica">Prestación económica a la que corresponde</param>
		/// <param name="matriculaInmobiliaria">Código de la matrícula inmobiliaria</param>
		public JsonResult ConfirmarSolicitudMatricula(decimal codPrestacionEconomica, string matriculaInmobiliaria)
		{
			try
			{
				// Resultado 1 means the check ran; Existe reports whether the registration number
				// is already found for this benefit.
				bool existeMatricula = _prestacionEconomicaPrc
					.ExisteMatriculaInmobiliaria(codPrestacionEconomica, matriculaInmobiliaria);

				if (existeMatricula)
				{
					// When it exists, the response carries the base controller's message for code
					// CONMATINM so the client can ask the user to confirm.
					var mensaje = Mensaje("CONMATINM");
					return Json(new { Resultado = 1, Existe = 1, Mensaje = mensaje });
				}
				else
					return Json(new { Resultado = 1, Existe = 0 });
			}
			catch (Exception ex)
			{
				return Json(new { Resultado = 0, Mensaje = ex.Message });
			}
		}
	}
}
