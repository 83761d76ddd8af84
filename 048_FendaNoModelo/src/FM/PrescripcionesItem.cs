/*
 * Holds employee, entity and period codes; NUMVINCULACION is the only nullable member.
 */
namespace FendaNo.Modelo.FM
{
    public class PrescripcionesItem
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal PERIODO { get; set; }
        public decimal? NUMVINCULACION { get; set; }
    }
}
