using Mapster;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    public class CargoEmpresaValorController : ControllerBase
    {
        private readonly ICargoEmpresaValorSe _service;

        public CargoEmpresaValorController (ICargoEmpresaValorSe service)
        {
            _service = service;
        }

        /// <summary>
        /// Insertar un nuevo registro
        /// </summary>
        /// <param name="param">(CodCargo) PK Texto(15) requerido código de cargo generado por la empresa, (Cargo) Texto(25) requerido nombre de cargo, (FechaCreacion) Tipo Fecha personalizado, requerido, (CodCargoOficial) texto(15) no requerido código de cargo del SENA, (CodCargoEstandar) texto(15) no requerido código del cargo del sector, (CodCargoNivel) texto(2) requerido código del nivel del cargo puede ser A,B,C,D, (Grado) integer requerido grado del cargo válido de 1 a 10, (Activo) integer requerido estado 0 es inactivo, 1 activo, (CodCargoClase) texto(2) requerido código de la clase de cargo, (CodCargoTipo) texto(2) requerido código de tipo de cargo</param>
        [HttpPost]
        [Route("V1/Insertar")]
        public async Task<ActionResult> Insertar([FromBody] CargoModel param)
        {
            if (param != null)
            {
                DateTime dFechaCreacion = Convert.ToDateTime(DateTime.ParseExact(param.FechaCreacion, "dd/MM/yyyy", CultureInfo.InvariantCulture));

                var response = await _service.Insertar(
                    new Cargo_TPP
                    {
                        Activo = param.Activo,
                        Cargo = param.Cargo,
                        CodCargo = param.CodCargo,
                        CodCargoClase = param.CodCargoClase,
                        CodCargoEstandar = param.CodCargoEstandar,
                        CodCargoNivel = param.CodCargoNivel,
                        CodCargoOficial = param.CodCargoOficial,
                        CodCargoTipo = param.CodCargoTipo,
                        FechaCreacion = dFechaCreacion,
                        Grado = param.Grado
                    }
                    );

                if (response.Estado)
                    return Ok(new { Respuesta = new { Error = false, Detalle = (object)response.Resultado } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalle = ModelState } });

            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalle = ModelState } });
        }

        /// <summary>
        /// Actualizar registro
        /// </summary>
        /// <param name="param">(CodCargo) PK Texto(15) requerido código de cargo generado por la empresa, (Cargo) Texto(25) requerido nombre de cargo, (FechaCreacion) Tipo Fecha personalizado, requerido, (CodCargoOficial) texto(15) no requerido código de cargo del SENA, (CodCargoEstandar) texto(15) no requerido código del cargo del sector, (CodCargoNivel) texto(2) requerido código del nivel del cargo puede ser A,B,C,D, (Grado) integer requerido grado del cargo válido de 1 a 10, (Activo) integer requerido estado 0 es inactivo, 1 activo, (CodCargoClase) texto(2) requerido código de la clase de cargo, (CodCargoTipo) texto(2) requerido código de tipo de cargo</param>
        [HttpPut]
        [Route("V1/Actualizar")]
        public async Task<ActionResult> Actualizar([FromBody] CargoModel param)
        {
            if (param != null)
            {
                DateTime dFechaCreacion = Convert.ToDateTime(DateTime.ParseExact(param.FechaCreacion, "dd/MM/yyyy", CultureInfo.InvariantCulture));

                var response = await _service.Actualizar(
                    new Cargo_TPP
                    {                        
                        Activo = param.Activo,
                        Cargo = param.Cargo,
                        CodCargo = param.CodCargo,
                        CodCargoClase = param.CodCargoClase,
                        CodCargoEstandar = param.CodCargoEstandar,
                        CodCargoNivel = param.CodCargoNivel,
                        CodCargoOficial = param.CodCargoOficial,
                        CodCargoTipo = param.CodCargoTipo,
                        FechaCreacion = dFechaCreacion,
                        Grado = param.Grado
                    }
                    );

                if (response.Estado)
                    return Ok(new { Respuesta = new { Error = false, Detalle = "" } });

                if (false == response.Estado && response.Resultado == null && response.TotalItems == 0)
                    return NotFound(new { Respuesta = new { Error = true, Detalle = "" } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalle = ModelState } });

            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalle = ModelState } });
        }

        /// <summary>
        /// Eliminar un registro por medio del código
        /// </summary>
        [HttpDelete]
        [Route("V1/Borrar/{codigo}")]
        public async Task<ActionResult> Borrar(string codigo)
        {
            var response = await _service.Borrar(codigo);

            if (response.Estado)
                return Ok(new { Respuesta = new { Error = false, Detalle = "" } });

            if (false == response.Estado && response.Resultado == null && response.TotalItems == 0)
                return NotFound(new { Respuesta = new { Error = true, Detalle = "" } });

            ModelState.AddModelError("Error", string.Join(",", response.Errores));
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalle = ModelState } });

        }
    }
}
