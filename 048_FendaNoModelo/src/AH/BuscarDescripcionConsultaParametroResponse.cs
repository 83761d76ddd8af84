/*
 * Returns the single description text found for a requested value.
 */
namespace FendaNo.Modelo.AH
{
    public class BuscarDescripcionConsultaParametroResponse
    {
        public string Descripcion { get; set; }
    }
}
