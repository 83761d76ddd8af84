/*
 * Describes one row of percentage rules for a kinship combination, with its PORCENTAJEVALIDO, a
 * PARTESIGUALES string flag and a decimal ORDEN.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PensionPorcentajeControl_MPE_TO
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
