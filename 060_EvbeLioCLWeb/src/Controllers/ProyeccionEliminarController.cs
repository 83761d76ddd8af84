/*
 * Deletes the catalog data of a projection process. GET Eliminar renders the screen with only the
 * last toolbar flag set and mode "I". POST EliminarProyeccion validates the process code and then
 * deletes by that code. It always answers JSON with a numeric Resultado, 1 on success and 0 on
 * failure, plus a message.
 */
using System;
using System.Web.Mvc;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;

namespace EvbeLio.CL.Web.Controllers
{
    public class ProyeccionEliminarController : HGBaseController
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
        /// Metodo al cargar la vista Eliminar
        /// </summary>
        /// <returns></returns>
        public ActionResult Eliminar()
        {
            try
            {
                ConfigurarBotones(false, false, false, false, true);

                ViewBag.Modo = "I";

            }
            catch (Exception Ex)
            {
                MostrarMensajes(Ex);
            }
            return View();
        }
        /// <summary>
        /// Elimina los catalogos de la proyeccion
        /// </summary>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EliminarProyeccion(EliminarProyeccion_E Modelo)
        {
            try
            {
                using (ProyeccionNominaPrc Proceso = new ProyeccionNominaPrc(Motor))
                {
                    // Validation comes first. If it throws, the delete line is never reached and
                    // nothing is removed.
                    Proceso.ValidarEliminacion(Modelo.CODPROYECCIONPROCESO);
                    // EliminarProyeccion takes the code as text, so it is converted with ToString
                    // here, while validation received the original value.
                    Proceso.EliminarProyeccion(Modelo.CODPROYECCIONPROCESO.ToString());
                }
                return Json(new { Resultado = 1, Mensaje = "El proceso de eliminacion se ejecuto correctamente." });
            }
            catch (ApplicationException Ex)
            {
                // Validation or business errors are queued and returned with their own message.
                // Unexpected exceptions go through MostrarMensajes(Exception) and still return
                // their message in the JSON.
                Mensajes.Agregar(Ex.Message, null, ExcepcionTipo.Error);
                return Json(new { Resultado = 0, Mensaje = Ex.Message });
            }
            catch (Exception Ex)
            {
                MostrarMensajes(Ex);
                return Json(new { Resultado = 0, Mensaje = Ex.Message });
            }
        }
    }
}
