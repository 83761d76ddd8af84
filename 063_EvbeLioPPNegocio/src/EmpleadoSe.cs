/*
 * Builds the employee operations behind the API: insert, update, read by code, basic data read by
 * document number, and three calls for single sign-on tokens. Every public method first asks the
 * engine in `_contexto.Motor` for its own permission key, then does its work inside a try block.
 * Each method reports through the one injected `_responseService`, setting success data or adding
 * error texts and `Estado = false`. Insertar and Actualizar share one path: turn dd/MM/yyyy dates
 * into the current culture's short pattern, map blank address parts to `DBNull`, collect
 * validation messages, and write the address before the employee row only when no message was
 * collected.
 */
using Microsoft.EntityFrameworkCore;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Proceso;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Itinerario descripción datos del modulo empleado
    /// </summary>
    public class EmpleadoSe : IEmpleadoSe


    {
        /// <summary>
        /// Contexto de la base de datos.
        /// </summary>
        private HumanoDbContext _contexto;

        /// <summary>
        /// Servicio para manejo de respuestas
        /// </summary>
        private readonly IResponseService _responseService;

        /// <summary>
        /// Manejador de excepciones
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;


        /// <summary>
        /// Key handed to `UtilBD.EsObligatorio` to ask whether the education level is required. The
        /// call parameter is named `sParamCodNivelEducacion` so it does not hide this constant.
        /// </summary>
        private const String sCodNivelEducacion = "PPNivelEdu";
        /// <summary>
        /// Key handed to `UtilBD.EsObligatorio` for the document issue date. Inside Insertar and
        /// Actualizar, `sFechaExpDocumento` means this key, and `sParamFechaExpDocumento` is the
        /// value the caller passed.
        /// </summary>
        private const String sFechaExpDocumento = "PPFechaExpDoc";

        /// <summary>
        /// Constructor por parámetros
        /// </summary>
        /// <param name="contexto"></param>
        /// <param name="responseService"></param>
        /// <param name="exceptionHandler"></param>
        public EmpleadoSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            // The context, response service and exception handler are kept for the life of the
            // instance, and every method writes into the same response object.
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // The error list is emptied once here. The catch blocks below only append to it, so a
            // second call on the same instance can still carry messages from an earlier failed
            // call.
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// Inserta un Empleado
        /// </summary>
        /// <param name="sEmail"></param>
        /// <param name="semailPersonal"></param>
        /// <param name="sParamCodNivelEducacion"></param>
        /// <param name="sMovil"></param>
        /// <param name="sTelefono"></param>
        /// <param name="sParamFechaExpDocumento"></param>
        /// <param name="sCodEstadoCivil"></param>
        /// <param name="sCodEmpleado"></param>
        /// <param name="sNombre1"></param>
        /// <param name="sNombre2"></param>
        /// <param name="sApellido1"></param>
        /// <param name="sApellido2"></param>
        /// <param name="sCodProfesion"></param>
        /// <param name="sDireccion"></param>
        /// <param name="sSexo"></param>
        /// <param name="sLibreta"></param>
        /// <param name="sDistrito"></param>
        /// <param name="sNumDocumento"></param>
        /// <param name="sCodEstadoEmpleado"></param>
        /// <param name="sFechaNacimiento"></param>
        /// <param name="sCodCiudadNacimiento"></param>
        /// <param name="sCodTipoDocumento"></param>
        /// <param name="sLibretaClase"></param>
        /// <param name="sCodCiudadResidencia"></param>
        /// <param name="sGrupoSanguineo"></param>
        /// <param name="sCodCiudadExpedicion"></param>
        /// <param name="sCodPaisNacionalidad"></param>
        /// <param name="sCodEtnia"></param>
        /// <param name="sCodActividad"></param>
        /// <param name="sTipoViaPrincipal"></param>
        /// <param name="sNumTipoViaPrincipal"></param>
        /// <param name="sLiteralViaPrincipal"></param>
        /// <param name="sPrefijo"></param>
        /// <param name="sLiteralPrefijo"></param>
        /// <param name="sOrientacionViaPrincipal"></param>
        /// <param name="sNumeroViaSecundaria"></param>
        /// <param name="sLiteralViaSecundaria"></param>
        /// <param name="sSufijo"></param>
        /// <param name="sLiteralSufijo"></param>
        /// <param name="sNumPlaca"></param>
        /// <param name="sOrientacionViaSecundaria"></param>
        /// <param name="sComplemento"></param>
        /// <param name="sCodAccesoGrupo"></param>
        /// <param name="sCodGeneroEmpleado"></param>
        /// <param name="sSubtipoDiscapacidad"></param>
        /// <param name="sObservacion"></param>
        /// <param name="sFechaCabezaDeFamilia"></param>
        /// <param name="sFechaTipoDiscapacidad"></param>
        /// <param name="sFechaDiscapacidad"></param>
        /// <param name="sFechaGenero"></param>
        /// <param name="scodTipoDiscapacidad"></param>
        /// <param name="bEsPortabilidad"></param>
        /// <returns></returns>
        public async Task<IResponseService> Insertar(
            String sEmail, String semailPersonal, String sParamCodNivelEducacion, 
            String sMovil, String sTelefono, String sParamFechaExpDocumento, 
            String sCodEstadoCivil, String sCodEmpleado, String sNombre1, 
            String sNombre2, String sApellido1, String sApellido2, 
            String sCodProfesion, String sDireccion, String sSexo, 
            String sLibreta, String sDistrito, String sNumDocumento, 
            String sCodEstadoEmpleado, String sFechaNacimiento, String sCodCiudadNacimiento, 
            String sCodTipoDocumento, String sLibretaClase, String sCodCiudadResidencia, 
            String sGrupoSanguineo, String sCodCiudadExpedicion, String sCodPaisNacionalidad, 
            String sCodEtnia, String sCodActividad, String sTipoViaPrincipal, 
            String sNumTipoViaPrincipal, String sLiteralViaPrincipal, String sPrefijo, 
            String sLiteralPrefijo, String sOrientacionViaPrincipal, String sNumeroViaSecundaria, 
            String sLiteralViaSecundaria, String sSufijo, String sLiteralSufijo, 
            String sNumPlaca, String sOrientacionViaSecundaria, String sComplemento, 
            String sCodAccesoGrupo, String sCodGeneroEmpleado, String sSubtipoDiscapacidad, 
            String sObservacion, String sFechaCabezaDeFamilia, String sFechaTipoDiscapacidad, 
            String sFechaDiscapacidad, String sFechaGenero, String scodTipoDiscapacidad, 
            Boolean bEsPortabilidad = false)
        {

            //Manejo de Excepciones
            try
            {
                //Seguridad de nivel de la base de datos
                _contexto.Motor.Seguridad.Permiso("APIEMPINS", "E");

                // `sFecha_dummy` and `fecha_dummy` are scratch values reused by each of the six
                // date blocks below. Each block overwrites them, so no value carries from one
                // block to the next.
                string sFecha_dummy = "";
                // The target format is the server culture's short date pattern, so the stored text
                // depends on where this runs. For example, input "31/12/2023" becomes "12/31/2023"
                // under a culture whose pattern is M/d/yyyy.
                string sFormato = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                DateTime fecha_dummy = new DateTime();
                // Blank or null dates are skipped and stay as they came. The blank checks further
                // down later turn them into `DBNull`.
                if (!string.IsNullOrWhiteSpace(sParamFechaExpDocumento))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sParamFechaExpDocumento;
                    // ParseExact accepts only the dd/MM/yyyy shape. Text such as "2023-12-31" or
                    // "31/13/2023" throws FormatException before any validation runs, and the
                    // general catch reports it.
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);
                    // The parameter is overwritten with the culture-formatted text. That is the
                    // form `Validar.EsFecha` later sees and the form passed to the procedure.
                    sParamFechaExpDocumento = fecha_dummy.ToString(sFormato);
                }

                if (!string.IsNullOrWhiteSpace(sFechaNacimiento))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaNacimiento;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaNacimiento = fecha_dummy.ToString(sFormato);
                }

                if (!string.IsNullOrWhiteSpace(sFechaTipoDiscapacidad))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaTipoDiscapacidad;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaTipoDiscapacidad = fecha_dummy.ToString(sFormato);
                }

                if (!string.IsNullOrWhiteSpace(sFechaDiscapacidad))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaDiscapacidad;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaDiscapacidad = fecha_dummy.ToString(sFormato);
                }

                if (!string.IsNullOrWhiteSpace(sFechaCabezaDeFamilia))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaCabezaDeFamilia;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaCabezaDeFamilia = fecha_dummy.ToString(sFormato);
                }


                if (!string.IsNullOrWhiteSpace(sFechaGenero))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaGenero;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaGenero = fecha_dummy.ToString(sFormato);
                }


                // Each optional value starts as the converted string and is swapped for
                // `DBNull.Value` during validation when blank. This keeps an empty string out of
                // those columns.
                object oFechaDiscapacidad = sFechaDiscapacidad; //FECHADISCAPACIDAD
                object oSubtipoDiscapacidad = sSubtipoDiscapacidad; //SUBTIPODISCAPACIDAD
                object oFechaCabezaDeFamilia = sFechaCabezaDeFamilia; //FECHACABEZADEFAMILIA
                object oFechaTipoDiscapacidad = sFechaTipoDiscapacidad; //FECHATIPODISCAPACIDAD
                object oFechaGenero = sFechaGenero; //FECHAGENERO
                // The group access code is always sent as an empty string. The `sCodAccesoGrupo`
                // argument is not read here.
                object oCodAccesoGrupo = "";


                // `ObtenerValor` turns a null or whitespace part into `DBNull.Value`, so each
                // address column gets a database null instead of empty text.
                object oTipoVia = ObtenerValor(sTipoViaPrincipal);


                if (!string.IsNullOrWhiteSpace(sDireccion))
                {

                    // Only addresses longer than 40 characters are cut. A 55-character address
                    // keeps its first 40 characters, and shorter ones pass unchanged.
                    if (sDireccion.Length > 40)
                    {
                        sDireccion = sDireccion.Substring(0, 40);
                    }
                }

                // The remaining address parts go through the same blank-to-`DBNull` mapping, ready
                // for `DireccionPrc.Insertar`.
                object oNumViaPrincipal = ObtenerValor(sNumTipoViaPrincipal);
                object oLiteralViaPrincipal = ObtenerValor(sLiteralViaPrincipal);
                object oPrefijo = ObtenerValor(sPrefijo);
                object oLiteralPrefijo = ObtenerValor(sLiteralPrefijo);
                object oOrientacionViaPrincipal = ObtenerValor(sOrientacionViaPrincipal);
                object oNumeroViaSecundaria = ObtenerValor(sNumeroViaSecundaria);
                object oLiteralViaSecundaria = ObtenerValor(sLiteralViaSecundaria);
                object oSufijo = ObtenerValor(sSufijo);
                object oLiteralSufijo = ObtenerValor(sLiteralSufijo);
                object oNumPlaca = ObtenerValor(sNumPlaca);
                object oOrientacionViaSecundaria = ObtenerValor(sOrientacionViaSecundaria);
                object oComplemento = ObtenerValor(sComplemento);
                object oFechaInicial = DBNull.Value;
                object oFechaFinal = DBNull.Value;
                

                //Declaración de parámetros del procedimiento
                using (EmpleadoPrc prcEmpleado = new EmpleadoPrc(_contexto.Motor))
                {


                    // Validation collects every message instead of stopping at the first, so the
                    // caller gets all problems at once. Nothing is written unless this list ends
                    // empty.
                    List<String> validaciones = new List<string>();
                    if (String.IsNullOrWhiteSpace(sEmail))
                        validaciones.Add("Falta Ingresar el correo");
                 
                    
                    var UtilBD = new UtilHGBD(_contexto.Motor);
                    // Whether the education level is mandatory is read from the database through
                    // the key constant, not fixed in code.
                    Boolean bEsObligatorioNivelEdu = UtilBD.EsObligatorio(sCodNivelEducacion);
                    if (bEsObligatorioNivelEdu && String.IsNullOrWhiteSpace(sParamCodNivelEducacion))
                        validaciones.Add("Debe Seleccionar un Nivel de Educacion");

                    //Valido Numeros
                    if (!String.IsNullOrWhiteSpace(sMovil))
                    {
                        // Listed symbols become spaces and the ends are trimmed. The next line
                        // removes the inner spaces. For example, "(300) 555.1234" becomes "300
                        // 555 1234", then "3005551234".
                        sMovil = EliminarCaracteres(sMovil);
                        // Removing spaces here is what lets separators such as dots and brackets
                        // pass the number check after `EliminarCaracteres`.
                        sMovil = sMovil.Replace(" ", String.Empty);
                        if (!Validar.EsNumero(sMovil))
                            validaciones.Add("El Campo Movil No Es Valido");
                    }
                    else
                    {
                        // An empty mobile is an error only when the "PPMovil" key says it is
                        // required. A given mobile is always checked as a number.
                        if (UtilBD.EsObligatorio("PPMovil"))
                            validaciones.Add("El campo movil no puede estar vacio.");
                    }

                    // The phone is optional. When it is present, it is cleaned the same way as the
                    // mobile and must pass the number check.
                    if (!String.IsNullOrWhiteSpace(sTelefono))
                    {
                        sTelefono = EliminarCaracteres(sTelefono);
                        sTelefono = sTelefono.Replace(" ", String.Empty);
                        if (!Validar.EsNumero(sTelefono))
                            validaciones.Add("El Campo Telefono No Es Valido");
                    }

                    //Valido Email                    
                    sEmail = sEmail
                       .TrimStart(new Char[] { '?', '.', ',', '|', ' ' })
                       .TrimEnd(new Char[] { '?', '.', ',', '|', ' ' });

                    try
                    {
                        // Building a MailAddress is used only as a format test, and the object is
                        // thrown away. An email that trims to empty throws ArgumentException,
                        // which this catch does not handle, so the general catch takes it.
                        MailAddress m = new MailAddress(sEmail);
                    }
                    catch (FormatException)
                    {
                        // Only a badly shaped address ends up here and becomes a normal validation
                        // message.
                        validaciones.Add("Correo no valido");
                    }

                    // The date must be present only when the key says so. When present, the next
                    // check validates the already converted text.
                    Boolean bEsObligatorioFechaExpDocumento = UtilBD.EsObligatorio(sFechaExpDocumento);
                    if (bEsObligatorioFechaExpDocumento && String.IsNullOrWhiteSpace(sParamFechaExpDocumento))
                        validaciones.Add("Debe ingresar fecha  expedición de documento");
                    // At this point the date is in the culture's short pattern, not the caller's
                    // dd/MM/yyyy.
                    if (!String.IsNullOrWhiteSpace(sParamFechaExpDocumento) && !Validar.EsFecha(sParamFechaExpDocumento))
                        validaciones.Add("La Fecha de Expedicion del documento no es válida");
                    // The marital status code "0" is rejected. A null value throws here and goes
                    // to the general catch.
                    if (sCodEstadoCivil.Equals("0"))
                        validaciones.Add("El campo estado civil no es valido");
                    if (String.IsNullOrWhiteSpace(sCodGeneroEmpleado))
                        validaciones.Add("Falta Ingresar el Codigo Genero Empleado");
                    if (!Validar.EsNumero(sCodGeneroEmpleado))
                        validaciones.Add("El Campo Codigo Genero Empleado No Es Valido");


                    // A blank subtype, or blank family-head, disability or gender dates, are sent
                    // as database nulls. The related strings still go to the procedure as they
                    // are.
                    if (String.IsNullOrWhiteSpace(sSubtipoDiscapacidad))
                        oSubtipoDiscapacidad = DBNull.Value;
                    // Only null counts as missing. An empty observation string is accepted.
                    if (sObservacion == null)
                        validaciones.Add("Falta Ingresar la Observacion");
                    if (String.IsNullOrWhiteSpace(sFechaCabezaDeFamilia))
                        oFechaCabezaDeFamilia = DBNull.Value;
                    if (String.IsNullOrWhiteSpace(sFechaTipoDiscapacidad))
                        oFechaTipoDiscapacidad = DBNull.Value;                    
                    if (String.IsNullOrWhiteSpace(sFechaDiscapacidad))
                        oFechaDiscapacidad = DBNull.Value;
                    if (String.IsNullOrWhiteSpace(sFechaGenero))
                        oFechaGenero = DBNull.Value;


                    // Any message stops the write. The list replaces the current errors, and the
                    // response is marked failed without reaching the database.
                    if (validaciones.Count > 0)
                    {
                        // Clearing first means this response shows only the validation messages
                        // from this call.
                        _responseService.Errores.Clear();
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        //parametros del procedimiento
                        object oClave = DBNull.Value;
                        object oCodDireccion;
                        //Direccion
                        using (EmpleadoBD bdEmpleado = new EmpleadoBD(_contexto.Motor))
                        {
                            using (DireccionPrc prcDireccion = new DireccionPrc(_contexto.Motor))
                            {
                                // A new address code is created first, so the address row exists
                                // before the employee row that is given the same code.
                                oCodDireccion = prcDireccion.CrearCodigoDireccion();
                                // The order of the 14 values must match the procedure's address
                                // parameters. A swapped pair would store parts in the wrong
                                // columns without any error.
                                prcDireccion.Insertar(
                                  oCodDireccion,
                                  oTipoVia,
                                  oNumViaPrincipal,
                                  oLiteralViaPrincipal,
                                  oPrefijo,
                                  oLiteralPrefijo,
                                  oOrientacionViaPrincipal,
                                  oNumeroViaSecundaria,
                                  oLiteralViaSecundaria,
                                  oSufijo,
                                  oLiteralSufijo,
                                  oNumPlaca,
                                  oOrientacionViaSecundaria,
                                  oComplemento);
                            }
                        }

                        // The key check is turned off for portability inserts and kept for normal
                        // ones.
                        Boolean bValidarClave = !bEsPortabilidad;

                        // Arguments are positional and must follow the procedure's order. The
                        // employee code is passed twice, the key goes as `DBNull`, and the change
                        // date is the server's current time.
                        prcEmpleado.Insertar(sCodEmpleado, sNombre1, sNombre2, sApellido1, sApellido2, sCodProfesion, sDireccion, sTelefono, sSexo, sLibreta,
                            sDistrito, sCodEstadoCivil, sNumDocumento, sCodEstadoEmpleado, sFechaNacimiento, sCodCiudadNacimiento, sCodTipoDocumento, sLibretaClase, sCodCiudadResidencia,
                            sGrupoSanguineo, sCodCiudadExpedicion, oCodAccesoGrupo, DBNull.Value, DateTime.Now, sCodPaisNacionalidad, sEmail, semailPersonal, sParamCodNivelEducacion,
                            sCodEtnia, oClave, "S", "S", sCodEmpleado, "1", sMovil, sParamFechaExpDocumento, "N", oCodDireccion, sCodGeneroEmpleado, oSubtipoDiscapacidad, sObservacion, oFechaCabezaDeFamilia,
                            oFechaTipoDiscapacidad, oFechaDiscapacidad, oFechaGenero, bValidarClave, scodTipoDiscapacidad);

                        // Awaiting Task.FromResult finishes at once, so the whole method runs
                        // without a real suspension. The response uses the Insertar result code.
                        _responseService.EstablecerRespuesta(true, await Task.FromResult("OK: Proceso terminado con exito "), (int)EnumRespuesta.Insertar);

                    }


                    // The same response object is returned on both the validation-failure and the
                    // success path.
                    return _responseService;
                }
            }
            catch (System.ApplicationException oException)
            {
                // Application exceptions from the engine, such as a refused permission, are turned
                // into a message by the handler. They are appended to the errors and the response
                // is marked failed.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(oException));
                _responseService.Estado = false;
                return _responseService;
            }
            catch (Exception exception)
            {
                // Any other failure is handled the same way. This includes date parsing, null
                // inputs and database errors raised above.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }



        /// <summary>
        /// Reads one employee by code and returns it as a list of response models, which is empty
        /// when no row matches.
        /// </summary>
        public async Task<IResponseService> Obtener(decimal CodEmpleado)
        {
            try
            {

                //Seguridad de nivel de la base de datos
                _contexto.Motor.Seguridad.Permiso("APIEMPOBT", "E");

                // The outer ClasesGeneralesBD object is only opened and disposed. The read uses
                // `EmpleadoBD`.
                using (var EmpleadoHG = new ClasesGeneralesBD(_contexto.Motor))
                {
                    using (var bdEmpleado = new EmpleadoBD(_contexto.Motor))
                    {
                        bdEmpleado.Seleccionar(CodEmpleado);
                        // `Seleccionar` leaves its result in DataSource, and it is cast to the
                        // typed employee table. Another table type there would throw
                        // InvalidCastException, which is reported by the catch.
                        EmpleadoDs.Empleado_TPPDataTable dtDatos = (EmpleadoDs.Empleado_TPPDataTable)bdEmpleado.DataSource;
                        // The typed rows are copied field by field into models. Dates come out as
                        // dd/MM/yyyy text.
                        List<EmpleadoRespuestaModel> datosResultado = EstructuraSalidaPersonasObtener(dtDatos);

                        _responseService.EstablecerRespuesta(true, await Task.FromResult(datosResultado));

                        return _responseService;
                    }
                }
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }


        /// <summary>
        /// Follows the same conversion and validation path as Insertar, and adds employee-code,
        /// status and access checks. It then updates the existing address, or inserts one when the
        /// employee has none, before updating the employee row.
        /// </summary>
        public async Task<IResponseService> Actualizar(
            String sEmail, String semailPersonal, String sParamCodNivelEducacion,
            String sMovil, String sTelefono, String sParamFechaExpDocumento,
            String sCodEstadoCivil, String sCodEmpleado, String sNombre1,
            String sNombre2, String sApellido1, String sApellido2,
            String sCodProfesion, String sDireccion, String sSexo,
            String sLibreta, String sDistrito, String sNumDocumento,
            String sCodEstadoEmpleado, String sFechaNacimiento, String sCodCiudadNacimiento,
            String sCodTipoDocumento, String sLibretaClase, String sCodCiudadResidencia,
            String sGrupoSanguineo, String sCodCiudadExpedicion, String sCodPaisNacionalidad,
            String sCodEtnia, String sCodActividad, String sTipoViaPrincipal,
            String sNumTipoViaPrincipal, String sLiteralViaPrincipal, String sPrefijo,
            String sLiteralPrefijo, String sOrientacionViaPrincipal, String sNumeroViaSecundaria,
            String sLiteralViaSecundaria, String sSufijo, String sLiteralSufijo,
            String sNumPlaca, String sOrientacionViaSecundaria, String sComplemento,
            String sCodAccesoGrupo, String sCodGeneroEmpleado, String sSubtipoDiscapacidad,
            String sObservacion, String sFechaCabezaDeFamilia, String sFechaTipoDiscapacidad,
            String sFechaDiscapacidad, String sFechaGenero, String scodTipoDiscapacidad,
            Boolean bEsPortabilidad = false, String sCodDireccion = "")
        {

            //Manejo de Excepciones
            try
            {
                //Seguridad de nivel de la base de datos
                _contexto.Motor.Seguridad.Permiso("APIEMPACT", "E");

                string sFecha_dummy = "";
                string sFormato = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                
                DateTime fecha_dummy = new DateTime();
                if (!string.IsNullOrWhiteSpace(sParamFechaExpDocumento))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sParamFechaExpDocumento;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);
                    sParamFechaExpDocumento = fecha_dummy.ToString(sFormato);
                }

                if (!string.IsNullOrWhiteSpace(sFechaNacimiento))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaNacimiento;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaNacimiento = fecha_dummy.ToString(sFormato);
                }

                if (!string.IsNullOrWhiteSpace(sFechaTipoDiscapacidad))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaTipoDiscapacidad;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaTipoDiscapacidad = fecha_dummy.ToString(sFormato);
                }

                if (!string.IsNullOrWhiteSpace(sFechaDiscapacidad))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaDiscapacidad;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaDiscapacidad = fecha_dummy.ToString(sFormato);
                }

                if (!string.IsNullOrWhiteSpace(sFechaCabezaDeFamilia))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaCabezaDeFamilia;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaCabezaDeFamilia = fecha_dummy.ToString(sFormato);
                }


                if (!string.IsNullOrWhiteSpace(sFechaGenero))
                {
                    // Lo convierto a un formato viable
                    sFecha_dummy = sFechaGenero;
                    fecha_dummy = DateTime.ParseExact(sFecha_dummy,
                          "dd/MM/yyyy",
                          System.Globalization.CultureInfo.InvariantCulture);

                    sFechaGenero = fecha_dummy.ToString(sFormato);
                }

                object oFechaDiscapacidad = sFechaDiscapacidad; //FECHADISCAPACIDAD
                object oSubtipoDiscapacidad = sSubtipoDiscapacidad; //SUBTIPODISCAPACIDAD
                object oFechaCabezaDeFamilia = sFechaCabezaDeFamilia; //FECHACABEZADEFAMILIA
                object oFechaTipoDiscapacidad = sFechaTipoDiscapacidad; //FECHATIPODISCAPACIDAD
                object oFechaGenero = sFechaGenero; //FECHAGENERO
                object ocodTipoDiscapacidad = scodTipoDiscapacidad; //CODTIPODISCAPACIDAD
                object oCodAccesoGrupo = "";


                object oTipoVia = ObtenerValor(sTipoViaPrincipal);


                // The same 40-character cut as in Insertar, so both paths store addresses of the
                // same length limit.
                if (!string.IsNullOrWhiteSpace(sDireccion))
                {

                    if (sDireccion.Length > 40)
                    {
                        sDireccion = sDireccion.Substring(0, 40);
                    }
                }

                object oNumViaPrincipal = ObtenerValor(sNumTipoViaPrincipal);
                object oLiteralViaPrincipal = ObtenerValor(sLiteralViaPrincipal);
                object oPrefijo = ObtenerValor(sPrefijo);
                object oLiteralPrefijo = ObtenerValor(sLiteralPrefijo);
                object oOrientacionViaPrincipal = ObtenerValor(sOrientacionViaPrincipal);
                object oNumeroViaSecundaria = ObtenerValor(sNumeroViaSecundaria);
                object oLiteralViaSecundaria = ObtenerValor(sLiteralViaSecundaria);
                object oSufijo = ObtenerValor(sSufijo);
                object oLiteralSufijo = ObtenerValor(sLiteralSufijo);
                object oNumPlaca = ObtenerValor(sNumPlaca);
                object oOrientacionViaSecundaria = ObtenerValor(sOrientacionViaSecundaria);
                object oComplemento = ObtenerValor(sComplemento);
                object oFechaInicial = DBNull.Value;
                object oFechaFinal = DBNull.Value;

                //Declaración de parámetros del procedimiento
                using (EmpleadoPrc prcEmpleado = new EmpleadoPrc(_contexto.Motor))
                {



                    List<String> validaciones = new List<string>();
                    if (String.IsNullOrWhiteSpace(sEmail))
                        validaciones.Add("Falta Ingresar el correo");


                    var UtilBD = new UtilHGBD(_contexto.Motor);
                    Boolean bEsObligatorioNivelEdu = UtilBD.EsObligatorio(sCodNivelEducacion);
                    if (bEsObligatorioNivelEdu && String.IsNullOrWhiteSpace(sParamCodNivelEducacion))
                        validaciones.Add("Debe Seleccionar un Nivel de Educacion");

                    //Valido Numeros
                    if (!String.IsNullOrWhiteSpace(sMovil))
                    {
                        sMovil = EliminarCaracteres(sMovil);
                        sMovil = sMovil.Replace(" ", String.Empty);
                        if (!Validar.EsNumero(sMovil))
                            validaciones.Add("El Campo Movil No Es Valido");
                    }
                    else
                    {
                        if (UtilBD.EsObligatorio("PPMovil"))
                            validaciones.Add("El campo movil no puede estar vacio.");
                    }

                    if (!String.IsNullOrWhiteSpace(sTelefono))
                    {
                        sTelefono = EliminarCaracteres(sTelefono);
                        sTelefono = sTelefono.Replace(" ", String.Empty);
                        if (!Validar.EsNumero(sTelefono))
                            validaciones.Add("El Campo Telefono No Es Valido");
                    }

                    //Valido Email
                    sEmail = sEmail
                       .TrimStart(new Char[] { '?', '.', ',', '|', ' ' })
                       .TrimEnd(new Char[] { '?', '.', ',', '|', ' ' });

                    try
                    {
                        MailAddress m = new MailAddress(sEmail);
                    }
                    catch (FormatException)
                    {
                        validaciones.Add("Correo no valido");
                    }

                    Boolean bEsObligatorioFechaExpDocumento = UtilBD.EsObligatorio(sFechaExpDocumento);
                    if (bEsObligatorioFechaExpDocumento && String.IsNullOrWhiteSpace(sParamFechaExpDocumento))
                        validaciones.Add("Debe ingresar fecha  expedición de documento");
                    if (!String.IsNullOrWhiteSpace(sParamFechaExpDocumento) && !Validar.EsFecha(sParamFechaExpDocumento))
                        validaciones.Add("La Fecha de Expedicion del documento no es válida " +sParamFechaExpDocumento);
                    if (sCodEstadoCivil.Equals("0"))
                        validaciones.Add("El campo estado civil no es valido");


                    // Status "2" triggers a check for active links before the code itself is
                    // validated. The employee code is then required to be numeric, and the
                    // engine's per-employee permission check runs only for codes that pass.
                    if (sCodEstadoEmpleado == "2")
                    {
                        using (UtilCLBD bdUtilCl = new UtilCLBD(_contexto.Motor))
                        {
                            // `decimal.Parse` runs before the numeric check on the code, so a
                            // non-numeric code with status "2" throws here and goes to the general
                            // catch.
                            if (bdUtilCl.ExisteUnicaVinculacionActiva(decimal.Parse(sCodEmpleado)))
                                validaciones.Add("El empleado tiene vinculaciones activas");
                        }
                    }

                    //Valido que sea numero y el usuario logueado pueda acceder a los datos.
                    //Codigo del Empleado
                    if (sCodEmpleado == "" || !Validar.EsNumero(sCodEmpleado))
                        validaciones.Add("El Código del Empleado no es válido");
                    else
                        _contexto.Motor.Seguridad.PermisoEmpleado(decimal.Parse(sCodEmpleado)); //Se indica que tanto el usuario logueado puede actualizar ese dato.


                    if (String.IsNullOrWhiteSpace(sCodGeneroEmpleado))
                        validaciones.Add("Falta Ingresar el Codigo Genero Empleado");
                    if (!Validar.EsNumero(sCodGeneroEmpleado))
                        validaciones.Add("El Campo Codigo Genero Empleado No Es Valido");


                    if (String.IsNullOrWhiteSpace(sSubtipoDiscapacidad))
                        oSubtipoDiscapacidad = DBNull.Value;
                    if (sObservacion == null)
                        validaciones.Add("Falta Ingresar la Observacion");
                    if (String.IsNullOrWhiteSpace(sFechaCabezaDeFamilia))
                        oFechaCabezaDeFamilia = DBNull.Value;
                    if (String.IsNullOrWhiteSpace(sFechaTipoDiscapacidad))
                        oFechaTipoDiscapacidad = DBNull.Value;
                    if (String.IsNullOrWhiteSpace(sFechaDiscapacidad))
                        oFechaDiscapacidad = DBNull.Value;
                    if (String.IsNullOrWhiteSpace(sFechaGenero))
                        oFechaGenero = DBNull.Value;
                    // Unlike Insertar, this also maps a blank disability type code to `DBNull` in
                    // its own variable.
                    if (String.IsNullOrWhiteSpace(scodTipoDiscapacidad))
                        ocodTipoDiscapacidad = DBNull.Value;


                    // As in Insertar, any message replaces the errors and stops before touching
                    // the address or the employee row.
                    if (validaciones.Count > 0)
                    {
                        _responseService.Errores.Clear();
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        //parametros del procedimiento
                        object oClave = DBNull.Value;

                        //Direccion
                        using (var bdEmpleado = new EmpleadoBD(_contexto.Motor))
                        {
                            // The current row is read again to learn whether the employee already
                            // has an address code. The code is known to be numeric here because
                            // validation passed.
                            bdEmpleado.Seleccionar(decimal.Parse(sCodEmpleado));
                            // `Rows[0]` assumes the employee exists. An unknown code throws
                            // IndexOutOfRangeException, and the general catch reports it.
                            EmpleadoDs.Empleado_TPPDataTable dtDatos = (EmpleadoDs.Empleado_TPPDataTable)bdEmpleado.DataSource;

                            using (DireccionPrc prcDireccion = new DireccionPrc(_contexto.Motor))
                            {
                                //Direccion
                                Object oCodDireccion = prcDireccion.CrearCodigoDireccion();
                                // A missing or null address code yields an empty string through
                                // ToString, which picks the insert branch with the freshly created
                                // code.
                                if (dtDatos.Rows[0]["CODDIRECCION"].ToString() == null || dtDatos.Rows[0]["CODDIRECCION"].ToString() == string.Empty)
                                {
                                    prcDireccion.Insertar(oCodDireccion, oTipoVia, oNumViaPrincipal, oLiteralViaPrincipal, oPrefijo, oLiteralPrefijo, oOrientacionViaPrincipal, oNumeroViaSecundaria,
                                   oLiteralViaSecundaria, oSufijo, oLiteralSufijo, oNumPlaca, oOrientacionViaSecundaria, oComplemento);
                                }
                                else
                                {
                                    // With an existing code, that address row is overwritten in
                                    // place with the new parts. Blank parts become database nulls.
                                    prcDireccion.Actualizar(dtDatos.Rows[0]["CODDIRECCION"].ToString(), oTipoVia, oNumViaPrincipal, oLiteralViaPrincipal, oPrefijo, oLiteralPrefijo, oOrientacionViaPrincipal, oNumeroViaSecundaria,
                                   oLiteralViaSecundaria, oSufijo, oLiteralSufijo, oNumPlaca, oOrientacionViaSecundaria, oComplemento);
                                }


                            }
                        }

                        // Positional arguments follow the update procedure's order, with the
                        // change date set to the server's current time.
                        prcEmpleado.Actualizar(sCodEmpleado, sNombre1, sNombre2, sApellido1, sApellido2, sCodProfesion, sDireccion, sTelefono, sSexo, sLibreta,
                            sDistrito, sCodEstadoCivil, sNumDocumento, sCodEstadoEmpleado, sFechaNacimiento, sCodCiudadNacimiento, sCodTipoDocumento, sLibretaClase, sCodCiudadResidencia,
                            sGrupoSanguineo, sCodCiudadExpedicion, oCodAccesoGrupo, DateTime.Now, sCodPaisNacionalidad, sEmail, semailPersonal, sParamCodNivelEducacion,
                            sCodEtnia, DBNull.Value, "S", "S", sMovil, sParamFechaExpDocumento, "N", sCodGeneroEmpleado, oSubtipoDiscapacidad, sObservacion, oFechaCabezaDeFamilia,
                            oFechaTipoDiscapacidad, oFechaDiscapacidad, oFechaGenero, scodTipoDiscapacidad);

                        // Success is reported with the same result code that Insertar uses.
                        _responseService.EstablecerRespuesta(true, await Task.FromResult("OK: Proceso terminado con exito "), (int)EnumRespuesta.Insertar);

                    }


                    return _responseService;
                }
            }
            catch (System.ApplicationException oException)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(oException));
                _responseService.Estado = false;
                return _responseService;
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Looks up basic employee data by document number with a direct query, and returns the
        /// loaded data as the response payload.
        /// </summary>
        public async Task<IResponseService> ObtenerDatosBasicosPorNumDocumento(string numDocumento)
        {
            try
            {
                
                // Each method has its own permission key, so access to this lookup is granted
                // apart from the others.
                _contexto.Motor.Seguridad.Permiso("APIEMPODBPD", "E");


                using (var ctx = new PPContext(_contexto.Motor))
                {
                    // The command is created on a new connection from the engine. The PPContext
                    // wrapper around it is only opened and disposed.
                    var cnBD = _contexto.Motor.CrearConnection();
                    using (var dc = _contexto.Motor.CrearCommand(cnBD))
                    {
                        // Dates are returned as dd/MM/yyyy text, the same shape Insertar and
                        // Actualizar accept as input. The condition "1 = 1" lets each filter start
                        // with AND, and the number text comes from what `CrearParam` returns for
                        // the added parameter.
                        dc.CommandText = @"SELECT  codempleado, nombrE1, nombrE2, apellidO1, apellidO2, codprofesion, profesion, direccion, telefono, codgenero
                                            , genero, libreta, distrito, codestadocivil, estadocivil, numdocumento, codestadoempleado, estadoempleado
                                            , to_char(fechanacimiento,'dd/MM/yyyy') as fechanacimiento, codciudadnacimiento, ciudadnacimiento, codtipodocumento
                                            , tipodocumento, libretaclase, codciudadresidencia, ciudadresidencia, gruposanguineo, codciudadexpedicion, ciudadexpedicion
                                            , codaccesogrupo, accesogrupo, to_char(fechacambio,'dd/MM/yyyy') as fechacambio, to_char(fechainsercion,'dd/MM/yyyy') as fechainsercion
                                            , codpaisnacionalidad, pais, email, codniveleducacion, niveleducacion, codetnia, etnia, clave, activo, cambiar
                                            , usuarioldap, codalterno, movil, habilitadoparalibranza, to_char(fechaautorizacionlibranza,'dd/MM/yyyy') as fechaautorizacionlibranza
                                            , to_char(fechaexpdocumento,'dd/MM/yyyy') as fechaexpdocumento, coddireccion, direcciondet
                                           FROM EMPLEADO_VUPP
                                           WHERE
                                              1 = 1
                                              AND NUMDOCUMENTO =" + _contexto.Motor.CrearParam(dc, "NumDocumento", numDocumento);

                        // Whatever `CargarDatos` returns for the command is placed in the response
                        // unchanged, with result code 0.
                        _responseService.EstablecerRespuesta(true, await Task.FromResult(_contexto.Motor.CargarDatos(dc)), 0);

                        return _responseService;
                    }
                
                }
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Maps a null or whitespace value to `DBNull.Value`, and returns any other value
        /// unchanged. For example, " " gives `DBNull` and "12" stays "12".
        /// </summary>
        private object ObtenerValor(Object oData)
        {

            // ToString is called only after the null test, so a null input never throws here.
            if (oData == null || oData.ToString().Trim() == "")
            {
                return DBNull.Value;
            }
            else
            {
                return oData;
            }

        }
        /// <summary>
        /// Asks `SingleSignOnPrc` for a token for the given entity, user and email, and returns the
        /// string it produces as the response data.
        /// </summary>
        public async Task<IResponseService> LGGenerarcionTokenSingleSignOnAplicacion(String entidad, String usuario, String email)
        {
            try
            {
                //Seguridad de nivel de la base de datos
                _contexto.Motor.Seguridad.Permiso("APIEMPLGG", "E");

                using (SingleSignOnPrc singleSignOnPrc = new SingleSignOnPrc(_contexto.Motor))
                {
                    // The token is passed through as returned and is not checked or changed in
                    // this method.
                    String sToken64 = singleSignOnPrc.GenerarcionTokenSingleSignOnAplicacion(entidad, usuario, email);
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(sToken64), (int)EnumRespuesta.Insertar);
                }
                return _responseService;

            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Stores a single sign-on token for a user through the two-argument
        /// `EmpleadoPrc.Actualizar` overload.
        /// </summary>
        public async Task<IResponseService> LGActualizarEmpleadoCodigoSSO(String usuario, String token)
        {
            try
            {
                //Seguridad de nivel de la base de datos
                _contexto.Motor.Seguridad.Permiso("APIEMPLGA", "E");

                using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(_contexto.Motor))
                {
                    // This overload takes only the user and the token, unlike the long update used
                    // by Actualizar.
                    empleadoPrc.Actualizar(usuario, token);
                    _responseService.EstablecerRespuesta(true, await Task.FromResult("OK: Proceso terminado con exito "), (int)EnumRespuesta.Insertar);
                }
                return _responseService;

            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns the Boolean from `ValidarEmpleadoSSO` as the response data. False is still a
        /// successful response, not an error.
        /// </summary>
        public async Task<IResponseService> LGValidarEmpleadoActivoSSO(String usuario)
        {
            try
            {
                //Seguridad de nivel de la base de datos
                _contexto.Motor.Seguridad.Permiso("APIEMPLGV", "E");

                using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(_contexto.Motor))
                {
                    // The user text must parse as a decimal. A value such as "abc" throws
                    // FormatException, and the catch reports it as an error.
                    Boolean responseValidacion = empleadoPrc.ValidarEmpleadoSSO(decimal.Parse(usuario));
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(responseValidacion), (int)EnumRespuesta.Insertar);
                }
                return _responseService;

            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }


        #region Método Privado
        /// <summary>
        /// Removes punctuation from phone numbers before the number check. Each matched character
        /// becomes a space, so callers still remove inner spaces.
        /// </summary>
        private String EliminarCaracteres(String texto)
        {
            // The character class covers symbols such as %, #, brackets, dot, slash, quotes and
            // braces, but not the hyphen. With IgnoreCase, 'ç' also matches 'Ç'. For example,
            // "#300;" becomes "300".
            return Regex.Replace(texto, @"[%,;_¬\*%#()./º?¿$\+!ç^{}|~&'°=¡:<>""\]\[]", " ", RegexOptions.IgnoreCase).TrimEnd().TrimStart();
        }

        /// <summary>
        /// Turns each typed employee row into an `EmpleadoRespuestaModel`, and returns an empty
        /// list when the table has no rows.
        /// </summary>
        private List<EmpleadoRespuestaModel> EstructuraSalidaPersonasObtener(EmpleadoDs.Empleado_TPPDataTable datos)
        {
            List<EmpleadoRespuestaModel> resultado = new List<EmpleadoRespuestaModel>();

            EmpleadoRespuestaModel oEmpleado;
            foreach (EmpleadoDs.Empleado_TPPRow oRow in datos)
            {
                oEmpleado = new EmpleadoRespuestaModel();

                // Each field is copied in its own try block. When a typed getter throws, as typed
                // DataSet rows do for a database null, only that field keeps its default and the
                // rest are still filled.
                try { oEmpleado.activo = oRow.Activo; } catch (Exception ex) { }
                try { oEmpleado.apellido1 = oRow.Apellido1; } catch (Exception ex) { }
                try { oEmpleado.apellido2 = oRow.Apellido2; } catch (Exception ex) { }
                try { oEmpleado.cambiar = oRow.Cambiar; } catch (Exception ex) { }
                try { oEmpleado.clave = oRow.Clave; } catch (Exception ex) { }
                try { oEmpleado.direccion = oRow.Direccion; } catch (Exception ex) { }
                try { oEmpleado.distrito = oRow.Distrito; } catch (Exception ex) { }
                try { oEmpleado.libreta = oRow.Libreta; } catch (Exception ex) { }
                try { oEmpleado.movil = oRow.Movil; } catch (Exception ex) { }
                try { oEmpleado.telefono = oRow.Telefono; } catch (Exception ex) { }


                // `cabezadehogar` is set to "N" for every row and is not read from the data.
                oEmpleado.cabezadehogar = "N";

                try { oEmpleado.codAccesoGrupo = oRow.CodAccesoGrupo; } catch (Exception ex) { }
                try { oEmpleado.codCiudadExpedicion = oRow.CodCiudadExpedicion; } catch (Exception ex) { }
                try { oEmpleado.codCiudadNacimiento = oRow.CodCiudadNacimiento; } catch (Exception ex) { }
                try { oEmpleado.codCiudadResidencia = oRow.CodCiudadResidencia; } catch (Exception ex) { }
                try { oEmpleado.codDireccion = oRow.CodDireccion; } catch (Exception ex) { }
                try { oEmpleado.codEmpleado = oRow.CodEmpleado; } catch (Exception ex) { }
                try { oEmpleado.codEstadoCivil = oRow.CodEstadoCivil; } catch (Exception ex) { }
                try { oEmpleado.codEstadoEmpleado = oRow.CodEstadoEmpleado; } catch (Exception ex) { }
                try { oEmpleado.codEtnia = oRow.CodEtnia; } catch (Exception ex) { }
                try { oEmpleado.codGeneroEmpleado = oRow.CodGeneroEmpleado; } catch (Exception ex) { }
                try { oEmpleado.codNivelEducacion = oRow.CodNivelEducacion; } catch (Exception ex) { }
                try { oEmpleado.codPaisNacionalidad = oRow.CodPaisNacionalidad; } catch (Exception ex) { }
                try { oEmpleado.codProfesion = oRow.CodProfesion; } catch (Exception ex) { }
                try { oEmpleado.codSubtipoDiscapacidad = oRow.codSubtipoDiscapacidad; } catch (Exception ex) { }
                try { oEmpleado.codtipoDiscapacidad = oRow.codtipoDiscapacidad; } catch (Exception ex) { }
                try { oEmpleado.codTipoDocumento = oRow.CodTipoDocumento; } catch (Exception ex) { }
                try { oEmpleado.eMail = oRow.EMail; } catch (Exception ex) { }
                try { oEmpleado.eMailPersonal = oRow.EMailPersonal; } catch (Exception ex) { }
                // Dates are written as dd/MM/yyyy text. A null date throws in the getter, so that
                // field stays at its default.
                try { oEmpleado.fechaCabezaDeFamilia = oRow.FechaCabezaDeFamilia.ToString("dd/MM/yyyy"); } catch (Exception ex) { }
                try { oEmpleado.fechaCambio = oRow.FechaCambio.ToString("dd/MM/yyyy"); } catch (Exception ex) { }
                try { oEmpleado.fechaDiscapacidad = oRow.FechaDiscapacidad.ToString("dd/MM/yyyy"); } catch (Exception ex) { }
                try { oEmpleado.fechaExpDocumento = oRow.FechaExpDocumento.ToString("dd/MM/yyyy"); } catch (Exception ex) { }
                try { oEmpleado.fechaGenero = oRow.FechaGenero.ToString("dd/MM/yyyy"); } catch (Exception ex) { }
                try { oEmpleado.fechaInsercion = oRow.FechaInsercion.ToString("dd/MM/yyyy"); } catch (Exception ex) { }
                try { oEmpleado.fechaNacimiento = oRow.FechaNacimiento.ToString("dd/MM/yyyy"); } catch (Exception ex) { }
                try { oEmpleado.fechaTipoDiscapacidad = oRow.FechaTipoDiscapacidad.ToString("dd/MM/yyyy"); } catch (Exception ex) { }
                try { oEmpleado.grupoSanguineo = oRow.GrupoSanguineo; } catch (Exception ex) { }
                try { oEmpleado.libretaClase = oRow.LibretaClase; } catch (Exception ex) { }
                try { oEmpleado.nombre1 = oRow.Nombre1; } catch (Exception ex) { }
                try { oEmpleado.nombre2 = oRow.Nombre2; } catch (Exception ex) { }
                try { oEmpleado.numDocumento = oRow.NumDocumento; } catch (Exception ex) { }
                try { oEmpleado.observacion = oRow.Observacion; } catch (Exception ex) { }
                try { oEmpleado.sexo = oRow.Sexo; } catch (Exception ex) { }

                // One model is added per row, in the table's row order.
                resultado.Add(oEmpleado);
            }

            return resultado;
        }
        #endregion

        /// <summary>
        /// Runs the date conversion on the fixed value "31/12/2023" and returns either the date
        /// text or the validation message, without touching the database.
        /// </summary>
        public String PruebaFecha()
        {
            string sFecha_dummy = "31/12/2023";
            string sParamFechaExpDocumento = sFecha_dummy;
            // Parsing and formatting back with the same dd/MM/yyyy pattern gives "31/12/2023"
            // again. Substring(0, 10) keeps all 10 characters of that text.
            sParamFechaExpDocumento = DateTime.ParseExact(sParamFechaExpDocumento,
                  "dd/MM/yyyy",
              System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy").Substring(0, 10);

            // The same `Validar.EsFecha` check used for the issue date decides whether the message
            // or the date is returned.
            if (!string.IsNullOrWhiteSpace(sParamFechaExpDocumento) && !Validar.EsFecha(sParamFechaExpDocumento))
                return "La Fecha de Expedicion del documento no es válida " + sParamFechaExpDocumento;
            else
                return sParamFechaExpDocumento;

        }
    }
}
