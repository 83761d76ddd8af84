using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Periodo de vacaciones tomadas (detalle de un proceso de VacacionesTomadas_TCL) con las fechas
    /// de su interrupción, para VacacionesInterrumpidasPrc y la grilla de interrupción.
    /// </summary>
    public class VacacionesTomadasE
    {
        /// <summary>
        /// Proceso de vacaciones tomadas
        /// </summary>
        public decimal PROCESO { get; set; }

        /// <summary>
        /// Periodo causado
        /// </summary>
        public decimal PERIODO { get; set; }

        /// <summary>
        /// Fecha inicial de las vacaciones tomadas
        /// </summary>
        public DateTime FECHAINI { get; set; }

        /// <summary>
        /// Fecha final de las vacaciones tomadas
        /// </summary>
        public DateTime FECHAFIN { get; set; }

        /// <summary>
        /// Días tomados en tiempo
        /// </summary>
        public decimal DIASTOMADOS { get; set; }

        /// <summary>
        /// Tipo de días (H hábiles, C calendario)
        /// </summary>
        public string DIASTIPO { get; set; }

        /// <summary>
        /// Fecha inicial de la interrupción
        /// </summary>
        public DateTime FECHAINIINTERRUPCION { get; set; }

        /// <summary>
        /// Fecha final de la interrupción
        /// </summary>
        public DateTime FECHAFININTERRUPCION { get; set; }

        /// <summary>
        /// Días interrumpidos
        /// </summary>
        public decimal DIAS { get; set; }

        /// <summary>
        /// Periodo escogido para interrumpir
        /// </summary>
        public bool EsSeleccionado { get; set; }
    }
}
