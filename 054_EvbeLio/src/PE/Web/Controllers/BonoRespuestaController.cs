/*
 * Shows and saves the BonoRespuesta record for one benefit code. The GET action loads the record
 * for editing, and the POST action inserts or updates it depending on the model's mode. Both
 * actions fill the ViewBag dropdown lists before the view is rendered. Each action opens its own
 * BonoRespuestaPrc on the controller's Motor inside a using block. ApplicationException messages
 * are shown as warnings, and any other exception goes through MostrarMensajes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PE.Web.Controllers
{
    public class BonoRespuestaController : PEBaseController
    {
        #region Eventos Implementados

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            base.ConfigurarBotones (false, false, false, false, true);
        }

        #endregion

        #region MetodosPublicos

        [HttpGet]
        public ActionResult Editar(decimal codPrestacion)
        {
            // Starts with an empty model so the view still has one to render if loading throws.
            BonoRespuestaEditar_M modelo = new BonoRespuestaEditar_M();
            try
            {
                CargarListaActoAdministrativo ();

                using (BonoRespuestaPrc prc = new BonoRespuestaPrc(this.Motor))
                {
                    modelo = prc.SeleccionarParaEditar (codPrestacion);
                    CargarListaResultado ();
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Editar( BonoRespuestaEditar_M modelo)
        {
            try
            {
                // The lists are loaded before saving so that, if saving fails and the same view is
                // redisplayed, its dropdowns are still filled.
                CargarListaActoAdministrativo ();
                CargarListaResultado ();

                using (BonoRespuestaPrc prc = new BonoRespuestaPrc(this.Motor))
                {
                    // Mode "I" inserts and mode "U" updates. Any other value, including null,
                    // raises an ApplicationException, which reappears as a warning on the
                    // redisplayed form.
                    if (modelo.Modo == "I")
                    {
                        prc.Insertar( modelo );
                    }
                    else if (modelo.Modo == "U")
                    {
                        prc.Actualizar( modelo );
                    }
                    else
                        throw new ApplicationException("Modo desconocido");
                }
                
                // Reached only when the insert or update did not throw, so the success message is
                // keyed by the mode that ran.
                Mensajes.AgregarExitoso(modelo.Modo);
                MostrarMensajes(Mensajes);
                // The IDMM value is read from TempData and passed on as a route value to the
                // BonoPensional filter page.
                return RedirectToAction("Filtro", "BonoPensional", new { IDMM = TempData["IDMM"] });
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View (modelo);
        }

        private void CargarListaResultado()
        {
            using (BonoRespuestaPrc prc = new BonoRespuestaPrc(this.Motor))
            {
                using (EvbeLio.PE.Proceso.ClasesGeneralesPrc clase = new ClasesGeneralesPrc(this.Motor))
                {
                    LsSel Sel = clase.CargarListaResultadoBonoTraslado (false, true, false);
                    ViewBag.ListaResultado = DataSourceASelectList (Sel.DataSource);
                }
            }
        }

        private void CargarListaActoAdministrativo()
        {
            IEnumerable<ActoAdministrativo_MTH> lista = CargarListaPE<ActoAdministrativo_MTH>();
            ViewBag.ListaActoAdministrativo = CargarSelectList(lista, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO");
        }

        #endregion
    }
}
