/*
 * Holds one row of per-entity counts: a CodEntidad and Entidad name, a Periodo, and nine decimal
 * totals. None of them is nullable, so any total left unset reads as zero.
 */
namespace FendaNo.Modelo.FM
{
    public class ConsultaEntidadInt
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal Periodo { get; set; }
        public decimal Asignados { get; set; }
        public decimal Confirmados { get; set; }
        public decimal Liquidados { get; set; }
        public decimal EnCronograma { get; set; }
        public decimal Reportados { get; set; }
        public decimal Pagados { get; set; }
        public decimal Devuelto { get; set; }
        public decimal IntLiquidados { get; set; }
    }
}
