/*
 * Records one assignment entry: a USUARIO, the CODPRESTACION and CODASIGNACION, its FECHA and
 * USUARIOASIGNA.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PresOTAsignacionDet_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODASIGNACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }
}
