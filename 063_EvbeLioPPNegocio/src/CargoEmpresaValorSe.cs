/*
 * Creates, lists, reads, updates and deletes a job position whose data is spread over three tables
 * keyed by CodCargo: Cargo_TPP, CargoEmpresa_TPP and CargoValor_TPP. The write methods check a
 * permission, open their own PPContext and save each table with a separate SaveChangesAsync call.
 * The read methods query CargoEmpresaValor_TPA instead and check no permission. Every method
 * reports through one injected IResponseService, which the instance shares across calls, and turns
 * any exception into an error message on it rather than rethrowing.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using System.Data;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Each public method opens a new PPContext from _contexto.Motor inside a using block, so no
    /// tracked entities carry over between calls.
    /// </summary>
    public class CargoEmpresaValorSe : ICargoEmpresaValorSe
    {
        /// <summary>
        /// Used only for its Motor, which supplies both the permission check and the connection for
        /// each PPContext.
        /// </summary>
        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public CargoEmpresaValorSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Clearing here drops messages left from earlier use of the injected service; later
            // calls on this instance add to the same list, and only Actualizar clears it again.
            _responseService.Errores.Clear();
        }
        //Inicio CargoEmpresaValorSeEliminar
        public async Task<IResponseService> Borrar(string codigo)
        {
            try
            {
                // The permission check sits inside the try, so an exception it raises is returned
                // as an error message, and nothing has been read or removed yet.
                _contexto.Motor.Seguridad.Permiso("APICEVBOR", "E");
                using (var PPContext = new PPContext(_contexto.Motor))
                {

                    // Task.FromResult wraps a synchronous FirstOrDefault, so the query runs before
                    // the await; only the first row with this code is taken from each table.
                    var cargoEmpresa = await Task.FromResult(PPContext.CargoEmpresa_TPP.FirstOrDefault(x => x.CodCargo.Equals(codigo)));
                    if (cargoEmpresa != null)
                    {
                        PPContext.CargoEmpresa_TPP.Remove(cargoEmpresa);
                        // Rows sharing the code are removed from CargoEmpresa_TPP and
                        // CargoValor_TPP before the Cargo_TPP row itself. Each removal is saved on
                        // its own, so a failure on a later table leaves the earlier removals in
                        // place.
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0);
                    }
                    else
                    {
                        // A missing row sets a false response but does not stop the following
                        // tables from being processed.
                        _responseService.EstablecerRespuesta(false);
                    }

                    var cargoValor = await Task.FromResult(PPContext.CargoValor_TPP.FirstOrDefault(x => x.CodCargo.Equals(codigo)));
                    if (cargoValor != null)
                    {
                        PPContext.CargoValor_TPP.Remove(cargoValor);
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0);
                    }
                    else
                    {
                        _responseService.EstablecerRespuesta(false);
                    }

                    // This is the last EstablecerRespuesta call, made for the Cargo_TPP row, so it
                    // is the one that runs after all the others.
                    var registro = await Task.FromResult(PPContext.Cargo_TPP.FirstOrDefault(x => x.CodCargo.Equals(codigo)));
                    if (registro != null)
                    {
                        PPContext.Cargo_TPP.Remove(registro);
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0);
                    }
                    else
                    {
                        _responseService.EstablecerRespuesta(false);
                    }
                }

                return _responseService;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the permission check or a save, ends up as a
                // message with Estado false, and the method still returns the response instead of
                // throwing.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        //End CargoEmpresaValorSeEliminar

        // Inicio CargoEmpresaValorSeInsertar
        public async Task<IResponseService> Insertar(Cargo_TPP entidad)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("APICEVINS", "E");

                using (var PPContext = new PPContext(_contexto.Motor))
                {

                    List<string> validaciones = new List<string>();
                    // Whitespace-only values fail the two required fields, while the optional
                    // codes below are looked up only when non-empty.
                    if (string.IsNullOrWhiteSpace(entidad.CodCargo))
                        validaciones.Add("El codigo del cargo es obligatorio");
                    if (string.IsNullOrWhiteSpace(entidad.Cargo))
                        validaciones.Add("La descripción del cargo es obligatorio");
                    // For example, CodCargoNivel "N1" with no matching CargoNivel_TPP row adds one
                    // message; a null or empty code skips the lookup entirely.
                    if (!string.IsNullOrEmpty(entidad.CodCargoNivel))
                    {
                        CargoNivel_TPP cargoNivel = await Task.FromResult(PPContext.CargoNivel_TPP.FirstOrDefault(x => x.CodCargoNivel.Equals(entidad.CodCargoNivel)));
                        if (cargoNivel == null)
                            validaciones.Add("El codigo de cargo nivel no existe");
                    }
                    if (!string.IsNullOrEmpty(entidad.CodCargoClase))
                    {
                        CargoClase_TPP cargoClase = await Task.FromResult(PPContext.CargoClase_TPP.FirstOrDefault(x => x.CodCargoClase.Equals(entidad.CodCargoClase)));
                        if (cargoClase == null)
                            validaciones.Add("El codigo de cargo clase no existe");
                    }
                    if (!string.IsNullOrEmpty(entidad.CodCargoTipo))
                    {
                        CargoTipo_TPP cargoTipo = await Task.FromResult(PPContext.CargoTipo_TPP.FirstOrDefault(x => x.CodCargoTipo.Equals(entidad.CodCargoTipo)));
                        if (cargoTipo == null)
                            validaciones.Add("El codigo de cargo tipo no existe");
                    }


                    // All failed checks are reported together, and nothing is added or saved.
                    // Errores is not cleared here, so messages from earlier calls on this instance
                    // stay in front of these.
                    if (validaciones.Count > 0)
                    {
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        // No lookup checks whether CodCargo already exists; a duplicate is left to
                        // SaveChangesAsync, and its exception reaches the catch after nothing has
                        // been written for this call.
                        PPContext.Cargo_TPP.Add(entidad);
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, entidad, 0);


                        // The company row reuses the position code as its own code and name, with
                        // Costo 1 and EsJefeInmediato "N" as fixed starting values.
                        CargoEmpresa_TPP cargoEmpresa = new CargoEmpresa_TPP()
                        {
                            CodCargoEmpresa = entidad.CodCargo,
                            CodCargo = entidad.CodCargo,
                            CargoEmpresa = entidad.Cargo,
                            Costo = 1,
                            EsJefeInmediato = "N"
                        };

                        PPContext.CargoEmpresa_TPP.Add(cargoEmpresa);
                        // Each of the three rows is saved separately, so if this save or the next
                        // one fails, the Cargo_TPP row already written stays in the database.
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, entidad, 0);


                        // The value row starts on the position's FechaCreacion with no end date
                        // and zero amounts, grade "0" and scheme 0.
                        CargoValor_TPP cargoValor = new CargoValor_TPP()
                        {
                            CodCargo = entidad.CodCargo,
                            FechaIni = entidad.FechaCreacion,
                            FechaFin = null,
                            Basico = 0,
                            BasicoAnt = 0,
                            Grado = "0",
                            CodeEsquema = 0
                        };

                        PPContext.CargoValor_TPP.Add(cargoValor);
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, entidad, 0);

                    }
                }
                return _responseService;
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        //Fim CargoEmpresaValorSeInsertar

        //Inicio CargoEmpresaValorSeListar
        public async Task<IResponseService> ListarRegistros(
                string pCargo,
                DateTime? pFechaCreacion,
                string pCargoNivel,
                string pGrado,
                string pActivo,
                string pCargoClase,
                string pCargoTipo,
                string pCodCargoOficial,
                string pCargoEstandar)
        {
            try
            {
                // No permission check is made before listing.
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    // Each filter is skipped when its argument is null or empty, so a call with
                    // every argument empty returns all rows. pCargo matches any part of Cargo; the
                    // others, including the date, must match exactly. For example, with only
                    // pActivo "S", the result holds the rows whose Activo equals "S".
                    var cargoEmpresaValor =
                        from cargoEmpresa in PPContext.CargoEmpresaValor_TPA
                        where (string.IsNullOrEmpty(pCargo) || cargoEmpresa.Cargo.Contains(pCargo))
                            && (pFechaCreacion == null || cargoEmpresa.FechaCreacion == pFechaCreacion)
                            && (string.IsNullOrEmpty(pCargoNivel) || cargoEmpresa.CargoNivel.Equals(pCargoNivel))
                            && (string.IsNullOrEmpty(pGrado) || cargoEmpresa.Grado.Equals(pGrado))
                            && (string.IsNullOrEmpty(pActivo) || cargoEmpresa.Activo.Equals(pActivo))
                            && (string.IsNullOrEmpty(pCargoClase) || cargoEmpresa.CargoClase.Equals(pCargoClase))
                            && (string.IsNullOrEmpty(pCargoTipo) || cargoEmpresa.CargoTipo.Equals(pCargoTipo))
                            && (string.IsNullOrEmpty(pCodCargoOficial) || cargoEmpresa.CodigoOficial.Equals(pCodCargoOficial))
                            && (string.IsNullOrEmpty(pCargoEstandar) || cargoEmpresa.CargoEstandar.Equals(pCargoEstandar))
                        select new
                        {
                            // The projection returns both the N-prefixed fields and the plain
                            // CargoNivel, CargoClase and CargoTipo fields from the same source
                            // row.
                            cargoEmpresa.CodCargo,
                            cargoEmpresa.Cargo,
                            cargoEmpresa.FechaCreacion,
                            cargoEmpresa.NCargoNivel,
                            cargoEmpresa.Grado,
                            cargoEmpresa.Activo,
                            cargoEmpresa.NCargoClase,
                            cargoEmpresa.NCargoTipo,
                            cargoEmpresa.CodigoOficial,
                            cargoEmpresa.CargoEstandar,
                            cargoEmpresa.CargoNivel,
                            cargoEmpresa.CargoClase,
                            cargoEmpresa.CargoTipo
                        };

                    // AsEnumerable makes the ordering by CodCargo run in memory after the filtered
                    // rows are read, not in the query sent to the database.
                    var resultado = await Task.FromResult(cargoEmpresaValor.AsEnumerable().OrderBy(x => x.CodCargo));
                    // The rows go out as a JSON string, with the row count passed alongside it.
                    _responseService.EstablecerRespuesta(true, JsonConvert.SerializeObject(resultado.ToList()), resultado.Count());
                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        //End CargoEmpresaValorSeListar

        // Inicio CargoEmpresaValorSeActualizar
        public async Task<IResponseService> Actualizar(Cargo_TPP entidad)
        {
            try
            {
                // The permission check runs before the validations, so a refused caller gets no
                // validation messages.
                _contexto.Motor.Seguridad.Permiso("APICEVACT", "E");
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    List<string> validaciones = new List<string>();
                    if (string.IsNullOrWhiteSpace(entidad.CodCargo))
                        validaciones.Add("El codigo del cargo es obligatorio");
                    // An existing CodCargo is required, so this method never creates a position. A
                    // whitespace-only code gets both the required-field message and a lookup.
                    if (!string.IsNullOrEmpty(entidad.CodCargo))
                    {
                        Cargo_TPP pcargo = await Task.FromResult(PPContext.Cargo_TPP.FirstOrDefault(x => x.CodCargo.Equals(entidad.CodCargo)));
                        if (pcargo == null)
                            validaciones.Add("El codigo de cargo no existe");
                    }
                    if (string.IsNullOrWhiteSpace(entidad.Cargo))
                        validaciones.Add("La descripción del cargo es obligatorio");
                    if (!string.IsNullOrEmpty(entidad.CodCargoNivel))
                    {
                        CargoNivel_TPP cargoNivel = await Task.FromResult(PPContext.CargoNivel_TPP.FirstOrDefault(x => x.CodCargoNivel.Equals(entidad.CodCargoNivel)));
                        if (cargoNivel == null)
                            validaciones.Add("El codigo de cargo nivel no existe");
                    }
                    if (!string.IsNullOrEmpty(entidad.CodCargoClase))
                    {
                        CargoClase_TPP cargoClase = await Task.FromResult(PPContext.CargoClase_TPP.FirstOrDefault(x => x.CodCargoClase.Equals(entidad.CodCargoClase)));
                        if (cargoClase == null)
                            validaciones.Add("El codigo de cargo clase no existe");
                    }
                    if (!string.IsNullOrEmpty(entidad.CodCargoTipo))
                    {
                        CargoTipo_TPP cargoTipo = await Task.FromResult(PPContext.CargoTipo_TPP.FirstOrDefault(x => x.CodCargoTipo.Equals(entidad.CodCargoTipo)));
                        if (cargoTipo == null)
                            validaciones.Add("El codigo de cargo tipo no existe");
                    }

                    // Unlike Insertar, this branch clears Errores first, so the response carries
                    // only this call's validation messages.
                    if (validaciones.Count > 0)
                    {
                        _responseService.Errores.Clear();
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {

                        // registro de Cargo_TPP
                        var registro = await Task.FromResult(PPContext.Cargo_TPP.FirstOrDefault(x => x.CodCargo.Equals(entidad.CodCargo)));
                        // CodCargo is the lookup key and is never assigned, so the position's code
                        // cannot be changed through this method.
                        if (registro != null)
                        {
                            registro.Cargo = entidad.Cargo;
                            registro.FechaCreacion = entidad.FechaCreacion;
                            registro.CodCargoNivel = entidad.CodCargoNivel;
                            registro.Grado = entidad.Grado;
                            registro.Activo = entidad.Activo;
                            registro.CodCargoClase = entidad.CodCargoClase;
                            registro.CodCargoTipo = entidad.CodCargoTipo;
                            registro.CodCargoOficial = entidad.CodCargoOficial;
                            registro.CodCargoEstandar = entidad.CodCargoEstandar;

                            // The conditional yields true either way, so a save that writes zero
                            // rows, such as one with unchanged values, still reports success. The
                            // Cargo_TPP row is passed as the data together with the count 1.
                            _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0 ? true : true, registro, 1);
                        }


                        // registro de CargoEmpresa_TPP
                        var cargoEmpresa = await Task.FromResult(PPContext.CargoEmpresa_TPP.FirstOrDefault(x => x.CodCargo.Equals(entidad.CodCargo)));
                        // This step updates only the company code and name, keeping both equal to
                        // the position's code and description. Costo and EsJefeInmediato stay
                        // unchanged.
                        if (cargoEmpresa != null)
                        {
                            cargoEmpresa.CodCargoEmpresa = entidad.CodCargo;
                            cargoEmpresa.CodCargo = entidad.CodCargo;
                            cargoEmpresa.CargoEmpresa = entidad.Cargo;

                            // This call and the next one pass registro, the Cargo_TPP row, so the
                            // returned data is always the position row, not the company or value
                            // row.
                            _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0 ? true : true, registro, 1);
                        }

                        // registro de CargoValor_TPP
                        var cargoValor = await Task.FromResult(PPContext.CargoValor_TPP.FirstOrDefault(x => x.CodCargo.Equals(entidad.CodCargo)));
                        // Only the start date follows the new FechaCreacion; the amounts, grade
                        // and end date of the value row are left as they are.
                        if (cargoValor != null)
                        {
                            cargoValor.CodCargo = entidad.CodCargo;
                            cargoValor.FechaIni = entidad.FechaCreacion;

                            _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0 ? true : true, registro, 1);
                        }
                    }
                    // When validation fails, control reaches here without any lookup or save
                    // beyond the validation queries.
                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        //End CargoEmpresaValorSeActualizar

        //Inicio CargoEmpresaValorSeObtener        
        public async Task<IResponseService> Obtener(string codigo)
        {
            try
            {
                // Like the listing, this read checks no permission.
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    // When several rows share the code, ordering by CargoEmpresa decides which one
                    // FirstOrDefault returns.
                    var cargoEmpresaValor =
                        from cargoEmpresa in PPContext.CargoEmpresaValor_TPA
                        where cargoEmpresa.CodCargo.Equals(codigo)
                        orderby cargoEmpresa.CargoEmpresa
                        select new
                        {
                            cargoEmpresa.CodCargo,
                            cargoEmpresa.Cargo,
                            cargoEmpresa.FechaCreacion,
                            cargoEmpresa.NCargoNivel,
                            cargoEmpresa.Grado,
                            cargoEmpresa.Activo,
                            cargoEmpresa.NCargoClase,
                            cargoEmpresa.NCargoTipo,
                            cargoEmpresa.CodigoOficial,
                            cargoEmpresa.CargoEstandar,
                            cargoEmpresa.CargoNivel,
                            cargoEmpresa.CargoClase,
                            cargoEmpresa.CargoTipo
                        };
                    var respuesta = await Task.FromResult(cargoEmpresaValor.FirstOrDefault());

                    // An unknown code gives a false response with null data, not an exception.
                    _responseService.EstablecerRespuesta(respuesta != null, respuesta);
                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        //Fim CargoEmpresaValorSeObtener
    }
}
