/*
 * Pension regime row. REGIMENPENSIONES is a decimal, and DESCRIPCION holds the text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class RegimenPension_MPP
    {
        public decimal CODREGIMENPENSION { get; set; }
        public decimal REGIMENPENSIONES { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
