/*
 * Looks up single reference records (a position, a payroll novelty, an office and a regional
 * section) by code, each in its own PPContext built from _contexto.Motor. Every method writes its
 * outcome into the shared _responseService field and returns that same object, so a caller reads
 * its state right after awaiting the call. A found record is stored through
 * EstablecerRespuesta(true, data, Transaccion: 1), and a missing one through
 * EstablecerRespuesta(false). An exception appends a message from _exceptionHandler to Errores and
 * sets Estado to false instead of propagating.
 */
using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using System.Threading.Tasks;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

#pragma warning disable CS1591
namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Contiene los procesos de tipo Validación en la entidad para manejar los parámetros de Negocio de ET_SISPRO_2_TIME
    /// </summary>
    public partial class SicofSe : ISicofSe
    {
        /// <summary>
        /// Obtiene los datos adicionales del cargo
        /// </summary>
        /// <param name="CodCarg">Codigo del cargo</param>
        /// <returns>IResponseService</returns>
        //------------------------------------------------------------------------------------------------------------------>
        public async Task<IResponseService> ObtenerDatosAdicionalesCargo(string CodCarg)
        {
            // The try also wraps creating the context, so connection failures come back as a
            // failed response rather than an exception.
            try
            {
                using (PPContext dbContext = new PPContext(_contexto.Motor))
                {
                    {
                        // The query runs synchronously through FirstOrDefault, and only the five
                        // projected columns are read.
                        var cargos = dbContext.Cargo_TPP
                        .Where(x => x.CodCargo == CodCarg)
                        .Select(cargo => new
                        {
                            IdCargo = cargo.CodCargo,
                            cargo.Grado,
                            Descripcion = cargo.Cargo.Trim(),
                            Tipo = cargo.Activo,
                            Nivel = cargo.CodCargoNivel
                        }
                        ).FirstOrDefault();

                        if (cargos != null)
                        {
                            // Reassigning the variable compiles because the new anonymous object
                            // has the same property names, order and types, so it shares the
                            // compiler-generated type. Nivel is left-padded to two characters: "5"
                            // becomes "05", while "12" or longer values stay as they are. A null
                            // Nivel makes PadLeft throw, which lands in the catch.
                            cargos = new
                            {
                                IdCargo = cargos.IdCargo,
                                Grado = cargos.Grado,
                                Descripcion = cargos.Descripcion,
                                Tipo = cargos.Tipo,
                                Nivel = cargos.Nivel.PadLeft(2, '0')
                            };

                            // Task.FromResult completes at once, so the await only hands back the
                            // same object.
                            _responseService.EstablecerRespuesta(true, await Task.FromResult(cargos), Transaccion: 1);
                        }
                        else
                        {
                            // A missing position sets no error message, only the unsuccessful
                            // state.
                            _responseService.EstablecerRespuesta(false);
                        }

                        return _responseService;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errores is appended to, not replaced, on the shared response object.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        //------------------------------------------------------------------------------------------------------------------>
        /// <summary>
        /// Obtiene la descripcion de la novedad de nomina
        /// </summary>
        /// <param name="CodConc">Codigo de la novedad</param>
        /// <returns>IResponseService</returns>
        //------------------------------------------------------------------------------------------------------------------>
        public async Task<IResponseService> ObtenerDatosNovedadesNomina(string CodConc)
        {
            try
            {
                using (PPContext dbContext = new PPContext(_contexto.Motor))
                {
                    // Convert.ToDecimal parses with the current culture: "12" gives 12, a null
                    // string gives 0, and non-numeric text throws FormatException, which the catch
                    // below turns into an error response.
                    Decimal codigoHomologado = Convert.ToDecimal(CodConc);

                    // The single matching novelty is projected to its code and description only.
                    var novedad = dbContext.VinculacionNovedad_TPP
                    .Where(x => x.CODVINCULACIONNOVEDAD == codigoHomologado)
                    .Select(vinculacionNovedad => new
                    {
                        IdNovedad = vinculacionNovedad.CODVINCULACIONNOVEDAD,
                        Descripcion = vinculacionNovedad.VINCULACIONNOVEDAD
                    }).FirstOrDefault();

                    if (novedad != null)
                    {
                        _responseService.EstablecerRespuesta(true, await Task.FromResult(novedad), Transaccion: 1);
                    }
                    else
                    {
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


        //------------------------------------------------------------------------------------------------------------------>
        /// <summary>
        /// Obtiene la descripcion del despacho
        /// </summary>
        /// <param name="CodDesp">Codigo del despacho</param>
        /// <returns>IResponseService</returns>
        //------------------------------------------------------------------------------------------------------------------>
        public async Task<IResponseService> ObtenerDatosDespachos(string CodDesp)
        {
            try
            {
                using (PPContext dbContext = new PPContext(_contexto.Motor))
                {
                    {   
                        // Contains matches the code as a substring, so "123" also matches any
                        // longer code containing it. An empty code matches every dependency.
                        // Candidates must be level 7, have ACTIVA "S" and join to a structure in
                        // state "A". With no ordering, which match comes first is left to the
                        // database.
                        var despacho = (
                        from dependencia in dbContext.Dependencia_TEO.Where(x =>
                           x.CODDEPENDENCIA.Contains(CodDesp)
                           && x.NIVEL == 7
                           && x.ACTIVA == "S")
                        join estructura in dbContext.Estructura_TEO.Where(x => x.ESTADO == "A") on dependencia.CODESTRUCTURA equals estructura.CODESTRUCTURA
                        select new
                        {
                            IdDespacho = dependencia.CODDEPENDENCIA,
                            Nombre = dependencia.DEPENDENCIA
                        }
                        ).FirstOrDefault();

                        if (despacho != null)
                        {
                            // Codes longer than 12 characters keep only their last 12. For
                            // example, a 15-character code "ABC123456789012" becomes
                            // "123456789012". Count() on a string counts its characters, the same
                            // as Length.
                            despacho = new
                            {
                                IdDespacho = despacho.IdDespacho.Count() > 12 ? despacho.IdDespacho.Substring(despacho.IdDespacho.Count() - 12, 12) : despacho.IdDespacho,
                                Nombre = despacho.Nombre
                            };

                            // The trimmed office object, not the raw query row, is what the
                            // response carries.
                            _responseService.EstablecerRespuesta(true, await Task.FromResult(despacho), Transaccion: 1);
                        }
                        else
                        {
                            // No matching active office is reported only through the unsuccessful
                            // state.
                            _responseService.EstablecerRespuesta(false);
                        }

                        return _responseService;
                    }
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        //------------------------------------------------------------------------------------------------------------------>
        /// <summary>
        /// Obtiene la descripcion del despacho seccional
        /// </summary>
        /// <param name="Seccional">Codigo de la seccional</param>
        /// <returns>IResponseService</returns>
        //------------------------------------------------------------------------------------------------------------------>
        public async Task<IResponseService> ObtenerDatosSeccional(int Seccional)
        {
            try
            {
                // The server's local date as "yyyyMMdd", in the invariant culture.
                string FechaActualSqlSever = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

                // The date string is computed before the context is opened and is passed into the
                // SQL text builder together with the section number.
                using (PPContext dbContext = new PPContext(_contexto.Motor))
                {
                    // The SQL text comes from _queries.ObtenerSeccional, and its result columns
                    // are mapped onto ModeloPersonal by name. FirstOrDefaultAsync yields null when
                    // the query returns no rows.
                    var seccional = await dbContext.Database.SqlQuery<ModeloPersonal>(
                        this._queries.ObtenerSeccional(Seccional, FechaActualSqlSever)
                        ).FirstOrDefaultAsync();

                    // Unlike the other lookups, this sets a successful state even when seccional
                    // is null, so callers must check the data itself.
                    _responseService.EstablecerRespuesta(true, seccional, Transaccion: 1);

                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                // Errors from building or running the raw query, including a missing column
                // mapping, are reported here.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }
    }
}
#pragma warning restore CS1591
