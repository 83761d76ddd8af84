/*
 * Row of an establishment lookup: locality and dependency as code-name pairs, an alternate code, a
 * type and an options string.
 */
namespace EvbeLio.EO.Modelo
{
    public class ConsultaEstablecimiento_VUEO
    {
        public string CODLOCALIDAD { get; set; }

        public string LOCALIDAD { get; set; }

        public string CODDEPENDENCIA { get; set; }

        public string DEPENDENCIA { get; set; }

        public string CODALTERNO { get; set; }
        public string TIPO { get; set; }

        public string OPCIONES { get; set; }
    }
}
