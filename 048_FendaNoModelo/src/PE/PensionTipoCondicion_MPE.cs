/*
 * Describes one condition row for a pension type, ordered by ORDEN. It holds an optional regime,
 * requester type, gender, age, contributed days and disability thresholds. Some thresholds are
 * paired with a string flag such as VALIDAEDADMINIMA or VALIDAMINIMOCOTIZADO.
 */
namespace FendaNo.Modelo.PE
{
    public class PensionTipoCondicion_MPE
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
        public decimal? COTIZACIONAÑOSATRAS { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        public string ESPENSIONADO { get; set; }
        public string TIENEHIJOCONDISCAPACIDAD { get; set; }
        public decimal? PORCENTAJEDEFICIENCIA { get; set; }
        public decimal? CODMOTIVOINVALIDEZ { get; set; }
        /// <summary>
        /// The flags here are plain text, not bool, so their meaning depends on the stored text
        /// values.
        /// </summary>
        public string INVERTIRCOMPARACIONDIAS { get; set; }
        public string ESMESADAHEREDEROS { get; set; }
        public string PENFALLECIDOSITLAB { get; set; }
    }
}
