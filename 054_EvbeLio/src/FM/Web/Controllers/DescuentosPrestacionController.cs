/*
 * Loads the discount data for one codPrestacionEconomica through a DescuentosPrestacionPrc built
 * on the controller's Motor and renders it in the Descuentos view. Failures become user messages
 * instead of propagating, so the view still renders.
 */
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web.Controllers;
using System;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;


using EvbeLio.PE.Modelo;
using DescuentoPrestacionViewModel = FendaNo.Modelo.PE.DescuentoPrestacionViewModel;


namespace EvbeLio.FM.Web.Controllers
{
    public class DescuentosPrestacionController : PEBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs for every action of this controller, after the base hook.
            NoImplementaNavegacion();
        }
        #region METODOS

        [HttpGet]
        public ActionResult Descuentos(decimal codPrestacionEconomica)
        {
            // Created up front so the view gets an empty model if loading throws.
            DescuentoPrestacionViewModel descuentosPrestacionViewModel = new DescuentoPrestacionViewModel();
            try
            {
                // The using block disposes the process object even when the load throws.
                using (DescuentosPrestacionPrc descuentosPrestacionPrc = new DescuentosPrestacionPrc(Motor))
                {
                    descuentosPrestacionViewModel = descuentosPrestacionPrc.CargarDescuentoEntidad(codPrestacionEconomica);
                    // Only set on success, so after a failure the view has no CodConexion.
                    ViewBag.CodConexion = Motor.Certificado.Entidad;
                }
            }
            catch (ApplicationException eApp)
            {
                // ApplicationException messages are queued as errors and then shown.
                Mensajes.Agregar(eApp.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                // Any other exception is passed to MostrarMensajes as it is.
                MostrarMensajes(e);
            }
            return View("Descuentos", descuentosPrestacionViewModel);
        }
        #endregion
    }
}
