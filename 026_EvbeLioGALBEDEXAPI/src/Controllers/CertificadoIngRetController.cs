/*
 * Exposes authenticated POST endpoints under api/CertificadoIngRet/V1 that load petitions, load
 * petition files and generate a report petition, each handled by ICertificadoIngRetService. Every
 * action maps the service result the same way. An Estado of true gives 200 with Resultado. A false
 * Estado gives 400 whose ModelState holds the service errors joined with commas under the key
 * "Error". The two actions that take a body also return 400 with an "InvalidModel" entry when the
 * bound request is null.
 */
using FendaNo.Modelo.AH;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using System.Threading.Tasks;

namespace EvbeLio.GALBEDEX.API.Controllers
{
	[Route("api/[controller]")]
	[ApiController]
	[Authorize]
	public class CertificadoIngRetController : ControllerBase
	{
		private readonly ICertificadoIngRetService _certificadoIngRetService;

		public CertificadoIngRetController(ICertificadoIngRetService certificadoIngRetService)
		{
			_certificadoIngRetService = certificadoIngRetService;
		}

		/// <summary>
		/// Takes no input, so there is no null check and the response depends only on the service
		/// result.
		/// </summary>
		[HttpPost("V1/CargarPeticiones")]
		public async Task<ActionResult> ObtenerPeticiones()
		{

			var response = await _certificadoIngRetService.ObtenerPeticiones();

			if (response.Estado)
			{
				return Ok(response.Resultado);
			}

			ModelState.AddModelError("Error", string.Join(",", response.Errores));
			return BadRequest(new
			{
				Error = true,
				Mensaje = "Error",
				ModelState
			});
		}

		[HttpPost("V1/CargarPeticionesArchivo")]
		public async Task<ActionResult> ObtenerPeticionArchivos([FromBody] FendaNo.Modelo.FM.PeticionArchivoConsultaApi request)
		{

			if (request != null)
			{
				// The request is passed unchanged to the service, so any deeper validation happens
				// there.
				var response = await _certificadoIngRetService.ObtenerPeticionArchivos(request);
				if (response.Estado)
				{
					return Ok(response.Resultado);
				}

				ModelState.AddModelError("Error", string.Join(",", response.Errores));
				return BadRequest(new
				{
					Error = true,
					Mensaje = "Error",
					ModelState
				});
			}

			// A null body returns the same 400 envelope (Error, Mensaje, ModelState) as a service
			// failure.
			ModelState.AddModelError("InvalidModel", "Modelo invalido");
			return BadRequest(new
			{
				Error = true,
				Mensaje = "Error",
				ModelState
			});
		}

		[HttpPost("V1/GenerarPeticionReporte")]
		public async Task<ActionResult> GenerarPeticionReporte([FromBody] Peticion_MH request)
		{

			if (request != null)
			{
				var response = await _certificadoIngRetService.GenerarPeticionReporte(request);

				if (response.Estado)
				{
					return Ok(response.Resultado);
				}

				ModelState.AddModelError("Error", string.Join(",", response.Errores));
				return BadRequest(new
				{
					Error = true,
					Mensaje = "Error",
					ModelState
				});
			}

			ModelState.AddModelError("InvalidModel", "Modelo invalido");
			return BadRequest(new
			{
				Error = true,
				Mensaje = "Error",
				ModelState
			});
		}
	}
}
