/*
 * Describes one extra document attached to a benefit through CODPRESTACIONECONOMICA and typed by
 * CODTIPOOTRODOCUMENTO. Its stored name, original name and path are separate strings that nothing
 * keeps consistent.
 */
using FendaNo.Modelo;
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOtroDocumento_MPE_TO 
    {
        public decimal CODPRESTACIONOTRODOCUMENTO { get; set; }

        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string DESCRIPCION { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal CODTIPOOTRODOCUMENTO { get; set; }
    }
}
