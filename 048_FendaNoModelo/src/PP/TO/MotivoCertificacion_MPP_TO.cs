/*
 * A lookup pair: a numeric certification reason code and its label.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class MotivoCertificacion_MPP_TO
    {
        public decimal CODMOTIVOCERTIFICACION { get; set; }

        public string MOTIVOCERTIFICACION { get; set; }
    }
}
