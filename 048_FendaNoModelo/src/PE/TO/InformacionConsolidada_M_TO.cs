/*
 * Holds totals per employee and period: ValorCesantias, ValorCesantiasPrescritas and two
 * prestación totals. All are non-nullable decimals that default to 0.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class InformacionConsolidada_M_TO
    {
        public decimal CodEmpleado { get; set; }
        public decimal Periodo { get; set; }
        public decimal ValorCesantias { get; set; }
        public decimal ValorCesantiasPrescritas { get; set; }
        public decimal ValorPrestacionesParciales { get; set; }
        public decimal ValorPrestacionesDefinitivas { get; set; }
    }
}
