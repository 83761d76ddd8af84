/*
 * Holds a search request as three strings: a search code, a type and a value.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class BuscarDescripcionEmpleadoRequest
    {
        public string CodBuscar { get; set; }
        public string Tipo { get; set; }
        public string Valor { get; set; }
    }
}
