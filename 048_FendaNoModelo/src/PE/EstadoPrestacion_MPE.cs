/*
 * One prestación state row; MENSAJE is marked NotMapped, so Entity Framework leaves it out of the
 * table mapping and it carries data only in memory.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class EstadoPrestacion_MPE
    {
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public string DESCRIPCION { get; set; }
        public string ESESTADOFINAL { get; set; }
        [NotMapped]
        public string MENSAJE { get; set; }
    }
}
