/*
 * Maintains garnishment factors through one EmbargoAuxPrc: a search page, a shared create/edit
 * form and deletion. The factor type list is loaded each time a page is rendered; the search page
 * reads it from ViewData and the editor from FactorEditar.FactorTipoLista. A save first runs
 * ValidarFactor, which throws an ApplicationException carrying a readable message at the first
 * broken rule, and the same catch that handles process errors shows that message.
 */
using FendaNo.BD;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    /// <summary>
    /// Factors are keyed by a string code that the user types in, so inserts have to check that the
    /// code is not already taken.
    /// </summary>
    [Area("FM")]
    [Microsoft.AspNetCore.Authorization.Authorize(Policy = "GalbedexAuthorization")]
    public class FactorEmbargoController : BaseController
    {
        public readonly EmbargoAuxPrc EmbargoAuxPrc;
        public FactorEmbargoController(Motor motor) : base(motor)
        {
            EmbargoAuxPrc = new EmbargoAuxPrc(motor);
        }

        public async Task<IActionResult> Filtro()
        {
            FactorFiltro filtro = new FactorFiltro();
            try
            {
                ViewData["FactorTipoLista"] = await EmbargoAuxPrc.CargarFactorTipoLista();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(FactorFiltro filtro)
        {
            try
            {
                // Types are loaded before the search so the filter dropdown is present even if the
                // search itself fails.
                ViewData["FactorTipoLista"] = await EmbargoAuxPrc.CargarFactorTipoLista();
                filtro.ResultadoFiltro = await EmbargoAuxPrc.CargarFiltroFactor(filtro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        public async Task<IActionResult> Crear()
        {
            // New factors start with both APLICAPECESANTIAS and APLICAINTCESANTIAS set to "N".
            FactorEditar factorEditar = new FactorEditar
            {
                Modo = "I",
                Factor = new Factor_MFM
                {
                    APLICAPECESANTIAS = "N",
                    APLICAINTCESANTIAS = "N"
                },
                FactorTipoLista = await EmbargoAuxPrc.CargarFactorTipoLista()
            };
            return View("Editar", factorEditar);
        }

        public async Task<IActionResult> Editar(string codFactor)
        {
            FactorEditar factorEditar = new FactorEditar();
            try
            {
                // On failure the editor gets an empty FactorEditar with no type list.
                factorEditar = await EmbargoAuxPrc.CargarFactor(codFactor);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(factorEditar);
        }

        [HttpPost]
        public async Task<IActionResult> Editar(FactorEditar factorEditar)
        {
            try
            {
                // Validation runs before the mode branch, so inserts and updates pass the same
                // required-field and type rules.
                await ValidarFactor(factorEditar.Factor, factorEditar.Modo);

                if (factorEditar.Modo == "I")
                {
                    string codFactor = await EmbargoAuxPrc.CrearFactor(factorEditar.Factor);
                    AgregarMensaje(EnumModoMensaje.Insertar);
                    // Redirects to the editor using the code that CrearFactor returns.
                    return RedirectToAction("Editar", new { codFactor = codFactor });
                }
                else
                {
                    await EmbargoAuxPrc.EditarFactor(factorEditar.Factor);
                    AgregarMensaje(EnumModoMensaje.Actualizar);
                    return RedirectToAction("Filtro");
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                // A failed update redirects to reload the stored factor, which discards the posted
                // values; a failed insert renders the posted form again.
                if (factorEditar.Modo == "U")
                {
                    return RedirectToAction("Editar", new { codFactor = factorEditar.Factor.CODFACTOR });
                }

                // En caso de error al crear, recargar los datos necesarios para la vista
                try
                {
                    // The type list is reloaded so the form can render again; if this load also
                    // fails, an empty list keeps the view renderable.
                    factorEditar.FactorTipoLista = await EmbargoAuxPrc.CargarFactorTipoLista();
                }
                catch
                {
                    factorEditar.FactorTipoLista = new System.Collections.Generic.List<FactorTipo_MFM>();
                }
                return View(factorEditar);
            }
        }

        private async Task ValidarFactor(Factor_MFM factor, string modo)
        {
            // The rules are checked in order and the first broken one throws; the duplicate check
            // runs only in insert mode, because an update keeps its existing code.
            if (string.IsNullOrWhiteSpace(factor.CODFACTOR))
                throw new ApplicationException("El código del factor es requerido");

            // Solo validar duplicado en modo insertar
            if (modo == "I")
            {
                bool existeFactor = await EmbargoAuxPrc.ExisteFactor(factor.CODFACTOR);
                if (existeFactor)
                    throw new ApplicationException($"Ya existe un factor con el código '{factor.CODFACTOR}'");
            }

            if (string.IsNullOrWhiteSpace(factor.FACTOR))
                throw new ApplicationException("La descripción del factor es requerida");

            // Zero means no type was chosen; a nonzero code must also exist, which
            // ValidarFactorTipo checks.
            if (factor.CODFACTORTIPO == 0)
                throw new ApplicationException("El tipo de factor es requerido");

            bool tipoFactorValido = await EmbargoAuxPrc.ValidarFactorTipo(factor.CODFACTORTIPO);
            if (!tipoFactorValido)
                throw new ApplicationException("El tipo de factor no existe");
        }

        [HttpPost]
        public async Task<IActionResult> Eliminar(string codFactor)
        {
            try
            {
                await EmbargoAuxPrc.EliminarFactorAsync(codFactor);
                // As in EliminarEmbargo, both outcomes return HTTP 200 and the client reads
                // Estado, with Mensaje on failure.
                return Ok(new { Estado = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { Estado = 0, Mensaje = ex.Message });
            }
        }
    }
}
