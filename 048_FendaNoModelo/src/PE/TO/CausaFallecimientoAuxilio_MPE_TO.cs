/*
 * Holds the code and text of one cause of death.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CausaFallecimientoAuxilio_MPE_TO
    {
        public decimal CODCAUSAFALLECIMIENTO { get; set; }
        public string CAUSAFALLECIMIENTO { get; set; }

    }
}
