/*
 * Holds one record whose CODFRECUENCIA and FECHACORTE are nullable, while both process codes
 * default to zero.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class ProcesoLiquidacionDet_MVCL
    {
        public string CODNOMINA { get; set; }

        public decimal CODPROCESOLIQUIDACIONDET { get; set; }

        public decimal CODPROCESO { get; set; }

        public decimal? CODFRECUENCIA { get; set; }

        public DateTime? FECHACORTE  { get; set; }

        public string CODCONCEPTOGRUPO { get; set; }
    }
}
