/*
 * Shows alert detail pages. Each action asks AlertaPrc for data, turns any exception into a
 * message and renders its view, falling back to an empty model on failure. One alert code is sent
 * to a separate timing view with a different model.
 */
using FendaNo.Modelo.FM;
using FendaNo.Proceso;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class AlertaController : BaseController
    {
        private readonly AlertaPrc _alertaPrc;
        public AlertaController(BD.Motor motor) : base(motor)
        {
            _alertaPrc = new AlertaPrc(motor);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleAlerta(string CodAlerta)
        {
            // The comparison is exact and case-sensitive. Only "PRETIEALE" redirects, and the code
            // travels as the route value CodAlerta.
            if (CodAlerta == "PRETIEALE") return RedirectToAction("DetalleAlertaTiempos", new { CodAlerta });

            List<DetalleAlertaViewModel> detalleAlerta = new List<DetalleAlertaViewModel>();
            try
            {
                detalleAlerta = await _alertaPrc.ObtenerDetalleAlertaAsync(CodAlerta);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(detalleAlerta);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleAlertaTiempos(string CodAlerta)
        {

            List<AlertaTiempos> alertaTiempoLista = new List<AlertaTiempos>();
            try
            {
                // The timing view receives a list of AlertaTiempos rather than
                // DetalleAlertaViewModel, which is why it has its own action.
                alertaTiempoLista = await _alertaPrc.ObtenerAlertaTiemposAsync(CodAlerta);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(alertaTiempoLista);
        }

        /// <summary>
        /// Looks the alert up by a decimal code and returns one AlertaDetalle instead of a list.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> DetalleAlerta2(decimal codAlerta)
        {
            AlertaDetalle alertaDetalle = new AlertaDetalle();
            try
            {
                alertaDetalle = await _alertaPrc.ObtenerAlertaDetalle(codAlerta);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(alertaDetalle);
        }
    }
}
