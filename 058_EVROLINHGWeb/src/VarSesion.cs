/*
 * Constant keys for session values, so code such as NavegarControl reads and writes its Mensaje
 * and Navegar objects under the same strings.
 */
namespace EVROLIN.HG.Web
{
    public class VarSesion
    {
        //Objet Mensaje
        public const string Mensaje = "Mensaje";
        //Objeto Navegar
        public const string Navegar = "Navegar";
        //Reportes
        public const string CodReporte = "CodReporte";
        public const string CodTareaEjecucion = "CodTareaEjecucion";

        //Configurar Grilla
        public const string Tabla = "Tabla";
        public const string Columna = "Columna";
        public const string Operador = "Operador";
    }
}
