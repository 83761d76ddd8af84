/*
 * MVC controller in the Dotacion area that creates, edits, filters, exports and deletes dotación
 * budgets through DotacionPrc. Each action that touches data opens a DotacionPrc over Motor in a
 * using block and reports results or exceptions through Mensajes and MostrarMensajes. Editar loads
 * a budget with its element rows and computes executed totals. Its POST recomputes those totals
 * from the submitted rows, then saves the header and the checked rows. Create and edit share the
 * "Crear" view, told apart by ViewBag.Modo ("I" or "U").
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;

using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web.Areas.Dotacion.Controllers
{
    public class PresupuestoController : HGBaseController
    {
        #region Eventos

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs before every action and turns on all five toolbar buttons; the Filtro GET
            // action runs after this hook and narrows them again.
            ConfigurarBotones(true, true, true, true, true);
        }

        #endregion

        #region Crear

        public ActionResult Crear()
        {
            // "I" tells the shared Crear view it is inserting; the Editar actions set "U" instead.
            ViewBag.Modo = "I";
            return View();
        }

        [HttpPost]
        public ActionResult Crear(PresupuestoDotacion_MPP Modelo)
        {
            ViewBag.Modo = "I";
            try
            {
                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    prc.Insertar(Modelo);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                // On success the user goes back to a blank Crear form, with the IDMM query value
                // carried along. On an exception control falls through and the posted form is
                // shown again with the error.
                return RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
            }
            catch (Exception x) { MostrarMensajes(x); }
            return View();
        }

        #endregion

        #region Editar

        public ActionResult Editar(decimal id)
        {
            ViewBag.Modo = "U";
            // Clears the bound state so the view renders from the loaded model m rather than from
            // request values such as the route id.
            ModelState.Clear();
            PresupuestoDotacion_MPP m = null;
            try
            {
                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    // If this or any later step throws, m can stay null and the Crear view
                    // receives a null model after the error is shown.
                    m = prc.Seleccionar(new PresupuestoDotacion_MPP() { CODPRESUPUESTO = id });
                    List<DotacionPresupuesto_MVIPP> Lst = prc.Filtrar(new DotacionPresupuesto_MVIPP() { CODPRESUPUESTO = id });
                    List<PresupuestoElementoE> Elementos = new List<PresupuestoElementoE>();
                    decimal vValorPresupuesto = 0, vValorEjecutado = 0, vPorcentajeEjecutado = 0, vCantidad = 0, vCantidadEntregada = 0;

                    for (int i = 0; i < Lst.Count; i++)
                    {
                        PresupuestoElementoE _Modelo = new PresupuestoElementoE();
                        // A row counts as selected only when its CODPRESUPUESTO has a value equal
                        // to the loaded budget's code. Rows with no budget code are still listed,
                        // unselected, so they can be ticked in the view.
                        _Modelo.EsSeleccionado = (Lst[i].CODPRESUPUESTO.HasValue ? Lst[i].CODPRESUPUESTO.Value == m.CODPRESUPUESTO : false);
                        _Modelo.CODELEMENTODOTACION = Lst[i].CODELEMENTODOTACION;
                        _Modelo.ELEMENTODOTACION = Lst[i].ELEMENTODOTACION;
                        _Modelo.CODPRESUPUESTO = m.CODPRESUPUESTO;
                        _Modelo.VALORUNITARIO = Lst[i].VALORUNITARIO;
                        _Modelo.CANTIDAD = Lst[i].CANTIDAD;
                        _Modelo.VALORTOTAL = Lst[i].VALORTOTAL;
                        _Modelo.CANTIDADENTREGADA = Lst[i].CANTIDADENTREGADA;
                        _Modelo.VALORENTREGADO = Lst[i].VALORENTREGADO;
                        // Only selected rows feed the totals; unselected rows are only displayed.
                        if (_Modelo.EsSeleccionado)
                        {
                            vValorPresupuesto += _Modelo.VALORTOTAL.Value;
                            vValorEjecutado += _Modelo.VALORENTREGADO.HasValue ? _Modelo.VALORENTREGADO.Value : 0;
                            vCantidad += _Modelo.CANTIDAD.HasValue ? _Modelo.CANTIDAD.Value : 0;
                            vCantidadEntregada += _Modelo.CANTIDADENTREGADA.HasValue ? _Modelo.CANTIDADENTREGADA.Value : 0;

                        }
                        Elementos.Add(_Modelo);
                    }

                    // The GET percentage is by value. For example, 250 executed against a budget
                    // of 1000 gives 25. It stays 0 unless both the summed quantity and the budget
                    // total are positive, which also avoids dividing by zero.
                    if (vCantidad > 0 && vValorPresupuesto > 0)
                        vPorcentajeEjecutado = vValorEjecutado * 100 / vValorPresupuesto;

                    // Selected elements come first, then alphabetical by element name.
                    ViewBag.Elementos = Elementos.OrderByDescending(x => x.EsSeleccionado).ThenBy(x => x.ELEMENTODOTACION).ToList();
                    // The custom format groups thousands and keeps up to fifteen decimals, so
                    // 1234567.5 renders like "1,234,567.5" with the current culture's separators.
                    ViewBag.ValorTotalPresupuesto = vValorPresupuesto.ToString("##,#.###############"); ;
                    ViewBag.ValorTotalEjecutado = vValorEjecutado.ToString("##,#.###############"); ;
                    ViewBag.ValorPorcentajeEjecutado = vPorcentajeEjecutado.ToString("##,#.##");

                    // ViewBag.Valor flags that the executed value exceeds the budgeted value.
                    if (vValorEjecutado > vValorPresupuesto)
                        ViewBag.Valor = true;
                }
            }
            catch (Exception x) { MostrarMensajes(x); }

            // Editing reuses the Crear view, with Modo "U" deciding its behaviour.
            return View("Crear", m);
        }

        [HttpPost]
        public ActionResult Editar(PresupuestoDotacion_MPP Modelo, List<PresupuestoElementoE> Elementos)
        {
            ViewBag.Modo = "U";
            ModelState.Clear();
            try
            {
                // If no rows were posted, Elementos is null and the loop below throws. That
                // exception is caught and shown, and nothing is saved.
                ViewBag.Elementos = Elementos;

                decimal vValorPresupuesto = 0, vValorEjecutado = 0, vPorcentajeEjecutado = 0, vCantidad = 0, vCantidadEntregada = 0;
                for (int i = 0; i < Elementos.Count; i++)
                {
                    if (Elementos[i].EsSeleccionado)
                    {
                        vValorPresupuesto += (Elementos[i].VALORTOTAL.HasValue ? Elementos[i].VALORTOTAL.Value : 0);
                        vValorEjecutado += (Elementos[i].VALORENTREGADO.HasValue ? Elementos[i].VALORENTREGADO.Value : 0);
                        vCantidad += (Elementos[i].CANTIDAD.HasValue ? Elementos[i].CANTIDAD.Value : 0);
                        vCantidadEntregada += (Elementos[i].CANTIDADENTREGADA.HasValue ? Elementos[i].CANTIDADENTREGADA.Value : 0);
                    }
                }

                // Unlike the GET action, this percentage is by quantity. For example, 30 delivered
                // out of 120 gives 25.
                if (vCantidad > 0)
                    vPorcentajeEjecutado = vCantidadEntregada * 100 / vCantidad;

                ViewBag.ValorTotalPresupuesto = vValorPresupuesto.ToString("##,#.###############"); ;
                ViewBag.ValorTotalEjecutado = vValorEjecutado.ToString("##,#.###############"); ;
                ViewBag.ValorPorcentajeEjecutado = vPorcentajeEjecutado.ToString("##,#.##");

                if (vValorEjecutado > vValorPresupuesto)
                    ViewBag.Valor = true;

                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    // The header is updated first, then the checked rows are sent as
                    // PresupuestoElemento_MPP items stamped with the header's code.
                    prc.Actualizar(Modelo);
                    // VALORUNITARIO, CANTIDAD and VALORTOTAL are read with .Value. A checked row
                    // missing any of them throws, and the catch below shows the error.
                    prc.Actualizar(Elementos.Where(x => x.EsSeleccionado).Select(x => new PresupuestoElemento_MPP()
                    {
                        CODPRESUPUESTO = Modelo.CODPRESUPUESTO,
                        CODELEMENTODOTACION = x.CODELEMENTODOTACION,
                        VALORUNITARIO = x.VALORUNITARIO.Value,
                        CANTIDAD = x.CANTIDAD.Value,
                        VALORTOTAL = x.VALORTOTAL.Value
                    }).ToList());
                }
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);
            }
            catch (Exception x) { MostrarMensajes(x); }

            // Success or failure, the user lands on a blank Crear form; any messages travel
            // through MostrarMensajes.
            return RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
        }

        #endregion

        #region Filtro

        [HttpGet]
        public ActionResult Filtro()
        {
            // Narrows the toolbar for the search screen, overriding the all-enabled setting from
            // OnActionExecuting.
            ConfigurarBotones(true, true, false, false, true);
            return View();
        }

        [HttpPost]
        public ActionResult Filtro(PresupuestoDotacion_MPP Modelo, Boolean HG_Exportar = false)
        {
            List<PresupuestoDotacionE> Lista = null;

            try
            {
                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    PresupuestoDotacionE me = new PresupuestoDotacionE();
                    me.PRESUPUESTO = Modelo.PRESUPUESTO;
                    me.FECHAINI = Modelo.FECHAINI;
                    me.FECHAFIN = Modelo.FECHAFIN;
                    // The on-screen results use only the three filter fields copied into the
                    // PresupuestoDotacionE object.
                    Lista = prc.Filtrar(me);

                    if (HG_Exportar)
                    {
                        // Export builds its own SQL condition against the DOTACIONPRESUPUESTO_VUPP
                        // view. The text filter is uppercased on both sides for a case-insensitive
                        // contains match, and single quotes are doubled.
                        String vCondicion = String.Empty;

                        if (!String.IsNullOrWhiteSpace(Modelo.PRESUPUESTO))
                            vCondicion += " AND " + Motor.Sql.Upper("PRESUPUESTO") + " LIKE '%" + Modelo.PRESUPUESTO.ToUpper().Replace("'", "''") + "%' ";

                        // DateTime.MinValue means the date was not entered, so that bound is
                        // skipped.
                        if (Modelo.FECHAINI > DateTime.MinValue)
                            vCondicion += " AND FECHAINI >= " + Motor.Sql.Fecha(Modelo.FECHAINI) + " ";

                        if (Modelo.FECHAFIN > DateTime.MinValue)
                            vCondicion += " AND FECHAFIN <= " + Motor.Sql.Fecha(Modelo.FECHAFIN) + " ";

                        Exportar("DOTACIONPRESUPUESTO_VUPP", "PP", vCondicion, "Dotación");
                    }
                }

                ViewBag.Filtro = Lista;

                // Convert.ToString returns an empty string only when Lista is null; a filled list
                // yields its type name. EsBusqueda is therefore set only when the filter threw
                // before Lista was assigned.
                if (String.IsNullOrWhiteSpace(Convert.ToString(Lista)))
                    ViewBag.EsBusqueda = true;
            }
            catch (Exception x) { MostrarMensajes(x); }

            return View(Modelo);
        }

        #endregion

        #region Eliminar

        [HttpPost]
        public ActionResult Eliminar(Decimal id)
        {
            // A case-insensitive HGA=C query value marks a browser request, which gets redirects
            // and flash messages; otherwise the caller gets JSON.
            Boolean EsNavegador = String.Compare(Request.QueryString["HGA"], "C", true) == 0;
            try
            {
                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    if (prc.Eliminar(new PresupuestoDotacion_MPP() { CODPRESUPUESTO = id }))
                    {
                        if (EsNavegador)
                        {
                            Mensajes.AgregarExitoso("D");
                            MostrarMensajes(Mensajes);
                            // The target is built by editing the current URL: the action name is
                            // replaced with "Crear" and "&HGA=C" is dropped. For example,
                            // ".../Eliminar/5?IDMM=3&HGA=C" becomes ".../Crear/5?IDMM=3".
                            return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace("&HGA=C", ""));
                        }
                        else
                        {
                            RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                            // Estado "1" tells a JSON caller the delete succeeded; "0" with
                            // Mensaje reports failure.
                            return Json(new { Estado = "1" });
                        }
                    }
                    else
                    {
                        if (EsNavegador)
                        {
                            Mensajes.Agregar("No fue posible eliminar el Presupuesto de Dotación.");
                            MostrarMensajes(Mensajes);
                            RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                            // When the delete returns false, a browser user is sent back to the
                            // Editar URL for the same budget with the failure message.
                            return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                        }
                        else
                        {
                            RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                            return Json(new { Estado = "0", Mensaje = "No fue posible eliminar el Presupuesto." });
                        }
                    }
                }
            }
            catch (Exception x)
            {
                if (EsNavegador)
                {
                    // UtilHGPrc.EventoCatch receives Motor, the exception, the "PP" module and
                    // this action's location, and returns the text that is shown. Unlike the
                    // success path, this redirect keeps "&HGA=C" in the URL.
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, x, "PP", "PresupuestoDotacion/Eliminar"));
                    MostrarMensajes(Mensajes);
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                else return Json(new { Estado = "0", Mensaje = UtilHGPrc.EventoCatch(Motor, x, "PP", "PresupuestoDotacion/Eliminar") });
            }
        }

        #endregion

    }
}
