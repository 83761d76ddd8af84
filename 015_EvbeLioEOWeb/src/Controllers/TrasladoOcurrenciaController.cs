/*
 * Handles moving ("traslado") of occurrences from one dependencia to another. The GET filter form
 * is loaded with a list of administrative acts. Several small endpoints return cargos for a
 * dependencia, as JSON or as a partial view, check a level restriction, and look up an
 * occurrence's dependencia. The POST first opens a process-state record, marks it "P", runs
 * TrasladoOcurrenciaPrc.Traslado with that record's code, and marks it "E" with the exception text
 * on failure. It then always redirects to the process-state page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Modelo;
using EOProceso;
using EvbeLio.PP.Modelo;

namespace EvbeLio.EO.Web.Controllers
{
    public class TrasladoOcurrenciaController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs after the base setup, so it applies to every action of this controller.
            NoImplementaNavegacion();
        }

        public ActionResult Filtro()
        {
            try
            {
                // If loading the acts fails, the form is still returned, but ViewBag.ListaActo
                // stays unset.
                CargarActoAdm();
            }
            catch (ApplicationException)
            {
                // For ApplicationException the accumulated Mensajes are shown rather than the
                // exception itself.
                MostrarMensajes(Mensajes);
            }
            catch (Exception er)
            {
                MostrarMensajes(er);
            }
            return View("Filtro");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Filtro(string CodDependenciaDestino,string CodDependencia, List<Cargo_VEO> ListaCargoOcurrencia, 
            DateTime FechaIni,decimal? CodActoAdm, decimal? ActoAdmNumero, string FechaFin,
            string ActoAdmFecha)
        {
            using (ProcesoEstadoPrc prcProcesoEstado = new ProcesoEstadoPrc(Motor))
            {
                // The record is created outside the try, so if Nuevo throws, the exception leaves
                // the action and no error state is written.
                long lCodProcesoEstado = prcProcesoEstado.Nuevo("Traslado de ocurrencias.", "Estr");
                try
                {
                    using (TrasladoOcurrenciaPrc prcTraslado = new TrasladoOcurrenciaPrc(Motor))
                    {
                        // The code of the new record is passed into Traslado below, so the
                        // transfer can report against that same record.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado");

                        await prcTraslado.Traslado(
                            CodDependenciaDestino, CodDependencia, ListaCargoOcurrencia, FechaIni, FechaFin,
                            CodActoAdm, ActoAdmFecha, ActoAdmNumero,
                            lCodProcesoEstado);
                    }
                }
                catch (ApplicationException er)
                {
                    MostrarMensajes(Mensajes);
                    // Only failures set a state here; on success this action writes no final state
                    // of its own.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", er.ToString());
                }
                catch (Exception er)
                {
                    MostrarMensajes(er);
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", er.ToString());
                }
            }            
            // Reached on both success and failure, so the user checks the outcome on the
            // process-state page rather than in this response.
            return Redirect("~/Default.aspx?IDMM=PR&IdControl=HG/ProcesoEstadoUC");
        }

        [HttpPost]
        public JsonResult Cargos(string CodDependencia)
        {
            try
            {
                List<Cargo_VEO> lCargo = null;
                                
                using (TrasladoOcurrenciaPrc prcTraslado = new TrasladoOcurrenciaPrc(Motor))
                {
                    // -1 is passed as the occurrence code, the same value CargoOcurrencia uses
                    // when sCodOcurrencia is empty.
                    lCargo = prcTraslado.Cargos(CodDependencia,-1);
                }

                // Success is reported as "1" with the list. If Cargos returns null, ToList throws
                // and the catch answers "0" with the message.
                return Json(new ResultadoWeb<string, List<Cargo_VEO>>(
                        Resultado: "1", Mensaje: lCargo.ToList()));                
            }
            catch (Exception er)
            {
                return Json(new ErrorConexionWeb<string, string>(
                      Error: "0", Mensaje: er.Message));
            }
        }

        [HttpPost]
        public PartialViewResult CargoOcurrencia(string CodDependencia, string sCodOcurrencia)
        {
            // The conversion runs before the try, so a non-numeric value such as "abc" throws out
            // of the action instead of reaching the catch.
            decimal dCodOcurrencia = string.IsNullOrEmpty(sCodOcurrencia) ? -1 : Convert.ToDecimal(sCodOcurrencia);
            try
            {
                using (TrasladoOcurrenciaPrc prcPresupuesto = new TrasladoOcurrenciaPrc(Motor))
                {
                    ViewBag.CargosOcurrencia = prcPresupuesto.Cargos(CodDependencia, dCodOcurrencia);
                }
            }
            catch (Exception er)
            {
                // On error the partial view is still rendered, with ViewBag.ErrorMensaje set and
                // CargosOcurrencia left unset.
                ViewBag.ErrorMensaje = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, er, "EO", "TrasladoOcurrencia/CargoOcurrencia");
                MostrarMensajes(er);
            }
            return PartialView("_CargoOcurrencia");
        }

        public void CargarActoAdm()
        {
            using (VacacionesInterrumpidasPrc prcVacaciones = new VacacionesInterrumpidasPrc(Motor))
            {
                List<ActoAdministrativo_MTH> lstListaActo = prcVacaciones.ListaActo();
                // Uses CODACTOADMINISTRATIVO as the option value and ACTOADMINISTRATIVO as the
                // text, with 0 as the selected value.
                ViewBag.ListaActo = new SelectList(lstListaActo, 
                    "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO",0);
            }

        }

        public JsonResult ValidarRestriccionNivel(string codDependencia)
        {
            bool restriccion = false;
            using (TrasladoOcurrenciaPrc prcTraslado = new TrasladoOcurrenciaPrc(Motor))
            {
                restriccion = prcTraslado.ValidarRestriccionNivel(codDependencia);
            }

            // AllowGet lets this action answer GET requests, since it carries no HttpPost
            // attribute.
            return new JsonResult()
            {
                Data = new ResultadoWeb<bool>(restriccion),
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };
      
        }

        public JsonResult SeleccionarOcurrencia(decimal dCodOcurrencia)
        {
            System.Data.DataRow drDatos = null;
            using (TrasladoOcurrenciaPrc prcTraslado = new TrasladoOcurrenciaPrc(Motor))
            {
                drDatos = prcTraslado.SelecionarOcurrencia(dCodOcurrencia);
            }

            return new JsonResult()
            {
                Data = new ResultadoDatoWeb<string>(drDatos!=null? drDatos.Field<string>("coddependencia"):""),
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };

        }

        /// <summary>
        /// Valida si existe parametrización para permitir el traslado de una ocurrencia dependiendo del nivel de la dependencia de destino
        /// </summary>
        [HttpPost]
        public JsonResult ValidarRestriccionNivel_old(string codDependencia)
        {
            bool restriccion = false;
            // The configuration value, "0" when not set, is inserted unchanged as the list of
            // levels inside IN(...).
            string restriccionParam = Motor.LeerConfiguracion(6559, "0");
            try
            {
                // Single quotes are doubled before the value is placed inside the quoted literal,
                // and null becomes an empty string.
                string codDependenciaSegura = (codDependencia ?? "").Replace("'", "''");
                string codDependenciaRestriccion = Motor.LeerEscalar("SELECT 1 FROM dependencia_teo WHERE coddependencia = '" 
                    + codDependenciaSegura + "' AND nivel IN("+ restriccionParam + ")")?.ToString();
                // Any returned row means the dependencia's nivel is in the configured list. A null
                // scalar, or any exception, leaves the result false.
                if (codDependenciaRestriccion != null) restriccion = true;
            }
            catch (Exception)
            {
                restriccion = false;
            }            
            return Json(new ResultadoWeb<bool>(restriccion));
        }        

    }
}
