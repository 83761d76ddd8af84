/*
 * Holds a CODPRESTACION with a CODPENSIONASIGNACION, two user strings, and a non-nullable FECHA
 * that reads DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionAsignacionDet_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPENSIONASIGNACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }
}
