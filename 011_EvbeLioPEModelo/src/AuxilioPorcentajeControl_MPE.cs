/*
 * Plain record with no behavior: on a new instance the three decimal values read as zero and the
 * four strings as null until they are set.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class AuxilioPorcentajeControl_MPE
    {
        public string COMBINACION { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string PARENTESCO { get; set; }
        public string PARENTESCOLISTA { get; set; }
        public decimal PORCENTAJEVALIDO { get; set; }
        public string PARTESIGUALES { get; set; }
        public decimal ORDEN { get; set; }
    }
}
