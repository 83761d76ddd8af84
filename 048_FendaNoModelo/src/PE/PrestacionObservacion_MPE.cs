/*
 * Holds one observation keyed by CODPRESTACIONECONOMICA, the key name PrestacionOnBase_MPE also
 * uses.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PrestacionObservacion_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODOBSERVACION { get; set; }
        public string OBSERVACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
    }
}
