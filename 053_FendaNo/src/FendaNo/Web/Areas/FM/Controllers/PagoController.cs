/*
 * Starts payment processes for schedules (cronogramas), with one GET/POST action pair per kind of
 * schedule. Each POST loads the schedule from the text code in its form model and rejects it
 * unless CODTIPOCRONOGRAMA equals the number that action expects, from 1 to 8. It then chooses a
 * process call by which submit-button field in the model is non-blank. On success it queues a
 * success message and redirects to FiltroIniciado on the Proceso controller in the AH area. Any
 * exception becomes a message through AgregarMensaje, and the same view is shown again with the
 * posted model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using CronogramaPpalPrc = FendaNo.Proceso.FM.CronogramaPrc;
using CronogramaPensionadoPrc = FendaNo.Proceso.Pensionado.CronogramaPrc;

namespace FendaNo.Web.Areas.FM.Controllers
{
    /// <summary>
    /// Every action here requires the named authorization policy. Area("FM") places these routes in
    /// the FM area, so any redirect to another area has to name it, as the AH redirects do.
    /// </summary>
    [Authorize(Policy = "GalbedexAuthorization")]
    [Area("FM")]
    public class PagoController : BaseController
    {
        /// <summary>
        /// Built once per controller instance from the same Motor the base class receives, and used
        /// by every POST action except the pensioner one.
        /// </summary>
        private readonly PagoPrc _pagoPrc;

        public PagoController(Motor motor)
            : base(motor)
        {
            _pagoPrc = new PagoPrc(motor);
        }

        /// <summary>
        /// The GET action only renders an empty model. All validation happens in the POST overload
        /// below.
        /// </summary>
        public IActionResult EjecutarPago()
        {
            return View(new PagoViewModel());
        }


        [HttpPost]
        public async Task<IActionResult> EjecutarPago(
            PagoViewModel pagoViewModel)
        {
            try
            {
                // A new FM schedule process is created on each request from the base class's Motor
                // property.
                CronogramaPpalPrc cronogramaPrc = new CronogramaPpalPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc
                    .ObtenerCronograma(pagoViewModel.CodCronogramaTexto);
                // Type 1 is the only schedule type this action accepts, which the message calls
                // severance benefit (prestación de cesantías). Any other type is thrown to the
                // catch below, so nothing is started.
                if (cronograma.CODTIPOCRONOGRAMA != 1)
                    throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de prestación de cesantías");
                // The Resultados button is checked first. When it is set, the results for the
                // schedule are loaded into ViewBag.Lista and the same view is returned. No process
                // is started and no success message is added.
                if (!string.IsNullOrWhiteSpace(pagoViewModel.Resultados))
                {
                    List<ResultadoPagoViewModel> resultados =
                        await _pagoPrc.ResultadosPagoPrestacion(
                            pagoViewModel.CodCronogramaTexto);
                    ViewBag.Lista = resultados;
                    return View(pagoViewModel);
                }

                // Ejecutar runs the payment. Any other submission, including one with no button
                // field set, falls back to a consultation, so unlike the other POST actions this
                // one never rejects an unknown action.
                if (!string.IsNullOrWhiteSpace(pagoViewModel.Ejecutar))
                    await _pagoPrc.PagoPrestacion(pagoViewModel);
                else
                    await _pagoPrc.ConsultarPagoPrestacion(pagoViewModel);
		        // Reached only after the chosen process call returns without throwing. The user is
		        // then sent to the page that lists started processes.
		        AgregarMensaje("Muy bien!", "El proceso se inicio satisfactoriamente.", "success");
            	return RedirectToAction("FiltroIniciado", "Proceso", new { area = "AH" });
            }
            catch (Exception ex)
            {
                // Reports the exception through the base class. Execution then continues past the
                // catch so the form is shown again with the values the user posted.
                AgregarMensaje(ex);
            }

            // Only reached when an exception was caught, because every successful path above has
            // already returned.
            return View(pagoViewModel);
        }


        [HttpGet]
        public IActionResult EjecutarPagoIntCesantias()
        {
            return View(new PagoIntCesantiasViewModel());
        }


        [HttpPost]
        public async Task<IActionResult> EjecutarPagoIntCesantias(PagoIntCesantiasViewModel modelo)
        {
            try
            {
                CronogramaPpalPrc cronogramaPrc = new CronogramaPpalPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc.ObtenerCronograma(modelo.CodCronogramaTexto);
                // Only type 2 schedules, interest on severance (intereses de cesantías), are
                // accepted here.
                if (cronograma.CODTIPOCRONOGRAMA != 2)
                    throw new ApplicationException(
                        "No puede ejecutar esta acción para un cronograma que no sea de intereses de cesantías");
                // Reportar is tested before Consultar, so if both fields arrive non-blank only the
                // report runs. If neither is set, the action throws "Acción desconocida", which is
                // caught and redisplays the form.
                if (!string.IsNullOrWhiteSpace(modelo.Reportar))
                    await _pagoPrc.ReportarIntCesantias(modelo);
                else if (!string.IsNullOrWhiteSpace(modelo.Consultar))
                    await _pagoPrc.ConsultarIntCesantias(modelo);
                else
                    throw new ApplicationException("Acción desconocida");
		        AgregarMensaje("Muy bien!", "El proceso se inicio satisfactoriamente.", "success");
            	return RedirectToAction("FiltroIniciado", "Proceso", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public IActionResult EjecutarPagoAuxilios()
        {
            return View(new PagoViewModel());
        }

        [HttpPost]
        public async Task<IActionResult> EjecutarPagoAuxilios(PagoViewModel modelo)
        {
            try
            {
                CronogramaPpalPrc cronogramaPrc = new CronogramaPpalPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc.ObtenerCronograma(modelo.CodCronogramaTexto);
                // Only type 3 schedules, aid payments (auxilios), pass this check.
                if (cronograma.CODTIPOCRONOGRAMA != 3)
                    throw new ApplicationException(
                        "No puede ejecutar esta acción para un cronograma que no sea de auxilios");
                // An aid schedule must also have CODTIPOPAGOAUXILIO set. A schedule without a
                // payment type is rejected before PagoAuxilios is ever called.
                if (cronograma.CODTIPOPAGOAUXILIO == null)
                    throw new ApplicationException(
                        "El cronograma No tiene un tipo de pago asociado");
                // Ejecutar is the only action accepted. A blank value throws and returns the user
                // to the form with a message.
                if (!string.IsNullOrWhiteSpace(modelo.Ejecutar))
                    await _pagoPrc.PagoAuxilios(modelo);
                else
                    throw new ApplicationException("Acción desconocida");
		        AgregarMensaje("Muy bien!", "El proceso se inicio satisfactoriamente.", "success");
            	return RedirectToAction("FiltroIniciado", "Proceso", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public IActionResult EjecutarPagoPensionados()
        {
            return View(new PagoPensionadosFiltro_M());
        }

        [HttpPost]
        public async Task<IActionResult> EjecutarPagoPensionados(PagoPensionadosFiltro_M modeloFiltro)
        {
            try
            {
                CronogramaPpalPrc cronogramaPrc = new CronogramaPpalPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc.ObtenerCronograma(modeloFiltro.CodCronogramaTexto);
                // Only type 4 schedules, pensioners, are accepted.
                if (cronograma.CODTIPOCRONOGRAMA != 4)
                    throw new ApplicationException(
                        "No puede ejecutar esta acción para un cronograma que no sea de pensionados");
                // Pensioner schedules run through the Pensionado CronogramaPrc rather than
                // _pagoPrc. It receives only the schedule code text, not the whole filter model.
                CronogramaPensionadoPrc cronogramaPensionadoPrc = new CronogramaPensionadoPrc(Motor);
                if (!string.IsNullOrWhiteSpace(modeloFiltro.Ejecutar))
                    await cronogramaPensionadoPrc.EjecutarCronograma(modeloFiltro.CodCronogramaTexto);
                else
                    throw new ApplicationException("Acción desconocida");
		        AgregarMensaje("Muy bien!", "El proceso se inicio satisfactoriamente.", "success");
            	return RedirectToAction("FiltroIniciado", "Proceso", new { area = "AH" });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modeloFiltro);
        }

		[HttpGet]
        public IActionResult EjecutarPagoOT()
        {
            return View(new PagoViewModel());
        }


        [HttpPost]
        public async Task<IActionResult> EjecutarPagoOT(
            PagoViewModel pagoViewModel)
        {
            try
            {
                CronogramaPpalPrc cronogramaPrc = new CronogramaPpalPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc
                    .ObtenerCronograma(pagoViewModel.CodCronogramaTexto);
                // Only type 5 schedules are accepted by this action.
                if (cronograma.CODTIPOCRONOGRAMA != 5)
                    throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de auxilios");
              

                // Without Ejecutar, the action reports the service as unavailable instead of
                // falling back to a query.
                if (!string.IsNullOrWhiteSpace(pagoViewModel.Ejecutar))
                    await _pagoPrc.PagoOT(pagoViewModel);
                else
                    throw new ApplicationException("No esta disponible este servicio");

                AgregarMensaje("Muy bien!", "El proceso se inicio satisfactoriamente.", "success");
            	return RedirectToAction("FiltroIniciado", "Proceso", new { area = "AH" });
               }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(pagoViewModel);
        }

  		[HttpGet]
        public IActionResult EjecutarPagoBono()
        {
            return View(new PagoViewModel());
        }


        [HttpPost]
        public async Task<IActionResult> EjecutarPagoBono(
            PagoViewModel pagoViewModel)
        {
            try
            {
                CronogramaPpalPrc cronogramaPrc = new CronogramaPpalPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc
                    .ObtenerCronograma(pagoViewModel.CodCronogramaTexto);
                // Only type 6 schedules, bonuses (Bonos), are accepted.
                if (cronograma.CODTIPOCRONOGRAMA != 6)
                    throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de Bonos");
              

                // PagoBono receives the full view model. A blank Ejecutar field is reported as an
                // unavailable service.
                if (!string.IsNullOrWhiteSpace(pagoViewModel.Ejecutar))
                    await _pagoPrc.PagoBono(pagoViewModel);
                else
                    throw new ApplicationException("No esta disponible este servicio");

                 AgregarMensaje("Muy bien!", "El proceso se inicio satisfactoriamente.", "success");
            	return RedirectToAction("FiltroIniciado", "Proceso", new { area = "AH" });
             }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(pagoViewModel);
        }

  		[HttpGet]
        public IActionResult EjecutarPagoTraslado()
        {
            return View(new PagoViewModel());
        }


        [HttpPost]
        public async Task<IActionResult> EjecutarPagoTraslado(
            PagoViewModel pagoViewModel)
        {
            try
            {
                CronogramaPpalPrc cronogramaPrc = new CronogramaPpalPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc
                    .ObtenerCronograma(pagoViewModel.CodCronogramaTexto);
                // Only type 7 schedules, transfers (Traslados), are accepted.
                if (cronograma.CODTIPOCRONOGRAMA != 7)
                    throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de Traslados");
                

                // PagoTraslado runs only when Ejecutar is set. Otherwise the caught exception
                // sends the user back to this form.
                if (!string.IsNullOrWhiteSpace(pagoViewModel.Ejecutar))
                    await _pagoPrc.PagoTraslado(pagoViewModel);
                else
                    throw new ApplicationException("No esta disponible este servicio");

                AgregarMensaje("Muy bien!", "El proceso se inicio satisfactoriamente.", "success");
            	return RedirectToAction("FiltroIniciado", "Proceso", new { area = "AH" });
               }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(pagoViewModel);
        }
            [HttpGet]
        public IActionResult EjecutarPagoFallo()
        {
            return View(new PagoViewModel());
        }


        [HttpPost]
        public async Task<IActionResult> EjecutarPagoFallo(
            PagoViewModel pagoViewModel)
        {
            try
            {
                CronogramaPpalPrc cronogramaPrc = new CronogramaPpalPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc
                    .ObtenerCronograma(pagoViewModel.CodCronogramaTexto);
                // Only type 8 schedules, court rulings for late-payment sanctions (Fallos Sanción
                // por Mora), are accepted.
                if (cronograma.CODTIPOCRONOGRAMA != 8)
                    throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de Fallos Sanción por Mora");
              

                // As in the other execute-only actions, a blank Ejecutar throws, and the message
                // is shown on the redisplayed form.
                if (!string.IsNullOrWhiteSpace(pagoViewModel.Ejecutar))
                    await _pagoPrc.PagoFallo(pagoViewModel);
                else
                    throw new ApplicationException("No esta disponible este servicio");

                AgregarMensaje("Muy bien!", "El proceso se inicio satisfactoriamente.", "success");
            	return RedirectToAction("FiltroIniciado", "Proceso", new { area = "AH" });
                  }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(pagoViewModel);
        }
    }
}
