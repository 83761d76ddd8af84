/*
 * Records one assignment of a prestación: the assignment code, the assigned USUARIO, the assigning
 * user and a non-nullable FECHA.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionAsignacionDet_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPENSIONASIGNACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }
}
