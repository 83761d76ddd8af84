/*
 * A lookup pair: a numeric certification state code and its label.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class EstadoCertificacion_MPP_TO
    {
        public decimal CODESTADOCERTIFICACION { get; set; }

        public string ESTADOCERTIFICACION { get; set; }
    }
}
