/*
 * Lets an employee request cesantías and interest certificates and see their requests. GET Filtro
 * and CargarPeticiones load the request list for this.CodEmpleado. POST Filtro first loads FNA
 * interest details by the employee's document, then starts the certificate process and reloads the
 * list. Every action creates its own process objects over Motor inside using blocks.
 * ApplicationException messages go through Mensajes, other exceptions through MostrarMensajes, and
 * the view is still returned.
 */
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;


using EvbeLio.PE.Web.Controllers;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class CertificadoCesantiaseInteresesController : PrestacionPensionBaseController
    {
        [HttpGet]
        public ActionResult Filtro()
        {
            CertCesantiaseInteresesVM objeto = new CertCesantiaseInteresesVM();
            try
            {
                using (CertCesantiaseInteresesPrc objProceso = new CertCesantiaseInteresesPrc(Motor))
                {
                    // The employee code comes from the base controller, so the view model always
                    // carries the current user's code.
                    objeto.CodEmpleado = this.CodEmpleado;
                    objeto.Peticiones = objProceso.CargarPeticionesCertificadoCI(objeto.CodEmpleado);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(objeto);
        }

        [HttpPost]
        public ActionResult Filtro(CertCesantiaseInteresesVM modeloFiltro)
        {
            try
            {
                using (InteresesCesantiasPrc objProceso = new InteresesCesantiasPrc(Motor))
                using (CertCesantiaseInteresesPrc objProcesoCert = new CertCesantiaseInteresesPrc(Motor))
                {
                    modeloFiltro.CodEmpleado = this.CodEmpleado;
                    // NumeroDocumento is converted to decimal here, so a non-numeric document
                    // number throws FormatException. The general catch below reports it, and the
                    // certificate process never starts.
                    objProceso.CargarInteresesFNADet(this.CodTipoDocumento, Convert.ToDecimal(this.NumeroDocumento));
                    objProcesoCert.IniciarProcesoCertificado(modeloFiltro);
                    // The list is reloaded after the process starts, so the returned view shows
                    // the requests as they stand after this post.
                    modeloFiltro.Peticiones = objProcesoCert.CargarPeticionesCertificadoCI(modeloFiltro.CodEmpleado);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modeloFiltro);
        }

        [HttpGet]
        public PartialViewResult CargarPeticiones(decimal codEmpleado)
        {
            
            // Stays empty if loading fails, so the partial renders with no rows.
            List<PeticionArchivoCertCes_M> objPeticiones = new List<PeticionArchivoCertCes_M>();
            try
            {
                using (CertCesantiaseInteresesPrc objProceso = new CertCesantiaseInteresesPrc(Motor))
                {
                    // The list is loaded for this.CodEmpleado from the base controller.
                    objPeticiones = objProceso.CargarPeticionesCertificadoCI(this.CodEmpleado);                  
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return PartialView("_PeticionesCertificadoCI", objPeticiones);
        }
    }
}
