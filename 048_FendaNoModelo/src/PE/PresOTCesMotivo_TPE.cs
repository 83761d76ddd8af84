/*
 * Lookup row pairing a CODMOTIVOCES with its MOTIVO text and FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class PresOTCesMotivo_TPE
    {
        public decimal CODMOTIVOCES { get; set; }
        public string MOTIVO { get; set; }
        public decimal FASE { get; set; }
    }

}
