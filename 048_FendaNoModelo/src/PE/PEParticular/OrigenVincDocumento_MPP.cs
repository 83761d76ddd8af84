/*
 * Holds a file entry per NUMVINCULACION and CODTIPODOCORIGENVINC: NOMBRE, NOMBREORIGINAL, a RUTA
 * path and a string ESVALIDO flag.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class OrigenVincDocumento_MPP
    {
        public decimal NUMVINCULACION { get; set; }

        public decimal CODTIPODOCORIGENVINC { get; set; }

        public string NOMBRE { get; set; }

        public string NOMBREORIGINAL { get; set; }

        public string RUTA { get; set; }

        public string ESVALIDO { get; set; }
    }
}
