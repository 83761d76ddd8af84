/*
 * Pairs a vinculacion type code with its text.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class VinculacionTipo_MPP
    {
        public decimal CODVINCULACIONTIPO { get; set; }
        public string VINCULACIONTIPO { get; set; }
    }
}
