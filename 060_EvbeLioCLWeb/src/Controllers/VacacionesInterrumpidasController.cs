/*
 * Serves the web pages for interrupted vacations: creating and editing an interruption, listing
 * taken vacations and reintegros as partial views, filtering and exporting, working out calendar
 * days, and deleting linked novelties and liquidation history. Each action opens its own
 * VacacionesInterrumpidasPrc over the shared Motor inside a using block, and CargarListas fills
 * the ViewBag select lists that the Crear and Filtro views need. The GET Editar renders the Crear
 * view in mode "U". Messages collect in Mensajes and are shown through MostrarMensajes before a
 * view or redirect is returned. Only the POST Crear wraps its work in an explicit transaction.
 */
#region UsingDirectives

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Web.Controllers;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.Rpt.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;

#endregion UsingDirectives

namespace EvbeLio.CL.Web.Controllers
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    /// <summary>
    /// Motor, Mensajes, MostrarMensajes, ConfigurarBotones and Exportar are used here but not
    /// declared in this class; they come through the HGBaseController base.
    /// </summary>
    public class VacacionesInterrumpidasController : HGBaseController
    {

        /// <summary>
        /// Runs before every action of this controller. The base hook is called first, then the
        /// five button flags are set the same way for every action.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true,
                              false,
                              false,
                              true,
                              true);
        }

        #region Crear

        /// <summary>
        /// Prepares the create form. When a vinculación is given, it also prepares the
        /// taken-vacation grid and, if no subtipo is given, the existing interruption record.
        /// </summary>
        public ActionResult Crear(string FechaIniOcurrencia, string FechaFinOcurrencia, decimal CodAusenciaTipo = 0, decimal CodAusenciaSubtipo = 0, decimal Numvinculacion = 0, decimal CodEmpleado = 0, string Modo = "", decimal DetOrigen = 0)
        {
            VacacionesInterrumpidas_MCL Modelo = new VacacionesInterrumpidas_MCL();
            // A null or empty date becomes 01/01/0001, which parses as the first of January of
            // year 1 under either day-first or month-first order. A non-empty string that cannot
            // be parsed throws here, before the try block.
            DateTime fecInicio = DateTime.Parse((FechaIniOcurrencia == string.Empty || FechaIniOcurrencia == null) ? "01/01/0001" : FechaIniOcurrencia);
            DateTime fecFin = DateTime.Parse((FechaFinOcurrencia == string.Empty || FechaFinOcurrencia == null) ? "01/01/0001" : FechaFinOcurrencia);
            // ViewBag.Modo is set only when Modo equals "U", compared case-insensitively; any
            // other value leaves it unset.
            if (!string.IsNullOrWhiteSpace(Modo) && string.Compare(Modo, "U", true) == 0)
            {
                ViewBag.Modo = Modo;
            }
            try
            {
                CargarListas(CodAusenciaTipo, CodAusenciaSubtipo);
                // With Numvinculacion 0, the view gets an empty model and only the select lists.
                if (Numvinculacion > 0)
                {
                    using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                    {
                        // Positional arguments match the order used by VacacionesTomadas: Dias 0,
                        // Proceso 0, false, DetOrigen and an empty Modo.
                        List<VacacionesTomadasE> VTomadas = Prc.cargartomarvacaciones(fecInicio, fecFin, Numvinculacion, 0, 0, false, DetOrigen, "");
                        // The existing record is loaded only when no subtipo was passed; with a
                        // subtipo, the view starts from an empty model.
                        if (CodAusenciaSubtipo.Equals(0))
                            Modelo = Prc.Seleccionar(new VacacionesInterrumpidas_MCL { NUMVINCULACION = Numvinculacion, CODAUSENCIASUBTIPO = CodAusenciaSubtipo });
                        // The employee, tipo and vinculación values reach the view only when an
                        // employee code is present.
                        if (CodEmpleado > 0)
                        {
                            ViewBag.CODEMPLEADO = CodEmpleado;
                            ViewBag.CodAusenciaTipo = CodAusenciaTipo;
                            ViewBag.NumVinculacion = Numvinculacion;
                        }
                        ViewBag.VTomadas = VTomadas;
                    }
                    // The "created, now interrupt" notice appears only when both tipo and subtipo
                    // are positive, and only inside the Numvinculacion branch.
                    if (CodAusenciaTipo > 0 && CodAusenciaSubtipo > 0)
                    {
                        Mensajes.Agregar("El registro se creó correctamente, debe interrumpir las vacaciones.");
                        MostrarMensajes(Mensajes);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the error is shown and the view still renders with whatever model was
                // built so far.
                MostrarMensajes(ex);
            }
            return View(Modelo);
        }

        /// <summary>
        /// Inserts the interruption and its taken-vacation list in one transaction, then redirects
        /// back to an empty Crear form on success.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Crear(VacacionesInterrumpidas_MCL Modelo, List<VacacionesTomadasE> lista, object CodAusenciaTipo, decimal CodEmpleado = 0)
        {
            // CodAusenciaTipo is bound as object and read as a string array, and only its first
            // element is used. An empty first value gives 0, and "12" gives 12. The conversion
            // runs before the try block.
            decimal CodAusT = Convert.ToDecimal((((string[])CodAusenciaTipo)[0] == "") ? "0" : ((string[])CodAusenciaTipo)[0]);
            ActionResult rsl;
            try
            {
                // The transaction begins before the process object is built. It is committed only
                // after that object is disposed and Insertar returned without throwing.
                Motor.BeginTransaction();
                using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                {
                    // Loads the lists before inserting so that a re-rendered view on failure still
                    // has its drop-downs. A null subtipo is passed as 0.
                    CargarListas(CodAusT, Modelo.CODAUSENCIASUBTIPO ?? 0);
                    Prc.Insertar(Modelo, lista, CodAusT, DBNull.Value, DBNull.Value, DBNull.Value, DateTime.MinValue, DateTime.MinValue, false, 0, "R", false, default(DateTime), default(DateTime), "I");
                }
                Motor.CommitTransaction();
                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                // Redirecting instead of returning the view keeps a browser refresh from posting
                // the insert again. IDMM is carried over from the current request.
                rsl = RedirectToAction("Crear", new { IDMM = base.Request.Params["IDMM"], IDAlert = "I" });
            }
            catch (ApplicationException exN)
            {
                if (CodEmpleado > 0) ViewBag.CODEMPLEADO = CodEmpleado;
                // Rollback runs only when a transaction is still open, since the failure may have
                // happened before BeginTransaction finished.
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                MostrarMensajes(exN);
                rsl = View(Modelo);
            }
            catch (Exception ex)
            {
                if (CodEmpleado > 0) ViewBag.CODEMPLEADO = CodEmpleado;

                // The lists are reloaded here only when both tipo and subtipo are positive.
                if (CodAusT > 0 && Modelo.CODAUSENCIASUBTIPO > 0)
                    CargarListas(CodAusT, Modelo.CODAUSENCIASUBTIPO ?? 0);

                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                MostrarMensajes(ex);
                rsl = View(Modelo);
            }
            return rsl;
        }

        #region Novedades
        /// <summary>
        /// Loads an existing interruption for editing and renders it through the Crear view with
        /// ViewBag.Modo forced to "U".
        /// </summary>
        public ActionResult Editar(string FechaIniOcurrencia, string FechaFinOcurrencia, decimal CodAusenciaTipo = 0, decimal CodAusenciaSubtipo = 0, decimal Numvinculacion = 0, decimal CodEmpleado = 0, string Modo = "", decimal Proceso = 0, decimal DetOrigen = 0, decimal Dias = 0)
        {
            VacacionesInterrumpidas_MCL Modelo = new VacacionesInterrumpidas_MCL();
            DateTime fecInicio = DateTime.Parse((FechaIniOcurrencia == string.Empty || FechaIniOcurrencia == null) ? "01/01/0001" : FechaIniOcurrencia);
            DateTime fecFin = DateTime.Parse((FechaFinOcurrencia == string.Empty || FechaFinOcurrencia == null) ? "01/01/0001" : FechaFinOcurrencia);
            try
            {

                ViewBag.Modo = "U";
                CargarListas(CodAusenciaTipo, CodAusenciaSubtipo);

                if (Numvinculacion > 0)
                {
                    using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                    {
                        // Because ViewBag.Modo is dynamic, this whole call is bound at run time,
                        // and its result is held as object. Proceso, DetOrigen and Dias are passed
                        // by name.
                        object VTom = Prc.cargartomarvacaciones(fecInicio, fecFin, Numvinculacion, Proceso: Proceso, DetOrigen: DetOrigen, Dias: Dias, Modo: ViewBag.Modo);
                        // Unlike Crear, the record is always selected here, keyed by vinculación,
                        // subtipo and DetOrigen as PROCESOINTERRUPCION.
                        Modelo = Prc.Seleccionar(new VacacionesInterrumpidas_MCL { NUMVINCULACION = Numvinculacion, CODAUSENCIASUBTIPO = CodAusenciaSubtipo, PROCESOINTERRUPCION = DetOrigen });
                        if (CodEmpleado > 0)
                        {
                            ViewBag.CODEMPLEADO = CodEmpleado;
                            ViewBag.CodAusenciaTipo = CodAusenciaTipo;
                            ViewBag.NumVinculacion = Numvinculacion;
                        }
                        ViewBag.VTomadas = VTom;
                    }
                    if (CodAusenciaTipo > 0 && CodAusenciaSubtipo > 0)
                    {
                        Mensajes.Agregar("El registro se creó correctamente, debe interrumpir las vacaciones.");
                        MostrarMensajes(Mensajes);
                    }
                }


            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View("Crear", Modelo);
        }

        /// <summary>
        /// Updates the interruption without an explicit transaction. Success and both kinds of
        /// failure all redirect to Crear, so they differ only in the message shown.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Editar(VacacionesInterrumpidas_MCL Modelo, decimal DetOrigen = 0)
        {
            ActionResult rsl;
            try
            {
                using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                {
                    // The posted DetOrigen overrides any PROCESOINTERRUPCION bound into the model
                    // before Actualizar runs.
                    Modelo.PROCESOINTERRUPCION = DetOrigen;
                    Prc.Actualizar(Modelo);
                }
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);
                rsl = RedirectToAction("Crear", new { IDMM = base.Request.Params["IDMM"], IDAlert = "I" });
            }
            catch (ApplicationException exN)
            {
                MostrarMensajes(exN);
                rsl = RedirectToAction("Crear", new { IDMM = base.Request.Params["IDMM"], IDAlert = "I" });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                rsl = RedirectToAction("Crear", new { IDMM = base.Request.Params["IDMM"], IDAlert = "I" });
            }
            return rsl;
        }

        /// <summary>
        /// Returns the _VacacionesTomadas partial for the given period. Both dates must parse,
        /// since there is no empty-date default here.
        /// </summary>
        [HttpPost]
        public PartialViewResult VacacionesTomadas(string FechaIniOcurrencia, string FechaFinOcurrencia, decimal Numvinculacion, string Modo, decimal Proceso = 0, decimal DetOrigen = 0, decimal Dias = 0)
        {
            try
            {
                DateTime fecIni = DateTime.Parse(FechaIniOcurrencia);
                DateTime fecFin = DateTime.Parse(FechaFinOcurrencia);
                using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                {
                    // Arguments in order: the period, vinculación, Dias, Proceso, false, DetOrigen
                    // and Modo.
                    ViewBag.VTomadas = Prc.cargartomarvacaciones(fecIni, fecFin, Numvinculacion, Dias, Proceso, false, DetOrigen, Modo);
                }
            }
            catch (Exception ex)
            {
                // Parsing happens inside the try block, so a bad date lands here. The partial is
                // still returned, with ViewBag.ErrorMensaje set for it.
                ViewBag.ErrorMensaje = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(
                    Motor, ex, "CL", "VacacionesInterrumpidas/VacacionesTomadas");
                MostrarMensajes(ex);
            }
            return PartialView("_VacacionesTomadas");
        }

        /// <summary>
        /// Fills the _Reintegro partial with the interruption selected by vinculación and process,
        /// plus its reintegros. The partial is returned even when loading fails.
        /// </summary>
        [HttpPost]
        public PartialViewResult Reintegros(decimal NumVinculacion , decimal detOrigen = 0)
        {
            try
            {
                VacacionesInterrumpidas_MCL VIterrumpidas = new VacacionesInterrumpidas_MCL();
                using(VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                {
                    VIterrumpidas = Prc.Seleccionar(new VacacionesInterrumpidas_MCL { NUMVINCULACION = NumVinculacion, PROCESOINTERRUPCION = detOrigen});
                    ReintegroVacacionesEGeneral VReintegros = Prc.ObtenerReintegros(NumVinculacion, detOrigen);
                    ViewBag.VIterrumpidas = VIterrumpidas;
                    ViewBag.VReintegros = VReintegros;
                }
            }
            catch(Exception ex)
            {
                ViewBag.ErrorMensaje = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(
                    Motor, ex, "CL", "VacacionesInterrumpidas/Reintegro");
                MostrarMensajes(ex);
            }
            return PartialView("_Reintegro");
        }
        #endregion
        #endregion

        #region Filtro

        /// <summary>
        /// Shows the empty filter form, with lists loaded for tipo and subtipo 0.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
                CargarListas(0, 0);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();
        }

        /// <summary>
        /// Filters interruptions by the posted model and, when HG_Exportar is set, also exports the
        /// matching rows. CargarListas runs outside the try block, so a failure there is not caught
        /// here.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(VacacionesInterrumpidas_MCL Modelo, bool HG_Exportar = false, decimal CodEmpleado = 0)
        {
            CargarListas(0, 0);
            List<VacacionesInterrumpidasE> Lista = null;
            try
            {

                using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                {
                    Lista = Prc.Filtrar(Modelo);
                }
                ViewBag.Filtro = Lista;

                if (HG_Exportar)
                {
                    // Builds the export condition from positive values only. NUMVINCULACION 15
                    // with CODVACACIONESMOTIVO 3 gives " AND NUMVINCULACION = 15 AND
                    // CODVACACIONESMOTIVO = 3", and zero values add nothing.
                    string condicion = string.Empty;

                    if (Modelo.NUMVINCULACION > 0)
                        condicion += " AND NUMVINCULACION = " + Modelo.NUMVINCULACION;
                    if (Modelo.CODVACACIONESMOTIVO > 0)
                        condicion += " AND CODVACACIONESMOTIVO = " + Modelo.CODVACACIONESMOTIVO;

                    base.Exportar("VACACIONESINTERRUMPIDAS_VUCL", "CL", condicion, string.Empty);

                    if (CodEmpleado > 0) ViewBag.CODEMPLEADO = CodEmpleado;
                }

                if (CodEmpleado > 0) ViewBag.CODEMPLEADO = CodEmpleado;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(Modelo);
        }

        #endregion Filtro

        #region Metodos Privados

        /// <summary>
        /// Sets ViewBag.Obligatorio and builds the motive and administrative act select lists. A
        /// new process object is opened on each call.
        /// </summary>
        public void CargarListas(decimal CodAusenciaTipo, decimal CodAusenciaSubtipo)
        {
            using (var ClassPrc = new VacacionesInterrumpidasPrc(Motor))
            {
                ViewBag.Obligatorio = ClassPrc.EsObligatorio();

                List<VacacionesMotivo_MCL> ListaMotivo = ClassPrc.ListaMotivo(CodAusenciaTipo, CodAusenciaSubtipo);
                List<ActoAdministrativo_MTH> ListaActo = ClassPrc.ListaActo();

                // The subtipo doubles as the preselected CODVACACIONESMOTIVO. A value of 0 or less
                // preselects 0.
                ViewBag.ListaMotivo = new SelectList(ListaMotivo, "CODVACACIONESMOTIVO", "MOTIVO", CodAusenciaSubtipo > 0 ? CodAusenciaSubtipo : 0);
                // The act list always starts with value 0 selected.
                ViewBag.ListaActo = new SelectList(ListaActo, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO", 0);
            }
        }

        /// <summary>
        /// Returns the calendar days between two dates as JSON. Callers must check for either a
        /// Datos property on success or an Error property on failure.
        /// </summary>
        [HttpPost]
        public JsonResult Dias(DateTime FechaIni, DateTime FechaFin)
        {
            string strError = string.Empty;
            try
            {
                decimal Dias = 0;

                using (var ClassProceso = new VacacionesInterrumpidasPrc(Motor))
                {
                    Dias = ClassProceso.TotalDiasCalendario(FechaIni, FechaFin);
                }

                return Json(new { Datos = Dias });
            }
            catch (Exception ex)
            {
                // The error text comes from EventoCatch, tagged with the Crear action path.
                strError = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(
                                Motor, ex, "CL", "VacacionesInterrumpidas/Crear");
                return Json(new { Error = strError });
            }
        }

        /// <summary>
        /// Deletes one periodic novelty and redirects by rewriting the current URL instead of using
        /// routing.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EliminarNovPeriodica(decimal NumVinculacion, decimal DetOrigen, decimal Secuencia)
        {
            try
            {
                using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                {
                    // The model type picks which Eliminar is used, and the boolean it returns
                    // chooses the redirect.
                    if (Prc.Eliminar(new NovPeriodica_MCL { NUMVINCULACION = NumVinculacion, DETORIGEN = DetOrigen, SECUENCIANOVPERIODICA = Secuencia }))
                    {
                        Mensajes.AgregarExitoso("D");
                        MostrarMensajes(Mensajes);
                        // The action name in the absolute URL is replaced with "Crear" and
                        // "&HGA=C" is removed. For example, ".../EliminarNovPeriodica?a=1&HGA=C"
                        // becomes ".../Crear?a=1". Replace acts on every occurrence of the action
                        // name in the URL.
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace("&HGA=C", ""));
                    }
                    else
                    {
                        Mensajes.Agregar("No fue posible eliminar la Novedad Periodica.", Tipo: HG.Comun.ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);
                        RedirectToAction("Crear", new { IDMM = base.Request.Params["IDMM"], IDAlert = "I" });
                        // On a false result the URL is rewritten to "Editar" instead, again with
                        // "&HGA=C" removed.
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                    }
                }
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesInterrumpidas/Eliminar"), Tipo: HG.Comun.ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                // In the exception path the action is swapped for "Editar", but "&HGA=C" is kept.
                return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
            }
        }

        /// <summary>
        /// Deletes one occasional novelty, keyed by vinculación, origin and sequence. It follows
        /// the same redirect rules as EliminarNovPeriodica.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EliminarNovOcasional(decimal NumVinculacion, decimal DetOrigen, decimal Secuencia)
        {
            try
            {
                using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                {
                    if (Prc.Eliminar(new NovOcasional_MCL { NUMVINCULACION = NumVinculacion, DETORIGEN = DetOrigen, SECUENCIANOVOCASIONAL = Secuencia }))
                    {
                        Mensajes.AgregarExitoso("D");
                        MostrarMensajes(Mensajes);
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace("&HGA=C", ""));
                    }
                    else
                    {
                        Mensajes.Agregar("No fue posible eliminar la Novedad Ocasional.", Tipo: HG.Comun.ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);
                        RedirectToAction("Crear", new { IDMM = base.Request.Params["IDMM"], IDAlert = "I" });
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                    }
                }
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesInterrumpidas/Eliminar"), Tipo: HG.Comun.ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
            }
        }

        /// <summary>
        /// Deletes one liquidation history row, keyed by vinculación, nómina, process, concept and
        /// date. It follows the same redirect rules as the other delete actions.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EliminarHistoricoLiquidacion(decimal NumVinculacion, string CodNomina, decimal CodProceso, string CodConcepto, DateTime Fecha)
        {
            try
            {
                using (VacacionesInterrumpidasPrc Prc = new VacacionesInterrumpidasPrc(Motor))
                {
                    // All five keys go to Eliminar together, so a row is removed only when every
                    // value matches.
                    if (Prc.Eliminar(new Liquidacion_MCL { NUMVINCULACION = NumVinculacion, CODNOMINA = CodNomina, CODPROCESO = CodProceso, CODCONCEPTO = CodConcepto, FECHA = Fecha }))
                    {
                        Mensajes.AgregarExitoso("D");
                        MostrarMensajes(Mensajes);
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace("&HGA=C", ""));
                    }
                    else
                    {
                        Mensajes.Agregar("No fue posible eliminar el Historico de liquidacion.", Tipo: HG.Comun.ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);
                        RedirectToAction("Crear", new { IDMM = base.Request.Params["IDMM"], IDAlert = "I" });
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                    }
                }
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesInterrumpidas/Eliminar"), Tipo: HG.Comun.ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
            }
        }
        #endregion

    }
}
