using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Holds a decimal CODMOTIVO code with its MOTIVO text.
    /// </summary>
    public class MotivoDevolucionNovedad_MFM
    {
        public decimal CODMOTIVO { get; set; }      
        public string MOTIVO { get; set; }
    }
}
