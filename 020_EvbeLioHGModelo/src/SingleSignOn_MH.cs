/*
 * Declares request and response shapes for HTTP calls. Each request wraps its fields in a data
 * property, and each response pairs data with a top-level codigo and estado. SingleSignOn_MH
 * itself has no members.
 */
namespace EvbeLio.HG.Modelo
{
    public class SingleSignOn_MH
    {
    }

    #region solicitudes HTTP
    public class RequestAutenticacion_M
    {
        public RequestDataAutenticacion_M data { get; set; }
    }

    public class RequestDataAutenticacion_M
    {
        public string user { get; set; }        
        public string password { get; set; }
    }

    public class ResponseGeneracionToken_M
    {
        public ResponseDataToken_M data { get; set; }
        /// <summary>
        /// This outer codigo is an int, while the codigo inside ResponseDataToken_M is a string, so
        /// the two are read differently.
        /// </summary>
        public int codigo { get; set; }
        public string estado { get; set; }
    }

    public class ResponseDataToken_M
    {
        public string token { get; set; }
        public string codigo { get; set; }
        public string error { get; set; }        
    }

    public class RequestDireccionSingleSignOn_M
    {
        public RequestDataDireccionSingleSignOn_M data { get; set; }
    }

    public class RequestDataDireccionSingleSignOn_M
    {
        public string documento { get; set; }
        public string correo { get; set; }
      
    }


    public class ResponseDireccionSingleSignOn_M
    {
        public ReponseDataDireccionSingleSignOn_M data { get; set; }
        public int codigo { get; set; }
        public string estado { get; set; }
    }

    public class ReponseDataDireccionSingleSignOn_M
    {
        public string URL { get; set; }
        /// <summary>
        /// ESTADO and estado are separate properties because C# names are case-sensitive. This type
        /// also has a string codigo, beside the outer response's int codigo.
        /// </summary>
        public string ESTADO { get; set; }
        public string codigo { get; set; }
        public string estado { get; set; }
    }

    /// <summary>
    /// No type in this file holds this one in a data property, and fecha is kept as a string rather
    /// than a DateTime.
    /// </summary>
    public class RequestDataDireccionSingleSignOnAplicacion_M
    {
        public string entidad { get; set; }
        public string documento { get; set; }
        public string correo { get; set; }
        public string fecha { get; set; }

    }

    #endregion

}
