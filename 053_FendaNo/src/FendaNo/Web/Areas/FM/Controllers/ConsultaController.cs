/*
 * An MVC controller in the "FM" area that lists stored queries, shows one query's parameters, and
 * starts it running. The Ejecutar POST keeps only the posted entity selection. It reloads the
 * query definition and parameters through ConsultaPrc, then fills each parameter from the matching
 * form field. It passes the model to EjecutarConsulta, which returns a request code, and on
 * success it redirects to the request filter in the "AH" area. Both Ejecutar actions first load
 * the entity select list into ViewData, so the view can draw it even when a later step fails.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ConsultaController : BaseController
    {
        private readonly ConsultaPrc _consultaPrc;
        public ConsultaController(Motor motor) : base(motor)
        {
            this._consultaPrc = new ConsultaPrc(this.Motor);
        }

        public IActionResult Filtro()
        {
            ConsultaFiltro modelo = new ConsultaFiltro();
            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(ConsultaFiltro modelo)
        {
            try
            {
                modelo.ResultadoFiltro = await this._consultaPrc.CargarFiltro(modelo);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }

            return View(modelo);
        }

        public async Task<IActionResult> Ejecutar(decimal codConsulta)
        {
            ConsultaEjecutar modelo = new ConsultaEjecutar();

            try
            {
                await this.CargarListaEntidad();
                modelo = await this._consultaPrc.CargarConsultaEjecutar(codConsulta);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Ejecutar(ConsultaEjecutar modelo, IFormCollection form)
        {
            try
            {
                await this.CargarListaEntidad();
                // The selected entities are copied before the model is replaced by the reloaded
                // one, and then restored; a null selection stays null.
                var entidadlista = modelo.EntidadLista?.Select(x => x).ToList();

                // Parameter definitions come from the stored query rather than the post, so only
                // their values are taken from the request.
                modelo = await this._consultaPrc.CargarConsultaEjecutar(modelo.CodConsulta);
                modelo.EntidadLista = entidadlista;

                foreach (var item in modelo.ParametroLista)
                {
                    // Form fields are named "p" plus the parameter code, so CodParametro 12 reads
                    // "p12". A parameter with no such field keeps the value that was loaded.
                    if (form.ContainsKey($"p{item.CodParametro}"))
                        item.Valor = form[$"p{item.CodParametro}"].ToString();
                }

                var codPeticion = await this._consultaPrc.EjecutarConsulta(modelo);

                AgregarMensaje("Muy bien!", $"La petición se inicio satisfactoriamente. Código de la petición: {codPeticion}", "success");
                return RedirectToAction("Filtro", "Peticion", new { Area = "AH"}); 

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // Reached only on error, and renders whichever model was assigned last.
            return View(modelo);
        }

        private async Task CargarListaEntidad()
        {
            List<Entidad_MH> lista = new List<Entidad_MH>
            {
                new Entidad_MH {  CODENTIDAD = 9999999, ENTIDAD = "Todos" }
            };

            var listaEntidad = await this.CargarListaPE<Entidad_MH>();

            // Only entities whose USARAPI is not "S" are listed, ordered by code.
            if (listaEntidad.Any(x => x.USARAPI != "S"))
                lista.AddRange(listaEntidad.Where(x => x.USARAPI != "S").OrderBy(x => x.CODENTIDAD));

            ViewData["EntidadLista"] = new SelectList(lista, "CODENTIDAD", "ENTIDAD");
        }
    }
}
