/*
 * Pairs a Peticion_MPE_TO with a Reporte_MPE_TO, both null until set.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PeticionReporte_M_TO
    {
        public Peticion_MPE_TO Peticion { get; set; }
        public Reporte_MPE_TO Reporte { get; set; }
    }
}
