/*
 * Reads, creates, updates and deletes centro de costo rows in CentroCosto_TPP, and reports each
 * outcome through one shared IResponseService instead of through return values or thrown
 * exceptions. Each public method first calls the engine's security with "centrocosto" and a letter
 * for the operation. It then opens its own PPContext from the same engine and disposes it before
 * returning. Insertar and Actualizar share a two-pass validation: optional numeric text is parsed
 * first, and only when all of it parses are the required fields, the referenced city and branch,
 * and the code's existence checked. Exceptions are caught, turned into a message by the exception
 * handler and appended to the response's errors with Estado set to false.
 */
using System;
using System.Collections.Generic;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.API;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Linq;
using System.Linq.Expressions;
using EvbeLio.CL.BD;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Every method returns the same _responseService object, filled in by that call, so a caller
    /// reads the result from the response after awaiting.
    /// </summary>
    public class CentroCostoSe:ICentroCostoSe
    {
        /// <summary>
        /// Supplies the Motor used both for the permission check and for building each PPContext.
        /// </summary>
        private readonly HumanoDbContext _contexto;
        /// <summary>
        /// Shared response for every call on this instance. Its Errores list carries over between
        /// calls unless something clears it.
        /// </summary>
        private readonly IResponseService _responseService;
        /// <summary>
        /// Turns a caught exception into the message text appended to Errores.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        public CentroCostoSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Drops errors already on the injected response, so a new instance starts empty. Later
            // calls on the same instance add to this list, and only Actualizar clears it again.
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// Obtener centro de costo
        /// Creado: 2020-Agosto-14
        /// </summary>
        /// <param name="codigo"> Codigo de centro de costo a buscar</param>
        /// <returns>Retorna centro de costo encontrado</returns>
        public Task<IResponseService> Obtener(string codigo)
        {
            try
            {
                // Reads use letter "S", as ObtenerFechas does. Insertar uses "I", Actualizar "U"
                // and Borrar "D". Anything thrown here ends in the catch below, before any context
                // is opened.
                _contexto.Motor.Seguridad.Permiso("centrocosto", "S");
                // The context lives only for this using block, so the query must be materialised
                // inside it; FirstOrDefault does that.
                using (var PPContext = new PPContext(_contexto.Motor))
                {


                    // The projection and the filter on the projected code form one LINQ to
                    // Entities query that returns at most one row. If several rows share the code,
                    // the first one the database returns is used.
                    var posicion = PPContext.CentroCosto_TPP
                                       .Select(posicion => new
                                       {
                                           posicion.CODCENTROCOSTO,
                                           posicion.CENTROCOSTO,
                                           posicion.CODCIUDAD,
                                           posicion.CODSUCURSAL,
                                           posicion.CODPADRE,
                                           posicion.ESGRUPO,
                                           posicion.NIVEL,
                                           posicion.CODARBOLFORMATO,
                                           posicion.CODALTERNO,
                                           posicion.CODCENTROCOSTOTIPO,
                                           posicion.FECHACREACION,
                                           posicion.ZONA,
                                           posicion.ACTIVO
                                       })
                                   .FirstOrDefault( x => x.CODCENTROCOSTO == codigo);
                    // A missing code is not an error. It sets Estado false without adding any
                    // message.
                    if (posicion != null)
                    {
                        // A one-element list keeps the response the same shape as ObtenerFechas,
                        // which returns many rows.
                        List <CentroCostoRespuesta> nombre = new List<CentroCostoRespuesta> ()
                        {
                            new CentroCostoRespuesta()
                            {
                                // Fields are copied as they are, except FECHACREACION. A null
                                // nullable date's ToString() is empty, so it stays ""; any other
                                // date is formatted as two-digit day, two-digit month and
                                // four-digit year separated by slashes.
                                CODCENTROCOSTO = posicion.CODCENTROCOSTO,
                                CENTROCOSTO = posicion.CENTROCOSTO,
                                CODCIUDAD = posicion.CODCIUDAD,
                                CODSUCURSAL = posicion.CODSUCURSAL,
                                CODPADRE = posicion.CODPADRE,
                                ESGRUPO = posicion.ESGRUPO,
                                NIVEL = posicion.NIVEL,
                                CODARBOLFORMATO = posicion.CODARBOLFORMATO,
                                CODALTERNO = posicion.CODALTERNO,
                                CODCENTROCOSTOTIPO = posicion.CODCENTROCOSTOTIPO,
                                FECHACREACION = posicion.FECHACREACION.ToString() == "" ? "" : Convert.ToDateTime(posicion.FECHACREACION.Value).ToString("dd/MM/yyyy"),
                                ZONA = posicion.ZONA,
                                ACTIVO = posicion.ACTIVO
                            }
                        };
                        // Success with the one-element list; the count passed is therefore 1.
                        _responseService.EstablecerRespuesta(true, nombre, nombre.Count);
                    }
                    else
                    {
                        // Not found: false, no data, count 0.
                        _responseService.EstablecerRespuesta(false, null, 0);
                    }
                }


                // All the work above is synchronous. Task.FromResult only wraps the already-filled
                // response.
                return Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                // The message is appended, so errors from earlier calls on this instance stay
                // alongside it.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return Task.FromResult(_responseService);
            }
        }

        /// <summary>
        /// Validates the model, then adds one new row with a server-assigned creation date. The
        /// code must not already exist. Validation failures come back as messages on the response,
        /// not as exceptions.
        /// </summary>
        public async Task<IResponseService> Insertar(CentroCostoModel posicion)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("centrocosto", "I");
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    // Collects every problem so the caller receives all messages at once instead
                    // of only the first.
                    List<string> validaciones = new List<string>();


                    // For each optional numeric text field, null or empty text is skipped.
                    // Otherwise the code only checks whether Decimal.TryParse, using the current
                    // culture, accepts the text, and adds a message naming the field when it does
                    // not.
                    decimal num = 0;
                    var texto = posicion.ZONA;
                    var canConvert = true;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de ZONA. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.CODCIUDAD;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de CIUDAD. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.CODSUCURSAL;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de SUCURSAL. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.NIVEL;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de NIVEL. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.CODARBOLFORMATO;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de CODARBOLFORMATO. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.CODCENTROCOSTOTIPO;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de CODCENTROCOSTOTIPO. Debe ser un número válido");
                    }

                    // The second pass runs only when every numeric text parsed. The
                    // Convert.ToDecimal calls below would throw FormatException on text such as
                    // "12a", and the whole call would then end in the catch instead of returning
                    // validation messages.
                    if (validaciones.Count == 0)
                    {
                        // IsNullOrWhiteSpace rejects null, "" and blanks such as "   " alike.
                        if (string.IsNullOrWhiteSpace(posicion.CODCENTROCOSTO)) { validaciones.Add("El codigo centro de costo es obligatorio"); }
                        if (string.IsNullOrWhiteSpace(posicion.CENTROCOSTO)) { validaciones.Add("El centro de costo es obligatorio"); }
                        // A null code or one whose value is 0 counts as missing; "0" and "0.00"
                        // both give "obligatorio". A non-zero code is then looked up in Ciudad_TH.
                        if (posicion.CODCIUDAD == null || Convert.ToDecimal(posicion.CODCIUDAD) == 0) { validaciones.Add("El codigo ciudad es obligatorio"); }
                        else
                        {
                            decimal numCodigo = Convert.ToDecimal(posicion.CODCIUDAD);
                            // The query runs synchronously inside FirstOrDefault. Awaiting
                            // Task.FromResult only unwraps the value already found.
                            Ciudad_TH ciudad = await Task.FromResult(PPContext.Ciudad_TH.FirstOrDefault(x => x.CodCiudad.Equals(numCodigo)));
                            if (ciudad == null) validaciones.Add("El código de ciudad no existe");
                        }
                        // Same rule as the city: a zero or null branch is missing, and a non-zero
                        // one must exist in Sucursal_TPP.
                        if (posicion.CODSUCURSAL == null || Convert.ToDecimal(posicion.CODSUCURSAL) == 0) { validaciones.Add("El codigo sucursal es obligatorio"); }
                        else
                        {
                            decimal numCodigo = Convert.ToDecimal(posicion.CODSUCURSAL);
                            Sucursal_TPP sucursal = await Task.FromResult(PPContext.Sucursal_TPP.FirstOrDefault(x => x.CODSUCURSAL.Equals(numCodigo)));
                            if (sucursal == null) validaciones.Add("El código de sucursal no existe");
                        }
                        // ESGRUPO needs non-blank text. NIVEL and CODARBOLFORMATO must be non-zero
                        // but are not looked up anywhere. CODPADRE, CODALTERNO, ZONA and
                        // CODCENTROCOSTOTIPO are not required.
                        if (string.IsNullOrWhiteSpace(posicion.ESGRUPO)) { validaciones.Add("El esgrupo es obligatorio"); }
                        if (posicion.NIVEL == null || Convert.ToDecimal(posicion.NIVEL) == 0) { validaciones.Add("El nivel es obligatorio"); }
                        if (posicion.CODARBOLFORMATO == null || Convert.ToDecimal(posicion.CODARBOLFORMATO) == 0) { validaciones.Add("El codigo arbol formato es obligatorio"); }

                        // Duplicate check: inserting a code that already exists in CentroCosto_TPP
                        // is refused.
                        if (!string.IsNullOrEmpty(posicion.CODCENTROCOSTO))
                        {
                            CentroCosto_TPP codCentro = await Task.FromResult(PPContext.CentroCosto_TPP.FirstOrDefault(x => x.CODCENTROCOSTO.Equals(posicion.CODCENTROCOSTO)));
                            if (codCentro != null) validaciones.Add("El codigo centro de costo ya existe");
                        }
                    }

                    // Any message stops the insert before anything is written. Errores is not
                    // cleared first, so messages from earlier calls on this instance come back
                    // too.
                    if (validaciones.Count > 0)
                    {
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                        return _responseService;
                    }

                    // Required numeric fields that reach this point were parsed and found non-zero
                    // in the two passes above.
                    CentroCosto_TPP registro = new CentroCosto_TPP();
                    registro.CODCENTROCOSTO = posicion.CODCENTROCOSTO;
                    registro.CENTROCOSTO = posicion.CENTROCOSTO;
                    registro.CODCIUDAD = Convert.ToDecimal(posicion.CODCIUDAD);
                    registro.CODSUCURSAL = Convert.ToDecimal(posicion.CODSUCURSAL);
                    registro.CODPADRE = posicion.CODPADRE;
                    registro.ESGRUPO = posicion.ESGRUPO;
                    registro.NIVEL = Convert.ToDecimal(posicion.NIVEL);
                    registro.CODARBOLFORMATO = Convert.ToDecimal(posicion.CODARBOLFORMATO);
                    registro.CODALTERNO = posicion.CODALTERNO;
                    // CODCENTROCOSTOTIPO is not required. A null or empty type is stored as 0.
                    registro.CODCENTROCOSTOTIPO = string.IsNullOrEmpty(posicion.CODCENTROCOSTOTIPO) ? 0 : Convert.ToDecimal(posicion.CODCENTROCOSTOTIPO);
                    // With empty ZONA text, the property keeps whatever value a new
                    // CentroCosto_TPP starts with.
                    if (!string.IsNullOrEmpty(posicion.ZONA))
                        registro.ZONA = Convert.ToInt32(posicion.ZONA);
                    registro.ACTIVO = posicion.ACTIVO;
                    // Creation date is the server's local time at insert. Actualizar never assigns
                    // it, so it keeps this value.
                    registro.FECHACREACION = DateTime.Now;
                    PPContext.CentroCosto_TPP.Add(registro);
                    // Success only when the save writes at least one row. The response echoes the
                    // input model, not the stored entity, with count 0.
                    _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, posicion, 0);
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
        /// Runs the same validation as Insertar, except that the code must already exist. It then
        /// overwrites the editable fields of the stored row and leaves its creation date alone.
        /// </summary>
        public async Task<IResponseService> Actualizar(CentroCostoModel posicion)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("centrocosto", "U");
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    List<string> validaciones = new List<string>();


                    // Same first pass as Insertar: every non-empty numeric text must be accepted
                    // by Decimal.TryParse.
                    decimal num = 0;
                    var texto = posicion.ZONA;
                    var canConvert = true;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de ZONA. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.CODCIUDAD;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de CIUDAD. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.CODSUCURSAL;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de SUCURSAL. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.NIVEL;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de NIVEL. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.CODARBOLFORMATO;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de CODARBOLFORMATO. Debe ser un número válido");
                    }

                    num = 0;
                    texto = posicion.CODCENTROCOSTOTIPO;
                    if (!string.IsNullOrEmpty(texto))
                    {
                        canConvert = Decimal.TryParse(texto, out num);
                        if (!canConvert) validaciones.Add("Error en el codigo de CODCENTROCOSTOTIPO. Debe ser un número válido");
                    }

                    
                    // Required fields and lookups run only after every numeric text parsed, so
                    // Convert.ToDecimal below does not meet unparsable text.
                    if (validaciones.Count == 0)
                    {
                        if (string.IsNullOrWhiteSpace(posicion.CODCENTROCOSTO)) { validaciones.Add("El codigo centro de costo es obligatorio"); }
                        if (string.IsNullOrWhiteSpace(posicion.CENTROCOSTO)) { validaciones.Add("El centro de costo es obligatorio"); }
                        if (posicion.CODCIUDAD == null || Convert.ToDecimal(posicion.CODCIUDAD) == 0) { validaciones.Add("El codigo ciudad es obligatorio"); }
                        else
                        {
                            decimal numCodigo = Convert.ToDecimal(posicion.CODCIUDAD);
                            Ciudad_TH ciudad = await Task.FromResult(PPContext.Ciudad_TH.FirstOrDefault(x => x.CodCiudad.Equals(numCodigo)));
                            if (ciudad == null) validaciones.Add("El código de ciudad no existe");
                        }
                        if (posicion.CODSUCURSAL == null || Convert.ToDecimal(posicion.CODSUCURSAL) == 0) { validaciones.Add("El codigo sucursal es obligatorio"); }
                        else
                        {
                            decimal numCodigo = Convert.ToDecimal(posicion.CODSUCURSAL);
                            Sucursal_TPP sucursal = await Task.FromResult(PPContext.Sucursal_TPP.FirstOrDefault(x => x.CODSUCURSAL.Equals(numCodigo)));
                            if (sucursal == null) validaciones.Add("El código de sucursal no existe");
                        }
                        if (string.IsNullOrWhiteSpace(posicion.ESGRUPO)) { validaciones.Add("El esgrupo es obligatorio"); }
                        if (posicion.NIVEL == null || Convert.ToDecimal(posicion.NIVEL) == 0) { validaciones.Add("El nivel es obligatorio"); }
                        if (posicion.CODARBOLFORMATO == null || Convert.ToDecimal(posicion.CODARBOLFORMATO) == 0) { validaciones.Add("El codigo arbol formato es obligatorio"); }

                        // The opposite of Insertar's check: updating a code that is not in
                        // CentroCosto_TPP is refused.
                        if (!string.IsNullOrEmpty(posicion.CODCENTROCOSTO))
                        {
                            CentroCosto_TPP codCentro = await Task.FromResult(PPContext.CentroCosto_TPP.FirstOrDefault(x => x.CODCENTROCOSTO.Equals(posicion.CODCENTROCOSTO)));
                            if (codCentro == null) validaciones.Add("El codigo centro de costo no existe");
                        }
                    }

                    if (validaciones.Count > 0)
                    {
                        // Clears Errores before adding, so a failed update returns only this
                        // call's validation messages.
                        _responseService.Errores.Clear();
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                        return _responseService;
                    }

                    
                        // Reads the row again for tracking. If it is not found now, the else
                        // branch reports false with no message.
                        CentroCosto_TPP registro = await Task.FromResult(PPContext.CentroCosto_TPP.FirstOrDefault(x => x.CODCENTROCOSTO.Equals(posicion.CODCENTROCOSTO)));
                        if (registro != null)
                        {

                            // The key is assigned the same value it was found by, so it does not
                            // change. FECHACREACION is not assigned, so the original creation date
                            // stays.
                            registro.CODCENTROCOSTO = posicion.CODCENTROCOSTO;
                            registro.CENTROCOSTO = posicion.CENTROCOSTO;
                            registro.CODCIUDAD = Convert.ToDecimal(posicion.CODCIUDAD);
                            registro.CODSUCURSAL = Convert.ToDecimal(posicion.CODSUCURSAL);
                            registro.CODPADRE = posicion.CODPADRE;
                            registro.ESGRUPO = posicion.ESGRUPO;
                            registro.NIVEL = Convert.ToDecimal(posicion.NIVEL);
                            registro.CODARBOLFORMATO = Convert.ToDecimal(posicion.CODARBOLFORMATO);
                            registro.CODALTERNO = posicion.CODALTERNO;
                            // Same rule as on insert: a null or empty type is stored as 0.
                            registro.CODCENTROCOSTOTIPO = string.IsNullOrEmpty(posicion.CODCENTROCOSTOTIPO) ? 0 : Convert.ToDecimal(posicion.CODCENTROCOSTOTIPO);
                            if (!string.IsNullOrEmpty(posicion.ZONA))
                                registro.ZONA = Convert.ToInt32(posicion.ZONA);
                            registro.ACTIVO = posicion.ACTIVO;
                            // ">= 0" counts any save that finishes as success, even when no column
                            // changed and zero rows are written. The response carries the tracked
                            // entity with count 1.
                            _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() >= 0, registro, 1);
                        }
                        else _responseService.EstablecerRespuesta(false, null, 0);
                    
                }

                // Both the not-found and the saved cases return the same response object, set
                // above.
                return _responseService;
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Deletes one row by code, but refuses while a detail record still references it. The
        /// third response argument tells the refused, not-found and exception cases apart.
        /// </summary>
        public async Task<IResponseService> Borrar(string codigo)
        {
            try
            {
                // Permission letter "D". A failure here ends in the catch, which sets -2.
                _contexto.Motor.Seguridad.Permiso("centrocosto", "D");
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    // Any VinculacionDetalle_TPP row with this code blocks the deletion. Only the
                    // first match is read, because one is enough.
                    VinculacionDetalle_TPP registroVinculacion = await Task.FromResult(PPContext.VinculacionDetalle_TPP.FirstOrDefault(x => x.CODCENTROCOSTO.Equals(codigo)));
                    if (registroVinculacion != null)
                    {
                        // -1 separates "still referenced" from not found (0) and from the
                        // exception path (-2). No message is added.
                        _responseService.EstablecerRespuesta(false, null, -1);
                        return _responseService;
                    }

                    // Looks up the row to delete by the same code used in the reference check.
                    CentroCosto_TPP registro = await Task.FromResult(PPContext.CentroCosto_TPP.FirstOrDefault(x => x.CODCENTROCOSTO.Equals(codigo)));
                    if (registro != null)
                    {
                        PPContext.CentroCosto_TPP.Remove(registro);
                        // Success only when the delete writes at least one row.
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, null, 0);
                    }
                    else _responseService.EstablecerRespuesta(false, null, 0);

                }

                return _responseService;
            }
            catch (Exception ex)
            {
                // The exception path sets the message and Estado, then calls EstablecerRespuesta
                // with -2 so callers can recognise it.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                // Runs after Estado was set to false, so the call is the last word on the
                // response's outcome.
                _responseService.EstablecerRespuesta(false, null, -2);
                return _responseService;
            }
        }

        /// <summary>
        /// Obtener centro de costo a partir de un rango de fechas
        /// Creado: 2023-Febrero-08
        /// </summary>
        /// <param name="fecInicio"> Fecha de inicio </param>
        /// <param name="fecFinal"> Fecha de fin </param>
        /// <returns>Retorna centro de costo encontrado</returns>
        public Task<IResponseService> ObtenerFechas(DateTime fecInicio, DateTime fecFinal)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("centrocosto", "S");
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    // The upper bound is one day after fecFinal and the comparison below is
                    // strict, giving a half-open range. With fecFinal at midnight, every row
                    // created during that final day is included and the next day is excluded. If
                    // fecFinal carries a time such as 10:00, the bound becomes 10:00 on the
                    // following day. Rows with a null FECHACREACION never match.
                    DateTime fechaFin = fecFinal.AddDays(1);

                    // ToList runs the filtered projection inside the using block, before the
                    // context is disposed.
                    var posiciones = PPContext.CentroCosto_TPP
                                       .Where(posicion => posicion.FECHACREACION >= fecInicio && posicion.FECHACREACION < fechaFin)
                                       .Select(posicion => new
                                       {
                                           posicion.CODCENTROCOSTO,
                                           posicion.CENTROCOSTO,
                                           posicion.CODCIUDAD,
                                           posicion.CODSUCURSAL,
                                           posicion.CODPADRE,
                                           posicion.ESGRUPO,
                                           posicion.NIVEL,
                                           posicion.CODARBOLFORMATO,
                                           posicion.CODALTERNO,
                                           posicion.CODCENTROCOSTOTIPO,
                                           posicion.FECHACREACION,
                                           posicion.ZONA,
                                           posicion.ACTIVO
                                       })
                                   .ToList();
                    // ToList returns a list, which is empty when no row falls in the range. An
                    // empty range therefore reports true with an empty list and count 0.
                    if (posiciones != null)
                    {
                        List<CentroCostoRespuesta> nombre = new List<CentroCostoRespuesta>();
                        foreach (var posicion in posiciones)
                        {
                            // Same mapping as Obtener, including the slash-separated
                            // day/month/year date and "" for a null creation date.
                            nombre.Add(new CentroCostoRespuesta()
                            {
                                CODCENTROCOSTO = posicion.CODCENTROCOSTO,
                                CENTROCOSTO = posicion.CENTROCOSTO,
                                CODCIUDAD = posicion.CODCIUDAD,
                                CODSUCURSAL = posicion.CODSUCURSAL,
                                CODPADRE = posicion.CODPADRE,
                                ESGRUPO = posicion.ESGRUPO,
                                NIVEL = posicion.NIVEL,
                                CODARBOLFORMATO = posicion.CODARBOLFORMATO,
                                CODALTERNO = posicion.CODALTERNO,
                                CODCENTROCOSTOTIPO = posicion.CODCENTROCOSTOTIPO,
                                FECHACREACION = posicion.FECHACREACION.ToString() == "" ? "" : Convert.ToDateTime(posicion.FECHACREACION.Value).ToString("dd/MM/yyyy"),
                                ZONA = posicion.ZONA,
                                ACTIVO = posicion.ACTIVO
                            });

                        }
                        // The count passed is the number of rows found in the range.
                        _responseService.EstablecerRespuesta(true, nombre, nombre.Count);
                    }
                    else
                    {
                        _responseService.EstablecerRespuesta(false, null, 0);
                    }
                }


                // Returns the already-filled response wrapped in a completed task.
                return Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                // Appends the handler's message to any errors already held and marks the response
                // failed. No data or count is set here.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return Task.FromResult(_responseService);
            }
        }
    }
}
