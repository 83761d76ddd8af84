using FendaNo.Comun.Enums;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Enumerador del tipo de prestacion 
    /// </summary>
    public class TipoPrestacionEnum : Enumerador
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="TipoPrestacionEnum"/>.
        /// </summary>
        /// <param name="id">El identificador.</param>
        /// <param name="nombre">El nombre.</param>
        public TipoPrestacionEnum(int id, string nombre) : base(id, nombre) { }

        /// <summary>
        /// The pension
        /// </summary>
        public static TipoPrestacionEnum Pension = new TipoPrestacionEnum(1, "Pensión");
        /// <summary>
        /// The auxilio
        /// </summary>
        public static TipoPrestacionEnum Auxilio = new TipoPrestacionEnum(2, "Auxilio");
    }
}
