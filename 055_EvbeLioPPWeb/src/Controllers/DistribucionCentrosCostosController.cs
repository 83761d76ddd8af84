/*
 * MVC controller that lists, creates, edits and deletes secondary cost-center percentage rows for
 * one employment link number (NUMVINCULACION), each row keyed by link number, cost center,
 * percentage and start date with an optional end date. Every write action first reads the link's
 * current rows through DistribucionCentrosCostoPrc.Filtrar, then passes them to
 * ValidacionesDistribucionCentrosCosto, which returns an empty string when the change is allowed
 * or the text to show otherwise. Only after an empty result does the action open a new
 * DistribucionCentrosCostoPrc to update, insert or delete. Results reach the user through
 * this.Mensajes plus MostrarMensajes, followed by a redirect to Filtro that carries the IDMM
 * request value, or a re-render of the shared Crear view.
 */
using EVROLIN.HG.Comun;
using RG = EVROLIN.HG.Proceso.UtilHGPrc;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web.Controllers
{
    public class DistribucionCentrosCostosController : HGBaseController
    {
        /// <summary>
        /// Runs before every action, so each request starts with this five-flag button layout;
        /// several actions call ConfigurarBotones again afterwards.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            this.ConfigurarBotones(true, true, false, true, true);
        }

        /// <summary>
        /// Renders the empty search page; the try block contains no statements, so the view is
        /// returned with no model.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
            }
            catch (Exception exception)
            {
                this.MostrarMensajes(exception);
            }

            return View();
        }

        /// <summary>
        /// Searches the rows matching Modelo, puts them in ViewBag.Filtro for the table and, when
        /// HG_Exportar is set, also starts an export of the same table.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(CentroCostoSecundario_MPP Modelo, bool HG_Exportar = false, decimal CodEmpleado = 0)
        {
            List<CentroCostoSecundario_E> listCentroCostoSecundario_E = null;

            try
            {
                //Recoge los datos para listar en la tabla
                using (DistribucionCentrosCostoPrc DistribucionCentrosCostoPrc = new DistribucionCentrosCostoPrc(this.Motor))
                {
                    listCentroCostoSecundario_E = DistribucionCentrosCostoPrc.Filtrar(Modelo);
                }

                ViewBag.Filtro = listCentroCostoSecundario_E;

                if (HG_Exportar)
                {
                    // The export filter is a SQL fragment that starts with " AND ", so it can be
                    // appended to an existing condition; with NUMVINCULACION 15 it becomes " AND
                    // NUMVINCULACION = 15", and with 0 or less it stays empty and nothing is
                    // filtered.
                    string sFiltro = string.Empty;
                    if (Modelo.NUMVINCULACION > 0) sFiltro = sFiltro + " AND NUMVINCULACION = " + Modelo.NUMVINCULACION;
                    this.Exportar("CENTROCOSTOSECUNDARIO_TPP", "PP", sFiltro, "");

                    if (CodEmpleado > 0)
                    {
                        ViewBag.CODEMPLEADO = CodEmpleado;
                    }
                }

                // The employee code is kept for the view only when positive; it is set whether or
                // not an export ran, so the assignment inside the export branch stores the same
                // value.
                if (CodEmpleado > 0)
                {
                    ViewBag.CODEMPLEADO = CodEmpleado;
                }
            }
            catch (Exception exception)
            {
                this.MostrarMensajes(exception);
            }

            return View(Modelo);
        }

        /// <summary>
        /// Opens the shared Crear form; the model's Modo is always "I" here, and Modo "U"
        /// (case-insensitive) only reaches the view through ViewBag.Modo.
        /// </summary>
        public ActionResult Crear(string Modo = "")
        {
            var oModelo = new CentroCostoSecundario_MPP();
            if (!string.IsNullOrWhiteSpace(Modo) && string.Compare(Modo, "U", true) == 0)
            {
                ViewBag.Modo = Modo;
                this.ConfigurarBotones(true, true, false, true, true);
            }

            oModelo.Modo = "I";
            return View(oModelo);
        }

        /// <summary>
        /// Inserts a new row after validating it against the link's existing rows read just before,
        /// so the checks see the stored state as of this request.
        /// </summary>
        [HttpPost]
        public ActionResult Crear(CentroCostoSecundario_MPP Modelo, string Modo = "")
        {
            string sMensajeValidacion = string.Empty;
            try
            {
                //Inicializa Botones
                this.ConfigurarBotones(true, true, false, true, true);

                //Consulta los registros asignados al número de vinculación

                List<CentroCostoSecundario_E> listCentroCostoSecundario_E = null;
                using (DistribucionCentrosCostoPrc DistribucionCentrosCostoPrc = new DistribucionCentrosCostoPrc(this.Motor))
                {
                    listCentroCostoSecundario_E = DistribucionCentrosCostoPrc.Filtrar(Modelo);
                }

                // Validation runs in "I" mode, in which rows of the same cost center that are in
                // force on the new start date count against the new percentage.
                sMensajeValidacion = ValidacionesDistribucionCentrosCosto(Modelo, listCentroCostoSecundario_E, "I");

                Modelo.Modo = "I";

                if (sMensajeValidacion == "")
                {
                    using (DistribucionCentrosCostoPrc DistribucionCentrosCostoPrc = new DistribucionCentrosCostoPrc(this.Motor))
                    {
                        // Any open-ended row of the same cost center that started before the new
                        // one is closed on the day before the new start, so a new start on the
                        // first of a month ends the old row on the last day of the previous month.
                        // The update copies the stored row's key fields and changes only the end
                        // date, and it runs before the insert using the same processing instance.
                        foreach (var item in listCentroCostoSecundario_E)
                        {
                            if (item.CODCENTROCOSTO.Equals(Modelo.CODCENTROCOSTO) && Modelo.FECHAINI > item.FECHAINI && !item.FECHAFIN.HasValue)
                            {
                                var oModeloActFechaFin = new CentroCostoSecundario_MPP()
                                {
                                    NUMVINCULACION = item.NUMVINCULACION,
                                    CODCENTROCOSTO = item.CODCENTROCOSTO,
                                    PORCENTAJE = item.PORCENTAJE,
                                    FECHAINI = item.FECHAINI,
                                    FECHAFIN = Modelo.FECHAINI.AddDays(-1)
                                };
                                DistribucionCentrosCostoPrc.Actualizar(oModeloActFechaFin);
                            }
                        }

                        DistribucionCentrosCostoPrc.Insertar(Modelo);
                    }
                    this.Mensajes.AgregarExitoso("I");
                    this.MostrarMensajes(this.Mensajes);
                    // Passing IDMM through keeps the menu context when the browser returns to the
                    // search page.
                    return RedirectToAction("Filtro", new { IDMM = Request.Params["IDMM"] });
                }
                else
                {
                    this.Mensajes.Agregar(sMensajeValidacion, Tipo: ExcepcionTipo.Invalido);
                    this.MostrarMensajes(this.Mensajes);
                }
            }
            catch (ApplicationException exception)
            {
                this.Mensajes.Agregar(exception.Message, Tipo: ExcepcionTipo.Invalido);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exception)
            {
                this.MostrarMensajes(exception);
            }


            return View("Crear", Modelo);
        }

        /// <summary>
        /// Loads one stored row by its four key values for editing in the Crear view.
        /// Numvinculacion is parsed with decimal.Parse outside any try block, so non-numeric text
        /// ends the request with a FormatException.
        /// </summary>
        public ActionResult Editar(string Numvinculacion, string CodCentroCosto, decimal Porcentaje, DateTime FechaIni, string Modo)
        {
            //Inicializa Botones
            this.ConfigurarBotones(true, true, true, true, true);

            var oCentroCostoSecundario_MPP = new CentroCostoSecundario_MPP();
            using (DistribucionCentrosCostoPrc DistribucionCentrosCostoPrc = new DistribucionCentrosCostoPrc(this.Motor))
            {
                oCentroCostoSecundario_MPP = DistribucionCentrosCostoPrc.Seleccionar(new CentroCostoSecundario_MPP()
                {
                    NUMVINCULACION = decimal.Parse(Numvinculacion),
                    CODCENTROCOSTO = CodCentroCosto,
                    PORCENTAJE = Porcentaje,
                    FECHAINI = FechaIni
                });
            }

            // The buttons are configured twice in this action; this second call, with the second
            // flag false, is the last one made before the view renders.
            this.ConfigurarBotones(true, false, true, true, true);

            // Modo "U" makes the edit POST narrow the stored rows to the exact row being edited.
            oCentroCostoSecundario_MPP.Modo = "U";
            return View("Crear", oCentroCostoSecundario_MPP);
        }

        /// <summary>
        /// Saves an edit; only the end date of stored rows is written, and the cost center,
        /// percentage and start date are used just to find the row.
        /// </summary>
        [HttpPost]
        public ActionResult Editar(CentroCostoSecundario_MPP Modelo, decimal DetOrigen = 0)
        {
            try
            {

                List<CentroCostoSecundario_E> listCentroCostoSecundario_E = null;
                using (DistribucionCentrosCostoPrc DistribucionCentrosCostoPrc = new DistribucionCentrosCostoPrc(this.Motor))
                {
                    listCentroCostoSecundario_E = DistribucionCentrosCostoPrc.Filtrar(Modelo);
                }

                // In "U" mode the validation ignores same-center rows already in force, so the row
                // being edited is not counted against its own percentage.
                string sMensajeValidacion = ValidacionesDistribucionCentrosCosto(Modelo, listCentroCostoSecundario_E, "U");

                // Narrowing to rows with the same cost center, percentage and start date finds the
                // stored row under edit; when none matches, the posted key was changed, and the
                // edit is refused unless validation already produced a message.
                if (Modelo.Modo == "U")
                {
                    listCentroCostoSecundario_E = listCentroCostoSecundario_E.Where(x => x.CODCENTROCOSTO == Modelo.CODCENTROCOSTO &&
                                                                          x.PORCENTAJE == Modelo.PORCENTAJE &&
                                                                         x.FECHAINI == Modelo.FECHAINI).ToList();
                    if (sMensajeValidacion == "" && listCentroCostoSecundario_E.Count == 0)
                    {
                        sMensajeValidacion = "Centro de costo o porcentaje no se puede modificar";
                    }
                }

                if (sMensajeValidacion == "")
                {
                    using (DistribucionCentrosCostoPrc DistribucionCentrosCostoPrc = new DistribucionCentrosCostoPrc(this.Motor))
                    {
                        bool borrarRegistro = false;
                        foreach (var item in listCentroCostoSecundario_E)
                        {
                            // After narrowing in "U" mode every row has the model's cost center,
                            // so this branch can only match when Modo is something else; it then
                            // stops at the first row with the same link and start date under
                            // another cost center and re-renders the form.
                            if (Modelo.CODCENTROCOSTO != item.CODCENTROCOSTO && Modelo.FECHAINI == item.FECHAINI && Modelo.NUMVINCULACION == item.NUMVINCULACION)
                            {
                                this.Mensajes.Agregar("Centro de costo no se puede modificar", Tipo: ExcepcionTipo.Invalido);
                                this.MostrarMensajes(this.Mensajes);
                                borrarRegistro = true;
                                break;
                            }
                            else if (item.CODCENTROCOSTO.Equals(Modelo.CODCENTROCOSTO) && item.FECHAFIN != Modelo.FECHAFIN)
                            {
                                var oModeloCentroCostSecundario = new CentroCostoSecundario_MPP()
                                {
                                    NUMVINCULACION = item.NUMVINCULACION,
                                    CODCENTROCOSTO = item.CODCENTROCOSTO,
                                    PORCENTAJE = item.PORCENTAJE,
                                    FECHAINI = item.FECHAINI,
                                    FECHAFIN = Modelo.FECHAFIN
                                };

                                DistribucionCentrosCostoPrc.Actualizar(oModeloCentroCostSecundario);
                            }
                        }

                        if (borrarRegistro)
                        {
                            return View("Crear", Modelo);
                        }
                        else
                        {
                            this.Mensajes.AgregarExitoso("U");
                            this.MostrarMensajes(this.Mensajes);
                            // Even after a successful edit, a second message of type Invalido
                            // tells the user the distribution process has to be applied again.
                            string MsjRegenerarLiq = "Registro editado es necesario volver a aplicar el proceso de distribución - ";
                            this.Mensajes.Agregar(MsjRegenerarLiq, Tipo: ExcepcionTipo.Invalido);
                            this.MostrarMensajes(this.Mensajes);

                            return RedirectToAction("Filtro", new { IDMM = Request.Params["IDMM"] });
                        }

                    }
                }
                else
                {
                    this.Mensajes.Agregar(sMensajeValidacion, Tipo: ExcepcionTipo.Invalido);
                    this.MostrarMensajes(this.Mensajes);
                    return View("Crear", Modelo);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Invalido);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exception)
            {
                this.MostrarMensajes(exception);
            }

            // Reached only after an exception, because every other path returns earlier; the user
            // lands back on the search page with the collected messages.
            return RedirectToAction("Filtro", new { IDMM = Request.Params["IDMM"] });
        }

        /// <summary>
        /// Deletes one row; the response shape depends on the HGA query value. With HGA equal to
        /// "C" (case-insensitive) it redirects to a rewritten URL, otherwise it answers JSON with
        /// ID "1" for success or "0" plus Mensaje.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Eliminar(CentroCostoSecundario_MPP Modelo)
        {
            bool HGAjax = string.Compare(Request.QueryString["HGA"], "C", true) == 0;

            try
            {
                List<CentroCostoSecundario_E> listCentroCostoSecundario_E = null;

                // In "D" mode the validation does not read the row list, so passing null here is
                // accepted; it only checks whether liquidation history references the row.
                string sMensajeValidacion = ValidacionesDistribucionCentrosCosto(Modelo, listCentroCostoSecundario_E, "D");

                if (sMensajeValidacion == "")
                {
                    using (DistribucionCentrosCostoPrc DistribucionCentrosCostoPrc = new DistribucionCentrosCostoPrc(this.Motor))
                    {
                        if (DistribucionCentrosCostoPrc.Eliminar(Modelo))
                        {
                            if (HGAjax)
                            {
                                this.Mensajes.AgregarExitoso("D");
                                this.MostrarMensajes(this.Mensajes);
                                // The current URL is rewritten by plain text replacement of the
                                // action name, so
                                // ".../DistribucionCentrosCostos/Eliminar?IDMM=5&HGA=C" becomes
                                // ".../DistribucionCentrosCostos/Crear?IDMM=5". Replace is
                                // case-sensitive and changes every occurrence of the action name
                                // in the URL.
                                return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace("&HGA=C", ""));
                            }
                            else
                            {
                                RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                                return Json(new { ID = "1" });
                            }
                        }
                        else
                        {
                            if (HGAjax)
                            {
                                this.Mensajes.Agregar("No fue posible eliminar la distribución del centro de costo.", Tipo: ExcepcionTipo.Error);
                                this.MostrarMensajes(this.Mensajes);
                                // On a failed delete the browser is sent to Editar instead of
                                // Crear, with "&HGA=C" removed the same way.
                                return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                            }
                            else
                            {
                                RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                                return Json(new { ID = "0", Mensaje = "No fue posible eliminar la distribución del centro de costo." });
                            }
                        }
                    }
                }
                else
                {
                    if (HGAjax)
                    {
                        this.Mensajes.Agregar(sMensajeValidacion, Tipo: ExcepcionTipo.Error);
                        this.MostrarMensajes(this.Mensajes);
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                    }
                    else
                    {
                        RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "U" });
                        return Json(new { ID = "0", Mensaje = sMensajeValidacion });
                    }
                }
            }
            catch (Exception exception)
            {
                if (HGAjax)
                {
                    // RG.EventoCatch receives the engine, the exception, the module code "PP" and
                    // the action path, and its returned text becomes the error message shown to
                    // the user.
                    this.Mensajes.Agregar(RG.EventoCatch(this.Motor, exception, "PP", "DistribucionCentrosCostos/Eliminar"), Tipo: ExcepcionTipo.Error);
                    this.MostrarMensajes(this.Mensajes);
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                else
                {
                    this.Mensajes.Agregar(RG.EventoCatch(this.Motor, exception, "PP", "DistribucionCentrosCostos/Eliminar"), Tipo: ExcepcionTipo.Error);
                    this.MostrarMensajes(this.Mensajes);
                    return Json(new { ID = "0", Mensaje = RG.EventoCatch(this.Motor, exception, "PP", "DistribucionCentrosCostos/Eliminar") });
                }
            }
        }

        /// <summary>
        /// Plain entry page with no model.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Valida los datos de la distribución del centro de costo
        /// </summary>
        public string ValidacionesDistribucionCentrosCosto(CentroCostoSecundario_MPP modelo, List<CentroCostoSecundario_E> listCentroCostoSecundario, string sModo)
        {
            if (sModo.Equals("D"))
            {
                using (DistribucionCentrosCostoBD DistribucionCentrosCostoBD = new DistribucionCentrosCostoBD(this.Motor))
                {
                    // The link number is passed as text together with the cost center and
                    // percentage; a true result means liquidation history uses this distribution,
                    // so deletion is blocked.
                    bool lLiquidaciones = DistribucionCentrosCostoBD.ValidacionHistoricos(modelo.NUMVINCULACION.ToString(), modelo.CODCENTROCOSTO, modelo.PORCENTAJE);
                    if (lLiquidaciones)
                    {
                        return "No se puede eliminar el registro porque se encuentra relacionado con historicos en liquidación";
                    }
                }
            }
            else
            {
                if (modelo.PORCENTAJE < 100 && modelo.PORCENTAJE > 0)
                {
                    using (DistribucionCentrosCostoPrc DistribucionCentrosCostoPrc = new DistribucionCentrosCostoPrc(this.Motor))
                    {
                        // A secondary row may not repeat the cost center that is already the
                        // link's primary one.
                        var sCentroCostoPrimario = DistribucionCentrosCostoPrc.ObtenerCentroCostoPrimario(modelo.NUMVINCULACION);

                        if (sCentroCostoPrimario.Equals(modelo.CODCENTROCOSTO))
                        {
                            return "El centro de costo asignado al empleado, ya se encuentra registrado en el Detalle de vinculación actual";
                        }
                        else if (modelo.FECHAFIN < modelo.FECHAINI)
                        {
                            return "La fecha final no puede ser menor que la fecha de inicio.";
                        }
                        else
                        {
                            // A row is in force on the new start date when it started on or before
                            // that date and either has no end date or ends on or after it. The
                            // first query keeps same-center rows and the second sums the
                            // percentages of all other centers.
                            var listCentrosCostoFechaActual = listCentroCostoSecundario.Where(x => x.CODCENTROCOSTO == modelo.CODCENTROCOSTO
                                                                                                  && x.FECHAINI <= modelo.FECHAINI
                                                                                                  && (x.FECHAFIN >= modelo.FECHAINI || x.FECHAFIN == null));
                            var dSumaOtrosCentrosCostoFechaActual = listCentroCostoSecundario.Where(x => x.CODCENTROCOSTO != modelo.CODCENTROCOSTO
                                                                                                  && x.FECHAINI <= modelo.FECHAINI
                                                                                                  && (x.FECHAFIN >= modelo.FECHAINI || x.FECHAFIN == null)).Sum(x => x.PORCENTAJE);
                            var dCentroCostoFechaActual = listCentrosCostoFechaActual.Sum(x => x.PORCENTAJE);

                            if (sModo.Equals("U"))
                            {
                                // In "U" mode same-center rows are not counted, so the edited
                                // row's own stored percentage is neither reported as a conflict
                                // nor added to the total.
                                dCentroCostoFechaActual = 0;
                            }
                            // Checks run in order, and the first message that applies is returned.
                            // With other centers at 40 and 30 and a new 30, the total is 0 + 70 +
                            // 30 = 100 > 99, so the row is rejected; with others at 69 the total
                            // is exactly 99 and is accepted.
                            if (dCentroCostoFechaActual > 0 && dCentroCostoFechaActual != modelo.PORCENTAJE)
                            {
                                return "El Centro de Costo Secundario ya existe con otro porcentaje. Modifique la Fecha Final del registro anterior para que termine un día antes de la nueva Fecha de Inicio Antual.";
                            }
                            else if ((dCentroCostoFechaActual + dSumaOtrosCentrosCostoFechaActual + modelo.PORCENTAJE) > 99)
                            {
                                return "Se está superando el 99% de la suma del centros de costos";
                            }
                            else if (dCentroCostoFechaActual == modelo.PORCENTAJE)
                            {
                                return "La fecha del Centro de Costo Secundario ya tiene una vigencia anterior.";
                            }
                            else
                            {
                                return "";
                            }
                        }
                    }
                }
                else
                {
                    return "El porcentaje ingresado no esta en el rango definido (1% - 99%)";
                }
            }
            return "";
        }
    }
}
