/*
 * Holds three decimal keys, NOMBRE, NOMBREORIGINAL, RUTA and USUARIO strings and a non-nullable
 * FECHA, which reads DateTime.MinValue when never set.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class AsignadoDocumento_MFM
    {
        public decimal CODASIGNADODOCUMENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODASIGNADO { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }        
    }
}
