/*
 * One EstadoDocRegistraduria entry: a decimal CODDOCUMENTO and its DESCRIPCION text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoDocRegistraduria_MH
    {
        public decimal CODDOCUMENTO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
