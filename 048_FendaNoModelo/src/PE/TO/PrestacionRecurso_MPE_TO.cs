/*
 * Record tying one CODPRESTACIONRECURSO to a CODPRESTACIONECONOMICA and a CODPRESTACIONACTO, with
 * observations and a file's original name, name and path.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionRecurso_MPE_TO
    {
        public decimal CODPRESTACIONRECURSO { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODPRESTACIONACTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
