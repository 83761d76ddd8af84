using System.Collections.Generic;

namespace FendaNo.Modelo.HG
{
    /// <summary>
    /// Clase para definir la estructura de errores retornados por la API
    /// Estructura basada en el formato JSON que retorna la API
    /// {
    ///   "datos": {
    ///     "model": {
    ///       "Error": {
    ///         "errors": [
    ///           { "errorMessage": "mensaje de error" }
    ///         ]
    ///       }
    ///     }
    ///   }
    /// }
    /// </summary>
    public class ApiException_M
    {
        /// <summary>
        /// Each level starts null, so missing "datos", "model" or "Error" leaves a null link. Read
        /// Datos?.Model?.Error?.Errors. Property names differ from the JSON keys in case (Datos vs
        /// "datos"), so binding relies on case-insensitive matching.
        /// </summary>
        public ApiExceptionDatos_M Datos { get; set; } = null!;
    }

    /// <summary>
    /// Contenedor de la capa de datos del error
    /// </summary>
    public class ApiExceptionDatos_M
    {
        public ApiExceptionModel_M Model { get; set; } = null!;
    }

    /// <summary>
    /// Modelo que contiene la información del error
    /// </summary>
    public class ApiExceptionModel_M
    {
        public ApiExceptionError_M Error { get; set; } = null!;
    }

    /// <summary>
    /// Estructura de error con lista de errores
    /// </summary>
    public class ApiExceptionError_M
    {
        /// <summary>
        /// May be null or empty; check Count before taking the first message.
        /// </summary>
        public List<ApiExceptionErrorItem_M> Errors { get; set; } = null!;
    }

    /// <summary>
    /// Item individual de error
    /// </summary>
    public class ApiExceptionErrorItem_M
    {
        public string ErrorMessage { get; set; } = null!;
    }
}
