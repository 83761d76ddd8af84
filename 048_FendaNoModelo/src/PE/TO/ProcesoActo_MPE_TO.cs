/*
 * Records one decision on an act step: APROBADO is held as a string, and FECHA is nullable, so an
 * entry can exist without a date.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoActo_MPE_TO
    {
        public decimal CODPROCESOACTO { get; set; }
        public decimal CODPRESTACIONACTO { get; set; }
        public decimal CODPASOACTO { get; set; }
        public string APROBADO { get; set; }
        public DateTime? FECHA { get; set; }
        public string MOTIVO { get; set; }
        public string USUARIO { get; set; }
    }
}
