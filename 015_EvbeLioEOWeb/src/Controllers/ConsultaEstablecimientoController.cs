/*
 * MVC controller for looking up establishments. A filter page narrows dependencies and then
 * institutions, and a detail page shows one institution with its titular and provisional rector
 * data. Three partial actions load the institution's sites, administrative staff and teaching
 * staff on demand. Every action opens its own ConsultaVacantesPrc on the inherited Motor and
 * disposes it before returning. Exceptions are not rethrown: the message is queued as
 * informational and shown, and the view is still rendered.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EOProceso;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web.UI;

namespace EvbeLio.EO.Web.Controllers
{
    public class ConsultaEstablecimientoController : HGBaseController
    {
        public ActionResult Index()
        {
            return View();
        }

        [HttpGet]
        public ActionResult Filtro()
        {            
            ConfigurarBotones(true, false, false, false,true);
            return View();
        }

        /// <summary>
        /// The steps run in order because each one feeds the next. The posted model is checked, its
        /// dependencies are fetched and checked, those dependencies filter the institutions, and
        /// the result is checked before it is stored in ViewBag.Filtro. An exception at any step,
        /// including one thrown by a validation call, ends the chain. ViewBag.Filtro then stays
        /// unset and the view receives only the posted model.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Filtro(EstablecimientoEducativo_MEO Modelo)
        {
            ConfigurarBotones(true, false, false, false, true);
            List<EstablecimientoFiltro_E> instituciones = null;
            List<ConsultaVacantesBD.DependenciaItem> dependencias = null;
            try
            {
                using (ConsultaVacantesPrc prc = new ConsultaVacantesPrc(Motor))
                {
                    prc.ValidacionesFiltroInicial(Modelo);
                    dependencias = prc.ObtenerDependencias(Modelo);
                    prc.ValidacionesFiltro(dependencias);

                    instituciones = prc.Filtrar(dependencias, Modelo);
                    prc.ValidacionesFiltroInstituciones(instituciones);                 
                        ViewBag.Filtro = instituciones;                   
                }                
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);                
            }
            return View(Modelo);
        }

        /// <summary>
        /// LOCALIDAD takes no part in the lookups and is only handed on to the view. The three
        /// reads run in sequence, so if a later one fails, the view may get the institution model
        /// without the rector entries in ViewBag. If the first read fails, the model is null.
        /// </summary>
        public ActionResult ConsultaInternaInstitucion(string CODDEPENDENCIA,string LOCALIDAD)
        {
            ConfigurarBotones(true, false, false, false, true);            
            EstablecimientoInstitucion_MUEO modelo = null;
            try
            {
                using (ConsultaVacantesPrc prc = new ConsultaVacantesPrc(Motor))
                {                
                        modelo = prc.ObtenerDatosInstitucion(CODDEPENDENCIA);
                        EstablecimientoInstitucionRector_VUEO DatosRectorTitular = prc.ObtenerDatosInstitucionRector(CODDEPENDENCIA);
                        EstablecimientoInstitucionRectorProv_MUEO DatosRectorProv = prc.ObtenerDatosInstitucionProvisional(CODDEPENDENCIA);
                        ViewBag.DatosRectorTitular = DatosRectorTitular;
                        ViewBag.DatosRectorProv = DatosRectorProv;
                        ViewBag.Localidad = LOCALIDAD;
                }
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }            
            return View(modelo);
        }

        /// <summary>
        /// Has no verb attribute, so it answers any HTTP method, unlike the two staff actions
        /// below. On failure the partial view receives a null list and has to render that case.
        /// </summary>
        public PartialViewResult CargarVistaSedes(string codDependencia)
        {
            List<EstablecimientoSedeFiltro_E> modelo = null;
            try
            {
                using (ConsultaVacantesPrc prc = new ConsultaVacantesPrc(Motor))
                {
                    modelo = prc.FiltrarSedes(codDependencia);
                }
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }

            return PartialView("_SedesSeleccion", modelo);
        }

        /// <summary>
        /// Follows the same pattern as CargarVistaSedes but answers GET only. A failure yields a
        /// null model for _PlantaAdministrativa.
        /// </summary>
        [HttpGet]
        public PartialViewResult CargarVistaAdministrativos(string codDependencia)
        {
            List<EstablecimientoAdmin_E> modelo = null;
            try
            {
                using (ConsultaVacantesPrc prc = new ConsultaVacantesPrc(Motor))
                {
                    modelo = prc.ObtenerPlantaAdmin(codDependencia);
                }
            }
            catch (Exception ex)
            {                
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }

            return PartialView("_PlantaAdministrativa", modelo);
        }

        /// <summary>
        /// A failure yields a null model for _PlantaDocente.
        /// </summary>
        [HttpGet]
        public PartialViewResult CargarVistaDocentes(string codDependencia)
        {
            List<EstablecimientoDocente_E> modelo = null;
            try
            {
                using (ConsultaVacantesPrc prc = new ConsultaVacantesPrc(Motor))
                {
                    modelo = prc.ObtenerPlantaDocente(codDependencia);
                }
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }

            return PartialView("_PlantaDocente", modelo);
        }

    }
}
