/*
 * A lookup pair: a numeric certification step state code and its label.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class EstadoPasoCert_MPP_TO
    {
        public decimal CODESTADOPASOCERT { get; set; }

        public string ESTADOPASOCERT { get; set; }
    }
}
