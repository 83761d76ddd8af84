/*
 * Shows the acts of an economic benefit and its other documents in the PE area. Consultar takes a
 * benefit-process code, looks up that process and redirects to ConsultarXPrestacion with the
 * process's benefit code. ConsultarXPrestacion loads the acts view model and renders the Consultar
 * view. OtrosDocumentos loads the other-documents model plus the employee for the same benefit
 * code. Load errors are reported through AgregarMensaje, and the view is rendered with whatever
 * model was built.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE.TO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Shares the GalbedexAuthorization policy with the ruling screen, so the same users reach both.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class GalbedexPrestacionActoController : PrestacionBaseController
    {
        public readonly PrestacionActoPrc _prestacionActoPrc;
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;

        private readonly PrestacionDocumentoPrc _prestacionDocumentoPrc;
      #region "Constructores"
      public  GalbedexPrestacionActoController(Motor motor, IHttpContextAccessor httpContextAccessor)
            : base(motor, httpContextAccessor)
        {
            _prestacionActoPrc = new PrestacionActoPrc(motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
            _prestacionDocumentoPrc=new PrestacionDocumentoPrc(motor);
        }
        #endregion
      public ActionResult Consultar (decimal codProcesoPrestacion)
        {
            var procesoPrestacion=  _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion, "");
            // The redirect lets callers that hold only a process code reach the benefit-based
            // action, so the resulting page is keyed by the benefit code.
            return  RedirectToAction("ConsultarXPrestacion", new { codPrestacionEconomica = procesoPrestacion.CODPRESTACIONECONOMICA });
        }

        public ActionResult ConsultarXPrestacion(decimal codPrestacionEconomica)
        {
            PrestacionActoConsultarViewModel_TO PrestacionActoConsultarViewModel_TO = new PrestacionActoConsultarViewModel_TO();
            try
            {
                PrestacionActoConsultarViewModel_TO = _prestacionActoPrc.CargarPrestacionActoEL(codPrestacionEconomica);
            }
            catch (ApplicationException exe)
            {
                AgregarMensaje(exe);
            }
            catch (Exception exe)
            {
                AgregarMensaje(exe);
            }

            // The view name is given explicitly because this action's name differs from the
            // Consultar view it shares.
            return View("Consultar", PrestacionActoConsultarViewModel_TO);
        }
        [HttpGet]
        public ActionResult OtrosDocumentos(decimal codPrestacionEconomica)
        {
            PrestacionOtroDocumentoViewModel_TO otroDocumentoViewModel_TO = new PrestacionOtroDocumentoViewModel_TO();
            try
            {
                // The fixed "Entidad" argument is passed as the second parameter of the document
                // lookup.
                otroDocumentoViewModel_TO = _prestacionDocumentoPrc.SeleccionarOtroDocumentoViewModel(codPrestacionEconomica, "Entidad");
                // The employee travels in ViewBag, not in the model. If the document load above
                // throws, this line is skipped and ViewBag.Empleado stays unset.
                ViewBag.Empleado = _prestacionActoPrc.SeleccionarEmpleado(codPrestacionEconomica);

            }
            catch (ApplicationException exe)
            {
                AgregarMensaje(exe);
            }
            catch (Exception exe)
            {
                AgregarMensaje(exe);
            }
            return View(otroDocumentoViewModel_TO);
        }


    }
}
