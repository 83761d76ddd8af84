/*
 * One EstadoHistoriaSal entry: a decimal code and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoHistoriaSal_MPP
    {
        public decimal CODESTADOHISTORIASAL { get; set; }
        public string ESTADOHISTORIASAL { get; set; }
    }
}
