/*
 * One traslado time state: a decimal code and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoTiempoTraslado_MPE
    {
        public decimal CODESTADOTIEMPOTRASLADO { get; set; }
        public string ESTADOTIEMPOTRASLADO { get; set; }
    }
}
