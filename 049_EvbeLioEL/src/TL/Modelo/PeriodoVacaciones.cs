using System;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Un periodo de vacaciones de una vinculación (VACACIONESDERECHO_TCL) con sus días de derecho.
    /// </summary>
    public class PeriodoVacaciones
    {
        public decimal NumVinculacion { get; set; }

        public decimal Periodo { get; set; }

        public DateTime? FechaInicio { get; set; }

        public DateTime? FechaFin { get; set; }

        public decimal Dias { get; set; }
    }
}
