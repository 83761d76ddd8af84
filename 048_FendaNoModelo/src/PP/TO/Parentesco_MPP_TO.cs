/*
 * A lookup pair: a numeric kinship code and its label, plus a sex value kept as text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class Parentesco_MPP_TO
    {
        public decimal CODPARENTESCO { get; set; }

        public string PARENTESCO { get; set; }

        public string SEXO { get; set; }
    }
}
