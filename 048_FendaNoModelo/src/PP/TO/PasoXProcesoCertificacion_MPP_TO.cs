/*
 * Links a certification process code to a step code, one pair per row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class PasoXProcesoCertificacion_MPP_TO
    {
        public decimal CODPROCESOCERT { get; set; }

        public decimal CODPROCESOPASOCERT { get; set; }
    }
}
