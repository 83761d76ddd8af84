/*
 * An MVC controller that loads, displays and saves one record keyed by a decimal code. The GET
 * action fills two dropdown lists in ViewBag and loads the model through TrasladoRespuestaPrc. The
 * POST action refills the same lists, then inserts or updates according to the model's Modo and
 * redirects to the Filtro action of TrasladoAporte. Errors in either action become messages, and
 * the edit view is returned with the current model.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PE.Web.Controllers
{
    public class TrasladoRespuestaController : PEBaseController
    {
        /// <summary>
        /// Runs before every action after the base setup, so this button configuration applies to
        /// both Editar actions.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(false, false, false, false, true);
        }

        [HttpGet]
        public ActionResult Editar(decimal codPrestacion)
        {
            // The model is created before the try block, so the view still receives an empty model
            // if loading throws.
            TrasladoRespuestaEditar_M modelo = new TrasladoRespuestaEditar_M();
            try
            {
                CargarListaActoAdministrativo();
                using (TrasladoRespuestaPrc prc = new TrasladoRespuestaPrc(Motor))
                {
                    modelo = prc.SeleccionarParaEditar(codPrestacion);
                    CargarListaResultado();
                }
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Editar(TrasladoRespuestaEditar_M modelo)
        {
            try
            {
                // The lists are loaded before saving, so the dropdowns are filled if the save
                // fails and the view is returned.
                CargarListaActoAdministrativo();
                CargarListaResultado();
                using (TrasladoRespuestaPrc prc = new TrasladoRespuestaPrc(Motor))
                {
                    // "I" inserts and "U" updates. Any other value, including null, throws an
                    // ApplicationException, whose message is shown while the view is redisplayed.
                    if (modelo.Modo == "I")
                    {
                        prc.Insertar(modelo);
                    }
                    else if (modelo.Modo == "U")
                    {
                        prc.Actualizar(modelo);
                    }
                    else throw new ApplicationException("Modo desconocido");
                }
                Mensajes.AgregarExitoso(modelo.Modo);
                MostrarMensajes(Mensajes);
                // Whatever TempData holds under IDMM is passed as the idMM route value. If the key
                // is absent, the value is null.
                return RedirectToAction("Filtro", "TrasladoAporte", new { idMM = TempData["IDMM"] });
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            return View(modelo);
        }

        private void CargarListaResultado()
        {
            using (TrasladoRespuestaPrc prc = new TrasladoRespuestaPrc(Motor))
            {
                using (ClasesGeneralesPrc clg = new ClasesGeneralesPrc(Motor))
                {
                    var dsResultados = clg.CargarListaResultadoBonoTraslado(false, true, false);
                    ViewBag.ListaResultado = DataSourceASelectList(dsResultados.DataSource);
                }
            }
        }

        private void CargarListaActoAdministrativo()
        {
            var ls = CargarListaPE<ActoAdministrativo_MTH>();
            // CODACTOADMINISTRATIVO supplies each option's value and ACTOADMINISTRATIVO its
            // displayed text.
            ViewBag.ListaActoAdministrativo = this.CargarSelectList<ActoAdministrativo_MTH>(ls, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO", true);
        }
    }
}
