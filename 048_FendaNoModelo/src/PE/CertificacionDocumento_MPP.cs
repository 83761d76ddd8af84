/*
 * Uppercase document record of a certification, with the type code named CODTIPODOCUMENTOPRE and
 * no Existe or Observacion field.
 */
namespace FendaNo.Modelo.PE
{
    public class CertificacionDocumento_MPP
    {
        public decimal CODCERTIFICACION { get; set; }

        public decimal CODTIPODOCUMENTOPRE { get; set; }

        public string NOMBRE { get; set; }

        public string NOMBREORIGINAL { get; set; }

        public string RUTA { get; set; }

        public string ESVALIDO { get; set; }

        
    }
}
