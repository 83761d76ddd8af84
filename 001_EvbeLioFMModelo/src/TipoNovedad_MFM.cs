namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la tabla Tipo de Novedad.
    /// </summary>
    public class TipoNovedad_MFM
    {
        /// <summary>
        /// Obtiene o define el código del tipo de novedad.
        /// </summary>
        public decimal CODTIPONOVEDAD { get; set; }

        /// <summary>
        /// Obtiene o define el nombre del tipo de novedad.
        /// </summary>
        public string TIPONOVEDAD { get; set; }

        /// <summary>
        /// Obtiene o define el código del responsable.
        /// </summary>
        public decimal CODRESPONSABLE { get; set; }

        /// <summary>
        /// Obtiene o define quesi la novedad requiere cotizante activo (S o N).
        /// </summary>
        public string REQUIERECOTIZANTEACTIVO { get; set; }

        /// <summary>
        /// Obtiene o define queindica si la novedad requiere beneficiario activo (S o N).
        /// </summary>
        public string REQUIEREBENEFICIARIOACTIVO { get; set; }

        /// <summary>
        /// Obtiene o define si la novedad hace crud al beneficiario.
        /// </summary>
        public string ESNOVEDADBENEFICIARIO { get; set; }

        /// <summary>
        /// Obtiene o define si la novedad hace crud al cotizante.
        /// </summary>
        public string ESNOVEDADCOTIZANTE { get; set; }

        /// <summary>
        /// Obtiene o define si la novedad crud es padre del cotizante.
        /// </summary>
        public string ESNOVEDADPADRECOTIZANTE { get; set; }
    }
}
