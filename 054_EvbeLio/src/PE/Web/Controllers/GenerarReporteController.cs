/*
 * Turns a registry report request bound from the query string into a stored petition and reports
 * its code as an informational message. It then sends the user back to the bulk filter screen
 * whatever the outcome.
 */
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using System;
using System.Web.Mvc;

namespace EvbeLio.PE.Web.Controllers
{
    public class GenerarReporteController : PEBaseController
    {
        [HttpGet]
        public ActionResult RegistraduriaPorCedulas(SolicitudReporteRegistraduria_M modelo)
        {
            try
            {
                ViewBag.EsPensionado = Motor.LeerConfiguracion(6425, "N") == "S";
                decimal? codPeticion = null;
                using (GenerarReportePrc GenerarReportePrc = new GenerarReportePrc(Motor))
                {
                    codPeticion = GenerarReportePrc.GenerarPeticionReporteRegistraduria(modelo);
                }
                Mensajes.Agregar(string.Format("La petición ha sido generado con el código: {0}", codPeticion), Tipo: ExcepcionTipo.Informativo);
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached on success and after both catch blocks, so failures show up only as the
            // alert or error message queued above.
            return RedirectToAction("FiltroMasivo", "Registraduria");
        }
    }
}
