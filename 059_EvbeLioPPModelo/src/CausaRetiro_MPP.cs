/*
 * Pairs the decimal code CODCAUSARETIRO with its CAUSARETIRO text.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class CausaRetiro_MPP
    {
        public decimal CODCAUSARETIRO { get; set; }

        public string CAUSARETIRO { get; set; }
    }
}
