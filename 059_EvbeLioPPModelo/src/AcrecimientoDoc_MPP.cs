/*
 * Plain record pairing a decimal code with a name, an original name and a path string.
 */
namespace EvbeLio.PP.Modelo
{
    public class AcrecimientoDoc_MPP
    {
        public decimal CODACRECIMIENTO { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
