/*
 * Plain data holder carrying one optional text value, with no logic.
 */
namespace FendaNo.Modelo.FM
{
    public class PagoArchivoViewModel
    {
        /// <summary>
        /// Null means no value was supplied, and no format is enforced.
        /// </summary>
        public string? CodCronogramaTexto { get; set; }
    }
}
