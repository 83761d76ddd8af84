using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla UNIDADNOVEDAD
    /// </summary>
    public class UnidadNovedad_MCL
    {
        /// <summary>
        /// Código de la unidad de la novedad.
        /// </summary>
        public string CODUNIDADNOVEDAD { get; set; }

        /// <summary>
        /// Descripción de la unidad.
        /// </summary>
        public string UNIDADNOVEDAD { get; set; }
    }
}
