/*
 * Handles income and withholding certificate requests. GET Filtro fills the year list and loads
 * the employee's requests. POST Filtro starts the consolidation process and redirects back to GET
 * Filtro. CargarPeticiones returns the request list as a partial view. When the session marks an
 * external user, every action builds a UsuarioExterno_M from session entries; otherwise it uses
 * null. That value is passed to each process call along with this.CodEmpleado.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;

using EvbeLio.PE.Web.Controllers;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class CertificadoIngRetController : PrestacionPensionBaseController
    {
        [HttpGet]
        public ActionResult Filtro()
        {
            CertificadoIngRetFiltroViewModel objeto = new CertificadoIngRetFiltroViewModel();
            try
            {
                using (CertificacionIngRetGalbedexPrc objProceso = new CertificacionIngRetGalbedexPrc(Motor))
                {
                    objeto.CodEmpleado = this.CodEmpleado;
                    UsuarioExterno_M usuarioExterno = null;
                    // The null check must come first, because casting a missing session entry to
                    // bool would throw. For internal users usuarioExterno stays null.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExterno = new UsuarioExterno_M
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // The year list is filled before the requests are loaded. If either call
                    // throws, the view still renders, with whatever was set before the failure.
                    CargarListaVigenciaCertificado();
                    objeto.Peticiones = objProceso.CargarPeticiones(objeto.CodEmpleado, usuarioExterno);                  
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
        public ActionResult Filtro(CertificadoIngRetFiltroViewModel modeloFiltro)
        {
            try
            {
                using (CertificacionIngRetGalbedexPrc objProceso = new CertificacionIngRetGalbedexPrc(Motor))
                {
                    modeloFiltro.CodEmpleado = this.CodEmpleado;
                    UsuarioExterno_M usuarioExterno = null;
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExterno = new UsuarioExterno_M
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // This action builds no view. After the process starts, or after errors are
                    // reported, control goes to GET Filtro, which reloads the years and requests.
                    objProceso.IniciarProcesoConsolidacionCertificado(modeloFiltro, usuarioExterno);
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

            // This is a permanent (HTTP 301) redirect to the GET Filtro action.
            return RedirectToActionPermanent("Filtro");
        }

        [HttpGet]
        public PartialViewResult CargarPeticiones(decimal codEmpleado)
        {
            // Stays empty when loading fails, so the partial renders with no rows.
            List<PeticionArchivoCert_M> peticiones = new List<PeticionArchivoCert_M>();
            try
            {
                UsuarioExterno_M usuarioExterno = null;
                if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                {
                    usuarioExterno = new UsuarioExterno_M
                    {
                        UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                        UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                    };
                }
                using (CertificacionIngRetGalbedexPrc objProceso = new CertificacionIngRetGalbedexPrc(Motor))
                {
                    // Requests are loaded for this.CodEmpleado, along with the external-user data
                    // when there is any.
                    peticiones = objProceso.CargarPeticiones(this.CodEmpleado, usuarioExterno);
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
            return PartialView("_PeticionesCertificado", peticiones);
        }

        /// <summary>
        /// Encargado de cargar la lista de vigencias que pueden ser certificados.
        /// </summary>
        private void CargarListaVigenciaCertificado()
        {
            // The newest year offered is the year before the current one.
            int añoActual = DateTime.Now.Year - 1;
            // FILTVIGATRAS sets how many earlier years are offered, and defaults to "10".
            // int.Parse throws on a non-numeric value, and the calling Filtro action catches that.
            int añosGenCert = int.Parse(Motor.LeerConfiguracion2("FILTVIGATRAS", "10"));
            // Range starts at añoActual - añosGenCert and yields añosGenCert + 1 years. With the
            // default 10 and a current year Y, that is Y-11 through Y-1, eleven years, ordered
            // newest first. Each item uses the year string as both Valor and Vigencia.
            var vigencias = Enumerable.Range(añoActual - añosGenCert, añosGenCert + 1).OrderByDescending(x => x).Select(year => new VigenciaItem
            {
                Valor = year.ToString(),
                Vigencia = year.ToString()
            });
            ViewBag.ListaVigencias = CargarSelectList(vigencias, "Vigencia", "Valor", true);
        }
    }
}
