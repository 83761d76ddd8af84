/*
 * Handles creating and editing dotation elements: GET actions render empty forms, and POST actions
 * pass the posted model to a DotacionPrc built on the controller's Motor, then redisplay the form
 * with that model. Exceptions are caught and shown as messages.
 */
#region 1. Using
using System;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EVROLIN.HG.Web.Helpers;
using EvbeLio.CL.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
#endregion

namespace EvbeLio.PP.Web.Areas.Dotacion.Controllers
{
    #region 2. Controller
    public class ElementoController : HGBaseController
    {
        #region 1. Metodo Crear

        public ActionResult Crear()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Crear(ElementoDotacion_MPP Modelo)
        {
            try{ 
            //Proceso
                using (DotacionPrc Prc = new DotacionPrc(this.Motor))
                {
                    // The using block disposes Prc even when Insertar throws.
                    Prc.Insertar(Modelo);
                }
                //Mostrar el mensaje de creacion
                Mensajes.AgregarExitoso("I");
                // Reached only if Insertar succeeded, so the success message never follows a
                // failed insert.
                MostrarMensajes(Mensajes);
            
            }
            catch (Exception ex)
            {
                 MostrarMensajes(ex);
            }
            
            // Both outcomes return the posted model, so the form keeps the user's input.
            return View(Modelo);
        }
        #endregion

        #region 2. Metodo Editar

        public ActionResult Editar()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Editar(ElementoDotacion_MPP Modelo)
        {
            try
            {
                //Proceso
                using (DotacionPrc Prc = new DotacionPrc(this.Motor))
                {
                    // Unlike Crear, a successful update adds no message; only exceptions are
                    // shown.
                    Prc.Actualizar(Modelo);
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(Modelo);
        }
    }

        #endregion
    #endregion
}
