/*
 * One item with prestación, beneficiary, employee, schedule and state codes, bank details, a
 * decimal Valor and a string CodNomina.
 */
namespace FendaNo.Modelo.PE
{
    public class ReprocesoPagoItem
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioBeneficiario { get; set; }
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// NumeroDocumento, CodBanco and CodBancoSucursal can be null, while the non-nullable
        /// decimals read 0 when unset.
        /// </summary>
        public string? NumeroDocumento { get; set; }
        public decimal? CodBanco { get; set; }
        public decimal? CodBancoSucursal { get; set; }
        public string NumeroCuenta { get; set; }
        public decimal CodCronograma { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public decimal Valor { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string CodNomina { get; set; }
    }
}
