/*
 * Links a description and observations to a CODPRESTACIONECONOMICA and entity. It also holds an
 * attached file's stored and original names with RUTA, plus AJUSTEAPLICADO as a text flag with its
 * own observations.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Inconsistencia_MPE_TO
    {
        public decimal CODINCONSISTENCIA { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string DESCRIPCION { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string AJUSTEAPLICADO { get; set; }
        public string OBSERVACIONESAJUSTE { get; set; }

        public Inconsistencia_MPE_TO()
        {
        }
    }
}
