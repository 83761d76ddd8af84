using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Holds a decimal CODMOTIVO with its MOTIVO text, the same shape as
    /// MotivoDevolucionNovedad_MFM.
    /// </summary>
    public class MotivoDevolucionPagoMes_MFM
    {
        public decimal CODMOTIVO { get; set; }
        public string MOTIVO { get; set; }
    }
}
