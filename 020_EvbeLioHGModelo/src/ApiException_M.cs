/*
 * Five nested holder classes form the path Datos, then Model, then Error, then Errors, a list
 * whose items each carry one ErrorMessage string.
 */
using System.Collections.Generic;

namespace EvbeLio.HG.Modelo
{
    public class ApiException_M
    {
        public ApiExceptionDatos_M Datos { get; set; }
    }
    public class ApiExceptionDatos_M
    {
        public ApiExceptionModel_M Model { get; set; }
    }
    public class ApiExceptionModel_M
    {
        public ApiExceptionError_M Error { get; set; }
    }
    public class ApiExceptionError_M
    {
        /// <summary>
        /// No level initializes the next, so any step from Datos down to Errors can be null and
        /// must be checked before the messages are read.
        /// </summary>
        public List<ApiExceptionErrorItem_M> Errors { get; set; }
    }
    public class ApiExceptionErrorItem_M
    {
        public string ErrorMessage { get; set; }
    }
}
