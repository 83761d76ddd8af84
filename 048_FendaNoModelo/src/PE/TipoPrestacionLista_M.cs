using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Modelo para almacenar la información de los tipo de la prestación
    /// </summary>
    public class TipoPrestacionLista_M 
    {
        /// <summary>
        /// Campo "CODPRESTACION"
        /// </summary>
        public string valor { get; set; }

        /// <summary>
        /// Campo "PRESTACION"
        /// </summary>
        public string texto { get; set; }
    }
}
