/*
 * An MVC controller in the "FM" area, behind the "GalbedexAuthorization" policy, that searches,
 * creates, edits and deletes embargo concepts through an EmbargoAuxPrc instance. The constructor
 * builds that instance with no entity, and the search POST replaces it with one bound to the
 * chosen entity before loading results. Create opens the Editar view in insert mode "I" with
 * default flags. The Editar POST validates the concept, then inserts it in all entities, inserts
 * it in one entity, or updates it. Eliminar answers with a JSON status instead of a view.
 */
using FendaNo.BD;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Pensionado;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ConceptoEmbargoController : BaseController
    {
        /// <summary>
        /// Built without an entity in the constructor and reassigned in the Filtro POST; every
        /// other action uses the instance from the constructor and passes the entity code as an
        /// argument.
        /// </summary>
        public EmbargoAuxPrc EmbargoAuxPrc { get; private set; }

        public ConceptoEmbargoController(Motor motor) : base(motor)
        {
            this.EmbargoAuxPrc = new EmbargoAuxPrc(motor, null);
        }

        public IActionResult Filtro()
        {
            ConceptoFiltro modelo = new ConceptoFiltro();
            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(ConceptoFiltro filtro)
        {
            try
            {
                // A zero or negative entity code re-renders the form with a field error and never
                // reaches the search.
                if (filtro.CodEntidad <= 0)
                {
                    ModelState.AddModelError(nameof(filtro.CodEntidad), "La entidad es obligatoria para realizar la búsqueda");
                    return View(filtro);
                }

                // The helper is rebuilt with the entity code so that CargarFiltro runs against
                // that entity.
                EmbargoAuxPrc = new EmbargoAuxPrc(this.Motor, filtro.CodEntidad); // Usando EmbargoAuxPrc para filtrar conceptos embargo por entidad
                filtro.ResultadoFiltro = await EmbargoAuxPrc.CargarFiltro(filtro);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }

            return View(filtro);
        }

        public IActionResult Crear()
        {
            // Mode "I" sends the later Editar POST down the insert branch; every yes/no flag
            // starts as "N" except ACTIVO, which starts as "S".
            ConceptoEditar modelo = new ConceptoEditar
            {
                Modo = "I",
                Concepto = new Concepto_MCL
                {
                    ESGRAVABLE = "N",
                    ESDEDUCIBLERETENCION = "N",
                    PUEDECAMBIARTIPO = "N",
                    AJUSTABLE = "N",
                    PROVISIONABLE = "N",
                    ESNOVEDADPROPORCIONAL = "N",
                    ESMULTINOVEDAD = "N",
                    METODOREDONDEO = 0,
                    DECIMALESREDONDEO = 0.000000m,
                    ESBENEFICIO = "N",
                    DESCUENTOLIBRANZATIPO = "N",
                    ESPRESTACIONFOMAG = "N",
                    ESSALARIAL = "N",
                    ACTIVO = "S",
                    ESNOVEDAD = "N"
                }
            };

            return View("Editar", modelo);
        }

        public async Task<IActionResult> Editar(string codConcepto, decimal codEntidad)
        {
            ConceptoEditar modelo = new ConceptoEditar();

            try
            {
                // If loading throws, the view renders the empty model along with the error
                // message.
                modelo = await EmbargoAuxPrc.CargarConcepto(codConcepto, codEntidad);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Editar(ConceptoEditar conceptoEditar)
        {
            try
            {
                // Validation errors are ApplicationExceptions, so they land in the catch below and
                // follow the same message and redirect handling as service errors.
                await ValidarConcepto(conceptoEditar.Concepto);

                if (conceptoEditar.Modo == "I")
                {
                    // This branch is checked before the entity check, so inserting in all entities
                    // needs no entity code.
                    if (conceptoEditar.InsertarEnTodasLasEntidades)
                    {
                        var mensaje = await EmbargoAuxPrc.CrearConceptoEnTodasLasEntidades(conceptoEditar.Concepto);
                        AgregarMensaje(EnumModoMensaje.Insertar.ToString(), mensaje, "");
                        return RedirectToAction("Filtro");
                    }

                    if (conceptoEditar.CodEntidad <= 0)
                    {
                        ModelState.AddModelError(nameof(conceptoEditar.CodEntidad), "La entidad es obligatoria para crear el concepto");
                        return View(conceptoEditar);
                    }

                    var codConcepto = await EmbargoAuxPrc.CrearConcepto(conceptoEditar.Concepto, conceptoEditar.CodEntidad);
                    this.AgregarMensaje(EnumModoMensaje.Insertar);
                    // The route value is named CodEntidad while the GET action's parameter is
                    // codEntidad; MVC binding ignores case, so the new concept opens for that
                    // entity.
                    return RedirectToAction("Editar", new { codConcepto, conceptoEditar.CodEntidad });
                }

                // Any mode other than "I" reaches the update.
                await EmbargoAuxPrc.EditarConcepto(conceptoEditar.Concepto, conceptoEditar.CodEntidad);
                this.AgregarMensaje(EnumModoMensaje.Actualizar);

                return RedirectToAction("Filtro");
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);

                // In update mode the redirect reloads the stored concept and drops the user's
                // unsaved edits; any other mode re-renders the posted form so the input is kept.
                if (conceptoEditar.Modo == "U")
                    return RedirectToAction("Editar", new { conceptoEditar.Concepto.CODCONCEPTO, conceptoEditar.CodEntidad });
                else return View(conceptoEditar);
            }
        }

        /// <summary>
        /// Throws on the first failed rule. Code and description are always required. For
        /// TIPOCONCEPTO "D" or "A", TIPOTERCERO is required; TIPOTERCERO "O" also needs a
        /// CODTERCERO that is neither null nor 0, and "F" needs such a CODFONDOTIPO. Example:
        /// TIPOCONCEPTO "A", TIPOTERCERO "F", CODFONDOTIPO 0 fails with the fund message.
        /// </summary>
        private async Task ValidarConcepto(Concepto_MCL concepto)
        {
            if (string.IsNullOrWhiteSpace(concepto.CODCONCEPTO))
                throw new ApplicationException("El Nemónico no es válido");

            if (string.IsNullOrWhiteSpace(concepto.CONCEPTO))
                throw new ApplicationException("La Descripción no es válida");

            if (concepto.TIPOCONCEPTO is "D" or "A" && string.IsNullOrWhiteSpace(concepto.TIPOTERCERO))
                throw new ApplicationException("El Tipo Tercero no es válido");

            if (concepto.TIPOCONCEPTO is "D" or "A" && concepto.TIPOTERCERO == "O" && concepto.CODTERCERO is null or 0)
                throw new ApplicationException("El Tercero no es válido");

            if (concepto.TIPOCONCEPTO is "D" or "A" && concepto.TIPOTERCERO == "F" && concepto.CODFONDOTIPO is null or 0)
                throw new ApplicationException("El Fondo no es válido");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Eliminar(string codConcepto, decimal codEntidad)
        {
            try
            {
                await EmbargoAuxPrc.EliminarConceptoAsync(codConcepto, codEntidad);
                return Ok(new { estado = 1 });
            }
            catch (Exception ex)
            {
                // Both outcomes return HTTP 200, so the caller must read estado (1 for success, 0
                // for failure) and show mensaje itself.
                return Ok(new { estado = 0, mensaje = ex.Message });
            }
        }
    }
}
