/*
 * Runs the pension bond workflow: it creates a bond benefit, lists and filters benefits, edits the
 * request, withdraws it, and links to the bond's certificate. It also manages the supporting
 * documents, each kept as a file in the "Bonos" NAS folder plus a database row, along with their
 * observations. Each action opens a short-lived process object on Motor inside a using block, so
 * it is disposed before the action returns. Successful Crear, Solicitud and Desistir posts
 * redirect to ProcesoPrestacion with the benefit code, making that page the landing point after
 * each change. Drop-down lists reach the views through ViewBag and are rebuilt on every request by
 * the private loaders at the end.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.Controllers;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CrearBonoPensionalVM = FendaNo.Modelo.PE.CrearBonoPensionalVM;
using BonoPensionalFiltroViewModel = FendaNo.Modelo.PE.BonoPensionalFiltroViewModel;
using SolicitudBono_M = FendaNo.Modelo.PE.SolicitudBono_M;
using DesistimientoBono_M = EvbeLio.PE.Modelo.Desistimiento_M;

using MimeTypes = FendaNo.Comun.MimeTypes;
using BonoDocumento = FendaNo.Modelo.PE.BonoDocumento;
using ProcesoPrestacionBono = FendaNo.Modelo.PE.ProcesoPrestacionBono;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class BonoPensionalController : BonoTransladoBaseController
    {
        [HttpGet]
        public ActionResult Crear()
        {
            // The model is created before the try so the view always gets an instance; if a loader
            // throws, CodEmpleado stays unset and ViewBag.Validacion is never assigned.
            var modelo = new CrearBonoPensionalVM();

            try
            {
                bool Validacion = true;

                // Create screens ask for a "select" placeholder item rather than an "all" item,
                // the reverse of the filter screen.
                CargarListaTipoPrestacionPadre(false, true);
                CargarListaTipoTramite(false, true);

                modelo.CodEmpleado = CodEmpleado;

                Validacion = ValidacionBonosTraslado(CodEmpleado, CodEntidad);

                ViewBag.Validacion = Validacion;
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are treated as text for the user and queued in
                // Mensajes as errors; any other exception goes to the MostrarMensajes(Exception)
                // overload instead.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Crear(CrearBonoPensionalVM modelo)
        {
            try
            {
                using (var prc = new BonoPensionalPrc(Motor))
                {
                    UsuarioExterno_M ObjUE = null;
                    // The null test must come first, because unboxing a missing session value to
                    // bool would throw; for internal users ObjUE stays null and is passed as null.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        ObjUE = new UsuarioExterno_M
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }


                    // The returned value is the new benefit code, which becomes the route value
                    // for the redirect below.
                    var resultado = prc.CrearProcesoPrestacionBono(modelo, CodEntidad, FechaEntradaVigenciaEntidad, ObjUE);

                    // A permanent (301) redirect is issued, and it happens inside the using, so
                    // the process object is disposed as the method returns.
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = resultado });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message,null,ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only after a failure, since success already returned. ViewBag does not
            // survive between requests, so the lists and the validation flag are rebuilt here. A
            // separate try lets the view still render the posted model even if this reload fails.
            try
            {
                CargarListaTipoPrestacionPadre(false, true);
                CargarListaTipoTramite(false, true);
                ViewBag.Validacion = ValidacionBonosTraslado(CodEmpleado, CodEntidad);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            ProcesoPrestacionBono modelo = new ProcesoPrestacionBono();

            try
            {
                using (var prc = new BonoPensionalPrc(Motor))
                {
                    // If loading throws, the view receives the empty model built above.
                    modelo = prc.CargarProcesoBono(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            var modelo = new BonoPensionalFiltroViewModel();

            try
            {
                // Filter screens ask for an "all" item and no "select" placeholder, so a search
                // can leave a criterion open.
                CargarListaTipoPrestacionPadre(true, false);
                CargarListaTipoTramite(true, false);

                modelo.CodEmpleado = CodEmpleado;

                using (var prc = new BonoPensionalPrc(Motor))
                {
                    // The process returns a new model that replaces the one passed in, so
                    // CodEmpleado has to be set on the criteria before this call.
                    modelo = prc.CargarProcesoPrestacionFiltro(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Filtro(BonoPensionalFiltroViewModel modelo)
        {
            try
            {
                CargarListaTipoPrestacionPadre(true, false);
                CargarListaTipoTramite(true, false);

                using (var prc = new BonoPensionalPrc(Motor))
                {
                    // Here the criteria, including CodEmpleado, come from the posted form rather
                    // than from the controller's CodEmpleado as in the GET.
                    modelo = prc.CargarProcesoPrestacionFiltro(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult Solicitud(decimal codPrestacion, decimal codProcesoPrestacion)
        {
            var modelo = new SolicitudBono_M();

            try
            {
                // The document-type list is loaded before the data, so the drop-down exists even
                // if CargarSolicitudBono fails.
                CargarListaTipoDocumento();

                using (var prc = new BonoPensionalPrc(Motor))
                {
                    modelo = prc.CargarSolicitudBono(codPrestacion);
                    // The process code comes from the query string and is set after loading, so it
                    // overrides whatever the load returned.
                    modelo.Prestacion.CodProcesoPrestacion = codProcesoPrestacion;
                    modelo.PuedeDesistir = prc.PuedeDesistirPrestacion(modelo.Bono.CodEstadoPrestacionBono);
                    // Editing is allowed only while the bond state code is 1 or 5; the POST
                    // applies the same test.
                    modelo.PuedeEditar = modelo.Bono.CodEstadoPrestacionBono == 1 || modelo.Bono.CodEstadoPrestacionBono == 5;
                    modelo.PuedeAdjuntar = prc.PuedeAdjuntarDocumentos(modelo.Bono.CodEstadoPrestacionBono);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Solicitud(SolicitudBono_M modelo)
        {
            try
            {
                CargarListaTipoDocumento();
                using (var prc = new BonoPensionalPrc(Motor))
                {
                    // The permission flags are recomputed from the posted state before saving, so
                    // a failed save redisplays the form with flags that match that state.
                    modelo.PuedeDesistir = prc.PuedeDesistirPrestacion(modelo.Bono.CodEstadoPrestacionBono);
                    modelo.PuedeEditar = modelo.Bono.CodEstadoPrestacionBono == 1 || modelo.Bono.CodEstadoPrestacionBono == 5;
                    modelo.PuedeAdjuntar = prc.PuedeAdjuntarDocumentos(modelo.Bono.CodEstadoPrestacionBono);

                    prc.GuardarSolicitudPrestacionBono(modelo);

                    // Reached only if the save does not throw; otherwise the catch blocks run and
                    // the posted model is shown again.
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = modelo.Prestacion.CodPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult ConsultarCertificadoBono(decimal codPrestacion)
        {
            // This action has no try/catch, so any exception from the process classes propagates
            // to the MVC pipeline.
            using (var prc = new BonoPensionalPrc(Motor))
            {
                var bono = prc.SeleccionarBono(codPrestacion);
                // Returns 404 when there is no bond or when it has no certificate code.
                if (bono == null || !bono.CODCERTIFICADO.HasValue) return HttpNotFound();

                using (var prcC = new ProcesoCertificacionPrc(Motor))
                {
                    var listaCert = prcC.SeleccionarProcesoCertificacion(bono.CODCERTIFICADO.Value);
                    // The null-conditional turns a null list into a null result, so a missing list
                    // and an empty one both end in 404. Otherwise the last entry in list order is
                    // used.
                    var ultimoCert = listaCert?.LastOrDefault();
                    if (ultimoCert == null) return HttpNotFound();

                    // Redirects to an application-relative URL in the Certificacion area, carrying
                    // the chosen certification process code.
                    return Redirect($"~/Certificacion/ValidacionInformacion/Consultar?codProcesoCertificacion={ultimoCert.CODPROCESOCERTIFICACION}");
                }
            }
        }

        [HttpGet]
        public ActionResult Desistir(decimal codPrestacion)
        {
            var modelo = new DesistimientoBono_M();

            try
            {
                // The motive list is loaded first, so the view still has its drop-down if
                // CargarDesistir throws.
                CargarListaMotivoDesistimiento(false, true);

                using (var prc = new BonoPensionalPrc(Motor))
                {
                    modelo = prc.CargarDesistir(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Desistir(DesistimientoBono_M modelo)
        {
            try
            {
                // Reloaded on the POST because the view is shown again with the posted model
                // whenever Desistir throws.
                CargarListaMotivoDesistimiento(false, true);

                using (var prc = new BonoPensionalPrc(Motor))
                {
                    prc.Desistir(modelo);

                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = modelo.CodPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        //Documentacion
        public ActionResult CargarDocumentos(decimal codPrestacion)
        {
            List<BonoDocumento> resultado = new List<BonoDocumento>();

            try
            {
                using (BonoPensionalPrc Prc = new BonoPensionalPrc(Motor))
                {
                    resultado = Prc.CargarDocumentos(codPrestacion, 0, 0);
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown; the partial renders the empty list and shows the
                // message from ViewBag.MensajeError.
                ViewBag.MensajeError = string.Format("Error cargando los documentos: {0}", ex.Message);
            }
            return PartialView("_BonoDocumentos", resultado);
        }

        public ActionResult CargarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (BonoPensionalPrc Prc = new BonoPensionalPrc(Motor))
                {
                    // The stored record supplies both names: NOMBRE locates the file on the NAS,
                    // and NOMBREORIGINAL becomes the download name.
                    var doc = Prc.BuscarDocumento(codPrestacion, codTipoDocumento);

                    if (doc == null) throw new ApplicationException(string.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    var fileStream = nasPrc.DescargarDocumentoPrestacion(codPrestacion, "Bonos", EnumPECarpeta.Bonos, doc.NOMBRE);
                    // The content type is derived from the stored name's extension, not from the
                    // original file name.
                    var contentType = MimeTypes.GetContentType(doc.NOMBRE);

                    return File(fileStream, contentType, doc.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                // Failures come back as plain text content rather than an error status.
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        [HttpPost]
        public JsonResult GuardarDocumento()
        {
            try
            {
                // JSON replies use resultado 1 for success and 0 with mensaje for a failure.
                if (Request.Files.Count == 0) return Json(new { resultado = 0, mensaje = "No selecciono ningún archivo" });

                string fileName = "";
                var file = Request.Files[0];

                // The size limit is checked in bytes before anything is written.
                if (file.ContentLength > 5120000) return Json(new { resultado = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // Internet Explorer posts the full client path, so only the segment after the last
                // backslash is kept; for example, "C:\docs\acta.pdf" becomes "acta.pdf". Other
                // browsers already send just the name.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }


                using (BonoPensionalPrc Prc = new BonoPensionalPrc(Motor))
                {
                    //Tomando parametros
                    decimal codCertificado = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    // codCertificado holds the form field CodPrestacion. Convert.ToDecimal returns
                    // 0 for a missing field and throws on non-numeric text, which lands in the
                    // catch.
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // The generated name is computed once and used for both the NAS copy and the
                    // database row, so the two stay matched; fileName is kept as the original
                    // name.
                    var NuevoNombreArchivo = Prc.ObtenerNuevoNombreArchivo(fileName, codCertificado, codTipoDocumento);

                    //Haciendo copia sobre NAS
                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    // The file is written to the NAS before the row is saved, so a failed write
                    // leaves no row pointing to it.
                    nasPrc.CargarDocumentoPrestacion(codCertificado, "Bonos", EnumPECarpeta.Bonos, file.InputStream, NuevoNombreArchivo);

                    //Guardando documento en tabla
                    Prc.GuardarDocumento(codCertificado, codTipoDocumento, fileName, NuevoNombreArchivo, EnumPESharepointCarpeta.ArchivosBono.ToString());
                }
                return Json(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                // The error is logged through UtilHGPrc.EventoCatch before the JSON failure reply
                // is sent.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new { resultado = 0, mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (BonoPensionalPrc Prc = new BonoPensionalPrc(Motor))
                {
                    // The lookup has to happen before EliminarDocumento, because NOMBRE is needed
                    // afterwards to remove the NAS file. It also turns an unknown document into an
                    // ApplicationException.
                    var doc = Prc.BuscarDocumento(codPrestacion, codTipoDocumento);

                    if (doc == null) throw new ApplicationException(string.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    // The database row is removed before the file, and both happen inside the same
                    // try, so any failure returns resultado 0.
                    Prc.EliminarDocumento(codPrestacion, codTipoDocumento);

                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    nasPrc.EliminarDocumentoPrestacion(codPrestacion, "Bonos", EnumPECarpeta.Bonos, doc.NOMBRE);

                    return Json(new { resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            List<BonoDocumentoObservacion> resultado = new List<BonoDocumentoObservacion>();
            try
            {
                using (BonoPensionalPrc Prc = new BonoPensionalPrc(Motor))
                {
                    // On failure the partial renders an empty list and the message in
                    // ViewBag.MensajeError.
                    resultado = Prc.CargarObservaciones(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("No se pudo cargar el documento: {0}", ex.Message);
            }
            return PartialView("_BonoDocumentoObsDet", resultado);
        }

        [HttpPost]
        public JsonResult AgregarObservaciones(BonoDocumentoObservacion modelo)
        {
            try
            {
                using (BonoPensionalPrc Prc = new BonoPensionalPrc(Motor))
                {
                    // Success and failure use the same resultado/mensaje JSON shape as the other
                    // document actions.
                    Prc.InsertarObservaciones(modelo);
                    return Json(new { resultado = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, mensaje = ex.Message });
            }
        }

        public ActionResult MostrarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            var resultado = new BonoDocumentoObservacion();
            try
            {
                using (BonoPensionalPrc Prc = new BonoPensionalPrc(Motor))
                {
                    // CargarObservacionesBase yields a single observation object; on failure the
                    // view gets the empty instance created above.
                    resultado = Prc.CargarObservacionesBase(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("No se pudo cargar el documento: {0}", ex.Message);
            }
            return PartialView("_BonoDocumentoObs", resultado);
        }

        //Fin documentacion

        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            // Relies on the loader's side effect of filling ViewBag.ListaSubTipoPrestacion, which
            // is then serialized as JSON for the chosen parent type.
            CargarListaTipoPrestacion(codTipoPrestacionPadre, false, true);

            return Json(ViewBag.ListaSubTipoPrestacion, JsonRequestBehavior.AllowGet);
        }
        private void CargarListaTipoPrestacionPadre(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                // Passes -1 in the parent position, while CargarListaTipoPrestacion passes the
                // selected parent code; the result goes to ViewBag.ListaTipoPrestacion.
                LsSel listaResultado = prc.CargarListaTipoPrestacionBonos(-1, "", agregarItemTodo, agregarItemSeleccionar);

                ViewBag.ListaTipoPrestacion = DataSourceASelectList(listaResultado.DataSource);
            }
        }
        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre, bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel listaResultado = prc.CargarListaTipoPrestacionBonos(codTipoPrestacionPadre, "", agregarItemTodo, agregarItemSeleccionar);

                ViewBag.ListaSubTipoPrestacion = DataSourceASelectList(listaResultado.DataSource);
            }
        }
        private void CargarListaTipoTramite(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                // Fills ViewBag.ListaTipoTramite, which the create and filter views both read.
                LsSel listaResultado = prc.CargarListaTipoTramiteBono(agregarItemTodo, agregarItemSeleccionar);

                ViewBag.ListaTipoTramite = DataSourceASelectList(listaResultado.DataSource);
            }
        }
        private bool ValidacionBonosTraslado(decimal codEmpleado, decimal codEntidad)
        {
            using (var prc = new BonoTrasladoGeneralPrc(Motor))
            {
                // This result drives ViewBag.Validacion on both the GET and the failed POST of
                // Crear.
                bool resultado = prc.ValidacionBonosTraslado(codEmpleado, codEntidad);
                return resultado;
            }
        }
        private void CargarListaTipoDocumento()
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                // The document-type drop-down is restricted to this comma-separated list of type
                // codes and always gets a "select" item and no "all" item.
                string listaCodigos = "1,2,3,4,5,6,7,8,9,10,11,12";
                LsSel listaResultado = prc.CargarListaTipoDocumento(listaCodigos, false, true);

                ViewBag.ListaTipoDocumento = DataSourceASelectList(listaResultado.DataSource);
            }
        }
        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                // Fills ViewBag.ListaMotivoDesistimiento for both Desistir actions.
                LsSel listaResultado = prc.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar);

                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(listaResultado.DataSource);
            }
        }
    }
}
