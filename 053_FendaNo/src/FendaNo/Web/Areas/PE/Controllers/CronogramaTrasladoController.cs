/*
 * Lets PE users filter employees by their state in a schedule, then add them to a schedule or
 * remove them through JSON endpoints. The constructor builds one CronogramaTrasladoPrc from the
 * injected Motor, and every action of the controller instance uses it. The filter actions populate
 * the state dropdown first; the POST one then asks the process to fill the posted model. The JSON
 * actions return 1 when they succeed and 0 with the exception message when they fail, so the
 * client must check that value rather than the HTTP status.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class CronogramaTrasladoController : BaseController
    {
        /// <summary>
        /// One instance per controller, shared by the filter and both JSON actions.
        /// </summary>
        private readonly CronogramaTrasladoPrc _cronogramaTrasladoPrc;
        public CronogramaTrasladoController(Motor motor) : base(motor)
        {
            _cronogramaTrasladoPrc = new CronogramaTrasladoPrc(motor);
        }

        public IActionResult Filtro()
        {
            var modelo = new CronogramaFiltroTraslado_M();
            try
            {
                CargarEstadoLista();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(CronogramaFiltroTraslado_M modelo)
        {
            try
            {
                // The dropdown is filled before the search so the redisplayed form has it; a
                // failure here skips CargarFiltro.
                CargarEstadoLista();
                await _cronogramaTrasladoPrc.CargarFiltro(modelo);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<JsonResult> AplicarCronogramaEmpleado(string codCronogramaTexto, IEnumerable<string> lista)
        {
            try
            {
                var cronogramaPrc = new CronogramaPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc.ObtenerCronograma(codCronogramaTexto);
                // Only a schedule with type code 7 is accepted; any other type throws before
                // assignment, and the catch turns the message into the JSON failure reply.
                if (cronograma.CODTIPOCRONOGRAMA != 7m) throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de Traslado");

                await _cronogramaTrasladoPrc.AsignarCronogramaEmpleado(codCronogramaTexto, lista);
                return Json(new Comun.Response<Int32>(1));
            }
            catch (Exception ex)
            {
                return Json(new Comun.Responses<Int32,string>(0, ex.Message));
            }
        }

        [HttpPost]
        public async Task<JsonResult> RemoverCronogramaEmpleado(IEnumerable<string> lista)
        {
            try
            {
                // Removal passes the identifiers straight to the process without looking up or
                // checking any schedule type.
                await _cronogramaTrasladoPrc.RemoverCronogramaEmpleado(lista);
                return Json(new Comun.Response<Int32>(1));
            }
            catch (Exception ex)
            {
                return Json(new Comun.Responses<Int32,string>(0, ex.Message));
            }
        }

        /// <summary>
        /// Adds the three states in a fixed order, each with the enum member name, such as
        /// GENERADA, as both its text and its value.
        /// </summary>
        private void CargarEstadoLista()
        {
            var lista = new List<SelectListItem>();
            lista.Add(new SelectListItem(EnumEstadoEnCronogramaTraslado.SIN_GENERAR.ToString(), EnumEstadoEnCronogramaTraslado.SIN_GENERAR.ToString()));
            lista.Add(new SelectListItem(EnumEstadoEnCronogramaTraslado.GENERADA.ToString(), EnumEstadoEnCronogramaTraslado.GENERADA.ToString()));
            lista.Add(new SelectListItem(EnumEstadoEnCronogramaTraslado.RESUELTA.ToString(), EnumEstadoEnCronogramaTraslado.RESUELTA.ToString()));

            ViewData["EstadoLista"] = lista;
        }
    }
}
