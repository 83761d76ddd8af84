/*
 * Code, name and description row for one SUBAREA; data only.
 */
namespace FendaNo.Modelo.PE
{
    public class SubAreaEscalamiento_MTH
    {
        public decimal CODSUBAREA { get; set; }
        public string SUBAREA { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
