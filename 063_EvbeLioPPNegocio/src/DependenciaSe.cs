/*
 * Business service for dependency records. Each public method checks a permission code first,
 * opens a new PPContext over the injected context's Motor, then reads or changes the
 * Dependencia_TEO set and reports the outcome through one shared IResponseService instance.
 * Obtener lists active rows by code prefix. Insertar and Actualizar run the same field checks plus
 * database lookups before saving, and Borrar removes a row by exact code. Every method catches any
 * exception, appends the handler's message to Errores, sets Estado to false and returns that same
 * response object, so callers read results from it rather than from exceptions.
 */
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Regla de negocio de dependencia service
    /// </summary>

    public class DependenciaSe : IDependenciaSe
    {
        #region Constructor

        /// <summary>
        /// Supplies the Motor that every method passes to a new PPContext, and through which the
        /// permission checks run.
        /// </summary>
        private readonly HumanoDbContext _contexto;

        /// <summary>
        /// One response object is held for the whole instance and returned by every method, so its
        /// Errores list keeps entries across calls unless a method clears it.
        /// </summary>
        private readonly IResponseService _responseService;

        /// <summary>
        /// Turns a caught exception into the text that the catch blocks append to Errores.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;
        public DependenciaSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Empties any errors already on the injected response object, so this instance starts
            // with a clean list.
            _responseService.Errores.Clear();
        }

        #endregion

        /// <summary>
        /// Retorna un Dependencia de acuerdo al codigo solicitado
        /// </summary>
        public async Task<IResponseService> Obtener(string codigo)
        {
            // The permission check sits inside the try, so if it throws, the catch records the
            // message instead of the caller seeing the exception.
            try
            {
                _contexto.Motor.Seguridad.Permiso("APIDEPOBT", "E");
                //Se envía el motor de buase de datos Logica
                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    //Consulta Linq 
                    var query = PPContext.Dependencia_TEO
                        .Where(x => (string.IsNullOrEmpty(codigo) || x.CODDEPENDENCIA.StartsWith(codigo))
                            && x.ACTIVA == "S")
                        .Select(posicion => new
                        {
                            posicion.CODDEPENDENCIA,
                            posicion.DEPENDENCIA,
                            posicion.CODPADRE,
                            posicion.NIVEL,
                            posicion.ESGRUPO,
                            posicion.CODESTRUCTURA,
                            posicion.CODDEPENDENCIATIPO,
                            posicion.ACTIVA,
                            posicion.FECHAINI,
                            posicion.FECHAFIN,
                            posicion.OBS,
                            posicion.CODACTOADMINISTRATIVO,
                            posicion.ACTOADMINISTRATIVOFECHA,
                            posicion.ACTOADMINISTRATIVONUMERO,
                            posicion.CODALTERNO,
                            posicion.CODEMPLEADORESPONSABLE
                        });
                    _responseService.Estado = true;
                    // The query runs twice: once for the list and once for the count passed as the
                    // third argument. With codigo "01", rows "01" and "0102" match but "1001" does
                    // not. A null or empty codigo returns every row whose ACTIVA is "S".
                    // Task.FromResult only wraps the list that ToList has already loaded.
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(query.ToList()), query.Count());
                    return _responseService;
                }

            }
            catch (Exception ex)
            {
                // Errores is only appended to here, so a message from an earlier failed call on
                // the same instance stays in the list.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Validates a new dependency, rejects it if its code already exists or its structure code
        /// is unknown, and otherwise adds and saves it.
        /// </summary>
        public async Task<IResponseService> Insertar(Dependencia_TEO dependencia)
        {
            try
            {
                //Se valida si el usuario cuenta con el permiso solicitado
                _contexto.Motor.Seguridad.Permiso("APIDEPINS", "E");

                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    // Every failed check is collected here rather than returned at once, so the
                    // caller receives all problems together.
                    var validaciones = new List<string>();

                    if (string.IsNullOrWhiteSpace(dependencia.CODDEPENDENCIA))
                        validaciones.Add("El codigo del cargo es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.DEPENDENCIA))
                        validaciones.Add("La dependencia es obligatorio");

                    // NIVEL, CODDEPENDENCIATIPO and FECHAINI are checked through their ToString
                    // text rather than compared directly.
                    if (string.IsNullOrWhiteSpace(dependencia.NIVEL.ToString()))
                        validaciones.Add("El nivel es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.ESGRUPO))
                        validaciones.Add("El es grupo es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.CODESTRUCTURA))
                        validaciones.Add("El código estructura es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.CODDEPENDENCIATIPO.ToString()))
                        validaciones.Add("El código dependencia tipo es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.ACTIVA))
                        validaciones.Add("El estado activa es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.FECHAINI.ToString()))
                        validaciones.Add("La fecha ini es obligatorio");

                    // IsNullOrEmpty is used here, unlike the whitespace checks above, so a code of
                    // only spaces still reaches this lookup after already failing the required
                    // check.
                    if (!string.IsNullOrEmpty(dependencia.CODDEPENDENCIA))
                    {
                        // Exact Equals match, not the prefix match used by Obtener: "01" does not
                        // collide with an existing "0102".
                        var cargoNivel = await Task.FromResult(PPContext.Dependencia_TEO.FirstOrDefault(x => x.CODDEPENDENCIA.Equals(dependencia.CODDEPENDENCIA)));

                        if (cargoNivel != null)
                            validaciones.Add("El código dependencia ya existe");

                    }
                    if (!string.IsNullOrEmpty(dependencia.CODESTRUCTURA))
                    {
                        // The structure code must name an existing Estructura_TEO row. The
                        // variable name is reused from the block above but holds a structure row.
                        var cargoNivel = await Task.FromResult(PPContext.Estructura_TEO.FirstOrDefault(x => x.CODESTRUCTURA.Equals(dependencia.CODESTRUCTURA)));

                        if (cargoNivel == null)
                            validaciones.Add("El código estructura no existe");

                    }

                    if (validaciones.Count > 0)
                    {
                        // Validation messages are added to whatever Errores already holds. This
                        // method does not clear the list first.
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        PPContext.Dependencia_TEO.Add(dependencia);

                        // Success means at least one row was written. The third argument is 0
                        // here, while Actualizar passes 1.
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, dependencia, 0);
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
        /// Applies the same checks as Insertar, except that the dependency code must already exist.
        /// It then copies the incoming values onto the tracked row and saves it.
        /// </summary>
        public async Task<IResponseService> Actualizar(Dependencia_TEO dependencia)
        {
            try
            {
                //Se valida si el usuario cuenta con el permiso solicitado
                _contexto.Motor.Seguridad.Permiso("APIDEPACT", "E");


                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    var validaciones = new List<string>();

                    if (string.IsNullOrWhiteSpace(dependencia.CODDEPENDENCIA))
                        validaciones.Add("El codigo del cargo es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.DEPENDENCIA))
                        validaciones.Add("La dependencia es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.NIVEL.ToString()))
                        validaciones.Add("El nivel es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.ESGRUPO))
                        validaciones.Add("El es grupo es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.CODESTRUCTURA))
                        validaciones.Add("El código estructura es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.CODDEPENDENCIATIPO.ToString()))
                        validaciones.Add("El código dependencia tipo es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.ACTIVA))
                        validaciones.Add("El estado activa es obligatorio");

                    if (string.IsNullOrWhiteSpace(dependencia.FECHAINI.ToString()))
                        validaciones.Add("La fecha ini es obligatorio");

                    if (!string.IsNullOrEmpty(dependencia.CODDEPENDENCIA))
                    {
                        var cargoNivel = await Task.FromResult(PPContext.Dependencia_TEO.FirstOrDefault(x => x.CODDEPENDENCIA.Equals(dependencia.CODDEPENDENCIA)));

                        // Reversed from Insertar: a missing code is the error here, because only
                        // existing rows can be updated.
                        if (cargoNivel == null)
                            validaciones.Add("El código dependencia no existe");
                    }

                    if (!string.IsNullOrEmpty(dependencia.CODESTRUCTURA))
                    {
                        var cargoNivel = await Task.FromResult(PPContext.Estructura_TEO.FirstOrDefault(x => x.CODESTRUCTURA.Equals(dependencia.CODESTRUCTURA)));

                        if (cargoNivel == null)
                            validaciones.Add("El código estructura no existe");

                    }

                    if (validaciones.Count > 0)
                    {
                        // Unlike Insertar, this clears earlier errors first, so only this call's
                        // validation messages are returned.
                        _responseService.Errores.Clear();
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        // A second lookup by the same code loads the tracked entity whose
                        // properties are changed below. The existence check above only confirmed
                        // that the code was present.
                        var registro = await Task.FromResult(PPContext.Dependencia_TEO.FirstOrDefault(x => x.CODDEPENDENCIA.Equals(dependencia.CODDEPENDENCIA)));

                        if (registro != null)
                        {
                            // The code is assigned back unchanged, since the row was found by an
                            // equal code.
                            registro.CODDEPENDENCIA = dependencia.CODDEPENDENCIA;
                            registro.DEPENDENCIA = dependencia.DEPENDENCIA;
                            registro.CODPADRE = dependencia.CODPADRE;
                            registro.NIVEL = dependencia.NIVEL;
                            registro.ESGRUPO = dependencia.ESGRUPO;
                            registro.CODESTRUCTURA = dependencia.CODESTRUCTURA;
                            registro.CODDEPENDENCIATIPO = dependencia.CODDEPENDENCIATIPO;
                            registro.ACTIVA = dependencia.ACTIVA;
                            registro.FECHAINI = dependencia.FECHAINI;
                            registro.FECHAFIN = dependencia.FECHAFIN;
                            registro.OBS = dependencia.OBS;
                            registro.CODACTOADMINISTRATIVO = dependencia.CODACTOADMINISTRATIVO;
                            registro.ACTOADMINISTRATIVOFECHA = dependencia.ACTOADMINISTRATIVOFECHA;
                            registro.ACTOADMINISTRATIVONUMERO = dependencia.ACTOADMINISTRATIVONUMERO;
                            registro.CODALTERNO = dependencia.CODALTERNO;
                            registro.CODEMPLEADORESPONSABLE = dependencia.CODEMPLEADORESPONSABLE;

                            // The check uses >= 0, so saving identical values, which changes no
                            // rows, still reports success. The updated tracked row is returned
                            // with 1 as the third argument.
                            _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() >= 0, registro, 1);
                        }
                        else
                            _responseService.EstablecerRespuesta(false, null, 0);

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
        /// Deletes the dependency whose code equals codigo exactly. Unlike Obtener, there is no
        /// prefix match.
        /// </summary>
        public async Task<IResponseService> Borrar(string codigo)
        {
            try
            {
                //Se valida si el usuario cuenta con el permiso solicitado
                _contexto.Motor.Seguridad.Permiso("APIDEPBOR", "E");
                //Se envía el motor de buase de datos Logica
                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    // When no row matches, nothing is removed and the response reports false.
                    var registro = await Task.FromResult(PPContext.Dependencia_TEO.FirstOrDefault(x => x.CODDEPENDENCIA.Equals(codigo)));

                    if (registro != null)
                    {
                        // Remove only marks the entity for deletion. The row disappears in the
                        // database only when SaveChangesAsync runs.
                        var borrado = PPContext.Dependencia_TEO.Remove(registro);

                        // True only when the save affected at least one row. No data is returned
                        // after a delete.
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, null, 0);
                    }
                    else
                        _responseService.EstablecerRespuesta(false, null, 0);
                }

                //Se retorna estado y total de registros afectados de la propiedad TotalItems
                return _responseService;

            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                // TotalItems set to -1 marks the exception path, apart from the 0 passed on the
                // normal paths above.
                _responseService.TotalItems = -1;
                return _responseService;

            }
        }
    }
}
