/*
 * An MVC controller that starts a data synchronization from a form and supports an affiliate
 * lookup on that form. The GET action shows an empty model. The POST action requires at least one
 * option, builds a readable description and five positional parameters, then branches. With an
 * affiliate code it runs the process inside this request and reports its final state. Without a
 * code it only inserts a process record with code "FMSD" and JSON parameters, then reports that
 * record's number. Messages collect in Mensajes and are shown before redirecting; any exception is
 * shown instead and the form is redisplayed.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web;

namespace EvbeLio.FM.Web.Controllers
{
    public class SincronizarDatosController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs before every action in this controller, after the base setup, and passes false
            // for all five flags.
            ConfigurarBotones(false, false, false, false, false);
        }

        public ActionResult Ejecutar()
        {
            return View(new Ejecutar_M());
        }

        [HttpPost]
        public ActionResult Ejecutar(Ejecutar_M modelo)
        {
            try
            {
                using (SincronizarDatosPrc prcSincronizar = new SincronizarDatosPrc(Motor))
                {
                    using (SincronizarDatosProcesoPrc procesoPrc = new SincronizarDatosProcesoPrc(Motor))
                    {
                        using (ProcesoEstadoBD prcBD = new ProcesoEstadoBD(Motor))
                        {
                            // With no option checked, this exception is caught below, shown to the
                            // user, and the posted model is redisplayed.
                            if (!modelo.AplicarEmbargos && !modelo.AplicarTerceros && !modelo.AplicarFactores)
                                throw new ApplicationException("Debe seleccionar al menos una opción para sincronizar.");

                            string afiliado = modelo.CodAfiliado.HasValue ? $" Afiliado={modelo.CodAfiliado.Value}." : "";
                            // Each fragment is empty when its flag is false, so the inner ternary
                            // only ever yields "1" and only checked options appear. For example,
                            // affiliate 125 with only embargos checked gives "Sincronizar datos.
                            // Afiliado=125. Aplica Embargos=1".
                            string sincronizarTodo = modelo.SincronizarTodo ? " Sincronizar Todo=" + (modelo.SincronizarTodo ? "1" : "0") : "";
                            string aplicaEmbargos = modelo.AplicarEmbargos ? " Aplica Embargos=" + (modelo.AplicarEmbargos ? "1" : "0") : "";
                            string aplicaTerceros = modelo.AplicarTerceros ? " Aplica Terceros=" + (modelo.AplicarTerceros ? "1" : "0") : "";
                            string aplicaFactores = modelo.AplicarFactores ? " Aplica Factores=" + (modelo.AplicarFactores ? "1" : "0") : "";
                            string descripcion = $"Sincronizar datos.{afiliado}{sincronizarTodo}{aplicaEmbargos}{aplicaTerceros}{aplicaFactores}";

                            // Only the single-affiliate case runs the process synchronously here;
                            // the other branch just inserts a record.
                            if (modelo.CodAfiliado.HasValue)
                            {
                                // Position 0 is the affiliate as type "N", and positions 1 to 4
                                // are the four flags as type "C" holding "1" or "0". The "#0"
                                // format writes at least one digit and no group separators.
                                List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>()
                                {
                                    new ProcesoFMParametro(){ Posicion = 0, Tipo = "N", Valor = modelo.CodAfiliado.Value.ToString("#0")},
                                    new ProcesoFMParametro(){ Posicion = 1, Tipo = "C", Valor = modelo.SincronizarTodo ? "1" : "0"},
                                    new ProcesoFMParametro(){ Posicion = 2, Tipo = "C", Valor = modelo.AplicarEmbargos ? "1" : "0"},
                                    new ProcesoFMParametro(){ Posicion = 3, Tipo = "C", Valor = modelo.AplicarTerceros ? "1" : "0"},
                                    new ProcesoFMParametro(){ Posicion = 4, Tipo = "C", Valor = modelo.AplicarFactores ? "1" : "0"}
                                };
                                long nroSincronizacion = procesoPrc.Inicializar(descripcion, parametros);
                                procesoPrc.Ejecutar();
                                // The returned text packs the state into its first character and
                                // the message into the rest. "T" becomes a normal message and any
                                // other letter an error. An empty string would make Substring
                                // throw, which the catch handles.
                                string proceso = prcSincronizar.ProcesoEstadoDescripcion(nroSincronizacion);
                                string estado = proceso.Substring(0, 1);
                                string resultado = proceso.Substring(1);
                                if (estado == "T")
                                    Mensajes.Agregar(resultado);
                                else
                                    Mensajes.Agregar(resultado, null, ExcepcionTipo.Error, null);
                            }
                            else
                            {
                                // This has the same layout as the affiliate branch, except
                                // position 0 holds "0" in place of an affiliate code.
                                List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>()
                                {
                                    new ProcesoFMParametro(){ Posicion = 0, Tipo = "N", Valor = "0"},
                                    new ProcesoFMParametro(){ Posicion = 1, Tipo = "C", Valor = modelo.SincronizarTodo ? "1" : "0"},
                                    new ProcesoFMParametro(){ Posicion = 2, Tipo = "C", Valor = modelo.AplicarEmbargos ? "1" : "0"},
                                    new ProcesoFMParametro(){ Posicion = 3, Tipo = "C", Valor = modelo.AplicarTerceros ? "1" : "0"},
                                    new ProcesoFMParametro(){ Posicion = 4, Tipo = "C", Valor = modelo.AplicarFactores ? "1" : "0"}
                                };
                                string jsonParametros = JsonConvert.SerializeObject(parametros);
                                // The JSON-serialized parameter list is stored with the process
                                // code "FMSD". Nothing is executed here, and only the new number
                                // is reported.
                                long nroSincronizacion = prcBD.Insertar(descripcion, "FMSD", jsonParametros);
                                Mensajes.Agregar($"Se inició el proceso número {nroSincronizacion}");
                            }

                            MostrarMensajes(Mensajes);
                            // On success, redirecting to the GET action reloads an empty form, so
                            // a browser refresh does not post again.
                            return RedirectToAction("Ejecutar");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // This is reached only after an exception, so the user's posted choices stay in the
            // form alongside the error.
            return View(modelo);
        }

        #region Buscar Afiliado

        /// <summary>
        /// Renders the shared "Buscar" partial, with the field names feeding both the generated
        /// script and the inputs. The defaults match this form's CodAfiliado field, and
        /// NombreAccion points the partial at BuscarAfiliadoDescripcion for resolving a typed code.
        /// </summary>
        public PartialViewResult BuscarAfiliado(string CampoCodigo = "CodAfiliado", string CampoDescripcion = "Afiliado", string CodAfiliado = "", string Afiliado = "",
            string CampoEtiqueta = "Afiliado", bool EsRequerido = false)
        {
            ViewBag.JsBuscar = BuscarPEJs.BuscarAfiliado(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodAfiliado;
            ViewBag.Descripcion = Afiliado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarAfiliadoDescripcion");
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarAfiliadoDescripcion(string Codigo)
        {
            string descripcion = string.Empty;
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc clasesPrc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                // A null, empty or whitespace code skips ValidarAfiliado and returns an empty
                // string.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = clasesPrc.ValidarAfiliado(Codigo);
            }
            return Content(descripcion);
        }

        #endregion
    }
}
