/*
 * Runs the Novedad process screens: a filter page, a create page that hands off to a detail page,
 * and a JSON cancel endpoint. Each page action first fills ViewBag.ListaTipoNovedad through
 * CargarListaTipoNovedad, so the drop-down is present even when later work throws.
 * ApplicationException messages go into Mensajes before display, while any other exception is
 * passed to MostrarMensajes directly. In both cases the view is still returned with whatever model
 * was built. Data work goes through a ProcesoNovedadPrc or NovedadPrc built on Motor and disposed
 * by its using block.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class ProcesoNovedadController : NovedadBaseController
    {
        #region "Procesar NOVEDAD"

        [HttpGet]
        public ActionResult Filtro()
        {
            // The model is created outside the try so the view receives an instance even if
            // filling it fails partway.
            FM.Modelo.ProcesoNovedadFiltroViewModel procesoNovedadFiltro = new FM.Modelo.ProcesoNovedadFiltroViewModel();
            try
            {
                CargarListaTipoNovedad(true, false, true, false);

                procesoNovedadFiltro.CodTipoDocumento = CodTipoDocumento;
                procesoNovedadFiltro.NumeroDocumento = NumeroDocumento;
                procesoNovedadFiltro.CodEntidad = CodEntidad;
                // Convert.ToDecimal returns 0 for a null string and throws FormatException for
                // non-numeric text; that exception lands in the general catch and the view gets
                // the fields already set.
                procesoNovedadFiltro.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoNovedadFiltro);
        }

        [HttpPost]
        public ActionResult Filtro(FM.Modelo.ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {
            try
            {
                // ViewBag does not survive between requests, so the list is reloaded on post for
                // the returned view's drop-down.
                CargarListaTipoNovedad(true, false, true, false);

                using (FM.Proceso.ProcesoNovedadPrc procesoPrestacionPrc = new FM.Proceso.ProcesoNovedadPrc(Motor))
                {
                    // The returned model replaces the posted one; if the call throws, the view
                    // gets back the posted filter values.
                    procesoNovedadFiltro = procesoPrestacionPrc.CargarProcesoNovedadFiltro(procesoNovedadFiltro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoNovedadFiltro);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            FM.Modelo.CrearViewModel crearViewModel = new FM.Modelo.CrearViewModel();
            try
            {
                CargarListaTipoNovedad(false, true, true, false);

                crearViewModel.CodTipoDocumento = CodTipoDocumento;
                crearViewModel.NumeroDocumento = NumeroDocumento;
                crearViewModel.CodEntidad = CodEntidad;
                crearViewModel.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearViewModel);
        }

        [HttpPost]
        public ActionResult Crear(FM.Modelo.CrearViewModel crearViewModel)
        {
            try
            {
                CargarListaTipoNovedad(false, true, true, false);

                using (FM.Proceso.ProcesoNovedadPrc procesoPrc = new FM.Proceso.ProcesoNovedadPrc(Motor))
                {
                    // A successful create leaves through a permanent (301) redirect to
                    // ProcesoNovedad with the new code; the view after the catches is reached only
                    // when an exception was caught.
                    object codNovedad = procesoPrc.CrearProcesoNovedad(crearViewModel);
                    return RedirectToActionPermanent("ProcesoNovedad", new { codNovedad = codNovedad });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearViewModel);
        }

        [HttpGet]
        public ActionResult ProcesoNovedad(decimal codNovedad)
        {
            FM.Modelo.ProcesoNovedadViewModel procesoNovedad = new FM.Modelo.ProcesoNovedadViewModel();
            try
            {
                // The key is set first so CargarProcesoNovedad has the code to load by.
                procesoNovedad.CodNovedad = codNovedad;

                using (FM.Proceso.ProcesoNovedadPrc procesoPrc = new FM.Proceso.ProcesoNovedadPrc(Motor))
                {
                    procesoNovedad = procesoPrc.CargarProcesoNovedad(procesoNovedad);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoNovedad);
        }

        /// <summary>
        /// The filter actions call this with (true, false, true, false) and the create actions with
        /// (false, true, true, false); the flags are passed straight through to the list query.
        /// </summary>
        private void CargarListaTipoNovedad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false
            , bool EsNovedadBeneficiario = false, bool EsNovedadCotizante = false)
        {
            using (FM.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                var ls = clasesGeneralesPrc.CargarListaTipoNovedad(1, agregarItemTodo, agregarItemSeleccionar, false
                    , EsNovedadBeneficiario, EsNovedadCotizante, false,false);
                ViewBag.ListaTipoNovedad = DataSourceASelectList(ls.DataSource, false);
            }
        }

        /// <summary>
        /// Returns Codigo 1 when the cancel call completes and Codigo 0 with the exception message
        /// on any failure, so the caller checks Codigo rather than the HTTP status.
        /// </summary>
        [HttpPost]
        public JsonResult Cancelar(decimal codNovedad)
        {
            try
            {
                using (FM.Proceso.NovedadPrc novedad = new FM.Proceso.NovedadPrc(Motor))
                {
                    novedad.Cancelar(codNovedad);
                }
                return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
