/*
 * Describes one recurso row linked to an act through CODPRESOTACTO, with observations, stored and
 * original file names, and a path.
 */
namespace EvbeLio.PE.Modelo
{
    public class PresOTRecurso_MPE
    {
        public decimal CODPRESOTRECURSO { get; set; }
        public decimal CODPRESOTACTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
