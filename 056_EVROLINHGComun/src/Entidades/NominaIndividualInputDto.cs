/*
 * Top-level input for one individual payroll document. It ties together period, sequence number,
 * place, general data, employer, worker, payment, payment dates, accruals and deductions. Every
 * member except Novedad, Redondeo and Notas carries [Required]. The three totals arrive as text
 * next to the detail, so this class neither computes them nor compares them with Devengados and
 * Deducciones.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class NominaIndividualInputDto
    {
        public NovedadInputDto Novedad { get; set; }
        [Required]
        public PeriodoInputDto Periodo { get; set; }
        [Required]
        public NumeroSecuenciaXMLInputDto NumeroSecuenciaXML { get; set; }
        [Required]
        public LugarGeneracionXMLInputDto LugarGeneracionXML { get; set; }
        [Required]
        public InformacionGeneralInputDto InformacionGeneral { get; set; }
        [Required]
        public EmpleadorInputDto Empleador { get; set; }
        [Required]
        public TrabajadorInputDto Trabajador { get; set; }
        [Required]
        public PagoInputDto Pago { get; set; }
        /// <summary>
        /// [Required] on a list only rejects null, so an empty FechasPagos list still passes
        /// validation.
        /// </summary>
        [Required]
        public List<FechasPagoInputDto> FechasPagos { get; set; }
        [Required]
        public DevengadosInputDto Devengados { get; set; }
        [Required]
        public DeduccionInputDto Deducciones { get; set; }
        public string Redondeo { get; set; }
        [Required]
        public string DevengadosTotal { get; set; }
        [Required]
        public string DeduccionesTotal { get; set; }
        [Required]
        public string ComprobanteTotal { get; set; }
        /// <summary>
        /// Required text; nothing in this class checks its format or uniqueness.
        /// </summary>
        [Required]
        public string CorrelationDocumentId { get; set; }
        public List<string> Notas { get; set; }
    }
}
