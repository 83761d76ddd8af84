/*
 * Create, read, update, delete and filtered listing for the Cargo_TPP table, with every outcome
 * written into one injected IResponseService that each method fills and returns. Each method opens
 * its own PPContext on the engine held by the injected HumanoDbContext and disposes it before
 * returning. Borrar, Insertar and Actualizar first run a permission check on that engine;
 * ListarRegistros and Obtener do not. Exceptions never leave these methods: each catch appends a
 * message from the exception handler to Errores and sets Estado to false. The response object
 * persists across calls on one instance, so earlier errors remain unless something clears them.
 */
using Microsoft.EntityFrameworkCore;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Each public method returns the same _responseService instance rather than a new result, so a
    /// caller holding an earlier result sees it change on later calls.
    /// </summary>
    public class CargoSe : ICargoSe
    { 
        /// <summary>
        /// Source of the Motor engine used for both the permission checks and for building each
        /// short-lived PPContext.
        /// </summary>
        private readonly HumanoDbContext _contexto;
        /// <summary>
        /// Shared result holder: Estado, Errores and the payload set through EstablecerRespuesta
        /// all live here for the lifetime of this object.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public CargoSe(HumanoDbContext contexto, IResponseService responseService,
                                IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Errors are cleared only here and in Actualizar's validation branch; Borrar,
            // Insertar, ListarRegistros and Obtener append to whatever Errores already holds.
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// Deletes the row whose CodCargo equals the code exactly. A missing row yields a false
        /// response with no error message, so callers cannot tell "not found" from a failed save by
        /// Errores alone.
        /// </summary>
        public async Task<IResponseService> Borrar(string codigo)
        {
            try
            {

                // Runs before the context is opened, so nothing is queried for a call stopped
                // here; anything it throws is recorded by the catch below.
                _contexto.Motor.Seguridad.Permiso("APICARBOR", "E");

                // A fresh context per call means the lookup and the Remove share one change
                // tracker, which is what lets SaveChangesAsync find the row to delete.
                using(PPContext db = new PPContext(_contexto.Motor))
                {
                    // Task.FromResult only wraps the result; FirstOrDefault itself runs
                    // synchronously on the calling thread.
                    Cargo_TPP registro = await Task.FromResult(db.Cargo_TPP.FirstOrDefault(x => x.CodCargo.Equals(codigo)));
                    if (registro != null)
                    {
                        db.Cargo_TPP.Remove(registro);
                        // SaveChangesAsync returns the number of affected rows, so one deleted row
                        // gives 1 and a true response; 0 gives false.
                        _responseService.EstablecerRespuesta((await db.SaveChangesAsync()) > 0);
                    }
                    else
                        _responseService.EstablecerRespuesta(false);

                }

                return _responseService;
            }
            catch (Exception ex)
            {
                // The message is appended, not substituted, so it joins any errors already present
                // from earlier calls.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Validates the whole entity before writing, gathering every message instead of stopping
        /// at the first, and only adds the row when the list stays empty.
        /// </summary>
        public async Task<IResponseService> Insertar(Cargo_TPP entidad)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("APICARINS", "E");
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    // Collects all failures, so a call missing both CodCargo and Cargo reports two
                    // messages together.
                    List<string> validaciones = new List<string>();

                    // Whitespace-only counts as missing for the two required fields, e.g. CodCargo
                    // "  " fails here.
                    if (string.IsNullOrWhiteSpace(entidad.CodCargo))
                        validaciones.Add("El codigo del cargo es obligatorio");

                    if (string.IsNullOrWhiteSpace(entidad.Cargo))
                        validaciones.Add("La descripción del cargo es obligatorio");

                    // The optional foreign codes use IsNullOrEmpty, not IsNullOrWhiteSpace, so a
                    // code of "  " is still looked up and fails unless a row with that exact code
                    // exists; null or "" skips the check.
                    if (!string.IsNullOrEmpty(entidad.CodCargoNivel))
                    {
                        CargoNivel_TPP cargoNivel = await Task.FromResult(db.CargoNivel_TPP.FirstOrDefault(x => x.CodCargoNivel.Equals(entidad.CodCargoNivel)));
                        if (cargoNivel == null)
                            validaciones.Add("El codigo de cargo nivel no existe");
                    }

                    if (!string.IsNullOrEmpty(entidad.CodCargoClase))
                    {
                        CargoClase_TPP cargoClase = await Task.FromResult(db.CargoClase_TPP.FirstOrDefault(x => x.CodCargoClase.Equals(entidad.CodCargoClase)));
                        if (cargoClase == null)
                            validaciones.Add("El codigo de cargo clase no existe");
                    }

                    if (!string.IsNullOrEmpty(entidad.CodCargoTipo))
                    {
                        CargoTipo_TPP cargoTipo = await Task.FromResult(db.CargoTipo_TPP.FirstOrDefault(x => x.CodCargoTipo.Equals(entidad.CodCargoTipo)));
                        if (cargoTipo == null)
                            validaciones.Add("El codigo de cargo tipo no existe");
                    }

                    // On any validation failure nothing is written and Errores is extended without
                    // being cleared first.
                    if (validaciones.Count > 0)
                    {
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        // The caller's own entity is added and returned as the payload, so keys or
                        // values set by the database during save appear on that same object.
                        db.Cargo_TPP.Add(entidad);
                        _responseService.EstablecerRespuesta((await db.SaveChangesAsync()) > 0, entidad);

                    }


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

        /// <summary>
        /// Returns all rows matching every supplied filter, ordered by CodCargo; a call with all
        /// arguments null or empty returns the whole table. No permission check is made.
        /// </summary>
        public async Task<IResponseService> ListarRegistros(string pCargo, DateTime? pFechaCreacion, string pCargoNivel,
            string pGrado, string pActivo, string pCargoClase, string pCargoTipo, string pCodCargoOficial, string pCargoEstandar)
        {
            try
            {
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    // Projects only these columns, so the database query reads this fixed set
                    // rather than the full entity.
                    var query = from x in db.Cargo_TPP
                                select new
                                {
                                    x.CodCargo,
                                    x.Cargo,
                                    x.FechaCreacion,
                                    x.CodCargoNivel,
                                    x.Grado,
                                    x.Activo,
                                    x.CodCargoClase,
                                    x.CodCargoTipo,
                                    x.CodCargoOficial,
                                    x.CodCargoEstandar,
                                    x.TipoRendicionCuentas,
                                    x.ResumenCargoLaboral,
                                    x.TituloObtener,
                                    x.OrganismosGestionMunicipal
                                };
                    // Text filters are substring matches through Contains, except the grade,
                    // which must match exactly. A null or empty argument leaves that filter off.
                    if (!string.IsNullOrEmpty(pCargo))
                        query = query.Where(x => x.Cargo.Contains(pCargo));

                    if (!string.IsNullOrEmpty(pCargoNivel))
                        query = query.Where(x => x.CodCargoNivel.Contains(pCargoNivel));

                    // Exact equality on the creation date, not a range.
                    if (pFechaCreacion.HasValue)
                        query = query.Where(x => x.FechaCreacion == pFechaCreacion);

                    if (!string.IsNullOrEmpty(pGrado))
                        query = query.Where(x => x.Grado.Equals(pGrado));

                    // Rows with a null Activo pass this filter whatever value is asked for; with
                    // pActivo set, they are returned alongside the rows whose Activo equals it.
                    if (!string.IsNullOrEmpty(pActivo))
                        query = query.Where(x => x.Activo == null || x.Activo.Equals(pActivo));

                    if (!string.IsNullOrEmpty(pCargoClase))
                        query = query.Where(x => x.CodCargoClase.Contains(pCargoClase));

                    if (!string.IsNullOrEmpty(pCargoTipo))
                        query = query.Where(x => x.CodCargoTipo.Contains(pCargoTipo));

                    if (!string.IsNullOrEmpty(pCodCargoOficial))
                        query = query.Where(x => x.CodCargoOficial.Contains(pCodCargoOficial));

                    if (!string.IsNullOrEmpty(pCargoEstandar))
                        query = query.Where(x => x.CodCargoEstandar.Contains(pCargoEstandar));


                    // AsEnumerable ends the translated query: the filters above run in the
                    // database, while OrderBy and the copy into new Cargo_TPP objects run in
                    // memory on the fetched rows. These new objects are not tracked by db, so
                    // changing them saves nothing.
                    List<Cargo_TPP> registros = (from q in (await Task.FromResult(query.AsEnumerable().OrderBy(y => y.CodCargo)))
                                                 select new Cargo_TPP()
                                                 {
                                                     CodCargo = q.CodCargo,
                                                     Cargo = q.Cargo,
                                                     FechaCreacion = q.FechaCreacion,
                                                     CodCargoNivel = q.CodCargoNivel,
                                                     Grado = q.Grado,
                                                     Activo = q.Activo,
                                                     CodCargoClase = q.CodCargoClase,
                                                     CodCargoTipo = q.CodCargoTipo,
                                                     CodCargoOficial = q.CodCargoOficial,
                                                     CodCargoEstandar = q.CodCargoEstandar,
                                                     TipoRendicionCuentas = q.TipoRendicionCuentas,
                                                     ResumenCargoLaboral = q.ResumenCargoLaboral,
                                                     TituloObtener = q.TituloObtener,
                                                     OrganismosGestionMunicipal = q.OrganismosGestionMunicipal
                                                 }).ToList();

                    _responseService.Estado = true;
                    // The third argument is the row count, e.g. 12 rows found gives a list of 12
                    // and a count of 12; an empty match still gives true with count 0.
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(registros), registros.Count);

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

        /// <summary>
        /// Same validation as Insertar, then copies the editable fields onto the stored row found
        /// by CodCargo. An unknown CodCargo gives a false response with no error message.
        /// </summary>
        public async Task<IResponseService> Actualizar(Cargo_TPP entidad)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("APICARACT", "E");
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    List<string> validaciones = new List<string>();

                    if (string.IsNullOrWhiteSpace(entidad.CodCargo))
                        validaciones.Add("El codigo del cargo es obligatorio");

                    if (string.IsNullOrWhiteSpace(entidad.Cargo))
                        validaciones.Add("La descripción del cargo es obligatorio");

                    if (!string.IsNullOrEmpty(entidad.CodCargoNivel))
                    {
                        CargoNivel_TPP cargoNivel = await Task.FromResult(db.CargoNivel_TPP.FirstOrDefault(x => x.CodCargoNivel.Equals(entidad.CodCargoNivel)));
                        if (cargoNivel == null)
                            validaciones.Add("El codigo de cargo nivel no existe");
                    }

                    if (!string.IsNullOrEmpty(entidad.CodCargoClase))
                    {
                        CargoClase_TPP cargoClase = await Task.FromResult(db.CargoClase_TPP.FirstOrDefault(x => x.CodCargoClase.Equals(entidad.CodCargoClase)));
                        if (cargoClase == null)
                            validaciones.Add("El codigo de cargo clase no existe");
                    }

                    if (!string.IsNullOrEmpty(entidad.CodCargoTipo))
                    {
                        CargoTipo_TPP cargoTipo = await Task.FromResult(db.CargoTipo_TPP.FirstOrDefault(x => x.CodCargoTipo.Equals(entidad.CodCargoTipo)));
                        if (cargoTipo == null)
                            validaciones.Add("El codigo de cargo tipo no existe");
                    }

                    if (validaciones.Count > 0)
                    {
                        // Unlike Insertar, earlier errors are cleared here so only this call's
                        // validation messages are returned.
                        _responseService.Errores.Clear();
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {

                        // Loaded through db, so the row is tracked and the assignments below are
                        // detected as changes on save.
                        Cargo_TPP registro = await Task.FromResult(db.Cargo_TPP.FirstOrDefault(x => x.CodCargo.Equals(entidad.CodCargo)));
                        if (registro != null)
                        {
                            // Only these nine fields are copied; TipoRendicionCuentas,
                            // ResumenCargoLaboral, TituloObtener and OrganismosGestionMunicipal
                            // keep their stored values whatever the caller sends.
                            registro.Cargo = entidad.Cargo;
                            registro.FechaCreacion = entidad.FechaCreacion;
                            registro.CodCargoNivel = entidad.CodCargoNivel;
                            registro.Grado = entidad.Grado;
                            registro.Activo = entidad.Activo;
                            registro.CodCargoClase = entidad.CodCargoClase;
                            registro.CodCargoTipo = entidad.CodCargoTipo;
                            registro.CodCargoOficial = entidad.CodCargoOficial;
                            registro.CodCargoEstandar = entidad.CodCargoEstandar;
                            // If every copied value equals what is stored, EF Core detects no
                            // change, SaveChangesAsync returns 0 and the response is false even
                            // though the row exists.
                            _responseService.EstablecerRespuesta((await db.SaveChangesAsync()) > 0, registro, 1);
                        }
                        else
                            _responseService.EstablecerRespuesta(false);
                    }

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

        /// <summary>
        /// Reads one row by exact CodCargo with no permission check and returns it as a new,
        /// untracked Cargo_TPP.
        /// </summary>
        public async Task<IResponseService> Obtener(string codigo)
        {
            try
            {
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    // Task.Run moves the synchronous query onto a thread-pool thread; the context
                    // is still used by one operation at a time because it is awaited here.
                    var registro = await Task.Run(() => (from x in db.Cargo_TPP
                                                         where x.CodCargo.Equals(codigo)
                                                         select new
                                                         {
                                                             x.CodCargo,
                                                             x.Cargo,
                                                             x.FechaCreacion,
                                                             x.CodCargoNivel,
                                                             x.Grado,
                                                             x.Activo,
                                                             x.CodCargoClase,
                                                             x.CodCargoTipo,
                                                             x.CodCargoOficial,
                                                             x.CodCargoEstandar,
                                                             x.TipoRendicionCuentas,
                                                             x.ResumenCargoLaboral,
                                                             x.TituloObtener,
                                                             x.OrganismosGestionMunicipal
                                                         }).FirstOrDefault());

                    // A missing row returns false with no error message and skips the mapping
                    // below.
                    if (registro == null)
                    {
                        _responseService.EstablecerRespuesta(false);
                        return _responseService;
                    }

                    // Copies the projected values into a plain Cargo_TPP so the payload has the
                    // entity type rather than the anonymous projection.
                    Cargo_TPP entidad = new Cargo_TPP()
                    {
                        CodCargo = registro.CodCargo,
                        Cargo = registro.Cargo,
                        FechaCreacion = registro.FechaCreacion,
                        CodCargoNivel = registro.CodCargoNivel,
                        Grado = registro.Grado,
                        Activo = registro.Activo,
                        CodCargoClase = registro.CodCargoClase,
                        CodCargoTipo = registro.CodCargoTipo,
                        CodCargoOficial = registro.CodCargoOficial,
                        CodCargoEstandar = registro.CodCargoEstandar,
                        TipoRendicionCuentas = registro.TipoRendicionCuentas,
                        ResumenCargoLaboral = registro.ResumenCargoLaboral,
                        TituloObtener = registro.TituloObtener,
                        OrganismosGestionMunicipal = registro.OrganismosGestionMunicipal
                    };

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(entidad));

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

    }
}
