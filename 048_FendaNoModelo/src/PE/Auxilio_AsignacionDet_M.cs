namespace FendaNo.Modelo.PE
{
    using System;
    
    /// <summary>
    /// Esta clase modela las propiedades que necesitamos para la Asignación de Auxilio.
    /// </summary>
    public class AuxilioAsignacionDet_MPE
    {
        /// <summary>
        /// Código Prestación
        /// </summary>
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// Código de AuxilioAsignacionDet
        /// </summary>
        public decimal CODAUXILIOASIGNACION { get; set; }
        /// <summary>
        /// Código de Estado Prestación
        /// </summary>
        public decimal CODESTADOPRESTACION { get; set; }
        /// <summary>
        /// El Usuario se le asignan las prestaciones
        /// </summary>
        public string USUARIO { get; set; }
        /// <summary>
        /// Fecha de cuando se realizó la Asignación
        /// </summary>
        public DateTime FECHA { get; set; }
        /// <summary>
        /// El Usuario Admin o Proceso
        /// </summary>
        public string QUIEN { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades que necesitamos para la Asignación de Auxilio.
    /// </summary>
    public class UsuarioAsignacion
    {
        /// <summary>
        /// Modelo: Usuario
        /// </summary>
        public string Usuario { get; set; }
        /// <summary>
        /// Modelo: Cantidad de Asignación por Usuario
        /// </summary>
        public decimal Cantidad { get; set; }
    }
}
