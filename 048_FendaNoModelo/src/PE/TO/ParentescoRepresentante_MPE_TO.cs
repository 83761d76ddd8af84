/*
 * Pairs a CODPARENTESCO code with its PARENTESCO text and a SEXO string, member for member like
 * Parentesco_MPP_TO.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class ParentescoRepresentante_MPE_TO
    {
        public decimal CODPARENTESCO { get; set; }
        public string PARENTESCO { get; set; }
        public string SEXO { get; set; }
    }
}
