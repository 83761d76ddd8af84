/*
 * Holds a TABLA name and a decimal TIPO; the string starts null despite its null! initializer.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PasoAPensionadoTabla_MPP_TO
    {
        public string TABLA { get; set; } = null!;
        public decimal TIPO { get; set; }
    }
}
