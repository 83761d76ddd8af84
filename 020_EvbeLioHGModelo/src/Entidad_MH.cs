/*
 * Holds one record's values as six plain settable properties, a decimal code and five strings,
 * with no logic, defaults or validation.
 */
namespace EvbeLio.HG.Modelo
{
   public class Entidad_MH
    {
        public decimal CODENTIDAD { get; set; }
        public string ENTIDAD { get; set; }
        public string CODCONEXION { get; set; }
        public string NOMBRECORTE { get; set; }
        public string USARAPI { get; set; }
        public string IGNORARALCONSOLIDAR { get; set; }
    }
}
