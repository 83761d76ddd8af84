/*
 * Pairs a CODPENSIONASIGNACION code, the same field PensionAsignacionDet_MPE_TO carries, with its
 * PENSIONASIGNACION text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionAsignacion_MPE_TO
    {
        public decimal CODPENSIONASIGNACION { get; set; }
        public string PENSIONASIGNACION { get; set; }
    }
}
