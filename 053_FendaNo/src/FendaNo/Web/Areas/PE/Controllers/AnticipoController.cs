/*
 * Serves the PE area's screens for searching, creating, editing and deleting anticipos, and hands
 * all data work to an AnticipoPrc built from the injected Motor. Creating and editing share the
 * Editar view: Crear opens it with Modo "I", and the Editar POST uses that flag to choose between
 * insert and update. Crear and both Editar actions load the dropdown lists into ViewData first.
 * Most actions pass errors to AgregarMensaje and still render a view, while EliminarAnticipo
 * answers with JSON.
 */
using FendaNo.BD;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Routing;
using MotivoDesistimiento_MPE = FendaNo.Modelo.PE.TO.MotivoDesistimiento_MPE_TO;

namespace FendaNo.Web.Areas.PE.Controllers
{

    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class AnticipoController : BaseController
    {
        /// <summary>
        /// Built once per controller instance from the same Motor that the base class receives.
        /// </summary>
        public readonly AnticipoPrc _anticipoPrc;
        public AnticipoController(Motor motor) : base(motor)
        {
            _anticipoPrc = new AnticipoPrc(motor);
        }

        /// <summary>
        /// The GET action only shows the search form with an empty filter, and no query runs until
        /// the form is posted.
        /// </summary>
        public IActionResult Filtro()
        {
            var filtro = new AnticipoFiltro();
            return View(filtro);
        }

        /// <summary>
        /// Stores the results on the filter itself and re-renders the same view, so the entered
        /// criteria stay on screen. On failure, ResultadoFiltro keeps whatever value was posted.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Filtro(AnticipoFiltro filtro)
        {
            try
            {
                filtro.ResultadoFiltro = await _anticipoPrc.CargarFiltro(filtro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        /// <summary>
        /// Renders the shared Editar view in insert mode. Modo "I" comes back with the post and
        /// makes Editar call GuardarAnticipo. The view is returned even if the lists fail to load.
        /// </summary>
        public async Task<IActionResult> Crear()
        {
            try
            {
                await CargarListas();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View("Editar", new AnticipoEditar { Modo = "I" });
        }

        public async Task<IActionResult> Editar(decimal codPrestacionEconomica)
        {
            // Starts as an empty model so the view still has something to render if loading fails.
            var anticipoEditar = new AnticipoEditar();
            try
            {
                await CargarListas();
                // Runs after the lists load, so if CargarListas throws, this call is skipped and
                // the empty model is shown.
                anticipoEditar = await _anticipoPrc.CargarAnticipo(codPrestacionEconomica);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(anticipoEditar);
        }

        /// <summary>
        /// The lists are reloaded before saving because any failure re-renders this view with the
        /// posted data, which needs its dropdowns again. Modo "I" inserts and redirects to a fresh
        /// Crear form. Any other value updates and returns to Filtro.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Editar(AnticipoEditar anticipoEditar)
        {
            try
            {
                await CargarListas();
                if (anticipoEditar.Modo == "I")
                {
                    await _anticipoPrc.GuardarAnticipo(anticipoEditar);
                    AgregarMensaje(EnumModoMensaje.Insertar);
                    return RedirectToAction("Crear");
                }
                else
                {
                    await _anticipoPrc.EditarAnticipo(anticipoEditar);
                    AgregarMensaje(EnumModoMensaje.Actualizar);
                    return RedirectToAction("Filtro");
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // Reached only after an exception was caught, so the user's input is shown again.
            return View(anticipoEditar);
        }

        /// <summary>
        /// Answers with HTTP 200 in both cases. The caller must read Resp: 1 means success, and 0
        /// means failure with the exception message in Error.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> EliminarAnticipo(decimal codPrestacionEconomica)
        {
            try
            {
                await _anticipoPrc.EliminarAnticipo(codPrestacionEconomica);
                return Ok(new { Resp = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { Resp = 0, Error = ex.Message });
            }
        }

        private async Task CargarTipoPrestacion()
        {
            var lista = await CargarListaPE<TipoPrestacion_MPE>();
            // Only these type codes are offered. A type that CargarListaPE returns but that is
            // missing here never appears in the dropdown.
            var tiposValidos = new List<decimal> { 5, 7, 30, 31, 32, 33, 34 };
            ViewData["TipoPrestacion"] = new SelectList(lista.Where(x => tiposValidos.Contains(x.CODTIPOPRESTACION)), "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async Task CargarTipoTramite()
        {
            var lista = await CargarListaPE<TipoTramite_MPE>();
            ViewData["TipoTramite"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        private async Task CargarEstadoPrestacion()
        {
            var lista = await CargarListaPE<EstadoPrestacion_MPE>();
            ViewData["EstadoPrestacion"] = new SelectList(lista, "CODESTADOPRESTACION", "ESTADOPRESTACION");
        }

        private async Task CargarEstadoTramite()
        {
            var lista = await CargarListaPE<EstadoTramite_MPE>();
            ViewData["EstadoTramite"] = new SelectList(lista, "CODESTADOTRAMITE", "ESTADOTRAMITE");
        }

        private async Task CargarTipoSolicitante()
        {
            var lista = await CargarListaPE<TipoSolicitante_MPE>();
            ViewData["TipoSolicitante"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }

        private async Task CargarTipoFuncionario()
        {
            var lista = await CargarListaPE<TipoFuncionario_MPE>();
            ViewData["TipoFuncionario"] = new SelectList(lista, "CODTIPOFUNCIONARIO", "TIPOFUNCIONARIO");
        }

        /// <summary>
        /// These options are fixed in code rather than loaded, and the numbers 1 to 5 are the
        /// option values the form submits.
        /// </summary>
        private async Task CargarMotivoSolicitud()
        {
            var item1 = new { CODMOTIVOSOLICITUD = 1, MOTIVOSOLICITUD = "Adquisición de vivienda" };
            var item2 = new { CODMOTIVOSOLICITUD = 2, MOTIVOSOLICITUD = "Liberación gravamen hipotecario" };
            var item3 = new { CODMOTIVOSOLICITUD = 3, MOTIVOSOLICITUD = "Construcción de vivienda en lote" };
            var item4 = new { CODMOTIVOSOLICITUD = 4, MOTIVOSOLICITUD = "Reparaciones locativas" };
            var item5 = new { CODMOTIVOSOLICITUD = 5, MOTIVOSOLICITUD = "Estudio" };
            var lista = new[] { item1, item2, item3, item4, item5 }.ToList();
            ViewData["MotivoSolicitud"] = new SelectList(lista, "CODMOTIVOSOLICITUD", "MOTIVOSOLICITUD");
        }

        private async Task CargarMotivoDesistimiento()
        {
            var lista = await CargarListaPE<MotivoDesistimiento_MPE>();
            ViewData["MotivoDesistimiento"] = new SelectList(lista, "CODMOTIVODESISTIMIENTO", "MOTIVODESISTIMIENTO");
        }

        private async Task CargarTipoDocumento()
        {
            var lista = await CargarListaPE<TipoDocumento_MPP>();
            ViewData["TipoDocumento"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        /// <summary>
        /// There are only two fixed options, and the numbers 1 and 2 are the submitted values.
        /// </summary>
        private async Task CargarRegimenCesantia()
        {
            var item1 = new { CODREGIMENCESANTIA = 1, REGIMENCESANTIA = "Cesantias Anuales" };
            var item2 = new { CODREGIMENCESANTIA = 2, REGIMENCESANTIA = "Cesantias Retroactivas" };
            var lista = new[] { item1, item2 }.ToList();
            ViewData["RegimenCesantia"] = new SelectList(lista, "CODREGIMENCESANTIA", "REGIMENCESANTIA");
        }

        /// <summary>
        /// One loaded list feeds two dropdowns, split by the APLICAASECRETARIA and APLICAAFOMAG
        /// flags. A row with both flags set to "S" appears in both, and a row with neither appears
        /// in none.
        /// </summary>
        private async Task CargarResultadoPrestacion()
        {
            var lista = await CargarListaPE<ResultadoPrestacion_MPE>();
            ViewData["ResultadoSecretaria"] = new SelectList(lista.Where(x => x.APLICAASECRETARIA == "S"), "CODRESULTADOPRESTACION", "RESULTADOPRESTACION");
            ViewData["ResultadoGalbedex"] = new SelectList(lista.Where(x => x.APLICAAFOMAG == "S"), "CODRESULTADOPRESTACION", "RESULTADOPRESTACION");
        }

        private async Task CargarActoAdministrativo()
        {
            var lista = await CargarListaPE<ActoAdministrativo_MH>();
            ViewData["ActoAdministrativo"] = new SelectList(lista, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO");
        }

        /// <summary>
        /// Runs the loaders one after another. If any loader throws, the later ones are skipped and
        /// the exception reaches the calling action's catch, which leaves some ViewData lists
        /// unset.
        /// </summary>
        private async Task CargarListas()
        {
            await CargarTipoPrestacion();
            await CargarTipoTramite();
            await CargarEstadoPrestacion();
            await CargarEstadoTramite();
            await CargarTipoSolicitante();
            await CargarTipoFuncionario();
            await CargarMotivoSolicitud();
            await CargarMotivoDesistimiento();
            await CargarTipoDocumento();
            await CargarRegimenCesantia();
            await CargarResultadoPrestacion();
            await CargarActoAdministrativo();
        }
    }
}
