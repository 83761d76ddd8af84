using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// FechaSolicitud is non-nullable and defaults to DateTime.MinValue when unset.
    /// </summary>
    public class PrestacionModel
    {
        /// <summary>
        /// Codigo del empleado con la prestacion.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        /// <summary>
        /// Codigo de la prestacion.
        /// </summary>
        public decimal CODPRESTACIONECONOMICA { get; set; }

        /// <summary>
        /// Fecha de liquidacion de la prestacion.
        /// </summary>
        public DateTime FechaSolicitud { get; set; }
    }
}
