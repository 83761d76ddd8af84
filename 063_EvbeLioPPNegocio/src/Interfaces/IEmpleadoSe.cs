/*
 * Declares the employee operations the controller calls: full writes of the personal record,
 * single-sign-on handling, lookups by employee code or by document number, and one synchronous
 * method. Every other method returns a Task of IResponseService, whose Estado and Resultado carry
 * success and data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio EmpleadoSe: los métodos que llama su controlador.
    /// </summary>
    public interface IEmpleadoSe
    {
        /// <summary>
        /// Every field is a string, dates included, so any conversion happens in the
        /// implementation. The address arrives whole in sDireccion and also split into road,
        /// number, prefix, suffix and plate parts. Callers may omit bEsPortabilidad and
        /// sCodDireccion.
        /// </summary>
        Task<IResponseService> Actualizar(String sEmail, String semailPersonal, String sParamCodNivelEducacion, String sMovil, String sTelefono, String sParamFechaExpDocumento, String sCodEstadoCivil, String sCodEmpleado, String sNombre1, String sNombre2, String sApellido1, String sApellido2, String sCodProfesion, String sDireccion, String sSexo, String sLibreta, String sDistrito, String sNumDocumento, String sCodEstadoEmpleado, String sFechaNacimiento, String sCodCiudadNacimiento, String sCodTipoDocumento, String sLibretaClase, String sCodCiudadResidencia, String sGrupoSanguineo, String sCodCiudadExpedicion, String sCodPaisNacionalidad, String sCodEtnia, String sCodActividad, String sTipoViaPrincipal, String sNumTipoViaPrincipal, String sLiteralViaPrincipal, String sPrefijo, String sLiteralPrefijo, String sOrientacionViaPrincipal, String sNumeroViaSecundaria, String sLiteralViaSecundaria, String sSufijo, String sLiteralSufijo, String sNumPlaca, String sOrientacionViaSecundaria, String sComplemento, String sCodAccesoGrupo, String sCodGeneroEmpleado, String sSubtipoDiscapacidad, String sObservacion, String sFechaCabezaDeFamilia, String sFechaTipoDiscapacidad, String sFechaDiscapacidad, String sFechaGenero, String scodTipoDiscapacidad, Boolean bEsPortabilidad = false, String sCodDireccion = "");
        /// <summary>
        /// Takes the same parameters in the same order as Actualizar, minus the trailing
        /// sCodDireccion.
        /// </summary>
        Task<IResponseService> Insertar(String sEmail, String semailPersonal, String sParamCodNivelEducacion, String sMovil, String sTelefono, String sParamFechaExpDocumento, String sCodEstadoCivil, String sCodEmpleado, String sNombre1, String sNombre2, String sApellido1, String sApellido2, String sCodProfesion, String sDireccion, String sSexo, String sLibreta, String sDistrito, String sNumDocumento, String sCodEstadoEmpleado, String sFechaNacimiento, String sCodCiudadNacimiento, String sCodTipoDocumento, String sLibretaClase, String sCodCiudadResidencia, String sGrupoSanguineo, String sCodCiudadExpedicion, String sCodPaisNacionalidad, String sCodEtnia, String sCodActividad, String sTipoViaPrincipal, String sNumTipoViaPrincipal, String sLiteralViaPrincipal, String sPrefijo, String sLiteralPrefijo, String sOrientacionViaPrincipal, String sNumeroViaSecundaria, String sLiteralViaSecundaria, String sSufijo, String sLiteralSufijo, String sNumPlaca, String sOrientacionViaSecundaria, String sComplemento, String sCodAccesoGrupo, String sCodGeneroEmpleado, String sSubtipoDiscapacidad, String sObservacion, String sFechaCabezaDeFamilia, String sFechaTipoDiscapacidad, String sFechaDiscapacidad, String sFechaGenero, String scodTipoDiscapacidad, Boolean bEsPortabilidad = false);
        /// <summary>
        /// The three SSO members differ only in input: user and token here, then entity, user and
        /// email, then the user alone.
        /// </summary>
        Task<IResponseService> LGActualizarEmpleadoCodigoSSO(String usuario, String token);
        Task<IResponseService> LGGenerarcionTokenSingleSignOnAplicacion(String entidad, String usuario, String email);
        Task<IResponseService> LGValidarEmpleadoActivoSSO(String usuario);
        /// <summary>
        /// Keyed by the decimal employee code; the next method is keyed by the document number as
        /// text.
        /// </summary>
        Task<IResponseService> Obtener(decimal CodEmpleado);
        Task<IResponseService> ObtenerDatosBasicosPorNumDocumento(string numDocumento);
        /// <summary>
        /// Returns a plain String, not an IResponseService, so it carries no Estado or Errores.
        /// </summary>
        String PruebaFecha();
    }
}
