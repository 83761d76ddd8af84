/*
 * Lets the signed-in employee review and confirm deliveries of work-issue items. The GET action
 * loads an instructions label and the employee's delivery rows, using the certificate user as the
 * employee code. The POST action gets the same rows back with their checkboxes, marks each checked
 * row with state "R" and passes only the checked rows to DotacionPrc.ActualizarEstado. Both
 * actions show any exception through MostrarMensajes and still render the view.
 */
#region
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;

#endregion

namespace EvbeLio.EL.Controllers
{
    public class DotacionController : HGBaseController
    {
        /// <summary>
        /// Controlador Entrega de la dotación
        /// </summary>
        /// <returns></returns>
        public ActionResult Entrega()
        {
            // A non-numeric certificate user or a data error is shown as a message, and the view
            // renders with whatever ViewBag values were already set.
            try
            {
                using (EstadoOperacionDependenciaBD _dEstado = new EstadoOperacionDependenciaBD(Motor))
                {
                    EVROLIN.HG.BD.UtilHGBD UtilHGBD = new EVROLIN.HG.BD.UtilHGBD(Motor);
                    // The label key "MensajeHELDotacion" is also read by the POST action, so the
                    // instructions stay the same after submitting.
                    ViewBag.TextoIndicaciones = UtilHGBD.ObtenerEtiqueta("MensajeHELDotacion");
                }

                using (EvbeLio.PP.Proceso.DotacionPrc _DotacionPrc = new EvbeLio.PP.Proceso.DotacionPrc(Motor))
                {

                    // decimal.Parse throws FormatException when Motor.Certificado.Usuario is not
                    // numeric, and the catch below reports it.
                    ViewBag.Elementos = _DotacionPrc.FiltrarEntregaPorEmpleado(decimal.Parse(Motor.Certificado.Usuario));
                }

                ViewBag.ENTIDAD = Motor.Certificado.Entidad;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();

        }

        /// <summary>
        /// Acción Entrega de la dotación
        /// </summary>
        /// <returns></returns>
        [HttpPost]


        public ActionResult Entrega(List<DotacionEntregaDetE> Elementos)
        {
            // A null posted list makes Elementos.Count throw, and that error is shown through the
            // catch.
            try
            {
                using (EstadoOperacionDependenciaBD _dEstado = new EstadoOperacionDependenciaBD(Motor))
                {
                    EVROLIN.HG.BD.UtilHGBD UtilHGBD = new EVROLIN.HG.BD.UtilHGBD(Motor);
                    ViewBag.TextoIndicaciones = UtilHGBD.ObtenerEtiqueta("MensajeHELDotacion");
                }

                // The view gets the same list object that the loop below changes, so rows marked
                // "R" show their new state when the page is redrawn.
                ViewBag.Elementos = Elementos;
                
                using (EvbeLio.PP.Proceso.DotacionPrc _DotacionPrc = new EvbeLio.PP.Proceso.DotacionPrc(Motor))
                {
                    DotacionEntregaDetE _DotacionEntregaDetE = null;
                    _DotacionPrc.bEsHumanoEL = true;

                    for (int i = 0; i < Elementos.Count; i++)
                    {
                        if (Elementos[i].EsSeleccionado == true)
                        {
                            // Only checked rows get state "R". Unchecked rows keep their state and
                            // are not sent for update.
                            Elementos[i].ESTADO = "R";
                            if (_DotacionEntregaDetE == null) _DotacionEntregaDetE = Elementos[i];
                        }
                    }

                    // Example: with three rows and only the second checked, iConteo is 1 and only
                    // that row goes to ActualizarEstado. With none checked, iConteo is 0 and only
                    // a warning is shown.
                    int iConteo = Elementos.Where(x => x.EsSeleccionado).Count();
                    if (iConteo == 0)
                    {
                        Mensajes.Agregar(@"No se ha seleccionado ningún periodo de entrega", null, ExcepcionTipo.Advertencia, null);
                        MostrarMensajes(Mensajes);
                    }
                    else
                    {
                        _DotacionPrc.ActualizarEstado(Elementos.Where(x => x.EsSeleccionado).ToList());
                        Mensajes.Agregar(@"Entrega de dotación confirmada exitosamente", null, ExcepcionTipo.Informacion, null);
                        MostrarMensajes(Mensajes);
                    }


                }
                
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();

        }

    }
}
