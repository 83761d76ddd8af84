/*
 * Gathers every deduction of one payroll document. It has required Salud and FondoPension blocks,
 * an optional FondoSP block, repeatable lists of item DTOs, and single text amounts. Only the two
 * blocks carry [Required], so any list or single amount may be null when it is absent.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class DeduccionInputDto
    {
        /// <summary>
        /// [Required] on an object only rejects null. Whether the Porcentaje and Deduccion inside
        /// are checked depends on the validator walking nested objects.
        /// </summary>
        [Required]
        public SaludInputDto Salud { get; set; }
        [Required]
        public FondoPensionInputDto FondoPension { get; set; }
        public FondoSPInputDto FondoSP { get; set; }
        /// <summary>
        /// Each list entry is its own DTO with its own fields, so one list can carry several items
        /// of the same kind.
        /// </summary>
        public List<SindicatoInputDto> Sindicatos { get; set; }
        public List<SancionInputDto> Sanciones { get; set; }
        public List<LibranzaInputDto> Libranzas { get; set; }
        public List<PagoTerceroInputDto> PagosTerceros { get; set; }
        public List<AnticipoInputDto> Anticipos { get; set; }
        public List<OtrasDeduccionInputDto> OtrasDeducciones { get; set; }
        public string PensionVoluntaria { get; set; }
        public string RetencionFuente { get; set; }
        public string AFC { get; set; }
        public string Cooperativa { get; set; }
        public string EmbargoFiscal { get; set; }
        public string PlanComplementarios { get; set; }
        public string Educacion { get; set; }
        public string Reintegro { get; set; }
        public string Deuda { get; set; }
    }
}
