namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades del roles..
    /// </summary>
    public class RolUsuario_MH
    {
        /// <summary>
        /// Obtiene o define el rol.
        /// </summary>
        public string ROL { get; set; }

        /// <summary>
        /// Obtiene o define el usuario.
        /// </summary>
        public string USUARIO { get; set; }
    }
}
