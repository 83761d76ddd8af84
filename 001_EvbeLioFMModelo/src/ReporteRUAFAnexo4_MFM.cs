using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Información del RUAF Anexo 4.
    /// </summary>
    public class ReporteRUAFAnexo4_MFM
    {
        /// <summary>
        /// Obtiene o establece el tipo de identificación causante que dio origen al pensionado.
        /// </summary>
        public string TipoIdentificacionCausantePension { get; set; }

        /// <summary>
        /// Obtiene o establece el número de identificación causante que dio origen al pensionado.
        /// </summary>
        public string NumeroIdentificacionCausantePension { get; set; }

        /// <summary>
        /// Obtiene o establece el tipo de identificación del pensionado.
        /// </summary>
        public string TipoIdentificacionPersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el número de identificación del pensionado.
        /// </summary>
        public string NumeroIdentificacionPersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el primer apellido del pensionado.
        /// </summary>
        public string PrimerApellidoPersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el segundo apellido del pensionado.
        /// </summary>
        public string SegundoApellidoPersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el primer nombre del pensionado.
        /// </summary>
        public string PrimerNombrePersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el segundo nombre del pensionado.
        /// </summary>
        public string SegundoNombrePersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el código del sexo del pensionado.
        /// </summary>
        public string CodigoSexoPersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de nacimiento del pensionado.
        /// </summary>
        public DateTime? FechaNacimientoPersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el código del departamento de residencia.
        /// </summary>
        public string CodigoDepartamentoPersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el código del municipio de residencia.
        /// </summary>
        public string CodigoMunicipioPersonaPensionada { get; set; }

        /// <summary>
        /// Obtiene o establece el número de identificación de la entidad que reconoció la pensión.
        /// </summary>
        public string NumeroIdentificacionEntidadReconocioPension { get; set; }

        /// <summary>
        /// Obtiene o establece el código del tipo de pensión.
        /// </summary>
        public string CodigoTipoPension { get; set; }

        /// <summary>
        /// Obtiene o establece el tipo de pensionado.
        /// </summary>
        public string TipoPensionado { get; set; }

        /// <summary>
        /// Obtiene o establece la modalidad de la pensión.
        /// </summary>
        public string ModalidadPension { get; set; }

        /// <summary>
        /// Obtiene o establece si la pensión es compartida.
        /// </summary>
        public string PensionCompartida { get; set; }

        /// <summary>
        /// Obtiene o establece el número de la resolución del acto de reconocimiento de la pensión.
        /// </summary>
        public string NumeroResolucionActoReconocimientoPension { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de la resolución del acto de reconocimiento de la pensión.
        /// </summary>
        public DateTime? FechaResolucionActoReconocimientoPension { get; set; }

        /// <summary>
        /// Obtiene o establece el estado de la pensión.
        /// </summary>
        public string EstadoPension { get; set; }

        /// <summary>
        /// Obtiene o establece el número de identificación de la entidad pagadora de la pensión.
        /// </summary>
        public string NumeroIdentificacionEntidadPagadoraPension { get; set; }

        /// <summary>
        /// Obtiene o establece el identificador único del pensionado dado por el sistema BDUA.
        /// </summary>
        public string IdentificadorUnicoPension { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha inicial en la que el pensionado obtuvo su pensión.
        /// </summary>
        public DateTime? FechaInicialPagoPension { get; set; }
    }
}
