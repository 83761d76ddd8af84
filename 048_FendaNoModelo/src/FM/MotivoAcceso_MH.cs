using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Holds a decimal CODMOTIVOACCESO code with its MOTIVOACCESO name.
    /// </summary>
    public class MotivoAcceso_MH
    {
        public decimal CODMOTIVOACCESO { get; set; }
        public string MOTIVOACCESO { get; set; }
    }
}
