/*
 * One fallo state: a decimal code and its ESTADO text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoFallo_MPE
    {
        public decimal CODESTADOFALLO { get; set; }
        public string ESTADO { get; set; }
    }
}
