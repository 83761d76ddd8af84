/*
 * One address nomenclature row: a numeric key, a group, a text code, the display text, and an
 * active flag held as a string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class DireccionNomenclatura_MH_TO
    {
        public decimal CODDIRECCIONNOMENCLATURA { get; set; }

        public string GRUPONOMENCLATURA { get; set; }

        public string CODNOMENCLATURA { get; set; }

        public string NOMENCLATURA { get; set; }

        public string ACTIVO { get; set; }
    }
}
