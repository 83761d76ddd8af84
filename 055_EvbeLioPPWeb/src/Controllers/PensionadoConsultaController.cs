/*
 * Drives the pensioner consultation screens: a filter search, detail pages keyed by a vinculation
 * number, bulk assignment of pensions to a user, confirmation, payroll reversal, embargo
 * reporting, reversal observations with document download, and redirects into the embargo and
 * novelty editors. Most actions open a fresh PensionadoConsultaPrc over the shared Motor inside a
 * using block, so it is disposed before the result is returned. Page actions follow one pattern.
 * An ApplicationException becomes a NoFatal entry in Mensajes, any other exception goes to
 * MostrarMensajes(ex), and the view is still rendered, often with an empty model. The JSON actions
 * instead fold every failure into a flag plus a message.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Controller for the pensioner consultation pages, built on PensionadoNominaBase, whose
    /// OnActionExecuting and ConfigurarBotones it calls.
    /// </summary>
    public class PensionadoConsultaController : PensionadoNominaBase
    {
        /// <summary>
        /// Runs before every action in this controller, so each page gets the same button setup.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Applied after the base hook has run, so this button configuration is set on top of
            // whatever the base prepared.
            base.ConfigurarBotones(true, false, false, true, false);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            // The GET starts from an empty filter. The vinculation-state list must be in ViewBag
            // before the view renders, because the view reads ViewBag.ListaVinculacionEstado.
            PensionadoConsultaFiltro modelo = new PensionadoConsultaFiltro();
            CargarListaVinculacionEstado();
            // ActivarReversar comes from configuration entry 9101, falling back to "N" when it is
            // absent. The POST overload does not re-read it, so after a search it keeps whatever
            // value was bound from the form.
            modelo.ActivarReversar = Motor.LeerConfiguracion(9101, "N");
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Filtro(PensionadoConsultaFiltro modelo)
        {
            try
            {
                // Loaded first so the dropdown is still present when the search below throws and
                // the same view is redisplayed.
                CargarListaVinculacionEstado();

                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    // CargarFiltro's return value is not used, so the search works on the bound
                    // modelo itself, which is what the view receives.
                    prc.CargarFiltro(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                // Business errors are shown as non-fatal messages. Every other exception is handed
                // to MostrarMensajes as a whole.
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

		[HttpGet]
		public ActionResult Consultar(decimal numVinculacion)
        {
            // This empty model is what renders if loading throws, so the view must cope with an
            // empty model.
            PensionadoConsultaEmpleado modelo = new PensionadoConsultaEmpleado();
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    modelo = prc.CargarInformacionEmpleado(numVinculacion);
                    // Set only after a successful load. If CargarInformacionEmpleado throws, the
                    // empty model keeps its default ActivarReversar.
                    modelo.ActivarReversar = Motor.LeerConfiguracion(9101, "N");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

		[HttpGet]
		public ActionResult ConsultarBeneficiario(decimal numVinculacion)
        {
            // Same pattern as Consultar, but for the beneficiary, and without reading the reversal
            // setting.
            PensionadoConsultaEmpleado modelo = new PensionadoConsultaEmpleado();
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    modelo = prc.CargarInformacionBeneficiario(numVinculacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }


		[HttpGet]
		public ActionResult ConsultarActos(decimal numVinculacion)
        {
            // Loads the acts for the vinculation. On failure the new, empty acts model is
            // rendered.
            PensionadoConsultaActos modelo = new PensionadoConsultaActos();
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    modelo = prc.CargarInformacionActos(numVinculacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

		[HttpGet]
		public ActionResult ConsultarFallo(decimal numVinculacion)
        {
            PensionadoConsultaFallo modelo = new PensionadoConsultaFallo();
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    modelo = prc.CargarInformacionFallo(numVinculacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
                // Unlike the other detail pages, a business error here leaves the page and
                // redirects to the Filtro GET. Other exceptions still render the view with the
                // empty model.
                return RedirectToAction("Filtro");
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

		[HttpGet]
		public ActionResult Expediente(decimal numVinculacion)
        {
            // Loads the expediente for the vinculation. On failure the empty expediente model is
            // shown.
            PensionadoConsultaExpediente modelo = new PensionadoConsultaExpediente();
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    modelo = prc.CargarInformacionExpediente(numVinculacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        #region Reparto
        [HttpGet]
        public ActionResult Reparto()
        {
            // The GET does no query; results appear only after the POST.
            PensionadoConsultaFiltroReparto modelo = new PensionadoConsultaFiltroReparto();
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Reparto(PensionadoConsultaFiltroReparto filtro)
        {
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    // The results are stored on the posted filter itself, so the form values and
                    // the result list come back in one model.
                    filtro.FiltroLista = prc.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(filtro);

        }

        /// <summary>
        /// Only POST reaches it. It replies r = 1 on success and r = 0
        /// with the message on any failure.
        /// </summary>
        [HttpPost]
        public JsonResult AsignarUsuarios(List<decimal> pensiones, string usuarioAsig)
        {
            // Both catch branches reply in the same shape. Errors never touch Mensajes; the caller
            // only sees r and ex.
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    // The list and the user are passed through without checks here, so handling of
                    // null or empty input depends on AsignarRepartoMasivo.
                    prc.AsignarRepartoMasivo(pensiones, usuarioAsig);
                }

                return Json(new { r = 1 });
            }
            catch (ApplicationException ex)
            {
                return Json(new { r = 0, ex = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { r = 0, ex = ex.Message });
            }
        }
        #endregion

        #region confirmacion
        [HttpPost]
        public JsonResult Confirmar(decimal numVinculacion)
        {
            try
            {
                // The JSON is built inside the using and returned with ok = 1 and the text from
                // prc.Confirmar. Any exception, of whatever type, yields ok = 0.
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    string rta = prc.Confirmar(numVinculacion);
                    return Json(new { ok = 1, mensaje = rta });
                }
            }
            catch (Exception e)
            {//Captura de excepcion HG
                // The exception is logged before its message text is built, so every failure is
                // recorded even though the client only gets the text.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                string msg = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(e);
                return Json(new { ok = 0, mensaje = msg });
            }
        }

        #endregion
        #region Cliclos

        /// <summary>
        /// Fills ViewBag.ListaVinculacionEstado for both Filtro actions by converting the
        /// DataSource of the state list into a SelectList.
        /// </summary>
        private void CargarListaVinculacionEstado()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                var ls = prc.CargarListaVinculacionEstado("", false, true);
                ViewBag.ListaVinculacionEstado = DataSourceASelectList(ls.DataSource);
            }
        }

        [HttpGet]
        public ActionResult ReversarNomina(decimal numVinculacion, bool enviarMensaje)
        {
            // Reloads the employee each time. The POST redirects here, so the page always shows
            // fresh data after a reversal.
            PensionadoConsultaEmpleado modelo = new PensionadoConsultaEmpleado();
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    modelo = prc.CargarInformacionEmpleado(numVinculacion);
                }

                // Set to true only by the POST's redirect, so the success message shows once after
                // a reversal and not on a plain visit.
                if (enviarMensaje)
                {
                    Mensajes.Agregar("Se ha reversado correctamente.", null, EVROLIN.HG.Comun.ExcepcionTipo.Correcto);
                    MostrarMensajes(Mensajes);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult ReversarNomina(PensionadoConsultaEmpleado modelo)
        {
            try
            {
                // Both required fields are checked before any data access. These throws land in
                // the ApplicationException branch and come back as non-fatal messages.
                if (string.IsNullOrEmpty(modelo.Observacion))
                    throw new ApplicationException("La observación no puede ir vacía.");

                if (string.IsNullOrEmpty(modelo.Modulo))
                    throw new ApplicationException("Debe seleccionar una entidad a devolver.");

                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    // CodPrestacion is nullable. If it has no value, .Value throws
                    // InvalidOperationException, which the general catch handles.
                    prc.InsertarReversoNmina(modelo.PensionadoConsultaPersona.CodPrestacion.Value, modelo.PensionadoConsultaPersona.CodEmpleado, modelo.NumVinculacion, modelo.Observacion, modelo.Modulo);
                }

                // Post-redirect-get: on success the browser reloads through the GET with
                // enviarMensaje = true, so a refresh does not resend the form.
                return RedirectToAction("ReversarNomina", new { numVinculacion = modelo.NumVinculacion, enviarMensaje = true });
            }
            catch (ApplicationException ex)
            {
                string msg = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                Mensajes.Agregar(msg, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // On failure the posted model is redisplayed as it came in, not reloaded, so the user
            // keeps the observation and module they entered.
            return View(modelo);
        }

        #endregion
        #region Embargos
        [HttpGet]
        public ActionResult ConsultaEmbargos(decimal numVinculacion)
        {
            // On failure the empty embargo model is rendered.
            PensionadoConsultaEmbargos_M modelo = new PensionadoConsultaEmbargos_M();
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    modelo = prc.CargarConsultaEmbargos(numVinculacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult ConsultaEmbargos(PensionadoConsultaEmbargos_M modelo)
        {
            try
            {
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    // Only NumVinculacion from the posted model is used. The success message is
                    // added only if ReportarEmbargo returns without throwing.
                    prc.ReportarEmbargo(modelo.NumVinculacion);

                }
                Mensajes.Agregar($"Se asignaron las novedades pendientes satisfactoriamente", null, EVROLIN.HG.Comun.ExcepcionTipo.Correcto);
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Redirects back to the GET whatever the outcome, with messages added before. modulo
            // is not a parameter of the GET action, so MVC carries it in the query string.
            return RedirectToAction("ConsultaEmbargos", new
            {
                numVinculacion = modelo.NumVinculacion,
                modulo = "PPNPCP"
            });


        }
        #endregion

        #region Observacion
        public ActionResult ConsultarObservacion(decimal numVinculacion)
        {

            // No data is loaded here. numVinculacion is accepted and the view gets a new, empty
            // embargo model.
            PensionadoConsultaEmbargos_M modelo = new PensionadoConsultaEmbargos_M();

            return View(modelo);
        }
        [HttpGet]
        public ActionResult VerObservaciones(decimal CodPrestacion, decimal NumVinculacion)
        {
            List<ObservacionReversarNomina> modelo = new List<ObservacionReversarNomina>();
            try
            {
                // Set before the query, so the partial has the vinculation number even when
                // loading fails and the list stays empty.
                ViewBag.NumVinculacion = NumVinculacion;
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    modelo = prc.CargarObservacionPrestacionReverso(CodPrestacion, NumVinculacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.NoFatal);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Returns a partial view, so this is meant to be loaded into part of a page rather
            // than as a full page.
            return PartialView("_ListaObservaciones", modelo);
        }

        /// <summary>
        /// Descargar los documentos del reverso de nomina
        /// </summary>
        /// <param name="codReversoNomina"></param>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public ActionResult CargarDocumentoNominaReveso(decimal codReversoNomina, decimal numVinculacion)
        {
            try
            {
                // Any failure, including a missing record, is answered with plain text starting
                // "Error: " instead of a view or message.
                using (PensionadoConsultaPrc prc = new PensionadoConsultaPrc(Motor))
                {
                    ReversarNominaDoc_MPP doc = prc.ObtenerDocReversoNomina(codReversoNomina, numVinculacion);
                    if (doc == null)
                        throw new ApplicationException("No se encontró documento");

                    PensionDocumentoNasPrc nasPrc = new PensionDocumentoNasPrc();
                    // string.Format writes the enum member's name. For codReversoNomina 15 the
                    // folder is ReversoNomina\15\ReversoNomina.
                    string Path = string.Format(@"ReversoNomina\{0}\{1}", codReversoNomina, EnumPECarpeta.ReversoNomina);

                    // The stored name doc.NOMBRE is used to fetch the file and to pick its MIME
                    // type. The user downloads it under NOMBREORIGINAL. MVC's file result disposes
                    // the stream after writing it.
                    System.IO.Stream stream = nasPrc.DescargarDocumento(Path, doc.NOMBRE);
                    // Define el tipo de contenido según el nombre del archivo
                    string contentType = EVROLIN.HG.Comun.MimeTypesUtil.GetContentType(doc.NOMBRE);
                    // Crea y retorna el objeto FileResult
                    return File(stream, contentType, doc.NOMBREORIGINAL);
                }

            }
            catch (Exception exc)
            {
                return Content("Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Retorno a un embargo
        /// </summary>
        /// <param name="codEmbargo"></param>
        /// <returns></returns>
        public ActionResult IrAEmbargosGalbedex(decimal codEmbargo)
        {
            // Opens the embargo editor in module FM with action C. The value in TempData["IDMM"]
            // travels as a route value named TempData.
            return RedirectToAction("Editar", "Embargo", new { modulo = "FM", CodEmbargo = codEmbargo, Accion = "C", TempData = TempData["IDMM"] });
        }

        /// <summary>
        /// Retorno a una nov periodica
        /// </summary>
        /// <param name="codNovPeriodica"></param>
        /// <returns></returns>
        public ActionResult IrANovedadesGalbedex(decimal codNovPeriodica)
        {
            // Opens the periodic novelty editor in module FM with Accion N and AccionCompromiso C,
            // passing TempData["IDMM"] the same way as the embargo redirect.
            return RedirectToAction("Editar", "Novedad", new { modulo = "FM", CodNovPeriodica = codNovPeriodica, Accion = "N", AccionCompromiso = "C", TempData = TempData["IDMM"] });
        }


        #endregion
    }
}
