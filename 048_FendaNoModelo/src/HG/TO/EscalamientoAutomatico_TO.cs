/*
 * Four small key holders share NUMVINCULACION, and three of them also carry CODEMPLEADO.
 * VinculacionDet_MESC_TO and Ausencia_MESC_TO add a second key, VINCULACIONDET or
 * SECUENCIAAUSENCIA, so each of their records takes two values to identify.
 */
using System.Security.Principal;

namespace FendaNo.Modelo.HG.TO
{
    public class Vinculacion_MESC_TO
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }

    public class VinculacionDet_MESC_TO
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }

    public class Ausencia_MESC_TO
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIAAUSENCIA { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }

    public class Docente_MESC_TO
    {
        public decimal NUMVINCULACION { get; set; }
    }




}
