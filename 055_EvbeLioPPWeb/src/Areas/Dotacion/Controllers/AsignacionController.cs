/*
 * Drives the screens for assigning protective equipment deliveries to employees: a filter page, an
 * edit page for one employee, and two JSON endpoints that remove an employee or a single element
 * from a delivery. Each action opens its own DotacionPrc on the controller's Motor and disposes of
 * it when the using block ends, so nothing is kept between requests except what the form posts
 * back. The filter post sends the delivery code back through ViewBag.CodDotacionEntregaAnterior
 * and compares it on the next post to decide whether to reload the element checklist. The view
 * actions catch their errors and show them through MostrarMensajes, while the JSON actions report
 * failure in the operacion field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;

namespace EvbeLio.PP.Web.Areas.Dotacion.Controllers
{
    /// <summary>
    /// Controlador para la Asignacion de EPP
    /// </summary>
    public class AsignacionController : HGBaseController
    {
        /// <summary>
        /// Sobrecarga de la funcion para ejecutar código para cada acción en particular
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base hook runs first, then NoImplementaNavegacion, before every action of this
            // controller.
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }// OnActionExecuting

        /// <summary>
        /// Vista que se muestra la primera vez que entra al módulo
        /// </summary>
        /// <returns>Vista resultado</returns>
        public ActionResult Filtro(decimal CodEmpleado = 0)
        {
            // "F" marks filter mode; the view posts it back as Modo, and the post action branches
            // on that value.
            ViewBag.Modo = "F";
            CargarListas();
            // Clearing ModelState and the three TempData entries makes each fresh entry to the
            // module start with an empty form, with no descriptions left over from an earlier
            // visit.
            ModelState.Clear();
            TempData.Remove("DescripcionEmpleado");
            TempData.Remove("DescripcionCentroCosto");
            TempData.Remove("DescripcionDependencia");            
            return View();
        }// Filtro

        /// <summary>
        /// Vista que se muestra al recibir el post del formulario del filtro
        /// </summary>
        /// <param name="modelo">Modelo con los datos del filtro</param>
        /// <param name="Modo">Modo en el que se muestra el formulario del filtro</param>
        /// <returns>Vista resultado</returns>
        [HttpPost]
        public ActionResult Filtro(DotacionEntregaDetE Modelo, string CodDotacionEntregaAnterior, string Modo = "F", bool Seleccionar=true)
        {
            ViewBag.Modo = "F";
            // Stores the code just posted so the next post can send it back as
            // CodDotacionEntregaAnterior and detect a change of period.
            ViewBag.CodDotacionEntregaAnterior = Modelo.CODDOTACIONENTREGA;
            try
            {
                ModelState.Clear();
                CargarListas();
                
                using (var oDotacionPrc = new DotacionPrc(Motor))
                {
                    // The element checklist is dropped when no delivery is chosen or when the code
                    // differs, case-insensitively, from the previous post; for example "D01"
                    // followed by "d01" keeps the list, while "D01" followed by "D02" drops it.
                    if ((String.IsNullOrWhiteSpace(Modelo.CODDOTACIONENTREGA)) || (String.Compare(Modelo.CODDOTACIONENTREGA, CodDotacionEntregaAnterior, true) != 0))
                        Modelo.Elementos = null;
                    // The catalogue is reloaded only when the list is empty and a delivery code
                    // exists, so an unchanged period keeps the posted list.
                    if ((Modelo.Elementos == null || Modelo.Elementos.Count() == 0) && (!String.IsNullOrWhiteSpace(Modelo.CODDOTACIONENTREGA)))
                    {
                        // Each catalogue item becomes an unselected ElementoDotacionE that carries
                        // only its code and name.
                        var listaElementos = oDotacionPrc.Filtrar(new ElementoDotacion_MPP(), Modelo.CODDOTACIONENTREGA);
                        Modelo.Elementos = (from x in listaElementos
                                            select new ElementoDotacionE()
                                            {
                                                EsSeleccionado = false,
                                                CODELEMENTODOTACION = x.CODELEMENTODOTACION,
                                                ELEMENTODOTACION = x.ELEMENTODOTACION
                                            }).ToList();
                    }
                    //Desmarca la selección de los elementos
                    if (Modo.Equals("F"))
                    {
                        if ((Modelo != null) && (Modelo.Elementos != null))
                            for (int i = 0; i < Modelo.Elementos.Count; i++)
                                Modelo.Elementos[i].EsSeleccionado = false;

                        
                        Modelo.EmpleadosAsignados = oDotacionPrc.Filtrar(Modelo.CODDOTACIONENTREGA,
                                                                        Modelo.CODDEPENDENCIA, 
                                                                        Modelo.CODCARGOEMPRESA,
                                                                        Modelo.CODEMPLEADORESPONSABLE,
                                                                        Modelo.ESTADO);
                        // A null or empty result adds at most one message. "S" is the
                        // "Seleccione..." placeholder from CargarListas, so it means no state was
                        // picked, and any other state gives the no-results message. When
                        // Seleccionar is false neither message is added, which keeps the internal
                        // call made after an update silent.
                        if((Modelo.EmpleadosAsignados  == null || Modelo.EmpleadosAsignados.Count() == 0 )){
                            if (String.Compare(Modelo.ESTADO, "S",true) == 0 & Seleccionar)
                                Mensajes.Agregar("¡Debe seleccionar un estado!",null, ExcepcionTipo.Error);
    
                            else if (Seleccionar)
                                Mensajes.Agregar("¡No se encontraron resultados!",null, ExcepcionTipo.Error);
                            MostrarMensajes(Mensajes);
                        }
                        if(!string.IsNullOrWhiteSpace(Modelo.CODDOTACIONENTREGA))
                        {
                            // Reads the delivery header to learn its state; "F", compared
                            // case-insensitively, sets ViewBag.EntregaFinalizada for the view.
                            var resultado = oDotacionPrc.Seleccionar(Modelo.CODDOTACIONENTREGA);
                            if (resultado != null)
                            {
                                if (string.Compare(resultado.ESTADO, "F", true) == 0)
                                    ViewBag.EntregaFinalizada =  true;
                            }
                            // The code was already checked as non-blank above, so only a null
                            // header makes this true; earlier messages are cleared so the period
                            // error is the only one queued.
                            if(string.IsNullOrWhiteSpace(Modelo.CODDOTACIONENTREGA ) || resultado == null)
                            {
                                Mensajes.Limpiar();
                                Mensajes.Agregar("¡Debe seleccionar un periodo!", null, ExcepcionTipo.Error);
                            }

                               
                        }
                           
                            
                    }//FIN SI LA ACCION ES FILTRAR
                    //SI LA ACCION ES ACTUALIZAR
                    else if (Modo.Equals("U"))
                    {
                        // Saves the posted model with a null second argument, while the edit post
                        // passes "U" instead.
                        oDotacionPrc.Actualizar(Modelo, null);
                        for (int i = 0; i < Modelo.Elementos.Count; i++)
                            Modelo.Elementos[i].EsSeleccionado = false;
                        // Element checks are cleared and the state is reset to the "S" placeholder
                        // before the filter runs again.
                        Mensajes.AgregarExitoso("I");
                        MostrarMensajes(Mensajes);
                        Modelo.ESTADO = "S";

                        // Only rows the user ticked are checked. CANTIDAD.Value throws if a ticked
                        // row has no quantity, and that exception reaches the catch below after
                        // the update has already been made.
                        foreach (var agregar in Modelo.EmpleadosAsignados)
                        {
                            if (agregar.EsSeleccionado)
                                oDotacionPrc.ValidaPresupuesto(agregar.CANTIDAD.Value, Modelo.CODDOTACIONENTREGA);

                        }// foreach
                        // Re-enters this action in filter mode with the current code passed as the
                        // previous one, so the element list is kept and then unticked. With
                        // Seleccionar false, no empty-result or state message is added, and the
                        // view from that call is returned directly.
                        return Filtro(Modelo, Modelo.CODDOTACIONENTREGA, "F", false);
                    }//FIN SI LA ACCION ES ACTUALIZAR
                }//FIN USING

            }// try
            catch (Exception ex)
            {
                // The failure is shown as a message and the posted model is rendered back.
                MostrarMensajes(ex);
            }// catch
            // Also reached when Modo is neither "F" nor "U"; the model is then rendered with only
            // the element reload above.
            return View(Modelo);
        }// Filtro

        /// <summary>
        /// Vista que editar los datos de edicion del formulario
        /// </summary>
        /// <param name="id">Id del empleado</param>
        /// <returns>Vista resultado</returns>
        public ActionResult Editar(string id, string CodDotacionEntrega, string Estado, int Pagina = 1)
        {
            var Modelo = new DotacionEntregaDetE();
            ViewBag.Modo = "U";
            // This is read before any field is assigned, so it holds a new model's initial value
            // rather than the requested code.
            ViewBag.CodDotacionEntregaAnterior = Modelo.CODDOTACIONENTREGA;
            ViewBag.PaginacionCantidadPaginas = 0;
            ViewBag.PaginacionPagina = Pagina;

            try
            {
                using (DotacionPrc oDotacionPrc = new DotacionPrc(Motor))
                {
                    // Both the employee id and the delivery code are needed to narrow the search;
                    // otherwise the lookup runs with a new model's initial values. decimal.Parse
                    // throws on a non-numeric id, and the outer catch turns that into a message.
                    if (!String.IsNullOrWhiteSpace(id) && !String.IsNullOrWhiteSpace(CodDotacionEntrega) )
                    {
                        Modelo.CODDOTACIONENTREGA = CodDotacionEntrega;
                        Modelo.CODEMPLEADORESPONSABLE = decimal.Parse(id);
                       
                    }
                    Modelo.EmpleadosAsignados = oDotacionPrc.Filtrar(Modelo.CODDOTACIONENTREGA,
                                                                        Modelo.CODDEPENDENCIA,
                                                                        Modelo.CODCARGOEMPRESA,
                                                                        Modelo.CODEMPLEADORESPONSABLE,
                                                                        Modelo.ESTADO);
                    ViewBag.PaginacionCantidadPaginas = 0;

                    // The first matching employee supplies the name, position and NUMVINCULACION
                    // for every row built below, and First throws when the search found nothing.
                    // The list is then cleared so it can be refilled with one row per assigned
                    // element.
                    var empl = Modelo.EmpleadosAsignados.First();
                    Modelo.EmpleadosAsignados.Clear();


                    // Fetches the element rows already assigned to this delivery and vinculación;
                    // their count goes to ViewBag.Elemento.
                    var listaElementosAsignados = oDotacionPrc.Filtrar(new DotacionEntregaDet_MPP()
                    {
                        CODDOTACIONENTREGA = Modelo.CODDOTACIONENTREGA,
                        NUMVINCULACION = empl.NUMVINCULACION
                    });
                    ViewBag.Elemento = listaElementosAsignados.Count();

                    var listaElementos = oDotacionPrc.Filtrar(new ElementoDotacion_MPP(), Modelo.CODDOTACIONENTREGA);
                    Modelo.Elementos = (from x in listaElementos
                                               select new ElementoDotacionE()
                                               {
                                                   EsSeleccionado = false,
                                                   CODELEMENTODOTACION = x.CODELEMENTODOTACION,
                                                   ELEMENTODOTACION = x.ELEMENTODOTACION
                                               }).ToList();
                    // Estado comes from the request and is set after the employee lookup, so it
                    // plays no part in that search.
                    Modelo.ESTADO = Estado;
                    // An element is ticked when any assigned row has its code; for example,
                    // catalogue codes 1, 2 and 3 with assigned rows for 2 and 3 tick the second
                    // and third.
                    for (int i = 0; i < Modelo.Elementos.Count; i++)
                    {
                        Modelo.Elementos[i].EsSeleccionado = listaElementosAsignados.Any(x => x.CODELEMENTODOTACION == Modelo.Elementos[i].CODELEMENTODOTACION);
                        
                    }// For

                    // Employee fields come from empl and delivery fields from the assigned row,
                    // and a null quantity becomes 0.
                    foreach (var item in listaElementosAsignados)
                        try
                        {
                            Modelo.EmpleadosAsignados.Add(new DotacionEntregaDetE()
                            {
                                    EsSeleccionado = true,
                                    CODDOTACIONENTREGA = item.CODDOTACIONENTREGA,
                                    CARGOEMPRESA = empl.CARGOEMPRESA,
                                    CODEMPLEADO = empl.CODEMPLEADO,
                                    EMPLEADO = empl.EMPLEADO,
                                    NUMVINCULACION = item.NUMVINCULACION,
                                    VINCULACIONDET = item.VINCULACIONDET,
                                    ESTADO = item.ESTADO,
                                    CODELEMENTODOTACION = item.CODELEMENTODOTACION,
                                    ELEMENTODOTACION = Modelo.Elementos.First(x => x.CODELEMENTODOTACION == item.CODELEMENTODOTACION).ELEMENTODOTACION,
                                    CANTIDAD = item.CANTIDAD ?? 0 ,
                                    TALLA = item.TALLA
                            });
                        }
                        catch (Exception)
                        {
                            // Any failure while building a row, such as First finding no catalogue
                            // element with the row's code, is rethrown with this message, which
                            // the outer catch then shows.
                            throw new ApplicationException("Elementos asociados al empleado no existen en el periodo. Verificar.");
                        }
                }
            }// try
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }// catch
            // The same view is returned on success or failure; after an error the model holds
            // whatever was filled before it.
            return View(Modelo);
        }// Editar

        /// <summary>
        /// Vista que actualiza la información de la asignación en la base de datos al recibir el post del formulario de edición
        /// </summary>
        /// <param name="modelo">Modelo con los datos del formulario de edición</param>
        /// <returns>Vista resultado</returns>
        [HttpPost]
        public ActionResult Editar(DotacionEntregaDetE Modelo)
        {
            ViewBag.Modo = "U";
            try
            {
                using (DotacionPrc oDotacionPrc = new DotacionPrc(Motor))
                {
                    if (Modelo.EmpleadosAsignados != null)
                    {
                        foreach (var _empleadosAsignados in Modelo.EmpleadosAsignados)
                        {
                            // Each posted row's NUMVINCULACION and CODDOTACIONENTREGA go to
                            // ValidaElemento, and only a result of exactly 1 allows the update.
                            decimal _elementoBase = _empleadosAsignados.NUMVINCULACION;
                            string _dotacionBase = _empleadosAsignados.CODDOTACIONENTREGA;

                            var Elementos = oDotacionPrc.ValidaElemento(_dotacionBase, _elementoBase);
                            if (Elementos == 1)
                            {
                                // The whole posted model is saved, not just this row, once for
                                // each row that passes, with one success message each time.
                                oDotacionPrc.Actualizar(Modelo, "U");
                                Mensajes.AgregarExitoso("U");
                            }
                            else
                                Mensajes.Agregar("No hay elementos a editar.", null, ExcepcionTipo.Error);
                        }
                    }
                    else
                        Mensajes.Agregar("No hay elementos a editar.", null, ExcepcionTipo.Error);
                    // Messages gathered for all rows are shown together after the loop.
                    MostrarMensajes(Mensajes);
                }// Using
            }// try
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }// catch
            // The anonymous object's property names become the route values CODDOTACIONENTREGA and
            // ESTADO, which MVC binds case-insensitively to the GET action's CodDotacionEntrega
            // and Estado parameters.
            return RedirectToAction("Editar", new { Modelo.CODDOTACIONENTREGA, Modelo.ESTADO });
        }// Editar
    
        /// <summary>
        /// Eliminación del empleado de la entrega
        /// </summary>
        /// <returns>Json con la respuesta</returns>
        [HttpPost]
        public JsonResult EliminarEmpleado(string CodDotacionEntrega, decimal NumVinculacion, string VinculacionDet, string Estado)
        {
            try
            {
                using (DotacionPrc oDotacion = new DotacionPrc(Motor))
                {
                    // A true result from Eliminar gives operacion "1"; false gives "0" with a
                    // message about related records.
                    if (oDotacion.Eliminar(CodDotacionEntrega, NumVinculacion, Estado))
                        return Json(new { operacion = "1" });
                    return Json(new { operacion = "0", mensaje = "No fue posible eliminar el empleado, existen registros relacionados." });
                }
            }// try
            catch (Exception ex)
            {
                // The exception is passed to UtilHGPrc.EventoCatch with the "PP" module and the
                // "Dotacion/Eliminar" source, and its return value becomes the message.
                return Json(new { operacion = "0", mensaje = UtilHGPrc.EventoCatch(Motor, ex, "PP", "Dotacion/Eliminar") });
            }// catch
        }// Eliminar


        /// <summary>
        /// Removes one element from an employee's delivery and answers operacion "1" on success or
        /// "0" otherwise. Unlike EliminarEmpleado, it sends no message on either kind of failure,
        /// and the exception itself is discarded.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarElemento(string CODDOTACIONENTREGA, decimal NUMVINCULACION, decimal VINCULACIONDET, decimal CODELEMENTO)
        {
            try
            {
                using (DotacionPrc oDotacion = new DotacionPrc(Motor))
                {
                    if (oDotacion.Eliminar(CODDOTACIONENTREGA, NUMVINCULACION, VINCULACIONDET, CODELEMENTO))
                        return Json(new { operacion = "1" });
                    return Json(new { operacion = "0" });
                }
            }// try
            catch (Exception)
            {
                return Json(new { operacion = "0" });
            }// catch
        }// Eliminar

        /// <summary>
        /// Carga de listas desplegables
        /// </summary>
        private void CargarListas()
        {
            //Estados de entrega
            List<SelectListItem> ListaEstados = new List<SelectListItem>();
            // "S" is the placeholder that the filter post treats as no state chosen; the other
            // three values are the selectable delivery states.
            ListaEstados.Add(new SelectListItem() { Value = "S", Text = "Seleccione..." });
            ListaEstados.Add(new SelectListItem() { Value = "P", Text = "Pendiente" });
            ListaEstados.Add(new SelectListItem() { Value = "E", Text = "Entregado" });
            ListaEstados.Add(new SelectListItem() { Value = "R", Text = "Recibido" });
            // Both Filtro actions call this before any lookup, so the dropdown is filled even if
            // the action then fails.
            ViewBag.ListaEstados = ListaEstados;
        }// CargarListas
    }// Clase
}// Namespace
