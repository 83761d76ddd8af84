/*
 * One EstadoHistoriaLab entry: a decimal code and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoHistoriaLab_MPP
    {
        public decimal CODESTADOHISTORIALAB { get; set; }
        public string ESTADOHISTORIALAB { get; set; }
    }
}
