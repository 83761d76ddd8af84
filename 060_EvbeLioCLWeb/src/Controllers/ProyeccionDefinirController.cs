/*
 * Maintains payroll projection processes: a filtered list, create, edit and delete. Every change
 * first runs a ProyeccionNominaPrc validation that returns a message string, and only an empty
 * string lets the change go ahead. Create rewrites each process returned by Filtrar and then
 * inserts the new one as pending. Edit loads one record and turns off the delete option when it
 * already has projection liquidations. Eliminar answers with a browser redirect when the query
 * string has HGA=C, and with JSON otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.Modelo;
using IPP = EvbeLio.PP.Proceso;
using EOProceso;
using EVROLIN.HG.Web.Controllers;

namespace EvbeLio.CL.Web.Controllers
{
    public class ProyeccionDefinirController : HGBaseController
    {
        /// <summary>
        /// Redirecciona a la vista principal
        /// </summary>
        /// <returns>Vista - Resultado</returns>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Metodos que responden a peticiones GET
        /// </summary>
        /// <returns>Vista - Resultado</returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
                ConfigurarBotones(true, true, false, false, true);

                ViewBag.Modo = "I";
                
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View();
        }

        /// <summary>
        /// Filtra la pagina inicial
        /// </summary>
        /// <param name="ProyeccionProcesoModel">Modelo del proyeccion proceso</param>
        /// <param name="HG_Exportar">Variable de exportacion (false = no exportar)</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Filtro(ProyeccionProceso_MCL ProyeccionProcesoModel, bool HG_Exportar = false)
        {
            string ExceptionGeneral = string.Empty;
            ConfigurarBotones(true, true, false, false, true);
            List<ProyeccionProcesoE> Modelo = null;
            try
            {
                using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
                {
                    Modelo = Proceso.Filtrar(ProyeccionProcesoModel);

                    // Mode "I" is passed here as on the insert path. A non-empty message blocks
                    // the listing.
                    ExceptionGeneral = Proceso.ValidacionesProyeccionProcesoFiltro(ProyeccionProcesoModel, Modelo, "I");

                    if (!ExceptionGeneral.Equals(string.Empty))
                    {
                        Mensajes.Agregar(ExceptionGeneral, null, ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);

                    }
                    else
                    {
                        // ViewBag.Filtro is set only when validation passes, so the view has no
                        // rows after an error.
                        ViewBag.Filtro = Modelo;

                        // Export uses the PROYECCIONPROCESO_TCL definition for module "CL", after
                        // the rows are in ViewBag.
                        if (HG_Exportar)
                            Exportar("PROYECCIONPROCESO_TCL", "CL");
                    }
                }
            }
            catch (Exception Ex)
            {
                Mensajes.Agregar(Ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }

            return View(ProyeccionProcesoModel);
        }

        /// <summary>
        /// Metodo que carga la pagina con los datos opcionales de la novedad pedida
        /// </summary>
        /// <param name="Modo">Modo en el que se quiere hacer la opcion "I" o "U"</param>
        /// <returns>Vista - Resultado</returns>
        public ActionResult Crear(string Modo = "")
        {
            ProyeccionProceso_MCL _ProyeccionProceso_MCL = new ProyeccionProceso_MCL();

            // Only "U", in any letter case, changes ViewBag.Modo and the button set. An empty
            // string or any other value keeps the defaults.
            if (!string.IsNullOrWhiteSpace(Modo) && string.Compare(Modo, "U", true) == 0)
            {
                ViewBag.Modo = Modo;
                ConfigurarBotones(true, true, false, true, true);
            }

            // The model is always marked "I", whatever Modo was, so this page always posts as an
            // insert. Its concept group is fixed to "PRONOMP".
            _ProyeccionProceso_MCL.Modo = "I";
            _ProyeccionProceso_MCL.CODCONCEPTOGRUPO = "PRONOMP";

            return View(_ProyeccionProceso_MCL);

        }

        /// <summary>
        /// Metodo que responde a la peticion POST de la pagina Crear
        /// </summary>
        /// <param name="Modelo">Modelo del proyeccion proceso</param>
        /// <param name="Modo">Modo en el que se quiere hacer la opcion "I" o "U"</param>
        /// <returns>Vista - Resultado</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Crear(ProyeccionProceso_MCL Modelo, string Modo = "")
        {
            string ExceptionGeneral = string.Empty;
            try
            {
                ConfigurarBotones(true, true, false, true, true);
                List<ProyeccionProcesoE> ListadoProceso = null; 
                List<ProyeccionProcesoE> ListadoProcesoExistente = null;
                using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
                {
                    // The posted model serves as the filter. Validation gets the matching
                    // processes, the ones EsProcesoExistente reports, and mode "I", so it can
                    // judge the new record against both.
                    ListadoProceso = Proceso.Filtrar(Modelo);
                    ListadoProcesoExistente = Proceso.EsProcesoExistente(Modelo);
                    ExceptionGeneral = Proceso.ValidacionesProyeccionProceso(Modelo, ListadoProceso, "I",ListadoProcesoExistente);
                }

                // Mode and ESTADO are set after validation and before the insert, so the new row
                // is saved as "P" no matter what the form sent.
                Modelo.Modo = "I";
                Modelo.ESTADO = "P";
                if (ExceptionGeneral.Equals(""))
                {
                    using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
                    {
                        // Each matching process is copied into a new model that keeps its own
                        // ESTADO and FECHACORTE and is updated before the insert. Both writes
                        // share the second Proceso instance.
                        foreach (var Filtro in ListadoProceso)
                        {
                            ProyeccionProceso_MCL ModeloProyeccion = new ProyeccionProceso_MCL
                            {
                                CODPROYECCIONPROCESO = Filtro.PROYECCIONPROCESO,
                                PROYECCIONPROCESO = Filtro.PROYECCIONPROCESO,
                                FECHACORTE = Filtro.FECHACORTE,
                                ESTADO  = Filtro.ESTADO,
                                CODCONCEPTOGRUPO = Filtro.CODCONCEPTOGRUPO
                            };
                            Proceso.Actualizar(ModeloProyeccion);
                        }
                        Proceso.Insertar(Modelo);

                    }
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);

                    // The redirect carries IDMM from the request (query string, form or other
                    // request values), so the list page keeps the same menu context.
                    return RedirectToAction("Filtro", new { IDMM = Request.Params["IDMM"] });
                }
                // Reaching this point means validation failed. The message is queued and the Crear
                // view is shown again with the posted values.
                Mensajes.Agregar(ExceptionGeneral, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);

            }
            catch (ApplicationException Ex)
            {
                // ApplicationException messages are shown as plain errors. Any other exception
                // goes through the MostrarMensajes(Exception) overload.
                Mensajes.Agregar(Ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }


            return View("Crear", Modelo);
        }


        /// <summary>
        /// Carga la vista de edicion cuando el usuario escoge realizar un EDITAR desde el FILTRO
        /// </summary>
        /// <param name="Modelo">Modelo del proyeccion proceso</param>
        /// <returns>Vista - Resultado</returns>
        public ActionResult Editar(ProyeccionProceso_MCL Modelo)
        {
            ProyeccionProceso_MCL _ProyeccionProceso_MCL = new ProyeccionProceso_MCL();
            using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
            {
                // The record is looked up with a key built from the five identifying fields of the
                // incoming model. The result replaces the empty instance made above.
                _ProyeccionProceso_MCL = Proceso.Seleccionar(
                    new ProyeccionProceso_MCL
                    {
                        CODPROYECCIONPROCESO = Modelo.CODPROYECCIONPROCESO,
                        PROYECCIONPROCESO = Modelo.PROYECCIONPROCESO,
                        FECHACORTE = Modelo.FECHACORTE,
                        ESTADO = Modelo.ESTADO,
                        CODCONCEPTOGRUPO = Modelo.CODCONCEPTOGRUPO
                    });
                // Validacion si el proceso existe en la proyeccion Liquidacion quita el link de eliminacion
               List< ProyeccionLiquidacion_MCL> ListaProyeccion = Proceso.SeleccionarProyeccion(_ProyeccionProceso_MCL.CODPROYECCIONPROCESO);
                // The two ConfigurarBotones calls differ only in the third flag, which the comment
                // above ties to the delete link. Any linked liquidation turns it off and shows
                // why.
                if (ListaProyeccion.Any())
                {
                    string ExceptionGeneral = "El registro se encuentra asociado a un proceso de proyeccion ya ejecutado y no puede eliminarse";
                    ConfigurarBotones(true, false, false, true, true);
                    Mensajes.Agregar(ExceptionGeneral, null, ExcepcionTipo.Error);
                    MostrarMensajes(Mensajes);
                }
                else
                ConfigurarBotones(true, false, true, true, true);
            }

            // Mode "U" makes the shared Crear view post back to the Editar action.
            _ProyeccionProceso_MCL.Modo = "U";
            return View("Crear", _ProyeccionProceso_MCL);
        }

        /// <summary>
        /// Metodo que responde a la peticion POST de la pagina Editar
        /// </summary>
        /// <param name="Modelo">Modelo del proyeccion proceso</param>
        /// <param name="DetOrigen">El codigo del origen (cuando la opcion viene de otro formulario)</param>
        /// <returns>Vista - Resultado</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Editar(ProyeccionProceso_MCL Modelo, decimal DetOrigen = 0)
        {
            String ExceptionGeneral = String.Empty;

            List<ProyeccionProcesoE> ListadoProceso = null;
            try
            {
                using (CaracteristicaOcurrenciaPrc ProcesoEO = new CaracteristicaOcurrenciaPrc(Motor))
                using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
                {
                    ListadoProceso = Proceso.Filtrar(Modelo);
                    // Update validation runs in mode "U" with no list of existing processes,
                    // unlike the insert path.
                    ExceptionGeneral = Proceso.ValidacionesProyeccionProceso(Modelo, ListadoProceso, "U", null);

                    if (ExceptionGeneral == string.Empty)
                    {
                        // The posted model is written as it arrived. Its ESTADO is not reset to
                        // "P" here, unlike on insert.
                        Proceso.Actualizar(Modelo);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);

                        return RedirectToAction("Filtro", new { IDMM = Request.Params["IDMM"] });
                    }
                    else
                    {
                        // On a validation failure the message is queued, and control falls through
                        // to the final redirect.
                        Mensajes.Agregar(ExceptionGeneral, null, ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                Mensajes.Agregar(Ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            // Every path that does not succeed ends on the Filtro list. The edit form is not shown
            // again with the posted values, so the queued messages are the only feedback.
            return RedirectToAction("Filtro", new { IDMM = Request.Params["IDMM"] });
        }

        /// <summary>
        /// Metodo que elimina un proceso de proyeccion en una ventana independiente
        /// </summary>
        /// <param name="Modelo">Modelo del proyeccion proceso</param>
        /// <returns>Vista - Resultado</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Eliminar(ProyeccionProceso_MCL Modelo)
        {
            // EsFiltro is true when HGA equals "C" in any letter case. It decides whether each
            // outcome below is a redirect or a JSON object for a separate window.
            var EsFiltro = string.Compare(Request.QueryString["HGA"], "C", true) == 0;
            
            try
            {
                string ExceptionGeneral = string.Empty;
                List<ProyeccionProcesoE> ListadoProceso = null;
                using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
                {
                    ListadoProceso = Proceso.Filtrar(Modelo);
                    // Delete validation runs in mode "D" with the processes that match the posted
                    // model. The first Proceso is disposed before the delete opens a new one.
                    ExceptionGeneral = Proceso.ValidacionesProyeccionProceso(Modelo, ListadoProceso, "D",null);
                }
                if (ExceptionGeneral.Equals(""))
                {
                    using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
                    {
                        if (Proceso.Eliminar(Modelo))
                        {
                            if (EsFiltro)
                            {
                                Mensajes.AgregarExitoso("D");
                                MostrarMensajes(Mensajes);

                                // The redirect rewrites the current URL. For example,
                                // ".../ProyeccionDefinir/Eliminar?IDMM=5&HGA=C" becomes
                                // ".../ProyeccionDefinir/Filtro?IDMM=5". Replace changes every
                                // occurrence of the action name in the whole URL.
                                return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Filtro").Replace("&HGA=C", ""));
                            }
                            else
                            {
                                Mensajes.AgregarExitoso("D");
                                MostrarMensajes(Mensajes);

                                RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                                // In JSON mode, Resultado "1" means deleted. The failure branches
                                // return "0" with a Mensaje the caller can display.
                                return Json(new { Resultado = "1" });
                            }
                        }
                        else
                        {
                            // Eliminar returning false is reported as a critical message. In
                            // redirect mode the user goes back to Editar instead of the list.
                            if (EsFiltro)
                            {
                                Mensajes.Agregar("No fue posible eliminar el proceso de proyeccion.", null, ExcepcionTipo.Critico);
                                MostrarMensajes(Mensajes);
                                return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                            }
                            else
                            {
                                RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                                return Json(new { Resultado = "0", Mensaje = "No fue posible eliminar el proceso de proyeccion." });
                            }
                        }
                    }
                }
                else
                {
                    // When validation fails, its message is the one shown: as a critical message
                    // in redirect mode, or as the JSON Mensaje otherwise.
                    if (EsFiltro)
                    {
                        Mensajes.Agregar(ExceptionGeneral, null, ExcepcionTipo.Critico);
                        MostrarMensajes(Mensajes);
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                    }
                    else
                    {
                        RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "U" });
                        return Json(new { Resultado = "0", Mensaje = ExceptionGeneral });
                    }
                }
            }
            catch (Exception e)
            {
                // EventoCatch builds the error text from Motor, the exception, module "CL" and the
                // "ProyeccionNomina/Eliminar" label. In JSON mode that text is both queued and
                // returned as Mensaje.
                if (EsFiltro)
                {
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, e, "CL", "ProyeccionNomina/Eliminar"), null, ExcepcionTipo.Critico);
                    MostrarMensajes(Mensajes);
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                else
                {
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, e, "CL", "ProyeccionNomina/Eliminar"), null, ExcepcionTipo.Critico);
                    MostrarMensajes(Mensajes);
                    return Json(new { Resultado = "0", Mensaje = UtilHGPrc.EventoCatch(Motor, e, "CL", "ProyeccionNomina/Eliminar") });
                }
            }
        }
    }
}
