/*
 * One entity row: a decimal key, a name, CODCONEXION, a short name, SIGLA, and the USARAPI and
 * IGNORARALCONSOLIDAR markers, both held as strings.
 */
namespace FendaNo.Modelo.PE
{
    public class Entidad_MH
    {
        public decimal CODENTIDAD { get; set; }
        public string ENTIDAD { get; set; }
        public string CODCONEXION { get; set; }
        public string NOMBRECORTE { get; set; }
        public string SIGLA { get; set; }
        public string USARAPI { get; set; }
        public string IGNORARALCONSOLIDAR { get; set; }
    }
}
