namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la vista V_PENSIONADO
    /// </summary>
    public class Empleado_MVPP
    {
        /// <summary>
        /// Std columna vista
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        /// <summary>
        /// Std columna vista
        /// </summary>
        public string EMPLEADO { get; set; }
        /// <summary>
        /// Std columna vista
        /// </summary>
        public string EMPLEADOCORTO { get; set; }
        /// <summary>
        /// Std columna vista
        /// </summary>
        public decimal CODTIPODOCUMENTO { get; set; }
        /// <summary>
        /// Std columna vista
        /// </summary>
        public string NUMDOCUMENTO { get; set; }

        /// <summary>
        /// Std columna vista
        /// </summary>
        public string NOMBRE1 { get; set; }

        /// <summary>
        /// Std columna vista
        /// </summary>
        public string NOMBRE2 { get; set; }

        /// <summary>
        /// Std columna vista
        /// </summary>
        public string APELLIDO1 { get; set; }

        /// <summary>
        /// Std columna vista
        /// </summary>
        public string APELLIDO2 { get; set; }
    }
}
