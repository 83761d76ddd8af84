using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla REGLAVALIDACION
    /// </summary>
    public class ReglaValidacion_MCL
    {
        /// <summary>
        /// Código de la regla de validación
        /// </summary>
        public string CODREGLAVALIDACION { get; set; }

        /// <summary>
        /// Descripción de la regla de validación 
        /// </summary>
        public string REGLAVALIDACION { get; set; }

        /// <summary>
        /// Fórmula o expresión regular a evaluar.
        /// </summary>
        public string FORMULA { get; set; }

        /// <summary>
        /// Posfijo correspondiente a la hoja de excel que contiene los valores a ecvaluar
        /// </summary>
        public string POSFIJO { get; set; }

        /// <summary>
        /// Mensage a mostrar cuando el valor a validar incumple con la regla
        /// </summary>
        public string MENSAJEERROR { get; set; }
    }
}
