/*
 * One civil status entry: a decimal code and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoCivil_MPP
    {
        public decimal CODESTADOCIVIL { get; set; }
        public string ESTADOCIVIL { get; set; }
    }
}
