/*
 * Pairs a numeric CODMOTIVOACCESO with its MOTIVOACCESO text.
 */
namespace FendaNo.Modelo.HG.TO
{
    public class MotivoAcceso_TH_TO
    {
    
        public decimal CODMOTIVOACCESO { get; set; }
      
        public string MOTIVOACCESO { get; set; }


    }
}
