/*
 * Code and description pair for a severance-fund regime.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class RegimenCesantiasFG_MPP
    {
        public decimal CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }

    }
}
