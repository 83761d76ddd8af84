/*
 * Holds the description text returned by a description lookup.
 */
namespace FendaNo.Modelo.AH
{
    public class BuscarDescripcionResponse
    {
        public string Descripcion { get; set; }
    }
}
