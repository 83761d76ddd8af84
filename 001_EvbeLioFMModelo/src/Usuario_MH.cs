using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad usuario.
    /// </summary>
    public class Usuario_MH
    {
        /// <summary>
        /// Obtiene o define el usuario.
        /// </summary>
        public string USUARIO { get; set; }

        /// <summary>
        /// Obtiene o define la descripción usuario.
        /// </summary>
        public string DESCRIPCIONUSUARIO { get; set; }

        /// <summary>
        /// Obtiene o define el clave.
        /// </summary>
        public string CLAVE { get; set; }

        /// <summary>
        /// Obtiene o define si está inactivo.
        /// </summary>
        public string INACTIVO { get; set; }

        /// <summary>
        /// Obtiene o define la el campo cambiar.
        /// </summary>
        public string CAMBIAR { get; set; }

        /// <summary>
        /// Obtiene o define el correo electrónico.
        /// </summary>
        public string EMAIL { get; set; }

        /// <summary>
        /// Obtiene o define el usuario Ldap.
        /// </summary>
        public string USUARIOLDAP { get; set; }

        /// <summary>
        /// Obtiene o define la fecha cambio clave.
        /// </summary>
        public DateTime? FECHACAMBIOCLAVE { get; set; }

        /// <summary>
        /// Obtiene o define la fecha del último acceso.
        /// </summary>
        public DateTime? FECHAULTIMOACCESO { get; set; }

        /// <summary>
        /// Obtiene o define el estado.
        /// </summary>
        public string ESTADO { get; set; }

        /// <summary>
        /// Obtiene o define el contador.
        /// </summary>
        public decimal CONTADOR { get; set; }

        /// <summary>
        /// Obtiene o define el género.
        /// </summary>
        public string GENERO { get; set; }

        /// <summary>
        /// Obtiene o define la fecha de nacimiento.
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }

        /// <summary>
        /// Obtiene o define el teléfono móvil.
        /// </summary>
        public string TELEFONOMOVIL { get; set; }

        /// <summary>
        /// Obtiene o define el código de la ciudad de residencia.
        /// </summary>
        public decimal? CODCIUDADRESIDENCIA { get; set; }

        /// <summary>
        /// Obtiene o define el cargo.
        /// </summary>
        public string CARGO { get; set; }

        /// <summary>
        /// Obtiene o define la fecha creación.
        /// </summary>
        public DateTime? FECHACREACION { get; set; }

        /// <summary>
        /// Obtiene o define fecha modificación.
        /// </summary>
        public DateTime? FECHAMODIFICACION { get; set; }
    }
}
