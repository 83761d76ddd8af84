/*
 * Holds a row for one CODTIPODOCORIGENVINC with a name, observations and a string ESOBLIGATORIO
 * flag.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class TipoDocOrigenVinculacion_MPP
    {
        public decimal CODTIPODOCORIGENVINC { get; set; }
        public string TIPODOCORIGENVINC { get; set; }
        public string OBSERVACIONES { get; set; }
        public string ESOBLIGATORIO { get; set; }

    }
}
