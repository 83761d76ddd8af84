/*
 * Links an entity code to a salary history configuration code, one pair per row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class HisSalConfigEntidad_MPP
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODHISTORIASALCONFIGURACION { get; set; }
    }
}
