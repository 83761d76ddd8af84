/*
 * Pairs the decimal code CODVACACIONESMETODO with its VACACIONESMETODO text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class VacacionesMetodo_MPP
    {
        public decimal CODVACACIONESMETODO { get; set; }

        public string VACACIONESMETODO { get; set; }
    }
}
