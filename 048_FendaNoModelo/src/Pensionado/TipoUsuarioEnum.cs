using FendaNo.Comun.Enums;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Enumerador del tipo de usuario 
    /// </summary>
    public class TipoUsuarioEnum : Enumerador
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="TipoUsuarioEnum"/>.
        /// </summary>
        /// <param name="id">El identificador.</param>
        /// <param name="nombre">El nombre.</param>
        public TipoUsuarioEnum(int id, string nombre) : base(id, nombre) { }

        /// <summary>
        /// The afiliado
        /// </summary>
        public static TipoUsuarioEnum Afiliado = new TipoUsuarioEnum(1, "Afiliado");
        /// <summary>
        /// The beneficiario
        /// </summary>
        public static TipoUsuarioEnum Beneficiario = new TipoUsuarioEnum(2, "Beneficiario");
    }
}
