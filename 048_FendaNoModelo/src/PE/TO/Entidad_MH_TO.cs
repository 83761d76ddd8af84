/*
 * Entity record with a code, names, an acronym and a connection code; USARAPI is a string flag,
 * not a bool.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Entidad_MH_TO
    {
        public decimal CODENTIDAD { get; set; }
        public string ENTIDAD { get; set; }
        public string CODCONEXION { get; set; }
        public string NOMBRECORTE { get; set; }
        public string SIGLA { get; set; }
        public string USARAPI { get; set; }

        public Entidad_MH_TO()
        {
        }
    }
}
