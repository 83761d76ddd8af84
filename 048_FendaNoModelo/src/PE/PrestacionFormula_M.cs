using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Modelo para almacenar la información de la formula
    /// </summary>
    public class PrestacionFormula_M
    {
        /// <summary>
        /// Obtiene o establece el modo de operación
        /// </summary>
        public string Modo { get; set; }

        /// <summary>
        /// Obtiene o establece la variable seleccionada
        /// </summary>
        public string CodVariable { get; set; }

        /// <summary>
        /// Obtiene o establece la función seleccionada
        /// </summary>
        public string CodFuncion { get; set; }

        /// <summary>
        /// Obtiene o establece el modelo de prestación de la formula
        /// </summary>
        public PrestacionFormula_MFM PrestacionFormula { get; set; } = new PrestacionFormula_MFM();
    }
}
