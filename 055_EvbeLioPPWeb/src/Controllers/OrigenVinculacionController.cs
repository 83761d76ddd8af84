/*
 * Serves the screen for documents attached to a numbered vinculación. It lists them as a partial
 * view, streams one back as a download, accepts an upload, deletes one, and checks a validation
 * rule. Each action opens a DocentePrc over the controller's Motor in a using block for record
 * work, and uses OrigenVinculacionDocumentosNasPrc for file storage, addressing files by number, a
 * folder value and a stored name. Uploads write to the TEMPORAL folder, while download and delete
 * look in FISICOS. Each action catches its own errors and returns them as text, a ViewBag message
 * or a ResultadoWeb with code 0.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System.IO;
using OrigenVincDocumento_MPP = FendaNo.Modelo.PE.PEParticular.OrigenVincDocumento_MPP;

namespace EvbeLio.PP.Web.Controllers {
	public class OrigenVinculacionController : HGBaseController {

		public ActionResult Index() {
			return this.View();
		}

		/// <summary>
		/// numVinculacion is 0 when the request omits it; on failure the partial still renders,
		/// with an empty list and the message in ViewBag.
		/// </summary>
		public ActionResult CargarDocumentosOV(decimal numVinculacion = 0){
			List<OrigenVinculacionDocumento> Lista = new List<OrigenVinculacionDocumento>();
			try
			{
				using (DocentePrc proceso = new DocentePrc(this.Motor))
				{
					Lista = proceso.CargarDocumentos(numVinculacion);
				}
			}
			catch (Exception ex)
			{
				ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
			}
			return PartialView("_OrigenDocumentos", Lista);
		}

		[HttpGet]
		public ActionResult CargarDocumentoSP(decimal numVinculacion, decimal codTipoDocumento)
		{
			try
			{
				using (DocentePrc proceso = new DocentePrc(Motor))
				{
					OrigenVincDocumento_MPP itemDoc = proceso.SeleccionarDocumento(numVinculacion, codTipoDocumento);
					// A missing record is raised as an exception so the catch below answers with
					// plain "Error: ..." content instead of a file.
					if (itemDoc == null)
						throw new ApplicationException(string.Format("No se encontró un documento para el numero de vinculación {0} con código {1}", numVinculacion, codTipoDocumento));

					OrigenVinculacionDocumentosNasPrc prcDocumentosNAS = new OrigenVinculacionDocumentosNasPrc();
					// The stored name locates the file and gives its MIME type, while the browser
					// receives NOMBREORIGINAL as the download name.
					Stream stream = prcDocumentosNAS.DescargarDocumento(numVinculacion, EnumOrigenPPCarpeta.FISICOS, itemDoc.NOMBRE);
					string mimeType = EVROLIN.HG.Comun.MimeTypesUtil.GetContentType(itemDoc.NOMBRE);
					return File(stream, mimeType, itemDoc.NOMBREORIGINAL);
				}

			}
			catch (Exception ex)
			{
				return Content("Error: " + ex.Message);
			}
		}

		[HttpPost]
		public JsonResult GuardarDocumentoSP()
		{
			try
			{
				// Only the first posted file is used; any others in the request are ignored.
				if (Request.Files.Count == 0)
					return Json(new ResultadoWeb<int, string>(0, "No selecciono ningún archivo"));


				/*Obtiene el nombre del archivo subido, el explorador IE subia todo la ruta, y los otros navegadores solo el nombre del archivo*/
				string nombreArchivo = string.Empty;
				HttpFileCollectionBase files = Request.Files;
				HttpPostedFileBase file = files[0];
				if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
				{
					// Splitting on both separators and keeping the last segment turns
					// "C:\docs\acta.pdf" into "acta.pdf", and leaves "acta.pdf" unchanged.
					string[] testfiles = file.FileName.Split(new char[] { '\\', '/' });
					nombreArchivo = testfiles[testfiles.Length - 1];
				}
				else
				{
					string[] partesNombre = file.FileName.Split(new char[] { '\\', '/' });
					nombreArchivo = partesNombre[partesNombre.Length - 1];
				}
				// "." and ".." are blanked so they get the same "no file" reply as an empty name.
				if (nombreArchivo == "." || nombreArchivo == "..")
					nombreArchivo = string.Empty;
				if (string.IsNullOrWhiteSpace(nombreArchivo))
					return Json(new ResultadoWeb<int, string>(0, "No selecciono ningún archivo"));

				using (DocentePrc proceso = new DocentePrc(Motor))
				{
					// A missing field converts to 0, and a non-numeric one throws, which the catch
					// returns as code 0 with the message.
					decimal numVinculacion = Convert.ToDecimal(Request.Form["NumVinculacion"]);
					decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
					// The file is saved in TEMPORAL under the name DocentePrc generates, then the
					// record keeps the original name, the generated name and the folder name
					// "TEMPORAL".
					string NuevoNombreArchivo = proceso.ObtenerNuevoNombreArchivo(nombreArchivo, numVinculacion, codTipoDocumento);

					OrigenVinculacionDocumentosNasPrc prcDocumentosNAS = new OrigenVinculacionDocumentosNasPrc();
					prcDocumentosNAS.CargarDocumento(numVinculacion, EnumOrigenPPCarpeta.TEMPORAL, file.InputStream, NuevoNombreArchivo);
					proceso.InsertarDocumento(numVinculacion, codTipoDocumento, nombreArchivo, NuevoNombreArchivo, EnumOrigenPPCarpeta.TEMPORAL.ToString());
				}
				return Json(new ResultadoWeb<int>(1));
			}
			catch (Exception ex)
			{
				return Json(new ResultadoWeb<int, string>(0, ex.Message));
			}
		}
		[HttpPost]
		[ValidateAntiForgeryToken]
		public JsonResult EliminarDocumentoSP(decimal numVinculacion, decimal codTipoDocumento)
		{
			try
			{
				using (DocentePrc proceso = new DocentePrc(Motor))
				{
					OrigenVincDocumento_MPP itemDoc = proceso.SeleccionarDocumento(numVinculacion, codTipoDocumento);
					if (itemDoc == null)
						throw new ApplicationException(string.Format("No se encontró un documento del numero de vinculación {0} con código {1}", numVinculacion, codTipoDocumento));

					//se procede a eliminar los documentos en el NAS y bd
					proceso.EliminarDocumento(numVinculacion, codTipoDocumento);

					OrigenVinculacionDocumentosNasPrc prcDocumentosNAS = new OrigenVinculacionDocumentosNasPrc();
					prcDocumentosNAS.EliminarDocumento(numVinculacion, EnumOrigenPPCarpeta.FISICOS, itemDoc.NOMBRE);

					return Json(new ResultadoWeb<int>(1), JsonRequestBehavior.AllowGet);
				}
			}
			catch (Exception ex)
			{
				return Json(new ResultadoWeb<int, string>(0, ex.Message), JsonRequestBehavior.AllowGet);
			}
		}
		public JsonResult ValidacionOV(decimal codNormaVinculacion, decimal codVinculacionTipo = -1, decimal codRegimenPensiones = 0, decimal codRegimenCesantiasFG = 0, string pasivo = null, decimal codSituadoFiscal = 0) 
		{
			try
			{
				using (DocentePrc proceso = new DocentePrc(Motor))
				{
					// Code 1 means a rule row came back for these values and 0 means none; omitted
					// parameters pass their defaults, such as -1 for codVinculacionTipo.
					ReglasValidacionOV_MPP itemReglas = proceso.ValidarReglaOV(codNormaVinculacion, codVinculacionTipo, codRegimenPensiones, codRegimenCesantiasFG, pasivo, codSituadoFiscal);

					if (itemReglas != null)
						return Json(new ResultadoWeb<int>(1), JsonRequestBehavior.AllowGet);
					return Json(new ResultadoWeb<int>(0), JsonRequestBehavior.AllowGet);
				}
			}
			catch (Exception ex)
			{
				return Json(new ResultadoWeb<int, string>(0, ex.Message), JsonRequestBehavior.AllowGet);
			}
		}

	}
}
