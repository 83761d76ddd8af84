/*
 * Links an escalamiento, through CODESCALAMIENTO, to one origin type code and its REFERENCIA text.
 */
namespace FendaNo.Modelo.HG.TO
{
    public class OrigenEscalamiento_MTH_TO
    {
        

        public decimal CODORIGENESC { get; set; }
        public decimal CODESCALAMIENTO { get; set; }
        public decimal CODTIPOORIGEN { get; set; }
        public string REFERENCIA { get; set; }


    }
}
