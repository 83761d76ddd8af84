/*
 * Pairs the string code CODCARGOTIPO with its CARGOTIPO text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class CargoTipo_MPP
    {
        public string CODCARGOTIPO { get; set; }

        public string CARGOTIPO { get; set; }
    }
}
