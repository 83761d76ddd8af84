/*
 * Runs the filter and processing pages for OT prestaciones as an MVC controller. Both Filtro
 * actions read feature flags into ViewBag and fill the dropdown lists. The POST action also passes
 * the submitted filter to PrestacionOTPrc.CargarFiltro. ProcesoPrestacion loads one record by its
 * code through the same process class. Two JSON actions serve cascading dropdowns by returning the
 * list a helper has just placed in ViewBag. Errors are turned into on-screen messages, and the
 * view is still returned.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web.Controllers;
using ProcesoPrestacionOTViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionOTViewModel_TO;

namespace EvbeLio.FM.Web.Controllers
{
    public partial class PrestacionOTController: PEBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs after the base setup and before each action of this controller, so the button
            // configuration applies to every request.
            this.ConfigurarBotones(true, false, false, true, false);
        }
        #region Metodos HTTP.
        /// <summary>
        /// Metodo que procesa Peticiones GET
        /// </summary>
        /// <returns>Retorna una Vista</returns>
        [HttpGet]
        public ActionResult Filtro()
        {

            try
            {
                // The default "S" leaves the feature on unless configured otherwise; any other
                // stored value, such as "N", turns it off.
                ViewBag.HabilitarLiquidacion = this.Motor.LeerConfiguracion2("OTLIQHAB", "S") == "S";
                ViewBag.HabilitarRespuesta = this.Motor.LeerConfiguracion2("OTRESHAB", "S") == "S";
                ViewBag.HabilitarProcesoActo = this.Motor.LeerConfiguracion2("OTPROACTHAB", "S") == "S";
                // The parent type list gets a leading select item; the state list does not.
                this.CargarListaTipoPrestacionPadre(true);
                this.CargarListaEstados(false);
                this.CargarListaTipoConsulta();
            }
            catch (ApplicationException Exc)
            {
                // ApplicationException messages are added to the shared Mensajes collection, while
                // other exceptions are passed whole to MostrarMensajes.
                this.Mensajes.Agregar(Exc.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception e)
            {
                this.MostrarMensajes(e);
            }
            // Devolvemos la Vista.
            return View(new PrestacionOTFiltroViewModel());
        }

        /// <summary>
        /// Metodo que procesa peticiones Http de tipo Post.
        /// </summary>
        /// <param name="filtro">Objeto tipo 'PrestacionOTFiltroViewModel'.</param>
        /// <returns>Retorna una vista.</returns>
        [HttpPost]
        public ActionResult Filtro(PrestacionOTFiltroViewModel filtro)
        {

            try
            {
              // Only the POST action reads this flag, by numeric key 9101 with default "N", and it
              // keeps the raw value rather than comparing it to "S".
              ViewBag.ActivarReversar = this.Motor.LeerConfiguracion(9101, "N");
              ViewBag.HabilitarLiquidacion = this.Motor.LeerConfiguracion2("OTLIQHAB", "S") == "S";
              ViewBag.HabilitarRespuesta = this.Motor.LeerConfiguracion2("OTRESHAB", "S") == "S";
              ViewBag.HabilitarProcesoActo = this.Motor.LeerConfiguracion2("OTPROACTHAB", "S") == "S";
              // ViewBag does not survive between requests, so the lists are loaded again to
              // re-render the posted form.
              this.CargarListaTipoPrestacionPadre(true);
              this.CargarListaEstados(false);
              this.CargarListaTipoConsulta();
              // The using block disposes the process object even if CargarFiltro throws, and the
              // same filtro instance is then returned to the view.
              using (PrestacionOTPrc objPrc = new PrestacionOTPrc(this.Motor)) {
                objPrc.CargarFiltro(filtro);
              }
            }
            catch (ApplicationException Exc)
            {
                this.Mensajes.Agregar(Exc.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception e)
            {
                this.MostrarMensajes(e);
            }
            // Devolvemos la Vista.
            return View(filtro);
        }

        /// <summary>
        /// Metodo que procesa Peticiones GET
        /// </summary>
        /// <returns>Retorna una Vista</returns>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
          // Clears validation messages left in TempData so they are not shown on this page.
          TempData.Remove("VALIDACION_MENSAJES");
          ProcesoPrestacionOTViewModel viewModel = new ProcesoPrestacionOTViewModel();
          try
          {
            viewModel.CodPrestacion = codPrestacion;
            using (PrestacionOTPrc objPreOtPrc = new PrestacionOTPrc(this.Motor)) {
              // The model returned by CargarProcesoOT replaces the local one; if it throws, the
              // view gets a model with only CodPrestacion set.
              viewModel = objPreOtPrc.CargarProcesoOT(viewModel);
            }
          }catch (ApplicationException Exc)
          {
            this.Mensajes.Agregar(Exc.Message);
            this.MostrarMensajes(this.Mensajes);
          }
          catch (Exception e)
          {
            this.MostrarMensajes(e);
          }
          return View(viewModel);
        }

        #endregion

        /// <summary>
        /// With no verb attribute this action answers GET, which is why AllowGet is needed to
        /// return JSON.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
          this.CargarListaTipoPrestacion(codTipoPrestacionPadre);
          return Json(ViewBag.ListaTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same pattern as above, for the trámite types of one prestación type.
        /// </summary>
        public ActionResult FiltrarTipoTramite(decimal codTipoPrestacion)
        {
          this.CargarListaTipoTramite(codTipoPrestacion);
          return Json(ViewBag.ListaTipoTramite, JsonRequestBehavior.AllowGet);
        }

        #region metodos complementarios

        private void CargarListaTipoPrestacionPadre(Boolean agregarItemSeleccionar = false)
        {
          // Parent types are those with OPCIONES equal to 2, sorted by name.
          var query = this.CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2).OrderBy(o => o.TIPOPRESTACION);
          ViewBag.ListaTipoPrestacionPadre = this.CargarSelectList<TipoPrestacionOT_MPE>(query, "CODTIPOPRESTACION", "TIPOPRESTACION", agregarItemSeleccionar);
        }

        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
          // Child types of the given parent, unsorted, with a leading select item.
          var query = this.CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre);
          ViewBag.ListaTipoPrestacion = this.CargarSelectList<TipoPrestacionOT_MPE>(query, "CODTIPOPRESTACION", "TIPOPRESTACION", true);
        }

        private void CargarListaTipoPrestacionOT()
        {
          // Selects every type that has a parent and writes the same ViewBag key as
          // CargarListaTipoPrestacion, so whichever runs last sets the list.
          var query = this.CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE != null);
          ViewBag.ListaTipoPrestacion = this.CargarSelectList<TipoPrestacionOT_MPE>(query, "CODTIPOPRESTACION", "TIPOPRESTACION", true);
        }
        #endregion

    }
}
