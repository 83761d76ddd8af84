/*
 * Data class linking CODEMPLEADO to CODFONDO and CODFONDOTIPO, where only FECHADESAFILIACION may
 * be null; the [NotMapped] Tercero stays null until other code sets it.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.SS.Modelo
{
    public class FondoPorEmpleado_MSS
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODFONDO { get; set; }
        public decimal CODFONDOTIPO { get; set; }
        public DateTime FECHAAFILIACION { get; set; }
        public DateTime? FECHADESAFILIACION { get; set; }
        public DateTime FECHAEFECTIVA { get; set; }
        public decimal NOVEDADTIPO { get; set; }
        [NotMapped]
        public Tercero_MSS Tercero { get; set; }
    }
}
