/*
 * Plain data holder for one condition row, keyed by CODPENSIONTIPOCONDICION and tied to
 * CODTIPOPENSION with an ORDEN value. Its numeric limits are nullable decimals, so any of them can
 * be absent. The VALIDA..., COTIZO..., ES... and TIENE... members are strings, not bools, so
 * callers compare text values. Nothing in this class orders, evaluates or combines the conditions.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PensionTipoCondicion_MPE_TO
    {
        public decimal CODPENSIONTIPOCONDICION { get; set; }
        public decimal CODTIPOPENSION { get; set; }
        public decimal ORDEN { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string TIPOSOLICITANTE { get; set; }
        public string CODGENERO { get; set; }
        public decimal? EDAD { get; set; }
        public string VALIDAEDADMINIMA { get; set; }
        public decimal? DIASCOTIZADOS { get; set; }
        public string VALIDAMINIMOCOTIZADO { get; set; }
        public string COTIZOENCOLPENSIONES { get; set; }
        /// <summary>
        /// The identifier contains the letter Ñ, which C# accepts; code that matches members by
        /// name must use the same spelling.
        /// </summary>
        public decimal? COTIZACIONAÑOSATRAS { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        public string ESPENSIONADO { get; set; }
        public string TIENEHIJOCONDISCAPACIDAD { get; set; }

        public decimal? PORCENTAJEDEFICIENCIA { get; set; }
        public decimal? CODMOTIVOINVALIDEZ { get; set; }
    }
}
