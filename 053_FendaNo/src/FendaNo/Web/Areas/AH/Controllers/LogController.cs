/*
 * Shows a log list page. The GET action renders the empty filter view, and the POST action fills
 * LogLista from LogPrc.SeleccionarLista and renders it. LogFiltroViewModel holds only the list and
 * SeleccionarLista takes no arguments, so every POST loads the same list.
 */
using FendaNo.BD;
using FendaNo.Modelo.AH;
using FendaNo.Proceso.AH;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.AH.Controllers
{
    [Area("AH")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class LogController : FendaNo.Web.Controllers.BaseController
    {
        private readonly LogPrc _logPrc;

        public LogController(Motor motor) : base(motor)
        {
            _logPrc = new LogPrc(motor);
        }

        public IActionResult Filtro()
        {
            return View();
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(LogFiltroViewModel logFiltro)
        {
            try
            {
                logFiltro.LogLista = await _logPrc.SeleccionarLista();
            }
            catch (Exception ex)
            {
                // On failure LogLista keeps whatever value it was bound with, and the view shows
                // the error message.
                AgregarMensaje(ex);
            }

            return View(logFiltro);
        }
    }

    public class LogFiltroViewModel
    {
        public List<Log_MFM> LogLista { get; set; }
    }
}
