/*
 * Provides create, update, delete and read operations for PosicionContratacion_TEO records, with
 * validation against the Cargo_TPP and Dependencia_TEO tables and a reference check against
 * VinculacionDetalle_TPP. Each public method first calls the permission check on the injected
 * HumanoDbContext's Motor with its own code and "E", then opens a fresh PPContext built from that
 * Motor and disposes it when done. Every method writes its outcome into the single injected
 * response service and returns that same object, including from its catch block. Errores is
 * cleared only in the constructor and in Actualizar's validation branch, so errors can pile up if
 * one instance serves several calls.
 */
namespace EvbeLio.PP.Negocio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;


public class PosicionContratacionSe : IPosicionContratacionSe
{

    /// <summary>
    /// Its Motor is used both for the permission checks and to build each PPContext; this context
    /// is not queried directly.
    /// </summary>
    private readonly HumanoDbContext _contexto;
    /// <summary>
    /// Shared result holder that every method fills and returns. Estado, Errores and whatever
    /// EstablecerRespuesta stores persist between calls on the same instance.
    /// </summary>
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    /// <summary>
    /// Clears Errores once here so a new service starts with no error messages. Later calls rely on
    /// this and add to the list without clearing it, except in Actualizar.
    /// </summary>
    public PosicionContratacionSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
    {

        _contexto = contexto;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
        _responseService.Errores.Clear();
    }

    /// <summary>
    /// Metodo publico asincronico parqa Crear Posicion Contratacion GW
    /// </summary>
    /// <returns></returns>
    public async Task<IResponseService> Insertar(PosicionContratacion_TEO posicion)
    {
        try
        {
            // Runs before any validation or database work, so a thrown exception here lands in the
            // catch below and nothing is written.
            _contexto.Motor.Seguridad.Permiso("APIPOCINS", "E");
            using (PPContext PPContext = new PPContext(_contexto.Motor))
            {

                // Every failed rule adds a message and checking continues, so the caller gets all
                // problems at once. For example, a blank CODCARGO and an unknown CODDEPENDENCIA
                // produce two messages.
                var validaciones = new List<string>();
                /**Validaciones de campos obligatorios**/

                if (string.IsNullOrWhiteSpace(posicion.CODPOSICION))
                {
                    validaciones.Add("El codigo posición es obligatorio");
                }

                if (string.IsNullOrWhiteSpace(posicion.CODCARGO))
                {
                    validaciones.Add("El codigo cargo es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.CARGO))
                {
                    validaciones.Add("La descripción del cargo es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.CODESTADO))
                {
                    validaciones.Add("El codigo estado es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.ESTADO))
                {
                    validaciones.Add("La descripción del estado es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.CODDEPENDENCIA))
                {
                    validaciones.Add("El codigo dependencia es obligatorio");
                }

                if (string.IsNullOrWhiteSpace(posicion.DEPENDENCIA))
                {
                    validaciones.Add("La descripción de la dependencia es obligatorio");
                }
                // The check goes through ToString, so it only triggers when FECHAINI formats to
                // blank or whitespace. For a nullable value with no value, ToString gives an empty
                // string; a populated date never triggers it.
                if (string.IsNullOrWhiteSpace(posicion.FECHAINI.ToString()))
                {
                    validaciones.Add("La fecha ini es obligatorio");
                }

                /*validar que no exista el codigo de posicion **/
                if (!string.IsNullOrEmpty(posicion.CODPOSICION))
                {
                    // Task.FromResult wraps a query that has already run synchronously, so the
                    // await finishes at once. The duplicate check is an exact Equals match on
                    // CODPOSICION.
                    var cargoNivel = await Task.FromResult(PPContext.PosicionContratacion_TEO.FirstOrDefault(x => x.CODPOSICION.Equals(posicion.CODPOSICION)));
                    if (cargoNivel != null) validaciones.Add("El código posicion ya existe");
                }
                /*Validar Que el codigo de cargo exista*/
                if (!string.IsNullOrEmpty(posicion.CODCARGO))
                {
                    var cargoNivel = await Task.FromResult(PPContext.Cargo_TPP.FirstOrDefault(x => x.CodCargo.Equals(posicion.CODCARGO)));
                    if (cargoNivel == null) validaciones.Add("El código de cargo no existe");
                }
                /*Validar Que el codigo de dependencia exista*/
                if (!string.IsNullOrEmpty(posicion.CODDEPENDENCIA))
                {
                    var cargoNivel = await Task.FromResult(PPContext.Dependencia_TEO.FirstOrDefault(x => x.CODDEPENDENCIA.Equals(posicion.CODDEPENDENCIA)));
                    if (cargoNivel == null) validaciones.Add("El código dependencia no existe");
                }

                /**Se construye la respuesta de acuerdo a lo validado por el modelo**/
                // Se crean mensajes de error en caso de existir.

                if (validaciones.Count > 0)
                {
                    _responseService.Errores.AddRange(validaciones);
                    _responseService.Estado = false;

                }
                else
                {

                    PPContext.PosicionContratacion_TEO.Add(posicion);
                    // Success means SaveChangesAsync reported at least one written row. The entity
                    // passed in is the one stored and returned, along with code 0.
                    _responseService.EstablecerRespuesta((await PPContext.SaveChangesAsync()) > 0, posicion, 0);
                }
                return _responseService;





            }

        }
        catch (Exception ex)
        {
            // Any exception in the try block, whether from the permission check, a query or the
            // save, becomes a message from the exception handler. The same response object is
            // returned with Estado false.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }


    /// <summary>
    /// Metodo Asincrono para actualizar la posicion contratacion Gw
    /// </summary>
    /// <returns></returns>
    public async Task<IResponseService> Actualizar(PosicionContratacion_TEO posicion)
    {
        try
        {
            // Uses its own permission code; a thrown exception skips all work and goes to the
            // catch.
            _contexto.Motor.Seguridad.Permiso("APIPOCACT", "E");
            using (PPContext PPContext = new PPContext(_contexto.Motor))
            {

                /*Primero es obtener el registro a editar*/
                /*VALIDAR QUE EXISTA*/
                var validaciones = new List<string>();



                /**Validaciones de campos obligatorios**/

                if (string.IsNullOrWhiteSpace(posicion.CODCARGO))
                {
                    validaciones.Add("El codigo cargo es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.CARGO))
                {
                    validaciones.Add("La descripción del cargo es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.CODESTADO))
                {
                    validaciones.Add("El codigo estado es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.ESTADO))
                {
                    validaciones.Add("La descripción del estado es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.CODDEPENDENCIA))
                {
                    validaciones.Add("El codigo dependencia es obligatorio");
                }

                if (string.IsNullOrWhiteSpace(posicion.DEPENDENCIA))
                {
                    validaciones.Add("La descripción de la dependencia es obligatorio");
                }
                if (string.IsNullOrWhiteSpace(posicion.FECHAINI.ToString()))
                {
                    validaciones.Add("La fecha ini es obligatorio");
                }


                /*validar que exista el codigo de posicion **/
                if (!string.IsNullOrEmpty(posicion.CODPOSICION))
                {
                    var cargoNivel = await Task.FromResult(PPContext.PosicionContratacion_TEO.FirstOrDefault(x => x.CODPOSICION.Equals(posicion.CODPOSICION)));
                    if (cargoNivel == null) validaciones.Add("El código posicion no existe");
                }
                if (!string.IsNullOrEmpty(posicion.CODCARGO))
                {
                    var cargoNivel = await Task.FromResult(PPContext.Cargo_TPP.FirstOrDefault(x => x.CodCargo.Equals(posicion.CODCARGO)));
                    if (cargoNivel == null) validaciones.Add("El código de cargo no existe");
                }
                if (!string.IsNullOrEmpty(posicion.CODDEPENDENCIA))
                {
                    var cargoNivel = await Task.FromResult(PPContext.Dependencia_TEO.FirstOrDefault(x => x.CODDEPENDENCIA.Equals(posicion.CODDEPENDENCIA)));
                    if (cargoNivel == null) validaciones.Add("El código dependencia no existe");
                }



                // Unlike Insertar, this branch clears Errores before adding, so messages left from
                // earlier calls on the same instance are dropped.
                if (validaciones.Count > 0)
                {/*Errores generados en las validaciones*/
                    _responseService.Errores.Clear();
                    _responseService.Errores.AddRange(validaciones);
                    _responseService.Estado = false;

                }
                else
                {
                    // The record is fetched again through the same PPContext, which tracks it.
                    // Assigning its properties and calling SaveChangesAsync then writes the
                    // changes without an explicit Update call.
                    var registro = await Task.FromResult(PPContext.PosicionContratacion_TEO
                .FirstOrDefault(x => x.CODPOSICION.Equals(posicion.CODPOSICION)));
                    if (registro != null)
                    {
                        // CODPOSICION was matched with Equals, so this assignment writes back the
                        // same key value.
                        registro.CODPOSICION = posicion.CODPOSICION;
                        registro.POSICION = posicion.POSICION;
                        registro.CODCARGO = posicion.CODCARGO;
                        registro.CARGO = posicion.CARGO;
                        registro.CODDEPENDENCIA = posicion.CODDEPENDENCIA;
                        registro.DEPENDENCIA = posicion.DEPENDENCIA;
                        registro.CODESTADO = posicion.CODESTADO;
                        registro.ESTADO = posicion.ESTADO;
                        registro.FECHAINI = posicion.FECHAINI;
                        registro.FECHAFIN = posicion.FECHAFIN;

                        // The test is >= 0, so an update whose values match the stored row and
                        // write no rows still counts as success. The response carries the tracked
                        // record and code 1.
                        _responseService.EstablecerRespuesta((await PPContext.SaveChangesAsync()) >= 0, registro, 1);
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
    /// Metodo Asincrono para borrar la posicion contratacion Gw
    /// </summary>
    /// <returns></returns>  
    public async Task<IResponseService> Borrar(string codigo)
    {

        try
        {
            // Each operation has its own permission code. The check runs before the record lookup,
            // so missing permission and a missing record fail in different ways.
            _contexto.Motor.Seguridad.Permiso("APIPOCBOR", "E");
            using (PPContext PPContext = new PPContext(_contexto.Motor))
            {
                // Lookup is by exact CODPOSICION; when nothing matches, the outer else reports
                // failure through EstablecerRespuesta(false).
                var registro = await Task.FromResult(PPContext.PosicionContratacion_TEO.FirstOrDefault(x => x.CODPOSICION.Equals(codigo)));
                if (registro != null)
                {
                    // Busca si el registro si este relacionado en la tabla vinculación detalle

                    var registroVinculacion = await Task.FromResult(PPContext.VinculacionDetalle_TPP.FirstOrDefault(x => x.CODPOSICION.Equals(codigo)));
                    if (registroVinculacion != null)
                    {
                        _responseService.EstablecerRespuesta(false, null, -1); /*Código -1 Indica que erl registro esta relacionado  en la tabla vinculdetalle   */
                    }
                    else
                    {
                        PPContext.PosicionContratacion_TEO.Remove(registro);
                        // The record is removed only when no reference was found. Success requires
                        // at least one deleted row, and no data is returned, with code 0.
                        _responseService.EstablecerRespuesta((await PPContext.SaveChangesAsync()) > 0, null, 0);
                    }
                }

                else
                    _responseService.EstablecerRespuesta(false);
            }

            // Sits outside the using block, so the PPContext is already disposed when the response
            // is returned.
            return _responseService;

        }
        catch (Exception ex)
        {
            // Any exception, including one raised while saving the delete, is reported the same
            // way as in the other methods.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }
    /// <summary>
    /// Metodo Asincrono para obtener la posicion contratacion GW
    /// </summary>
    /// <returns></returns>
    public async Task<IResponseService> Obtener(string codigo)
    {
        try
        {
            // Read access has its own permission code, checked before the query.
            _contexto.Motor.Seguridad.Permiso("APIPOCOBT", "E");
            using (PPContext PPContext = new PPContext(_contexto.Motor))
            {
                // The projection limits the result to these ten columns. The filter is applied to
                // the projected CODPOSICION, and FirstOrDefault returns the first match or null.
                var registro = PPContext.PosicionContratacion_TEO.Select(posicion => new
                {
                    posicion.CODPOSICION,
                    posicion.POSICION,
                    posicion.CODCARGO,
                    posicion.CARGO,
                    posicion.CODDEPENDENCIA,
                    posicion.DEPENDENCIA,
                    posicion.CODESTADO,
                    posicion.ESTADO,
                    posicion.FECHAINI,
                    posicion.FECHAFIN
                })
                .FirstOrDefault(x => x.CODPOSICION.Equals(codigo));

                if (registro != null)
                {
                    // Code 1 marks a successful read. The payload is the anonymous projected
                    // object, so consumers see only these properties by name; the await on
                    // Task.FromResult just yields registro.
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(registro), 1);
                }
                else
                {
                    // No matching CODPOSICION gives a plain failure with no payload and no added
                    // error message.
                    _responseService.EstablecerRespuesta(false);
                }

                return _responseService;
            }
        }
        catch (Exception ex)
        {
            // Errors from the permission check or the query are reported with Estado false, like
            // the other methods.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }
}
