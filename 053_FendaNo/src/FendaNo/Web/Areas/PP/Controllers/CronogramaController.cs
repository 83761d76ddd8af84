/*
 * Lets users search pensioners' payment schedules and assign or remove them per employee or per
 * bank, with separate screens for embargo and cooperative payments. The Filtro actions fill their
 * dropdowns into ViewData and then ask CronogramaPrc to populate the model. The embargo and
 * cooperative POSTs pick between querying and starting an assign/reverse process, depending on
 * which submit field arrived non-blank. JSON endpoints apply or remove schedules for a list of
 * codes and answer Consulta 1, or 0 with the error message. View actions report failures through
 * AgregarMensaje and render the same view again; routing uses the area name Pensionado from the
 * attribute.
 */
#region using

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Pensionado;
using FendaNo.Proceso.Pensionado;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using FendaNo.Web.Controllers;

#endregion

namespace FendaNo.Web.Areas.PP.Controllers
{
    #region Controlado

    /// <summary>
    /// Controlador para la asignación de cronogramas de pago de pensionados
    /// </summary>
    [Area("Pensionado")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class CronogramaController : BaseController
    {
        #region Campos

        private readonly CronogramaPrc _cronogramaPrc;

        #endregion Campos

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CronogramaController(Motor motor) : base(motor)
        {
            this._cronogramaPrc = new CronogramaPrc(this.Motor);
        }

        #endregion Constructor

        #region Acciones Desarrollo

        public async Task<IActionResult> Filtro()
        {
            CronogramaFiltro_M modelo = new CronogramaFiltro_M();
            try
            {
                // Lists load before the model. If one fails, for example because CONEXION_PEN is
                // empty, CargarFiltroInicial is skipped, and the view gets an empty model plus
                // whichever lists were already set.
                await CargarListasPensionados();
                await CargarBancoLista();
                await CargarListaTipoCuenta();
                CargarEstadoLista();
                CargarTipoBusquedaLista();
                await _cronogramaPrc.CargarFiltroInicial(modelo);
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(CronogramaFiltro_M modelo)
        {
            try
            {
                await CargarListasPensionados();
                await CargarBancoLista();
                await CargarListaTipoCuenta();
                CargarEstadoLista();
                CargarTipoBusquedaLista();
                // The POST reloads every list, because ViewData is built anew for each request;
                // only the final call differs, filtering on the posted model.
                await _cronogramaPrc.CargarFiltro(modelo);

            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        public async Task<IActionResult> FiltroEmbargo()
        {
            // The GET renders an empty model and loads no dropdown lists for this screen.
            CronogramaFiltroEmbargo_M modelo = new CronogramaFiltroEmbargo_M();
            try
            {
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> FiltroEmbargo(CronogramaFiltroEmbargo_M modelo)
        {
            try
            {
                // The submit field that arrived non-blank decides the action, and Consultar wins
                // if several are filled. With none filled, the ApplicationException is caught
                // below and the form is shown again with the message.
                if (!string.IsNullOrWhiteSpace(modelo.Consultar))
                {
                    await _cronogramaPrc.CargarFiltroEmbargo(modelo);
                }
                else if (!string.IsNullOrWhiteSpace(modelo.Asignar) || !string.IsNullOrWhiteSpace(modelo.Reversar))
                {
                    // One service call covers both assign and reverse. The returned process code
                    // is formatted with #0, so 123 shows as "123", and the user is then redirected
                    // to the started-process list for process type AH.
                    var codProceso = await _cronogramaPrc.AsignarReversarPagoEmbargo(modelo);
                    AgregarMensaje("Muy bien!", $"El proceso {codProceso:#0} se creó satisfactoriamente.", "success");
                    return RedirectToAction("FiltroIniciado", "Proceso", new {codTipoProceso = "AH"});
                }
                else
                {
                    throw new ApplicationException("Acción desconocida");
                }
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        public async Task<IActionResult> FiltroCooperativa()
        {
            CronogramaFiltroCooperativa_M modelo = new CronogramaFiltroCooperativa_M();
            try
            {
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> FiltroCooperativa(CronogramaFiltroCooperativa_M modelo)
        {
            try
            {
                // Same dispatch as FiltroEmbargo but against the cooperative methods; the redirect
                // goes to the same AH process list.
                if (!string.IsNullOrWhiteSpace(modelo.Consultar))
                {
                    await _cronogramaPrc.CargarFiltroCooperativa(modelo);
                }
                else if (!string.IsNullOrWhiteSpace(modelo.Asignar) || !string.IsNullOrWhiteSpace(modelo.Reversar))
                {
                    var codProceso = await _cronogramaPrc.AsignarReversarPagoCooperativa(modelo);
                    AgregarMensaje("Muy bien!", $"El proceso {codProceso:#0} se creó satisfactoriamente.", "success");
                    return RedirectToAction("FiltroIniciado", "Proceso", new { codTipoProceso = "AH" });
                }
                else
                {
                    throw new ApplicationException("Acción desconocida");
                }
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<JsonResult> AplicarCronogramaEmpleado(string codCronogramaTexto, IEnumerable<string> lista)
        {
            try
            {
                // The schedule code as text and the selected codes as strings are passed unchanged
                // to CronogramaPrc.
                await _cronogramaPrc.AsignarCronogramaEmpleado(codCronogramaTexto, lista);

                return Json(new { Consulta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Consulta = 0, MensajeError = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> AplicarCronogramaBanco(string codCronogramaTexto, string codNominaProceso, IEnumerable<string> lista)
        {
            try
            {
                // The bank variant also takes codNominaProceso and returns a process code, which
                // is sent back to the client in CodProceso.
                var codProceso = await _cronogramaPrc.AsignarCronogramaBanco(codCronogramaTexto, codNominaProceso, lista);
                return Json(new { Consulta = 1, CodProceso = codProceso });
            }
            catch (Exception ex)
            {
                return Json(new { Consulta = 0, MensajeError = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> RemoverCronogramaEmpleado(IEnumerable<string> lista)
        {
            try
            {
                // Unlike removal by bank, removal by employee returns no process code.
                await _cronogramaPrc.RemoverCronogramaEmpleado(lista);

                return Json(new { Consulta = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Consulta = 0, MensajeError = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> RemoverCronogramaBanco(string codNominaProceso, IEnumerable<string> lista)
        {
            try
            {
                var codProceso = await _cronogramaPrc.RemoverCronogramaBanco(codNominaProceso, lista);

                return Json(new { Consulta = 1, CodProceso = codProceso });
            }
            catch (Exception ex)
            {
                return Json(new { Consulta = 0, MensajeError = ex.Message });
            }
        }

        #endregion Acciones Desarrollo

        #region Privados

        private async Task CargarListasPensionados()
        {
            // CONEXION_PEN names the pensioners' connection. An empty or missing setting (default
            // "") aborts the whole calling action with an ApplicationException.
            var codConexionPensionados = this.Motor.LeerConfiguracion2("CONEXION_PEN", "");
            if (string.IsNullOrWhiteSpace(codConexionPensionados)) throw new ApplicationException("No fue posible obtener la conexión de pensionados");
            var dic = await this.CargarLista(codConexionPensionados, "ESQUEMA_TCL", "CODESQUEMA", "ESQUEMA", "");
            // The dictionary from CargarLista is reshaped into objects with CODIGO and DESCRIPCION
            // properties, so SelectList can bind by those names.
            var lista = dic.Select(x => new { CODIGO = x.Key, DESCRIPCION = x.Value });
            ViewData["EsquemaLista"] = new SelectList(lista, "CODIGO", "DESCRIPCION");
        }

        private async Task CargarBancoLista()
        {
            // CargarListaFM is generic over the model type; SelectList then reads CODBANCO and
            // BANCO from each Banco_MFM.
            var lista = await this.CargarListaFM<Banco_MFM>();
            ViewData["BancoLista"] = new SelectList(lista, "CODBANCO", "BANCO");
        }

        private void CargarEstadoLista()
        {
            List<SelectListItem> lista = new List<SelectListItem>();

            // Each state uses its enum member name as both text and value, so PLANIFICADO shows
            // and posts as "PLANIFICADO". The list order is the order of these Add calls.
            lista.Add(new SelectListItem(EnumEstadoEnCronograma.CONCILIADOSP.ToString(), EnumEstadoEnCronograma.CONCILIADOSP.ToString()));
            lista.Add(new SelectListItem(EnumEstadoEnCronograma.PLANIFICADO.ToString(), EnumEstadoEnCronograma.PLANIFICADO.ToString()));
            lista.Add(new SelectListItem(EnumEstadoEnCronograma.FICTICIO.ToString(), EnumEstadoEnCronograma.FICTICIO.ToString()));
            ViewData["EstadoLista"] = lista;
        }

        private void CargarTipoBusquedaLista()
        {
            List<SelectListItem> lista = new List<SelectListItem>();

            // The third argument marks Empleado as selected, so EMP is the default search type.
            lista.Add(new SelectListItem("Empleado", "EMP", true));
            lista.Add(new SelectListItem("Banco", "BAN"));
            ViewData["TipoBusquedaLista"] = lista;
        }

        #endregion Privados

        #region Tipo Cuenta

        private async Task CargarListaTipoCuenta()
        {
            // Same guard as CargarListasPensionados, here on the CONEXION_GEN setting.
            var codConexionGeneral = this.Motor.LeerConfiguracion2("CONEXION_GEN", "");
            if (string.IsNullOrWhiteSpace(codConexionGeneral)) throw new ApplicationException("No fue posible obtener la conexión de pensionados");

            var dic = await CargarLista(codConexionGeneral, "CUENTATIPO_TPP", "CODCUENTATIPO", "CUENTATIPO", "");
            var lista = dic.Select(x => new { CODIGO = x.Key, DESCRIPCION = x.Value });
            // Entries whose code converts to 0 are dropped, so codes 0, 1, 2 leave 1 and 2.
            // Convert.ToInt32 needs every code to be numeric, and the filter runs when the
            // sequence is enumerated, not at this line.
            lista = lista.Where(x => Convert.ToInt32(x.CODIGO) != 0);
            ViewData["TipoCuenta"] = new SelectList(lista, "CODIGO", "DESCRIPCION");
        }

        #endregion Tipo Cuenta
    }

    #endregion Controlado
}
