/*
 * Filters and edits occurrence characteristics through CaracteristicaOcurrenciaPrc. The Filtro
 * post lists the filtered rows in ViewBag.Filtro, can start an export limited by occurrence code,
 * and passes an occurrence code on to the view. The Editar get loads one record by four key
 * fields, together with a list of reasons. The Editar post saves the record and returns to Filtro
 * with the IDMM request value.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace EvbeLio.EO.Web.Controllers
{
    public class OcurrenciaCaracteristicaController : EVROLIN.HG.Web.Controllers.HGBaseController 
    {
        public ActionResult Index()
        {
            return View();
        }
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // The same flags are set again at the start of the Editar get.
            this.ConfigurarBotones(true, false, false, true, true);
        }

        #region Filtro
        [HttpGet]
        public ActionResult Filtro()
        {
            // The filter view opens with no listing; rows come only from the post.
            try { }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Filtro(EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO Modelo, bool HG_Exportar= false, decimal CodOcurrencia = decimal.Zero)
        {
            // Stays null if Filtrar throws, in which case ViewBag.Filtro is not set.
            List<EvbeLio.EO.Modelo.CaracteristicaOcurrencia_E> Lista = null;
            try
            {
                using (EOProceso.CaracteristicaOcurrenciaPrc PProceso = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                {
                    Lista = PProceso.Filtrar(Modelo);
                }
                ViewBag.Filtro = Lista;

                if (HG_Exportar)
                {
                    string where = string.Empty;
                    // The condition is added only for a positive code; for example, CODOCURRENCIA
                    // 12 gives " AND CODOCURRENCIA = 12", and 0 leaves the string empty.
                    if (Modelo.CODOCURRENCIA > 0) where += " AND CODOCURRENCIA = " + Modelo.CODOCURRENCIA.ToString();
                    // The table name, the "PP" argument and the built condition go to the base
                    // Exportar as they stand.
                    this.Exportar("CARACTERISTICAOCURRENCIA_TEO", "PP", where, "");
                    //Cargar el filtro por la ocurrencia
                    if (CodOcurrencia > decimal.Zero)
                    {
                        ViewBag.OCURRENCIA = CodOcurrencia;
                    }
                }
                // CodOcurrencia is a separate parameter, not Modelo.CODOCURRENCIA; the default of
                // zero leaves ViewBag.OCURRENCIA unset.
                if (CodOcurrencia > decimal.Zero)
                {
                    ViewBag.OCURRENCIA = CodOcurrencia;
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(Modelo);
        }
        #endregion

        #region Editar
        /// <summary>
        /// Only the four key fields of the bound model are copied into a new query object, so any
        /// other bound values are ignored. This action has no try/catch, so exceptions from the
        /// process are not caught here.
        /// </summary>
        public ActionResult Editar(EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO Modelos)
        {
            this.ConfigurarBotones(true, false, false, true, true);
            EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO Modelo = new EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO();
            using (EOProceso.CaracteristicaOcurrenciaPrc PProceso = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
            {
                Modelo = PProceso.Seleccionar(new EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO()
                {
                    CODEMPLEADOTITULAR = Modelos.CODEMPLEADOTITULAR,
                    CODOCURRENCIA = Modelos.CODOCURRENCIA,
                    FECHAINICIAL = Modelos.FECHAINICIAL,
                    CODCARACTERISTICAOCURRENCIA = Modelos.CODCARACTERISTICAOCURRENCIA
                });
                List<EvbeLio.EO.Modelo.MotivoOcurrencia_MEO> lista = PProceso.Seleccionar();
                // The dropdown takes its values from CODMOTIVOOCURRENCIA and its text from
                // MOTIVOOCURRENCIA, with 0 as the selected value.
                ViewBag.ListaMotivo = new SelectList(lista, "CODMOTIVOOCURRENCIA", "MOTIVOOCURRENCIA", 0);
            }
            // Unlike MetasController, the mode is stored on the model rather than in ViewBag.
            Modelo.Modo = "U";
            // Only "S" gives true; any other value, including null, leaves the checkbox unchecked.
            Modelo.VACANTEDEFINITIVACONTINUIDADCHECK = Modelo.VACANTEDEFINITIVACONTINUIDAD == "S" ? true : false;
            Modelo.VACANTETEMPORALPRORROGACHECK = Modelo.VACANTETEMPORALPRORROGA == "S" ? true : false;
            return View("Editar", Modelo);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Editar(EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO Modelo, decimal DetOrigen = 0)
        {
            try
            {
                using (EOProceso.CaracteristicaOcurrenciaPrc P = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                {
                    // The false and true flags go to Insertar as they stand.
                    P.Insertar(Modelo, false, true);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    // IDMM is read from Request.Params, which covers the query string, form
                    // fields, cookies and server variables.
                    return RedirectToAction("Filtro", new { IDMM = Request.Params["IDMM"] });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // After a caught exception the messages are queued and the user is still sent back to
            // Filtro, not to the edit form.
            return RedirectToAction("Filtro", new { IDMM = Request.Params["IDMM"] });
        }

        #endregion
    }
}
