/*
 * One trámite state: a decimal code and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoTramite_MPE
    {
        public decimal CODESTADOTRAMITE { get; set; }
        public string ESTADOTRAMITE { get; set; }
    }
}
