using System;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Cálculo de la fecha final de unas vacaciones: desde FechaInicial, Dias hábiles según el calendario CodCalendario.
    /// </summary>
    public class FechaVacaciones
    {
        public DateTime FechaInicial { get; set; }

        public decimal Dias { get; set; }

        public decimal CodCalendario { get; set; }

        public DateTime? FechaFinal { get; set; }
    }
}
