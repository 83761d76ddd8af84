/*
 * Row with CODMOTIVOCES, MOTIVO text and FASE number.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTCesMotivo_TPE_TO
    {
        public decimal CODMOTIVOCES { get; set; }
        public string MOTIVO { get; set; }
        public decimal FASE { get; set; }
    }
}
