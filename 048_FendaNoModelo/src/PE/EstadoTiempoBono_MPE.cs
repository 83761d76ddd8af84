/*
 * One bono time state: a decimal code and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoTiempoBono_MPE
    {
        public decimal CODESTADOTIEMPOBONO { get; set; }
        public string ESTADOTIEMPOBONO { get; set; }
    }
}
