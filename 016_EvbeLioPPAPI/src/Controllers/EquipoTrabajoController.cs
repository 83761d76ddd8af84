/*
 * Exposes EquipoTrabajo records over a Bearer-authenticated HTTP API, with one read, one insert,
 * one update and one delete action. Each action turns the request into an EquipoTrabajo_TEO or
 * query values and calls the injected IEquipoTrabajoSe service. It then maps the IResponseService
 * result to Ok, NotFound or BadRequest from Estado, Resultado, TotalItems and Errores. Borrar
 * calls the service's Actualizar, not a separate delete, and changes ESTADO and CONFIRMADO.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
	[Route("api/[controller]")]
	[ApiController]
	[Authorize(AuthenticationSchemes = "Bearer")]
	public class EquipoTrabajoController : ControllerBase
	{
		private readonly IEquipoTrabajoSe _service;

		public EquipoTrabajoController(IEquipoTrabajoSe service)
		{
			_service = service;
		}

		[HttpGet("V1/Obtener")]
		public async Task<ActionResult> Obtener([FromQuery] string codEmpleadoPadre, [FromQuery] string codEmpleado)
		{
			try
			{
				// Only a request with both codes missing is refused, and it gets 404 rather than
				// 400; empty strings are not null and reach the service.
				if (codEmpleadoPadre == null && codEmpleado == null)
					return NotFound(new { message = new { error = "Debe Ingresar código empleado o código empleado padre." } });

				IResponseService response = await _service.Obtener(codEmpleadoPadre, codEmpleado);
				if (response.Estado)
					return Ok(new { data = response.Resultado, recordsTotal = response.TotalItems });

				// A failed response with no Resultado and zero TotalItems counts as "no data". Any
				// other failure joins the service's Errores into a single ModelState entry for a
				// 400.
				if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
					return NotFound(new { message = new { error = "No existe información relacionada." } });

				ModelState.AddModelError("Error", string.Join(",", response.Errores));
				return BadRequest(new { message = new { error = true, message = "Error", Error = ModelState } });
			}
			catch (System.Exception ex)
			{
				// A service exception whose message contains "DataNotFound" becomes a 404. Any
				// other exception returns its message as a 400.
				if (ex.Message.Contains("DataNotFound"))
					return NotFound(new { message = new { error = "No existe información relacionada." } });

				return BadRequest(new { message = new { error = true, message = ex.Message } });
			}
		}

		[HttpPost("V1/Insertar")]
		public async Task<ActionResult> Insertar([FromBody] EquipoTrabajoModel param)
		{
			if (param != null)
			{
				// The date must match dd/MM/yyyy exactly, day first, so "05/03/..." is the fifth
				// of March. A null or mismatched string throws here, and this action has no catch.
				DateTime FechaIni = System.Convert.ToDateTime(DateTime.ParseExact(param.FECHAINICIAL, "dd/MM/yyyy",
				System.Globalization.CultureInfo.InvariantCulture));

				// The MinValue start is always overwritten, so a null or empty FECHAFIN is stored
				// as a null end date.
				DateTime? FechaFin = DateTime.MinValue;
				if (string.IsNullOrEmpty(param.FECHAFIN))
					FechaFin = null;
				else
					FechaFin = System.Convert.ToDateTime(DateTime.ParseExact(param.FECHAFIN, "dd/MM/yyyy",
						System.Globalization.CultureInfo.InvariantCulture));

				// Employee codes arrive as strings and are converted to decimal; non-numeric text
				// throws. New rows always start with ESTADO and CONFIRMADO set to "A".
				EquipoTrabajo_TEO parametros = new EquipoTrabajo_TEO()
				{
					CODEMPLEADO = System.Convert.ToDecimal(param.CODEMPLEADO),
					CODEMPLEADOPADRE = System.Convert.ToDecimal(param.CODEMPLEADOPADRE),
					ESTADO = "A",
					DESCRIPCION = param.DESCRIPCION,
					FECHAINICIAL = FechaIni,
					FECHAFIN = FechaFin,
					CONFIRMADO = "A"
				};

				IResponseService response = await _service.Insertar(parametros);
				if (response.Estado)
				{
					// On success, the service's Resultado is returned as the message.
					return Ok(new { message = new { error = false, message = response.Resultado } });
				}

				ModelState.AddModelError("Error", string.Join(",", response.Errores));
				return BadRequest(new { message = new { error = true, message = "Error", Error = ModelState } });
			}

			// Reached only when the body is absent or could not be bound to the model.
			ModelState.AddModelError("InvalidModel", "Modelo invalido");
			return BadRequest(new { message = new { error = true, message = "Error", Error = ModelState } });
		}

		[HttpPut("V1/Actualizar")]
		public async Task<ActionResult> Actualizar([FromBody] EquipoTrabajoUpdModel param)
		{
			if (param != null)
			{
				DateTime? FechaFin = DateTime.MinValue;
				if (string.IsNullOrEmpty(param.FECHAFIN))
					FechaFin = null;
				else
					FechaFin = System.Convert.ToDateTime(DateTime.ParseExact(param.FECHAFIN, "dd/MM/yyyy",
						System.Globalization.CultureInfo.InvariantCulture));

				// The update sends no parent code or start date. ESTADO falls back to "A" when the
				// caller leaves it empty.
				EquipoTrabajo_TEO parametros = new EquipoTrabajo_TEO()
				{
					CODEMPLEADO = System.Convert.ToDecimal(param.CODEMPLEADO),
					ESTADO = string.IsNullOrEmpty(param.ESTADO) ? "A" : param.ESTADO,
					DESCRIPCION = param.DESCRIPCION,
					FECHAFIN = FechaFin,
					CONFIRMADO = "A"
				};

				IResponseService response = await _service.Actualizar(parametros);
				if (response.Estado)
				{
					return Ok(new { message = new { error = false, message = "" } });
				}

				// As in Obtener, a failure with null Resultado and zero TotalItems is read as a
				// missing record and returns 404.
				if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
					return NotFound(new { message = new { error = true, message = "" } });


				ModelState.AddModelError("Error", string.Join(",", response.Errores));
				return BadRequest(new { message = new { error = true, message = "Error", Error = ModelState } });
			}

			ModelState.AddModelError("InvalidModel", "Modelo invalido");
			return BadRequest(new { message = new { error = true, message = "Error", Error = ModelState } });
		}

		[HttpDelete("V1/Borrar")]
		public async Task<ActionResult> Borrar([FromBody] EquipoTrabajoUpdModel param)
		{
			DateTime? FechaFin = DateTime.MinValue;
			if (string.IsNullOrEmpty(param.FECHAFIN))
				FechaFin = null;
			else
				FechaFin = System.Convert.ToDateTime(DateTime.ParseExact(param.FECHAFIN, "dd/MM/yyyy",
					System.Globalization.CultureInfo.InvariantCulture));

			// Deleting reuses the service's Actualizar, setting ESTADO to "I" and CONFIRMADO to
			// "E".
			EquipoTrabajo_TEO parametros = new EquipoTrabajo_TEO()
			{
				CODEMPLEADO = System.Convert.ToDecimal(param.CODEMPLEADO),
				ESTADO = "I",
				DESCRIPCION = param.DESCRIPCION,
				FECHAFIN = FechaFin,
				CONFIRMADO = "E"
			};

			IResponseService response = await _service.Actualizar(parametros);
			if (response.Estado)
			{
				return Ok(new { message = new { error = false, message = "" } });
			}

			if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
				return NotFound(new { message = new { error = true, message = "" } });

			// Unlike Actualizar, a TotalItems of -1 with no Resultado is also answered with 404.
			if (!response.Estado && response.Resultado == null && response.TotalItems == -1)
				return NotFound(new { message = new { error = true, message = "" } });

			ModelState.AddModelError("Error", string.Join(",", response.Errores));
			return BadRequest(new { message = new { error = true, message = "Error", Error = ModelState } });
		}
	}
}
