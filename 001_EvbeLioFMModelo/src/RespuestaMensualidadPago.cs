using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de los parámetros de <see cref="RespuestaMensualidadPago"/>.
    /// </summary>
    public class RespuestaMensualidadPago
    {
        /// <summary>
        /// Obtoiene o define el Código de la novedad.
        /// </summary>
        public decimal CodNovedad { get; set; }

        /// <summary>
        /// Obtoiene o define el Tipo de la novedad.
        /// </summary>
        public string TipoNovedad { get; set; }

        /// <summary>
        /// Obtoiene o define el Valor actual datos del beneficiario asociados a la novedad.
        /// </summary>
        public decimal ValorActual { get; set; }

        /// <summary>
        /// Obtoiene o define el Valor nuevo calculado de la mensualidad para el beneficiario.
        /// </summary>
        public decimal ValorNuevo { get; set; }

        /// <summary>
        /// Obtoiene o define el Número de identificación del beneficiario.
        /// </summary>
        public string NumDocumento { get; set; }

        /// <summary>
        /// Obtoiene o define la Fecha de nacimiento del beneficiario.
        /// </summary>
        public DateTime FechaNacimiento { get; set; }

        /// <summary>
        /// Obtoiene o define el Código de la ciudad de residencia del beneficiario. (campo calculado del beneficiario).
        /// </summary>
        public decimal? CodCiduad { get; set; }

        /// <summary>
        /// Obtoiene o define el Nombre de la ciudad de residencia del beneficiario. (campo calculado del beneficiario).
        /// </summary>
        public string Ciudad { get; set; }

        /// <summary>
        /// Obtoiene o define la Zona geográfica de valoración de las UPC por asociada a entidades (de acuerdo al decreto 428 de 2017 es nacional, urbana, intermedio).
        /// </summary>
        public decimal CodZonaCiudad { get; set; }

        /// <summary>
        /// Obtoiene o define el Código de la entidad por la cual se explica la mensualidad.
        /// </summary>
        public decimal CodEntidad { get; set; }

        /// <summary>
        /// Obtoiene o define la Edad inicial valida para la entidad del beneficiario.
        /// </summary>
        public decimal EdadDesde { get; set; }

        /// <summary>
        /// Obtoiene o define la Edad final valida para la entidad del beneficiario.
        /// </summary>
        public decimal EdadHasta { get; set; }

        /// <summary>
        /// Obtoiene o define el Código del empleado cotizante o titular del afiliado.
        /// </summary>
        public decimal codEmpleado { get; set; }
    }
}
