/*
 * Holds one CODBANCOSUCURSAL under a CODBANCO, with its text, a string ACTIVO flag and an optional
 * CODCIUDAD.
 */
namespace FendaNo.Modelo.Pensionado
{
    public class BancoSucursal_MPP
    {
        public decimal CODBANCOSUCURSAL { get; set; }
        public decimal CODBANCO { get; set; }
        public string BANCOSUCURSAL { get; set; }
        public string ACTIVO { get; set; }
        public decimal? CODCIUDAD { get; set; }
    }
}
