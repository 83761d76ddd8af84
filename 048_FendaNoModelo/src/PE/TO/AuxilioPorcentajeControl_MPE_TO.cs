/*
 * Holds one row of percentage-control data: text for combination, relationship, relationship list
 * and equal parts, and decimals for sequence, valid percentage and order.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioPorcentajeControl_MPE_TO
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
