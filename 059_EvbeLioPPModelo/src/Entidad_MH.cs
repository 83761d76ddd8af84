/*
 * Entity record with a connection code, a short name, an abbreviation, and two flags that are
 * stored as strings rather than bool.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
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
