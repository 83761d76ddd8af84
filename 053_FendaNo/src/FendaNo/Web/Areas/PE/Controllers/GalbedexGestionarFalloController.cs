/*
 * Serves a read-only screen that shows the ruling (fallo) of one economic benefit in the PE area.
 * Consultar first fills ViewData with every dropdown the view needs, using the private
 * CargarLista* helpers. It then loads the ruling view model through GestionarFalloPrc for the
 * given benefit code. The lookups come from three process objects, all built over the same Motor.
 * Any exception is turned into a message by AgregarMensaje, and the view still renders, with a
 * blank model if loading failed.
 */
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE.TO;
using FendaNo.Web.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class GalbedexGestionarFalloController : PrestacionBaseController
    {
       /// <summary>
       /// Supplies the ruling model and the ruling-specific lists (prior filings, applicant types,
       /// ruling types).
       /// </summary>
       public readonly GestionarFalloPrc _gestionarFalloPrc;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        /// <summary>
        /// ClasesGeneralesPrc from the PP namespace, separate from the PE one above; it is used
        /// only for the kinship list.
        /// </summary>
        private readonly FendaNo.Proceso.PP.TO.ClasesGeneralesPrc _clasesGeneralesPpPrc;
        #region "Constructores"
        public GalbedexGestionarFalloController(BD.Motor motor,IHttpContextAccessor httpContextAccessor):base(motor,httpContextAccessor)
        {
           _gestionarFalloPrc =new GestionarFalloPrc(motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _clasesGeneralesPpPrc = new FendaNo.Proceso.PP.TO.ClasesGeneralesPrc(motor);
        }
        #endregion
        #region "ActionsResult"
        public async Task<ActionResult> Consultar(decimal codPrestacionEconomica)
        {
            GestionarFalloViewModel_TO gestionarFallo = new GestionarFalloViewModel_TO();
            
            try
            {
                // Lists are loaded before the ruling. If a list lookup throws, CargarFallo is
                // skipped and the view gets the blank model created above.
                await CargarListas();
                gestionarFallo = _gestionarFalloPrc.CargarFallo(codPrestacionEconomica);
              

            }
            catch (ApplicationException exe)
            {
                // Both catch branches report the error the same way and let execution fall through
                // to render the view.
                AgregarMensaje(exe);
            }
            catch (Exception exe)
            {
                AgregarMensaje(exe);
            }
            return View(gestionarFallo);
        }
        #endregion
        #region "Métodos"


        private async Task CargarListaTipoDocumento()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento();
            // The second and third SelectList arguments name the property used as the option value
            // and the one shown as text, so they must match the members of the returned items.
            ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");

        }
        private async Task CargarListaTipoCuenta()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoCuenta();
            ViewData["ListaTipoCuenta"] = new SelectList(lsSel, "CODCUENTATIPO", "CUENTATIPO");
        }
        private void CargarListaRadicacionPrevia()
        {
            // Prior filings are restricted by the CodEmpleado value from the base controller. Each
            // option's value is the benefit code and its text is the NURF number.
            var lss = _gestionarFalloPrc.CargarListaRadicacionPrevia(CodEmpleado);
            ViewData["ListaRadicacionPrevia"] = new SelectList(lss, "CODPRESTACIONECONOMICA", "NUMERONURF");
        }
        private void CargarListaTipoSolicitante()
        {
            var lss = _gestionarFalloPrc.CargarListaTipoSolicitante();
            ViewData["ListaTipoSolicitante"] = new SelectList(lss, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }
        private void CargarListaTipoFallo()
        {
            var lss = _gestionarFalloPrc.CargarListaTipoFallo();
            ViewData["ListaTipoFallo"] = new SelectList(lss, "CODTIPOFALLO", "TIPOFALLO");
        }
        private void CargarListaDependenciaEconomica()
        {
            // A fixed list rather than a SelectList. The empty-valued placeholder comes first so
            // no answer is preselected, and "S" and "N" are the values posted back.
            var dependenciaEconomicaLista = new List<SelectListItem>
    {
        new SelectListItem { Text = "<Seleccionar>", Value = "" },
        new SelectListItem { Text = "Si", Value = "S" },
        new SelectListItem { Text = "No", Value = "N" }
    };
            ViewData["ListaDependenciaEconomica"] = dependenciaEconomicaLista;

        }
        private async Task  CargarListaParentesco()
        {
            var lss = await _clasesGeneralesPpPrc.CargarListaParentesco();
            ViewData["ListaParentesco"] = new SelectList(lss, "CODPARENTESCO", "PARENTESCO");
        }
        /// <summary>
        /// Each loader finishes before the next starts, so a throw in one leaves the later ViewData
        /// entries unset.
        /// </summary>
        private async Task CargarListas()
        {
            CargarListaRadicacionPrevia();
            CargarListaTipoSolicitante();
            CargarListaTipoFallo();
            await CargarListaTipoDocumento();
            await CargarListaTipoCuenta();
            CargarListaDependenciaEconomica();
            await CargarListaParentesco();
        }
        #endregion
    }
}
