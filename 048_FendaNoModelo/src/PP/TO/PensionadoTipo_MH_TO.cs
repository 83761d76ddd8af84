/*
 * A lookup pair: a numeric pensioner type code and its label.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class PensionadoTipo_MH_TO
    {
        public decimal CODPENSIONADOTIPO { get; set; }

        public string PENSIONADOTIPO { get; set; }
    }
}
