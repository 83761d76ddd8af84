/*
 * Serves a PE-area page that looks up one person by document number through the registry service
 * and shows the result. The GET action returns an empty view model for the search form. The POST
 * action checks the caller's role, puts two configured status values into ViewBag for the view,
 * and then stores the service result in the model.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class RegistraduriaController : Web.Controllers.BaseController
    {
        private readonly RegistraduriaServicioPrc _registraduriaServicioPrc;

        public RegistraduriaController(Motor motor) : base(motor)
        {
            _registraduriaServicioPrc = new RegistraduriaServicioPrc(motor);
        }

        [HttpGet]
        public IActionResult ConsultaIndividual()
        {
            RegistraduriaViewModel consulta = new();
           
            return View(consulta);
        }

        [HttpPost]
        public async Task<IActionResult> ConsultaIndividual(RegistraduriaViewModel consulta)
        {
            try
            {
                var usuarioBD = new UsuarioBD(Motor);
                var tieneRol = await usuarioBD.TieneRol(Motor.Usuario, "RegistraduriaConsultar");
                // This ApplicationException is caught below, so a missing role shows as a message
                // on the same page rather than as an error response.
                if (!tieneRol) throw new ApplicationException("No tiene permisos para realizar esta acción. Rol: RegistraduriaConsultar");

                // The view reads these two configuration values from ViewBag alongside the result
                // model.
                ViewBag.EstadosFallecido = Motor.LeerConfiguracion2("RNEC_ESTADOS_FALLECIDO", "21");
                ViewBag.EstadosCancelado = Motor.LeerConfiguracion2("RNEC_ESTADOS_CANCELADO", "22");
                // NumeroDocumento is turned into a string before the call, and the result replaces
                // consulta.modelo.
                consulta.modelo = await _registraduriaServicioPrc.ConsultaRegistraduriaIndividual(consulta.NumeroDocumento.ToString(),false,true);
            }
            catch (ApplicationException ex)
            {
                // Only ApplicationException is turned into a page message here; any other
                // exception leaves this action unhandled.
                AgregarMensaje(ex);
            }

            return View(consulta);
        }

    }
}
