using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Cuenta por pagar de las dependencias (cesantías parciales y definitivas de un empleado), que
    /// ConciliacionBD lee para saber qué prestaciones tiene.
    /// </summary>
    public class CuentasxPagarDependencias_MPE
    {
        public decimal IDREGISTRO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string CODFUENTEFINANCIACION { get; set; }
        public decimal? CODTIPOPRETACION { get; set; }
        public DateTime? FECHARETIRO { get; set; }
        public decimal? CODPERIODONOMINA { get; set; }
    }
}
