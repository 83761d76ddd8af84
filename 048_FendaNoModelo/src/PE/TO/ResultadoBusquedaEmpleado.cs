/*
 * Holds one employee search result: document type code and description, document number, employee
 * code and full name.
 */
using FendaNo.Modelo.PE.TO;

namespace FendaNo.Modelo.PE.TO
{
    public class ResultadoBusquedaEmpleado
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string DESCTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRECOMPLETO { get; set; }
    }
}
