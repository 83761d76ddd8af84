/*
 * Lists certificate requests for severance interest and generates new ones. GET Filtro loads all
 * requests, while FiltroEmpleado loads one employee's requests and reuses the "Filtro" view. The
 * POST checks the entity, generates a request only when comando is "generar", then redirects back
 * to a GET page. Only ApplicationException is caught and turned into a message; any other
 * exception propagates.
 */
using System;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class CertificadoCesantiaseInteresesController : BaseController
    {
        private readonly CertCesantiaseInteresesPrc _prc;
        public CertificadoCesantiaseInteresesController(BD.Motor motor) : base(motor)
        {
            _prc = new CertCesantiaseInteresesPrc(motor);
        }

        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            CertCesantiaseInteresesVM filtro = new CertCesantiaseInteresesVM();
            try
            {
                // CargarPeticiones is called without await, so this action runs synchronously.
                filtro.Peticiones = _prc.CargarPeticiones();
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }

            return View(filtro);
        }

        public async Task<IActionResult> FiltroEmpleado(decimal codEmpleado)
        {
            CertCesantiaseInteresesVM filtro = new CertCesantiaseInteresesVM();
            try
            {
                filtro.Peticiones = _prc.CargarPeticiones(codEmpleado);
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }

            return View("Filtro", filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(CertCesantiaseInteresesVM modelo)
        {
            try
            {
                decimal? codReporte = null;

                // This check runs before the command check, so any post without an entity fails,
                // not just a generate request.
                if (!modelo.CodEntidad.HasValue)
                    throw new ApplicationException("Debe seleccionar una entidad.");
                

                if (modelo.comando == "generar")
                {
                    codReporte = await _prc.GenerarPeticionReporte(modelo);                    
                }

                // codReporte stays null unless generation ran and returned a code, so no success
                // message appears otherwise.
                if (codReporte.HasValue)
                {
                    AgregarMensaje("Certificado Generado", $"Se ha generado el reporte de petición de certificado de Intereses Cesantias con codigo {codReporte}.", "success");
                }

            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }

            // The redirect runs even after a validation error. After generating, or when
            // CodEmpleado is 0, it returns to the general list. Otherwise it keeps the employee:
            // for example, comando "buscar" with CodEmpleado 57 goes to FiltroEmpleado with
            // CodEmpleado=57.
            if (modelo.comando == "generar" || modelo.CodEmpleado == 0)
                return RedirectToAction("Filtro");
            else
                return RedirectToAction("FiltroEmpleado", new { modelo.CodEmpleado });
        }
    }
}
