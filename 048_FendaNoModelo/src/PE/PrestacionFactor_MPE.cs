/*
 * Maps a factor's CODFACTOR to its FACTOR name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class PrestacionFactor_MPE
    {
        public string CODFACTOR { get; set; }
        public string FACTOR { get; set; }
    }
}
