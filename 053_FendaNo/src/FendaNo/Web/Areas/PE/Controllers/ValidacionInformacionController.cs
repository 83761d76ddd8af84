/*
 * Drives the information-validation step of a certification in the PE area: showing the data for
 * review, saving the answers, and a query mode that reuses the same view. The GET actions and the
 * POST that saves the answers put the HAB_CETIL_CERT flag into ViewBag and load the model through
 * ValidacionInformacionCertificacionPrc. Errors go to AgregarMensaje instead of propagating. A
 * separate JSON endpoint checks a request and reports the outcome as Consulta 1 or 0.
 */
namespace FendaNo.Web.Areas.PE.Controllers
{
    #region using

    using Microsoft.AspNetCore.Mvc;
    using FendaNo.BD;
    using FendaNo.Proceso.PP.TO;
    using FendaNo.Modelo.PP.TO;
    using System;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Http;

    #endregion

    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ValidacionInformacionController : CertificacionBaseController
    {
        #region Campos

        private readonly ValidacionInformacionCertificacionPrc _validacionInformacionCertificacionPrc;

        #endregion

        #region Constructor

        public ValidacionInformacionController(Motor motor, IHttpContextAccessor httpContextAccessor)
            : base(motor, httpContextAccessor)
        {
            // Uses the Motor property of the base class, which is available once base(motor,
            // httpContextAccessor) has run.
            _validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor);
        }

        #endregion

        #region Vistas

        [HttpGet]
        public ActionResult ValidarDatos(decimal codProcesoCertificacion)
        {
            // Created up front, so the view receives an empty model when loading throws.
            ValidacionInformacionViewModel_TO modelo = new ValidacionInformacionViewModel_TO();
            try
            {
                ViewBag.HabilitarAplicaCetil = this.Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");
                modelo = this._validacionInformacionCertificacionPrc.CargarModeloCertificacion(codProcesoCertificacion);
                // The edit view always gets TieneDocumentoSoporte false, whatever the loaded model
                // held.
                modelo.TieneDocumentoSoporte = false;
            }
            catch (ApplicationException ex)
            {
                this.AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult ValidarDatos(ValidacionInformacionViewModel_TO modelo)
        {
            try
            {
                ViewBag.HabilitarAplicaCetil = this.Motor.LeerConfiguracion2_TO("HAB_CETIL_CERT", "N");
                this._validacionInformacionCertificacionPrc.CargarModeloCertificacion(
                    modelo.CodProcesoCertificacion);

                // The state check runs before saving. If ValidarEstadoEfecto throws,
                // GuardarRespuestaCertificacion is not reached and the user is sent back to the
                // GET form.
                CertificacionPrc.ValidarEstadoEfecto(Motor, modelo.CodCertificacion, "ACCHECER", true);

                this._validacionInformacionCertificacionPrc.GuardarRespuestaCertificacion(modelo);

                // On success, a permanent redirect sends the user to PrestacionCertificacion's
                // ProcesoCertificacion action for this certification.
                return this.RedirectToActionPermanent(
                    "ProcesoCertificacion",
                    "PrestacionCertificacion",
                    new{
                        codCertificacion = modelo.CodCertificacion});
            }
            catch (ApplicationException ex)
            {
                this.AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }

            // Reached only when a step above threw. Because this redirects instead of rendering,
            // the GET action reloads the model from the process layer, and the posted values are
            // not shown again.
            return this.RedirectToAction(
                "ValidarDatos",
                new{
                    codProcesoCertificacion = modelo.CodProcesoCertificacion});
        }

        [HttpGet]
        public ActionResult Consultar(decimal codProcesoCertificacion)
        {
            ValidacionInformacionViewModel_TO modelo = new ValidacionInformacionViewModel_TO();
            try
            {
                ViewBag.HabilitarAplicaCetil = this.Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");
                modelo = this._validacionInformacionCertificacionPrc.CargarModeloCertificacion(
                    codProcesoCertificacion);
                // EsConsulta tells the shared ValidarDatos view that it is showing a query, not an
                // edit.
                modelo.EsConsulta = true;
                // Download is enabled only when CER_HABDESREP equals "S" exactly; the default "N"
                // and any other value leave it off.
                modelo.HabilitarDescargaReporte = this.Motor.LeerConfiguracion2("CER_HABDESREP", "N") == "S";
                if (modelo.HabilitarDescargaReporte)
                {
                    // Called only when download is enabled; otherwise Descargar and Archivo keep
                    // the values the loaded model already had.
                    Tuple<bool, string> result = _validacionInformacionCertificacionPrc.DescargarArchivo(
                        codProcesoCertificacion);
                    modelo.Descargar = result.Item1;
                    modelo.Archivo = result.Item2;
                }
            }
            catch (ApplicationException ex)
            {
                this.AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }

            return View("ValidarDatos", modelo);
        }

        #endregion

        #region Json

        [HttpGet]
        public JsonResult ValidarSolicitud(decimal codCertificacion, bool noValidaPago)
        {
            try
            {
                // When noValidaPago is true, the check is skipped and the answer is always
                // Consulta 1. Otherwise an exception from ValidarSolicitud becomes Consulta 0 with
                // its message, and Consulta is numeric here.
                if (!noValidaPago) this._validacionInformacionCertificacionPrc.ValidarSolicitud(codCertificacion);
                return Json(new{ Consulta = 1 });
            }
            catch (Exception ex)
            {

                return Json(new{ Consulta = 0, MensajeError = ex.Message });
            }
        }

        #endregion
    }
}
