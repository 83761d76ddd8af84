/*
 * Serves the payroll projection screens: it builds grouped lookup dictionaries of positions,
 * schemes and branches for partial views, starts a projection run and reports its progress as
 * JSON. Each loader reads through a ProyeccionNominaPrc created on the controller's Motor and
 * disposed at the end of its using block. RenderizarObjetos and RenderizarCargos keep their
 * groupings in public instance fields and query only while the matching field is still null.
 * Because these are instance fields, a grouping is reused only by calls on the same controller
 * object.
 */
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using System.Data.SqlClient;
using System.Data.SqlTypes;

using EvbeLio.CL.Proceso;
using EvbeLio.CL.Modelo;
using System.Data;
using System.Threading.Tasks;

namespace EvbeLio.CL.Web.Controllers
{
    public class ProyeccionNominaController : HGBaseController
    {
        /// <summary>
        /// Position tree grouped by CODCARGOEMPRESA, filled by the first RenderizarCargos(DateTime)
        /// call on this instance and reused after that.
        /// </summary>
        public Dictionary<string, List<TreeNode>> ArbolCargos;
        public Dictionary<decimal, List<EsquemaE>> ListaArbolEsquemas;
        public Dictionary<decimal, List<SucursalE>> ListaArbolSucursal;

        public ActionResult Index()
        {
            return View();
        }
        
        public async Task<PartialViewResult> CargarCargosParcial()
        {
            using (ProyeccionNominaPrc prcProyeccionNomina = new ProyeccionNominaPrc(Motor))
            {
               // Passing default(DateTime) asks for the position tree with no cutoff date, unlike
               // RenderizarCargos, which passes a process's FECHACORTE.
               List<TreeNode> flatList = await 
               prcProyeccionNomina.SeleccionarCargosProyeccionArbol(default(DateTime));

               // GroupBy leaves no duplicate keys for ToDictionary, but a null CODCARGOEMPRESA
               // would make ToDictionary throw. Unlike RenderizarCargos, the groups are not sorted
               // here.
               Dictionary<string, List<TreeNode>> agrupado = flatList.GroupBy(x => x.CODCARGOEMPRESA)
                    .ToDictionary(g => g.Key, g => g.ToList());

                return PartialView("_CargosGrado", agrupado);
            }
        }

        public PartialViewResult CargarEsquemasParcial()
        {
            using (ProyeccionNominaPrc prc = new ProyeccionNominaPrc(Motor))
            {
                List<EsquemaE> esquemas = prc.SeleccionarEsquemas();

                Dictionary<decimal, List<EsquemaE>> esquemaAgrupado = esquemas.GroupBy(x=>x.CODESQUEMA)
                    .ToDictionary(g=>g.Key, g => g.ToList());

                return PartialView("_Esquemas", esquemaAgrupado);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaProcesos on every call, and ViewBag.Esquemas and ViewBag.Sucursales
        /// from the cached fields or from a fresh query. Each grouping's field and ViewBag entry
        /// end up holding the same dictionary.
        /// </summary>
        public void RenderizarObjetos(DateTime FechaIni = default(DateTime))
        {
            Dictionary<decimal, List<EsquemaE>> Agrupacion = ListaArbolEsquemas;
            Dictionary<decimal, List<SucursalE>> AgrupacionSucursal = ListaArbolSucursal;

            using (ProyeccionNominaPrc prcProyeccionNomina = new ProyeccionNominaPrc(Motor))
            {
                ViewBag.ListaProcesos = prcProyeccionNomina.SeleccionarProcesoLista();

                //=============================================
                //RENDERIZAR ESQUEMAS

                if (ListaArbolEsquemas == null)
                {

                    List<EsquemaE> esquemaPerfiles = prcProyeccionNomina.SeleccionarEsquemas();

                    // Groups are sorted by CODESQUEMA before the dictionary is built. For example,
                    // rows with codes 3, 1, 3 become two entries, 1 holding one row and 3 holding
                    // two.
                    Agrupacion = esquemaPerfiles.GroupBy(x => x.CODESQUEMA)
                    .OrderBy(g => g.Key)
                    .ToDictionary(g => g.Key, g => g.ToList());

                    ViewBag.Esquemas = Agrupacion;

                    ListaArbolEsquemas = Agrupacion;
                }
                else
                {
                    ViewBag.Esquemas = Agrupacion;
                    ListaArbolEsquemas = Agrupacion;
                }

                //================================================
                //RENDERIZAR SUCURSAL

                if (ListaArbolSucursal == null)
                {

                    List<SucursalE> sucursal = prcProyeccionNomina.SeleccionarSucursales();

                    AgrupacionSucursal = sucursal.GroupBy(x => x.CODSUCURSAL)
                    .OrderBy(g => g.Key)
                    .ToDictionary(g => g.Key, g => g.ToList());

                    ViewBag.Sucursales = AgrupacionSucursal;

                    ListaArbolSucursal = AgrupacionSucursal;
                }
                else
                {
                    ViewBag.Sucursales = AgrupacionSucursal;
                    ListaArbolSucursal = AgrupacionSucursal;
                }
            }
        }

        /// <summary>
        /// Returns the cached position grouping, or on the first call loads the flat tree for
        /// FechaIni and groups it by position code. Once ArbolCargos is set, a later call with a
        /// different date still returns the first date's data. ViewBag.ListaProcesos is set only on
        /// the loading path.
        /// </summary>
        public async Task<Dictionary<string, List<TreeNode>>> RenderizarCargos(DateTime FechaIni)
        {
            Dictionary<string, List<TreeNode>> agrupado = ArbolCargos;

            using (ProyeccionNominaPrc prcProyeccionNomina = new ProyeccionNominaPrc(Motor))
            {                
                if (ArbolCargos == null)
                {                 
                    ViewBag.ListaProcesos = prcProyeccionNomina.SeleccionarProcesoLista();
                    
                    List<TreeNode> flatList = await
                    prcProyeccionNomina.SeleccionarCargosProyeccionArbol(FechaIni);

                    agrupado = flatList.GroupBy(x => x.CODCARGOEMPRESA)
                    .OrderBy(x=>x.Key)
                    .ToDictionary(g => g.Key, g => g.ToList());

                    ViewBag.cargoGradoData = agrupado;
                    

                    ArbolCargos = agrupado;
                }
                else
                {
                    ViewBag.cargoGradoData = agrupado;
                    ArbolCargos = agrupado;
                }
            }

        return agrupado;

        }

        [HttpGet]
        public  ActionResult Proyectar()
        {
            try
            {
                // Button flags go to the base controller before the lookups load, so the toolbar
                // is set up even if RenderizarObjetos throws.
                ConfigurarBotones(false, false, false, false, true);

                RenderizarObjetos();
            }
            catch (Exception ex)
            {
                // Errors are shown through the base message mechanism and the view is still
                // rendered, possibly with missing ViewBag entries.
                MostrarMensajes(ex);
            }

            return View();
        }

        [HttpGet]
        public async Task<PartialViewResult> RenderizarCargos(string CodProyeccionProceso)
        {
            DateTime FechaIni;

            using (ProyeccionNominaPrc prcProyeccionNomina = new ProyeccionNominaPrc(Motor))
            {
                // Only the first matching process row's FECHACORTE is used. If none match,
                // FirstOrDefault returns default(DateTime), the same no-cutoff value
                // CargarCargosParcial uses.
                FechaIni = prcProyeccionNomina.SeleccionarProcesoProyeccion(CodProyeccionProceso)
                                               .Select(x => x.FECHACORTE)
                                               .FirstOrDefault();
            }

            // The lookup's processor has already been disposed here, and the overload opens its
            // own.
            var objetos = await RenderizarCargos(FechaIni);

            return PartialView("_CargosGrado", objetos);
        }


        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult MensajesError(ProyeccionNominaProceso Modelo)
        {
            List<ProyeccionMensajeE> lstMensaje = null;

            try
            {
                using (ProyeccionNominaPrc prcProyeccionNomina = new ProyeccionNominaPrc(Motor))
                {               
                    // Validation runs before the messages are read, so the returned list reflects
                    // this validation of Modelo.
                    prcProyeccionNomina.ValidacionesProyeccionProcesoMensaje(Modelo);
                    lstMensaje = prcProyeccionNomina.SeleccionarMensajes(Modelo);
                }
            }
            catch (Exception ex)
            {
                // If either call throws before the assignment, lstMensaje stays null and the
                // partial view gets a null model.
                MostrarMensajes(ex);
            }

            return PartialView("_MensajesError", lstMensaje);
        }

      
    
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Proyectar(ProyeccionNominaProceso Modelo)
        {
            try
            {
          
      

                    using (ProyeccionNominaPrc prcProyeccionNomina = new ProyeccionNominaPrc(Motor))
                    {
                        ViewBag.ListaProcesos = prcProyeccionNomina.SeleccionarProcesoLista();
                        // The request returns only after InicializarProcesoProyeccion finishes, so
                        // a Resultado of 1 means the run completed without throwing.
                        prcProyeccionNomina.InicializarProcesoProyeccion(Modelo);
                    }


                    return Json(new
                    {
                        Resultado = 1,
                        Mensaje = "El proceso de proyeccion se ejecuto de manera correcta."
                    });
                 
                                


            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);

                return Json(new
                {
                    Resultado = 0,
                    Mensaje = ex.Message
                });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);

                // Both failure paths return Resultado 0 with the exception message, so a client
                // can tell success from failure by Resultado alone.
                return Json(new
                {
                    Resultado = 0,                  
                    Mensaje = ex.Message
                });
            }
        }


        //Obtener porcentaje del proceso de proyección.
        [HttpGet]
        public ActionResult Progreso()
        {
            // JsonRequestBehavior.AllowGet is needed because MVC's JsonResult refuses GET requests
            // by default. The value comes from the shared EstadoProyeccion.Progreso, not from
            // anything held by this controller.
            return Json(new { Porcentaje = EstadoProyeccion.Progreso }, JsonRequestBehavior.AllowGet);
        }
    }
}
