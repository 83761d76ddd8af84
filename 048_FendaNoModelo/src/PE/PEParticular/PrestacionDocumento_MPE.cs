/*
 * Holds a file entry per CODPRESTACIONECONOMICA and CODTIPODOCUMENTO, with the same name, original
 * name, path and ESVALIDO string fields as OrigenVincDocumento_MPP.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class PrestacionDocumento_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }

        public decimal CODTIPODOCUMENTO { get; set; }

        public string NOMBRE { get; set; }

        public string NOMBREORIGINAL { get; set; }

        public string RUTA { get; set; }

        public string ESVALIDO { get; set; }
    }
}
