namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Información del RUAF Anexo 2.
    /// </summary>
    public class ReporteRUAFAnexo2_MFM
    {
        /// <summary>
        /// Obtiene o establece el código del tipo de documento del afiliado.
        /// </summary>
        public string TipoIdentificacionAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el número de identificación del afiliado.
        /// </summary>
        public string NumeroIdentificacionAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el código del sexo del beneficiario registrado en RUAF.
        /// </summary>
        public string CodigoSexo { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de nacimiento del beneficiario.
        /// </summary>
        public System.DateTime? FechaNacimientoAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el primer apellido del cotizante.
        /// </summary>
        public string PrimerApellidoAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el segundo apellido del cotizante.
        /// </summary>
        public string SegundoApellidoAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el primer nombre del cotizante.
        /// </summary>
        public string PrimerNombreAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el segundo nombre del cotizante.
        /// </summary>
        public string SegundoNombreAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el código del departamento de residencia.
        /// </summary>
        public string CodigoDepartamentoResidencia { get; set; }

        /// <summary>
        /// Obtiene o establece el código del municipio de residencia.
        /// </summary>
        public string CodigoMunicipioResidencia { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de afiliación.
        /// </summary>
        public System.DateTime? FechaAfiliacionEntidad { get; set; }

        /// <summary>
        /// Obtiene o establece el código de la entidad.
        /// </summary>
        public string CodigoEntidad { get; set; }

        /// <summary>
        /// Obtiene o establece el nombre de la entidad.
        /// </summary>
        public string NombreEntidad { get; set; }

        /// <summary>
        /// Obtiene o establece el código del tipo de beneficiario.
        /// </summary>
        public string TipoAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el código del departamento de ubicación laboral.
        /// </summary>
        public string CodigoDepartamentoUbicacionLaboral { get; set; }

        /// <summary>
        /// Obtiene o establece el código del municipio de ubicación laboral.
        /// </summary>
        public string CodigoMunicipioUbicacionLaboral { get; set; }

        /// <summary>
        /// Obtiene o establece el estado de afiliación.
        /// </summary>
        public string EstadoAfiliacion { get; set; }

        /// <summary>
        /// Obtiene o establece el tipo de identificación del aportante.
        /// </summary>
        public string TipoIdentificacionAportante { get; set; }

        /// <summary>
        /// Obtiene o establece el número de identificación del aportante.
        /// </summary>
        public string NumeroIdentificacionAportante { get; set; }

        /// <summary>
        /// Obtiene o establece el dígito de verificación cuando es NIT el aportante.
        /// </summary>
        public string DigitoVerificacionAportante { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de vinculación con el aportante.
        /// </summary>
        public System.DateTime? FechaVinculacionAportante { get; set; }

        /// <summary>
        /// Obtiene o establece si tiene datos básicos certificados.
        /// </summary>
        public string DatosBasicosCertificados { get; set; }
    }
}
