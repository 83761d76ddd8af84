/*
 * Fills ViewBag drop-down lists and serves the private-fund history of a prestación: a JSON save
 * action, a partial view for adding an entry, and a partial list that, on final approval, totals
 * days and weeks and stores the day total. Both the save and the list actions load the
 * prestación's pension regime and compare it with the configured LEY33DE1985 regime codes. If it
 * matches, the save rejects fund codes listed under CODFONPRIVADO and the list drops them. Errors
 * inside these actions' try blocks come back as codigo 0 in JSON or as ViewBag.MensajeError.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace EvbeLio.FM.Web.Controllers
{


    public partial class PrestacionOTController : PEBaseController
    {
        private void CargarListaTipoFallo(bool agregarItemSeleccionar = false)
        {
            // Code 0 is left out of the failure types and the rest are sorted by code before the
            // select list is built.
            var lista = CargarListaPE<TipoOTFallo_MPE>(x => x.CODTIPOFALLO != 0).OrderBy(x => x.CODTIPOFALLO);

            ViewBag.ListaTipoFallo = CargarSelectList(lista, nameof(TipoOTFallo_MPE.CODTIPOFALLO), nameof(TipoOTFallo_MPE.TIPOFALLO), agregarItemSeleccionar: true);

        }

        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {

            // Reads the PREPENTIPDOC setting, passing "1" as the second argument; the value
            // narrows which document types CargarListaTipoDocumento returns.
            string tipoDocumento = PrestacionPensionPrc.ConfiguracionPrestacionPension(base.Motor, "PREPENTIPDOC", "1");


            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(base.Motor))
            {
                var lista = Prc.CargarListaTipoDocumento(tipoDocumento, agregarItemSeleccionar: agregarItemSeleccionar);

                // CargarListaTipoDocumentoTodos writes this same ViewBag key without the setting's
                // filter, so whichever runs last sets the list the view sees.
                ViewBag.ListaTipoDocumento = this.DataSourceASelectList(lista.DataSource);
            }

        }

        private void CargarListaInstancia(bool agregarItemSeleccionar = false)
        {
            var lista = CargarListaPE<TipoInstanciaOT_MPE>(x => x.CODTIPOINSTANCIA != 0).OrderBy(x => x.CODTIPOINSTANCIA);

            ViewBag.ListaInstancia = CargarSelectList(lista, nameof(TipoInstanciaOT_MPE.CODTIPOINSTANCIA), nameof(TipoInstanciaOT_MPE.TIPOINSTANCIA), agregarItemSeleccionar: true);
        }

        private void CargarListaTipoDocumentoTodos(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(base.Motor))
            {
                var lista = Prc.CargarListaTipoDocumento(agregarItemSeleccionar: agregarItemSeleccionar);

                ViewBag.ListaTipoDocumento = this.DataSourceASelectList(lista.DataSource);
            }
            
        }

        private void CargarListaFondoPrivado(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(base.Motor))
            {
                var lista = prc.CargarListaFondoPrivado(agregarItemSeleccionar: agregarItemSeleccionar);
                ViewBag.ListaFondoPrivado = this.DataSourceASelectList(lista.DataSource);
            }
        }


        [HttpPost]
        public JsonResult GuardarHistoriaFondoPrivado(HistoriaOTFondoPrivado_M modelo)
        {
            try
            {
                using (PrestacionOTPrc prc = new PrestacionOTPrc(base.Motor))
                {
                    using (PrestacionPensionPrc ppPrc = new PrestacionPensionPrc(base.Motor))
                    {
                        CargarListaFondoPrivado(true);

                        var prestacionInfo = prc.SeleccionarPrestacionInfo(modelo.CodPrestacion);

                        if (prestacionInfo == null)
                            throw new ApplicationException("No se encontró información para validar el régimen de pensión.");

                        var regimen = prestacionInfo.CODREGIMENPENSION;

                        var fondosprivados = ppPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                        var regimenValida = ppPrc.ObtenerArrayDecimal("LEY33DE1985", "202");

                        // The fund is rejected only when all three checks hold: its code is in the
                        // CODFONPRIVADO array, the regime has a value, and that value is in the
                        // LEY33DE1985 array. A prestación with a null regime never hits this
                        // rejection.
                        if (fondosprivados.Contains(modelo.CodFondoPrivado) && regimen.HasValue && regimenValida.Contains(regimen.Value))
                            throw new ApplicationException("Fondo no válido.");

                        var prestacion = prc.SeleccionarPrestacionPen(modelo.CodPrestacion);
                        var tipoPOTPrc = prc.SeleccionarTipoPrestacionOT(prestacion.CODTIPOPRESTACION).CODHOMOLOGO.GetValueOrDefault();

                        // The status date is required because it is passed as the reference date
                        // when the history entry is stored.
                        if (prestacion.FECHASTATUS == null)
                            throw new ApplicationException("Seleccionar Fecha Status");

                        prc.GuardarHistoriaFondoPrivado(modelo, prestacion.FECHASTATUS.Value);
                    }
                }

                // The client reads codigo 1 as success; the catch returns codigo 0 with the
                // exception text in mensaje.
                return Json(new { codigo = 1 });
            }

            catch (Exception ex)
            {
                return Json(new { codigo = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Hands the partial view a new empty model, plus the EsFalloOT flag and the fund list its
        /// form needs.
        /// </summary>
        public ActionResult AdicionarHistoriaFondoPrivado(bool esFalloOT)
        {
            HistoriaOTFondoPrivado_M modelo = new HistoriaOTFondoPrivado_M();
            ViewBag.EsFalloOT = esFalloOT;
            CargarListaFondoPrivado(true);

            return PartialView("_HistoriaFondoPrivado", modelo);
        }

        public ActionResult CargarHistoriaFondosPrivados(decimal codPrestacion, string esAprobacionFinal, bool esFalloOT)
        {

            List<HistoriaOTFondoPrivado_M> lista = new List<HistoriaOTFondoPrivado_M>();

            ViewBag.EsFalloOT = esFalloOT;

            try
            {

                using (PrestacionOTPrc prc = new PrestacionOTPrc(base.Motor))
                {
                    using (PrestacionPensionPrc ppPrc = new PrestacionPensionPrc(base.Motor))
                    {
                        lista = prc.CargarHistoriaFondosPrivados(codPrestacion);

                        // tdfp stays null unless the final-approval branch finds entries, so a
                        // null day total can be stored. tsfp starts at 0, so an empty list
                        // displays "0" weeks.
                        decimal? tdfp = null;
                        decimal? tsfp = 0;

                        if (esAprobacionFinal == "S")
                        {
                            if (lista.Any())
                            {

                                var prestacionInfo = prc.SeleccionarPrestacionInfo(codPrestacion);

                                if (prestacionInfo == null)
                                    throw new ApplicationException("No se encontró información para validar el régimen de pensión.");

                                var regimen = prestacionInfo.CODREGIMENPENSION;

                                var regimenValida = ppPrc.ObtenerArrayDecimal("LEY33DE1985", "202");

                                var fondosprivados = ppPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");

                                var colFondos = PrestacionPensionPrc.CodigosFondoColpensiones(base.Motor);

                                // This applies the same regime rule as the save, but here matching
                                // private funds are removed from the list instead of raising an
                                // error.
                                if (regimen.HasValue && regimenValida.Contains(regimen.Value))
                                    lista = lista.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

                                var ppOT = prc.SeleccionarPrestacionPen(codPrestacion);

                                // Days are summed from the normalized histories, built against the
                                // status date or the current time when there is none, not from the
                                // raw rows.
                                var fondosN = prc.CargarHistoriaFondosNormalizadas(lista, ppOT.FECHASTATUS ?? DateTime.Now);

                                tdfp = fondosN.Sum(a => a.Dias);
                                foreach (HistoriaOTFondoPrivado_M fondo in lista)
                                {
                                    // Funds whose codes come from CodigosFondoColpensiones keep
                                    // their stored weeks. Every other fund gets its weeks from its
                                    // days: 365 days adds 52.142857… to the total, and the row is
                                    // set to 52.14.
                                    if (colFondos.Contains(fondo.CodFondoPrivado))
                                        tsfp += fondo.Semanas;
                                    else
                                    {
                                        tsfp += (fondo.Dias / 7);
                                        fondo.Semanas = decimal.Round(fondo.Dias / 7, 2);
                                    }
                                }
                            }

                            // This runs on every final approval, even when the list is empty.
                            prc.ActualizarDiasFondosPrivados(codPrestacion, tdfp);
                        }

                        // The total is rounded to two places and then formatted with no decimals,
                        // so 52.14 is shown as "52".
                        ViewBag.TotalSemanas = decimal.Round(tsfp.GetValueOrDefault(), 2).ToString("#0");
                    }

                    ViewBag.EsAprobacionFinal = esAprobacionFinal;
                }
            }
            catch (Exception ex)
            {
                // The partial is still rendered, with whatever list was loaded before the failure,
                // which is an empty list if the load itself failed.
                ViewBag.MensajeError = "Error cargando la historia de fondos privados: " + ex.Message;
            }

            return PartialView("_ListaHistoriaFondosPrivados", lista);

        }
    }
}
