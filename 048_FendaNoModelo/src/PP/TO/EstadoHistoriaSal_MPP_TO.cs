/*
 * A lookup pair: a numeric salary-history state code and its label.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class EstadoHistoriaSal_MPP_TO
    {
        public decimal CODESTADOHISTORIASAL { get; set; }

        public string ESTADOHISTORIASAL { get; set; }
    }
}
