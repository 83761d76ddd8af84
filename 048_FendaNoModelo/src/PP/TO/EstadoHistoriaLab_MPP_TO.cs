/*
 * A lookup pair: a numeric labor-history state code and its label.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class EstadoHistoriaLab_MPP_TO
    {
        public decimal CODESTADOHISTORIALAB { get; set; }

        public string ESTADOHISTORIALAB { get; set; }
    }
}
