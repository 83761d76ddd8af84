/*
 * One conciliation state: a decimal code and its ESTADO text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoConciliacion_MPE
    {
        public decimal CODESTADOCONCILIACION { get; set; }
        public string ESTADO { get; set; }
    }
}
