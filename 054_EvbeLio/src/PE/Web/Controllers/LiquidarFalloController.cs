/*
 * Drives an edit screen for one economic benefit, keyed by its code. The GET Editar fills ViewBag
 * with the fallo-type list and loads its model through PrestacionFalloPrc. The POST Editar takes
 * one uploaded file, checks its size and the user's permission, stores it in the
 * ACTOADMINISTRATIVO document folder under a generated name and inserts an act record that points
 * to it. The POST ends with a redirect back to the GET, carrying the benefit code and IDMM from
 * TempData, so the reloaded page shows the messages. A JSON action returns the sub-type list for a
 * chosen type.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PrestacionActoEditarViewModel = FendaNo.Modelo.PE.TO.PrestacionActoEditarViewModel_TO;
using PrestacionFalloEditarViewModel = FendaNo.Modelo.PE.TO.PrestacionFalloEditarViewModel_TO;

namespace EvbeLio.PE.Web.Controllers
{
    public class LiquidarFalloController : PEBaseController
    {
        #region Overrides
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs on every action after the base handling; of the five button flags only the
            // fifth is true.
            this.ConfigurarBotones(false, false, false, false, true);
        }
      
        #endregion
        
        #region Métodos Públicos
        public ActionResult Editar(Decimal codPrestacionEconomica)
        {
            // Starts as an empty model so the view still renders when loading fails and the error
            // is shown as a message.
            PrestacionFalloEditarViewModel prestacionActoEditar = new PrestacionFalloEditarViewModel();
            
            try
            {
                using (PrestacionFalloPrc prestacionFalloPrc = new PrestacionFalloPrc(this.Motor))
                {
                    this.CargarListas();
                    prestacionActoEditar = prestacionFalloPrc.CargarLiquidarFallo(codPrestacionEconomica);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException is treated as an expected business message and shown as a
                // warning; any other exception goes to the general handler below.
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(prestacionActoEditar);
        }

        [HttpPost]
        public ActionResult Editar(PrestacionActoEditarViewModel prestacionActoEditar)
        {
            string ubicaciongenerada = string.Empty;
            try
            {
                using (PrestacionActoPrc prestacionActoPrc = new PrestacionActoPrc(this.Motor))
                {
                    // Rejects a post with no file part, or with a file part whose name is empty
                    // because no file was chosen.
                    if (this.Request.Files.Count == 0 || string.IsNullOrEmpty(this.Request.Files[0].FileName))
                        throw new ApplicationException("No selecciono ningún archivo");

                    string nombreOriginal = "";
                    HttpPostedFileBase file = Request.Files[0] as HttpPostedFileBase;
                   
                    // The limit is 5,120,000 bytes; a larger file returns a JSON result with
                    // resultado 0 instead of the redirect used on every other path.
                    if (file.ContentLength > 5120000)
                        return Json(new { resultado = 0, Message = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                   
                    // Internet Explorer may send the full client path as the file name, so the
                    // text after the last backslash is kept, e.g. C:\docs\acta.pdf becomes
                    // acta.pdf.
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] testFiles = file.FileName.Split(new char[] { '\\' });
                        nombreOriginal = testFiles[testFiles.Length - 1];
                    }
                    else
                    { nombreOriginal = file.FileName; }

                    // Checked before anything is written, so a denied request stores neither a
                    // file nor a record.
                    PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionActo", "I");
                
                    // The generated name is used for both the stored document and the record, so
                    // the record can locate the file; the client's name is kept separately in
                    // NombreOriginal.
                    string nombre = prestacionActoPrc.ObtenerNuevoNombreArchivo(
                        nombreOriginal, prestacionActoEditar.CodPrestacionEconomica);

                    prestacionActoPrc.InsertarDocumentoSP(prestacionActoEditar.CodPrestacionEconomica,
                           EnumPESharepointCarpeta.ACTOADMINISTRATIVO, nombre, file.InputStream);

                    prestacionActoEditar.Nombre = nombre;
                    prestacionActoEditar.NombreOriginal = nombreOriginal;
                    prestacionActoEditar.Ruta = EnumPESharepointCarpeta.ACTOADMINISTRATIVO.ToString();

                    // Inserted only after the upload call returns, so an exception during the
                    // upload skips the record.
                    prestacionActoPrc.Insertar(prestacionActoEditar);
                    Mensajes.AgregarExitoso("U");
                    this.MostrarMensajes(this.Mensajes);
                }
            }
            catch (ApplicationException ex)
            {
                if (!string.IsNullOrWhiteSpace(ubicaciongenerada) && System.IO.File.Exists(ubicaciongenerada))
                    System.IO.File.Delete(ubicaciongenerada);

                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(ubicaciongenerada) && System.IO.File.Exists(ubicaciongenerada))
                    System.IO.File.Delete(ubicaciongenerada);

                this.MostrarMensajes(ex);
            }
           
            // Reached after success and after handled errors alike; redirecting reloads the page
            // through the GET action.
            return RedirectToAction("Editar", new { IDMM = TempData["IDMM"], codPrestacionEconomica = prestacionActoEditar.CodPrestacionEconomica });
        }
        #endregion

        #region Métodos Privados
        private void CargarListaTipoFallo()
        {
            using (PrestacionFalloPrc prestacionBasePrc = new PrestacionFalloPrc(this.Motor))
            {
                // Passing null here and a type code in CargarListaSubTipoFallo is the only
                // difference between the two list loaders.
                List<TipoProcesoFallo_MPE> resultadoLista = prestacionBasePrc.ObtenerListaTipoProcesoFallo(null);
                // ToDictionary throws if two rows share the same CODTIPOPROCESOFALLO.
                Dictionary<string, string> tiporesolucionLista = resultadoLista.ToDictionary(x => x.CODTIPOPROCESOFALLO.ToString(), x => x.TIPOPROCESOFALLO.ToString());
                this.ViewBag.ListaTipoFallo = DataSourceASelectList(tiporesolucionLista, "(Seleccionar)");
            }
        }
        private void CargarListaSubTipoFallo(decimal codTipoFallo)
        {
            using (PrestacionFalloPrc prestacionBasePrc = new PrestacionFalloPrc(this.Motor))
            {
                List<TipoProcesoFallo_MPE> resultadoLista = prestacionBasePrc.ObtenerListaTipoProcesoFallo(codTipoFallo);
                Dictionary<string, string> tiporesolucionLista = resultadoLista.ToDictionary(x => x.CODTIPOPROCESOFALLO.ToString(), x => x.TIPOPROCESOFALLO.ToString());
                this.ViewBag.ListaSubTipoFallo = DataSourceASelectList(tiporesolucionLista, "(Seleccionar)");
            }
       
        }

        /// <summary>
        /// Only the type list is loaded up front; the sub-type list is requested later through
        /// FiltrarListaSubTipoFallo once a type is chosen.
        /// </summary>
        private void CargarListas()
        {
            this.CargarListaTipoFallo();
        }

        #endregion

        /// <summary>
        /// Returns the select list that CargarListaSubTipoFallo stores in ViewBag as JSON; GET is
        /// allowed so the page can call it with a query string, and errors are not caught here.
        /// </summary>
        public ActionResult FiltrarListaSubTipoFallo(Decimal codTipoFallo)
        {
            this.CargarListaSubTipoFallo(codTipoFallo);
            return Json(this.ViewBag.ListaSubTipoFallo, JsonRequestBehavior.AllowGet);
        }
   

    }
}
