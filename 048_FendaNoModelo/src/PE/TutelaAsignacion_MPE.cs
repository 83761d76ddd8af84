/*
 * Pairs a tutela assignment code with its text.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class TutelaAsignacion_MPE
    {
        public decimal CODTUTELAASIGNACION { get; set; }
        public string ASIGNACION { get; set; }
    }
}
