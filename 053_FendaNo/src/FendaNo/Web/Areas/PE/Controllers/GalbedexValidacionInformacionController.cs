/*
 * Serves the screens where staff review a severance claim's work history and salary history. Both
 * HistoriaLaboral actions choose their database per request. They pass the employee code in a
 * one-element list to ObtenerUltimaEntidad, give the returned entity code to
 * ObtenerCadenaConexion, and hand the resulting connection string to the work-history processor.
 * Consultar and CargarHistoriaSalarialView read by claim code only and skip that lookup. Errors in
 * view actions become messages through AgregarMensaje while the view still renders; the JSON
 * action reports errors inside its payload.
 */
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.PE.TO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

using FendaNo.BD;
using FendaNo.Comun;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using FendaNo.Proceso.PE.TO;
using FendaNo.Proceso.FM;
using PrestacionEconomicaPrc = FendaNo.Proceso.PE.TO.PrestacionEconomicaPrc;


namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Severance-claim screens where staff review an employee's work history and salary history.
    /// Every action requires the GalbedexAuthorization policy.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class GalbedexValidacionInformacionController : PrestacionBaseController
    {
        /// <summary>
        /// Processor used by both HistoriaLaboral actions and by CargarHistoriaSalarialView.
        /// </summary>
        public readonly ValidacionInformacionPrc _validacionInformacionPrc;
        public readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        public readonly ProcesoPrestacionPrc _procesoPrc;
        /// <summary>
        /// This class has the same name as the processor above but comes from the FM namespace;
        /// only Consultar uses it, to build the EditarViewModel_TO.
        /// </summary>
        public readonly Proceso.FM.TO.ValidacionInformacionPrc _validacionInformacionPrcFM;

        public GalbedexValidacionInformacionController(Motor motor, IHttpContextAccessor httpContextAccessor)
            : base(motor, httpContextAccessor)
        {
            _validacionInformacionPrc = new ValidacionInformacionPrc(motor);
            _validacionInformacionPrcFM = new Proceso.FM.TO.ValidacionInformacionPrc(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _procesoPrc = new ProcesoPrestacionPrc(motor);
        }

        [HttpGet]
        public ActionResult HistoriaLaboral(decimal codProcesoPrestacion, decimal codPrestacion)
        {
            HistoriaLaboralViewModel_TO modelo = new HistoriaLaboralViewModel_TO();
            try
            {
                // The employee code is stored on the claim record, so the claim is read first. The
                // POST action skips this step because the posted model already carries
                // CodEmpleado.
                PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacion);
                var lista = new List<decimal>();
                lista.Add(prestacionEconomica.CODEMPLEADO);
                decimal codEntidad = _procesoPrc.ObtenerUltimaEntidad(lista);
                string cadenaConexion = _procesoPrc.ObtenerCadenaConexion(Motor, codEntidad);

                modelo = _validacionInformacionPrc.CargarHistoriaLaboral(codProcesoPrestacion, cadenaConexion);
            }
            catch (ApplicationException aex)
            {
                this.AgregarMensaje(aex);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            // If any step threw, modelo is still the empty instance created at the top, so the
            // view renders blank next to the error message.
            return View(modelo);
        }

        [HttpPost]
        public ActionResult HistoriaLaboral(HistoriaLaboralViewModel_TO historiaLaboral)
        {
            try
            {
                var lista = new List<decimal>();
                lista.Add(historiaLaboral.CodEmpleado);
                decimal codEntidad = _procesoPrc.ObtenerUltimaEntidad(lista);
                string cadenaConexion = _procesoPrc.ObtenerCadenaConexion(Motor, codEntidad);

                // Order matters: the posted model is loaded, then ValidarEstadoEfecto runs, then
                // the answer is saved. If the state check throws, GuardarRespuestaHistoriaLaboral
                // never runs and the posted model is shown again with the message.
                _validacionInformacionPrc.CargarHistoriaLaboral(historiaLaboral, cadenaConexion); ;
                _prestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, historiaLaboral.CodPrestacionEconomica, "ACCHECER", true);
                _validacionInformacionPrc.GuardarRespuestaHistoriaLaboral(historiaLaboral, cadenaConexion);
                // On success the action ends in a permanent redirect to ProcesoPrestacion on
                // PrestacionCesantias, carrying the claim code; the View call below is reached
                // only after an exception.
                return RedirectToActionPermanent("ProcesoPrestacion", "PrestacionCesantias", new { codPrestacionEconomica = historiaLaboral.CodPrestacionEconomica });
            }
            catch (ApplicationException aex)
            {
                this.AgregarMensaje(aex);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(historiaLaboral);
        }

        [HttpGet]
        public ActionResult Consultar(decimal codPrestacionEconomica)
        {
            var modelo = new EditarViewModel_TO();
            try
            {
                modelo = _validacionInformacionPrcFM.Cargar(codPrestacionEconomica);
            }
            catch (ApplicationException aex)
            {
                this.AgregarMensaje(aex);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Returns Type 1 with the salary history under lista on success, or Type 0 with the
        /// exception message as Title on any failure. Both come back as ordinary JSON responses, so
        /// callers must check Type to tell them apart.
        /// </summary>
        [HttpGet]
        public JsonResult CargarHistoriaSalarialView(decimal codPrestacionEconomica)
        {
            try
            {
                var modelo = _validacionInformacionPrc.ObtenerHistoriaSalarialView(codPrestacionEconomica);
                
                return Json(new { Type = 1, lista = modelo });
            }
            catch (Exception ex)
            {
                return Json(new { Type = 0, Title = ex.Message });
            }
        }
    }
}
