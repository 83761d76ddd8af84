using System;

namespace FendaNo.Modelo.AH
{
    /// <summary>
    /// User table row. INACTIVO, CAMBIAR and ESTADO are text flags, CONTADOR is a decimal counter,
    /// and the password change, last access and audit dates may be null.
    /// </summary>
    public class Usuario_MH
    {
        public string USUARIO { get; set; }
        public string DESCRIPCIONUSUARIO { get; set; }
        public string CLAVE { get; set; }
        public string INACTIVO { get; set; }
        public string CAMBIAR { get; set; }
        public string EMAIL { get; set; }
        public string USUARIOLDAP { get; set; }
        public DateTime? FECHACAMBIOCLAVE { get; set; }
        public DateTime? FECHAULTIMOACCESO { get; set; }
        public string ESTADO { get; set; }
        public decimal CONTADOR { get; set; }
        /// <summary>
        /// Genero Masculino: M Femenino: F
        /// </summary>
        public string GENERO { get; set; }
        /// <summary>
        /// Fecha Nacimiento De Usuario
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }
        /// <summary>
        /// Numero de telefono Movil
        /// </summary>
        public string TELEFONOMOVIL { get; set; }
        /// <summary>
        /// Ciudad de Residencia
        /// </summary>
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        /// <summary>
        /// Cargo
        /// </summary>
        public string CARGO { get; set; }
        /// <summary>
        /// Fecha Creado
        /// </summary>
        public DateTime? FECHACREACION { get; set; }
        /// <summary>
        /// Fecha Modificacion
        /// </summary>
        public DateTime? FECHAMODIFICACION { get; set; }
    }
}
