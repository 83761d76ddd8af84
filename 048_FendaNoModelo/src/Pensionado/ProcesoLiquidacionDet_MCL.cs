/*
 * Maps one row of PROCESODET, holding CODNOMINA, CODPROCESO and CODPROCESOLIQUIDACIONDET with
 * nullable cut-off, start and end dates.
 */
using System;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla PROCESODET
    /// </summary>
    public class ProcesoLiquidacionDet_MCL
    {
        public string CODNOMINA { get; set; }
        public decimal CODPROCESOLIQUIDACIONDET { get; set; }
        public decimal CODPROCESO { get; set; }
        public DateTime? FECHACORTE { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
    }
}
