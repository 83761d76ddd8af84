/*
 * Pairs the decimal code CODTURNO with its TURNO text.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class Turno_MPP
    {
        public decimal CODTURNO { get; set; }

        public string TURNO { get; set; }
    }
}
