/*
 * Serves the FM area's reprocessing screens: uploading and confirming a payment file, consulting
 * entries, editing, notifying, returning and approving beneficiaries, and assigning or removing
 * schedules for benefits. Each action hands the work to ReprocesoPrc, built on the same Motor
 * given to the base controller, and returns a view, a partial view or a JSON object. Command
 * actions answer 1 on success and 0 plus the exception message on failure. The Filtro post runs in
 * steps: SubirArchivo puts the parsed rows into a JSON string on the view model, and Confirmar
 * reads that string back, so a confirm depends on an earlier upload round trip. Dropdown data
 * travels in ViewData and ViewBag, and several helpers wait on async list loads through Result.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using FendaNo.Web.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ReprocesoController : BaseController
    {
        private readonly CronogramaPrc  _cronogramaPrc;
        private readonly ReprocesoPrc _reprocesoPrc;

        public ReprocesoController(Motor motor):base(motor)
        {
            _cronogramaPrc = new CronogramaPrc(motor);
            _reprocesoPrc = new ReprocesoPrc(motor);
        }

        /// <summary>
        /// Shows an empty filter with only the schedule-type dropdown loaded; a failure while
        /// loading becomes a page message instead of an error page.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            var filtro = new ReprocesoCronogramaFiltroViewModel();
            try
            {
                await CargarTipoCronogramaLista();
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(ReprocesoCronogramaFiltroViewModel filtro)
        {
            try
            {
                filtro.CodCronogramaTexto = filtro.CodCronogramaTexto.Trim();
                switch (filtro.Opcion)
                {
                    case "Consultar":
                        // Consultar only brings back entries in the INICIADO state.
                        var modelo = await _reprocesoPrc.ConsultarReproceso(filtro, EnumEstadoEmbargo.INICIADO);
                        filtro.FiltroLista = modelo;
                        var datos = JsonConvert.SerializeObject(modelo);
                        break;
                    case "SubirArchivo":
                        // Only the upload branch checks validation; an invalid model leaves the
                        // switch and the view shows the validation errors.
                        if (!ModelState.IsValid) break;
                        if (filtro.Archivo == null)
                        {
                            throw new ApplicationException("Debe seleccionar un archivo");
                        }
                        var datosReproceso = await _reprocesoPrc.CargarDatos(filtro);
                        filtro.FiltroLista = datosReproceso;
                        // The parsed rows are kept as JSON on the model so the page can post them
                        // back with Confirmar; this string is the only thing that carries the
                        // uploaded rows to the next request.
                        var datosJson = JsonConvert.SerializeObject(datosReproceso);
                        filtro.FiltroListaString = datosJson;
                        break;
                    case "Confirmar":
                        if (string.IsNullOrEmpty(filtro.Voucher)) throw new ApplicationException("Por favor digite el numero de voucher");
                        // Rebuilds the row list from the string the upload step stored, so
                        // Confirmar needs that string to be posted back.
                        filtro.FiltroLista = JsonConvert.DeserializeObject<List<ReprocesoItem>>(filtro.FiltroListaString);
                        _reprocesoPrc.ConfirmarArchivoPago(filtro);
                        // Switches to Consultar and runs this same action again, so FiltroLista is
                        // replaced with the current INICIADO entries. The nested call's view
                        // result is thrown away; only its changes to filtro are kept.
                        filtro.Opcion = "Consultar";
                        await Filtro(filtro);
                        break;
                }
            }
            catch (ApplicationException aex)
            {
                AgregarMensaje(aex);
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }
            // Runs after every branch and after caught errors, because the view needs the
            // schedule-type dropdown even when the request failed.
            await CargarTipoCronogramaLista();
            return View(filtro);
        }

        private async Task CargarTipoCronogramaLista()
        {
            var lista = await CargarListaFM<TipoCronograma_MFM>();
            // The view reads this list under the TipoCronogramaLista key, with CODTIPOCRONOGRAMA
            // as the value and TIPOCRONOGRAMA as the text.
            ViewData["TipoCronogramaLista"] = new SelectList(lista, "CODTIPOCRONOGRAMA", "TIPOCRONOGRAMA");
        }

        /// <summary>
        /// Returns HTML from the _Beneficiario partial on success but JSON with Respuesta 0 on
        /// failure, so the caller has to tell the two response kinds apart.
        /// </summary>
        public ActionResult EditarBeneficiario(decimal codReprocesoDet, bool intCesantias = false)
        {
            try
            {
                AuxilioBeneficiario_M beneficiario = new AuxilioBeneficiario_M();
                beneficiario = _reprocesoPrc.CargaBeneficiario(codReprocesoDet, intCesantias);                
                CargarListas();
                // The bank dropdown here comes from the beneficiary's own BancoLista, not from the
                // catalog filtered by payment type.
                CargarListaBancoEntidad(beneficiario.BancoLista);
                return PartialView("_Beneficiario", beneficiario);
            }
            catch (ApplicationException aex)
            {
                return Json(new { Respuesta = 0, Mensaje = aex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }

        }

        [HttpPost]
        public JsonResult ActualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {

            try
            {
                _reprocesoPrc.ActualizarBeneficiario(modelo);
                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpGet]
        public ActionResult FiltrarListaBanco(decimal codTipoPago = 0)
        {
            // With the default codTipoPago of 0, CargarListaBanco takes its third alias branch, so
            // the returned bank list is still filtered whenever that alias has a value.
            CargarListaBanco(codTipoPago);
            return Json(ViewBag.ListaListaBanco);
        }

        [HttpGet]
        public ActionResult FiltrarListaTipoCuenta(decimal codTipoPago = 0)
        {
            // With codTipoPago 0 no alias is read, so every account type is returned.
            CargarListaTipoCuenta(codTipoPago);
            return Json(ViewBag.ListaTipoCuenta);
        }

        [HttpGet]
        public JsonResult EnviarNotificacion(int codReprocesoDet)
        {
            try
            {
                ReprocesoItem datos = _reprocesoPrc.EnviarNotificacion(codReprocesoDet);
                // On success, Mensaje carries the e-mail address from the item the process
                // returns.
                return Json(new { Respuesta = 1, Mensaje = datos.Email });
            }
            catch (Exception ex)
            {
                // Besides the JSON reply, the error is also queued as a page message.
                AgregarMensaje(ex);
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// DevolverSed and DevolverSolicitante take the same ReprocesoDevolucionSed model and
        /// differ only in the process method they call.
        /// </summary>
        [HttpPost]
        public JsonResult DevolverSed(ReprocesoDevolucionSed reprocesoDevolucionSed)
        {
            try
            {                
                _reprocesoPrc.DevolverSed(reprocesoDevolucionSed);
                return Json(new { Respuesta = 1});
            }
            catch (Exception ex)
            {                
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        public JsonResult DevolverSolicitante(ReprocesoDevolucionSed reprocesoDevolucionSed)
        {
            try
            {
                _reprocesoPrc.DevolverSolicitante(reprocesoDevolucionSed);
                return Json(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Has no verb attribute, so routing lets any HTTP method reach it.
        /// </summary>
        public ActionResult AprobarParaPago(decimal codReprocesoDet, bool intCesantias = false)
        {
            try
            {
                _reprocesoPrc.AprobarParaPago(codReprocesoDet, intCesantias);
                return Json(new
                {
                    Respuesta = 1
                });
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Returns an empty filter model; no dropdowns are loaded for this screen.
        /// </summary>
        public async Task<IActionResult> FiltroEjecutarReproceso()
        {
            var filtro = new EjecutarReprocesoFiltroViewModel();
            try
            {

            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> FiltroEjecutarReproceso(EjecutarReprocesoFiltroViewModel filtro)
        {
            try
            {
                // A base schedule code is required before the query runs; the exception becomes a
                // page message and the view is shown without results.
                if (string.IsNullOrEmpty(filtro.CodCronogramaTextoFiltro))
                    throw new ApplicationException("El cronograma base no puede estar vacio");

                var datos = _reprocesoPrc.ConsultarAplicarReproceso(filtro);
                filtro.FiltroLista = datos;
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }
            return View(filtro);
        }

        /// <summary>
        /// Replies with Resultado and Message keys, not the Respuesta and Mensaje keys used by the
        /// other JSON actions. Both catch blocks give the same shape.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AplicarCronogramaSeleccionado(string codCronogramaTexto,
                                                                   IEnumerable<string> prestacionLista)
        {
            try
            {
                await _reprocesoPrc.AsignarPago(codCronogramaTexto, prestacionLista);
                return Json(new { Resultado = 1 });
            }
            catch (ApplicationException ex)
            {
                return Json(new { Resultado = 0, ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, ex.Message });
            }
        }

        /// <summary>
        /// Mirrors AplicarCronogramaSeleccionado, but calls RemoverPago on the same schedule code
        /// and benefit list.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> RemoverCronogramaSeleccionado(string codCronogramaTexto,
                                                           IEnumerable<string> prestacionLista)
        {
            try
            {
                await _reprocesoPrc.RemoverPago(codCronogramaTexto, prestacionLista);
                return Json(new { Resultado = 1 });
            }
            catch (ApplicationException ex)
            {
                return Json(new { Resultado = 0, ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, ex.Message });
            }
        }

        /// <summary>
        /// On failure the view is still rendered, with an empty ReprocesoItem if the query threw
        /// and possibly without some dropdowns.
        /// </summary>
        [HttpGet]
        public ActionResult ConsultarPension(decimal codReprocesoDet)
        {
            var filtro = new ReprocesoItem();
            try
            {
                filtro = _reprocesoPrc.ConsultarPensionado(codReprocesoDet);
                
                CargarListas();
                CargarListaBancoEntidad(filtro.BancoLista);
            }
            catch (ApplicationException aex)
            {
                AgregarMensaje(aex);
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }
            return View(filtro);
        }

        private void CargarListas()
        {
            CargarListaTipoDocumento();
            // A call with no argument binds to the parameterless overload, because C# prefers the
            // candidate that needs no optional arguments filled in, so this list is never filtered
            // by payment type.
            CargarListaTipoCuenta();
            CargarListaTipoPago();
            CargarListaSucursal();
        }
        private void CargarListaSucursal()
        {

            var lista = _reprocesoPrc.CargarListaSucursalPensionados();
            var listaSelectList = new SelectList(lista, "CODBANCOSUCURSAL", "BANCOSUCURSAL");

            // The placeholder with an empty value comes first; Union yields the first sequence's
            // items before those of the second.
            var vacio = new List<SelectListItem>() { new SelectListItem { Value = "", Text = "(seleccionar)" } };
            ViewBag.ListaBancoSucursalPensionado = vacio.Union(listaSelectList);
            
        }
        private void CargarListaTipoDocumento()
        {
            // Waits on the async load through Result, which blocks this request thread until the
            // list arrives.
            var lista = CargarListaPE<TipoDocumento_MPP>().Result;
            ViewBag.ListaTipoDocumento = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
            // The same list is exposed under two ViewBag keys, each with its own SelectList
            // instance.
            ViewBag.ListaTipoDocumentoTodos = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }
        private void CargarListaBancoEntidad(List<Banco_MH> listaBanco)
        {
            ViewBag.ListaListaBanco = new SelectList(listaBanco, "CODBANCO", "BANCO");
        }

        private void CargarListaTipoCuenta()
        {
            var lista = CargarListaPE<CuentaTipo_MPP>().Result;
            ViewBag.ListaTipoCuenta = new SelectList(lista, "CODCUENTATIPO", "CUENTATIPO");
        }

        private void CargarListaTipoPago()
        {
            var lista = CargarListaFM<TipoPago_MFM>().Result;
            ViewBag.ListaTipoPago = new SelectList(lista, "CODTIPOPAGO", "TIPOPAGO");
        }

        private void CargarListaBanco(decimal codTipoPago = 0)
        {
            string filtro = string.Empty;
            // Picks which PREAUXCONF alias supplies the allowed bank codes: payment type 1 and 2
            // each have their own key, and any other value, including 0, uses the third key.
            if (codTipoPago == 1)
            {
                filtro = _reprocesoPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBACO");
                
            }
            else if (codTipoPago == 2)
            {
                filtro = _reprocesoPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAVE");

            }
            else
            {
                filtro = _reprocesoPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAOM");
            }
          
            

            var lista = CargarListaPE<Banco_MPE>();
            IEnumerable<Banco_MPE> listaFiltrada = lista.Result;
            // Uses a substring test on the alias text. For example, with "10,25", banks 10 and 25
            // pass, and so does any bank whose code text appears inside that string, such as 1 or
            // 5. An empty alias leaves every bank in the list.
            if (filtro != "")
                listaFiltrada = listaFiltrada.Where(x => (filtro.Contains(x.CODBANCO.ToString()))).ToList();           
          
           ViewBag.ListaListaBanco = new SelectList(listaFiltrada, "CODBANCO", "BANCO");
           
           
        }

        /// <summary>
        /// Only payment types 1 and 2 have an alias; any other value leaves the filter empty.
        /// </summary>
        private void CargarListaTipoCuenta(decimal codTipoPago = 0)
        {
            string filtro = string.Empty;
            if (codTipoPago == 1)
            {
                filtro = _reprocesoPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLITCCO");

            }
            else if (codTipoPago == 2)
            {
                filtro = _reprocesoPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLITCVE");

            }

            var lista = CargarListaPE<CuentaTipo_MPP>();
            IEnumerable<CuentaTipo_MPP> listaFiltrada = lista.Result;
            // Same substring rule as the bank filter: an account type stays when its code text
            // occurs anywhere in the alias value.
            if (filtro != "")
                listaFiltrada = listaFiltrada.Where(x => (filtro.Contains(x.CODCUENTATIPO.ToString()))).ToList();
            
            ViewBag.ListaTipoCuenta = new SelectList(listaFiltrada, "CODCUENTATIPO", "CUENTATIPO");
        }
    }
}
