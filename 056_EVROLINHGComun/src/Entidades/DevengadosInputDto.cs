/*
 * Gathers every accrual of one payroll document. Basico is the only required member. The rest are
 * optional single blocks (Vacaciones, Primas, Cesantias, Licencias), repeatable lists of entry
 * DTOs, or plain text amounts. The seven hour lists, HEDs through HRNDFs, use DTOs with the same
 * five required fields and are kept apart only by list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace EVROLIN.HG.Comun.Entidades
{
    public class DevengadosInputDto
    {
        /// <summary>
        /// The only [Required] member, so every other accrual may be left null.
        /// </summary>
        [Required]
        public BasicoInputDto Basico { get; set; }
        public List<TransporteInputDto> Transporte { get; set; }
        /// <summary>
        /// Each hour list keeps one entry per time span, with its own start, end, quantity,
        /// percentage and payment.
        /// </summary>
        public List<HEDInputDto> HEDs { get; set; }
        public List<HENInputDto> HENs { get; set; }
        public List<HRNInputDto> HRNs { get; set; }
        public List<HEDDFInputDto> HEDDFs { get; set; }
        public List<HRDDFInputDto> HRDDFs { get; set; }
        public List<HENDFInputDto> HENDFs { get; set; }
        public List<HRNDFInputDto> HRNDFs { get; set; }
        public VacacionesInputDto Vacaciones { get; set; }
        public PrimasInputDto Primas { get; set; }
        public CesantiasInputDto Cesantias { get; set; }
        public List<IncapacidadInputDto> Incapacidades { get; set; }
        public LicenciasInputDto Licencias { get; set; }
        public List<BonificacionInputDto> Bonificaciones { get; set; }
        public List<AuxilioInputDto> Auxilios { get; set; }
        public List<HuelgaLegalInputDto> HuelgasLegales { get; set; }
        public List<OtroConceptoInputDto> OtrosConceptos { get; set; }
        public List<CompensacionInputDto> Compensaciones { get; set; }
        public List<BonoEPCTVInputDto> BonoEPCTVs { get; set; }
        public List<ComisionInputDto> Comisiones { get; set; }
        /// <summary>
        /// PagosTerceros and Anticipos reuse the same DTOs as the deduction side, so a change to
        /// those classes affects both sides.
        /// </summary>
        public List<PagoTerceroInputDto> PagosTerceros { get; set; }
        public List<AnticipoInputDto> Anticipos { get; set; }
        /// <summary>
        /// Single amounts are optional text, and this class enforces no number format on them.
        /// </summary>
        public string Dotacion { get; set; }
        public string ApoyoSost { get; set; }
        public string Teletrabajo { get; set; }
        public string BonifRetiro { get; set; }
        public string Indemnizacion { get; set; }
        public string Reintegro { get; set; }
    }
}
