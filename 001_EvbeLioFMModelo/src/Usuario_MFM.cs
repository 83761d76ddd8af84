namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad usuario.
    /// </summary>
    public class Usuario_MFM
    {
        /// <summary>
        /// Obtiene o define el usuario.
        /// </summary>
        public string USUARIO { get; set; }

        /// <summary>
        /// Obtiene o define si está inactivo.
        /// </summary>
        public string INACTIVO { get; set; }

        /// <summary>
        /// Obtiene o define el estado.
        /// </summary>
        public string ESTADO { get; set; }

        /// <summary>
        /// Obtiene o define la descripción usuario.
        /// </summary>
        public string DESCRIPCIONUSUARIO { get; set; }
    }
}
