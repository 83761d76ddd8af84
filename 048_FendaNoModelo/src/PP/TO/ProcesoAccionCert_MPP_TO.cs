/*
 * One transition rule for certification steps: for a step and step state, an optional next step
 * and the resulting certification state.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class ProcesoAccionCert_MPP_TO
    {
        public decimal CODPROCESOACCIONCERT { get; set; }

        public decimal CODPROCESOPASOCERT { get; set; }

        public decimal CODESTADOPASOCERT { get; set; }

        public decimal? CODPROCESOPASOSIGUIENTE { get; set; }

        public decimal CODESTADOCERTIFICACION { get; set; }
    }
}
