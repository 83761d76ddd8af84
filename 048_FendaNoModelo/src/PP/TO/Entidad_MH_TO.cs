/*
 * One entity record: a numeric key, its full name, short name and acronym, a connection code, and
 * a USARAPI flag kept as a string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class Entidad_MH_TO
    {
        public decimal CODENTIDAD { get; set; }

        public string ENTIDAD { get; set; }

        public string CODCONEXION { get; set; }

        public string NOMBRECORTE { get; set; }

        public string SIGLA { get; set; }

        public string USARAPI { get; set; }
    }
}
