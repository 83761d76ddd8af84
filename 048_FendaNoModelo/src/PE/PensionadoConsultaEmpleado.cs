/*
 * Holds an employee's document type and number, names and pension type, all as text.
 */
namespace FendaNo.Modelo.PE
{
    public class PensionadoConsultaEmpleado
    {
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Nombres { get; set; }
        public string TipoPension { get; set; }
    }
}
