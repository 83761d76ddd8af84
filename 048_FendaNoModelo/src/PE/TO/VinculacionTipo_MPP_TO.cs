/*
 * Holds a vinculación type as a decimal code and its name.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class VinculacionTipo_MPP_TO
    {
        public decimal CODVINCULACIONTIPO { get; set; }
        public string VINCULACIONTIPO { get; set; }
    }
}
