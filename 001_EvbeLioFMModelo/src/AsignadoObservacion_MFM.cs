/*
 * Holds three decimal keys, one OBSERVACION text, a non-nullable FECHA and a USUARIO string, with
 * no logic or checks on their values.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class AsignadoObservacion_MFM
    {
        public decimal CODASIGNADOOBSERVACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODASIGNADO { get; set; }
        public string OBSERVACION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
