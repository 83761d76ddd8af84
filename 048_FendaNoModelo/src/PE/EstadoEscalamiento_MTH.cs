/*
 * One escalamiento state: a decimal CODESTADOESC and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoEscalamiento_MTH
    {
        public decimal CODESTADOESC { get; set; }
        public string ESTADOESCALAMIENTO { get; set; }
    }
}
