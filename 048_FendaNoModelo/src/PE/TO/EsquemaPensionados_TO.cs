/*
 * Wraps an AccionEsquemaPensionados call: the request pairs an integer selector with a parameters
 * object, and the response holds one result object.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AccionEsquemaPensionadosRequest_TO
    {
        public int AccionEsquemaPensionados { get; set; }
        public AccionEsquemaPensionados_M_TO Parametros { get; set; }        
    }

    public class AccionEsquemaPensionadosResponse
    {
        public AccionEsquemaPensionadosResult_TO Resultado { get; set; }
    }

}
