/*
 * Data class copying the mapped columns of FondoPorEmpleado_MSS; in place of its Tercero object,
 * it carries TERCERO text and a nullable NIT.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class FondoPorEmpleadoModelView
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODFONDO { get; set; }
        public decimal CODFONDOTIPO { get; set; }
        public DateTime FECHAAFILIACION { get; set; }
        public DateTime? FECHADESAFILIACION { get; set; }
        public DateTime FECHAEFECTIVA { get; set; }
        public decimal NOVEDADTIPO { get; set; }
        public string TERCERO { get; set; }
        public decimal? NIT { get; set; }
    }
}
