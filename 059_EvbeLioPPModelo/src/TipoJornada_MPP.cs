/*
 * Pairs the decimal code CODTIPOJORNADA with its TIPOJORNADA text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class TipoJornada_MPP
    {
        public decimal CODTIPOJORNADA { get; set; }

        public string TIPOJORNADA { get; set; }
    }
}
