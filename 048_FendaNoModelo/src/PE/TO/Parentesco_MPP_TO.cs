/*
 * Holds a CODPARENTESCO code, its PARENTESCO text and a SEXO string, matching
 * ParentescoRepresentante_MPE_TO.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class Parentesco_MPP_TO
    {
        public decimal CODPARENTESCO { get; set; }
        public string PARENTESCO { get; set; }
        public string SEXO { get; set; }
    }
}
