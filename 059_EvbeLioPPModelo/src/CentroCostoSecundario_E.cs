/*
 * Carries the same five cost-center share fields as CentroCostoSecundario_MPP, without the
 * unmapped Modo.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class CentroCostoSecundario_E
    {
        public Decimal NUMVINCULACION { get; set; }

        public System.String CODCENTROCOSTO { get; set; }

        public Decimal PORCENTAJE { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }
    }
}
