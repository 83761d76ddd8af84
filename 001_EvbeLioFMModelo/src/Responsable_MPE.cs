namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="Responsable_MPE"/>.
    /// </summary>
    public class Responsable_MPE
    {
        /// <summary>
        /// Obtiene o define el código del responsable.
        /// </summary>
        public decimal CODRESPONSABLE { get; set; }

        /// <summary>
        /// Obtiene o define el detalle del responsable.
        /// </summary>
        public string RESPONSABLE { get; set; }
    }
}
