/*
 * Queries projection results. GET Filtro sets up the toolbar and mode "I". POST Filtro asks
 * ProyeccionNominaPrc for the matching rows and passes both the filter and the rows to its
 * validation. If the validation message is non-empty, it is shown as an error. Otherwise the rows
 * go to ViewBag and can be exported. Every path returns the view with the posted filter model, so
 * the user's criteria stay on the form.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using System.Linq;
using EVROLIN.HG.Web.Controllers;

namespace EvbeLio.CL.Web.Controllers
{
    public class ProyeccionConsultaController : HGBaseController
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
        /// Metodo al cargar la vista Filtro
        /// </summary>
        /// <returns></returns>
        public ActionResult Filtro()
        {
            try
            {
                // The POST action uses the same button flags, so the toolbar looks the same before
                // and after a search.
                ConfigurarBotones(true, false, false, false, true);

                ViewBag.Modo = "I";

            }
            catch (Exception Ex)
            {
                MostrarMensajes(Ex);
            }
            return View();
        }

        [HttpPost]
        public ActionResult Filtro(ProyeccionProceso_MCL ProyeccionProcesoModel, bool HG_Exportar = false)
        {
            String ExceptionGeneral = String.Empty;
            ConfigurarBotones(true, false, false, false, true);
            List<ProyeccionConsultaE> Modelo = null;
            try
            {
                using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
                {
                    Modelo = Proceso.FiltroConsulta(ProyeccionProcesoModel);

                    // The validation sees both the criteria and the rows found, in mode "I". An
                    // empty string means the results can be shown.
                    ExceptionGeneral = Proceso.ValidacionesProyeccionConsulta(ProyeccionProcesoModel, Modelo, "I");

                    if (!ExceptionGeneral.Equals(String.Empty))
                    {
                        Mensajes.Agregar(ExceptionGeneral, null, ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);

                    }
                    else
                    {
                        ViewBag.Filtro = Modelo;
                        // FirstOrDefault takes the type code from the first row. An empty result
                        // gives the property type's default value instead of throwing.
                        ViewBag.CodProyeccionTipo = Modelo.Select(x=> x.CODPROYECCIONTIPO).FirstOrDefault();
                        // Export runs only on the success path, after the rows are in ViewBag, and
                        // uses the PROYECCIONLIQUIDACION_TCL definition under module "CL".
                        if (HG_Exportar)
                            Exportar("PROYECCIONLIQUIDACION_TCL", "CL");
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any failure, from the query or the validation, shows its message as an error,
                // and the filter view is still returned.
                Mensajes.Agregar(Ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }

            return View(ProyeccionProcesoModel);
        }
    }
}
