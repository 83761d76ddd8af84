namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de los parámetros <see cref="ProcesoFMParametroLista"/>.
    /// </summary>
    public class ProcesoFMParametro
    {
        /// <summary>
        /// Obtiene o define la posición del parámetro actual.
        /// </summary>
        public int Posicion { get; set; }

        /// <summary>
        /// Obtiene o define el tipo del parámetro actual.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Obtiene o define el valor del parámetro actual.
        /// </summary>
        public string Valor { get; set; }
    }
}
