/*
 * One address nomenclature catalog row: a decimal key, a group, a text code, display text and an
 * ACTIVO string marker.
 */
namespace FendaNo.Modelo.PE
{
    public class DireccionNomenclatura_MH
    {
        public decimal CODDIRECCIONNOMENCLATURA { get; set; }
        public string GRUPONOMENCLATURA { get; set; }
        public string CODNOMENCLATURA { get; set; }
        public string NOMENCLATURA { get; set; }
        public string ACTIVO { get; set; }
    }
}
