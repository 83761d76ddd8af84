/*
 * Runs an ASP.NET MVC controller for records that link an employee code (CODEMPLEADO) to a parent
 * code (CODEMPLEADOPADRE), with an ESTADO of "A" or "I" and a CONFIRMADO flag. Crear inserts a new
 * active link and keeps the links added so far in TempData["modelo"] across posts. Filtro and
 * Editar's POST clear that entry, so a new run of creations starts empty. Filtro searches by
 * employee, parent or both and can export; Editar and Eliminar mark a link inactive. Each action
 * opens its own EquipoTrabajoPrc over the shared Motor inside a using block, and OnActionExecuting
 * sets default button flags that actions then override.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.EO.Web.Controllers
{
    public class EquipoTrabajoController : HGBaseController
    {
        /// <summary>
        /// MVC calls this before every action, so these all-true flags are only defaults. An
        /// action's own ConfigurarBotones call runs later and replaces them.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            ConfigurarBotones(
                true,
                true,
                true,
                true,
                true

            );
        }
        [HttpGet]
        public ActionResult Crear()
        {
            try
            {
                // The view gets an empty EquipoTrabajoNuevo through ViewBag and no model, so the
                // form starts blank.
                ViewBag.EquipoTemporal = new EquipoTrabajoNuevo();
                // Turns off the third and fourth of the flags that OnActionExecuting set to true.
                ConfigurarBotones(true, true, false, false, true);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View();
        }

        //ESTE ES EL CREAR DE POST
        [HttpPost]
        public ActionResult Crear(EquipoTrabajoNuevo Modelo)
        {
            ResultadoT r = new ResultadoT();
            try
            {

                // Used only when TempData holds no list from earlier Crear posts.
                EquipoTrabajoNuevo ModeloNuevo = new EquipoTrabajoNuevo();
              
                global::EvbeLio.EO.Modelo.EquipoTrabajo_MEOE ModeloEntidad = new global::EvbeLio.EO.Modelo.EquipoTrabajo_MEOE();
                global::EvbeLio.EO.Modelo.EquipoTrabajo_MEOE Jefe = new global::EvbeLio.EO.Modelo.EquipoTrabajo_MEOE();

                // A new link starts at the current server time with ESTADO and CONFIRMADO both
                // "A", whatever the form sent. Only the two codes come from the posted model.
                ModeloEntidad.EquipoTrabajo.FECHAINICIAL = DateTime.Now;
                ModeloEntidad.EquipoTrabajo.ESTADO = "A";
                ModeloEntidad.EquipoTrabajo.CONFIRMADO = "A";
                // The employee code comes from EquipoTrabajoEmpleado and the parent code from
                // EquipoTrabajoJefe. A missing sub-object throws here and is handled by the catch
                // below.
                ModeloEntidad.EquipoTrabajo.CODEMPLEADO = Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO;
                ModeloEntidad.EquipoTrabajo.CODEMPLEADOPADRE = Modelo.EquipoTrabajoJefe.EquipoTrabajo.CODEMPLEADOPADRE;


                using (global::EvbeLio.EO.Proceso.EquipoTrabajoPrc Controlador = new global::EvbeLio.EO.Proceso.EquipoTrabajoPrc(Motor, false))
                {

                    // After the insert, the link is read back by employee code so the list shows
                    // stored values rather than the posted ones.
                    Controlador.Insertar(ModeloEntidad.EquipoTrabajo);
                    ModeloEntidad = Controlador.CargarEquipoTrabajo(ModeloEntidad.EquipoTrabajo.CODEMPLEADO);

                    Jefe = Controlador.BuscarJefe(ModeloEntidad.EquipoTrabajo.CODEMPLEADO,ModeloEntidad.EquipoTrabajo.CODEMPLEADOPADRE);

                    // Successive posts build up one model: two Crear posts give two entries in
                    // EquipoTemporal and two in Listajefe. Filtro and Editar's POST set this entry
                    // to null, which starts a new list.
                    ModeloNuevo = (EquipoTrabajoNuevo)TempData["modelo"] ?? ModeloNuevo;
                    ModeloNuevo.EquipoTemporal.Add(ModeloEntidad);
                    ModeloNuevo.Listajefe.Add(Jefe); 

                    // Stores the list again so the next Crear post can add to it.
                    TempData["modelo"] = ModeloNuevo;
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    // The view gets the parent code separately through ViewBag.jefe.
                    ViewBag.jefe = ModeloEntidad.EquipoTrabajo.CODEMPLEADOPADRE;
                    return View(ModeloNuevo);
               

                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
                return View();
            }
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
                // Fills ViewBag.listaEstados for the view's state dropdown.
                CargarListas();
                ConfigurarBotones(true, true, false, true, true);

            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View();
        }

        //ESTE ES EL FILTRO DE POST
        [HttpPost]
        public ActionResult Filtro(EquipoTrabajoGeneral Modelo, Boolean HG_Exportar = false)
        {
            ResultadoT r = new ResultadoT();
            EquipoTrabajoGeneral ModeloNuevo = new EquipoTrabajoGeneral();
            try
            {
               

                // The lists are loaded before the search so the view has them on every return
                // path, including the catch.
                CargarListas();
                using (global::EvbeLio.EO.Proceso.EquipoTrabajoPrc Controlador = new global::EvbeLio.EO.Proceso.EquipoTrabajoPrc(Motor, false))
                {
                    // Runs before any branch, so an exception from the check skips the search and
                    // goes to the catch block.
                    Controlador.validarFiltro(Modelo);


                    // A code of 0 means the field was left empty. The three branches cover both
                    // codes set, employee only, and parent only. If both are 0, no branch runs and
                    // the method ends at the final return View() with no model.
                    if(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO != 0 && Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE != 0)
                    {
                        ModeloNuevo = Controlador.Buscar(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO, Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE,Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO);
                        ViewBag.jefe = ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADOPADRE;
                        ViewBag.empleado = ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO;
                       
                        // Clears the list that Crear keeps between posts.
                        TempData["modelo"] = null;

                        // The export filter is a text fragment where each condition starts with "
                        // AND " and compares an upper-cased column with a value passed through
                        // Motor.Sql.Cadena. With employee 15, parent 7 and ESTADO "A", it gets
                        // three such conditions. A null ESTADO throws at ToString and goes to the
                        // catch block.
                        if (HG_Exportar == true)
                        {
                            string sqlExp = string.Empty;
                            sqlExp += @" AND " + Motor.Sql.Upper("CODEMPLEADO") + " = " +
                                    Motor.Sql.Cadena(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO.ToString()) + " ";
                            sqlExp += @" AND " + Motor.Sql.Upper("CODEMPLEADOPADRE") + " = " +
                                    Motor.Sql.Cadena(Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE.ToString()) + " "; 
                            sqlExp += @" AND " + Motor.Sql.Upper("ESTADO") + " = " +
                                    Motor.Sql.Cadena(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO.ToString()) + " ";

                            Exportar("EQUIPOTRABAJO_VUEO", "EO", sqlExp, "EquipoTrabajo"); 

                        }
                        return View(ModeloNuevo);
                        
                    }
                     else if(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO != 0 && Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE == 0)
                    {
                        // Only ViewBag.empleado is set here, taken from the posted value.
                        // ViewBag.jefe stays unset because no parent code was given.
                        ModeloNuevo = Controlador.Buscar(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO, Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE,Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO);
                       
                        ViewBag.empleado = Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO;
                        
                        TempData["modelo"] = null;

                        if (HG_Exportar == true)
                        {
                            string sqlExp = string.Empty;
                            sqlExp += @" AND " + Motor.Sql.Upper("CODEMPLEADO") + " = " +
                                    Motor.Sql.Cadena(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO.ToString()) + " ";
                            sqlExp += @" AND " + Motor.Sql.Upper("ESTADO") + " = " +
                                    Motor.Sql.Cadena(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO.ToString()) + " ";

                            Exportar("EQUIPOTRABAJO_VUEO", "EO", sqlExp, "EquipoTrabajo");

                        }
                        return View(ModeloNuevo);

                    }
                    else if (Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO == 0 && Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE != 0 )
                    {
                        // Buscar still gets the employee code as 0. ViewBag.jefe is taken from the
                        // result, not from the form.
                        ModeloNuevo = Controlador.Buscar(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO, Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE,Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO);
                        ViewBag.jefe = ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADOPADRE;
                       
                        TempData["modelo"] = null;

                        if (HG_Exportar == true)
                        {
                            string sqlExp = string.Empty;
                            sqlExp += @" AND " + Motor.Sql.Upper("CODEMPLEADOPADRE") + " = " +
                                    Motor.Sql.Cadena(Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE.ToString()) + " ";
                            sqlExp += @" AND " + Motor.Sql.Upper("ESTADO") + " = " +
                                    Motor.Sql.Cadena(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO.ToString()) + " ";
                       
                            Exportar("EQUIPOTRABAJO_VUEO", "EO", sqlExp, "EquipoTrabajo"); 

                        }
                        return View(ModeloNuevo); 
                    } 

                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
                // The employee code is reset to 0 before the posted model is returned, so after an
                // error the view shows the parent code but an empty employee.
                Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO = 0;
                ViewBag.jefe = Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE;
                ViewBag.empleado = Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO;
                return View(Modelo);
            }
            // Reached only when both codes are 0.
            return View();
        }

        ////////////////---EDITAR--///////////////////
        [HttpGet]
        public ActionResult Editar(EquipoTrabajo_MEO Modelos)
        {
            ResultadoT r = new ResultadoT();
            // Buttons and lists are set up before the try, so the view has them even if the lookup
            // fails.
            ConfigurarBotones(true, true, true, true, true);
            CargarListas();
            EquipoTrabajoGeneral ModeloNuevo = new EquipoTrabajoGeneral();
            try
            {
                

                // The parent code is copied into both EquipoTrabajoEmpleado and Jefe because
                // BuscarEditar takes it from Jefe.
                ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO = Modelos.CODEMPLEADO;
                ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADOPADRE = Modelos.CODEMPLEADOPADRE;
                ModeloNuevo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE = Modelos.CODEMPLEADOPADRE;
                ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO = Modelos.ESTADO;

               
                ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.FECHAINICIAL = Modelos.FECHAINICIAL;
                ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.FECHAFIN = Modelos.FECHAFIN;

                ConfigurarBotones(true, true, false, false, true);

                using (global::EvbeLio.EO.Proceso.EquipoTrabajoPrc Controlador = new global::EvbeLio.EO.Proceso.EquipoTrabajoPrc(Motor, false))
                {


                    // When this returns true, the stored record is loaded and shown. When it
                    // returns false, the view gets an error message and a model holding only the
                    // values from the request.
                    if (Controlador.EstadoEmpleadoInactivo(Modelos.CODEMPLEADO, Modelos.CODEMPLEADOPADRE, Modelos.ESTADO))
                    {

                        ModeloNuevo = Controlador.BuscarEditar(ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO, ModeloNuevo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE, ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO);
                        // The fifth flag is turned off when the loaded record has ESTADO "I".
                        ConfigurarBotones(true, true, false, false, ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO == "I" ? false : true);

                        return View(ModeloNuevo);
                    }


                    // Here ESTADO is the value from the request, because no record was loaded.
                    ConfigurarBotones(true, true, false, false, ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO == "I" ? false : true);
                    Mensajes.Agregar("No se puede editar el empleado porque esta inactivo", string.Empty, ExcepcionTipo.Error);
                    MostrarMensajes(Mensajes);
                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(ModeloNuevo);
        }

        [HttpPost]
        public ActionResult Editar(EquipoTrabajoGeneral Modelo)
        {
            ResultadoT r = new ResultadoT();
            EquipoTrabajoGeneral ModeloNuevo = new EquipoTrabajoGeneral();
            CargarListas();

            try
            {
                using (global::EvbeLio.EO.Proceso.EquipoTrabajoPrc Controlador = new global::EvbeLio.EO.Proceso.EquipoTrabajoPrc(Motor, false))
                {
                    // This POST only accepts a state other than "A". Any other value, including
                    // null or empty, is stored as ESTADO "I" with CONFIRMADO "E". For example, a
                    // posted "" and a posted "I" give the same update.
                    if (Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO != "A")
                    {

                        Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO = "I";
                        Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CONFIRMADO = "E";

                        ModeloNuevo.EquipoTrabajoEmpleado.EquipoTrabajo = Controlador.Actualizar(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo);
                        Mensajes.AgregarExitoso("I");
                        MostrarMensajes(Mensajes);
                        // Clears Crear's list before going back to Crear.
                        TempData["modelo"] = null;

                        // Sends the browser to Crear's GET action with IDMM taken from TempData
                        // and v set to "I".
                        return RedirectToAction("Crear", new { @IDMM = TempData["IDMM"], v = "I" });


                    }
                    else
                    {
                        // A posted "A" is rejected, and the form comes back with the posted
                        // values.
                        Mensajes.Agregar("El Estado Tiene Que ser diferente de Activo ", string.Empty, ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);
                        return View(Modelo);
                    }
                }
            }
            catch (ApplicationException e)
            {
                // An ApplicationException must be caught before the general Exception clause, or
                // C# will not compile the second catch. Its message is shown as an error, and the
                // method then returns the empty ModeloNuevo instead of the posted data.
                Mensajes.Agregar(e.Message,string.Empty,ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
                return View(Modelo);
            }
            return View(ModeloNuevo);
        }

        /// <summary>
        /// Answers with JSON: Estado "1" on success, or Estado "0" with a Mensaje when the employee
        /// is missing or an exception occurs.
        /// </summary>
        [HttpPost]
        public JsonResult Eliminar(decimal CodEmpleado, decimal CODEMPLEADOPADRE)
        {
            try
            {
                ResultadoT r = new ResultadoT();
                EquipoTrabajo_MEOE eliminar;
                Empleado_MPP ModeloEntidad;

                // The employee must first exist in the EmpleadoBD records. A null result skips the
                // update and sends back the "not registered" message.
                using (global::EvbeLio.PP.BD.EmpleadoBD Controlador = new global::EvbeLio.PP.BD.EmpleadoBD(Motor))
                {
                    ModeloEntidad = Controlador.SeleccionarModelo(CodEmpleado);
                }

                if (ModeloEntidad != null)
                {
                    // This EquipoTrabajoPrc is opened with true, while every other action here
                    // passes false.
                    using (global::EvbeLio.EO.Proceso.EquipoTrabajoPrc ControladorTU = new global::EvbeLio.EO.Proceso.EquipoTrabajoPrc(Motor, true))

                    {
                        EquipoTrabajo_MEO ModeloEntidades = new EquipoTrabajo_MEO();

                        // The link is selected by employee code alone.
                        ModeloEntidades = ControladorTU.Seleccionar(CodEmpleado);

                        eliminar = new EquipoTrabajo_MEOE();
                        eliminar.EquipoTrabajo = ModeloEntidades;
                        // Uses the same inactive marking as Editar's POST (ESTADO "I", CONFIRMADO
                        // "E") before the record goes to Eliminar.
                        eliminar.EquipoTrabajo.ESTADO = "I";
                        eliminar.EquipoTrabajo.CONFIRMADO = "E";

                        ControladorTU.Eliminar(eliminar.EquipoTrabajo);

                        return Json(new { Estado = "1" });

                    }
                }

                return Json(new { Estado = "0", Mensaje = "El empleado no se encuentra registrado en datos basicos." });
            }
            catch (Exception e)
            {
                // Errors are returned to the caller as JSON with the exception message, not
                // thrown.
                return Json(new { Estado = "0", Mensaje = e.Message });
            }
        }

        /// <summary>
        /// Builds the state dropdown for the Filtro and Editar views. The first item has an empty
        /// value as the "Seleccionar..." placeholder. "A" and "I" are the ESTADO codes the actions
        /// test for.
        /// </summary>
        public void CargarListas()
        {
            List<SelectListItem> listaEstados = new List<SelectListItem>();
            listaEstados.Add(new SelectListItem { Value = string.Empty, Text = "Seleccionar..." });
            listaEstados.Add(new SelectListItem { Value = "A", Text = "Activo" });
            listaEstados.Add(new SelectListItem { Value = "I", Text = "Inactivo" });

            ViewBag.listaEstados = listaEstados;

        }


    }
    /// <summary>
    /// Pairs an integer status with a message text.
    /// </summary>
    public class ResultadoT
    {
        public int Estado { get; set; }
        public string Mensaje { get; set; }
    }
}
